using System;
using UnityEngine;

/// <summary>
/// Session state for guild skill training: the selected skill, the skill being upgraded and the
/// study request callbacks.
/// </summary>
public class GuildSkillBiz : CatBizBase
{
    GuildCultivateModel guildCultivateModel;
    GuildModel guildModel;
    IGuildData guildData;

    int curUpgrageID;
    int selectID;
    //技能修炼事件
    public event GuildSkillHandler SkillSelectChangedEvent;
    //技能修炼单技能事件  用于刷新单个技能等级
    public event GuildSkillHandler SkillUpgradeEvent;
    //公会技能修炼单技能事件 用于刷新公会技能等级
    public event GuildSkillHandler GuildSkillUpgradeEvent;

    System.Action<bool> guildSkillStudyCallBack;
    System.Action<bool> guildSkillStudyByPlayeCallBack;

    public delegate void GuildSkillHandler();

    public GuildSkillBiz()
    {
        guildCultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCultivateModel>();
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        guildData = Singleton<PersistentMgr>.Instance.GetInterface<IGuildData>();
        // Skill 1 starts selected, so the one-key study has a target before any selection.
        selectID = 1;
    }

    public GuildBaseData GetGuildBaseData()
    {
        return guildModel.GetGuildBaseData();
    }

    /// <summary>
    /// 获得公会技能等级
    /// </summary>
    /// <param name="_index">Index.</param>
    public int GetGuildSkillLevel(int _index)
    {
        int level = 0;
        GuildBaseData temprefGuildSkillentMembers = guildModel.GetGuildBaseData();
        // A skill missing from the guild's table counts as level 0.
        temprefGuildSkillentMembers.skillInfo.TryGetValue(_index, out level);
        return level;
    }

    /// <summary>
    /// 获得自身技能等级
    /// </summary>
    /// <param name="_index">Index.</param>
    public int GetOwnSkillLevel(int _index)
    {
        int level = 0;
        // A skill the player has not trained counts as level 0.
        guildCultivateModel.GetSkillInfo().TryGetValue(_index, out level);
        return level;
    }

    /// <summary>
    /// 判断是否是大于公会技能等级
    /// </summary>
    /// <returns>The greater than guilde skill level.</returns>
    public bool IsGreaterThanGuildeSkillLevel()
    {
        int ownLevel = GetOwnSkillLevel(selectID);
        int level = GetGuildSkillLevel(selectID);
        // True when one more level would pass the guild cap, e.g. own 5 with cap 5 gives true; own
        // 4 with cap 5 gives false.
        return ownLevel + 1 > level;
    }

    /// <summary>
    /// 公会技能升级成功事件
    /// </summary>
    public void GuildSkillUpgrade()
    {
        if (GuildSkillUpgradeEvent != null)
            GuildSkillUpgradeEvent();
    }

    /// <summary>
    /// 单技能升级成功事件
    /// </summary>
    public void SkillUpgrade()
    {
        if (SkillUpgradeEvent != null)
            SkillUpgradeEvent();
    }
    
    /// <summary>
    /// 技能修炼选择改变事件
    /// </summary>
    public void SkillSelectChanged()
    {
        if (SkillSelectChangedEvent != null)
            SkillSelectChangedEvent();
    }

    /// <summary>
    /// 获得当前选中的技能ID
    /// </summary>
	/// <returns>The select I.</returns>
	public int GetSelectID()
	{
		return selectID;
	}

    /// <summary>
    /// 设置当前选中的技能编号
    /// </summary>
    /// <param name="_id">Identifier.</param>
    public void SetSelectID(int _id)
    {
        // Raises the change event only on a real change, so reselecting the same skill does not
        // redraw the items.
        if (_id != selectID)
        {
            selectID = _id;
            SkillSelectChanged();
        }
    }

    /// <summary>
    /// 获得公会成员信息(帮助判断是否是帮主)
    /// </summary>
    /// <returns>The guild member.</returns>
    public GuildMember GetGuildMember()
    {
        // Looks up the local player's member record by the current player id.
        return guildData.GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value);
    }

    /// <summary>
    /// 获得当前正在升级的技能编号
    /// </summary>
    /// <returns>The upgrage I.</returns>
    public int GetUpgrageID()
    {
        return curUpgrageID;
    }

    /// <summary>
    /// 设置当前正在升级的技能编号
    /// </summary>
    /// <param name="_id">Identifier.</param>
    public void SetUpgrageID(int _id)
    {
        curUpgrageID = _id;
    }

    /// <summary>
    /// 一键升级操作
    /// </summary>
    /// <param name="_callBack">Callback.</param>
    public void GuildSkillStudyByPlayer(System.Action<bool> _callBack)
    {
        guildSkillStudyByPlayeCallBack = _callBack;
        // Studies the currently selected skill, not the one stored by SetUpgrageID.
        guildCultivateModel.QueryGuildSkillStudyByPlayer(selectID, QueryGuildSkillStudyByPlayerCallBack);
    }

    /// <summary>
    /// 一键升级操作回调
    /// </summary>
    /// <param name="_isOk">If set to <c>true</c> is ok.</param>
    void QueryGuildSkillStudyByPlayerCallBack(bool _isOk)
    {
        // The single-skill refresh is raised before the caller hears back and whether or not the
        // request succeeded.
        SkillUpgrade();
        // This callback is not cleared, so a later reply reaches it again until it is replaced.
        if (guildSkillStudyByPlayeCallBack != null) guildSkillStudyByPlayeCallBack(_isOk);
    }

    /// <summary>
    /// 修炼操作
    /// </summary>
    /// <param name="_skillID">Skill I.</param>
    /// <param name="_callBack">Callback.</param>
    public void GuildSkillStudy(int _skillID, System.Action<bool> _callBack)
    {
        guildSkillStudyCallBack = _callBack;
        guildCultivateModel.QueryGuildSkillStudy(_skillID, QueryGuildSkillStudyCallBack);
    }

    /// <summary>
    /// 修炼操作回调
    /// </summary>
    /// <param name="_isOk">If set to <c>true</c> is ok.</param>
    void QueryGuildSkillStudyCallBack(bool _isOk)
    {
        // The guild level refresh is raised on failure as well as success.
        GuildSkillUpgrade();
        if (guildSkillStudyCallBack != null) guildSkillStudyCallBack(_isOk);
    }


}
