using System.Collections.Generic;

/// <summary>
/// 接口类，用于获取主角的三场我的队伍信息
/// </summary>
public interface IAyncArenaTeam
{
    /// <summary>
    /// 获取队伍信息（包括英雄信息）
    /// </summary>
    List<AsyPlayInfo> GetPvpActorInfo(EFighterType _type);

    /// <summary>
    /// 设置 当前队伍的战斗力
    /// </summary>
    /// <param name="_power"></param>
    void SetCurTeamPower(int _power);
}
