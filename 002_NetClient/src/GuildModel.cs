/*
 * Keeps the client's copy of the player's guild and drives every guild request and push. Each
 * public request method stores its callback, and often the target of the action, in a field, then
 * sends one message and returns. The matching OnRecv_ handler changes local data only on the
 * success code and reports through Callback, which clears the stored callback before calling it.
 * Server pushes arrive through the handlers Init registers and Unit removes; they change the same
 * lists and the four ReactiveProperty red dots without any callback. Creating, joining and
 * renaming also write the guild id and name into CharacterMgr, which hasGuild reads too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using NetClient;

/// <summary>
/// 军团持久化数据
/// The player's guild: its base data and members, the guilds to join while the player has none,
/// management (join requests, logs, settings), the mutual help lists, the prayer, and the red dots
/// the server pushes for them. The guild windows reach it as GuildModel or through the data
/// interfaces it implements (IGuildData, IGuildMember, IGuildOperation ...). Every request keeps
/// one pending callback of its kind: a second request of the same kind before the reply replaces
/// the first caller's callback.
/// </summary>
public class GuildModel : IPersistent, IGuildData, IGuildCreat, IGuildApplyJoin, IGuildMember, IGuildOperation, IGuildMutualHelp
{
    #region 数据

    // 军团基础数据
    private GuildBaseData baseData = new GuildBaseData(string.Empty, 0, 0);

    // 军团成员(玩家id)
    private Dictionary<int, GuildMember> memberDict = new Dictionary<int, GuildMember>();

    // 推荐列表(按页累加)
    private List<GuildSpecificInfo> applyInfoList = new List<GuildSpecificInfo>();
    // 按名称或id查找的结果
    private List<GuildSpecificInfo> searchInfoList = new List<GuildSpecificInfo>();
    // 已申请的军团
    private List<GuildSpecificInfo> alreadyApplyInfoList = new List<GuildSpecificInfo>();
    /// <summary>
    /// Set only by a non-empty recommend reply, to the page that was asked for. An empty page
    /// leaves it as it was, so it always names the last page that added guilds.
    /// </summary>
    private int pageIndex;
    /// <summary>
    /// Number of entries at the end of ApplyInfoList that came from the last non-empty recommend
    /// page.
    /// </summary>
    private int newRecommendNum;
    /// <summary>
    /// Set by QuerySpecificInfo before its request goes out and refreshed by a matching reply.
    /// SetApplied rebuilds it when its applied flag changes and adds it to the applied list.
    /// </summary>
    private GuildSpecificInfo specificInfo;

    // 可再次加入军团的剩余秒数, 以及收到的时刻
    private float enableJoinDelay;
    /// <summary>
    /// Time.realtimeSinceStartup at the moment enableJoinDelay arrived. GetEnableJoinDelay
    /// subtracts the seconds elapsed since then, so the countdown runs without asking the server
    /// again.
    /// </summary>
    private float enableJoinDelayTime;

    // 入会申请与日志
    private List<JoinRequestInfo> joinRequestList = new List<JoinRequestInfo>();
    /// <summary>
    /// Replaced whole by RequestGuildLog, appended to by log pushes, and cleared when the player
    /// leaves.
    /// </summary>
    private List<ClientGuildLog> guildLogList = new List<ClientGuildLog>();

    // 祈福
    private GuildLocalBless guildBless;
    /// <summary>
    /// Created only by a successful GuildQueryBlessInfo. The prayer, chest and daily reset handlers
    /// change its fields in place, so that query has to succeed before any of them runs.
    /// </summary>
    private GainItemBatch guildBlessItemBatch;
    /// <summary>
    /// Each reward batch is replaced by the next successful prayer or chest reply and kept until
    /// then.
    /// </summary>
    private GainItemBatch guildBlessAwardItemBatch;
    /// <summary>
    /// Blessing type sent by the last GuildToBless; its reply records this type in GodBlessState.
    /// </summary>
    private int blessType;

    // 英雄碎片互助
    private List<MutualHelpHero> heroHelpList = new List<MutualHelpHero>();
    /// <summary>
    /// Raised by one per successful donation, set from the list query, and set to 0 by the daily
    /// reset.
    /// </summary>
    private int todayDonateTimes;
    /// <summary>
    /// Cooldown seconds as last told by the server; heroHelpCDTime holds the realtime at which they
    /// arrived.
    /// </summary>
    private float heroHelpCD;
    private float heroHelpCDTime;
    /// <summary>
    /// Filled only by the obtain reply: one log per donor of the request whose shards were taken.
    /// </summary>
    private List<MutualHelpLog> helpLogList = new List<MutualHelpLog>();
    private int helpLogHeroId;
    /// <summary>
    /// helpLogHeroId is set just before the obtain request goes out, and helpLogFinishNum is the
    /// sum of the donors' quantities in its reply.
    /// </summary>
    private int helpLogFinishNum;

    // 宝箱互助
    private List<MutualHelpChests> chestHelpList = new List<MutualHelpChests>();

    /// <summary>
    /// Both stay null until the competitionModel or cultivateModel getter first looks them up.
    /// </summary>
    private GuildCompetitionModel m_CompetitionModel;
    private GuildCultivateModel m_CultivateModel;

    #endregion

    #region 红点

    /// <summary> 有入会申请 </summary>
    public ReactiveProperty<bool> joinRequest = new ReactiveProperty<bool>(false);

    /// <summary> 有新的互助请求 </summary>
    public ReactiveProperty<bool> heroShardHelp = new ReactiveProperty<bool>(false);

    /// <summary> 今日还可以祈福 </summary>
    public ReactiveProperty<bool> prayExistsBless = new ReactiveProperty<bool>(false);

    /// <summary> 有可领取的祈福宝箱 </summary>
    public ReactiveProperty<bool> prayExistsBlessReward = new ReactiveProperty<bool>(false);

    #endregion

    #region 事件

    /// <summary>
    /// Each event is raised through Raise only after the server accepts the matching setting. The
    /// full guild info reload and the pushes never raise them.
    /// </summary>
    public event EventHandler GuildNameChanged;
    public event EventHandler GuildIconChanged;
    public event EventHandler GuildNoticeChanged;
    public event EventHandler GuildDeclarationChanged;
    public event EventHandler GuildRequirementChanged;

    /// <summary> 职位名称修改 </summary>
    public event Action GuildJobRenameEvent;

    #endregion

    #region 回调

    /// <summary>
    /// One pending callback per request kind. Each is stored by its request method and cleared by
    /// Callback before it runs, so a reply with no waiting caller changes the data silently.
    /// </summary>
    private Action<bool> queryGuildInfoCallBack;
    private Action<int, bool> createCallBack;
    private Action<bool> recommendCallBack;
    /// <summary>
    /// Page number of the last recommend request. The reply relies on it, not on anything in the
    /// message, to decide whether to clear the list and what PageIndex becomes.
    /// </summary>
    private int requestPageIndex;
    private Action<bool> searchCallBack;
    private Action<bool> myJoinRequestCallBack;
    private Action<bool> specificInfoCallBack;
    private Action<bool> applyJoinCallBack;
    private Action<bool> cancelJoinCallBack;
    /// <summary>
    /// Guild id of the last join or cancel request. Both share it, so each reply marks whichever id
    /// was sent last.
    /// </summary>
    private int requestGuildId;
    private Action<bool> enableJoinDelayCallBack;
    private Action<bool> kickCallBack;
    private Action<bool> appointCallBack;
    private Action<bool> demiseCallBack;
    private Action<bool> renameJobCallBack;
    private Action<bool> exitCallBack;
    private Action<bool> accuseCallBack;
    private Action<bool> manageInfoCallBack;
    private Action<bool> setNameCallBack;
    private Action<bool> setIconCallBack;
    private Action<bool> setNoticeCallBack;
    private Action<bool> setDeclarationCallBack;
    private Action<bool> setRequirementCallBack;
    private Action<bool> guildLogCallBack;
    private Action<bool> joinRequestCallBack;
    private Action<bool> acceptJoinCallBack;
    private Action<bool> refuseJoinCallBack;
    private Action<bool> batchRefuseCallBack;
    private Action<bool> queryBlessCallBack;
    private Action<bool> toBlessCallBack;
    private Action<bool> blessAwardCallBack;
    private Action<bool> mutualHelpHeroCallBack;
    private Action<bool> requestHeroShardHelpCallBack;
    private Action<bool> donateHeroShardCallBack;
    private Action<bool> mutualHelpChestCallBack;
    private Action<bool> requestUgcBoxHelpCallBack;
    private Action<bool> helpUgcBoxCallBack;

    // 操作中的目标(玩家或数据)
    private int operatePlayerId;
    /// <summary>
    /// Targets of the pending actions: each request writes here the value its reply needs to change
    /// the local copy. Kick, appoint, demise, accept and refuse all share operatePlayerId, so a
    /// reply applies to the player set by the latest of them; only one should be in flight at a
    /// time.
    /// </summary>
    private GuildJob operateJob;
    private string operateName;
    private int operateIcon;
    private string operateText;
    private JoinRequirement operateRequirement;
    private GuildJobName operateJobName;
    /// <summary>
    /// Holds a help id for donate, obtain and chest help, a hero id for a shard request and a box
    /// id for a chest request, depending on which request set it last.
    /// </summary>
    private int operateHelpId;

    #endregion

    /// <summary>
    /// Registers the push handlers. Until this runs, the red dots, membership changes and help
    /// lists do not follow the server. Each registration here must have its counterpart in Unit
    /// with the same code and method.
    /// </summary>
    public void Init()
    {
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildRedPointInfoNotify, OnRedPointInfoNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildJoinNotify, OnJoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildRefuseJoinNotify, OnRefuseJoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildKickOutNotify, OnKickOutNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildAddLogNotify, OnAddLogNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildFundChangeNotify, OnFundChangeNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildSkillMedalChangeNotify, OnSkillMedalChangeNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildSkillLevelChangeNotify, OnSkillLevelChangeNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildAddHeroShardHelpNotify, OnAddHeroShardHelpNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildUpdateHeroShardHelpNotify, OnUpdateHeroShardHelpNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildRemoveHeroShardHelpNotify, OnRemoveHeroShardHelpNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildAddUgcBoxHelpNotify, OnAddUgcBoxHelpNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildUpdateUgcBoxHelpNotify, OnUpdateUgcBoxHelpNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildRemoveUgcBoxHelpNotify, OnRemoveUgcBoxHelpNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnResetNotify);
    }

    /// <summary>
    /// Removes exactly the handlers Init registered. Pending request callbacks and all stored data
    /// are left as they are.
    /// </summary>
    public void Unit()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildRedPointInfoNotify, OnRedPointInfoNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildJoinNotify, OnJoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildRefuseJoinNotify, OnRefuseJoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildKickOutNotify, OnKickOutNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildAddLogNotify, OnAddLogNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildFundChangeNotify, OnFundChangeNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildSkillMedalChangeNotify, OnSkillMedalChangeNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildSkillLevelChangeNotify, OnSkillLevelChangeNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildAddHeroShardHelpNotify, OnAddHeroShardHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildUpdateHeroShardHelpNotify, OnUpdateHeroShardHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildRemoveHeroShardHelpNotify, OnRemoveHeroShardHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildAddUgcBoxHelpNotify, OnAddUgcBoxHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildUpdateUgcBoxHelpNotify, OnUpdateUgcBoxHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildRemoveUgcBoxHelpNotify, OnRemoveUgcBoxHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnResetNotify);
    }

    #region 模块

    /// <summary> 军团争霸 </summary>
    public GuildCompetitionModel competitionModel
    {
        // Looked up from PersistentMgr on first use and cached in the field, so later reads return
        // the same instance.
        get { return m_CompetitionModel ?? (m_CompetitionModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>()); }
    }

    /// <summary> 军团培养(宝库, 礼包, 技能) </summary>
    public GuildCultivateModel cultivateModel
    {
        // Same lazy lookup as competitionModel. Used for the skill medal exchange count and the
        // chest red dot.
        get { return m_CultivateModel ?? (m_CultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCultivateModel>()); }
    }

    #endregion

    #region 军团数据 IGuildData

    /// <summary>
    /// True while the player is in a guild, as the guild info or the character data says.
    /// </summary>
    public bool hasGuild
    {
        // Either source is enough, so hasGuild can be true while baseData is still empty, before
        // RequestQueryGuildInfo has filled it.
        get { return baseData.Id > 0 || Singleton<CharacterMgr>.Instance.GuildId.Value > 0; }
    }

    public GuildBaseData GetGuildBaseData()
    {
        return baseData;
    }

    public List<int> GetAllGuildMember()
    {
        // Builds a new list from the keys, so callers may change it or keep it while members are
        // added or removed.
        return new List<int>(memberDict.Keys);
    }

    /// <summary>
    /// An unknown player gives an empty member (PlayerId 0, no job).
    /// </summary>
    public GuildMember GetGuildMemberData(int _playerId)
    {
        GuildMember member;
        // TryGetValue leaves member at its default when the id is missing; that default is what
        // callers get for an unknown player.
        memberDict.TryGetValue(_playerId, out member);
        return member;
    }

    public int GetGuildMemberCount()
    {
        return memberDict.Count;
    }

    public int GetGuildMemberCountByJob(GuildJob _job)
    {
        // Counts with a full pass over the members on every call. An empty guild gives 0.
        int count = 0;
        foreach (GuildMember member in memberDict.Values)
        {
            if (member.Job == _job)
            {
                count++;
            }
        }
        return count;
    }

    public bool IsGuildMember(int _playerId)
    {
        return memberDict.ContainsKey(_playerId);
    }

    /// <summary>
    /// Fails (false) when the player has no guild; the base data is then cleared.
    /// </summary>
    public void RequestQueryGuildInfo(Action<bool> _callBack)
    {
        // Replaces any earlier caller still waiting on this query; only the latest caller hears
        // the reply.
        queryGuildInfoCallBack = _callBack;
        ProtoSender.Send_GuildQueryMyGuildInfo(OnRecv_QueryGuildInfo);
    }

    /// <summary>
    /// Only the Ok code fills the data. OpNg or OpNg2 means the player is in no guild, so the local
    /// guild state is wiped. Any other code leaves the data untouched and reports false.
    /// </summary>
    private void OnRecv_QueryGuildInfo(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.GuildQueryMyGuildInfoOk:
                {
                    GuildQueryMyGuildInfoOk _protoBody = new GuildQueryMyGuildInfoOk();
                    _protoRecv.UnPack(_protoBody);
                    SetGuildInfo(_protoBody);
                    ok = true;
                }
                break;
            case InCodes.OpNg:
            case InCodes.OpNg2:
                LeaveGuild();
                break;
        }
        Callback(ref queryGuildInfoCallBack, ok);
    }

    private void SetGuildInfo(GuildQueryMyGuildInfoOk _info)
    {
        // Declaration and join requirement come with the manage info, so they are kept.
        baseData.Id = (int)_info._guild_id;
        baseData.Icon = _info._icon;
        baseData.Name = _info._name;
        baseData.Exp = (int)_info._exp;
        baseData.Level = _info._level;
        baseData.Notice = _info._notice;
        // Missing job names become empty strings, so GuildJobName never holds null from this path.
        baseData.GuildJobNames = new GuildJobName(_info._leader_name ?? string.Empty, _info._vice_leader_name ?? string.Empty,
                                                  _info._elite_name ?? string.Empty, _info._normal_name ?? string.Empty);
        baseData.GuildFund = (int)_info._fund;
        baseData.SkillMedal = (int)_info._skill_medal;
        // skillInfo is merged, not cleared: each returned skill id overwrites its level, and a
        // skill absent from the reply keeps its earlier level. With {1:2} stored and [{1,3},{4,1}]
        // received, it becomes {1:3, 4:1}.
        if (baseData.skillInfo == null)
        {
            baseData.skillInfo = new Dictionary<int, int>();
        }
        for (int i = 0; i < _info._skill_infos.Count; i++)
        {
            baseData.skillInfo[_info._skill_infos[i]._id] = _info._skill_infos[i]._level;
        }
        // The daily skill medal exchange count belongs to the cultivate model and is handed over
        // here.
        cultivateModel.DayGuildSkillExchange = (int)_info._skill_medal_exchange_count;

        // Members are rebuilt from scratch, keyed by player id; a player listed twice keeps the
        // later entry.
        memberDict.Clear();
        for (int i = 0; i < _info._members.Count; i++)
        {
            GuildMember member = new GuildMember(_info._members[i]);
            memberDict[member.PlayerId] = member;
        }

        // Mirrors the id and name into CharacterMgr, so code that reads the character data sees
        // the same guild.
        Singleton<CharacterMgr>.Instance.GuildId.Value = baseData.Id;
        Singleton<CharacterMgr>.Instance.GuildName.Value = baseData.Name;
    }

    /// <summary>
    /// The player left, was kicked out or has no guild: the guild data and lists are cleared.
    /// </summary>
    private void LeaveGuild()
    {
        // Clears the base data, members, join requests, logs and both help lists, and turns all
        // four dots off. The recommend, search and applied lists are not touched.
        baseData.Reset();
        memberDict.Clear();
        joinRequestList.Clear();
        guildLogList.Clear();
        heroHelpList.Clear();
        chestHelpList.Clear();
        joinRequest.Value = false;
        heroShardHelp.Value = false;
        prayExistsBless.Value = false;
        prayExistsBlessReward.Value = false;
    }

    #endregion

    #region 创建 IGuildCreat

    /// <summary>
    /// The callback gets (0, true) on success, or the server's error code and false (1 name
    /// taken, 2 level too low, 3 not enough diamonds, 4 bad parameter, 5 server error).
    /// </summary>
    public void RequestGuildCreate(string _name, byte _icon, Action<int, bool> _callBack)
    {
        // The name and icon are held until the reply, because the Ok message carries only the new
        // guild id.
        createCallBack = _callBack;
        operateName = _name;
        operateIcon = _icon;
        ProtoSender.Send_GuildCreate(_name, _icon, OnRecv_GuildCreate);
    }

    private void OnRecv_GuildCreate(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        int errCode = 0;
        bool ok = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.GuildCreateOk:
                {
                    GuildCreateOk _protoBody = new GuildCreateOk();
                    _protoRecv.UnPack(_protoBody);
                    // baseData is replaced outright, so nothing from an earlier guild survives.
                    // Skill levels, declaration and requirement start from the constructor's
                    // values.
                    baseData = new GuildBaseData(operateName, (int)_protoBody._guild_id, operateIcon);
                    memberDict.Clear();
                    // The creator is the only member and the President until the guild info is
                    // queried.
                    GuildMember self = new GuildMember();
                    self.PlayerId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
                    self.PlayerName = Singleton<CharacterMgr>.Instance.TeamName.Value;
                    self.Level = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
                    self.Job = GuildJob.President;
                    memberDict[self.PlayerId] = self;
                    // The player is in a guild now, so the list of pending applications is
                    // dropped. The recommend and search lists keep their entries.
                    alreadyApplyInfoList.Clear();
                    Singleton<CharacterMgr>.Instance.GuildId.Value = baseData.Id;
                    Singleton<CharacterMgr>.Instance.GuildName.Value = baseData.Name;
                    ok = true;
                }
                break;
            // OpNg2 carries the server's error code. OpNg has none and is reported as 5. Any other
            // code leaves errCode at 0 with ok false.
            case InCodes.OpNg2:
                {
                    OpNg2 _protoBody = new OpNg2();
                    _protoRecv.UnPack(_protoBody);
                    errCode = (int)_protoBody._err_code;
                }
                break;
            case InCodes.OpNg:
                errCode = 5;
                break;
        }
        // Same clear-then-call order as Callback, written out here because this callback also
        // takes the error code.
        if (createCallBack != null)
        {
            Action<int, bool> callBack = createCallBack;
            createCallBack = null;
            callBack(errCode, ok);
        }
    }

    #endregion

    #region 加入军团 IGuildApplyJoin

    /// <summary>
    /// 推荐列表
    /// All pages loaded so far.
    /// </summary>
    public List<GuildSpecificInfo> ApplyInfoList { get { return applyInfoList; } }

    /// <summary> 查找结果 </summary>
    public List<GuildSpecificInfo> SearchInfoList { get { return searchInfoList; } }

    /// <summary> 已申请的军团 </summary>
    public List<GuildSpecificInfo> AlreadyApplyInfoList { get { return alreadyApplyInfoList; } }

    /// <summary> The last recommend page loaded </summary>
    public int PageIndex { get { return pageIndex; } }

    /// <summary> How many guilds the last page added to ApplyInfoList </summary>
    public int NewRecommendNum { get { return newRecommendNum; } }

    /// <summary> The guild the info window shows </summary>
    public GuildSpecificInfo SpecificInfo { get { return specificInfo; } }

    /// <summary>
    /// Page 0 starts the list again, later pages add to it. An empty page fails: there are no
    /// (more) guilds to join, and the list and page index stay as they were.
    /// </summary>
    public void GuildQueryRecommendList(int _pageIndex, Action<bool> _callBack)
    {
        // A second page request before the reply replaces both the callback and requestPageIndex,
        // so the first reply is then read as the later page.
        recommendCallBack = _callBack;
        requestPageIndex = _pageIndex;
        ProtoSender.Send_GuildQueryRecommendList(_pageIndex, OnRecv_QueryRecommendList);
    }

    private void OnRecv_QueryRecommendList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildQueryRecommendListOk)
        {
            GuildQueryRecommendListOk _protoBody = new GuildQueryRecommendListOk();
            _protoRecv.UnPack(_protoBody);
            // An empty page changes nothing and reports false. Example: page 0 with 10 guilds
            // gives 10 entries, NewRecommendNum 10 and PageIndex 0. Page 1 with 10 more gives 20,
            // 10 and 1. An empty page 2 leaves 20 entries and PageIndex 1.
            if (_protoBody._guild_infos.Count > 0)
            {
                if (requestPageIndex == 0)
                {
                    applyInfoList.Clear();
                }
                for (int i = 0; i < _protoBody._guild_infos.Count; i++)
                {
                    GuildInfo info = _protoBody._guild_infos[i];
                    // The applied flag comes from alreadyApplyInfoList, so the player's own
                    // request list should be loaded first for these flags to be right.
                    applyInfoList.Add(new GuildSpecificInfo(IsApplied((int)info._id), info));
                }
                newRecommendNum = _protoBody._guild_infos.Count;
                pageIndex = requestPageIndex;
                ok = true;
            }
        }
        Callback(ref recommendCallBack, ok);
    }

    private bool IsApplied(int _guildId)
    {
        // Linear search by guild id. An empty applied list gives false.
        for (int i = 0; i < alreadyApplyInfoList.Count; i++)
        {
            if (alreadyApplyInfoList[i].id == _guildId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Finds a guild by name or id; the result list holds at most the one guild found.
    /// </summary>
    public void QueryGuildSearchByNameOrId(string _nameOrId, Action<bool> _callBack)
    {
        searchCallBack = _callBack;
        ProtoSender.Send_GuildSearchByNameOrId(_nameOrId, OnRecv_SearchByNameOrId);
    }

    private void OnRecv_SearchByNameOrId(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        // The old result is cleared before the code is checked, so a failed search leaves the list
        // empty rather than showing the previous guild.
        searchInfoList.Clear();
        if (_protoRecv.InCode == InCodes.GuildSearchByNameOrIdOk)
        {
            GuildSearchByNameOrIdOk _protoBody = new GuildSearchByNameOrIdOk();
            _protoRecv.UnPack(_protoBody);
            // The found guild is flagged as applied when the applied list already holds its id.
            searchInfoList.Add(new GuildSpecificInfo(IsApplied((int)_protoBody._guild_info._id), _protoBody._guild_info));
            ok = true;
        }
        Callback(ref searchCallBack, ok);
    }

    /// <summary>
    /// The guilds the player has asked to join, ranked in the order the server lists them.
    /// </summary>
    public void GuildQueryMyJoinRequestList(Action<bool> _callBack)
    {
        myJoinRequestCallBack = _callBack;
        ProtoSender.Send_GuildQueryMyJoinRequestList(OnRecv_QueryMyJoinRequestList);
    }

    private void OnRecv_QueryMyJoinRequestList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildQueryMyJoinRequestListOk)
        {
            GuildQueryMyJoinRequestListOk _protoBody = new GuildQueryMyJoinRequestListOk();
            _protoRecv.UnPack(_protoBody);
            // The list is replaced, not merged. Each entry takes its rank from the request and is
            // marked applied.
            alreadyApplyInfoList.Clear();
            for (int i = 0; i < _protoBody._request_list.Count; i++)
            {
                GuildJoinRequest request = _protoBody._request_list[i];
                alreadyApplyInfoList.Add(new GuildSpecificInfo((int)request._rank, true, request));
            }
            ok = true;
        }
        Callback(ref myJoinRequestCallBack, ok);
    }

    /// <summary>
    /// Fetches the guild's current info (by its id) for the info window; if the guild cannot be
    /// found any more, the entry as listed is shown.
    /// </summary>
    public void QuerySpecificInfo(GuildSpecificInfo _info, Action<bool> _callBack)
    {
        specificInfoCallBack = _callBack;
        // specificInfo is set before sending, so the window has the listed entry even if the reply
        // fails or names another guild. The id goes out as text through the name-or-id search.
        specificInfo = _info;
        ProtoSender.Send_GuildSearchByNameOrId(_info.id.ToString(), OnRecv_QuerySpecificInfo);
    }

    private void OnRecv_QuerySpecificInfo(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        if (_protoRecv.InCode == InCodes.GuildSearchByNameOrIdOk)
        {
            GuildSearchByNameOrIdOk _protoBody = new GuildSearchByNameOrIdOk();
            _protoRecv.UnPack(_protoBody);
            // A reply naming a different guild id is ignored, and the listed entry stays.
            if ((int)_protoBody._guild_info._id == specificInfo.id)
            {
                // The listed rank is kept: the search carries the guild's overall rank.
                int rank = specificInfo.rank;
                // Rebuilt from the fresh guild info while keeping the applied flag the listed
                // entry had.
                specificInfo = new GuildSpecificInfo(specificInfo.isCompleteApply, _protoBody._guild_info);
                specificInfo.rank = rank;
            }
        }
        // Reports true whatever the reply was, because specificInfo always holds at least the
        // listed entry.
        Callback(ref specificInfoCallBack, true);
    }

    /// <summary>
    /// Asks to join the guild the info window shows.
    /// </summary>
    public void RequestJoinGuild(int _guildId, Action<bool> _callBack)
    {
        applyJoinCallBack = _callBack;
        // Remembered for SetApplied, because the OpOk reply does not name the guild.
        requestGuildId = _guildId;
        ProtoSender.Send_GuildRequestJoin(_guildId, OnRecv_RequestJoin);
    }

    private void OnRecv_RequestJoin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // Flips the applied flag everywhere the guild is shown, and may add it to the applied
            // list.
            SetApplied(requestGuildId, true);
        }
        Callback(ref applyJoinCallBack, ok);
    }

    public void CancelJoinGuild(int _guildId, Action<bool> _callBack)
    {
        cancelJoinCallBack = _callBack;
        // Shares requestGuildId with RequestJoinGuild; a join and a cancel in flight together both
        // act on the id sent last.
        requestGuildId = _guildId;
        ProtoSender.Send_GuildCancelJoinRequest(_guildId, OnRecv_CancelJoin);
    }

    private void OnRecv_CancelJoin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // Clears the flag everywhere and drops the guild from the applied list.
            SetApplied(requestGuildId, false);
        }
        Callback(ref cancelJoinCallBack, ok);
    }

    /// <summary>
    /// Marks the guild applied to (or not) in every list that shows it.
    /// </summary>
    private void SetApplied(int _guildId, bool _isApplied)
    {
        // Entries are swapped for copies built with the new flag rather than changed in place.
        SetApplied(applyInfoList, _guildId, _isApplied);
        SetApplied(searchInfoList, _guildId, _isApplied);
        // specificInfo is rebuilt first, so that when it is added below, the applied list gets the
        // entry with the new flag.
        if (specificInfo.id == _guildId)
        {
            specificInfo = new GuildSpecificInfo(_isApplied, specificInfo);
        }
        if (_isApplied)
        {
            // A guild is added only when it is also the one in the info window, because only then
            // is a full entry at hand. A guild whose id is already listed is never added twice.
            if (!IsApplied(_guildId) && specificInfo.id == _guildId)
            {
                alreadyApplyInfoList.Add(specificInfo);
            }
        }
        else
        {
            // Drops every entry with that id, and does nothing if there is none.
            alreadyApplyInfoList.RemoveAll(x => x.id == _guildId);
        }
    }

    private static void SetApplied(List<GuildSpecificInfo> _list, int _guildId, bool _isApplied)
    {
        // Replaces every entry with that id, so a guild that appears more than once is updated in
        // all places.
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].id == _guildId)
            {
                _list[i] = new GuildSpecificInfo(_isApplied, _list[i]);
            }
        }
    }

    /// <summary>
    /// Seconds left before the player may join or create a guild again (after leaving one).
    /// </summary>
    public float GetEnableJoinDelay()
    {
        // Example: 3600 seconds received at realtime 100 gives 3300 at realtime 400. From realtime
        // 3700 on, Mathf.Max keeps the result at 0.
        return Mathf.Max(0f, enableJoinDelay - (Time.realtimeSinceStartup - enableJoinDelayTime));
    }

    public void GuildQueryEnableJoinDelay(Action<bool> _callBack)
    {
        enableJoinDelayCallBack = _callBack;
        ProtoSender.Send_GuildQueryEnableJoinDelay(OnRecv_QueryEnableJoinDelay);
    }

    private void OnRecv_QueryEnableJoinDelay(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildQueryEnableJoinDelayOk)
        {
            GuildQueryEnableJoinDelayOk _protoBody = new GuildQueryEnableJoinDelayOk();
            _protoRecv.UnPack(_protoBody);
            enableJoinDelay = _protoBody._seconds_left;
            // Stamps the arrival time that GetEnableJoinDelay counts from.
            enableJoinDelayTime = Time.realtimeSinceStartup;
            ok = true;
        }
        Callback(ref enableJoinDelayCallBack, ok);
    }

    private void OnJoinNotify(ProtoRecv _protoRecv)
    {
        GuildJoinNotify _notify = new GuildJoinNotify();
        _protoRecv.UnPack(_notify);
        // The push carries only the name and id, so the icon is 0 and the members stay as they
        // were until the guild info is queried.
        baseData = new GuildBaseData(_notify._guild_name, (int)_notify._guild_id, 0);
        // Pending applications to other guilds no longer matter once the player has joined one.
        alreadyApplyInfoList.Clear();
        Singleton<CharacterMgr>.Instance.GuildId.Value = baseData.Id;
        Singleton<CharacterMgr>.Instance.GuildName.Value = baseData.Name;
    }

    private void OnRefuseJoinNotify(ProtoRecv _protoRecv)
    {
        GuildRefuseJoinNotify _notify = new GuildRefuseJoinNotify();
        _protoRecv.UnPack(_notify);
        // A refusal only clears the applied flag and removes the guild from the applied list; no
        // callback is involved.
        SetApplied((int)_notify._guild_id, false);
    }

    private void OnKickOutNotify(ProtoRecv _protoRecv)
    {
        // Being kicked clears the local guild state exactly as leaving does.
        LeaveGuild();
    }

    #endregion

    #region 成员管理 IGuildMember

    public void RequestKickMember(int _playerId, Action<bool> _callBack)
    {
        kickCallBack = _callBack;
        operatePlayerId = _playerId;
        ProtoSender.Send_GuildKickMember(_playerId, OnRecv_KickMember);
    }

    private void OnRecv_KickMember(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // Removing an id that is not a member does nothing.
            memberDict.Remove(operatePlayerId);
        }
        Callback(ref kickCallBack, ok);
    }

    public void RequestAppointJob(int _playerId, int _class, Action<bool> _callBack)
    {
        appointCallBack = _callBack;
        operatePlayerId = _playerId;
        // The int is cast to GuildJob without a range check. The same value is sent and, on
        // success, stored.
        operateJob = (GuildJob)_class;
        ProtoSender.Send_GuildChangeJob(_playerId, operateJob, OnRecv_AppointJob);
    }

    private void OnRecv_AppointJob(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // Updates the member only after the server has agreed.
            SetJob(operatePlayerId, operateJob);
        }
        Callback(ref appointCallBack, ok);
    }

    /// <summary>
    /// Hands the presidency to the target; the local player becomes a normal member.
    /// </summary>
    public void RequestDemisePresident(int _targetPlayerId, Action<bool> _callBack)
    {
        demiseCallBack = _callBack;
        operatePlayerId = _targetPlayerId;
        // Demise is sent as a job change of the target to President; the server's OpOk is the only
        // signal of success.
        ProtoSender.Send_GuildChangeJob(_targetPlayerId, GuildJob.President, OnRecv_DemisePresident);
    }

    private void OnRecv_DemisePresident(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // The player's own entry becomes Normal before the target becomes President. If the
            // target is the player, the second call wins and the player stays President.
            SetJob(Singleton<CharacterMgr>.Instance.PlayerId.Value, GuildJob.Normal);
            SetJob(operatePlayerId, GuildJob.President);
        }
        Callback(ref demiseCallBack, ok);
    }

    private void SetJob(int _playerId, GuildJob _job)
    {
        GuildMember member;
        // Unknown players are skipped without a message. The changed member is stored back in the
        // dictionary, and a GuildMemberChange message carries the member's name to open windows.
        if (memberDict.TryGetValue(_playerId, out member))
        {
            member.Job = _job;
            memberDict[_playerId] = member;
            WinMsg.SendMsg(WinMsgType.GuildMemberChange, member.PlayerName);
        }
    }

    public void RequestRenameJob(string _presidentName, string _vicePresidentName, string _eliteName, string _normalName, Action<bool> _callBack)
    {
        renameJobCallBack = _callBack;
        // Held until the reply, so baseData changes only after the server accepts the names.
        operateJobName = new GuildJobName(_presidentName, _vicePresidentName, _eliteName, _normalName);
        ProtoSender.Send_GuildSetJobName(_presidentName, _vicePresidentName, _eliteName, _normalName, OnRecv_RenameJob);
    }

    private void OnRecv_RenameJob(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            baseData.GuildJobNames = operateJobName;
            // Subscribers run only after GuildJobNames already holds the new names.
            if (GuildJobRenameEvent != null)
            {
                GuildJobRenameEvent();
            }
        }
        Callback(ref renameJobCallBack, ok);
    }

    public void RequestExitGuild(Action<bool> _callBack)
    {
        exitCallBack = _callBack;
        ProtoSender.Send_GuildLeave(OnRecv_ExitGuild);
    }

    private void OnRecv_ExitGuild(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // Local guild state is wiped only after the server confirms the exit.
            LeaveGuild();
        }
        Callback(ref exitCallBack, ok);
    }

    /// <summary>
    /// Impeaches an absent President: on success the local player takes the presidency and the
    /// old President becomes a normal member.
    /// </summary>
    public void RequestGuildAccuseLeader(Action<bool> _callBack)
    {
        accuseCallBack = _callBack;
        ProtoSender.Send_GuildAccuseLeader(OnRecv_AccuseLeader);
    }

    private void OnRecv_AccuseLeader(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // The loop walks a copy of the members because SetJob writes into memberDict, and
            // writing to a Dictionary while enumerating it throws InvalidOperationException. Every
            // President found is demoted before the player is promoted, so the player ends as the
            // only President.
            foreach (GuildMember member in new List<GuildMember>(memberDict.Values))
            {
                if (member.Job == GuildJob.President)
                {
                    SetJob(member.PlayerId, GuildJob.Normal);
                }
            }
            SetJob(Singleton<CharacterMgr>.Instance.PlayerId.Value, GuildJob.President);
        }
        Callback(ref accuseCallBack, ok);
    }

    #endregion

    #region 军团管理 IGuildOperation

    public void RequestManageInfo(Action<bool> _callback)
    {
        manageInfoCallBack = _callback;
        ProtoSender.Send_GuildQueryManageInfo(OnRecv_ManageInfo);
    }

    private void OnRecv_ManageInfo(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildQueryManageInfoOk)
        {
            GuildQueryManageInfoOk _protoBody = new GuildQueryManageInfoOk();
            _protoRecv.UnPack(_protoBody);
            // Only the declaration and requirement come from the manage info; every other base
            // field is left to the guild info query.
            baseData.Declaration = _protoBody._declaration;
            // Power arrives as a wider number and is narrowed to int for JoinRequirement.
            baseData.Requirement = new JoinRequirement(_protoBody._level_require, (int)_protoBody._power_require);
            ok = true;
        }
        Callback(ref manageInfoCallBack, ok);
    }

    public void SetGuildName(string _name, Action<bool> _callback)
    {
        setNameCallBack = _callback;
        operateName = _name;
        GuildChangeName _protoBody = new GuildChangeName();
        _protoBody._name = _name;
        // The name change is built here and sent as a Request with RSA encryption, instead of
        // going through ProtoSender.
        LogicSession.Instance.Send(new ProtoSend(OutCodes.GuildChangeName, MessageType.Request, EncType.RSA, _protoBody), OnRecv_SetGuildName);
    }

    private void OnRecv_SetGuildName(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            baseData.Name = operateName;
            // The new name is mirrored into CharacterMgr, as on create and join.
            Singleton<CharacterMgr>.Instance.GuildName.Value = operateName;
            Raise(GuildNameChanged);
        }
        Callback(ref setNameCallBack, ok);
    }

    public void SetGuildIcon(int _iconId, Action<bool> _callback)
    {
        setIconCallBack = _callback;
        operateIcon = _iconId;
        GuildChangeIcon _protoBody = new GuildChangeIcon();
        // The id is narrowed to a byte for the message: ids 0 to 255 go through as they are, while
        // 300 would be sent as 44. baseData.Icon stores the int that was given.
        _protoBody._icon = (byte)_iconId;
        LogicSession.Instance.Send(new ProtoSend(OutCodes.GuildChangeIcon, MessageType.Request, EncType.RSA, _protoBody), OnRecv_SetGuildIcon);
    }

    private void OnRecv_SetGuildIcon(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            baseData.Icon = operateIcon;
            Raise(GuildIconChanged);
        }
        Callback(ref setIconCallBack, ok);
    }

    public void SetGuildNotice(string _anno, Action<bool> _callback)
    {
        setNoticeCallBack = _callback;
        // operateText is shared by notice and declaration; with both pending, each reply stores
        // whichever text was sent last.
        operateText = _anno;
        ProtoSender.Send_GuildSetNotice(_anno, OnRecv_SetGuildNotice);
    }

    private void OnRecv_SetGuildNotice(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            baseData.Notice = operateText;
            Raise(GuildNoticeChanged);
        }
        Callback(ref setNoticeCallBack, ok);
    }

    public void SetGuildDeclaration(string _declaration, Action<bool> _callback)
    {
        setDeclarationCallBack = _callback;
        operateText = _declaration;
        ProtoSender.Send_GuildSetDeclaration(_declaration, OnRecv_SetGuildDeclaration);
    }

    private void OnRecv_SetGuildDeclaration(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            baseData.Declaration = operateText;
            Raise(GuildDeclarationChanged);
        }
        Callback(ref setDeclarationCallBack, ok);
    }

    public void SetJoinRequirement(int _level, int _power, Action<bool> _callback)
    {
        setRequirementCallBack = _callback;
        // Kept until the reply, so Requirement changes only after the server accepts it.
        operateRequirement = new JoinRequirement(_level, _power);
        ProtoSender.Send_GuildSetJoinCondition(_level, _power, OnRecv_SetJoinRequirement);
    }

    private void OnRecv_SetJoinRequirement(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            baseData.Requirement = operateRequirement;
            Raise(GuildRequirementChanged);
        }
        Callback(ref setRequirementCallBack, ok);
    }

    public void RequestGuildLog(Action<bool> _callback)
    {
        guildLogCallBack = _callback;
        ProtoSender.Send_QueryGuildLogList(OnRecv_GuildLog);
    }

    private void OnRecv_GuildLog(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildQueryLogListOk)
        {
            GuildQueryLogListOk _protoBody = new GuildQueryLogListOk();
            _protoRecv.UnPack(_protoBody);
            // The log list is replaced whole with the server's list, in the server's order.
            guildLogList.Clear();
            for (int i = 0; i < _protoBody._logs.Count; i++)
            {
                guildLogList.Add(new ClientGuildLog(_protoBody._logs[i]));
            }
            ok = true;
        }
        Callback(ref guildLogCallBack, ok);
    }

    public List<ClientGuildLog> QueryGuildLogList()
    {
        return guildLogList;
    }

    /// <summary>
    /// A log line pushed by the server: kept and shown by an open log window.
    /// </summary>
    public void GuildLogNotify(string _playname, int _logtype, int _logts)
    {
        // Appends at the end, so pushed lines follow the loaded ones in arrival order. WinMsg
        // hands the same object to open windows.
        ClientGuildLog log = new ClientGuildLog(_playname, _logtype, _logts);
        guildLogList.Add(log);
        WinMsg.SendMsg(WinMsgType.GuildLogNotify, log);
    }

    private void OnAddLogNotify(ProtoRecv _protoRecv)
    {
        GuildAddLogNotify _notify = new GuildAddLogNotify();
        _protoRecv.UnPack(_notify);
        // The timestamp is narrowed to int for ClientGuildLog.
        GuildLogNotify(_notify._name, _notify._log_type, (int)_notify._ts);
    }

    public void RequestJoinRequest(Action<bool> _callback)
    {
        joinRequestCallBack = _callback;
        ProtoSender.Send_QueryGuildJoinApplyList(OnRecv_JoinRequest);
    }

    private void OnRecv_JoinRequest(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildQueryJoinRequestListOk)
        {
            GuildQueryJoinRequestListOk _protoBody = new GuildQueryJoinRequestListOk();
            _protoRecv.UnPack(_protoBody);
            joinRequestList.Clear();
            for (int i = 0; i < _protoBody._req_list.Count; i++)
            {
                joinRequestList.Add(new JoinRequestInfo(_protoBody._req_list[i]));
            }
            // The dot follows the list: on when at least one request is waiting, off when the list
            // came back empty.
            joinRequest.Value = joinRequestList.Count > 0;
            ok = true;
        }
        Callback(ref joinRequestCallBack, ok);
    }

    public List<JoinRequestInfo> QueryJoinRequestList()
    {
        return joinRequestList;
    }

    public void AcceptJoin(int _playerInstId, Action<bool> _callback)
    {
        acceptJoinCallBack = _callback;
        operatePlayerId = _playerInstId;
        ProtoSender.Send_GuildAcceptJoin(_playerInstId, OnRecv_AcceptJoin);
    }

    private void OnRecv_AcceptJoin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // The new member is built from the request's own fields with the Normal job. If the
            // request is not in the local list, no member is added, though the callback still gets
            // true.
            for (int i = 0; i < joinRequestList.Count; i++)
            {
                JoinRequestInfo request = joinRequestList[i];
                if (request.PlayerInstId == operatePlayerId)
                {
                    GuildMember member = new GuildMember();
                    member.PlayerId = request.PlayerInstId;
                    member.PlayerName = request.PlayerName;
                    member.Icon = request.PlayerIcon;
                    member.Level = request.PlayerLevel;
                    member.Power = request.PlayPower;
                    member.Job = GuildJob.Normal;
                    memberDict[member.PlayerId] = member;
                    break;
                }
            }
        }
        // The request is gone either way: accepted, or the player joined elsewhere.
        RemoveJoinRequest(operatePlayerId);
        Callback(ref acceptJoinCallBack, ok);
    }

    public void RefuseJoin(int _playerInstId, Action<bool> _callback)
    {
        refuseJoinCallBack = _callback;
        operatePlayerId = _playerInstId;
        ProtoSender.Send_GuildRefuseJoin(_playerInstId, OnRecv_RefuseJoin);
    }

    private void OnRecv_RefuseJoin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // Refused requests are removed only on OpOk, unlike accepting, which removes them
            // either way.
            RemoveJoinRequest(operatePlayerId);
        }
        Callback(ref refuseJoinCallBack, ok);
    }

    public void BatchRefuseJoin(Action<bool> _callback)
    {
        batchRefuseCallBack = _callback;
        ProtoSender.Send_GuildRefuseJoinAll(OnRecv_BatchRefuseJoin);
    }

    private void OnRecv_BatchRefuseJoin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // Clears the whole list and the dot together, without reloading from the server.
            joinRequestList.Clear();
            joinRequest.Value = false;
        }
        Callback(ref batchRefuseCallBack, ok);
    }

    private void RemoveJoinRequest(int _playerId)
    {
        // Removes every request from that player and works the dot out again from what is left.
        // For example, 3 requests with one removed leaves 2 and the dot on.
        joinRequestList.RemoveAll(x => x.PlayerInstId == _playerId);
        joinRequest.Value = joinRequestList.Count > 0;
    }

    private void OnFundChangeNotify(ProtoRecv _protoRecv)
    {
        GuildFundChangeNotify _notify = new GuildFundChangeNotify();
        _protoRecv.UnPack(_notify);
        // The pushed value replaces the fund, and GuildMoneyChange tells open windows to redraw.
        baseData.GuildFund = (int)_notify._value;
        WinMsg.SendMsg(WinMsgType.GuildMoneyChange);
    }

    private void OnSkillMedalChangeNotify(ProtoRecv _protoRecv)
    {
        GuildSkillMedalChangeNotify _notify = new GuildSkillMedalChangeNotify();
        _protoRecv.UnPack(_notify);
        // The pushed medal count replaces the stored one, and GuildSkillBadgeChange goes out to
        // open windows.
        baseData.SkillMedal = (int)_notify._value;
        WinMsg.SendMsg(WinMsgType.GuildSkillBadgeChange);
    }

    private void OnSkillLevelChangeNotify(ProtoRecv _protoRecv)
    {
        GuildSkillLevelChangeNotify _notify = new GuildSkillLevelChangeNotify();
        _protoRecv.UnPack(_notify);
        // Skill level pushes are dropped until a guild info reply has created skillInfo; after
        // that, each push adds or overwrites that skill.
        if (baseData.skillInfo != null)
        {
            baseData.skillInfo[_notify._id] = _notify._level;
        }
    }

    #endregion

    #region 红点

    /// <summary>
    /// The server's red dot flags; the chest dot belongs to the cultivate model.
    /// </summary>
    private void OnRedPointInfoNotify(ProtoRecv _protoRecv)
    {
        GuildRedPointInfoNotify _notify = new GuildRedPointInfoNotify();
        _protoRecv.UnPack(_notify);
        // The push also restarts the hero shard request cooldown, counted from now just as the
        // list query does.
        heroHelpCD = _notify._hero_shard_req_help_seconds_left;
        heroHelpCDTime = Time.realtimeSinceStartup;
        joinRequest.Value = _notify._exists_join_request;
        // One dot covers both help lists: new hero shard requests and new chest requests.
        heroShardHelp.Value = _notify._exists_new_hero_shard_help || _notify._exists_new_ugc_box_help;
        prayExistsBless.Value = _notify._exists_bless;
        prayExistsBlessReward.Value = _notify._exists_bless_reward;
        // The chest flag is handed to the cultivate model; GetAllFunctionRedPoint reads it back
        // from there.
        cultivateModel.guildChestRedpoint = _notify._exists_gifts_reward;
    }

    public bool IsPrayRedPointShow()
    {
        // Either a prayer left today or a chest waiting shows the prayer dot.
        return prayExistsBless.Value || prayExistsBlessReward.Value;
    }

    /// <summary>
    /// The guild button's dot: anything in the guild waiting for the player. Join requests count
    /// only for those who may accept them.
    /// </summary>
    public bool GetAllFunctionRedPoint()
    {
        // For a player missing from the member list, GetGuildMemberData gives the empty member,
        // and its CanAccept decides whether join requests count.
        bool canAccept = GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value).CanAccept();
        // Any one source turns the button dot on. The competition stage flag is read as a plain
        // value at call time.
        return (joinRequest.Value && canAccept)
            || heroShardHelp.Value
            || IsPrayRedPointShow()
            || cultivateModel.guildChestRedpoint
            || competitionModel.fightStageChage.Value;
    }

    #endregion

    #region 祈福

    public GuildLocalBless GuildBless { get { return guildBless; } }

    /// <summary> What the last prayer gave </summary>
    public GainItemBatch GuildBlessItemBatch { get { return guildBlessItemBatch; } }

    /// <summary> What the last prayer chest gave </summary>
    public GainItemBatch GuildBlessAwardItemBatch { get { return guildBlessAwardItemBatch; } }

    public void GuildQueryBlessInfo(Action<bool> _callBack)
    {
        queryBlessCallBack = _callBack;
        ProtoSender.Send_GuildQueryBless(OnRecv_QueryBless);
    }

    private void OnRecv_QueryBless(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildQueryBlessOk)
        {
            GuildQueryBlessOk _protoBody = new GuildQueryBlessOk();
            _protoRecv.UnPack(_protoBody);
            // The whole bless state is rebuilt from the reply; then both prayer dots are worked
            // out locally rather than taken from the server.
            guildBless = new GuildLocalBless(_protoBody);
            RefreshPrayRedPoint();
            ok = true;
        }
        Callback(ref queryBlessCallBack, ok);
    }

    /// <summary>
    /// Prays to the goddess with the chosen blessing (1 to 3).
    /// </summary>
    public void GuildToBless(int _blessType, Action<bool> _callBack)
    {
        toBlessCallBack = _callBack;
        blessType = _blessType;
        ProtoSender.Send_GuildToBless(_blessType, OnRecv_ToBless);
    }

    private void OnRecv_ToBless(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildBlessOk)
        {
            GuildBlessOk _protoBody = new GuildBlessOk();
            _protoRecv.UnPack(_protoBody);
            // The reply's totals replace the local ones. guildBless has to exist already, so
            // GuildQueryBlessInfo must succeed before praying.
            guildBless.GodTodayExp = (int)_protoBody._god_today_exp;
            guildBless.GodExp = (int)_protoBody._god_exp;
            guildBless.Godlevel = _protoBody._god_level;
            guildBless.BlessTimes = (int)_protoBody._today_bless_times;
            guildBless.MyBlessTimes = (int)_protoBody._my_bless_times;
            if (guildBless.GodBlessState == null)
            {
                guildBless.GodBlessState = new List<int>();
            }
            // Each blessing type is recorded once; praying with the same type again adds no
            // duplicate.
            if (!guildBless.GodBlessState.Contains(blessType))
            {
                guildBless.GodBlessState.Add(blessType);
            }
            guildBlessItemBatch = _protoBody._gain_item_batch;
            RefreshPrayRedPoint();
            ok = true;
        }
        Callback(ref toBlessCallBack, ok);
    }

    /// <summary>
    /// Opens the next prayer chest the guild's prayers have reached.
    /// </summary>
    public void QueryGuildBlessAward(Action<bool> _callBack)
    {
        blessAwardCallBack = _callBack;
        ProtoSender.Send_GuildGetBlessAward(OnRecv_BlessAward);
    }

    private void OnRecv_BlessAward(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildGetBlessAwardOk)
        {
            GuildGetBlessAwardOk _protoBody = new GuildGetBlessAwardOk();
            _protoRecv.UnPack(_protoBody);
            // The new progress indexes the next chest, which RefreshPrayRedPoint compares against
            // the level table.
            guildBless.BlessAwardProgress = (int)_protoBody._new_progress;
            guildBlessAwardItemBatch = _protoBody._gain_item_batch;
            RefreshPrayRedPoint();
            ok = true;
        }
        Callback(ref blessAwardCallBack, ok);
    }

    /// <summary>
    /// The player may still pray while under the daily limit; a chest waits while the guild's
    /// prayers reach the next unopened chest.
    /// </summary>
    private void RefreshPrayRedPoint()
    {
        // The daily limit comes from the GuildPrayLimit key in RefGeneral. If the key is missing,
        // the default 0 keeps this dot off for any count of 0 or more.
        prayExistsBless.Value = guildBless.MyBlessTimes < RefGeneral.GetIntValue("GuildPrayLimit", 0);
        bool reward = false;
        // Chest thresholds depend on the guild level in baseData. With no row for that level, or
        // no list in it, the chest dot is off.
        RefGuildLevel levelData = RefGuildLevel.GetRefData(baseData.Level);
        if (levelData != null && levelData.prayRequirement != null)
        {
            int next = guildBless.BlessAwardProgress;
            // Example: thresholds [10, 20, 30], progress 1 and 25 prayers give 25 >= 20, so the
            // dot is on. Progress 3 is past the last chest, so the dot is off whatever the count.
            reward = next < levelData.prayRequirement.Count && guildBless.BlessTimes >= levelData.prayRequirement[next];
        }
        prayExistsBlessReward.Value = reward;
    }

    #endregion

    #region 英雄碎片互助 IGuildMutualHelp

    /// <summary> The hero shard help requests of the guild </summary>
    public List<MutualHelpHero> HeroHelpList { get { return heroHelpList; } }

    /// <summary> How many shards the player gave today </summary>
    public int TodayDonateTimes { get { return todayDonateTimes; } }

    /// <summary> Seconds before the player may ask for hero shards again </summary>
    public float HeroHelpCD
    {
        // Example: 600 seconds received at realtime 50 reads 450 at realtime 200, and stays 0 from
        // realtime 650 on.
        get { return Mathf.Max(0f, heroHelpCD - (Time.realtimeSinceStartup - heroHelpCDTime)); }
    }

    /// <summary> Donors of the player's finished request </summary>
    public List<MutualHelpLog> HelpLogList { get { return helpLogList; } }

    /// <summary> The hero of the player's finished request </summary>
    public int HelpLogHeroId { get { return helpLogHeroId; } }

    /// <summary> The shards the player's finished request collected </summary>
    public int HelpLogFinishNum { get { return helpLogFinishNum; } }

    /// <summary>
    /// Loads the help requests. If the player's own request has collected all its shards, they
    /// are taken at once and the callback reports true (the result window shows who gave them);
    /// otherwise false.
    /// </summary>
    public void QueryMutualHelpHero(Action<bool> _callBack)
    {
        mutualHelpHeroCallBack = _callBack;
        ProtoSender.Send_GuildQueryHeroShardHelpList(OnRecv_QueryHeroShardHelpList);
    }

    private void OnRecv_QueryHeroShardHelpList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        if (_protoRecv.InCode != InCodes.GuildQueryHeroShardHelpListOk)
        {
            // A failed query leaves all lists and counts as they were.
            Callback(ref mutualHelpHeroCallBack, false);
            return;
        }
        GuildQueryHeroShardHelpListOk _protoBody = new GuildQueryHeroShardHelpListOk();
        _protoRecv.UnPack(_protoBody);
        todayDonateTimes = _protoBody._today_donate_times;
        heroHelpCD = _protoBody._request_help_seconds_left;
        heroHelpCDTime = Time.realtimeSinceStartup;
        // The list is replaced whole. Both counters are taken from the reply, and the cooldown
        // restarts from now.
        heroHelpList.Clear();
        for (int i = 0; i < _protoBody._help_list.Count; i++)
        {
            heroHelpList.Add(new MutualHelpHero(_protoBody._help_list[i]));
        }

        // own.helpID > 0 skips the local entry a fresh request made. A hero with no
        // RefGuildHeroesShard row needs int.MaxValue shards, so it is never taken. Example: with
        // 20 needed, 20 collected sends the obtain request, while 19 reports false.
        MutualHelpHero own = GetOwnHeroHelp();
        if (own != null && own.helpID > 0 && own.completedonate >= GetNeedShard(own.heroID))
        {
            // The help id is kept for RemoveOwnHeroHelp and the hero id for the result window. The
            // same stored callback waits for the obtain reply, so it fires once, after both
            // messages.
            operateHelpId = own.helpID;
            helpLogHeroId = own.heroID;
            ProtoSender.Send_GuildObtainHeroShard(own.helpID, OnRecv_ObtainHeroShard);
        }
        else
        {
            Callback(ref mutualHelpHeroCallBack, false);
        }
    }

    private void OnRecv_ObtainHeroShard(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildObtainHeroShardOk)
        {
            GuildObtainHeroShardOk _protoBody = new GuildObtainHeroShardOk();
            _protoRecv.UnPack(_protoBody);
            // Example: donors giving 3, 2 and 5 shards leave three logs and HelpLogFinishNum 10.
            helpLogList.Clear();
            helpLogFinishNum = 0;
            for (int i = 0; i < _protoBody._list.Count; i++)
            {
                MutualHelpLog log = new MutualHelpLog(_protoBody._list[i]);
                helpLogList.Add(log);
                helpLogFinishNum += log.quantity;
            }
            ok = true;
        }
        Callback(ref mutualHelpHeroCallBack, ok);
    }

    /// <summary>
    /// The player's own request once its shards are taken: removed from the list.
    /// </summary>
    public void RemoveOwnHeroHelp()
    {
        // Removes the entry with the last stored help id as well as any entry of the player, so
        // both a local entry and the server's copy go.
        heroHelpList.RemoveAll(x => x.helpID == operateHelpId || x.playID == Singleton<CharacterMgr>.Instance.PlayerId.Value);
    }

    private MutualHelpHero GetOwnHeroHelp()
    {
        int playerId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
        for (int i = 0; i < heroHelpList.Count; i++)
        {
            // Returns the first entry of the player, or null when the player has no request in the
            // list.
            if (heroHelpList[i].playID == playerId)
            {
                return heroHelpList[i];
            }
        }
        return null;
    }

    private static int GetNeedShard(int _heroId)
    {
        RefGuildHeroesShard refData = RefGuildHeroesShard.GetRefData(_heroId);
        // A missing table row gives int.MaxValue, a count no request can reach.
        return refData != null ? refData.shardNum : int.MaxValue;
    }

    /// <summary>
    /// Asks the guild for shards of a hero; the request is added to the list and the request
    /// cooldown starts.
    /// </summary>
    public void GuildRequestHeroShardHelp(int _heroID, Action<bool> _callBack)
    {
        requestHeroShardHelpCallBack = _callBack;
        // Here operateHelpId holds the hero id, which is used only to build the local entry.
        operateHelpId = _heroID;
        ProtoSender.Send_GuildRequestHeroShardHelp(_heroID, OnRecv_RequestHeroShardHelp);
    }

    private void OnRecv_RequestHeroShardHelp(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildRequestHeroShardHelpOk)
        {
            GuildRequestHeroShardHelpOk _protoBody = new GuildRequestHeroShardHelpOk();
            _protoRecv.UnPack(_protoBody);
            heroHelpCD = _protoBody._request_help_seconds_left;
            heroHelpCDTime = Time.realtimeSinceStartup;
            // Only one own request is kept. If the list already holds one, nothing is inserted;
            // otherwise a local entry goes to the front until the server's add push replaces it.
            if (GetOwnHeroHelp() == null)
            {
                heroHelpList.Insert(0, new MutualHelpHero(operateHelpId));
            }
            ok = true;
        }
        Callback(ref requestHeroShardHelpCallBack, ok);
    }

    /// <summary>
    /// Gives one shard to a member's request: the player's donations today and the request's
    /// count go up by one.
    /// </summary>
    public void GuildDonateHeroShard(int _helpId, Action<bool> _callBack)
    {
        donateHeroShardCallBack = _callBack;
        operateHelpId = _helpId;
        ProtoSender.Send_GuildDonateHeroShard(_helpId, OnRecv_DonateHeroShard);
    }

    private void OnRecv_DonateHeroShard(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // Both counts go up by one locally; a later update push sets the request's exact
            // total.
            todayDonateTimes++;
            for (int i = 0; i < heroHelpList.Count; i++)
            {
                if (heroHelpList[i].helpID == operateHelpId)
                {
                    // Every entry with that help id is raised, and nothing changes when the
                    // request is no longer listed.
                    heroHelpList[i].completedonate++;
                }
            }
        }
        Callback(ref donateHeroShardCallBack, ok);
    }

    private void OnAddHeroShardHelpNotify(ProtoRecv _protoRecv)
    {
        GuildAddHeroShardHelpNotify _notify = new GuildAddHeroShardHelpNotify();
        _protoRecv.UnPack(_notify);
        MutualHelpHero help = new MutualHelpHero(_notify._help);
        // The player's own request replaces the local entry made when it was sent.
        heroHelpList.RemoveAll(x => x.helpID == help.helpID || (x.helpID == 0 && x.playID == help.playID));
        // Added at the end after any older copy or local entry has been removed, so a repeated
        // push never duplicates a request.
        heroHelpList.Add(help);
        // Another member's new request lights the help dot; the player's own does not.
        if (help.playID != Singleton<CharacterMgr>.Instance.PlayerId.Value)
        {
            heroShardHelp.Value = true;
        }
    }

    private void OnUpdateHeroShardHelpNotify(ProtoRecv _protoRecv)
    {
        GuildUpdateHeroShardHelpNotify _notify = new GuildUpdateHeroShardHelpNotify();
        _protoRecv.UnPack(_notify);
        for (int i = 0; i < heroHelpList.Count; i++)
        {
            if (heroHelpList[i].helpID == (int)_notify._help_id)
            {
                // The pushed quantity replaces the count rather than adding to it.
                heroHelpList[i].completedonate = _notify._quantity;
            }
        }
    }

    private void OnRemoveHeroShardHelpNotify(ProtoRecv _protoRecv)
    {
        GuildRemoveHeroShardHelpNotify _notify = new GuildRemoveHeroShardHelpNotify();
        _protoRecv.UnPack(_notify);
        // Removing an unknown help id does nothing.
        heroHelpList.RemoveAll(x => x.helpID == (int)_notify._help_id);
    }

    #endregion

    #region 宝箱互助

    /// <summary> The chest help requests of the guild </summary>
    public List<MutualHelpChests> ChestHelpList { get { return chestHelpList; } }

    public void QueryMutualHelpChests(Action<bool> _callBack)
    {
        mutualHelpChestCallBack = _callBack;
        ProtoSender.Send_GuildQueryUgcBoxHelpList(OnRecv_QueryUgcBoxHelpList);
    }

    private void OnRecv_QueryUgcBoxHelpList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildQueryUgcBoxHelpListOk)
        {
            GuildQueryUgcBoxHelpListOk _protoBody = new GuildQueryUgcBoxHelpListOk();
            _protoRecv.UnPack(_protoBody);
            // The chest list is replaced whole with the server's list.
            chestHelpList.Clear();
            for (int i = 0; i < _protoBody._help_list.Count; i++)
            {
                chestHelpList.Add(new MutualHelpChests(_protoBody._help_list[i]));
            }
            ok = true;
        }
        Callback(ref mutualHelpChestCallBack, ok);
    }

    /// <summary>
    /// Asks the guild to speed up the castle chest in the slot (1 to 3).
    /// </summary>
    public void GuildRequestUgcBoxHelp(int _slot, int _boxId, Action<bool> _callBack)
    {
        requestUgcBoxHelpCallBack = _callBack;
        // Only the slot is sent; the box id is kept for the local entry placed at the front on
        // success.
        operateHelpId = _boxId;
        ProtoSender.Send_GuildRequestUgcBoxHelp(_slot, OnRecv_RequestUgcBoxHelp);
    }

    private void OnRecv_RequestUgcBoxHelp(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.GuildRequestUgcBoxHelpOk)
        {
            GuildRequestUgcBoxHelpOk _protoBody = new GuildRequestUgcBoxHelpOk();
            _protoRecv.UnPack(_protoBody);
            // The local entry is inserted at the front. The server's add push later removes any
            // entry with helpID 0, the same player and the same box, then adds its own.
            chestHelpList.Insert(0, new MutualHelpChests(operateHelpId));
            ok = true;
        }
        Callback(ref requestUgcBoxHelpCallBack, ok);
    }

    /// <summary>
    /// Helps another member's chest once.
    /// </summary>
    public void GuildHelpUgcBox(int _helpId, Action<bool> _callBack)
    {
        helpUgcBoxCallBack = _callBack;
        operateHelpId = _helpId;
        ProtoSender.Send_GuildHelpUgcBox(_helpId, OnRecv_HelpUgcBox);
    }

    private void OnRecv_HelpUgcBox(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            for (int i = 0; i < chestHelpList.Count; i++)
            {
                if (chestHelpList[i].helpID == operateHelpId)
                {
                    MutualHelpChests chest = chestHelpList[i];
                    // Both the chest's total and the player's own count go up, and the changed
                    // entry is written back into the list.
                    chest.helpTime++;
                    chest.myHelpTime++;
                    chestHelpList[i] = chest;
                }
            }
        }
        Callback(ref helpUgcBoxCallBack, ok);
    }

    private void OnAddUgcBoxHelpNotify(ProtoRecv _protoRecv)
    {
        GuildAddUgcBoxHelpNotify _notify = new GuildAddUgcBoxHelpNotify();
        _protoRecv.UnPack(_notify);
        MutualHelpChests help = new MutualHelpChests(_notify._help);
        // A local entry is matched by player and box, so requests for different boxes by the same
        // player stay apart.
        chestHelpList.RemoveAll(x => x.helpID == help.helpID || (x.helpID == 0 && x.playID == help.playID && x.boxID == help.boxID));
        chestHelpList.Add(help);
        if (help.playID != Singleton<CharacterMgr>.Instance.PlayerId.Value)
        {
            // Chest requests from other members light the same help dot as hero shard requests.
            heroShardHelp.Value = true;
        }
    }

    private void OnUpdateUgcBoxHelpNotify(ProtoRecv _protoRecv)
    {
        GuildUpdateUgcBoxHelpNotify _notify = new GuildUpdateUgcBoxHelpNotify();
        _protoRecv.UnPack(_notify);
        for (int i = 0; i < chestHelpList.Count; i++)
        {
            if (chestHelpList[i].helpID == (int)_notify._help_id)
            {
                MutualHelpChests chest = chestHelpList[i];
                // Only the total is replaced; myHelpTime stays as counted locally.
                chest.helpTime = _notify._times;
                chestHelpList[i] = chest;
            }
        }
    }

    private void OnRemoveUgcBoxHelpNotify(ProtoRecv _protoRecv)
    {
        GuildRemoveUgcBoxHelpNotify _notify = new GuildRemoveUgcBoxHelpNotify();
        _protoRecv.UnPack(_notify);
        // Removing an unknown help id does nothing.
        chestHelpList.RemoveAll(x => x.helpID == (int)_notify._help_id);
    }

    #endregion

    /// <summary>
    /// The daily reset: the day's counts start again.
    /// </summary>
    private void OnResetNotify(ProtoRecv _protoRecv)
    {
        // Only the day's counts are reset. guildBless must have been loaded before this push
        // arrives. Help lists and red dots are left to later queries and pushes.
        todayDonateTimes = 0;
        guildBless.MyBlessTimes = 0;
        guildBless.BlessTimes = 0;
        guildBless.BlessAwardProgress = 0;
        guildBless.GodTodayExp = 0;
        if (guildBless.GodBlessState != null)
        {
            guildBless.GodBlessState.Clear();
        }
    }

    private void Raise(EventHandler _event)
    {
        // Each event's delegate is passed in as a value, so the null check and the call use the
        // same snapshot of subscribers.
        if (_event != null)
        {
            _event(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Calls the pending callback once and clears it.
    /// </summary>
    private static void Callback(ref Action<bool> _callBack, bool _ok)
    {
        // The field is cleared through ref before the call. A callback that starts the same
        // request again therefore keeps its new callback instead of having it wiped.
        if (_callBack != null)
        {
            Action<bool> callBack = _callBack;
            _callBack = null;
            callBack(_ok);
        }
    }
}
