/*
 * Holds the ranking list, the local player's rank and score, and the kind of ranking a window
 * shows, and reloads them through the IGeneralRank interface. Each public Get... method starts a
 * query and passes a private callback. On success that callback replaces curInfoList with the
 * interface's cached list and raises QuerySucceed so listeners redraw. The constructor fills the
 * list at once from whatever the interface already holds for the chosen type, so a query is only
 * needed to refresh it. The cross-server melee ranking is paged: page 0 first, then further pages
 * through QueryNextCrossMeleeRank, with the last row of each page kept in LastGeneralRankInfoInfo.
 */
using UnityEngine;
using System.Collections.Generic;
public class GeneralRankBiz : CatBizBase
{
    //用来存储返回的排行榜列表数据
    public List<GeneralRankInfo> curInfoList = new List<GeneralRankInfo>();
    //排行榜接口
    private IGeneralRank iGeneralRank;
    private IAsyncArenaData iAsyncArenaData;

    //当前玩家排名
    public int myRank = 0;
    //当前玩家分数
    public int myScore = 0;
    public GeneralRankType ranktype;
    public GeneralRankModel generalRankModel;
    /// <summary>
    /// Last entry of the most recent cross-melee page. It stays at its default, rank 0, until a
    /// non-empty page arrives, and rows compare their own rank with it to decide whether to show
    /// the load-more button.
    /// </summary>
    public GeneralRankInfo LastGeneralRankInfoInfo;
    //列表数据全部获取结束的委托
    public delegate void QueryInfoList();
    /// <summary>
    /// Raised with no arguments after a list refresh; with no subscriber nothing happens.
    /// </summary>
    public event QueryInfoList QuerySucceed;
    /// <summary>
    /// Caller callback for the next-page request; each call overwrites it, so only the latest
    /// caller is told the result.
    /// </summary>
    private System.Action<bool> queryNextCrossMeleeListCallBack;
	public GeneralRankBiz(GeneralRankType _ranktype)
	{
        generalRankModel = PersistentMgr.Instance.GetInterface<GeneralRankModel>();
        iGeneralRank = PersistentMgr.Instance.GetInterface<IGeneralRank>();
        iAsyncArenaData = PersistentMgr.Instance.GetInterface<IAsyncArenaData>();
        ranktype = _ranktype;
		// Picks the list the interface already holds for the rank type; any type not named here,
		// PowerRank included, falls through to the power ranking.
		if(_ranktype == GeneralRankType.Asypvprank)
		{	
			curInfoList = iGeneralRank.GetAsypvpInfoList();
		}
		else if (_ranktype == GeneralRankType.Peakednessrank)
		{
			curInfoList = iGeneralRank.GetPeakedness();
		}
        else if (_ranktype == GeneralRankType.BossRank)
        {
            curInfoList = iGeneralRank.GetBossRank();
        }
        else if (_ranktype ==  GeneralRankType.UGCRank)
        {
            curInfoList = iGeneralRank.GetUgcRankList();
        }
        else if (_ranktype == GeneralRankType.meleeRank)
        {
            curInfoList = iGeneralRank.GetMeleeRankList();
        }
		else
		{		
			curInfoList = iGeneralRank.GetPowerrank();
		}

        // Rank and score come from the interface's shared state, whatever the rank type.
        myRank = iGeneralRank.GetmyRank();
        myScore = iGeneralRank.GetmyScore();
    }
    public int GetNewRecommendNum()
    {
        return this.generalRankModel.NewRecommendNum;
    }
    public int GetGrade()
    {
        return iGeneralRank.GetmyGrade();
    }
    public void GetRankorScore()
    {
        myRank = iGeneralRank.GetmyRank();
        myScore = iGeneralRank.GetmyScore();
    }
    public void GetCustomPass()
    {
        iGeneralRank.QueryCustomPass(QueryCustomPassCallBack);
    }
    void QueryCustomPassCallBack(bool _isOk)
    {
        if (_isOk) 
		{
            curInfoList = iGeneralRank.GetCustomPass ();

            QuerySucceedRefresh();
        }
    }
    void QueryClimbingtowerCallBack(bool _isOk)
    {
        if (_isOk)
        {

            curInfoList = iGeneralRank.GetClimbingtower();

            QuerySucceedRefresh();
        }
    }
    public void GetClimbingtower()
    {

        iGeneralRank.QueryClimbingtower(QueryClimbingtowerCallBack);

    }
    void QueryPowerrankCallBack(bool _isOk)
    {
        // If the ranking window is closed, opens it with a fresh PowerRank instance built from the
        // cached data instead of updating this one. Only when the window is already open does this
        // instance refresh its own list and notify.
        if (_isOk) 
		{
			if (!Singleton<UIWindowController>.Instance.IsWindowOpened ("GeneralRankWin")) 
			{
				IGeneralRank iGeneralRank =  PersistentMgr.Instance.GetInterface<IGeneralRank> ();

				IAsyncArenaData iAsyncArenaData =  PersistentMgr.Instance.GetInterface<IAsyncArenaData> ();

				GeneralRankBiz biz = new GeneralRankBiz (GeneralRankType.PowerRank);

				Singleton<UIWindowController>.Instance.OpenWindow ("GeneralRankWin", biz);
			} 
			else 
			{
				curInfoList = iGeneralRank.GetPowerrank();

				QuerySucceedRefresh();
			}

        }
    }
	public void GetPowerrank() 
	{
		iGeneralRank.QueryPowerrank(QueryPowerrankCallBack);
	}

