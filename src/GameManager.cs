using UnityEngine;

/// <summary>
/// Holds the scene's level and player, and ends the level by showing its complete or failed panel.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public int CurrentLevel = 1;
    public int CurrentPlayer = 1;

    public GameObject LevelCompletePanel;
    public GameObject LevelFailedPanel;

    void Awake()
    {
        Instance = this;
    }
    public void TaskComplete()
    {
        LevelCompletePanel.SetActive(true);
    }
    public void GameLoose()
    {
        LevelFailedPanel.SetActive(true);
    }
}
