/*
 * Client side of the world boss network exchange. It sends requests through LogicSession and
 * ProtoSender and unpacks the replies. It also registers push handlers for entering a fight and
 * for rank updates. RequestWorldBossInfo and RequestWorldBossChangeListener share one in-flight
 * flag, so only one of the two can be pending at a time. Each one-shot caller callback is cleared
 * once it has been invoked. JoinFightQueue arms a one-time EnterBattleFieldNotify handler that
 * hands the fight server details to NetBattleMgr. The rank-update handler stays registered from
 * StartWorldBossRankInfoNotify until EndWorldBossRankInfoNotify.
 */
using System;
using System.Collections.Generic;
using NetClient;
using UnityEngine;

public class WorldBossModel : IPersistent, IWorldBossModel
{
    public float time = 0;
    /// <summary>
    /// Set when either query is sent and cleared when its reply arrives. While it is set, both
    /// request methods return at once and drop the new request and its callback.
    /// </summary>
    private bool isQuering = false;
    //--------------------Recv，Send----------------------start
    private Action<bool> requestWorldBossInfoCallBack;
    private Action<NetClient.WorldBossChangeListenerOk> requestWorldBossChangeListenerCallBack;
    private Action<List<WorldBossRankInfo>> worldBossRankInfoUpdate;

    //--------------------Rec，Send----------------------end

    //--------------------数据----------------------start
    public List<BossLuckyHero> luckyHero = new List<BossLuckyHero>();
    //--------------------数据----------------------end

    public void Init()
    {
    }

    /// <summary>
    /// Drops the enter-battle handler so that a pending fight notification no longer reaches this
    /// model.
    /// </summary>
    public void Unit()
    {
        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
    }

    public void JoinFightQueue()
    {
        // Unregistering before registering keeps a repeated JoinFightQueue from attaching the
        // handler twice.
        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
        NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
        // The reply only shows a failure tip; the fight itself starts when EnterBattleFieldNotify
        // arrives.
        ProtoSender.Send_WorldBossBeginFight(
            (NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) =>
            {
                switch (_protoRecv.InCode)
                {
                    case NetClient.InCodes.OpOk:
                        break;
                    case NetClient.InCodes.OpNg:
                        GameMessage.TipsMessage("Enter Global Dungeon Failure !", 200f, 1f);
                        break;
                    case NetClient.InCodes.OpNg2:
                        GameMessage.TipsMessage("Enter Global Dungeon Failure2 !", 200f, 1f);
                        break;
                    default:
                        break;
                }
            }
        );

    }

