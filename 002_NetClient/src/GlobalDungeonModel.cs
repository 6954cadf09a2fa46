/*
 * Joins the global dungeon fight queue and passes the fight-server details the server sends back
 * to NetBattleMgr. JoinFightQueue registers the EnterBattleFieldNotify handler, clears and
 * re-inits NetBattleMgr, then sends the enter request and shows a tip on OpNg. The notify handler
 * acts only while DungeonMgr reports the global dungeon type. It stores address, port, token,
 * player id and fight id in fields and asks NetBattleMgr to open the fight session. Unit removes
 * the handler.
 */
using NetClient;
using System;

public class GlobalDungeonModel : IGlobalDungeonModel, IPersistent
{
	private string serverIp;

	private ushort serverPort;

	private string token;

	private byte playerId;

	private uint fightId;

	public void Init()
	{
	}

	public void Unit()
	{
		LogicSession.Instance.UnregNotifyHandler(InCodes.EnterBattleFieldNotify, new Action<ProtoRecv>(this.OnRecv_EnterBattleFieldNotify));
	}

	public void JoinFightQueue()
	{
		// Unregister before register so that repeated calls never stack duplicate handlers;
		// delegates built from the same instance method compare equal, so the removal matches.
		LogicSession.Instance.UnregNotifyHandler(InCodes.EnterBattleFieldNotify, new Action<ProtoRecv>(this.OnRecv_EnterBattleFieldNotify));
		LogicSession.Instance.RegNotifyHandler(InCodes.EnterBattleFieldNotify, new Action<ProtoRecv>(this.OnRecv_EnterBattleFieldNotify));
		Singleton<NetBattleMgr>.Instance.Clear();
		Singleton<NetBattleMgr>.Instance.Init();
		ProtoSender.Send_GlobalMapEnter(delegate(ProtoSend _protoSend, ProtoRecv _protoRecv)
		{
			InCodes inCode = _protoRecv.InCode;
			// Only OpNg shows the failure tip; OpOk and any other code are silent.
			if (inCode != InCodes.OpOk)
			{
				if (inCode == InCodes.OpNg)
				{
					GameMessage.TipsMessage("Enter Global Dungeon Failure !", 200f, 1f);
				}
			}
		});
	}

	private void OnRecv_EnterBattleFieldNotify(ProtoRecv _protoRecv)
	{
		// A notify that arrives while another dungeon type is active is dropped, and the stored
		// fields keep their old values.
		if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.GlobalDungeon)
		{
			return;
		}
		EnterBattleFieldNotify enterBattleFieldNotify = new EnterBattleFieldNotify();
		_protoRecv.UnPack<EnterBattleFieldNotify>(enterBattleFieldNotify);
		CatDebugger.Log(string.Format("OnRecv_EnterBattleFieldNotify : serverIp:{0} serverPort:{1}", enterBattleFieldNotify._fight_server_addr, enterBattleFieldNotify._fight_server_port));
		this.serverIp = enterBattleFieldNotify._fight_server_addr;
		this.serverPort = enterBattleFieldNotify._fight_server_port;
		this.token = enterBattleFieldNotify._token;
		this.playerId = enterBattleFieldNotify._player_id;
		this.fightId = enterBattleFieldNotify._fight_id;
		// The first delegate, logged as a bind failure, reopens the team edit window and clears
		// the battle manager. The second, logged as success, closes that window and hides the main
		// city overlays. Fight results go to OnRecv_FightRes.
		Singleton<NetBattleMgr>.Instance.EnterBattleField(this.serverIp, this.serverPort, this.fightId, this.token, this.playerId, delegate
		{
			CatDebugger.Log("Built Fight Session Bind Clinet OpNg");
			TeamEditBiz extraBiz = new TeamEditBiz(true, EDungeonType.GlobalDungeon, EDungeonTeamType.Attacker, TeamEditType.GlobalDungeon, 0);
			Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", extraBiz, null);
			Singleton<NetBattleMgr>.Instance.Clear();
		}, delegate
		{
			CatDebugger.Log("Built Fight Session Success");
			Singleton<UIWindowController>.Instance.CloseWindow("TeamEditWin", true);
			SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
			SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
		}, new Action<ProtoRecv>(GlobalDungeonModel.OnRecv_FightRes), null);
	}

	/// <summary>
	/// Empty body: fight results are received but ignored.
	/// </summary>
	public static void OnRecv_FightRes(ProtoRecv _protoRecv)
	{
	}
}
