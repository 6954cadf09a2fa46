/*
 * Drives the guild scene window. It fetches the competition, guild and cultivation models once
 * from PersistentMgr, relays the cultivation model's chest red-point changes through its own
 * event, and turns a function id from the scene into either a direct window open or a server
 * query. Most secondary windows receive ClosedWin, which builds a fresh GuildSceneWinBiz and
 * reopens GuildSceneWin when that window closes. Query-backed entries act only inside the model's
 * callback, so the scene stays open while a request is pending; the pray, war and chest entries
 * also leave it open when the reply is false.
 */
using System;
using UnityEngine;

/// <summary>
/// 军团场景界面业务类
/// </summary>
public class GuildSceneWinBiz : CatBizBase
{
    public GuildStage guildStage;               // 军团据点

    /// <summary>
    /// Resolved once in the constructor and reused by every method, except the guild-info and skill
    /// branches, which fetch GuildModel again locally.
    /// </summary>
    private GuildCompetitionModel competitionModel;
    private GuildCultivateModel cultivateModel;
    private GuildModel guildModel;


    /// <summary>
    /// Raised each time the cultivation model's red-point event fires; subscribers read
    /// guildChestRedpoint to get the new state.
    /// </summary>
    public event Action GuildChestRedpointUpdateEvent;

    public GuildSceneWinBiz()
    {
        competitionModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCultivateModel>();
        // The model's event now holds a delegate to this instance until OnDispose removes it, and
        // each GuildSceneWinBiz created by ClosedWin adds its own handler.
        cultivateModel.GuildRedpointUpdateEvent += OnGuildChestRedpointUpdate;
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        // Removes exactly the handler the constructor added, so a disposed biz no longer relays
        // red-point updates.
        cultivateModel.GuildRedpointUpdateEvent -= OnGuildChestRedpointUpdate;
    }

    public bool guildChestRedpoint { get { return cultivateModel.guildChestRedpoint; } }

    /// <summary>
    /// 获的军团争霸model
    /// </summary>
    /// <returns></returns>
    public GuildCompetitionModel GetGuildCompetitionModel()
    {
        return competitionModel;
    }

    private void OnGuildChestRedpointUpdate()
    {
        // The null check covers the case where no window has subscribed.
        if (GuildChestRedpointUpdateEvent != null) GuildChestRedpointUpdateEvent();
    }

    /// <summary>
    /// 是否在活动当中
    /// </summary>
    /// <returns></returns>
    public bool isInCompetition()
    {
        // Only a CurSlot of exactly 0 counts as outside the competition; any other value, negative
        // included, returns true.
        return competitionModel.CurSlot != 0;
    }

    /// <summary>
    /// Holds one caller's callback between the request and the model's reply; a second query
    /// overwrites it, so any reply reaches whichever callback was stored last.
    /// </summary>
    private Action<bool> queryGuildFightPrepareExitCallBack; 

    /// <summary>
    /// 查询玩家是否参与了本次争霸赛
    /// </summary>
    /// <param name="_playID"></param>
    public void QueryGuildFightPrepareExit(int _playID, Action<bool> _callBack)
    {
        queryGuildFightPrepareExitCallBack = _callBack; 
        // Passes the private relay, not _callBack, so the stored field is what finally gets
        // invoked.
        competitionModel.QueryGuildFightPrepareExit(_playID, QueryGuildFightPrepareExitCallBack);
    }

    private void QueryGuildFightPrepareExitCallBack(bool _isok)
    {
        if (queryGuildFightPrepareExitCallBack != null)
        {
            queryGuildFightPrepareExitCallBack(_isok);
        }
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    /// <summary>
    /// 定位建筑
    /// </summary>
    /// <param name="position"></param>
    public void TracingPosition(int buildingId, Vector3 position)
    {
        // The as-cast yields null when the current dungeon stage is not a GuildStage, and the
        // truth test then skips tracing.
        GuildStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as GuildStage;
        if (stage)
        {
            stage.StartTracingStand(buildingId, position);
        }
    }

    /// <summary>
    /// 打开功能界面
    /// </summary>
    /// <param name="id"></param>
    public void OpenFunctionWin(int id)
    {
        // Ids outside 1000–1008 fall through and do nothing; 1006 and 1008 only show a tip, and
        // 1001, 1004, 1005 and 1007 first wait for a server reply.
        switch (id)
        {
            case 1000://军团信息
                {
                    GuildModel guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
                    GuildBaseData guildBaseData = guildModel.GetGuildBaseData();
                    // An Id of 0 or less is treated as having no guild, so nothing opens and the
                    // scene window stays.
                    if (guildBaseData.Id > 0)
                    {
                        GuildNavigationBiz _biz = new GuildNavigationBiz(GuildNavigationBiz.ViewType.BaseInfo, null, ClosedWin);
                        Singleton<UIWindowController>.Instance.OpenWindow("GuildNavigationWin", _biz);
                        // Called only after the navigation window has opened, so the scene closes
                        // after its replacement appears.
                        OpenWinCallBack(true);
                    }
                }
                break;
            case 1001://军团互助,配置好的功能开放ID
                OpMutualHelpWin();
                break;
            case 1002://军团商店,配置好的功能开放ID
                GeneralShopBiz.OpenGeneraShop(ShopType.GuildShop);
                break;
            case 1003://军团科技,配置好的功能开放ID 
                OpenSkillWin();
                break;
            case 1004:
                OpParyWin();//军团祈福界面
                break;
            case 1005:
                OpWarWin();//军团争霸界面
                break;
            case 1006:
                //军团作战界面 暂没有
                GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"), 200, 1f);
                break;
            case 1007:
                OpChestWin();//军团宝库界面
                break;
            case 1008:
                GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"), 200, 1f);
                break;
        }
    }

    //打开二级界面
    private void OpenWinCallBack(bool _isOk)
    {
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GuildSceneWin");
        }
    }

