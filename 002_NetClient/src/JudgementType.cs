/// <summary>
/// 范围判定类型枚举
/// </summary>
public enum JudgementType
{
    /// <summary>
    /// These numbers are stored as data, so existing values must stay fixed.
    /// </summary>
    SphereSweep = 0, // 范围判定

    HitCollider = 1, // 碰撞体判定

    Projection = 2, // 判定投影

    InSpecialState = 3, // 是否处于特殊状态

    Trap = 4, // 陷阱判定

    WindWall = 5, // 风墙判定

    UGCTrap = 6, // UGC触发器判定

    Deformation = 7, //是否变形 
}
