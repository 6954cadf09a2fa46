using LitJson;

/// <summary>
/// The guild war stage info that GuildFightInfoQueryOk carries as JSON (_data_json), read with
/// JsonMapper.ToObject: {"type": stage, "stage": plan stage, "cd": seconds left, "data": [...]}.
/// The layout of data depends on the stage: rows of columns for the sign-up, rank and
/// cross-server stages, one object per guild (own guild first) for the fight stages.
/// </summary>
public class GuildStageInfo
{
    /// <summary> 军团战阶段 </summary>
    public GuildStageType type;

    /// <summary> 活动阶段(第几阶段) </summary>
    public int stage;

    /// <summary> 本阶段剩余时间(秒) </summary>
    public int cd;

    /// <summary> 本阶段数据 </summary>
    public JsonData data;
}
