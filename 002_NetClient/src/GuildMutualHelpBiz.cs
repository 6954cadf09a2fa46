using System;
using System.Collections.Generic;

/// <summary>
/// 军团互助业务
/// Backs the mutual help windows: members ask the guild for shards of a hero or to speed up a
/// castle chest, and the others give. The data lives in GuildModel; this biz forwards the
/// requests and tells the open windows and lists to redraw. Closing the help window runs the
/// close callback the opener gave, once.
/// </summary>
public class GuildMutualHelpBiz : CatBizBase
{
    private GuildModel guildModel;

    // 关闭回调
    private Action mActionClose;

    // 当前帮助的宝箱
    private MutualHelpChests curMutualHelpChest;

    private Action<bool> guildHelpUgcBoxCallBack;
    private Action<bool> guildRequestUgcBoxHelpCallBack;
    private Action<bool> guildDonateHeroShardCallBack;

    /// <summary> 英雄互助列表需要刷新 </summary>
    public event Action RefreshHeroHelpList;

    /// <summary> 自己的英雄求助状态(冷却)需要刷新 </summary>
    public event Action RefreshRequestHeroShard;

    /// <summary> 今日捐献次数需要刷新 </summary>
    public event Action RefreshDonateHeroShardNum;

    /// <summary> 宝箱互助列表需要刷新 </summary>
    public event Action RefreshChestHelpList;

    /// <summary> 自己的宝箱求助状态(冷却)需要刷新 </summary>
    public event Action RefreshRequestChest;

    /// <summary> 某个宝箱的帮助次数变了 </summary>
    public event Action<MutualHelpChests> RefreshDonateChest;

    public GuildMutualHelpBiz(Action _closeCallBack = null)
    {
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        mActionClose = _closeCallBack;
    }

    /// <summary>
    /// 关闭的回调
    /// Run at most once.
    /// </summary>
    public void ActionClose()
    {
        if (mActionClose != null)
        {
            Action close = mActionClose;
            mActionClose = null;
            close();
        }
    }

    #region 英雄碎片

    /// <summary> The guild's hero shard requests </summary>
    public List<MutualHelpHero> mutualHelpHeroList { get { return guildModel.HeroHelpList; } }

    /// <summary> 今日已捐献次数 </summary>
    public int GetHerodonate()
    {
        return guildModel.TodayDonateTimes;
    }

    /// <summary> Seconds before the player may ask for hero shards again </summary>
    public float HerohelpCDtime()
    {
        return guildModel.HeroHelpCD;
    }

    /// <summary> The hero of the player's finished request </summary>
    public int GetGetHelpLogID()
    {
        return guildModel.HelpLogHeroId;
    }

    /// <summary> The shards the finished request collected </summary>
    public int GetHelpLogFinishNum()
    {
        return guildModel.HelpLogFinishNum;
    }

    /// <summary> Who gave shards to the finished request </summary>
    public List<MutualHelpLog> GetHelpLogList()
    {
        return guildModel.HelpLogList;
    }

    /// <summary>
    /// The finished request's shards were taken and shown: the hero counts changed, so the help
    /// window redraws its numbers.
    /// </summary>
    public void GetHeroLogChange()
    {
        if (RefreshDonateHeroShardNum != null)
        {
            RefreshDonateHeroShardNum();
        }
    }

    /// <summary>
    /// The player's finished request leaves the list.
    /// </summary>
    public void DeleteHeroHelpListFun()
    {
        guildModel.RemoveOwnHeroHelp();
    }

    public void RefreshHeroHelpListFun()
    {
        if (RefreshHeroHelpList != null)
        {
            RefreshHeroHelpList();
        }
    }

    /// <summary>
    /// Gives one shard to a member's request; on success the day's donation count redraws.
    /// </summary>
    public void GuildDonateHeroShard(int _helpId, Action<bool> _callBack)
    {
        guildDonateHeroShardCallBack = _callBack;
        guildModel.GuildDonateHeroShard(_helpId, GuildDonateHeroShardCallBack);
    }

    private void GuildDonateHeroShardCallBack(bool _isOk)
    {
        if (_isOk && RefreshDonateHeroShardNum != null)
        {
            RefreshDonateHeroShardNum();
        }
        if (guildDonateHeroShardCallBack != null)
        {
            Action<bool> callBack = guildDonateHeroShardCallBack;
            guildDonateHeroShardCallBack = null;
            callBack(_isOk);
        }
    }

    public void RefreshRequestHeroShardFun()
    {
        if (RefreshRequestHeroShard != null)
        {
            RefreshRequestHeroShard();
        }
    }

    #endregion

    #region 宝箱

    /// <summary> The guild's chest help requests </summary>
    public List<MutualHelpChests> mutualHelpChestsList { get { return guildModel.ChestHelpList; } }

    /// <summary>
    /// The chest the player is about to help; its row redraws when the help succeeds.
    /// </summary>
    public void SetCurMutualHelpChest(MutualHelpChests _chest)
    {
        curMutualHelpChest = _chest;
    }

    public void GuildHelpUgcBox(int _helpId, Action<bool> _callBack)
    {
        guildHelpUgcBoxCallBack = _callBack;
        guildModel.GuildHelpUgcBox(_helpId, GuildHelpUgcBoxCallBack);
    }

    private void GuildHelpUgcBoxCallBack(bool _isOk)
    {
        if (_isOk)
        {
            List<MutualHelpChests> list = guildModel.ChestHelpList;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].helpID == curMutualHelpChest.helpID)
                {
                    curMutualHelpChest = list[i];
                    if (RefreshDonateChest != null)
                    {
                        RefreshDonateChest(curMutualHelpChest);
                    }
                    break;
                }
            }
        }
        if (guildHelpUgcBoxCallBack != null)
        {
            Action<bool> callBack = guildHelpUgcBoxCallBack;
            guildHelpUgcBoxCallBack = null;
            callBack(_isOk);
        }
    }

    /// <summary>
    /// Asks the guild to speed up the chest in the slot (1 to 3).
    /// </summary>
    public void GuildRequestUgcBoxHelp(int _slot, int _boxId, Action<bool> _callBack)
    {
        guildRequestUgcBoxHelpCallBack = _callBack;
        guildModel.GuildRequestUgcBoxHelp(_slot, _boxId, GuildRequestUgcBoxHelpCallBack);
    }

    private void GuildRequestUgcBoxHelpCallBack(bool _isOk)
    {
        if (guildRequestUgcBoxHelpCallBack != null)
        {
            Action<bool> callBack = guildRequestUgcBoxHelpCallBack;
            guildRequestUgcBoxHelpCallBack = null;
            callBack(_isOk);
        }
    }

    /// <summary>
    /// Loads the chest requests from the server and redraws the chest list.
    /// </summary>
    public void RefreshChestHelpListFun()
    {
        guildModel.QueryMutualHelpChests(QueryMutualHelpChestsCallBack);
    }

    private void QueryMutualHelpChestsCallBack(bool _isOk)
    {
        if (RefreshChestHelpList != null)
        {
            RefreshChestHelpList();
        }
    }

    public void RefreshRequestChestFun()
    {
        if (RefreshRequestChest != null)
        {
            RefreshRequestChest();
        }
    }

    #endregion
}
