/// <summary>
/// 加入公会的门槛
/// </summary>
public struct JoinRequirement
{

    // 等级门槛
    public int level;

    // 战斗力门槛
    public int power;
    /// <summary>
    /// 加入公会门槛
    /// </summary>
    /// <param name="_level">入会门槛等级</param>
    /// <param name="_power">入会门槛战力</param>
    public JoinRequirement(int _level, int _power)
    {
        // Plain value holder; no range is checked on either threshold.
        level = _level;
        power = _power;
    }
}
