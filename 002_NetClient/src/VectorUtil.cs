using UnityEngine;

/// <summary>
/// Distances and angles on the ground plane (x, z), ignoring height.
/// </summary>
public static class VectorUtil
{
    public static float GetSqrMagnitudeFromXZ(Vector3 _a, Vector3 _b)
    {
        float dx = _a.x - _b.x;
        float dz = _a.z - _b.z;
        return dx * dx + dz * dz;
    }

    public static float GetMagnitudeFromXZ(Vector3 _a, Vector3 _b)
    {
        return Mathf.Sqrt(GetSqrMagnitudeFromXZ(_a, _b));
    }

    public static float GetMagnitude(Vector2 _a, Vector2 _b)
    {
        return (_a - _b).magnitude;
    }

    /// <summary>
    /// Signed angle in degrees from _from to _to seen from above, -180 to 180; positive turns
    /// clockwise (from forward toward right). 0 when either has no length on the ground.
    /// </summary>
    public static float GetVectorAngleXZ(Vector3 _from, Vector3 _to)
    {
        Vector2 a = new Vector2(_from.x, _from.z);
        Vector2 b = new Vector2(_to.x, _to.z);
        if (a.sqrMagnitude < 1e-10f || b.sqrMagnitude < 1e-10f)
        {
            return 0f;
        }
        float angle = Mathf.Atan2(a.x * b.y - a.y * b.x, a.x * b.x + a.y * b.y) * Mathf.Rad2Deg;
        return -angle;
    }
}
