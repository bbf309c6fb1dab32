/*
 * When a Tractor-tagged collider enters, completes the task with a fade if the trolley is reported
 * connected, and does so on every such entry.
 */
using UnityEngine;

public class lastcheck : MonoBehaviour
{
    private void OnTriggerEnter(Collider player)
    {
        if (player.gameObject.CompareTag("Tractor"))
        {
            if (GameObject.FindGameObjectWithTag("TrolleySupport").GetComponent<CollisionDetection>().trolleyConnected == true)
            {
                Fader.Instance.FadeIn(1f).Pause(1f).FadeOut(1f);

                GameManager.Instance.TaskComplete();
            }
        }
    }
}
