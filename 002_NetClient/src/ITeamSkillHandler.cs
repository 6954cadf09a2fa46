using UnityEngine;

/// <summary>
/// 团队技能输入接口
/// </summary>
public interface ITeamSkillHandler : ICatGameInputHandler
{
    /// <summary>
    /// 团队技能输入接口
    /// </summary>
    /// <returns> 是否属于消耗品 </returns>
    bool OnTeamSkillInput();
}
