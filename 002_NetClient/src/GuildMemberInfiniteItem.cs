/*
 * Shows one guild member as a recycled row of a GuildMemberScrollRect, with an operate button and
 * an impeach button. SetContent binds the controls on first use and rebinds both button handlers.
 * It also re-subscribes to the GuildMemberChange window message and the biz's
 * MemberInfoRefreshEvent, then fills the row. Dispose drops both subscriptions. On recycling, a
 * member-change broadcast or a refresh event, the row re-reads its member from GuildBaseInfoBiz by
 * player id. RefreshInfo decides the online state: nothing for the local player; otherwise online
 * text or time since last online, plus the impeach button for a president who has been offline
 * long enough.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class GuildMemberInfiniteItem : InfiniteItem 
{
    /// <summary>
    /// Controls are bound lazily on the first SetContent. The recycle handlers and RefreshInfo need
    /// that to have happened, and they also need biz to be set.
    /// </summary>
    private bool isBindController = false;
	private Image imgIcon = null;
	private Text txtLevel = null;
	private Text txtName = null;
	private Text txtJob = null;
	private Text txtPower = null;
	private Text txtContribution = null;
	private Text txtOnLine = null;
	private Text txtLastOnLineTime = null;
    private Button btnOperation = null;
	private Button btnImpeachment = null;
	private GuildMemberScrollRect guildMemberScrollRect
	{
		get { return scrollRect as GuildMemberScrollRect; }
	}

    private GuildMember member;
    private GuildBaseInfoBiz biz;
    //绑定相关的业务逻辑
    public void SetContent(GuildBaseInfoBiz _biz,GuildMember _member)
    {
        if (!isBindController)
        {
            BindController();
            isBindController = true;
        }
        biz = _biz;
		member = _member;

		// Clearing before adding leaves one handler per button when a reused row gets SetContent
		// again.
		btnOperation.onClick.RemoveAllListeners();
		btnImpeachment.onClick.RemoveAllListeners();
		btnOperation.onClick.AddListener(BtnOperation_OnClick);
        btnImpeachment.onClick.AddListener(BtnImpeachment_OnClick);

        // This uses the same unregister-then-register pattern as the event below, so the row is
        // meant to hold a single registration.
        WinMsg.UnregisterMsg(WinMsgType.GuildMemberChange, new BroadcastCallBack(GuildMemberChange));
        WinMsg.RegisterMsg(WinMsgType.GuildMemberChange, new BroadcastCallBack(GuildMemberChange));
        RefreshInfo(member);
        // Removing first is a no-op when the handler is absent, and otherwise it prevents the
        // handler from being subscribed twice to the same biz.
        biz.MemberInfoRefreshEvent -= OnMemberInfoChange;
        biz.MemberInfoRefreshEvent+=OnMemberInfoChange;
    }

    public void Dispose()
    {
        WinMsg.UnregisterMsg(WinMsgType.GuildMemberChange, new BroadcastCallBack(GuildMemberChange));
        if (biz != null)
        {
            biz.MemberInfoRefreshEvent -= OnMemberInfoChange;
        }
    }
    //公会成员信息更改事件
    private void GuildMemberChange(params object[] _objs)
    {
        // The first argument is the name of the member the change applies to; it is matched
        // against this row's member name.
        if(_objs.Length>=1)
        { 
             //获取操作成员名称
            string opteratePlayeName = _objs[0].ToString();
            if (opteratePlayeName.Equals(member.PlayerName))
            {
                //重新获取成员信息
                member = biz.GetGuildMember(member.PlayerId);
                //如果成员还存在则刷新控件
                if (member.PlayerId > 0)
                {
                    RefreshInfo(member);
                    //任命公会会长成功
                    if (biz != null && opteratePlayeName == Singleton<CharacterMgr>.Instance.TeamName.Value)
                    {
                        biz.ImpeachRefresh();
                    }
                }
            }
        }
    }

	public override void DoFirstToLast()
	{
		base.DoFirstToLast();
        // The scroll rect returns only a player id, and the member data is fetched through the
        // biz.
        int playerId = guildMemberScrollRect.GetNext();
        member = biz.GetGuildMember(playerId);
		if (member.PlayerId > 0)
		{
			RefreshInfo(member);
		}
	}
	
	public override void DoLastToFirst()
	{
		base.DoLastToFirst();
        int playerId = guildMemberScrollRect.GetLast();
        member = biz.GetGuildMember(playerId);
		if (member.PlayerId > 0)
		{
			RefreshInfo(member);
		}
	}
	
    //玩家操作按钮点击事件
	private void BtnOperation_OnClick()
	{
		// The biz decides which operation applies to the clicked member.
		biz.TryOperatePlayer(member.PlayerId);
	}
	
    //公会弹核
	private void BtnImpeachment_OnClick() 
    {
        // Only the confirm action sends the impeachment request; cancel does nothing.
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildImpeachment"), 
            GameMessage.GetLang("Cancel"),
            GameMessage.GetLang("Confirm"), 
            () => { }, () => {
                biz.RequestGuildAccuseLeader(RequestGuildAccuseLeaderCallBack);
            });
	}
	
    //公会退出按钮点击事件
	private void BtnExit_OnClick() 
	{
		biz.RequestExitGuild(member.PlayerId, ExitGuildCallBack);
	}

	//设置控件显示内容
	private void RefreshInfo(GuildMember _member)
	{
        RefActor refActor = RefActor.GetRefData(_member.Icon);
        RefIcon.SetSprite(imgIcon, refActor.HeadIcon);
		txtLevel.text = _member.Level.ToString();
        txtName.text = _member.PlayerName;
		txtJob.text = biz.GetGuildJobName(_member.Job);
		txtPower.text = _member.Power.ToString();
		txtContribution.text = StringUtil.StringBuild( _member.ContributionDay, "/", _member.ContributionWeek);
		// The button is hidden first and shown again only in the president case below, so a
		// recycled row never keeps it from an earlier member.
		btnImpeachment.gameObject.SetActive(false);
		// For the local player, president or not, both state texts are hidden.
		bool isSelf = biz.IsSelf(_member.PlayerId);
		//会长不显示是否在线
		if (isSelf && _member.Job == GuildJob.President)
		{
			txtOnLine.gameObject.SetActive(false);
			txtLastOnLineTime.gameObject.SetActive(false);
		}
		else if (isSelf)
		{
			txtOnLine.gameObject.SetActive(false);
			txtLastOnLineTime.gameObject.SetActive(false);
		}
		else
		{
			// A LastOnLineTime of 0 or less is shown as online; a positive value is shown as time
			// since then.
			txtOnLine.gameObject.SetActive(_member.LastOnLineTime <= 0);
			txtLastOnLineTime.gameObject.SetActive(_member.LastOnLineTime > 0);

			// totalSeconds stays 0 for an online member, so an online president shows the button
			// only when the limit is 0 or less.
			double totalSeconds = 0;
			if(_member.LastOnLineTime > 0)
			{
				//离线时间转化
				DateTime dt = TimeUtil.GetDataTime(_member.LastOnLineTime);
                // This is the seconds between the client clock and the last-online time, converted
                // to display text.
                totalSeconds = TimeUtil.GetDeltaTimeInSeconds(TimeUtil.GetCurrentTimeByClient(), dt);
				string timeResult = TimeUtil.ConvertOffLineTimeString((int)totalSeconds);
				txtLastOnLineTime.text = timeResult;
			}

			if(_member.Job == GuildJob.President)
			{
				int limitTime = RefGeneral.GetIntValue("guildLeaderOfflineTime",0);
				// Example: with a limit of 1000, a president offline for 1200 seconds shows the
				// button, and one offline for 900 seconds does not.
				btnImpeachment.gameObject.SetActive((int)totalSeconds >= limitTime);
			}
		}
	}

    //公会成员信息更改回调函数
    private void OnMemberInfoChange(int _playerId)
    {
        // The event fires for any member's change, so every row except the matching one ignores
        // it.
        if (_playerId != member.PlayerId)
        { 
            return;
        }
        member = biz.GetGuildMember(_playerId);
        RefreshInfo(member);
    }
    //绑定控件
    private void BindController()
    {
        imgIcon = gameObject.GetChildControl<Image>("Go_Group/Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");
        txtLevel = gameObject.GetChildControl<Text>("Go_Group/Go_TeamIcon/Img_TeamLevelFrame/Txt_TeamLevel");
        txtName = gameObject.GetChildControl<Text>("Go_Group/Txt_Name");
        txtJob = gameObject.GetChildControl<Text>("Go_Group/Txt_Job");
        txtPower = gameObject.GetChildControl<Text>("Go_Group/Txt_Power");
        txtContribution = gameObject.GetChildControl<Text>("Go_Group/Txt_Contribution");
        txtOnLine = gameObject.GetChildControl<Text>("Go_Group/Go_State/Txt_Online");
        txtLastOnLineTime = gameObject.GetChildControl<Text>("Go_Group/Go_State/Txt_Offline");
        btnImpeachment = gameObject.GetChildControl<Button>("Go_Group/Go_State/Btn_Impeachment");
        btnOperation = gameObject.GetChildControl<Button>("Go_Group/Go_TeamIcon/Btn_Operation");
    }

    //退出公会回调函数
    private void ExitGuildCallBack(bool _ok)
    {
        // A successful exit sends the game back to the main stage.
        if (_ok)
        {
          //返回开始界面
          SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false, null);
        }
        else 
        {
            GameMessage.TipsMessage("退出公会失败", 200f, 1f);
        }
    }

    /// <summary>
    ///公会弹劾会长回调函数
    /// </summary>
    /// <param name="_ok">bool</param>
    private void RequestGuildAccuseLeaderCallBack(bool _ok)
    {
    }
}
