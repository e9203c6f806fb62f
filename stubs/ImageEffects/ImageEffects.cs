// Stand-ins for Unity's standard image effects (Fisheye, VortexEffect, TwirlEffect and
// ContrastEnhance). Nothing is rendered: each only holds the values that the game's tweens move, and the
// fisheye and contrast effects turn themselves off on the "Disable" message.
using UnityEngine;

public class Fisheye : MonoBehaviour
{
    public float strengthX, strengthY;
    public Shader fishEyeShader;

    public void Disable() { enabled = false; }
}

public class VortexEffect : MonoBehaviour
{
    public float angle;
    public Vector2 center, radius;
    public Shader shader;
}

public class TwirlEffect : MonoBehaviour
{
    public float angle;
    public Vector2 radius;
    public Shader shader;
}

public class ContrastEnhance : MonoBehaviour
{
    public float intensity, threshhold, blurSpread;
    public Shader contrastCompositeShader, separableBlurShader;

    public void Disable() { enabled = false; }
}
