using UnityEngine;

public static class Interpolation
{
    /// <summary>
    /// Smooth step from 0 to 1 over t in 0..1: t²(3 − 2t). A fade's progress can step past 1 on its
    /// last frame, so t is clamped.
    /// </summary>
    public static float Hermite(float t)
    {
        t = Mathf.Clamp01(t);
        return t * t * (3 - 2 * t);
    }
}