    private void ClosedWin()
    {
        // A new biz is built rather than reusing this one, so the reopened scene gets fresh model
        // subscriptions.
        GuildSceneWinBiz _biz = new GuildSceneWinBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("GuildSceneWin", _biz);
    }

    private void OpMutualHelpWin()
    {
        GuildBaseData guildBaseData = guildModel.GetGuildBaseData();
        if (guildBaseData.Id > 0)
        {
            // Nothing is requested when the player has no guild.
            guildModel.QueryMutualHelpHero(RequestGuildMutualHelpCallback);
        }
    }

    private void RequestGuildMutualHelpCallback(bool _ok)
    {
        // Unlike the other callbacks, this closes the scene and opens the mutual-help window
        // whatever _ok is; only the result window depends on it.
        Singleton<UIWindowController>.Instance.CloseWindow("GuildSceneWin");
        GuildMutualHelpBiz _biz = new GuildMutualHelpBiz(ClosedWin);
        Singleton<UIWindowController>.Instance.OpenWindow("GuildMutualHelpWin", _biz);
        if (_ok)
        {
            // The result window shares the same biz instance as the mutual-help window opened just
            // before.
            Singleton<UIWindowController>.Instance.OpenWindow("GuildMutualHelpResultWin", _biz);
        }
    }

    //军团祈福界面
    private void OpParyWin()
    {
        guildModel.GuildQueryBlessInfo(RequestGuildQueryBlessCallback);
    }

    private void RequestGuildQueryBlessCallback(bool _ok)
    {
        if (_ok)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GuildSceneWin");
            GuildPrayBiz _biz = new GuildPrayBiz(ClosedWin);
            Singleton<UIWindowController>.Instance.OpenWindow("GuildPrayWin", _biz);
        }
    }

    //军团争霸界面 
    private void OpWarWin()
    {
        competitionModel.QueryGuildFightInfo(RequestQueryGuildFightInfoCallback);
    }

    private void RequestQueryGuildFightInfoCallback(bool _ok)
    {
        if (_ok)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GuildSceneWin");
            // The scene window is already closed at this point. A StageType not listed here opens
            // no replacement, and ClosedWin is then never handed to any window.
            switch (competitionModel.StageType)
            {
                // Both the application and ranking stages use the applicant list window; the
                // fight-info and fight-result stages use the prepare window.
                case GuildStageType.ApplyInfo:
                case GuildStageType.RankList:
                    {
                        GuildCompetitionApplicantBiz _biz = new GuildCompetitionApplicantBiz(ClosedWin);
                        Singleton<UIWindowController>.Instance.OpenWindow("GuildWarListWin", _biz);
                    }
                    break;
                case GuildStageType.FightInfo:
                case GuildStageType.FightResult:
                    {
                        GuildCompetitionBattlePrepareBiz _biz = new GuildCompetitionBattlePrepareBiz(ClosedWin);
                        Singleton<UIWindowController>.Instance.OpenWindow("GuildWarPrepareWin", _biz);
                    }
                    break;
                case GuildStageType.CrossServer:
                    {
                        GuildWarGlobalListBiz _biz = new GuildWarGlobalListBiz(ClosedWin);
                        Singleton<UIWindowController>.Instance.OpenWindow("GuildWarGlobalListWin", _biz);
                    }
                    break;
            }
        }
    }

    private void OpChestWin()//军团宝库界面
    {
        cultivateModel.RequestQueryChestInfo(RequestQueryGuildChestInfoCallBack);
    }

    private void RequestQueryGuildChestInfoCallBack(bool _ok)
    {
        if (_ok)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GuildSceneWin");
            GuildChestBiz chestBiz = new GuildChestBiz(ClosedWin);
            Singleton<UIWindowController>.Instance.OpenWindow("GuildChestWin", chestBiz);
        }
    }

    private void OpenSkillWin()//军团科技界面
    {
        GuildModel guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        GuildBaseData guildBaseData = guildModel.GetGuildBaseData();
        if (guildBaseData.Id > 0)
        {
            // The navigation window opens on its skill view, and GuildSkillWin opens after it, so
            // it is the later of the two windows opened.
            GuildNavigationBiz _biz = new GuildNavigationBiz(GuildNavigationBiz.ViewType.GuildSkill, null, ClosedWin);
            Singleton<UIWindowController>.Instance.OpenWindow("GuildNavigationWin", _biz);
            GuildSkillBiz _biz2 = new GuildSkillBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("GuildSkillWin", _biz2);
            // The scene closes only after both windows are opened; with no guild, none of this
            // happens.
            OpenWinCallBack(true);
        }
    }
}
