/*
 * Destroys entering objects tagged "Corns" while the ButtonPress on the StateManager object has
 * harvest set.
 */
using UnityEngine;

public class harvestCollider : MonoBehaviour
{
   
    private void OnTriggerEnter(Collider player)
    {
        if (player.gameObject.CompareTag("Corns"))
        {
            if (GameObject.FindGameObjectWithTag("StateManager").GetComponent<ButtonPress>().harvest == true)
            {
                Destroy(player.gameObject);
            }
        }
    }
}