    /// <summary>
    /// One-shot: it unregisters itself first, so a second notification is ignored until
    /// JoinFightQueue runs again.
    /// </summary>
    private void OnRecv_EnterBattleFieldNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);

        // NetBattleMgr is initialized before the fight server address, port, fight id, token and
        // player id are handed to it.
        Singleton<NetBattleMgr>.Instance.Init();
        NetClient.EnterBattleFieldNotify enterBattleFieldNotify = new NetClient.EnterBattleFieldNotify();
        _protoRecv.UnPack<NetClient.EnterBattleFieldNotify>(enterBattleFieldNotify);
        CatDebugger.Log(string.Format("OnRecv_EnterBattleFieldNotify : serverIp:{0} serverPort:{1}", enterBattleFieldNotify._fight_server_addr, enterBattleFieldNotify._fight_server_port));

        Singleton<NetBattleMgr>.Instance.EnterBattleField(enterBattleFieldNotify._fight_server_addr, enterBattleFieldNotify._fight_server_port,
            enterBattleFieldNotify._fight_id, enterBattleFieldNotify._token, enterBattleFieldNotify._player_id,
            delegate ()
            {
                CatDebugger.Log("Built Fight Session Bind Clinet OpNg");
                // On this path the battle manager is cleared again.
                Singleton<NetBattleMgr>.Instance.Clear();
            },
            delegate ()
            {
                CatDebugger.Log("Built Fight Session Success");
                // On this path every open UI window is closed.
                Singleton<UIWindowController>.Instance.CloseAllWindow();
            },
            null,
            null
        );
    }

    #region 查询世界BOSS信息

    /// <summary>
    /// A call made while any query is pending returns without sending and without ever invoking its
    /// callback.
    /// </summary>
    public void RequestWorldBossInfo(Action<bool> _callBack = null)
    {
        if (isQuering)
            return;
        isQuering = true;
        requestWorldBossInfoCallBack = _callBack;
        ProtoSend _protoSend = new ProtoSend(OutCodes.WorldBossQueryInfo, MessageType.Request, 122, new WorldBossQueryInfo(), true);
        LogicSession.Instance.Send(_protoSend, WorldBossInfoCallBack);
    }

    /// <summary>
    /// Clears the in-flight flag before handling any reply code, so a failed reply also allows the
    /// next request.
    /// </summary>
    private void WorldBossInfoCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;
        switch (_callBack.InCode)
        {
            case InCodes.WorldBossQueryInfoOk:
                WorldBossQueryInfoOk _WorldBossQueryInfoOk = new WorldBossQueryInfoOk();
                _callBack.UnPack(_WorldBossQueryInfoOk);
                WorldBossBiz biz = new WorldBossBiz();
                biz.myRank = (int)_WorldBossQueryInfoOk._my_rank;
                ulong rec = _WorldBossQueryInfoOk._hurt_high32;
                // Rebuilds the 64-bit hurt value; for example, high 1 and low 5 give 4294967296 +
                // 5 = 4294967301.
                rec = (rec << 32) + _WorldBossQueryInfoOk._hurt_low32;
                biz.myHurt = (long)rec;
                biz.rankInfo = _WorldBossQueryInfoOk._rank_infos;
                biz.luckyHero = _WorldBossQueryInfoOk._lucky_heroes;
                // The lucky hero list from the reply is also kept on the model, as well as on the
                // biz.
                this.luckyHero = _WorldBossQueryInfoOk._lucky_heroes;
                biz.distanceOpenTime = (int)_WorldBossQueryInfoOk._distance_open_time;
                biz.attack_times_teft = (int)_WorldBossQueryInfoOk._world_boss_attack_times_teft;

                // The window opens before the caller's callback runs with true.
                Singleton<UIWindowController>.Instance.OpenWindow("WorldBossWin", biz);

                if (requestWorldBossInfoCallBack != null)
                {
                    requestWorldBossInfoCallBack(true);
                    requestWorldBossInfoCallBack = null;
                }
                break;
            // OpNg, OpNg2 and any other reply code all report false to the caller.
            case InCodes.OpNg:
            case InCodes.OpNg2:
                if (requestWorldBossInfoCallBack != null)
                {
                    requestWorldBossInfoCallBack(false);
                    requestWorldBossInfoCallBack = null;
                }
                break;
            default:
                if (requestWorldBossInfoCallBack != null)
                {
                    requestWorldBossInfoCallBack(false);
                    requestWorldBossInfoCallBack = null;
                }
                break;
        }
    }

    #endregion

    /// <summary>
    /// 请求世界BOSS变更监听 - 开始
    /// </summary>
    /// <param name="_listen_channel"></param>
    public void RequestWorldBossChangeListener(int _listen_channel,Action<WorldBossChangeListenerOk> _callBack=null)
    {
        // This method shares the in-flight flag with RequestWorldBossInfo, so it is dropped while
        // either query is pending.
        if (isQuering)
            return;
        isQuering = true;
        requestWorldBossChangeListenerCallBack = _callBack;
        WorldBossChangeListener _worldBossChangeListener = new WorldBossChangeListener();
        // The channel is narrowed to a byte, so values outside 0 to 255 wrap; for example, 256
        // becomes 0.
        _worldBossChangeListener._listen_channel = (byte)_listen_channel;
        ProtoSend _protoSend = new ProtoSend(OutCodes.WorldBossChangeListener, MessageType.Request, 122, _worldBossChangeListener, true);
        LogicSession.Instance.Send(_protoSend, WorldBossChangeListenerCallBack);
    }
    /// <summary>
    /// 请求世界BOSS变更监听回调处理 - 回调
    /// </summary>
    /// <param name="_send"></param>
    /// <param name="_callBack"></param>
    private void WorldBossChangeListenerCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;
        switch (_callBack.InCode)
        {
            case InCodes.WorldBossChangeListenerOk:
                WorldBossChangeListenerOk _WorldBossChangeListenerOk = new WorldBossChangeListenerOk();
                _callBack.UnPack(_WorldBossChangeListenerOk);

                if (requestWorldBossChangeListenerCallBack != null)
                {
                    requestWorldBossChangeListenerCallBack(_WorldBossChangeListenerOk);
                    requestWorldBossChangeListenerCallBack = null;
                }
                break;
            case InCodes.OpNg:
            case InCodes.OpNg2:
                if (requestWorldBossChangeListenerCallBack != null)
                {
                    requestWorldBossChangeListenerCallBack(null);
                    requestWorldBossChangeListenerCallBack = null;
                }
                break;
            default:
                if (requestWorldBossChangeListenerCallBack != null)
                {
                    requestWorldBossChangeListenerCallBack(null);
                    requestWorldBossChangeListenerCallBack = null;
                }
                break;
        }
    }

    /// <summary>
    /// 请求世界BOSS排名推送通知
    /// </summary>
    /// <param name="_worldBossRankInfoUpdate"></param>
    public void StartWorldBossRankInfoNotify(Action<List<WorldBossRankInfo>> _worldBossRankInfoUpdate)
    {
        // Replaces any earlier callback; updates go to the most recent caller only.
        worldBossRankInfoUpdate = _worldBossRankInfoUpdate;
        NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.WorldBossRankInfoNotify, OnRecv_WorldBossRankInfoNotify);
    }

    /// <summary>
    /// Clearing the callback and unregistering means later rank pushes are no longer delivered.
    /// </summary>
    public void EndWorldBossRankInfoNotify()
    {
        worldBossRankInfoUpdate = null;
        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.WorldBossRankInfoNotify, OnRecv_WorldBossRankInfoNotify);
    }

    /// <summary>
    /// 请求世界BOSS排名推送通知回调
    /// </summary>
    /// <param name="_protoRecv"></param>
    private void OnRecv_WorldBossRankInfoNotify(NetClient.ProtoRecv _protoRecv)
    {
        WorldBossRankInfoNotify _WorldBossRankInfoNotify = new WorldBossRankInfoNotify();
        _protoRecv.UnPack<WorldBossRankInfoNotify>(_WorldBossRankInfoNotify);

        if (worldBossRankInfoUpdate != null)
        {
            worldBossRankInfoUpdate(_WorldBossRankInfoNotify._rank_infos);
        }
    }

    #region 请求读取服务器时间

    /// <summary>
    /// 请求读取服务器时间
    /// </summary>
    private void OnRecv_GetServerTime(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.GetServerTimeOk:
                NetClient.GetServerTimeOk _GetServerTimeOk = new NetClient.GetServerTimeOk();
                _protoRecv.UnPack<NetClient.GetServerTimeOk>(_GetServerTimeOk);
                int serverTimeNow = -1;
                // For example, 10:30:15 gives 36000 + 1800 + 15 = 37815.
                serverTimeNow = 3600 * _GetServerTimeOk._hour + 60 * _GetServerTimeOk._minute + _GetServerTimeOk._second;
                string time_point = RefGeneral.GetStringValue("BossRewardFixEventTime", string.Empty);
                // The config value is split on ';', its brackets are stripped, and it is split on
                // ','. Each number is read as minutes and stored as seconds. For example,
                // "[600,720];[1080,1200]" gives 36000, 43200, 64800, 72000.
                string[] time_point_array = time_point.Split(';');
                int[] time_sec_array = new int[4];
                int index = 0;
                for (int i = 0; i < time_point_array.Length; ++i)
                {
                    time_point_array[i] = time_point_array[i].Replace("[", string.Empty);
                    time_point_array[i] = time_point_array[i].Replace("]", string.Empty);
                    string[] time_point_array_item = time_point_array[i].Split(',');
                    for (int j = 0; j < time_point_array_item.Length; ++j)
                    {
                        // The array holds four entries, so a fifth number throws
                        // IndexOutOfRangeException, and a non-numeric entry makes int.Parse throw
                        // FormatException.
                        time_sec_array[index] = int.Parse(time_point_array_item[j]) * 60;
                        ++index;
                    }
                }
                // The comparisons split the day into five spans at the four time points, in
                // ascending order.
                if (serverTimeNow < time_sec_array[0])
                {
                }
                else if (serverTimeNow >= time_sec_array[0] && serverTimeNow < time_sec_array[1])
                {
                }
                else if (serverTimeNow >= time_sec_array[1] && serverTimeNow < time_sec_array[2])
                {
                }
                else if (serverTimeNow >= time_sec_array[2] && serverTimeNow < time_sec_array[3])
                {
                }
                else if (serverTimeNow >= time_sec_array[3])
                {
                }
                break;
            case NetClient.InCodes.OpNg:
                break;
        }
    }
    #endregion
}
