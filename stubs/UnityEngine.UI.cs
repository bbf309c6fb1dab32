// Stand-in for the engine's UnityEngine.UI, as far as src/ calls it.
using System;

namespace UnityEngine.UI;

public class Image : Behaviour
{
    float fill = 1f;
    public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
}
