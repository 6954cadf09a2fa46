/*
 * Holds the world boss data filled in from a query reply and passed to WorldBossWin. The
 * constructor fetches the WorldBossModel, and after a reconnect the base handling runs before the
 * optional callback.
 */
using System;
using System.Collections.Generic;
using NetClient;

public class WorldBossBiz : CatBizBase
{
    //--------------------数据----------------------start
    public int myRank;
    /// <summary>
    /// Built from two 32-bit halves in WorldBossModel, so it can exceed the int range.
    /// </summary>
    public long myHurt;
    public int distanceOpenTime;
    public int attack_times_teft;
    //--------------------数据----------------------end

    public WorldBossModel model;

    public List<WorldBossRankInfo> rankInfo = new List<WorldBossRankInfo>();

    public List<BossLuckyHero> luckyHero = new List<BossLuckyHero>();


    public Action OnAfterReconnectedCallBack;

    public WorldBossBiz()
    {
        model = Singleton<PersistentMgr>.Instance.GetInterface<WorldBossModel>();
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();

        if (OnAfterReconnectedCallBack != null)
        {
            OnAfterReconnectedCallBack();
        }
    }
}
