using System;

/// <summary>
/// Backs the guild info window opened from a row of the "join a guild" list: the guild the model
/// fetched for that row, and the apply and cancel buttons. The row is kept so its "applied" mark
/// can change with the answer.
/// </summary>
public class GuildInfoBiz : CatBizBase
{
    private GuildModel guildModel;

    /// <summary> The list row the window was opened from </summary>
    public GuildListGroup CurGuildGroup;

    /// <summary> The guild the window shows </summary>
    public GuildSpecificInfo SpecificInfo;

    public GuildInfoBiz(GuildListGroup _group)
    {
        CurGuildGroup = _group;
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        SpecificInfo = guildModel.SpecificInfo;
    }

    public string GetCurGuildIcon(int _icon)
    {
        return GuildBaseData.GetIconById(_icon);
    }

    /// <summary> 申请加入 </summary>
    public void ApplyJoinGuild(Action<bool> _callBack)
    {
        guildModel.RequestJoinGuild(SpecificInfo.id, _callBack);
    }

    /// <summary> 取消申请 </summary>
    public void CancelJoinGuild(Action<bool> _callBack)
    {
        guildModel.CancelJoinGuild(SpecificInfo.id, _callBack);
    }
}
