/*
 * Holds the client-side state of one networked fight in a singleton: the server clock sync values,
 * the dungeon stage, the players, the heroes on and off the field, the scene items, and the
 * callbacks for guild war, world boss and free PvP. The public queries read this shared state,
 * mostly d_allAliveHerosOnField and d_allNetPlayerInfos, and some of them expect the stage to have
 * reached DungeonReady or the client to be bound. Init resets the fields it lists and then
 * registers proto and message handlers. Clear resets the same fields, unregisters those handlers
 * and tears down the stage's joystick and camera, the other managers and the fight session.
 * ReconnectClear resets only the per-session state and moves the live actors into the preload
 * cache. Clear sets b_init back to false, so Init logs an error when it is called twice without a
 * Clear in between.
 */
using System.Collections.Generic;
using UnityEngine;
using NetClient;
using System;
using System.Linq;

public partial class NetBattleMgr: Singleton<NetBattleMgr>
{
    #region 静态属性
    /// <summary>
    /// Latency threshold in milliseconds, the same 2000 ms named in the comment on
    /// i_synIntervalTimes.
    /// </summary>
    private const float f_minSynIntervalNetWorkInterval = 2000;
    /// <summary>
    /// Group ids for the two sides. i_myGroupId is 0 after every reset, which matches neither, so
    /// until it is set EnemyActors counts every hero whose GroupId is not 0 as an enemy.
    /// </summary>
    private const int RedGroupId = 1;
    private const int BlueGroupId = 2;
    #endregion
    #region NetBattle.cs
    /// <summary>
    /// Null after Init and Clear; ReconnectClear keeps it, and GetBattleUuid returns it as is.
    /// </summary>
    private String s_battleUuid; //战局Id
     
    private int i_synIntervalTimes;  //当网络时延超过 2000毫秒后，请求间隔时间

    /// <summary>
    /// A LocalTimeMs reading, so it is a wrapping uint tick; all three resets put it back to 0.
    /// </summary>
    private uint i_lastSendFsGetServerTimeTickCountMs;//上次发送服务器时间请求成功Tick
    //FS向客户端发送服务器时间，你是否开启时间同步
    private bool b_isSynNetInterval;
    //FS向客户端发送服务器时间，得到你的时延interval
    private uint i_netWorkInterval;
    //FS是否在Timer阶段向客户端发送服务器时间duration，最近一次FS打开战局的时间，
    private uint i_fsDuration;
    /// <summary>
    /// i_fsDuration is the fight time the server reported, and this field is the LocalTimeMs at
    /// which that report was taken in; DungeonDurationMs adds the local ticks elapsed since then to
    /// extrapolate the current fight time.
    /// </summary>
    private uint i_fsDurationClientTickCountMs;
    private int i_curSynIntervalTimes;//累计已发送请求次数
    /// <summary>
    /// Game times (one a second at most) at which a clock sync was retried; GetServerTime slows
    /// down and then gives up as it grows.
    /// </summary>
    private List<float> l_allowResetTime = new List<float>();
    /// <summary>
    /// Run when SetReady is answered and the dungeon is ready; nothing sets it yet.
    /// </summary>
    private System.Action a_onDungeonReadyEvent = null;

    /// <summary>
    /// Set by Init and cleared only by Clear; ReconnectClear leaves it set, so no new Init is
    /// needed after a reconnect.
    /// </summary>
    private bool b_init = false;//若已经被初始化过

    private bool b_takeTurns = false; //true代表本帧采用均匀协议

    private int i_dungeonId;//战局ID

    /// <summary>
    /// Returned as is by DungeonFinTimeMs; it is 0 until something sets it.
    /// </summary>
    private UInt32 i_dungeonFinTickCount = 0;

    /// <summary>
    /// Byte id of this client in the fight. MyNetPlayers uses it as the key into
    /// d_allNetPlayerInfos, and OtherNetPlayers filters it out by PlayerId. ReconnectClear keeps
    /// it.
    /// </summary>
    private byte b_fsPlayerId = 0;//玩家id

    private bool b_loadingSync;             //构建战局之后立刻为true
    /// <summary>
    /// Data queued for loading: hero ids to preload, other players, NPCs and summoned heroes. Init,
    /// Clear and ReconnectClear empty these lists, except l_otherPlayers2Load, which all three set
    /// to null rather than empty.
    /// </summary>
    private List<ushort> l_heroIds2PreLoad = new List<ushort>();
    private List<NetClient.FSPlayerInfo3> l_otherPlayers2Load = new List<FSPlayerInfo3>();
    private List<NetClient.FSHero3> l_npcs2Load = new List<FSHero3>();
    private List<NetClient.FSInitSummonHero> l_summonHeros2Load = new List<FSInitSummonHero>();


    /// <summary>
    /// Both ready gates are false after every reset, including ReconnectClear.
    /// </summary>
    private bool b_enableSetReadyClient;
    private bool b_enableSetReady;

    private UInt32 i_readyTime;
    private System.Action<NetClient.ProtoRecv> a_onFightResEvent;//战局结束时的行为

