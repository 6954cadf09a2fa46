/*
 * Runs a window for inviting players to a boss challenge. It switches between friend and guild
 * invitee lists fetched through the biz object, and sends a world-wide invite that has a cooldown.
 * Each tab button asks the server for a list, and only a successful callback changes inviteType,
 * redraws the list and moves the checkmark. A successful world invite sets worldInviteAllowTime
 * ten seconds ahead. LateUpdate then updates the countdown label about once a second and
 * re-enables the button when that time passes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossChallengeInviteWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnInviteFriend;
    private Button btnInviteGuild;
    private Button btnInviteWorld;
    private Button btnClose;
    private Image imgFriendMask;
    private Image imgGuildMask;
    private GameObject goNoPlayer;
    private BossInvadeInviteScrollView scrollRect;
    private Image imgRefresh;
    private Text txtRefreshCoolDown;

    private InviteType inviteType;
    private BossChallengeInviteBiz biz;

    /// <summary>
    /// Seconds of cooldown after a successful world invite; GloalInviteeCallBack converts it to
    /// ticks.
    /// </summary>
    private readonly int refreshInterval = 10; //s
    /// <summary>
    /// Seconds left until LateUpdate next rewrites the countdown label.
    /// </summary>
    private float timer = 1; //s
    /// <summary>
    /// Tracks whether the world invite button is shown as enabled, so LateUpdate re-enables it only
    /// once.
    /// </summary>
    private bool refreshable = true;

    /// <summary>
    /// Starts one tick in the past so the world invite is available as soon as the window first
    /// opens.
    /// </summary>
    private DateTime worldInviteAllowTime = DateTime.Now - new TimeSpan(1);

    private enum InviteType
    {
        Friend,
        Guild,
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnInviteFriend = this.GetChildControl<Button>("Go_InviteWindow/Go_Buttons/Btn_Friend");
        btnInviteGuild = this.GetChildControl<Button>("Go_InviteWindow/Go_Buttons/Btn_Guild");
        imgFriendMask = this.GetChildControl<Image>("Go_InviteWindow/Go_Buttons/Btn_Friend/Background/Checkmark");
        imgGuildMask = this.GetChildControl<Image>("Go_InviteWindow/Go_Buttons/Btn_Guild/Background/Checkmark");

        btnInviteWorld = this.GetChildControl<Button>("Go_InviteWindow/Btn_OpenInvite");
        imgRefresh = this.GetChildControl<Image>("Go_InviteWindow/Btn_OpenInvite/Img_Btn");
        txtRefreshCoolDown = this.GetChildControl<Text>("Go_InviteWindow/Btn_OpenInvite/Go_Layout/Txt_CoolDown");

        btnClose = this.GetChildControl<Button>("Go_InviteWindow/Btn_Close");

        scrollRect = this.GetChildControl<BossInvadeInviteScrollView>("Go_InviteWindow/Go_InviteList/Go_ScrollRect");
        goNoPlayer = transform.Find("Go_InviteWindow/Txt_NoPlayer").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // These listeners are removed in OnPreClose, so reopening the window does not stack
        // duplicate handlers.
        btnInviteWorld.onClick.AddListener(BtnGlobalInvite_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnInviteFriend.onClick.AddListener(InviteFriends);
        btnInviteGuild.onClick.AddListener(InviteGuildmembers);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnInviteWorld.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        btnInviteFriend.onClick.RemoveAllListeners();
        btnInviteGuild.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as BossChallengeInviteBiz;

        // Opens on the friend tab and draws the list biz already holds, without a new request.
        inviteType = InviteType.Friend;
        RefreshInviteeList();
        RefreshButtonState();
        SetRefreshButtonState(worldInviteAllowTime < DateTime.Now);
    }

    private void BtnGlobalInvite_OnClick()
    {
        // While the cooldown runs, only a tip is shown and no request is sent.
        if (worldInviteAllowTime > DateTime.Now)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200, 1);
            return;
        }

        biz.RequestWorldInviteJoin(GloalInviteeCallBack);
    }

    private void InviteFriends()
    {
        // The first flag asks for friends and the second for guild members; the tab changes only
        // in the success callback, so a failed query leaves the current list shown.
        biz.RequestQueryInviteeList(true, false, QueryFriendInviteesCallBack);
    }

    private void InviteGuildmembers()
    {
        biz.RequestQueryInviteeList(false, true, QueryGuildInviteesCallBack);
    }

    private void QueryFriendInviteesCallBack(bool _ok)
    {
        if (_ok)
        {
            inviteType = InviteType.Friend;
            RefreshInviteeList();
            RefreshButtonState();
        }
    }

    private void QueryGuildInviteesCallBack(bool _ok)
    {
        if (_ok)
        {
            inviteType = InviteType.Guild;
            RefreshInviteeList();
            RefreshButtonState();
        }
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    private void GloalInviteeCallBack(bool _ok)
    {
        if (_ok)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInviteSucceedTip"), 200, 1);
            // For example, 10 * TimeSpan.TicksPerSecond (10,000,000) gives 100,000,000 ticks,
            // which is 10 seconds.
            worldInviteAllowTime = DateTime.Now + new TimeSpan(refreshInterval * TimeSpan.TicksPerSecond);
            SetRefreshButtonState(false);
        }
    }

    private void LateUpdate()
    {
        if (worldInviteAllowTime > DateTime.Now)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                timer = 1;
                // Rounds up, so 9.2 seconds left shows "(10)" and the label never shows zero while
                // the cooldown is still running.
                int cooldown = Mathf.CeilToInt((float)(worldInviteAllowTime - DateTime.Now).TotalSeconds);
                txtRefreshCoolDown.text = "(" + cooldown + ")";
            }
        }
        else
    {
            // Without this check, the sprite would be reset on every frame after the cooldown
            // ends.
            if (!refreshable)
            {
                SetRefreshButtonState(true);
            }
        }
    }

    private void RefreshInviteeList()
    {
        List<BossChallengeInvitee> list;
        // A missing list and an empty list both show the no-player text and hide the scroll view.
        if (biz.TryGetInviteeList(out list))
            {
                if (list.Count == 0)
            {
                goNoPlayer.SetActive(true);
                scrollRect.gameObject.SetActive(false);
            }
            else
            {
                goNoPlayer.SetActive(false);
                scrollRect.gameObject.SetActive(true);
                scrollRect.RefreshContent(list, biz);
            }
            }
            else
            {
                goNoPlayer.SetActive(true);
            scrollRect.gameObject.SetActive(false);
        }
    }

    private void RefreshButtonState()
    {
        imgFriendMask.gameObject.SetActive(inviteType == InviteType.Friend);
        imgGuildMask.gameObject.SetActive(inviteType == InviteType.Guild);
    }

    private void SetRefreshButtonState(bool _able)
    {
        refreshable = _able;
        RefIcon.SetSprite(imgRefresh, refreshable ? "Btn_02_blue_H" : "Btn_02_Gray_H");
        txtRefreshCoolDown.gameObject.SetActive(!refreshable);

        // Zeroing the timer makes it negative on the next LateUpdate, so the countdown text is
        // filled in at once rather than a second later.
        timer = 0;
        if (refreshable)
        {
            // Pulling the allow time to now keeps it in step with the enabled state.
            worldInviteAllowTime = DateTime.Now;
        }
    }

    public bool OnEscapeClick()
    {
        // Escape closes the window only when it is fully opened; returning false leaves the key to
        // other handlers.
        if (windowState==WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
}
