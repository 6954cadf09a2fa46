/*
 * Answers permission questions about the local player's guild role and runs the leave-guild flow.
 * The constructor fetches the guild member and guild data interfaces from PersistentMgr and caches
 * the local player's GuildMember, which every permission check reads. When the player is the
 * president, RequestExitGuild shows a confirmation box whose text depends on the member count. On
 * confirm it stores the caller's callback and sends the request through IGuildMember, and
 * ExitGuildCallBack forwards the result.
 */
using System;

public class GuildManagementHingeBiz : CatBizBase
{
    /// <summary>
    /// 离开公会回掉事件
    /// </summary>
    private Action<bool> exitGuildCallBack;
    //数据接口
    private IGuildData guildData;
    //公会成员信息
    private GuildMember memberInfo;
    //业务接口
    private IGuildMember guildMember;
    public delegate void GuildManagementHingeHandler();
    /// <summary>
    /// 转让公会长事件
    /// </summary>
    public event GuildManagementHingeHandler DemisePresidentEvent;
    public GuildManagementHingeBiz()
    {
        //获取公会成员业务逻辑接口
        guildMember = Singleton<PersistentMgr>.Instance.GetInterface<IGuildMember>();
        //获取公会数据接口
        guildData = Singleton<PersistentMgr>.Instance.GetInterface<IGuildData>();
        //获取指定公会成员信息
        memberInfo = guildData.GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value);

    }
    /// <summary>
    /// 判断是否当前成员为公会长
    /// </summary>
    /// <returns>bool</returns>
    public bool IsPresident()
    {
        // The role check compares the job with GuildJob.President; every other job counts as not
        // president.
        return memberInfo.Job == GuildJob.President;
    }
    /// <summary>
    /// 是否可以修改公会基本信息
    /// </summary>
    /// <returns>bool</returns>
    public bool CanChangeBaseInfo()
    {

        // This and the following checks delegate to the cached GuildMember.
        return memberInfo.CanChangeBaseInfo();
    }
    /// <summary>
    /// 是否可以重命名职业头衔
    /// </summary>
    /// <returns>bool</returns>
    public bool CanRenameGuildJob()
    {
        return memberInfo.CanRenameGuildJob();
    }
    /// <summary>
    /// 是否可以修改申请要求
    /// </summary>
    /// <returns>bool</returns>
    public bool CanEidtApplyLimit()
    {
        return memberInfo.CanEditRequirement();
    }
    /// <summary>
    /// 是否可以编辑公告
    /// </summary>
    /// <returns>bool</returns>
    public bool CanEditGuildAnno()
    {
        return memberInfo.CanEditGuildNotice();
    }

    /// <summary>
    /// 是否可以编辑宣言
    /// </summary>
    /// <returns>bool</returns>
    public bool CanEditGuildDeclaration()
    {
        return memberInfo.CanEditGuildDeclaration();
    }

    /// <summary>
    /// 退出公会
    /// </summary>
    public void RequestExitGuild(Action<bool> _callBack)
    {
        if (!IsPresident())
        { 
           return;
        }
        string tipsMsg = string.Empty;
        //记录当前公会人数
        int playerNumber = guildData.GetGuildMemberCount();
        //判断公会中是否还有其他成员
        if (playerNumber > 1)
        {
            tipsMsg = GameMessage.GetLang("GuildQuitLeader");
        }
        else 
        {
             //提示解散公会
            tipsMsg = GameMessage.GetLang("GuildQuitOnlyLeader");

        }
        // The cancel label comes before the confirm label; the first action, for cancel, does
        // nothing, and the second sends the exit request.
        GameMessage.ConfirmCancelBox(tipsMsg, GameMessage.GetLang("Cancel"),
                GameMessage.GetLang("Confirm"), 
                () => { },()=> 
                    { 
                        exitGuildCallBack = _callBack;
                        guildMember.RequestExitGuild(ExitGuildCallBack); 
                    }, String.Empty);
    }
    /// <summary>
    /// 退出公会回调函数
    /// </summary>
    /// <param name="_ok">bool</param>
    private void ExitGuildCallBack(bool _ok)
    {
        //执行回调函数
        if (exitGuildCallBack != null)
        {
            exitGuildCallBack(_ok);
        }
    }
}
