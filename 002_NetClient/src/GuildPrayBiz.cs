using System;
using UnityEngine;

/// <summary>
/// 公会祈福业务
/// </summary>
public class GuildPrayBiz : CatBizBase {    
    //公会数据
    public GuildModel guildModel;

	/// <summary>
	/// 正在祈福的祝福选择
	/// </summary>
	public int CurShowShowIndex = 1;

    //关闭回调
    System.Action mActionClose;
    //公会祈福成功事件
    public event GuildPray GuildBlessSucceed;
	//显示奖励
	public event GuildPray ShowGuildPrayReward;
	//隐藏奖励
	public event GuildPray HideGuildPrayReward;
	//祈福宝箱成功事件
	public event GuildPray GuildBlessAwardSucceed;

	/// <summary>
	/// Holds only the latest caller's callback, so a second pray request before the reply replaces
	/// the first caller's callback.
	/// </summary>
	System.Action<bool> guildToBlessCallBack;
	System.Action<bool> guildBlessAwardCallBack;

	public delegate void GuildPray();

	public GuildPrayBiz(System.Action closeCallback = null)
    {
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        // Removing before adding keeps the same close callback from being registered twice.
        mActionClose -= closeCallback;
        mActionClose += closeCallback;
    }   

	public GuildLocalBless GuildBless {
		get { return guildModel.GuildBless; }
	}

	public int GuildLevel {
		get { return guildModel.GetGuildBaseData().Level; }
	}


	/// <summary>
	/// 关闭的回调
	/// </summary>
	public void CloseCallback()
	{
		if (mActionClose != null)
		{
			mActionClose();
			// Cleared after the call so closing runs the callback at most once.
			mActionClose = null;
		}
	}

	/// <summary>
	/// 当前正在祈福的类型
	/// </summary>
	/// <param name="_index">Index.</param>
	public void SetCurShowIndex(int _index)
	{
		// Read by reward listeners when ShowGuildPrayReward fires, so it must be set before that
		// event is raised.
		CurShowShowIndex = _index;
	}

	
	/// <summary>
	/// 显示祈福奖励
	/// </summary>
    public void ShowGuildPrayRewardEvent()
    {
        // Events are raised only when at least one listener is attached; with none, these calls do
        // nothing.
        if (ShowGuildPrayReward != null)
            ShowGuildPrayReward();
    }

	/// <summary>
	/// 隐藏祈福奖励
	/// </summary>
	 public void HideGuildPrayRewardEvent()
    {
        if (HideGuildPrayReward != null)
            HideGuildPrayReward();
    }

	/// <summary>
	/// 领取祈福奖励
	/// </summary>
	/// <param name="_callBack">Callback.</param>
	public void GuildBlessAward(System.Action<bool> _callBack)
	{
		guildBlessAwardCallBack = _callBack;
		guildModel.QueryGuildBlessAward(QueryGuildBlessAwardCallBack);
	}

	/// <summary>
	/// 领取祈福奖励回调
	/// </summary>
	/// <param name="_isOk">If set to <c>true</c> is ok.</param>
	void QueryGuildBlessAwardCallBack(bool _isOk)
	{
		if (guildBlessAwardCallBack != null)
		{
			guildBlessAwardCallBack(_isOk);
			// Cleared after firing so a repeated reply does not call the caller twice.
			guildBlessAwardCallBack = null;
		}
	}

	/// <summary>
	/// 进行祈福操作
	/// </summary>
	/// <param name="_blessType">Bless type.</param>
	/// <param name="_callBack">Callback.</param>
	public void GuildToBless(int _blessType,System.Action<bool> _callBack)
	{
		guildToBlessCallBack = _callBack;
		guildModel.GuildToBless(_blessType,GuildToBlessCallBack);
	}
	
	/// <summary>
	/// 公会祈福回调
	/// </summary>
	/// <param name="_isOk">If set to <c>true</c> is ok.</param>
	void GuildToBlessCallBack(bool _isOk)
	{
		if (guildToBlessCallBack != null)
		{
			guildToBlessCallBack(_isOk);
			// Cleared after firing so each pray request reports to its caller once.
			guildToBlessCallBack = null;
		}
	}

	/// <summary>
	/// 获得祈福物品合批
	/// </summary>
	/// <returns>The bless item batch.</returns>
	public NetClient.GainItemBatch GetBlessItemBatch()
	{
		// Returns the model's batch as it is now, so read it after the pray callback reports
		// success.
		return guildModel.GuildBlessItemBatch;
	}

	/// <summary>
	/// 获得祈福宝箱奖励
	/// </summary>
	public NetClient.GainItemBatch GetGuildBlessAward()
	{
		return guildModel.GuildBlessAwardItemBatch;
	}

	/// <summary>
	/// 祈福成功事件
	/// </summary>
	public void GuildBlessSucceedEvent()
	{
		if (GuildBlessSucceed != null)
			GuildBlessSucceed();
	}

	/// <summary>
	/// 祈福宝箱领取成功事件
	/// </summary>
	public void GuildBlessAwardEvent()
	{
		if (GuildBlessAwardSucceed != null)
			GuildBlessAwardSucceed();
	}
}
