/*
 * Tracks one chest slot's countdown and state as reactive values the UI can observe. The
 * constructor picks the starting state from server data: not counting gives Closs with the full
 * configured time, counting with 0 left gives Opened, and anything else gives InTheOpen and
 * registers Update with GameTimer. Update takes one second off cdTime per elapsed wall-clock
 * second and, at zero, switches to Opened and unregisters itself. Successful open replies show
 * rewards through DealwithChestReward and then call Clear, which removes the chest from the map
 * interface, stops the timer and broadcasts state messages.
 */
using UnityEngine;
using UniRx;
using System.Collections.Generic;
using NetClient;
using System;

public class UGCChestControl
{
	//宝箱资料
	public RefcdBox ChestData;
	//索引
	public int index;
	//倒数时间
	public ReactiveProperty<int> cdTime;
	//宝箱的状态
	public ReactiveProperty<UGCChestState> state;
	//当前的宝箱地图的接口
	private IUGCMapInterface ugcMapInterface;
	//总时间
	float time;
	//上一次管理器时间
	DateTime oldDateTime;

	/*Start Card Receive*/
	private UGCCardReceiveBiz cardReceiveBiz;
	/*End Card Receive*/

	public UGCChestControl ( NetClient.UGCTBSet _chest )
	{
		// The reference data is found by the chest id; index is the slot number.
		ChestData = RefcdBox.GetRefData ( _chest._id );
		index     = _chest._slot;

		if ( _chest._cd_ing ) {
			// cdTime counts whole seconds, since Update takes exactly one off per elapsed second.
			cdTime = new ReactiveProperty<int> ( (int)_chest._cd_tm );

			if ( cdTime.Value == 0 ) {
				state = new ReactiveProperty<UGCChestState> ( UGCChestState.Opened );
			} else {
				state = new ReactiveProperty<UGCChestState> ( UGCChestState.InTheOpen );
				// The wall-clock baseline is set before Update is registered, so the first tick
				// measures from construction.
				oldDateTime  = System.DateTime.Now;
				GameTimer.Instance.UpdateCallBack.Add ( Update );
			}
		} else {
			state  = new ReactiveProperty<UGCChestState> ( UGCChestState.Closs );
			// A closed chest shows its full configured duration until the countdown starts.
			cdTime = new ReactiveProperty<int> ( ChestData.cdTime );
		}
	}

	/// <summary>
	/// 清除资料
	/// </summary>
	public void Clear()
	{
		// A null ChestData also makes Update's guard fail, so a tick that still arrives does
		// nothing.
		ChestData = null;
		// Nothing else assigns ugcMapInterface, so the map is looked up here and drops this chest.
		ugcMapInterface = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
		if ( ugcMapInterface != null ) ugcMapInterface.RemoveUGCChest( this );
		// Update is only registered while InTheOpen, because it removes itself on reaching Opened,
		// so it only needs removing in that state.
		if ( state.Value == UGCChestState.InTheOpen )
		{
			GameTimer.Instance.UpdateCallBack.Del( Update );
		}
		MsgSender.SendMsg( SendType.UGCChestStateChange );
		MsgSender.SendMsg( SendType.UGCChestOpened );

	}

	/// <summary>
	/// 发送开始倒数
	/// </summary>
	public void Send_StartChestCountdown()
	{
	}
	
	/// <summary>
	/// 发送要求获得宝箱资料
	/// </summary>
	public void Send_GetReward()
	{
	}

	/// <summary>
	/// 发送要求减少倒数时间
	/// </summary>
	public void Send_ReduceCDTime()
	{
	}

	/// <summary>
	/// 发送要求瞬间开启该宝箱
	/// </summary>
	public void Send_FastOpen()
	{
		// Cost is the number of started 600-second blocks times the UgcChestCostFix value: 1250 s
		// gives ceil(2.08) = 3 blocks, 600 s gives 1 and 601 s gives 2; too few diamonds shows a
		// tip, and nothing else happens here.
		if ( Singleton<CurrencyMgr>.Instance.DiamondCount.Value < Mathf.CeilToInt ( cdTime.Value / 600f ) * RefGeneral.GetIntValue ( "UgcChestCostFix", 0 ) ) {
			GameMessage.TipsMessage ( GameMessage.GetLang ( "DiamondNotEnoughTip" ), 200f, 1f );
		}  
	}

	/// <summary>
	/// 接收 - 瞬间开启出的讯息
	/// </summary>
	/// <param name="protoSend">Proto send.</param>
	/// <param name="protoRecv">Proto receive.</param>
	private void OnRecv_FastOpen ( ProtoSend protoSend, ProtoRecv protoRecv )
	{
		switch ( protoRecv.InCode )
		{
		case InCodes.GuildTBTurnOnRNOk:
		{
			GuildTBTurnOnRNOk ok = new GuildTBTurnOnRNOk ();
			protoRecv.UnPack<GuildTBTurnOnRNOk> ( ok );
            DealwithChestReward ( ok._item_reward, ok._ugc_card );
			// Zeroing cdTime before Clear pushes the finished countdown to any observer.
			cdTime.Value = 0;
			Singleton<UIWindowController>.Instance.CloseWindow ( "UGCChestWin", true );
			Clear();
		}
		break;
			
		case InCodes.OpNg:
				CatDebugger.Log ( "消耗钻石快速开启宝箱 OpNg" );
			break;
		}		 
	}

