using UnityEngine;

/// <summary>
/// 角色怪物潜能技能输入接口
/// </summary>
public interface ISpecialSkillHandler : ICatGameInputHandler
{
    /// <summary>
    /// 角色怪物潜能技能 输入接口
    /// </summary>
    /// <returns> 是否属于消耗品 </returns>
    bool OnSpecialSkillInput();
}