    /// <summary>
    /// Stop, move-along and move states keyed by ushort ids, the same key type as the hero tables;
    /// all three resets empty them.
    /// </summary>
    private Dictionary<ushort, NetClient.FSStopState> d_stopStates = new Dictionary<ushort, NetClient.FSStopState>();
    private Dictionary<ushort, NetClient.FSMoveAlongState> d_moveAlongStates = new Dictionary<ushort, NetClient.FSMoveAlongState>();
    private Dictionary<ushort, NetClient.FSMoveState> d_moveStates = new Dictionary<ushort, NetClient.FSMoveState>();


    /// <summary>
    /// Loading snapshot of a state time and my own player info, set back to 0 and null by all three
    /// resets.
    /// </summary>
    private UInt32 i_stateTime2Load;
    private NetClient.FSPlayerInfo3 f_myPlayer2Load;

    /// <summary>
    /// False after every reset, including ReconnectClear.
    /// </summary>
    private bool b_isFinlish = false;
    #endregion


    #region NetBattle.GvG.cs 
    // gvg 预加载完成
    private bool b_bindClientOk = false;
    #endregion

    /// <summary>
    /// Not reset by Init, Clear or ReconnectClear, so handlers added with += stay subscribed across
    /// fights until they are removed.
    /// </summary>
    public event System.Action setReadyEvent;

    #region NetBattle.GuildWar5v5.cs
    /// <summary>
    /// Of these three scene objects, only g_sceneCenterGo is nulled, by Init and Clear;
    /// ReconnectClear keeps all three.
    /// </summary>
    private GameObject GvG5v5GroupAirWorld01;
    private GameObject GvG5v5GroupAirWorld02;
    private GameObject g_sceneCenterGo;

    /// <summary>
    /// Actors kept for reuse or disposal, keyed by (ushort)Refdata.Id, and one key can hold several
    /// actors. ReconnectClear empties it and then refills it with the actors of the heroes that
    /// were alive, and ClearCacheResources destroys them.
    /// </summary>
    private Dictionary<ushort, List<ActorInfo>> d_actorInfosPreLoad = new Dictionary<ushort, List<ActorInfo>>();

    /// <summary>
    /// All fight players keyed by int. MyNetPlayers looks up b_fsPlayerId here, and the enemy and
    /// other-player queries walk its values.
    /// </summary>
    private Dictionary<int, NetPlayerInfo> d_allNetPlayerInfos = new Dictionary<int, NetPlayerInfo>();

    private bool b_gvgUpdateAllPlayerNotify = false;
    private bool b_gvgUpdateInfoNotify = false;
    private NetClient.FSGvGUpdateInfoNotify f_gvgScoreInitInfo = null;

    private Dictionary<int, NetGvGPlayerInfo> d_allNetGvGPlayerInfos = new Dictionary<int, NetGvGPlayerInfo>();

    /// <summary>
    /// Camera anchors for each side, nulled by Init and Clear but kept by ReconnectClear. The fixed
    /// defaults below put red at z 60 and blue at z -60, mirrored across the origin in z.
    /// </summary>
    private UnityEngine.GameObject g_redGroupDefaultCameraPos = null;
    private UnityEngine.GameObject g_blueGroupDefaultCameraPos = null;

    /// <summary>
    /// 0 means unset; EnemyActors and EnemyNetPlayers compare it with GroupId.
    /// </summary>
    private int i_myGroupId = 0;
    private ushort i_myLeaderHeroInstId = 0;
    private Vector3 v_redGroupDefaultCameraPos = new Vector3(0.5f, 4, 60);
    private Vector3 v_blueGroupDefaultCameraPos = new Vector3(0.5f, 4, -60);
    #endregion


    #region NetBattle.GuildWar5v5.Hero.cs
    /// <summary>
    /// Hero event callbacks. Init, Clear and ReconnectClear all set them to null, so listeners must
    /// assign them again after each reset.
    /// </summary>
    private System.Action<int, bool, NetHeroBaseData, bool> OnHeroOnFieldDeadAction;
    private System.Action<int, bool, Actor, bool> OnHeroOnFieldDeformateAction;
    private System.Action<int, bool, Actor, bool> OnHeroOnFieldResuscitateAction;
    private System.Action<ushort> OnMyHeroOnFieldSwitchLeaderAction;
    #endregion

    #region NetBattle.GuildWar5v5.Player.cs
    /// <summary>
    /// Hero bookkeeping for my side and for the whole field. d_allAliveHerosOnField is the main
    /// table, read by the enemy, range, AllActors and ForEachAllNetHero queries, while
    /// MyControlHero scans l_myAliveHerosOnField.
    /// </summary>
    List<ushort> l_allMyHeroOnFieldInstIds = new List<ushort>();
    List<NetHeroBaseData> l_myAliveHerosOffField = new List<NetHeroBaseData>();
    List<NetHeroBaseData> l_myDeadHerosOnField = new List<NetHeroBaseData>();
    List<NetHero> l_myAliveHerosOnField = new List<NetHero>();
    Dictionary<ushort, NetHeroBaseData> d_otherDeadHerosOnField = new Dictionary<ushort, NetHeroBaseData>();
    Dictionary<ushort, NetHero> d_allAliveHerosOnField = new Dictionary<ushort, NetHero>();
    Dictionary<int, List<NetHero>> d_allGroupAliveHerosOnField = new Dictionary<int, List<NetHero>>();    
    /// <summary>
    /// Summons, ground drops, scene buffs and mines. ReconnectClear destroys the item and mine
    /// objects before emptying these collections, while Init and Clear only empty them.
    /// </summary>
    Dictionary<ushort, NetHero> d_allAliveSummonHeros = new Dictionary<ushort, NetHero>();
    Dictionary<ushort, NetSceneBuffItem> d_allDropGroundItems = new Dictionary<ushort, NetSceneBuffItem>();
    Dictionary<ushort, NetSceneBuffItem> d_allSceneBuffItems = new Dictionary<ushort, NetSceneBuffItem>();
    List<NetMines> l_netMines = new List<NetMines>();
    #endregion

