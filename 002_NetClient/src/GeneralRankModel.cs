/*
 * Keeps the rank window's leaderboards on the client, one list per GeneralRankType, and loads them
 * from the server. Each Query method stores its callback under the board's type, then sends that
 * board's request. Every reply comes back to OnRecv_RankList, which tells the board by the reply
 * code, refills its list, sets the player's own rank and score, and then removes and calls that
 * board's callback. ShowTeamInfo loads one row's team the same way, through OnRecv_RankDetail and
 * a single stored callback. OpenOppositeRank chains a load with opening GeneralRankWin.
 */
using System;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// 排行榜持久化数据
/// The leaderboards of the rank window (IGeneralRank): each board is loaded with its own request
/// and kept until the next load; the player's own rank and score are those of the board loaded
/// last. A row's team is loaded on demand (ShowTeamInfo). The cross-server melee board comes in
/// pages: page 0 starts it, later pages are added to it.
/// </summary>
public class GeneralRankModel : IGeneralRank, IPersistent
{
    // 跨服乱斗每页条数
    private const int CROSS_MELEE_PAGE_SIZE = 20;

    /// <summary>
    /// Init gives every type an empty list, and GetList adds any that are missing, so a getter
    /// never returns null. Callers get the live list, which the next load of that board clears and
    /// refills in place.
    /// </summary>
    private Dictionary<GeneralRankType, List<GeneralRankInfo>> rankDict = new Dictionary<GeneralRankType, List<GeneralRankInfo>>();
    /// <summary>
    /// Each team load replaces this list rather than clearing it, so a list a caller took earlier
    /// keeps the old team.
    /// </summary>
    private List<GeneralRankTeamHeroInfo> teamInfo = new List<GeneralRankTeamHeroInfo>();

    private int myRank;
    private int myScore;
    /// <summary>
    /// Set only by the arena reply.
    /// </summary>
    private int myGrade;
    private int pageIndex;
    private int newRecommendNum;
    /// <summary>
    /// The page the last cross-server query asked for. The reply handler takes its page from here,
    /// so a reply is always applied as the page most recently requested.
    /// </summary>
    private int requestPage;

    // 每个榜单一个等待中的回调
    private Dictionary<GeneralRankType, Action<bool>> queryCallBacks = new Dictionary<GeneralRankType, Action<bool>>();
    /// <summary>
    /// Holds one callback only. A new ShowTeamInfo replaces one still waiting, and whichever detail
    /// reply arrives first completes it.
    /// </summary>
    private Action<bool> showTeamInfoCallBack;

    public void Init()
    {
        // Enum.GetValues yields every member, so each board has a list before any load.
        foreach (GeneralRankType type in Enum.GetValues(typeof(GeneralRankType)))
        {
            rankDict[type] = new List<GeneralRankInfo>();
        }
    }

    public void Unit()
    {
        // After Unit the getters still work, because GetList adds an empty list for the type
        // asked. The own rank, score, grade and team are kept.
        rankDict.Clear();
        queryCallBacks.Clear();
    }

    #region 数据

    private List<GeneralRankInfo> GetList(GeneralRankType _type)
    {
        List<GeneralRankInfo> list;
        if (!rankDict.TryGetValue(_type, out list))
        {
            list = new List<GeneralRankInfo>();
            rankDict[_type] = list;
        }
        return list;
    }

    public List<GeneralRankInfo> GetClimbingtower() { return GetList(GeneralRankType.Climbingtower); }
    public List<GeneralRankInfo> GetPowerrank() { return GetList(GeneralRankType.PowerRank); }
    public List<GeneralRankInfo> GetCustomPass() { return GetList(GeneralRankType.Customspass); }
    public List<GeneralRankInfo> GetPeakedness() { return GetList(GeneralRankType.Peakednessrank); }
    public List<GeneralRankInfo> GetBossRank() { return GetList(GeneralRankType.BossRank); }
    public List<GeneralRankInfo> GetAsypvpInfoList() { return GetList(GeneralRankType.Asypvprank); }
    public List<GeneralRankInfo> GetUgcRankList() { return GetList(GeneralRankType.UGCRank); }
    public List<GeneralRankInfo> GetLevelRankList() { return GetList(GeneralRankType.LevelRank); }
    public List<GeneralRankInfo> GetMeleeRankList() { return GetList(GeneralRankType.meleeRank); }
    public List<GeneralRankInfo> GetCrossMeleeRankList() { return GetList(GeneralRankType.CrossMeleeRank); }

