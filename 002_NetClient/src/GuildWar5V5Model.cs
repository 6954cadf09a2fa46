/// <summary>
/// Waits for the logic server's EnterBattleFieldNotify during a guild dungeon and uses it to open a
/// fight session. JoinFightQueue registers the handler, while LeaveFightQueue and Unit remove it.
/// On the notify, the handler resets NetBattleMgr and the competition model and stores the unpacked
/// server address, port, token, player id and fight id. It then passes them to
/// NetBattleMgr.EnterBattleField together with failure and success callbacks and OnRecv_FightRes as
/// a message handler.
/// </summary>
public class GuildWar5V5Model : IGuildWar5V5Model,IPersistent
{
#region 私有成员
    string serverIp;
    ushort serverPort;
    string token;
    byte playerId;
    uint fightId;
#endregion

#region IPersistent
    public void Init()
    {
    }

    public void Unit()
    {
        // Removing the handler on teardown stops later notifies from reaching this model.
        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
    }
#endregion

#region 接口实现
    public void JoinFightQueue()
    {
        // Removes any earlier registration of this handler before adding it again.
        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
        NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
    }
    public void LeaveFightQueue()
    {
        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
    }

#endregion

#region 网络消息监听
    //宗门战推送战斗信息
    void OnRecv_EnterBattleFieldNotify(NetClient.ProtoRecv _protoRecv)
    {
        //如果不是宗门战
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Guild)
            return;

        //重置战网管理
        Singleton<NetBattleMgr>.Instance.Init();
        GuildCompetitionModel _Model = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
        _Model.Clean();
        NetClient.EnterBattleFieldNotify _EnterBattleFieldNotify = new NetClient.EnterBattleFieldNotify();
        // The notify is unpacked only after the battle manager and competition data have been
        // reset.
        _protoRecv.UnPack(_EnterBattleFieldNotify);
        CatDebugger.Log(string.Format("OnRecv_EnterBattleFieldNotify : serverIp:{0} serverPort:{1}",
            _EnterBattleFieldNotify._fight_server_addr, _EnterBattleFieldNotify._fight_server_port));
        serverIp = _EnterBattleFieldNotify._fight_server_addr;
        serverPort = _EnterBattleFieldNotify._fight_server_port;
        token = _EnterBattleFieldNotify._token;
        playerId = _EnterBattleFieldNotify._player_id;
        fightId = _EnterBattleFieldNotify._fight_id;
        // The first callback runs when the fight session cannot be built and clears NetBattleMgr.
        // The second runs on success and closes every open window.
        Singleton<NetBattleMgr>.Instance.EnterBattleField(serverIp, serverPort, fightId, token, playerId, () =>
        {
            CatDebugger.Log("Built Fight Session Bind Clinet OpNg");
            //连接战斗服务器失败
            Singleton<NetBattleMgr>.Instance.Clear();
            return;
        },
        () =>
        {
            CatDebugger.Log("Built Fight Session Success");
            //进入战斗成功
            Singleton<UIWindowController>.Instance.CloseAllWindow();

        },
        OnRecv_FightRes, null);
    }

    public static void OnRecv_FightRes(NetClient.ProtoRecv _protoRecv)
    {
        // Shows a confirm box with the FreePVPConnectionTimeout text. Confirming returns to the
        // main stage, where MainWin and ResourceWin are opened after the stage callback has been
        // invoked.
        GameMessage.NetConfirmCancelBox(GameMessage.GetLang("FreePVPConnectionTimeout"), null, GameMessage.GetLang("Confirm"), null,
            () =>
            {
                SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(true, _cb =>
                {
                    _cb.Invoke();
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                });
            }, string.Empty);
    }
#endregion
}