    #region NetBattle.GuildWar5v5.Player.Anim.cs
    /// <summary>
    /// Animator.StringToHash gives the int id Unity uses for a tag name. It is computed once when
    /// the singleton is built and read through MoveTagHash and IdleTagHash.
    /// </summary>
    private int i_moveTagHash = Animator.StringToHash("Move");
    private int i_idleTagHash = Animator.StringToHash("Idle");

    public int MoveTagHash { get { return i_moveTagHash; } }
    public int IdleTagHash{ get { return i_idleTagHash; } }
    #endregion


    #region NetBattle.GuildWar5v5.Player.Live.cs
    /// <summary>
    /// Player, score and fight callbacks, nulled by every reset in the same way as the hero
    /// callbacks above.
    /// </summary>
    private System.Action<int, int, Actor, NetHeroBaseData, string, int> OnPlayerOnLineAction;
    private System.Action<int, int> OnPlayerOffLineAction;
    private System.Action<int, int, Actor, NetHeroBaseData> OnSwitchHeroAction;
    private System.Action<int,int,int> OnUpdateScore;
    private System.Action<int> OnUpdateOwner;
    private System.Action<int, int, int> OnSwitchingCamp;
    private System.Action<int,int> OnOvertime;
    private System.Action<bool, int, string, string, int> OnKillMsg;
    private System.Action OnBeginFight;
    #endregion


    #region NetBattle.WorldBoss.cs
    /// <summary>
    /// World boss state; none of Init, Clear or ReconnectClear touches these fields.
    /// </summary>
    private System.Action<long> OnDemageBoss;
    private int i_worldBossInspireTimes = 0;
    private long i_worldBossTotalDemage = 0;
    private ushort i_worldBossBossInstId=0;
    #endregion

    #region NetBattle.GuildWar5v5.OnScene.cs
    private List<List<NetHero>> l_targetNetHeros = new List<List<NetHero>>();
    List<NetClient.FSHitResult> l_fsHitResults = new List<NetClient.FSHitResult>();
    #endregion

    #region NetBattle.FreePvp.cs
    /// <summary>
    /// Unlike the other callbacks, these two are not nulled by any of the resets.
    /// </summary>
    private System.Action<NetClient.FSFreePvPPlayerInfo, Actor> OnAddPlayer;
    private System.Action<int> OnRemovePlayer;
    #endregion

    #region 服务器数据
    private bool b_guildWarBegin; // 是否开战了

    /// <summary>
    /// Init and Clear null the GvG, world boss and free PvP results, but they do not reset
    /// f_FreePvPGameInfo.
    /// </summary>
    NetClient.FSGvGFinishFightNotify f_guildWar5v5Res;
    NetClient.FSWorldBossFinishFightNotify f_worldBossRes;
    NetClient.FSFreePvPGameInfoNotify f_FreePvPGameInfo;
    NetClient.FSFreePvPFinishFightNotify f_freePvPRes;
    #endregion

    /// <summary>
    /// Clear copies this into a local before nulling it, so its later useTpsCamera check still sees
    /// this fight's config. ReconnectClear keeps it.
    /// </summary>
    RefNetBattleSeting r_cfg = null;
    public RefNetBattleSeting GetRefNetBattleSeting() { return r_cfg; }
    /// <summary>
    /// My player's loading progress (0 to 100) as the fight knows it; 0 before the fight server
    /// has listed the players.
    /// </summary>
    public byte GetCurKnightProgress()
    {
        // Returns the first MainPlayer entry in dictionary enumeration order, and null entries are
        // skipped.
        foreach (NetPlayerInfo info in d_allNetPlayerInfos.Values)
        {
            if (info != null && info.MainPlayer)
            {
                return info.LoadingProgress;
            }
        }
        return 0;
    }
    /// <summary>
    /// The actor ids of the heroes alive on the field.
    /// </summary>
    public List<int> GetAliveHeroActorIds()
    {
        // Builds a new list on each call. Null heroes and heroes without an ActorInfo are skipped,
        // so the count can be below the table size. Refdata.Id is the same id that ReconnectClear
        // casts to ushort for its preload key.
        List<int> ids = new List<int>();
        foreach (NetHero hero in d_allAliveHerosOnField.Values)
        {
            if (hero != null && hero.ActorInfo != null)
            {
                ids.Add(hero.ActorInfo.Refdata.Id);
            }
        }
        return ids;
    }

    /// <summary>
    /// Every clear resets these stage flags. e_dungeonStage becomes None after Init and Clear,
    /// which is what IsStage_Default reports.
    /// </summary>
    private bool b_inDungeonStage;
    private bool b_bossAppear;
    private System.Action DoCloseLoading;
    private bool b_setReadyStageInit;
    private NetBattleMgr.EDungeonStage e_dungeonStage;