    /// <summary> The team of the row ShowTeamInfo loaded </summary>
    public List<GeneralRankTeamHeroInfo> GetTeamInfo() { return teamInfo; }

    public int GetmyRank() { return myRank; }
    public int GetmyScore() { return myScore; }

    /// <summary> The player's arena grade </summary>
    public int GetmyGrade() { return myGrade; }

    /// <summary> The last cross-server melee page loaded </summary>
    public int PageIndex { get { return pageIndex; } }

    /// <summary> How many rows the last cross-server melee page added </summary>
    public int NewRecommendNum { get { return newRecommendNum; } }

    /// <summary>
    /// The last argument goes into layer for every board and holds that board's ranking value:
    /// power, stars, tower layer, score, damage or level.
    /// </summary>
    private static GeneralRankInfo NewRow(GeneralRankType _type, int _rank, string _name, int _level, int _icon, int _layer)
    {
        GeneralRankInfo info = new GeneralRankInfo(_rank);
        info.rankType = _type;
        info.name = _name;
        info.level = _level;
        info.icon = _icon;
        info.layer = _layer;
        return info;
    }

    #endregion

    #region 查询

    public void QueryPowerrank(Action<bool> _callBack)
    {
        // The callback is stored before the request goes out, so it is already in place whenever
        // the reply arrives.
        Query(GeneralRankType.PowerRank, _callBack);
        ProtoSender.Send_PowerQueryRankList(OnRecv_RankList);
    }

    public void QueryCustomPass(Action<bool> _callBack)
    {
        Query(GeneralRankType.Customspass, _callBack);
        ProtoSender.Send_CustomPassQueryRankList(OnRecv_RankList);
    }

    public void QueryClimbingtower(Action<bool> _callBack)
    {
        Query(GeneralRankType.Climbingtower, _callBack);
        ProtoSender.Send_TowerQueryRankList(OnRecv_RankList);
    }

    public void QueryPeakedness(Action<bool> _callBack)
    {
        Query(GeneralRankType.Peakednessrank, _callBack);
        ProtoSender.Send_DuelistQueryRankList(OnRecv_RankList);
    }

    public void QueryBossRank(Action<bool> _callBack)
    {
        Query(GeneralRankType.BossRank, _callBack);
        ProtoSender.Send_BossQueryRankList(OnRecv_RankList);
    }

    public void QueryAsypvpInfoList(Action<bool> _callBack)
    {
        Query(GeneralRankType.Asypvprank, _callBack);
        ProtoSender.Send_AsyPvpRank(OnRecv_RankList);
    }

    public void QueryUgcRank(Action<bool> _callBack)
    {
        Query(GeneralRankType.UGCRank, _callBack);
        ProtoSender.Send_UgcQueryRankList(OnRecv_RankList);
    }

    public void QueryLevelRank(Action<bool> _callBack)
    {
        Query(GeneralRankType.LevelRank, _callBack);
        ProtoSender.Send_LevelQueryRankList(OnRecv_RankList);
    }

    public void QueryMeleeRank(Action<bool> _callBack)
    {
        Query(GeneralRankType.meleeRank, _callBack);
        ProtoSender.Send_MeleeRankRankList(OnRecv_RankList);
    }

    /// <summary>
    /// Page 0 starts the cross-server board again; an empty later page fails (no more rows) and
    /// leaves the board and page index as they were.
    /// </summary>
    public void QueryGetCrossMeleeRank(int _page, Action<bool> _callBack)
    {
        requestPage = _page;
        Query(GeneralRankType.CrossMeleeRank, _callBack);
        // Asks for CROSS_MELEE_PAGE_SIZE (20) rows of page _page.
        ProtoSender.Send_CrossMeleeRankRankList(_page, CROSS_MELEE_PAGE_SIZE, OnRecv_RankList);
    }

