using UnityEngine;

/// <summary>
/// Math helpers: float comparison with a tolerance, the AI value comparisons, the composite keys
/// of the config tables, and the UGC map and minimap conversions.
/// </summary>
public static class CatMathUtil
{
    /// <summary>
    /// How an AI condition compares the actor's value (left) with its configured value (right).
    /// </summary>
    public enum EValueCompareType
    {
        Equals,
        Less,
        LessOrEquals,
    }

    /// <summary>
    /// How a value is tested against a range: IN_LCRC is inside with both ends closed, min and max
    /// included.
    /// </summary>
    public enum EValueCompareRangeType
    {
        IN_LCRC,
    }

    /// <summary>
    /// Floats closer than this count as equal.
    /// </summary>
    public const float Epsilon = 0.0001f;

    /// <summary>
    /// 0 when a and b are within Epsilon of each other, otherwise -1 when a is smaller and 1 when
    /// it is larger.
    /// </summary>
    public static int CompareTo(float _a, float _b)
    {
        float diff = _a - _b;
        if (diff > Epsilon)
        {
            return 1;
        }
        if (diff < -Epsilon)
        {
            return -1;
        }
        return 0;
    }

    public static bool CompareValue<T>(EValueCompareType _type, T _value, T _target) where T : System.IEquatable<T>, System.IComparable<T>
    {
        switch (_type)
        {
            case EValueCompareType.Equals:
                return _value.Equals(_target);
            case EValueCompareType.Less:
                return _value.CompareTo(_target) < 0;
            case EValueCompareType.LessOrEquals:
                return _value.CompareTo(_target) <= 0;
        }
        return false;
    }

    public static bool CompareValueRange<T>(EValueCompareRangeType _type, T _value, T _min, T _max) where T : System.IEquatable<T>, System.IComparable<T>
    {
        switch (_type)
        {
            case EValueCompareRangeType.IN_LCRC:
                return _value.CompareTo(_min) >= 0 && _value.CompareTo(_max) <= 0;
        }
        return false;
    }

    #region 配置表的键

    /// <summary>
    /// Key of a building's row in RefNormalBuildingRank: building id * 1000 + level, so building 12
    /// at level 7 is 12007 and the levels of one building are consecutive keys.
    /// </summary>
    public static int GetBuildingRankKey(int _buildingId, int _level)
    {
        return _buildingId * 1000 + _level;
    }

    /// <summary>
    /// The same key for a building given by its type (BuildingType), whose values are the
    /// building ids.
    /// </summary>
    public static int GetBuildingRankKey<TBuilding>(TBuilding _buildingType, int _level) where TBuilding : struct, System.Enum
    {
        return GetBuildingRankKey(System.Convert.ToInt32(_buildingType), _level);
    }

    /// <summary>
    /// Row id of a UGC trap at a level: item id * 100 + level (RefUGCTrap).
    /// </summary>
    public static int UGCTrapRefDataId(int _itemId, int _level)
    {
        return _itemId * 100 + _level;
    }

    /// <summary>
    /// Row id of a UGC global skill at a level: item id * 100 + level (RefUGCGlobalSkill).
    /// </summary>
    public static int UGCGlobalSkillRefDataId(int _itemId, int _level)
    {
        return _itemId * 100 + _level;
    }

    /// <summary>
    /// Row id of a UGC monster card at a level: item id * 100 + level (RefMosterCard).
    /// </summary>
    public static int UGCCardRefDataId(int _itemId, int _level)
    {
        return _itemId * 100 + _level;
    }

    /// <summary>
    /// A hero's star value from the server packs star level and phase as star * 10 + phase; this
    /// is the star count, so 32 gives 3.
    /// </summary>
    public static int CalcStarNum(int _star)
    {
        return _star / 10;
    }

    #endregion

    #region 几何

    /// <summary>
    /// The vector turned 90 degrees counter-clockwise seen from above: right (x) becomes forward
    /// (z). y is kept.
    /// </summary>
    public static Vector3 RotateCCW90(Vector3 _dir)
    {
        return new Vector3(-_dir.z, _dir.y, _dir.x);
    }

