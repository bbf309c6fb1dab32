/*
 * Reads the level and player from GameManager at start and branches on the level, where the only
 * case, level 1, does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gameplay : MonoBehaviour
{
    private int currentLevel;
    private int currentPlayer;

    // Start is called before the first frame update
    void Start()
    {
        currentLevel = GameManager.Instance.CurrentLevel;
        currentPlayer = GameManager.Instance.CurrentPlayer;
        checkLevel();
    }
    void checkLevel()
    {
        switch (currentLevel)
        {
            case 1:
                break;
        }
    }
}
