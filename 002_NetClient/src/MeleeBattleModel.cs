/*
 * Runs the free PvP melee queue. Joining the queue registers a one-shot handler for the
 * enter-battlefield notify. When the notify arrives, the handler unpacks the fight server address,
 * port, token, player id and fight id into fields and passes them to NetBattleMgr to open the
 * fight session. Leaving the queue, Unit, or the handler itself removes the registration, so the
 * notify is acted on only between a join and the first of those. GetGrading maps a rank to a
 * rank-bonus table entry and loads the table on first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetClient;

public class MeleeBattleModel : IPersistent, IMeleeBattleModel
{
    /// <summary>
    /// Rank-bonus rows, filled lazily by GetGrading from the ref table on its first call.
    /// </summary>
    private List<RefFreePvPRankBonus> freePvPRankBonus;
    private string serverIp;
    private ushort serverPort;
    private string token;
    private byte playerId;
    private uint fightId;

    public MeleeBattleModel()
    {
        freePvPRankBonus = new List<RefFreePvPRankBonus>();
    }

    public void Init()
    {

    }

    public void Unit()
    {
        // Drops the battlefield notify handler so a notify arriving after teardown no longer
        // starts a fight session.
        LogicSession.Instance.UnregNotifyHandler(InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
    }

    public RefFreePvPRankBonus GetGrading(int _rank)
    {
        // Reloads whenever the cached list is empty. The code after this indexes the list, so the
        // table is expected to have at least one row.
        if (freePvPRankBonus.Count == 0)
        {
            freePvPRankBonus = RefFreePvPRankBonus.GetAllRefAsyncArenaRankBonus();
        }

        // Rank 0 gets the last row. The range search below is never tried for it.
        if (_rank == 0)
        {
            return freePvPRankBonus[freePvPRankBonus.Count - 1];
        }

        // A row matches when RankTop <= rank <= RankBotton. For example, with rows [1..10] and
        // [11..50], rank 15 returns the second row and rank 100 falls through to the first row.
        for (var i = 0; i < freePvPRankBonus.Count; i++)
        {
            if (_rank <= freePvPRankBonus[i].RankBotton && _rank >= freePvPRankBonus[i].RankTop)
            {
                return freePvPRankBonus[i];
            }
        }

        return freePvPRankBonus[0];
    }

    public void JoinFightQueue(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Removing any earlier registration before adding one keeps a single handler active when a
        // player joins again without leaving first.
        LogicSession.Instance.UnregNotifyHandler(InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
        // The handler passed in answers the queue request itself. The match result arrives later
        // through the registered notify.
        ProtoSender.Send_FreePvPBeginFight(_handler);
    }

    public void LeaveFightQueue(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Unregistering before the cancel request means a notify that comes after the cancel is
        // ignored.
        LogicSession.Instance.UnregNotifyHandler(InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
        ProtoSender.Send_FreePvPCancelFight(_handler);
    }

    private void OnRecv_EnterBattleFieldNotify(ProtoRecv _protoRecv)
    {
        // The handler removes itself first, so each join acts on at most one battlefield notify.
        LogicSession.Instance.UnregNotifyHandler(InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);

        // NetBattleMgr is initialised before the fields are unpacked and before EnterBattleField
        // uses them.
        Singleton<NetBattleMgr>.Instance.Init();
        var unpack = new EnterBattleFieldNotify();
        _protoRecv.UnPack(unpack);
        CatDebugger.Log(
            string.Format("OnRecv_EnterBattleFieldNotify : serverIp:{0} serverPort:{1}", unpack._fight_server_addr,
                unpack._fight_server_port));

        serverIp = unpack._fight_server_addr;
        serverPort = unpack._fight_server_port;
        token = unpack._token;
        playerId = unpack._player_id;
        fightId = unpack._fight_id;

        // The first callback clears NetBattleMgr, the second closes every open window, and
        // OnRecv_FightRes is passed on as the fight-result receiver.
        Singleton<NetBattleMgr>.Instance.EnterBattleField(
            serverIp, serverPort, fightId, token, playerId,
            () =>
            {
                CatDebugger.Log("Built Fight Session Bind Clinet OpNg");
                Singleton<NetBattleMgr>.Instance.Clear();
            }, () =>
            {
                CatDebugger.Log("Built Fight Session Success");
                Singleton<UIWindowController>.Instance.CloseAllWindow();
            }, OnRecv_FightRes);
    }

    /// <summary>
    /// Static so it can be handed to NetBattleMgr as a plain callback. Confirming the box clears
    /// the battle manager and reloads the main stage.
    /// </summary>
    public static void OnRecv_FightRes(ProtoRecv _protoRecv)
    {
        GameMessage.NetConfirmCancelBox(
            GameMessage.GetLang("FreePVPConnectionTimeout"),
            null, GameMessage.GetLang("Confirm"),
            null, () =>
            {
                Singleton<NetBattleMgr>.Instance.Clear();
                // The stage callback _cb runs before MainWin and ResourceWin are opened, so those
                // windows open on the freshly entered main stage.
                CatGame.Instance.EnterMainStage(isInit:true, finishComplete:(_cb)=> {
                    _cb();
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                });
            });
    }
}
