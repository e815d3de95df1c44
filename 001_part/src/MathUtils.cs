using UnityEngine;

public static class MathUtils
{
    public static float InverseLerpUnclamped(float a, float b, float value)
    {
        // Equal ends would divide by zero, so 0 is returned.
        if (a != b)
            return (value - a) / (b - a);

        return 0;
    }

    /// <summary>
    /// Where along start→end the point's projection falls: 0 at start, 1 at end, unclamped.
    /// </summary>
    public static float NearestPointOnLine(Vector2 start, Vector2 end, Vector2 point)
    {
        var line = end - start;
        return Vector2.Dot(point - start, line) / line.sqrMagnitude;
    }
}
