/// <summary>
/// How a stage is won, named by text in the stage table (column 7). None is the answer outside a
/// dungeon stage.
/// </summary>
public enum CompleteType
{
    /// <summary> 无 </summary>
    None,

    /// <summary> 击杀全部怪物 </summary>
    KillMonster,

    /// <summary> 击杀Boss </summary>
    KillBoss,

    /// <summary> 击杀指定怪物 </summary>
    KillSpecifiedMonster,

    /// <summary> 保护目标 </summary>
    ProtectMode,

    /// <summary> 逃脱 </summary>
    EscapeMode,

    /// <summary> 营救 </summary>
    RescueMode,

    /// <summary> 拦截 </summary>
    InterceptMode,

    /// <summary> 防守 </summary>
    DefenceMode,

    /// <summary> 生存 </summary>
    SurvivalMode,

    /// <summary> 攻城 </summary>
    SiegeMode
}
