using UnityEngine;

/// <summary>
/// Extension methods on engine types.
/// </summary>
public static class ExtensionMethod
{
    /// <summary>
    /// Puts _child under this transform at its origin, unrotated and unscaled:
    /// grid.SetParentEx(row) makes row a child of grid.
    /// </summary>
    public static void SetParentEx(this Transform _parent, Transform _child)
    {
        _child.SetParentEx(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
    }

    /// <summary>
    /// Puts _child under _parent with the given local position, rotation and scale.
    /// </summary>
    public static void SetParentEx(this Transform _child, Transform _parent, Vector3 _localPosition, Quaternion _localRotation, Vector3 _localScale)
    {
        _child.SetParent(_parent, false);
        _child.localPosition = _localPosition;
        _child.localRotation = _localRotation;
        _child.localScale = _localScale;
    }
}
