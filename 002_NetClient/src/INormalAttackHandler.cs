using UnityEngine;

/// <summary>
/// 普通攻击输入接口
/// </summary>
public interface INormalAttackHandler : ICatGameInputHandler
{
    /// <summary>
    /// 普通攻击输入接口
    /// </summary>
    /// <returns> 是否属于消耗品 </returns>
    bool OnNormalAttackInput();
}
