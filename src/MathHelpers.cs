using UnityEngine;

public static class MathHelpers
{
    public static Vector3 ToVector3(this Vector2 v, float z = 0)
    {
        return new Vector3(v.x, v.y, z);
    }

    /// <summary>
    /// Each component's reciprocal, so scaling by it undoes a scale.
    /// </summary>
    public static Vector3 Inverted(this Vector3 v)
    {
        return new Vector3(1f / v.x, 1f / v.y, 1f / v.z);
    }
}
