/*
 * Tracks fuel on a 0 to 100 scale shown as bar fill; decreaseFuel drains it per call and a
 * once-per-second check reports a loss at zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuelManager : MonoBehaviour
{
    [SerializeField] public float Fuel;

    [SerializeField] public Image FuelBar = null;

    // Start is called before the first frame update
    void Start()
    {
        FuelBar.fillAmount = Fuel / 100;

        InvokeRepeating("check", 1f, 1f);
    }
    void check()
    {
        if(Fuel <= 0f)
        {
            GameManager.Instance.GameLoose();
        }
    }
    public void decreaseFuel()
    {
        // Levels 2 to 4 drain 0.5 per call and others 0.25, so from 100 it takes 200 or 400 calls
        // to run empty.
        if(GameManager.Instance.CurrentLevel ==2 || GameManager.Instance.CurrentLevel == 3|| GameManager.Instance.CurrentLevel == 4)
        {
            Fuel -= 0.5f;
        }
        else
        {
            Fuel -= 0.25f;
        }
        FuelBar.fillAmount = Fuel / 100f;
    }

}
