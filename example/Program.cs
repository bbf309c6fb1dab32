// The start: it does the engine's part for one level. It builds in code the objects that the
// level's scene holds, then reads one action a line, runs the frame loop and prints the state.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// State formats time, fuel and progress with the current culture, so setting the invariant culture
// gives a '.' decimal point on every machine; Act's float.TryParse names the invariant culture
// itself.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
var level = new Level(args.Length > 0 ? int.Parse(args[0]) : 1);
for (string line; (line = Console.ReadLine()) != null;)
{
    // Blank lines print nothing and never reach Act, whose Split would give an empty array there,
    // so words[0] would throw.
    if (line.Trim() == "") continue;
    if (!level.Act(line)) Console.WriteLine("unknown action: " + line.Trim());
    // The state is printed after every non-blank line, after an unknown action too.
    Console.WriteLine(level.State());
}

// One level's scene, with the tags and values that the scripts read.
public class Level
{
    public GameManager Manager;
    public ButtonPress Buttons;
    public CollisionDetection Hitch;
    public FuelManager Fuel;
    public ProgressManager Progress;
    public FollowCamera View;
    public GameObject Tractor, Tool, Arrow, Button;

    public Level(int number)
    {
        // Engine keeps one static world, so clearing it first makes a new Level replace the
        // previous scene rather than add to it; the clock also returns to 0.
        Engine.Clear();
        // AddComponent sends Awake at once, so GameManager.Instance already points at this manager
        // on the next line.
        Manager = new GameObject("GameManager").AddComponent<GameManager>();
        Manager.CurrentLevel = number;
        (Manager.LevelCompletePanel = new GameObject("LevelComplete")).SetActive(false);
        (Manager.LevelFailedPanel = new GameObject("LevelFailed")).SetActive(false);
        new GameObject("Gameplay").AddComponent<Gameplay>();
        Buttons = Make("StateManager", "StateManager", Vector3.zero).AddComponent<ButtonPress>();

        Tractor = Make("Tractor", "Tractor", Vector3.zero, new(2, 2, 4));
        Tractor.AddComponent<Rigidbody>();
        // Parenting keeps the world position, so the harvester trigger sits 3 units ahead of the
        // tractor's centre and moves with it from then on.
        Make("Harvester", "Untagged", new(0, 0, 3), new(3, 2, 1), true).AddComponent<harvestCollider>().transform.parent = Tractor.transform;
        Button = new GameObject("ConnectButton");
        ShootRaycast rays = Tractor.AddComponent<ShootRaycast>();
        rays.button = Button;
        // The mask 1 << 8 lets the ray see only layer 8, which is the hitch point's layer set
        // below.
        rays.rayElements = new[] { new ray { range = 10, originObject = Tractor.transform, DirectionOfRaycast = direction.forward, layerMask = 1 << 8 } };
        // Three corn boxes, at z 6, 8 and 10, tagged Corns; State counts the active ones.
        for (int z = 6; z <= 10; z += 2) Make("Corn", "Corns", new(0, 0, z), new(1, 1, 1));

        // Level 8 gets the trolley, levels 3 and 6 the sprinkler, and every other number the
        // landmover; for example, level 6 tags the hitch point "collidersprinkler".
        string tool = number == 8 ? "Trolley" : number == 3 || number == 6 ? "Sprinkler" : "Landmover";
        GameObject point = Make("HitchPoint", tool == "Trolley" ? "TrolleySupport" : "collider" + tool.ToLower(), new(0, 0, 15), new(2, 2, 2), true);
        point.layer = 8;
        Tool = Make(tool, tool == "Trolley" ? tool : "Untagged", new(3, 0, 15));
        if (tool == "Trolley")
        {
            Tool.AddComponent<Rigidbody>().isKinematic = true;
            Tool.AddComponent<HingeJoint>();
            Make("Finish", "Untagged", new(0, 0, 30), new(4, 2, 2), true).AddComponent<lastcheck>();
        }
        Hitch = point.AddComponent<CollisionDetection>();
        // This sets the tag member that CollisionDetection declares, because the inherited
        // Component.tag has no setter; the hitch point object keeps the tag Make gave it.
        Hitch.tag = "Tractor";
        // The engine's loader sets serialized private fields.
        foreach ((string field, GameObject value) in new[] { ("parent", Tractor), ("child", Tool) })
        {
            // GetField gives null for a name that is not a private instance field, so renaming
            // either field makes SetValue throw here.
            typeof(CollisionDetection).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Hitch, value);
        }
        Make("Connected", "connected", Vector3.zero);
        Arrow = Make("Arrow", "Arrow", new(4, 2, 0));
        Arrow.AddComponent<bl_MiniMapItem>();
        // From (4, 2, 0) to the hitch point at (0, 0, 15) the direction is (-4, -2, 15); its yaw
        // atan2(-4, 15) is about -14.93 degrees, read back as 345.07 after eulerAngles wraps it
        // into 0 to 360.
        Arrow.AddComponent<LookAt>().target = point.transform;