    private void Query(GeneralRankType _type, Action<bool> _callBack)
    {
        // One waiting callback per board. Querying the same board again before its reply replaces
        // the earlier callback, which is then never called.
        queryCallBacks[_type] = _callBack;
    }

    /// <summary>
    /// Every board's reply comes here; the reply's code says which board it is.
    /// </summary>
    private void OnRecv_RankList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        GeneralRankType type;
        bool ok = true;
        // Every successful branch assigns type so the lookup after the switch can find that
        // board's callback. Only the default branch returns early.
        switch (_protoRecv.InCode)
        {
            case InCodes.PowerQueryRankListOk:
                {
                    type = GeneralRankType.PowerRank;
                    PowerQueryRankListOk body = new PowerQueryRankListOk();
                    _protoRecv.UnPack(body);
                    // Reset clears the board and stores the own rank and score before any row is
                    // added. The power values are cast to int.
                    List<GeneralRankInfo> list = Reset(type, body._my_rank, (int)body._my_power);
                    foreach (PowerRankInfo row in body._rank_infos)
                    {
                        list.Add(NewRow(type, row._rank, row._name, row._level, row._icon, (int)row._power));
                    }
                }
                break;
            case InCodes.CustomPassQueryRankListOk:
                {
                    type = GeneralRankType.Customspass;
                    CustomPassQueryRankListOk body = new CustomPassQueryRankListOk();
                    _protoRecv.UnPack(body);
                    List<GeneralRankInfo> list = Reset(type, body._my_rank, body._my_num_stars);
                    foreach (CustomPassRankInfo row in body._rank_infos)
                    {
                        list.Add(NewRow(type, row._rank, row._name, row._level, row._icon, row._num_stars));
                    }
                }
                break;
            case InCodes.TowerQueryRankListOk:
                {
                    type = GeneralRankType.Climbingtower;
                    TowerQueryRankListOk body = new TowerQueryRankListOk();
                    _protoRecv.UnPack(body);
                    List<GeneralRankInfo> list = Reset(type, body._my_rank, body._my_layer);
                    foreach (TowerRankInfo row in body._rank_infos)
                    {
                        list.Add(NewRow(type, row._rank, row._name, row._level, row._icon, row._layer));
                    }
                }
                break;
            case InCodes.DuelistQueryRankListOk:
                {
                    type = GeneralRankType.Peakednessrank;
                    DuelistQueryRankListOk body = new DuelistQueryRankListOk();
                    _protoRecv.UnPack(body);
                    List<GeneralRankInfo> list = Reset(type, body._my_rank, body._my_score);
                    foreach (DuelistRankInfo row in body._rank_infos)
                    {
                        list.Add(NewRow(type, row._rank, row._name, row._level, row._icon, row._score));
                    }
                }
                break;
            case InCodes.BossQueryRankListOk:
                {
                    type = GeneralRankType.BossRank;
                    BossQueryRankListOk body = new BossQueryRankListOk();
                    _protoRecv.UnPack(body);
                    List<GeneralRankInfo> list = Reset(type, body._my_rank, (int)body._my_hurt);
                    foreach (BossRankInfo row in body._rank_infos)
                    {
                        list.Add(NewRow(type, row._rank, row._name, row._level, row._icon, (int)row._hurt));
                    }
                }
                break;
            case InCodes.ArenaRankListOk2:
                {
                    type = GeneralRankType.Asypvprank;
                    ArenaRankListOk2 body = new ArenaRankListOk2();
                    _protoRecv.UnPack(body);
                    // The arena reply carries no own score, so myScore becomes 0. Each row keeps
                    // its grade and parsed team, and ShowTeamInfo later serves that team without a
                    // request.
                    List<GeneralRankInfo> list = Reset(type, (int)body._self_rank, 0);
                    myGrade = body._group_idx;
                    foreach (ArenaMatch2 row in body._rank_list)
                    {
                        GeneralRankInfo info = NewRow(type, (int)row._rank, row._name, row._level, row._icon, (int)row._power);
                        info.grade = row._group_idx;
                        info.teamHeroInfo = ParseArenaTeam(row._heros);
                        list.Add(info);
                    }
                }
                break;
            case InCodes.UgcQueryRankListOk:
                {
                    type = GeneralRankType.UGCRank;
                    UgcQueryRankListOk body = new UgcQueryRankListOk();
                    _protoRecv.UnPack(body);
                    List<GeneralRankInfo> list = Reset(type, body._my_rank, body._my_score);
                    // UGC rows come in the same DuelistRankInfo shape as the peak board.
                    foreach (DuelistRankInfo row in body._rank_infos)
                    {
                        list.Add(NewRow(type, row._rank, row._name, row._level, row._icon, row._score));
                    }
                }
                break;
            case InCodes.LevelQueryRankListOk:
                {
                    type = GeneralRankType.LevelRank;
                    LevelQueryRankListOk body = new LevelQueryRankListOk();
                    _protoRecv.UnPack(body);
                    // The level reply carries no own score, so the player's team level from
                    // CharacterMgr becomes myScore.
                    List<GeneralRankInfo> list = Reset(type, body._my_rank, Singleton<CharacterMgr>.Instance.TeamLevel.Value);
                    // This is the only board whose row list is checked for null. For the level
                    // board, a missing list leaves it empty instead of failing.
                    if (body._rank_infos != null)
                    {
                        foreach (LevelRankInfo row in body._rank_infos)
                        {
                            // The level board ranks by level, which is also its score.
                            list.Add(NewRow(type, row._rank, row._name, row._level, row._icon, row._level));
                        }
                    }
                }
                break;
            case InCodes.FreePvPQueryLocalRankListOk:
                {
                    type = GeneralRankType.meleeRank;
                    FreePvPQueryLocalRankListOk body = new FreePvPQueryLocalRankListOk();
                    _protoRecv.UnPack(body);
                    List<GeneralRankInfo> list = Reset(type, (int)body._my_rank, (int)body._my_score);
                    foreach (FreePvPRankInfo row in body._rank_infos)
                    {
                        list.Add(NewRow(type, row._rank, row._name, row._level, row._icon, (int)row._score));
                    }
                }
                break;
            case InCodes.FreePvPQueryWorldRankListOk:
                {
                    type = GeneralRankType.CrossMeleeRank;
                    FreePvPQueryWorldRankListOk body = new FreePvPQueryWorldRankListOk();
                    _protoRecv.UnPack(body);
                    // An empty page after the first means there are no more rows. ok turns false
                    // and break leaves the switch with the board, rank, score and page index
                    // untouched, while the waiting callback is still called with false. An empty
                    // page 0 goes on and empties the board.
                    if (body._rank_infos.Count == 0 && requestPage > 0)
                    {
                        ok = false;
                        break;
                    }
                    // This board skips Reset so earlier pages survive. For example, page 0 with 20
                    // rows and then page 1 with 20 rows gives 40 rows, pageIndex 1 and
                    // NewRecommendNum 20.
                    List<GeneralRankInfo> list = GetList(type);
                    if (requestPage == 0)
                    {
                        list.Clear();
                    }
                    myRank = (int)body._my_rank;
                    myScore = (int)body._my_score;
                    foreach (FreePvPRankInfo2 row in body._rank_infos)
                    {
                        GeneralRankInfo info = NewRow(type, row._rank, row._name, row._level, row._icon, (int)row._score);
                        // The row's server id is kept only on this board.
                        info.sgid = (int)row._sg_id;
                        list.Add(info);
                    }
                    newRecommendNum = body._rank_infos.Count;
                    pageIndex = requestPage;
                }
                break;
            default:
                // A failed request does not say its board: every waiting board is told.
                foreach (Action<bool> callBack in new List<Action<bool>>(queryCallBacks.Values))
                {
                    if (callBack != null)
                    {
                        callBack(false);
                    }
                }
                // Every board caller hears false once and then its entry is gone. The team
                // callback is not touched.
                queryCallBacks.Clear();
                return;
        }
        Action<bool> pending;
        // A reply with no waiting callback, for example after Unit or after a failed reply cleared
        // them, still updates the board.
        if (queryCallBacks.TryGetValue(type, out pending))
        {
            // The entry is removed before the call, so a callback that queries the same board
            // again keeps its freshly stored callback.
            queryCallBacks.Remove(type);
            if (pending != null)
            {
                pending(ok);
            }
        }
    }

    /// <summary>
    /// Empties the board for a new load and keeps the player's own rank and score.
    /// </summary>
    private List<GeneralRankInfo> Reset(GeneralRankType _type, int _myRank, int _myScore)
    {
        // Own rank and score are shared by all boards, so they always follow the board loaded
        // last.
        myRank = _myRank;
        myScore = _myScore;
        List<GeneralRankInfo> list = GetList(_type);
        list.Clear();
        return list;
    }

    /// <summary>
    /// An arena row's team as the server writes it: "hero,level,star,rank,slot;..." per hero.
    /// </summary>
    private static GeneralRankTeamHeroInfo[] ParseArenaTeam(string _heros)
    {
        List<GeneralRankTeamHeroInfo> list = new List<GeneralRankTeamHeroInfo>();
        if (string.IsNullOrEmpty(_heros))
        {
            return list.ToArray();
        }
        // Only the first three fields of each group are read. For example, "101,30,5,2,1;102,25"
        // gives one hero: 101 with level 30 and CalcStarNum(5). The second group has only two
        // fields and is skipped.
        string[] groups = _heros.Split(';');
        for (int i = 0; i < groups.Length; i++)
        {
            string[] fields = groups[i].Split(',');
            int heroId;
            if (fields.Length < 3 || !int.TryParse(fields[0], out heroId))
            {
                continue;
            }
            GeneralRankTeamHeroInfo hero = new GeneralRankTeamHeroInfo();
            hero.heroID = heroId;
            // A level or star that does not parse is left at 0 by TryParse, while a bad hero id
            // drops the whole group.
            int.TryParse(fields[1], out hero.level);
            int star;
            int.TryParse(fields[2], out star);
            hero.star = CatMathUtil.CalcStarNum(star);
            list.Add(hero);
        }
        return list.ToArray();
    }

    #endregion

    #region 队伍

    /// <summary>
    /// Loads the team of a row by its rank on its board. Arena rows carry their team; the
    /// cross-server board has none.
    /// </summary>
    public void ShowTeamInfo(GeneralRankInfo _info, Action<bool> _callBack)
    {
        // Stored before sending so the reply can complete it. The matching Asypvprank and default
        // branches complete it straight away, before ShowTeamInfo returns.
        showTeamInfoCallBack = _callBack;
        switch (_info.rankType)
        {
            case GeneralRankType.PowerRank:
                // The request names only the row's rank, and the row's rankType picks which
                // board's detail request is sent.
                ProtoSender.Send_PowerQueryRankDetail(_info.rank, OnRecv_RankDetail);
                break;
            case GeneralRankType.Customspass:
                ProtoSender.Send_CustomPassQueryRankDetail(_info.rank, OnRecv_RankDetail);
                break;
            case GeneralRankType.Climbingtower:
                ProtoSender.Send_TowerQueryRankDetail(_info.rank, OnRecv_RankDetail);
                break;
            case GeneralRankType.Peakednessrank:
                ProtoSender.Send_DuelistQueryRankDetail(_info.rank, OnRecv_RankDetail);
                break;
            case GeneralRankType.BossRank:
                ProtoSender.Send_BossQueryRankDetail(_info.rank, OnRecv_RankDetail);
                break;
            case GeneralRankType.UGCRank:
                ProtoSender.Send_UgcQueryRankDetail(_info.rank, OnRecv_RankDetail);
                break;
            case GeneralRankType.LevelRank:
                ProtoSender.Send_LevelQueryRankDetail(_info.rank, OnRecv_RankDetail);
                break;
            case GeneralRankType.meleeRank:
                ProtoSender.Send_MeleeQueryRankDetail(_info.rank, OnRecv_RankDetail);
                break;
            case GeneralRankType.Asypvprank:
                // Arena teams arrived with the board. The array is copied into a new list, so
                // teamInfo shares no storage with the row.
                teamInfo = _info.teamHeroInfo != null ? new List<GeneralRankTeamHeroInfo>(_info.teamHeroInfo) : new List<GeneralRankTeamHeroInfo>();
                ShowTeamInfoDone(true);
                break;
            default:
                // CrossMeleeRank and any other unlisted type fail at once with false.
                ShowTeamInfoDone(false);
                break;
        }
    }

    private void OnRecv_RankDetail(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        List<HeroInfo3> heros = null;
        switch (_protoRecv.InCode)
        {
            case InCodes.PowerQueryRankDetailOk:
                { PowerQueryRankDetailOk body = new PowerQueryRankDetailOk(); _protoRecv.UnPack(body); heros = body._heros; }
                break;
            case InCodes.CustomPassQueryRankDetailOk:
                { CustomPassQueryRankDetailOk body = new CustomPassQueryRankDetailOk(); _protoRecv.UnPack(body); heros = body._heros; }
                break;
            case InCodes.TowerQueryRankDetailOk:
                { TowerQueryRankDetailOk body = new TowerQueryRankDetailOk(); _protoRecv.UnPack(body); heros = body._heros; }
                break;
            case InCodes.DuelistQueryRankDetailOk:
                { DuelistQueryRankDetailOk body = new DuelistQueryRankDetailOk(); _protoRecv.UnPack(body); heros = body._heros; }
                break;
            case InCodes.BossQueryRankDetailOk:
                { BossQueryRankDetailOk body = new BossQueryRankDetailOk(); _protoRecv.UnPack(body); heros = body._heros; }
                break;
            case InCodes.UgcQueryRankDetailOk:
                { UgcQueryRankDetailOk body = new UgcQueryRankDetailOk(); _protoRecv.UnPack(body); heros = body._heros; }
                break;
            case InCodes.LevelQueryRankDetailOk:
                { LevelQueryRankDetailOk body = new LevelQueryRankDetailOk(); _protoRecv.UnPack(body); heros = body._heros; }
                break;
            case InCodes.FreePvPQueryLocalRankDetailOk:
                { FreePvPQueryLocalRankDetailOk body = new FreePvPQueryLocalRankDetailOk(); _protoRecv.UnPack(body); heros = body._heros; }
                break;
        }
        // Any other reply code, such as a failure, leaves heros null and reports false with the
        // previous teamInfo kept.
        if (heros == null)
        {
            ShowTeamInfoDone(false);
            return;
        }
        teamInfo = new List<GeneralRankTeamHeroInfo>();
        for (int i = 0; i < heros.Count; i++)
        {
            teamInfo.Add(new GeneralRankTeamHeroInfo(heros[i]));
        }
        ShowTeamInfoDone(true);
    }

    private void ShowTeamInfoDone(bool _ok)
    {
        if (showTeamInfoCallBack != null)
        {
            // The callback is cleared before it is called, so one that starts another team load
            // keeps its new callback.
            Action<bool> callBack = showTeamInfoCallBack;
            showTeamInfoCallBack = null;
            callBack(_ok);
        }
    }

    #endregion

    /// <summary>
    /// Loads a board and opens the rank window on it.
    /// </summary>
    public void OpenOppositeRank(GeneralRankType _type)
    {
        // The window opens only on success, and a failed load opens nothing.
        Action<bool> open = (bool _ok) =>
        {
            if (_ok)
            {
                Singleton<UIWindowController>.Instance.OpenWindow("GeneralRankWin", new GeneralRankBiz(_type));
            }
        };
        switch (_type)
        {
            case GeneralRankType.Customspass: QueryCustomPass(open); break;
            case GeneralRankType.Asypvprank: QueryAsypvpInfoList(open); break;
            case GeneralRankType.Climbingtower: QueryClimbingtower(open); break;
            case GeneralRankType.Peakednessrank: QueryPeakedness(open); break;
            case GeneralRankType.BossRank: QueryBossRank(open); break;
            case GeneralRankType.UGCRank: QueryUgcRank(open); break;
            case GeneralRankType.LevelRank: QueryLevelRank(open); break;
            case GeneralRankType.meleeRank: QueryMeleeRank(open); break;
            // The cross-server board is always opened from page 0, which starts it again.
            case GeneralRankType.CrossMeleeRank: QueryGetCrossMeleeRank(0, open); break;
            // PowerRank and any unlisted type load the power board, while the window is still
            // opened with the type asked for.
            default: QueryPowerrank(open); break;
        }
    }
}
