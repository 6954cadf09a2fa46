using UnityEngine;

/// <summary>
/// 角色技能输入接口
/// </summary>
public interface ISkillHandler : ICatGameInputHandler
{
    /// <summary>
    /// 角色技能 输入接口
    /// </summary>
    /// <param name="_index"></param>
    /// <returns> 是否属于消耗品 </returns>
    bool OnSkillInput(int _index);
}