    #region 外部接口
    /// <summary>
    /// Server fight time at the last sync, plus the measured latency, plus the local ticks since
    /// that sync came in. Example: i_fsDuration 30000, i_netWorkInterval 120, synced at tick
    /// 1000000 and now at 1000500 gives 30000 + 120 + 500 = 30620 ms. The subtraction is done in
    /// uint, so it stays correct when the tick wraps.
    /// </summary>
    public UInt32 DungeonDurationMs { get { return i_fsDuration + i_netWorkInterval + (LocalTimeMs - i_fsDurationClientTickCountMs); } }//战局时间，以战局起始为0时间坐标（原理：采用了同步时间的策略）

    /// <summary>
    /// Environment.TickCount is an int that turns negative after about 24.9 days of uptime. Casting
    /// it to uint keeps it counting up modulo 2^32, so the difference between two readings stays
    /// correct across that point.
    /// </summary>
    public UInt32 LocalTimeMs { get { return (UInt32)System.Environment.TickCount; } }//当前计算机系统的启动时间到现在经过的 Tick 数

    public UInt32 DungeonFinTimeMs { get { return i_dungeonFinTickCount; } }

    /// <summary>
    /// True after Init or Clear; ReconnectClear keeps whatever stage was current.
    /// </summary>
    public bool IsStage_Default { get { return e_dungeonStage == EDungeonStage.None; } }
    /// <summary>The dungeon stage as its number.</summary>
    private uint I_GS { get { return (uint)e_dungeonStage; } set { e_dungeonStage = (EDungeonStage)value; } }
    private bool Not_Default() { return !IsStage_Default; }

    public bool IsStage_EnterBattleField { get { return e_dungeonStage == EDungeonStage.EnterBattleField; } }

    public bool IsStage_FightSessionBulid { get { return e_dungeonStage == EDungeonStage.FightSessionBulid; } }

    public bool IsStage_DungeonReady { get { return e_dungeonStage == EDungeonStage.DungeonReady; } }

    public bool IsStage_GameBegin { get { return e_dungeonStage == EDungeonStage.GameBegin; } }

    public bool IsStage_Finish { get { return e_dungeonStage == EDungeonStage.Finish; } }

    public bool IsStage_End { get { return e_dungeonStage == EDungeonStage.End; } }

    public string GetBattleUuid() { return s_battleUuid; }

    /// <summary>
    /// Appends to the caller's list without clearing it and returns that same list, so one buffer
    /// can be reused. Passing the same list twice duplicates its entries.
    /// </summary>
    public List<ActorInfo> AllActors(List<ActorInfo> allActorList)
    {
        using (var itor = d_allAliveHerosOnField.GetEnumerator())
        {
            while (itor.MoveNext())
            {
                allActorList.Add(itor.Current.Value.ActorInfo);
            }
        }
        return allActorList;
    }

    public List<Actor> EnemyActors()
    {
        // The comparison uses enum order, so every stage declared before DungeonReady counts as
        // too early. The check only logs the error and still builds the list.
        if (e_dungeonStage < EDungeonStage.DungeonReady)
        {
            CatDebugger.LogError("NetBattleMgr.EnemyActors()，‘e_dungeonStage < EDungeonStage.DungeonReady’");
        }
        List<Actor> enemyActors = new List<Actor>();
        using (var hero = d_allAliveHerosOnField.Values.GetEnumerator())
        {
            while (hero.MoveNext())
            {
                // Picks each alive hero whose GroupId differs from mine. While i_myGroupId is
                // still 0, that means every hero with a non-zero group.
                if (hero.Current.GroupId != i_myGroupId)
                {
                    enemyActors.Add(hero.Current.ActorInfo.Actor);
                }
            }
        }
        return enemyActors;
    }

    /// <summary>
    /// sqrRange is a squared distance. Example: a radius of 5 gives 25, and a hero at offset (3, 0,
    /// 4) has sqrMagnitude 25, which is not greater, so it is kept. Null entries and heroes of
    /// _groupId are skipped, and the results are appended to netHeros without clearing it.
    /// </summary>
    public void OtherGroupRangeNetHeros(int _groupId, int sqrRange, Vector3 centerPosV3, List<NetHero> netHeros)
    {
        using (var itor = d_allAliveHerosOnField.GetEnumerator())
        {
            while (itor.MoveNext())
            {
                var netHero = itor.Current.Value;
                if (netHero == null) { continue; }
                if (netHero.GroupId == _groupId) { continue; }
                if ((netHero.ActorInfo.Actor.Position - centerPosV3).sqrMagnitude > sqrRange) { continue; }
                netHeros.Add(netHero);
            }
        }
    }

    public List<NetPlayerInfo> EnemyNetPlayers()
    {
        // Same stage check as EnemyActors: the error is logged and the list is still built.
        if (e_dungeonStage < EDungeonStage.DungeonReady)
        {
            CatDebugger.LogError("NetBattleMgr.EnemyNetPlayers()，‘e_dungeonStage < EDungeonStage.DungeonReady’");
        }
        List<NetPlayerInfo> enemyNetPlayers = new List<NetPlayerInfo>();
        using (var netPlayer = d_allNetPlayerInfos.Values.GetEnumerator())
        {
            while (netPlayer.MoveNext())
            {
                if (netPlayer.Current.GroupId != i_myGroupId)
                {
                    enemyNetPlayers.Add(netPlayer.Current);
                }
            }
        }
        return enemyNetPlayers;
    }

