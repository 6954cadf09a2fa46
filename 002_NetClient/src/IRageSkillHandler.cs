using UnityEngine;

/// <summary>
/// 怒气技能输入接口
/// </summary>
public interface IRageSkillHandler : ICatGameInputHandler
{
    /// <summary>
    /// 怒气技能输入接口
    /// </summary>
    /// <param name="_index"></param>
    /// <returns> 是否属于消耗品 </returns>
    bool OnRageSkillInput(int _index);
}
