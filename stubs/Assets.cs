// Stand-ins for the three outside assets that src/ names, not the assets themselves: the screen
// fader (Fader), the minimap item (bl_MiniMapItem) and the car controller (RCC_CarControllerV3,
// RCC_WheelCollider). Each holds only what src/ calls.
using System;
using System.Collections.Generic;
using UnityEngine;

// No screen: a fade only moves alpha, through the queued steps one after the other.
public class Fader : MonoBehaviour
{
    static Fader instance;
    public float alpha;
    readonly Queue<(float target, float seconds)> steps = new();
    float elapsed;

    public static Fader Instance => instance != null && Engine.Live(instance.gameObject) ? instance : instance = new GameObject("Fader").AddComponent<Fader>();

    public Fader FadeIn(float seconds) => Queue(1f, seconds);
    // A target below 0 holds alpha where it is.
    public Fader Pause(float seconds) => Queue(-1f, seconds);
    public Fader FadeOut(float seconds) => Queue(0f, seconds);

    Fader Queue(float target, float seconds)
    {
        steps.Enqueue((target, seconds));
        return this;
    }

    void Update()
    {
        if (steps.Count == 0) return;
        (float target, float seconds) = steps.Peek();
        elapsed += Time.deltaTime;
        if (target >= 0f) alpha = elapsed >= seconds ? target : Math.Clamp(alpha + Math.Sign(target - alpha) * Time.deltaTime / seconds, 0f, 1f);
        if (elapsed >= seconds)
        {
            steps.Dequeue();
            elapsed = 0f;
        }
    }
}

// The minimap's item: HideItem marks it hidden, for the map to read.
public class bl_MiniMapItem : MonoBehaviour
{
    public bool hidden;

    public void HideItem() => hidden = true;
}

// The car controller: src/ only declares fields of these types.
public class RCC_CarControllerV3 : MonoBehaviour { }
public class RCC_WheelCollider : MonoBehaviour { }
