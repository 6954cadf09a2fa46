using UnityEngine;

/// <summary>
/// 处理角色受到控制效果后能自行处理的逻辑接口
/// </summary>
public interface IRestrict
{
    /// <summary> 能否根据输入移动 </summary>
    bool CanAcceptMoveInput { get; }

    /// <summary> 能否根据输入旋转 </summary>
    bool CanAcceptRotInput { get; }

    /// <summary> 能否移动 </summary>
    bool CanMove { get; }

    /// <summary> 能否普通攻击 </summary>
    bool CanNormalAtk { get; }

    /// <summary> 能否释放技能 </summary>
    bool CanCastSkill { get; }

    /// <summary> 能否切换角色 </summary>
    bool CanSwitchCaptain { get; }

    /// <summary> 能否接收被打击特效 </summary>
    bool IsAcceptHitEffect { get; }

    /// <summary> 能否停止动画器 </summary>
    bool IsStopAnimator { get; }
}