    /// <summary>
    /// Reads the table only once b_bindClientOk is set. The dictionary indexer throws
    /// KeyNotFoundException if b_fsPlayerId is not a key.
    /// </summary>
    public bool MyNetPlayers(out NetPlayerInfo _netPlayerInfo)
    {
        if (b_bindClientOk)
        {
            _netPlayerInfo = d_allNetPlayerInfos[b_fsPlayerId];
            return true;
        }
        else
        {
            _netPlayerInfo = null;
            return false;
        }
    }

    /// <summary>
    /// Always assigns a new list, which stays empty when the client is not bound. When bound, it
    /// holds every player whose PlayerId differs from b_fsPlayerId.
    /// </summary>
    public bool OtherNetPlayers(out List<NetPlayerInfo> _netPlayerInfos)
    {
        _netPlayerInfos = new List<NetPlayerInfo>();
        if (b_bindClientOk)
        {
            using (var netPlayer = d_allNetPlayerInfos.Values.GetEnumerator())
            {
                while (netPlayer.MoveNext())
                {
                    if (netPlayer.Current.PlayerId != b_fsPlayerId)
                    {
                        _netPlayerInfos.Add(netPlayer.Current);
                    }
                }
            }
            return true;
        }
        else
        {
            return false;
        }
    }
    
    /// <summary>
    /// Returns a copy, so callers can change the result without touching the table; the order is
    /// the dictionary's enumeration order.
    /// </summary>
    public List<NetPlayerInfo> GetAllNetPlayerInfo()
    {
        List<NetPlayerInfo> result = new List<NetPlayerInfo>();
        using (var netPlayer = d_allNetPlayerInfos.Values.GetEnumerator())
        {
            while (netPlayer.MoveNext())
            {
                result.Add(netPlayer.Current);
            }
        }
        return result;
    }    

