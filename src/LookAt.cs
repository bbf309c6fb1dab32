using UnityEngine;

public class LookAt : MonoBehaviour
{
    public Transform target;
    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("lookAt", 1f, 1f);
    }

    void lookAt()
    {
        // Keeping its own height makes the object turn only about its vertical axis. It re-aims
        // once a second.
        Vector3 targetPos = new Vector3(target.position.x, transform.position.y, target.position.z);
        transform.LookAt(targetPos);

    }
}
