/*
 * Attaches an implement to a vehicle when a collider whose tag matches `tag` enters this trigger,
 * with the branch chosen by this object's own tag and the current level. The landmover and
 * sprinkler cases reparent `child` under `parent` at a fixed local offset. The trolley case
 * enables the trolley's physics and hooks its HingeJoint to `parent`'s Rigidbody. Each successful
 * attach sets a public flag, hides the minimap arrow and calls endConnection. On level 1,
 * completion instead comes from a repeating check that polls landmoverConnected.
 */
using UnityEngine;

public class CollisionDetection : MonoBehaviour
{
    [SerializeField] GameObject parent;
    [SerializeField] GameObject child;

    bool final = false;
    /// <summary>
    /// Read by check on level 1 to detect the attach and finish the task.
    /// </summary>
    public bool landmoverConnected;

    /// <summary>
    /// Read by lastcheck on the TrolleySupport object before it completes the task.
    /// </summary>
    public bool trolleyConnected;

    public bool sprinklerConnected;

    /// <summary>
    /// Tag the entering collider must carry; set in the Inspector.
    /// </summary>
    public string tag;
    /// <summary>
    /// Cached in Start and used as the switch key in OnTriggerEnter.
    /// </summary>
    string objectTag;

    // Start is called before the first frame update
    void Start()
    {
        objectTag = this.gameObject.tag;

        if (GameManager.Instance.CurrentLevel == 1)
        {
            // Polls every 2 seconds after a 1 second delay, and only on level 1.
            InvokeRepeating("check", 1f, 2f);
        }

    }
    void check()
    {
        if (GameManager.Instance.CurrentLevel == 1)
        {
            if (landmoverConnected == true)
            {
                Fader.Instance.FadeIn(1f).Pause(1f).FadeOut(1f);

                GameManager.Instance.TaskComplete();
                // Stops polling so TaskComplete runs once per connection.
                CancelInvoke();
            }
        }
    }
    void endConnection()
    {
        // Level 1 is skipped here because check handles completion there.
        if (GameManager.Instance.CurrentLevel != 1)
        {
            // Hides only the first active object tagged "connected".
            GameObject.FindGameObjectWithTag("connected").SetActive(false);
            GameManager.Instance.TaskComplete();
        }
    }
    public void OnTriggerEnter(Collider player)//collider for landmover and trolley
    {
        if (player.CompareTag(tag))
        {
            switch (objectTag)
            {
                case "collidersprinkler":
                    if (GameManager.Instance.CurrentLevel == 3 || GameManager.Instance.CurrentLevel == 6)
                    {
                        child.transform.parent = parent.transform;

                        // Fixed offset in parent space, so the sprinkler sits at the same spot
                        // behind the vehicle every time.
                        child.transform.localPosition = new Vector3(0f, -1.11111f, -3.8f);
                        child.transform.localRotation = Quaternion.identity;

                        sprinklerConnected = true;

                        GameObject.FindGameObjectWithTag("Arrow").GetComponent<bl_MiniMapItem>().HideItem();
                        endConnection();
                    }
                    break;


                case "colliderlandmover":
                    if (GameManager.Instance.CurrentLevel == 1 || GameManager.Instance.CurrentLevel == 2 || GameManager.Instance.CurrentLevel == 5)
                    {
                        child.transform.parent = parent.transform;

                        child.transform.localPosition = new Vector3(0f, -0.622f, -4.0f);
                        child.transform.localRotation = Quaternion.identity;

                        // On level 1 this is what the check poll picks up.
                        landmoverConnected = true;

                        GameObject.FindGameObjectWithTag("Arrow").GetComponent<bl_MiniMapItem>().HideItem();
                        endConnection();
                    }
                    break;

                case "TrolleySupport":
                    if (GameManager.Instance.CurrentLevel == 8)
                    {
                        // The trolley is looked up by tag three times; all three lookups resolve
                        // to the first object tagged "Trolley".
                        GameObject.FindGameObjectWithTag("Trolley").GetComponent<Rigidbody>().isKinematic = false;
                        // The hinge now follows `parent`'s body, so the trolley is towed by
                        // physics rather than by reparenting.
                        GameObject.FindGameObjectWithTag("Trolley").GetComponent<HingeJoint>().connectedBody = parent.GetComponent<Rigidbody>();
                        GameObject.FindGameObjectWithTag("Trolley").GetComponent<Transform>().rotation = Quaternion.identity;

                        trolleyConnected = true;

                        


                        GameObject.FindGameObjectWithTag("Arrow").GetComponent<bl_MiniMapItem>().HideItem();

                        endConnection();
                    }
                    break;
            }
        }

    }


}
