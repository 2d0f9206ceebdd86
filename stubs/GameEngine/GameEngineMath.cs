// Stand-in for the maker's framework: its maths helpers (range mapping, angles, random rolls, screen rects).
using UnityEngine;

public static class GameEngineMath
{
    // Maps value linearly from [sourceMin, sourceMax] to [targetMin, targetMax].
    public static float ScaleValueWithSource(float value, float sourceMin, float sourceMax, float targetMin, float targetMax)
    {
        return targetMin + (value - sourceMin) / (sourceMax - sourceMin) * (targetMax - targetMin);
    }

    // As ScaleValueWithSource, with value first clamped to the source range (targets may descend).
    public static float ScaleValueWithSourceClamped(float value, float sourceMin, float sourceMax, float targetMin, float targetMax)
    {
        value = Mathf.Clamp(value, Mathf.Min(sourceMin, sourceMax), Mathf.Max(sourceMin, sourceMax));
        return ScaleValueWithSource(value, sourceMin, sourceMax, targetMin, targetMax);
    }

    // The clamped map for a falling target range: sourceMin gives targetMax, sourceMax gives targetMin.
    public static float ScaleValueInvertedWithSourceClamped(float value, float sourceMin, float sourceMax, float targetMax, float targetMin)
    {
        return ScaleValueWithSourceClamped(value, sourceMin, sourceMax, targetMax, targetMin);
    }

    // Direction of the vector in degrees, 0..360 counter-clockwise from +x; the zero vector gives 0.
    public static float VectorToAngle(Vector2 vector)
    {
        float angle = Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;
        return angle < 0f ? angle + 360f : angle;
    }

    public static bool GetRandomBool(int percentTrue)
    {
        return Random.Range(0, 100) < percentTrue;
    }

    // The rect and the point are in screen coordinates with the origin at the bottom left.
    public static bool DoesLeftBottomRectContainPoint(Rect rect, Vector2 point)
    {
        return point.x >= rect.xMin && point.x <= rect.xMax && point.y >= rect.yMin && point.y <= rect.yMax;
    }
}
