/*
 * Casts one ray per rayElements entry each physics step, from that entry's origin in a chosen
 * local direction, and shows `button` on a hit or hides it on a miss. Every ray writes the button
 * in turn, so the last entry in the array decides its state after each step.
 */
using UnityEngine;

public enum direction
{
    forward,
    right,
    down,
    left
}

[System.Serializable]
public class ray
{
    public ray() { }


    [Header("Distance Of Ray")]
    [Range(1,1000)]
    public int range;
    public Transform originObject;
    public direction DirectionOfRaycast;

    public string collidingTag;


    public LayerMask layerMask;

    private bool[] hasLayers = new bool[32];

    /// <summary>
    /// Marks each layer whose bit is in layerMask; for a mask of 0b101, layers 0 and 2 become true.
    /// </summary>
    void CheckMasks()
    {
        for (int i = 0; i < 32; i++)
        {
            if (layerMask == (layerMask | (1 << i)))
            {
                hasLayers[i] = true;
            }
        }
    }

}

public class ShootRaycast : MonoBehaviour
{

    public GameObject button;


    

    public RCC_WheelCollider skidmarks;

    private Vector3 dir;
    private Vector3 left = new Vector3(-1f, 0f, 0f);
    private Vector3 down = new Vector3(0f, -1f, 0f);

    [Header("No of Rays")]

    public ray[] rayElements;
    private Vector3 origin;



    /// <summary>
    /// Converts the entry's enum to a world direction relative to originObject.
    /// </summary>
    Vector3 directionSwitch(int i, Transform originObject)
    {

        switch (rayElements[i].DirectionOfRaycast)
        {
            case direction.forward:
                dir = originObject.forward;
                break;

            case direction.right:
                dir = originObject.right;
                break;

            case direction.down:
                // Down and left are turned from local to world space, matching the transform's own
                // forward and right axes.
                dir = originObject.TransformDirection(down);
                break;

            case direction.left:
                dir = originObject.TransformDirection(left);
                break;
        }

        return dir;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        for (int i = 0; i < rayElements.Length; i++)
        {
            origin = rayElements[i].originObject.position;
            RaycastHit hit;
            Ray ray = new Ray(origin, directionSwitch(i, rayElements[i].originObject));

            Debug.DrawRay(rayElements[i].originObject.position, rayElements[i].range * directionSwitch(i, rayElements[i].originObject), Color.white);

            // Only layers in the entry's mask within its range, from 1 to 1000, count as a hit.
            if (Physics.Raycast(ray, out hit, rayElements[i].range, rayElements[i].layerMask))
            {
                print("lagg gyaaaa");
                button.SetActive(true);
            }
            else
            {
                button.SetActive(false);

            }
        }
    }
    private void deploy()
    {

    }
}