    //竞技瘾君
    void QueryPeakednessrankCallBack(bool _isOk)
    {
        if (_isOk) 
		{
            curInfoList = iGeneralRank.GetPeakedness();
             QuerySucceedRefresh();
        }
    }
    public void GetPeakednessrank()
    {
        iGeneralRank.QueryPeakedness(QueryPeakednessrankCallBack);
    }

    void QueryBossRankCallBack(bool _isOK)
    {
        if (_isOK) 
		{
        	curInfoList = iGeneralRank.GetBossRank();
        	QuerySucceedRefresh();
        }
    }
    public void GetBossrank()
    {
        iGeneralRank.QueryBossRank(QueryBossRankCallBack);
    }

    void QueryAsypvprankCallBack(bool _isOk)
    {
        if (_isOk)
        {

            curInfoList = iGeneralRank.GetAsypvpInfoList();

            QuerySucceedRefresh();
        }
    }
    public void GetAsypvprank()
    {

        iGeneralRank.QueryAsypvpInfoList(QueryAsypvprankCallBack);

    }
    public void GetUgcRank()
    {
        iGeneralRank.QueryUgcRank(QueryUgcRankCallBack);
    }
    void QueryUgcRankCallBack(bool _isOk)
    {
        if (_isOk)
        {

            curInfoList = iGeneralRank.GetUgcRankList();

            QuerySucceedRefresh();
        }
    }
    public void GetLevelRank()
    {
        iGeneralRank.QueryLevelRank(QueryLevelRankCallBack);
    }
    void QueryLevelRankCallBack(bool _isOk)
    {
        if (_isOk)
        {
            curInfoList = iGeneralRank.GetLevelRankList();
            QuerySucceedRefresh();
        }
    }
    public void GetMeleeRank()
    {
        iGeneralRank.QueryMeleeRank(QueryMeleeRankCallBack);
    }
    void QueryMeleeRankCallBack(bool _isOk)
    {
        if (_isOk)
        {
            curInfoList = iGeneralRank.GetMeleeRankList();
            QuerySucceedRefresh();
        }
    }
    public void GetCrossMeleeRank()
    {
        // Always asks for page 0; QueryNextCrossMeleeRank then continues from the model's
        // PageIndex.
        iGeneralRank.QueryGetCrossMeleeRank(0, QueryCrossMeleeRankCallBack);
    }
    void QueryCrossMeleeRankCallBack(bool _isOk)
    {
        // Unlike the other callbacks, reads the list and raises QuerySucceed without checking
        // _isOk.
        curInfoList = iGeneralRank.GetCrossMeleeRankList();
        if (curInfoList.Count != 0)
        {
            // Records the page's final entry, e.g. a 50-entry page stores curInfoList[49]; an
            // empty page keeps the previous value.
            LastGeneralRankInfoInfo = curInfoList[curInfoList.Count - 1];
        }
        QuerySucceedRefresh();
    }
    public void QueryNextCrossMeleeRank(System.Action<bool> _callBack)
    {
        this.queryNextCrossMeleeListCallBack = _callBack;
        // With PageIndex 2 this requests page 3. The request goes through GeneralRankModel, while
        // the result is read back from IGeneralRank.
        int nextIndex = this.generalRankModel.PageIndex + 1;
        this.generalRankModel.QueryGetCrossMeleeRank(nextIndex, this.QueryNextCrossMeleeRankCallBack);
    }
    void QueryNextCrossMeleeRankCallBack(bool _isOk)
    {
        if(_isOk)
        {
            curInfoList = iGeneralRank.GetCrossMeleeRankList();
            if (curInfoList.Count != 0)
            {
                LastGeneralRankInfoInfo = curInfoList[curInfoList.Count - 1];
            }
        }
   
        // The caller is told the outcome on failure too, so it can react when no further page
        // comes back.
        if(this.queryNextCrossMeleeListCallBack != null)
        {
            this.queryNextCrossMeleeListCallBack(_isOk);
        }
    }
    void QuerySucceedRefresh()
    {
        // The null check skips raising the event when nothing has subscribed.
        if (QuerySucceed != null)
        {
            QuerySucceed();
        }
    }
}