    /// <summary>
    /// The callback returns false to stop early, and null heroes are skipped. It runs inside a
    /// Dictionary enumerator, so a callback that adds or removes heroes in d_allAliveHerosOnField
    /// makes the next MoveNext throw InvalidOperationException.
    /// </summary>
    public void ForEachAllNetHero(System.Func<NetHero, bool> _cb)
    {
        using (var netHeroItor = d_allAliveHerosOnField.GetEnumerator())
        {
            while (netHeroItor.MoveNext())
            {
                var netHeroKV = netHeroItor.Current;
                NetHero netHero = null;

                if (d_allAliveHerosOnField.TryGetValue(netHeroKV.Key, out netHero))
                {
                    if (netHero != null)
                    {
                        if (_cb(netHero) == false)
                        {
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// True only when a config exists, its type is BossInvade and dungeonHeroIds is not empty; the
    /// boss is the first of those ids. Every false path sets bossId to 0.
    /// </summary>
    public bool GetBossId(out int bossId)
    {
        if (r_cfg == null) { bossId = 0; return false; }
        if (r_cfg.dungeonType != EDungeonType.BossInvade) { bossId = 0; return false; }
        if (r_cfg.dungeonHeroIds.Count <= 0) { bossId = 0; return false; }
        bossId = r_cfg.dungeonHeroIds[0];
        return true;
    }

    /// <summary>
    /// Scans all of my alive heroes on the field and keeps the last one that is both main player
    /// and leader. Returns null when no hero qualifies.
    /// </summary>
    public Actor MyControlHero
    {
        get
        {
            NetHero _netHero = null;
            using (var netHeroItor = l_myAliveHerosOnField.GetEnumerator())
            {
                while (netHeroItor.MoveNext())
                {
                    var netHero = netHeroItor.Current;
                    if (netHero.IsMainPlayer && netHero.IsLeader)
                    {
                        _netHero = netHero;
                    }
                }
            }
            if (_netHero != null)
            {
                return _netHero.ActorInfo.Actor;
            }
            return null;
        }
    }
    #endregion

    #region Methods tool
    List<NetMines> tmpNetMines = new List<NetMines>();
    #endregion


    #region 初始化和清除
    /// <summary>
    /// Logs an error but does not stop when already initialised, so a second Init without a Clear
    /// still wipes the state and calls RegProto and RegMsg again.
    /// </summary>
    public void Init()
    {
        if (b_init) { CatDebugger.LogError("b_init"); }
        b_init = true;
        this.s_battleUuid = null;
        this.i_synIntervalTimes = 0;
        this.i_lastSendFsGetServerTimeTickCountMs = 0;
        this.b_isSynNetInterval = false;
        this.i_netWorkInterval = 0;
        this.i_fsDuration = 0;
        this.i_fsDurationClientTickCountMs = 0;
        this.i_curSynIntervalTimes = 0;
        this.b_takeTurns = false;
        this.i_dungeonId = 0;
        this.i_dungeonFinTickCount = 0;
        this.b_fsPlayerId = 0;
        this.b_loadingSync = false;
        this.b_enableSetReadyClient = false;
        this.b_enableSetReady = false;
        this.i_readyTime = 0;
        this.a_onFightResEvent = null;
        this.b_isFinlish = false;
        this.b_bindClientOk = false;
        this.g_sceneCenterGo = null;
        this.l_heroIds2PreLoad.Clear();
        this.i_stateTime2Load = 0;
        this.f_myPlayer2Load = null;
        this.l_otherPlayers2Load = null;
        this.l_npcs2Load.Clear();
        this.l_summonHeros2Load.Clear();
        this.d_stopStates.Clear();
        this.d_moveAlongStates.Clear();
        this.d_moveStates.Clear();
        this.d_actorInfosPreLoad.Clear();
        this.d_allNetPlayerInfos.Clear();
        this.b_gvgUpdateAllPlayerNotify = false;
        this.b_gvgUpdateInfoNotify = false;
        this.f_gvgScoreInitInfo = null;
        this.d_allNetGvGPlayerInfos.Clear();
        this.g_redGroupDefaultCameraPos = null;
        this.g_blueGroupDefaultCameraPos = null;
        this.i_myGroupId = 0;
        this.i_myLeaderHeroInstId = 0;
        this.l_allMyHeroOnFieldInstIds.Clear();
        this.l_myAliveHerosOffField.Clear();
        this.l_myDeadHerosOnField.Clear();
        this.l_myAliveHerosOnField.Clear();
        this.d_otherDeadHerosOnField.Clear();
        this.d_allAliveHerosOnField.Clear();
        this.d_allGroupAliveHerosOnField.Clear();
        this.d_allAliveSummonHeros.Clear();
        this.d_allDropGroundItems.Clear();
        this.d_allSceneBuffItems.Clear();
        this.l_netMines.Clear();
        this.OnHeroOnFieldDeadAction = null;
        this.OnHeroOnFieldDeformateAction = null;
        this.OnHeroOnFieldResuscitateAction = null;
        this.OnMyHeroOnFieldSwitchLeaderAction = null;
        this.OnPlayerOnLineAction = null;
        this.OnPlayerOffLineAction = null;
        this.OnSwitchHeroAction = null;
        this.OnUpdateScore = null;
        this.OnUpdateOwner = null;
        this.OnSwitchingCamp = null;
        this.OnOvertime = null;
        this.OnKillMsg = null;
        this.OnBeginFight = null;
        this.b_guildWarBegin = false;
        this.f_guildWar5v5Res = null;
        this.f_worldBossRes = null;
        this.f_freePvPRes = null;
        this.r_cfg = null;
        this.b_inDungeonStage = false;
        this.b_bossAppear = false;
        this.DoCloseLoading = null;
        this.b_setReadyStageInit = false;
        this.e_dungeonStage = NetBattleMgr.EDungeonStage.None;
        // Handlers are registered only after every field above has been reset.
        RegProto();
        RegMsg();
    }
    /// <summary>
    /// Full teardown after a fight. It resets what Init resets and also drops b_init so Init can
    /// run again. It then unregisters the handlers, detaches from the current stage and
    /// uninitialises the other managers and the fight session.
    /// </summary>
    public void Clear()
    {        
        // Copied before r_cfg is nulled below, so the useTpsCamera check further down still sees
        // this fight's config.
        RefNetBattleSeting _cfg = this.r_cfg;
        this.s_battleUuid = null;
        this.i_synIntervalTimes = 0;
        this.i_lastSendFsGetServerTimeTickCountMs = 0;
        this.b_isSynNetInterval = false;
        this.i_netWorkInterval = 0;
        this.i_fsDuration = 0;
        this.i_fsDurationClientTickCountMs = 0;
        this.i_curSynIntervalTimes = 0;
        this.b_init = false;
        this.b_takeTurns = false;
        this.i_dungeonId = 0;
        this.i_dungeonFinTickCount = 0;
        this.b_fsPlayerId = 0;
        this.b_loadingSync = false;
        this.b_enableSetReadyClient = false;
        this.b_enableSetReady = false;
        this.i_readyTime = 0;
        this.a_onFightResEvent = null;
        this.b_isFinlish = false;
        this.b_bindClientOk = false;
        this.g_sceneCenterGo = null;
        this.l_heroIds2PreLoad.Clear();
        this.i_stateTime2Load = 0;
        this.f_myPlayer2Load = null;
        this.l_otherPlayers2Load = null;
        this.l_npcs2Load.Clear();
        this.l_summonHeros2Load.Clear();
        this.d_stopStates.Clear();
        this.d_moveAlongStates.Clear();
        this.d_moveStates.Clear();
        this.d_actorInfosPreLoad.Clear();
        this.d_allNetPlayerInfos.Clear();
        this.b_gvgUpdateAllPlayerNotify= false;
        this.b_gvgUpdateInfoNotify= false;
        this.f_gvgScoreInitInfo = null;
        this.d_allNetGvGPlayerInfos.Clear();
        this.g_redGroupDefaultCameraPos = null;
        this.g_blueGroupDefaultCameraPos = null;
        this.i_myGroupId = 0;
        this.i_myLeaderHeroInstId = 0;
        this.l_allMyHeroOnFieldInstIds.Clear();
        this.l_myAliveHerosOffField.Clear();
        this.l_myDeadHerosOnField.Clear();
        this.l_myAliveHerosOnField.Clear();
        this.d_otherDeadHerosOnField.Clear();
        this.d_allAliveHerosOnField.Clear();
        this.d_allGroupAliveHerosOnField.Clear();
        this.d_allAliveSummonHeros.Clear();
        this.d_allDropGroundItems.Clear();
        this.d_allDropGroundItems.Clear();
        this.d_allSceneBuffItems.Clear();
        this.l_netMines.Clear();
        this.OnHeroOnFieldDeadAction = null;
        this.OnHeroOnFieldDeformateAction = null;
        this.OnHeroOnFieldResuscitateAction = null;
        this.OnMyHeroOnFieldSwitchLeaderAction = null;
        this.OnPlayerOnLineAction = null;
        this.OnPlayerOffLineAction = null;
        this.OnSwitchHeroAction = null;
        this.OnUpdateScore = null;
        this.OnUpdateOwner = null;
        this.OnSwitchingCamp = null;
        this.OnOvertime = null;
        this.OnKillMsg = null;
        this.OnBeginFight = null;
        this.b_guildWarBegin = false;
        this.f_guildWar5v5Res = null;
        this.f_worldBossRes = null;
        this.f_freePvPRes = null;
        this.r_cfg = null;
        this.b_inDungeonStage = false;
        this.b_bossAppear = false;
        this.DoCloseLoading = null;
        this.b_setReadyStageInit = false;
        this.e_dungeonStage = NetBattleMgr.EDungeonStage.None;
        // Counterparts of RegProto and RegMsg in Init, run right after the state reset.
        UnregProto();
        UnregMsg();
        // Stage cleanup runs only if a current stage exists: the finger handlers are removed and
        // the joystick is disabled, and the camera step relies on the config copied into _cfg.
        DungeonStage _curDungeonStage = CurStage();
        if (_curDungeonStage != null)
        {
            if (_curDungeonStage._JoyStick != null)
            {
                _curDungeonStage._JoyStick.FingerTouchedEvent -= this.OnFingerTouched;
                _curDungeonStage._JoyStick.FingerLiftedEvent -= this.OnFingerLifted;
                _curDungeonStage._JoyStick.Disable();
            }
            if (_cfg != null && _cfg.useTpsCamera)
            {
                // Called with false only when this fight's config used the TPS camera.
                _curDungeonStage.UseTpsCamera(false, 0, 0, 0, 0, 20f, 0.3f, 0.4f);
            }

            r_cfg = null;
            if (OrbitFollowCameraCtrl.Instance != null)
            {
                OrbitFollowCameraCtrl.Instance.backupTargetPos = Vector3.zero;
            }
        }
        Singleton<PlayerMgr>.Instance.Clear();//帧同步过程中有大量的信息存放在playerInfo中，为了不影响下次开启战局，有必要在此清掉数据
        // The leader, second and third hero references on the player info are nulled after
        // PlayerMgr's own Clear.
        Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero = null;
        Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero = null;
        Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero = null;
        Singleton<BattleWinMgr>.Instance.UnInit();
        Singleton<HeadUpNoticeMgr>.Instance.UnInit();
        Singleton<MobaSkillManager>.Instance.UnInit();
        if (OrbitFollowCameraCtrl.Instance != null)
        {
            OrbitFollowCameraCtrl.Instance.backupTargetPos = Vector3.zero;
        }
        // Checks DungeonMgr's dungeon type, because r_cfg is already null at this point.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade)
        {
            BossInvadeBattleWin _bossInvadeBattleWin = Singleton<UIWindowController>.Instance.GetWindow<BossInvadeBattleWin>("BossInvadeBattleWin");
            if (_bossInvadeBattleWin != null)
            {
                _bossInvadeBattleWin.NetHideControl(false);
            }
        }
        // The fight session is destroyed last, after all the managers above have been
        // uninitialised.
        FightSession.Instance.Destroy();
    }

    /// <summary>
    /// Resets state for a reconnect without a full teardown. The uuid, player id, camera objects,
    /// config and stage are kept, and proto and message registration stays in place.
    /// </summary>
    /// <summary>
    /// Before the fight session rebuilds: the actors kept for preloading are destroyed and their
    /// lists emptied, as SetReady does once the dungeon is entered.
    /// </summary>
    private void ClearCacheResources()
    {
        // Each list is emptied but its key stays in the dictionary; null lists are skipped.
        foreach (List<ActorInfo> list in this.d_actorInfosPreLoad.Values)
        {
            if (null == list)
            {
                continue;
            }
            for (int i = 0; i < list.Count; i++)
            {
                // A null Actor only skips hiding the life bar; Destroy is still called on every
                // ActorInfo.
                if (list[i].Actor != null)
                {
                    list[i].Actor.HideLifeBar();
                }
                list[i].Destroy();
            }
            list.Clear();
        }
    }

    /// <summary>
    /// b_init and b_bindClientOk also stay set. The joystick finger handlers are detached at the
    /// end, but the joystick stays enabled.
    /// </summary>
    public void ReconnectClear()
    {
        this.i_synIntervalTimes = 0;
        this.b_isSynNetInterval = false;
        // Set to uint.MaxValue here, while Init and Clear set it to 0.
        this.i_netWorkInterval = uint.MaxValue;
        this.i_lastSendFsGetServerTimeTickCountMs = 0;
        this.i_fsDuration = 0;
        this.i_fsDurationClientTickCountMs = 0;
        this.i_curSynIntervalTimes = 0;
        this.b_isFinlish = false;
        this.b_takeTurns = false;
        this.i_dungeonId = 0;
        this.i_dungeonFinTickCount = 0;
        this.b_loadingSync = false;
        this.b_enableSetReadyClient = false;
        this.b_enableSetReady = false;
        this.i_readyTime = 0;
        this.l_heroIds2PreLoad.Clear();
        this.i_stateTime2Load = 0;
        this.f_myPlayer2Load = null;
        this.l_otherPlayers2Load = null;
        this.l_npcs2Load.Clear();
        this.l_summonHeros2Load.Clear();
        this.d_stopStates.Clear();
        this.d_moveAlongStates.Clear();
        this.d_moveStates.Clear();
        // Emptied before the loop below refills it, so after a reconnect the cache holds only the
        // heroes that are alive at this moment.
        this.d_actorInfosPreLoad.Clear();
        this.d_allNetPlayerInfos.Clear();
        this.b_gvgUpdateAllPlayerNotify = false;
        this.b_gvgUpdateInfoNotify = false;
        this.f_gvgScoreInitInfo = null;
        this.d_allNetGvGPlayerInfos.Clear();
        this.i_myGroupId = 0;
        this.i_myLeaderHeroInstId = 0;
        this.l_allMyHeroOnFieldInstIds.Clear();
        this.l_myAliveHerosOffField.Clear();
        this.l_myDeadHerosOnField.Clear();
        this.l_myAliveHerosOnField.Clear();
        this.d_otherDeadHerosOnField.Clear();
        //发送删除英雄消息给ActorMgr
        using (var netHeroItor = d_allAliveHerosOnField.Values.GetEnumerator())
        {
            while (netHeroItor.MoveNext())
            {
                // Each alive hero's ActorInfo moves into the preload cache under its Refdata.Id
                // cast to ushort, and heroes sharing an id share one list. The cast keeps only the
                // low 16 bits, so 70000 becomes 4464.
                var actorInfo = netHeroItor.Current.ActorInfo;
                ushort heroInstId = (ushort)actorInfo.Refdata.Id;
                List<ActorInfo> actorInfos = null;
                if (d_actorInfosPreLoad.TryGetValue(heroInstId, out actorInfos) == false)
                {
                    actorInfos = new List<ActorInfo>();
                    d_actorInfosPreLoad.Add(heroInstId, actorInfos);
                }
                actorInfos.Add(actorInfo);

                // NetHero.Clear runs only after the hero's ActorInfo reference has been taken for
                // the cache.
                netHeroItor.Current.Clear();
                // Only in GuildWar5V5, and only for heroes for which neither IsSplit nor IsSummon
                // is true, an actor-remove message is sent with the ActorInfo.
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
                {
                    if (netHeroItor.Current.IsSplit == false && netHeroItor.Current.IsSummon == false)
                    {
                        MsgSender.SendMsg(SendType.GB5v5ActorRemove, actorInfo);
                    }
                }
            }
        }
        // The hero tables are emptied only after the loop, because clearing a Dictionary during
        // its enumeration would make MoveNext throw.
        this.d_allAliveHerosOnField.Clear();
        this.d_allGroupAliveHerosOnField.Clear();
        this.d_allAliveSummonHeros.Clear();

        // Ground drops are destroyed without any message, while each scene buff sends
        // GB5v5BuffRemove before its Destroy; mines below are only destroyed.
        using (var itor = d_allDropGroundItems.Values.GetEnumerator())
        {
            while (itor.MoveNext())
            {
                NetSceneBuffItem netSceneBuffItem = itor.Current;
                netSceneBuffItem.Destroy();
            }
        }
        this.d_allDropGroundItems.Clear();

        using (var itor = d_allSceneBuffItems.Values.GetEnumerator())
        {
            while (itor.MoveNext())
            {
                MsgSender.SendMsg(SendType.GB5v5BuffRemove, itor.Current);
                itor.Current.Destroy();
            }
        }
        this.d_allSceneBuffItems.Clear();
        for (int i = 0; i < l_netMines.Count; i++)
        {
            l_netMines[i].Destroy();
        }
        this.l_netMines.Clear();
        this.OnHeroOnFieldDeadAction = null;
        this.OnHeroOnFieldDeformateAction = null;
        this.OnHeroOnFieldResuscitateAction = null;
        this.OnMyHeroOnFieldSwitchLeaderAction = null;
        this.OnPlayerOnLineAction = null;
        this.OnPlayerOffLineAction = null;
        this.OnSwitchHeroAction = null;
        this.OnUpdateScore = null;
        this.OnUpdateOwner = null;
        this.OnSwitchingCamp = null;
        this.OnOvertime = null;
        this.OnKillMsg = null;
        this.OnBeginFight = null;
        this.b_guildWarBegin = false;
        this.DoCloseLoading = null;
        this.b_setReadyStageInit = false;
        // Only the finger handlers are removed here; unlike Clear, the joystick is not disabled
        // and the camera is left as it is.
        MultiDungeonStage _multiDungeonStage = CurStage();
        if (_multiDungeonStage != null && _multiDungeonStage._JoyStick != null)
        {
            _multiDungeonStage._JoyStick.FingerTouchedEvent -= this.OnFingerTouched;
            _multiDungeonStage._JoyStick.FingerLiftedEvent -= this.OnFingerLifted;
        }
    }
    #endregion
}