	/// <summary>
	/// 收到减少倒数时间的消息
	/// </summary>
	/// <param name="protoSend">Proto send.</param>
	/// <param name="protoRecv">Proto receive.</param>
	private void OnRecv_ReduceCDTime ( ProtoSend protoSend, ProtoRecv protoRecv )
	{
		switch ( protoRecv.InCode )
		{
		case InCodes.GuildUgcBoxCDChangeNotify:
			GuildUgcBoxCDChangeNotify notify = new GuildUgcBoxCDChangeNotify ();
			protoRecv.UnPack<GuildUgcBoxCDChangeNotify> ( notify );

			GetHelpReward();
			break;

		case InCodes.OpNg:
				CatDebugger.Log ( "加速好友宝箱 OpNg" );
			break;
		}
	}

	private void DealwithChestReward( GainItemBatch _item_reward, List<NetClient.UGCCard> _ugc_card)
	{
		// The award window gets heroes, equipment and items from the reward batch.
		AwardReceiveBiz awardReceiveBiz = new AwardReceiveBiz ( _item_reward._hero_set, _item_reward._equip_set, _item_reward._item_set );
		/* Start Card Receive */
		cardReceiveBiz = new UGCCardReceiveBiz ( _ugc_card.FindAll ( c => c._type == 1 ).ConvertAll ( c => (int)c._id ), null );
		// The card window opens only after the award window closes, using the cardReceiveBiz kept
		// in the field; only cards with _type 1 are passed, their ids cast to int.
		awardReceiveBiz.AfterCloseWindownEvent += OpenCardAwardWindown;
		/* End Card Receive */
		Singleton<UIWindowController>.Instance.OpenWindow ( "AwardReceiveWin", awardReceiveBiz );
		// Heroes and equipment are added to ItemManager here; the item set only goes to the award
		// window.
		Singleton<ItemManager>.Instance.AddHeroList( _item_reward._hero_set );
		Singleton<ItemManager>.Instance.AddEquipList( _item_reward._equip_set );
	}

	/// <summary>
	/// 收到宝箱的讯息
	/// </summary>
	/// <param name="protoSend">Proto send.</param>
	/// <param name="protoRecv">Proto receive.</param>
	private void OnRecv_GuildTurnOnTB ( ProtoSend protoSend, ProtoRecv protoRecv )
	{
		switch ( protoRecv.InCode )
		{
		case InCodes.GuildTurnOnTBOk:
			GuildTurnOnTBOk ok = new GuildTurnOnTBOk ();
			protoRecv.UnPack<GuildTurnOnTBOk> ( ok );

            DealwithChestReward ( ok._item_reward, ok._ugc_card );
			Singleton<UIWindowController>.Instance.CloseWindow ( "UGCChestWin", true );
			Clear();
			break;

		case InCodes.OpNg:
				CatDebugger.Log ( "获取宝箱奖励 OpNg" );
			break;
		}
	}

	/// <summary>
	/// 接收 - 宝箱开始倒数时间
	/// </summary>
	/// <param name="protoSend">Proto send.</param>
	/// <param name="protoRecv">Proto receive.</param>
	private void OnRecv_GuildSetTBCountdown ( ProtoSend protoSend, ProtoRecv protoRecv )
	{
		switch ( protoRecv.InCode )
		{
		// The countdown restarts from ChestData.cdTime; no time is read from the reply.
		case InCodes.MsgRemainTm:
			StartChestCountdown();
			Singleton<UIWindowController>.Instance.CloseWindow ( "UGCChestWin", true );
			break;

		case InCodes.OpNg:
				CatDebugger.Log ( "开始宝箱冷却 OpNg" );
			break;
		}
	}

	/// <summary>
	/// 开始宝箱倒数时间
	/// </summary>
	private void StartChestCountdown()
	{
		// Starting only from Closs stops a repeated reply from resetting the timer or registering
		// Update twice.
		if ( state.Value != UGCChestState.Closs ) return;
		cdTime.Value = ChestData.cdTime;
		state.Value  = UGCChestState.InTheOpen;
		MsgSender.SendMsg( SendType.UGCChestStateChange );
		oldDateTime = System.DateTime.Now;
		GameTimer.Instance.UpdateCallBack.Add ( Update );
	}

	/// <summary>
	/// Gets the help reward.
	/// </summary>
	public void GetHelpReward()
	{
	}

	/// <summary>
	/// 计算倒数时间
	/// </summary>
	private void Update ( float _delta )
	{
		if ( ChestData != null && state.Value == UGCChestState.InTheOpen )
		{
			// Real time elapsed between calls is added up, not _delta: ticks 0.4 s apart reach 1.2
			// on the third call, take one second off and carry 0.2.
			time += (float)TimeUtil.GetDeltaTimeInSeconds ( DateTime.Now, oldDateTime );
			oldDateTime = DateTime.Now;
			// At most one second comes off per call, so after a 3 s gap the remaining 2 s are
			// consumed over the next calls.
			if ( time < 1 ) return;
			time--;
			cdTime.Value = Mathf.Max (0, cdTime.Value-1);
			if ( cdTime.Value <= 0 )
			{
				// Hitting zero switches to Opened, notifies listeners and unregisters Update.
				state.Value = UGCChestState.Opened;
				MsgSender.SendMsg( SendType.UGCChestStateChange );
				GameTimer.Instance.UpdateCallBack.Del ( Update );
			}
		}
	}

	/*Start Card Receive*/
	// 開啟卡片獲得視窗
	private void OpenCardAwardWindown()
	{
		// Uses the card biz built in DealwithChestReward, which runs before the award window can
		// close.
		Singleton<UIWindowController>.Instance.OpenWindow( "UGCCardReceiveWin", cardReceiveBiz );
	}
	/*End Card Receive*/
}
