using UnityEngine;

/// <summary>
/// Small helpers grouped by what they work on.
/// </summary>
public static class CatUtil
{
    /// <summary>
    /// Helpers for engine values.
    /// </summary>
    public static class Unity
    {
        /// <summary>
        /// The vector with its x replaced.
        /// </summary>
        public static Vector3 SetX(Vector3 _v, float _x)
        {
            _v.x = _x;
            return _v;
        }
    }
}
