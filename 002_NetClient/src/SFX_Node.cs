/*
 * Hit tests for skill areas on the ground plane (circle, sector and rectangle), plus an asset type
 * with combo camera settings.
 */
using UnityEngine;

//区域算法
public class SkillUtility
{
    /// <summary>
    /// Heights are zeroed, so only horizontal distance counts. The actor radius widens only the
    /// outer edge; e.g. max 5, actor radius 0.5 and distance 5.3 is inside, but the inner limit
    /// stays at min.
    /// </summary>
    public static bool CheckCircleRange(Vector3 _actorPos, Vector3 _startPos, float _actorRadius, float _maxRadius, float _minRadius)
    {
        Vector3 _actorPosCopy = _actorPos;
        _actorPosCopy.y = 0;
        _startPos.y = 0;
        if (Vector3.Distance(_actorPosCopy, _startPos) <= _maxRadius + _actorRadius&&
            Vector3.Distance(_actorPosCopy, _startPos) >= _minRadius)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The actor radius extends the reach but not the angle. _angle is the full sector width, so 90
    /// allows 45 degrees either side of the forward direction.
    /// </summary>
    public static bool CheckSectorRange(Vector3 _actorPos, Vector3 _startPos, Vector3 castForWard, float _actorRadius, float _radius, float _angle)
    {
        Vector3 _actorPosCopy = _actorPos;

        _actorPosCopy.y = 0;
        _startPos.y = 0;
        castForWard.y = 0;
        //判断是否在扇形区域内
        if (Vector3.Distance(_actorPosCopy, _startPos) > _radius + _actorRadius)
        {
            return false;
        }
        Vector3 _targetVec = _actorPosCopy - _startPos;
        //得到转换后cos值
        float baseCos = Vector3.Dot(castForWard.normalized, _targetVec.normalized);
        //反余玄得到弧度
        float _tempRadian = baseCos != 1 ? Mathf.Acos(baseCos) : 0;
        //当前弧度与总和弧度比较
        float _totalRadian = (_angle * Mathf.Deg2Rad) / 2;
        // A NaN angle, as from Acos of a dot product rounded past ±1, counts as inside.
        if (!float.IsNaN(_tempRadian) && _tempRadian > _totalRadian)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Builds a rectangle from the start point, half the width to each side, running forward by
    /// height plus actor radius. The corners go to IsInRect as end-left, end-right, start-right,
    /// start-left.
    /// </summary>
    public static bool CheckLineRange(Vector3 _actorPos, Vector3 _startPos, Quaternion rotation, float _actorRadius, float _width, float _height)
    {
        float _halfWidth = _width / 2;
        Vector3 _actorPosCopy = _actorPos;

        _actorPosCopy.y = 0;
        _startPos.y = 0;

        _height += _actorRadius;
        _width += _actorRadius;

        Vector3 _startPosV0 = _startPos + rotation * Vector3.left * _halfWidth;
        Vector3 _startPosV2 = _startPos + rotation * Vector3.right * _halfWidth;

        Vector3 _endPosV0 = _startPosV0 + rotation * Vector3.forward * _height;
        Vector3 _endPosV2 = _startPosV2 + rotation * Vector3.forward * _height;
        return SkillUtility.IsInRect(_actorPosCopy, _endPosV0, _endPosV2, _startPosV2, _startPosV0);
    }
    /// <summary>
    /// The point is inside when it lies between the end and start edges and between the left and
    /// right edges: for each pair of opposite edges, the two cross products have opposite signs or
    /// one is zero, so points on an edge count.
    /// </summary>
    private static bool IsInRect(Vector3 point, Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
    {
        float x = point.x;
        float z = point.z;
        float x1 = v0.x;
        float z1 = v0.z;
        float x2 = v1.x;
        float z2 = v1.z;
        float x3 = v2.x;
        float z3 = v2.z;
        float x4 = v3.x;
        float z4 = v3.z;
        if (SkillUtility.Multiply(x, z, x1, z1, x2, z2) * SkillUtility.Multiply(x, z, x4, z4, x3, z3) <= 0 && SkillUtility.Multiply(x, z, x4, z4, x1, z1) * SkillUtility.Multiply(x, z, x3, z3, x2, z2) <= 0)
            return true;
        else return false;
    }
    //叉乘
    private static float Multiply(float p1x, float p1y, float p2x, float p2y, float p0x, float p0y)
    {
        return (p1x - p0x) * (p2y - p0y) - (p2x - p0x) * (p1y - p0y);
    }
}

/// <summary>
/// Asset holding tuning numbers for a combo camera.
/// </summary>
public class ComboCameraConfig : ScriptableObject
{
    public int TraceCount;
    public float CameraDistance ;
    public float MaxRotAngle;
    public float AngularVelocity;
}
