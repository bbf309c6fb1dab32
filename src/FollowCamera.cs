/*
 * Moves a camera that trails Target in follow mode and jumps to fixed viewpoints otherwise. Switch
 * 0 is follow mode, and values 1 to n select cameraSwitchView[Switch - 1]; CameraSwitch cycles
 * through them and back to 0. Start fills cameraSwitchView from objects tagged "CamView", and
 * Reset retargets the follow.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowCamera : MonoBehaviour
{
    public GameObject Target;
    private Transform target;
    public Transform[] cameraSwitchView;
    private GameObject[] CamView;

    public float smooth = 0.3f;
    public float distance = 5.0f;
    public float height = 1.0f;
    public float Angle = 20.0f;

    private float yVelocity = 0.0f;
    private float xVelocity = 0.0f;

    public LayerMask lineOfSightMask = 0;
    private int Switch = 0;

    private Rigidbody rb;
    private float Speed;

    private Camera cam;

    private RCC_CarControllerV3 car;


    // Use this for initialization
    void Start()
    {

        target = Target.GetComponent<Transform>();
        rb = Target.GetComponent<Rigidbody>();
        cam = GetComponent<Camera>();

        CamView = GameObject.FindGameObjectsWithTag("CamView");

        for (int i = 0; i < CamView.Length; i++)
        {
            // cameraSwitchView must already be at least as long as the number of "CamView"
            // objects.
            cameraSwitchView[i] = CamView[i].transform;
        }


    }
    public void Reset(GameObject obj)
    {

        Target = obj;
        target = Target.GetComponent<Transform>();
        rb = Target.GetComponent<Rigidbody>();
    }


    // Update is called once per frame
    void LateUpdate()
    {
        if (Switch == 0)
        {
            float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, target.eulerAngles.y, ref yVelocity, smooth);
            float X = Mathf.SmoothDampAngle(transform.eulerAngles.x, target.eulerAngles.x + Angle, ref xVelocity, smooth);
            // Pitch stays fixed at Angle while yaw eases toward the target's heading.
            transform.eulerAngles = new Vector3(Angle, angle, 0f);

            // Casts backward from a point `height` above the target so the camera stops at the
            // first obstacle on lineOfSightMask.
            float dist = AdjustLineOfSight(target.position + new Vector3(0f, height, 0f), transform.rotation * -Vector3.forward);
            transform.position = target.position + new Vector3(0f, height, 0f) + (transform.rotation * -Vector3.forward) * dist;
        }
        else
        {
            transform.position = cameraSwitchView[Switch - 1].position;
            // Position snaps while rotation eases; at 60 fps the blend factor is about 5/60, or
            // 0.083 per frame.
            transform.rotation = Quaternion.Lerp(transform.rotation, cameraSwitchView[Switch - 1].rotation, Time.deltaTime * 5f);
        }


    }

    public void CameraSwitch()
    {

        Switch++;

        // With 3 views Switch goes 1, 2, 3, then 4 exceeds the length and wraps to 0.
        if (Switch > cameraSwitchView.Length)
        {
            Switch = 0;
        }

    }
    private float AdjustLineOfSight(Vector3 target, Vector3 direction)
    {
        RaycastHit hit;

        // With the default mask of 0 the ray hits nothing, so the full distance is used.
        if (Physics.Raycast(target, direction, out hit, distance, lineOfSightMask.value))
        {
            return hit.distance;
        }
        else
        {
            return distance;
        }
    }
}
