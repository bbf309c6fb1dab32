/*
 * Accumulates progress on a 0 to 100 scale shown as bar fill. increaseProgress adds a
 * level-dependent amount, and a once-per-second check fades the screen and completes the task at
 * 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressManager : MonoBehaviour
{
    [SerializeField] public float Progress;

    [SerializeField] public Image ProgressBar = null;

    /// <summary>
    /// Both step sizes start at 0 and must be set in the Inspector for progress to move.
    /// </summary>
    public float IncreaseAmmountFull = 0f;
    public float IncreaseAmmountHalf = 0f;
    
    
    // Start is called before the first frame update
    void Start()
    {
        ProgressBar.fillAmount = Progress / 100;
        InvokeRepeating("check", 1f, 1f);
    }
    void check()
    {
        // Uses >= so overshooting 100 still completes, and CancelInvoke keeps it to one
        // completion.
        if (Progress >= 100.0)
        {
            Fader.Instance.FadeIn(1f).Pause(1f).FadeOut(1f);

            GameManager.Instance.TaskComplete();
            CancelInvoke();
        }
    }
    public void increaseProgress()
    {
        // Levels 1 to 4 add the half step and 5 to 8 the full step; any other level leaves
        // progress unchanged.
        switch (GameManager.Instance.CurrentLevel)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                Progress += IncreaseAmmountHalf;
                ProgressBar.fillAmount = Progress / 100;
                break;

            case 5:
            case 6:
            case 7:
            case 8:
                Progress += IncreaseAmmountFull;
                ProgressBar.fillAmount = Progress / 100;
                break;

        }
    }
}