        GameObject bar = new GameObject("Fuel");
        Fuel = bar.AddComponent<FuelManager>();
        Fuel.Fuel = 100f;
        Fuel.FuelBar = bar.AddComponent<Image>();
        bar = new GameObject("Progress");
        Progress = bar.AddComponent<ProgressManager>();
        Progress.IncreaseAmmountHalf = 10f;
        Progress.IncreaseAmmountFull = 20f;
        Progress.ProgressBar = bar.AddComponent<Image>();
        // Driving gets the button and fuel components directly, so both must exist before it runs
        // its first FixedUpdate.
        Driving driving = Tractor.AddComponent<Driving>();
        driving.Buttons = Buttons;
        driving.Fuel = Fuel;

        Make("CamView", "CamView", new(10, 5, 0)).transform.eulerAngles = new(20, 270, 0);
        // FindGameObjectsWithTag returns objects in creation order, so this view comes second.
        Make("CamView", "CamView", new(-10, 5, 20)).transform.eulerAngles = new(20, 135, 0);
        GameObject camera = new GameObject("Camera");
        camera.AddComponent<Camera>();
        View = camera.AddComponent<FollowCamera>();
        View.Target = Tractor;
        View.cameraSwitchView = new Transform[2];
    }

    /// <summary>
    /// A null box means no collider at all; trigger only matters when a box is given.
    /// </summary>
    static GameObject Make(string name, string tag, Vector3 position, Vector3? box = null, bool trigger = false)
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.position = position;
        if (box != null)
        {
            Collider collider = o.AddComponent<Collider>();
            collider.size = box.Value;
            collider.isTrigger = trigger;
        }
        return o;
    }

    // Delivers a typed action to the method that its button calls; false for an unknown word.
    public bool Act(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "accelerate": Buttons.acceleratePress(); break;
            case "release": Buttons.accelerateUp(); break;
            case "reverse": Buttons.reversePress(); break;
            case "plough": Buttons.ploughPress(); break;
            case "sprinkle": Buttons.sprinklePress(); break;
            case "harvest": Buttons.harvestPress(); break;
            case "camera": View.CameraSwitch(); break;
            case "progress": Progress.increaseProgress(); break;
            // "wait" needs exactly one number; anything else falls to default and counts as
            // unknown. Engine.Run rounds seconds to whole 0.02 s frames, so "wait 2.5" runs 125
            // frames.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Run(seconds);
                break;
            default: return false;
        }
        return true;
    }

    public string State()
    {
        bool hitched = Hitch.landmoverConnected || Hitch.sprinklerConnected || Hitch.trolleyConnected;
        HingeJoint joint = Tool.GetComponent<HingeJoint>();
        // Only the trolley gets a HingeJoint, so this part shows up in level 8 alone.
        string body = joint == null ? "" : " joint=" + (joint.connectedBody == null ? "none" : joint.connectedBody.gameObject.name);
        return $"t={Time.time:F2} tractor={Tractor.transform.position} tool={(hitched ? "hitched" : "free")} at {Tool.transform.position}{body} " +
            $"arrow={(Arrow.GetComponent<bl_MiniMapItem>().hidden ? "hidden" : "shown")} facing {Arrow.transform.eulerAngles.y:F0} " +
            $"corn={GameObject.FindGameObjectsWithTag("Corns").Length} fuel={Fuel.Fuel:F2} bar={Fuel.FuelBar.fillAmount:F2} " +
            $"progress={Progress.Progress:F0} bar={Progress.ProgressBar.fillAmount:F2} button={(Button.activeSelf ? "shown" : "hidden")} " +
            $"camera={View.transform.position} fade={Fader.Instance.alpha:F2} complete={Manager.LevelCompletePanel.activeSelf} failed={Manager.LevelFailedPanel.activeSelf}";
    }
}

/// <summary>
/// The car controller's part: while accelerate is held the tractor drives forward at a steady
/// speed, and each frame that it drives burns fuel.
/// </summary>
public class Driving : MonoBehaviour
{
    public float Speed = 5f;
    public ButtonPress Buttons;
    public FuelManager Fuel;

    void FixedUpdate()
    {
        if (Buttons.accelerate)
        {
            transform.position += transform.forward * Speed * Time.deltaTime;
            Fuel.decreaseFuel();
        }
    }
}
