using UnityEngine;

/// <summary>
/// 角色受到的不同控制效果类
/// </summary>
public interface IUnderControl : IRestrict
{
    /// <summary>
    /// 添加效果
    /// </summary>
    /// <param name="_duration">添加时间</param>
    void Enter(float _duration);

    /// <summary>
    /// 重新设置持续时间
    /// </summary>
    /// <param name="_duration"></param>
    void RefreshDuration(float _duration);

    /// <summary>
    /// 执行效果
    /// </summary>
    void Process();

    /// <summary>
    /// 退出效果
    /// </summary>
    void Exit();

    /// <summary>
    /// 剩余时间
    /// </summary>
    /// <returns></returns>
    float RemainingTime();

    /// <summary>
    /// 效果覆盖的transform
    /// </summary>
    Transform GetHitTransform();

    /// <summary>
    /// 效果是否完结
    /// </summary>
    bool Over { get; }

    /// <summary>
    /// 效果类型
    /// </summary>
    UnderControl EffectType { get; }

    /// <summary>
    /// 发起施法者
    /// </summary>
    Actor Caster { get; }
}

/// <summary>
/// The manager keeps the active control effects, and Process has to be called each frame, or on
/// each tick, to advance them.
/// </summary>
public interface IUnderControlMgr
{
    /// <summary>
    /// 效果管理处理逻辑
    /// </summary>
    void Process();

    /// <summary>
    /// 添加一个控制效果
    /// </summary>
    /// <param name="_effectType"> 效果类型 </param>
    /// <param name="_duration"> 持续时间 </param>
    /// <param name="_caster"> 发起施法者 </param>
    /// <param name="_ctrl_effect_id"> 控制效果特效卡片id </param>
    void AddUnderControl(UnderControl _effectType, float _duration, Actor _caster = null, int _ctrl_effect_id = 0);

    /// <summary>
    /// 删除控制效果
    /// </summary>
    /// <param name="_effectType"></param>
    void DelUnderControl(UnderControl _effectType);

    /// <summary>
    /// 删除所有控制效果
    /// </summary>
    void DellAllUnderControl();

    /// <summary>
    /// 能否支持该命令输入接口
    /// </summary>
    /// <param name="_input"> 命令输入接口 </param>
    /// <returns></returns>
    bool SuportInputHandler(ICatGameInputHandler _input);
}
