// Stand-in for the parts of the Unity engine that src/ calls (UnityEngine, UnityEngine.UI), not the
// engine itself: no renderer, and no physics beyond boxes, rays and trigger contacts. Engine.Run is
// the frame loop that the engine would run from a scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
    public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Quaternion
{
    N.Quaternion q;
    Quaternion(N.Quaternion q) { this.q = q; }
    public static Quaternion identity => new(N.Quaternion.Identity);
    // Turns about z, then x, then y, as the engine's Euler angles do.
    public static Quaternion Euler(float x, float y, float z) =>
        new(N.Quaternion.CreateFromYawPitchRoll(y / Mathf.Rad2Deg, x / Mathf.Rad2Deg, z / Mathf.Rad2Deg));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
    public static Vector3 operator *(Quaternion a, Vector3 v) => N.Vector3.Transform(v, a.q);
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0f, 1f)));
    internal Quaternion inverse => new(N.Quaternion.Inverse(q));
    public Vector3 eulerAngles
    {
        get
        {
            Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
            return new Vector3(Degrees(MathF.Asin(Math.Clamp(-f.y, -1f, 1f))), Degrees(MathF.Atan2(f.x, f.z)), Degrees(MathF.Atan2(r.y, u.y)));
        }
    }
    static float Degrees(float radians) => (radians * Mathf.Rad2Deg % 360f + 360f) % 360f;
}

public static class Mathf
{
    internal const float Rad2Deg = 180f / MathF.PI;
    // A plain smoothing: each call closes deltaTime / smoothTime of the way, the short way round.
    public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
    {
        float step = (((target - current) % 360f + 540f) % 360f - 180f) * Math.Min(1f, Time.deltaTime / smoothTime);
        // The velocity passed in is ignored and only overwritten, unlike Unity, whose
        // SmoothDampAngle uses it as the spring's state between calls.
        currentVelocity = step / Time.deltaTime;
        return current + step;
    }
}

public static class Time
{
    /// <summary>
    /// Always the fixed 0.02 s step, in Update as well; in Unity, Update sees the real frame time
    /// and only FixedUpdate sees the fixed step.
    /// </summary>
    public static float deltaTime => Engine.Step;
    public static float time { get; internal set; }
}

public struct Color
{
    public float r, g, b, a;
    public static Color white => new() { r = 1, g = 1, b = 1, a = 1 };
}

public static class Debug
{
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { } // no screen to draw on
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };
}

public struct Ray
{
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = N.Vector3.Normalize(direction); }
}

public struct RaycastHit { public float distance; }

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
        Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

    // The nearest active collider on a layer of the mask, within maxDistance.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        bool hit = false;
        hitInfo = default;
        foreach (Collider c in Engine.Colliders())
        {
            if ((layerMask & 1 << c.gameObject.layer) != 0 && c.Entry(ray) is float d && d <= maxDistance && (!hit || d < hitInfo.distance))
            {
                hitInfo.distance = d;
                hit = true;
            }
        }
        return hit;
    }
}

public class Object
{
    public static void Destroy(Object obj)
    {
        // Removal takes effect at once, and a component passed in is ignored; Unity destroys a
        // GameObject after the current Update loop and removes a component that is passed.
        if (obj is GameObject gameObject) Engine.objects.Remove(gameObject);
    }
}

public class GameObject : Object
{
    public string name;
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }
    /// <summary>
    /// Only the flag changes: there is no OnEnable or OnDisable and no effect on children, unlike
    /// Unity, which sends both messages and deactivates the whole hierarchy.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        Engine.Send(component, "Awake");
        return component;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public bool CompareTag(string tag) => this.tag == tag;
    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    /// <summary>
    /// A tag that is not defined just gives an empty array here, unlike Unity, which throws a
    /// UnityException.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    /// <summary>
    /// Read-only here; in Unity, Component.tag can also be set, and setting it changes the
    /// GameObject's tag.
    /// </summary>
    public string tag => gameObject.tag;
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    Transform parentTransform;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    // Setting the parent keeps the world position and rotation.
    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parentTransform = value;
            position = p;
            rotation = r;
        }
    }
    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : parent.rotation.inverse * (value - parent.position);
    }
    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : parent.rotation.inverse * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;
    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    public void LookAt(Vector3 worldPosition)
    {
        Vector3 d = worldPosition - position;
        rotation = Quaternion.Euler(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0f);
    }
}