    /// <summary>
    /// The point _distance away from _center in the direction _rotation faces, turned further by
    /// _angle degrees about the vertical axis.
    /// </summary>
    public static Vector3 calcTargetPosByRotation(Vector3 _center, Quaternion _rotation, float _angle, float _distance)
    {
        return _center + _rotation * Quaternion.AngleAxis(_angle, Vector3.up) * Vector3.forward * _distance;
    }

    /// <summary>
    /// Whether segment pq crosses any side of the quadrilateral abcd (sides ab, bc, cd, da).
    /// </summary>
    public static bool Check4Line(Vector2 _p, Vector2 _q, Vector2 _a, Vector2 _b, Vector2 _c, Vector2 _d)
    {
        return SegmentsCross(_p, _q, _a, _b) || SegmentsCross(_p, _q, _b, _c)
            || SegmentsCross(_p, _q, _c, _d) || SegmentsCross(_p, _q, _d, _a);
    }

    /// <summary>
    /// Segments touching at an end or lying on one line count as crossing.
    /// </summary>
    static bool SegmentsCross(Vector2 _p1, Vector2 _p2, Vector2 _p3, Vector2 _p4)
    {
        float d1 = Cross(_p3, _p4, _p1);
        float d2 = Cross(_p3, _p4, _p2);
        float d3 = Cross(_p1, _p2, _p3);
        float d4 = Cross(_p1, _p2, _p4);
        if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
        {
            return true;
        }
        return (d1 == 0 && OnSegment(_p3, _p4, _p1)) || (d2 == 0 && OnSegment(_p3, _p4, _p2))
            || (d3 == 0 && OnSegment(_p1, _p2, _p3)) || (d4 == 0 && OnSegment(_p1, _p2, _p4));
    }

    static float Cross(Vector2 _o, Vector2 _a, Vector2 _b)
    {
        return (_a.x - _o.x) * (_b.y - _o.y) - (_a.y - _o.y) * (_b.x - _o.x);
    }

    static bool OnSegment(Vector2 _a, Vector2 _b, Vector2 _p)
    {
        return Mathf.Min(_a.x, _b.x) <= _p.x && _p.x <= Mathf.Max(_a.x, _b.x)
            && Mathf.Min(_a.y, _b.y) <= _p.y && _p.y <= Mathf.Max(_a.y, _b.y);
    }

    /// <summary>
    /// A copy of the values in a random order, each value once.
    /// </summary>
    public static int[] ReturnShuffleValue(int[] _values)
    {
        int[] result = (int[])_values.Clone();
        for (int i = result.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            int temp = result[i];
            result[i] = result[j];
            result[j] = temp;
        }
        return result;
    }

    #endregion

    #region UGC 地图

    /// <summary>
    /// Columns of the UGC world scene grid; the server numbers its cells row * 21 + column.
    /// </summary>
    const int UGCSceneColumnCount = 21;

    /// <summary>
    /// The UGC battle ground in world units: 11 x 11 tiles of 6 units.
    /// </summary>
    public static Rect ugcWorldMapRect = new Rect(0f, 0f, 66f, 66f);

    /// <summary>
    /// Minimap units per world unit, set by CalcWorldMapToMinScale.
    /// </summary>
    static Vector2 worldToMinMapScale = Vector2.one;

    /// <summary>
    /// The row and column of a UGC world scene cell from the server's position index: index 221
    /// is row 10, column 11.
    /// </summary>
    public static void ServerUGCScenePosIndexToRowColumn(int _index, out int _row, out int _column)
    {
        _row = _index / UGCSceneColumnCount;
        _column = _index % UGCSceneColumnCount;
    }

    /// <summary>
    /// Sets the scale from world units to the minimap: the world rect maps onto the minimap rect.
    /// Must run before ConvertUGCMapPointToMinMap.
    /// </summary>
    public static void CalcWorldMapToMinScale(Rect _worldRect, Rect _minMapRect)
    {
        worldToMinMapScale = new Vector2(_minMapRect.width / _worldRect.width, _minMapRect.height / _worldRect.height);
    }

    /// <summary>
    /// A ground offset in world units (x, z) scaled to minimap units; y is kept.
    /// </summary>
    public static Vector3 ConvertUGCMapPointToMinMap(Vector3 _point)
    {
        return new Vector3(_point.x * worldToMinMapScale.x, _point.y, _point.z * worldToMinMapScale.y);
    }

    #endregion
}