public class Behaviour : Component { }

public class MonoBehaviour : Behaviour
{
    internal bool started;
    internal readonly List<Invoke> invokes = new();

    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        invokes.Add(new Invoke { name = methodName, due = Time.time + time, rate = repeatRate });
    public void CancelInvoke() => invokes.Clear();
    /// <summary>
    /// Writes to standard error, where Unity's print goes to the editor console through Debug.Log.
    /// </summary>
    public static void print(object message) => Console.Error.WriteLine(message);
}

class Invoke { public string name; public float due, rate; }

// A box of size around its transform's position; it does not turn with the transform.
public class Collider : Component
{
    public Vector3 size = new(1, 1, 1);
    public bool isTrigger;

    N.Vector3 Min => transform.position - size * 0.5f;
    N.Vector3 Max => transform.position + size * 0.5f;

    // How far along the ray it enters the box; null when it misses or starts inside.
    internal float? Entry(Ray ray)
    {
        N.Vector3 o = ray.origin, d = ray.direction, min = Min, max = Max;
        float near = float.MinValue, far = float.MaxValue;
        for (int i = 0; i < 3; i++)
        {
            if (d[i] == 0f && (o[i] < min[i] || o[i] > max[i])) return null;
            float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
        }
        return near <= far && near > 0f ? near : null;
    }
    internal bool Overlaps(Collider other)
    {
        N.Vector3 gap = N.Vector3.Max(Min, other.Min) - N.Vector3.Min(Max, other.Max);
        return gap.X < 0f && gap.Y < 0f && gap.Z < 0f;
    }
}

// No physics moves a body: the joint only holds the body it is connected to.
public class Rigidbody : Component { public bool isKinematic; }
public class HingeJoint : Component { public Rigidbody connectedBody; }
public class Camera : Behaviour { }
public class Animator : Behaviour { }

/// <summary>
/// The frame loop that the engine runs from a scene, in fixed frames of Step seconds.
/// </summary>
public static class Engine
{
    public const float Step = 0.02f;
    internal static readonly List<GameObject> objects = new();
    static List<(Collider, Collider)> contacts = new();
    static int frames;

    public static void Clear()
    {
        objects.Clear();
        contacts.Clear();
        frames = 0;
        Time.time = 0f;
    }

    public static void Run(float seconds)
    {
        for (int i = (int)MathF.Round(seconds / Step); i > 0; i--)
        {
            Each(b =>
            {
                if (!b.started) Send(b, "Start");
                b.started = true;
            });
            Each(b => Send(b, "FixedUpdate"));
            Touch();
            Each(b =>
            {
                foreach (Invoke call in b.invokes.ToArray())
                {
                    if (Time.time >= call.due - Step / 2f && b.invokes.Contains(call))
                    {
                        call.due += call.rate;
                        Send(b, call.name);
                    }
                }
            });
            Each(b => Send(b, "Update"));
            Each(b => Send(b, "LateUpdate"));
            Time.time = ++frames * Step;
        }
    }

    internal static bool Live(GameObject o) => o.activeSelf && objects.Contains(o);

    internal static IEnumerable<Collider> Colliders() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<Collider>());

    internal static void Send(Component target, string message, params object[] args) =>
        target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

    static void Each(Action<MonoBehaviour> action)
    {
        foreach (MonoBehaviour b in objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray())
        {
            if (Live(b.gameObject)) action(b);
        }
    }

    // OnTriggerEnter goes to both objects when two colliders, one of them a trigger, begin to overlap.
    static void Touch()
    {
        Collider[] all = Colliders().ToArray();
        List<(Collider, Collider)> now = new();
        for (int i = 0; i < all.Length; i++)
        {
            for (int j = i + 1; j < all.Length; j++)
            {
                // No Rigidbody is needed here; in Unity, trigger messages need one on at least one
                // of the two objects, and OnTriggerStay and OnTriggerExit are sent as well.
                if ((all[i].isTrigger || all[j].isTrigger) && all[i].Overlaps(all[j])) now.Add((all[i], all[j]));
            }
        }
        foreach ((Collider a, Collider b) in now.Except(contacts))
        {
            Enter(a, b);
            Enter(b, a);
        }
        contacts = now;
    }

    static void Enter(Collider self, Collider other)
    {
        foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
        {
            if (Live(self.gameObject) && Live(other.gameObject)) Send(b, "OnTriggerEnter", other);
        }
    }
}
