/*
 * Window that lists invitable players and offers a global invite with a cooldown. AddSubscribe
 * takes the window's biz, fills the scroll view or shows the no-player text, and grays the invite
 * button if the allowed time is still ahead. A successful global invite grays the button again,
 * and Update lifts the gray once the clock passes the allowed time. isGlobalInviteGray keeps
 * Update from calling EndGray every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// boss讨伐邀请玩家窗口
/// </summary>
public class BossInvadeInviteWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnInvite;
    private Button btnClose;
    private GameObject goNoPlayer;
    private BossInvadeInviteScrollView scrollRect;
    private BossInvadeInviteBiz biz;

    private ImageEffect inviteImageEffect;
    private bool isGlobalInviteGray;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnInvite = UGUITool.GetChildControl<Button>(gameObject, "Go_InviteWindow/Btn_OpenInvite");
        inviteImageEffect = UGUITool.GetChildControl<ImageEffect>(gameObject, "Go_InviteWindow/Btn_OpenInvite/Img_Btn");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_InviteWindow/Btn_Close");
        scrollRect = UGUITool.GetChildControl<BossInvadeInviteScrollView>(gameObject, "Go_InviteWindow/Go_InviteList/Go_ScrollRect");
        goNoPlayer = transform.Find("Go_InviteWindow/Txt_NoPlayer").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on open and all removed in OnPreClose, so reopening the window does
        // not stack duplicate handlers.
        btnInvite.onClick.AddListener(BtnGlobalInvite_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnInvite.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The window must be opened with a BossInvadeInviteBiz. With any other type the as-cast
        // yields null and the calls below throw a NullReferenceException.
        this.biz = windowBiz as BossInvadeInviteBiz;
        List<BIInviteeData> inviteeList;
        if (biz.TryGetInviteeList(out inviteeList))
        {
            if (inviteeList.Count == 0)
            {
                goNoPlayer.SetActive(true);
                scrollRect.gameObject.SetActive(false);
            }
            else
            {
                goNoPlayer.SetActive(false);
                scrollRect.gameObject.SetActive(true);
                // Maps each server entry into the scroll view's own invitee type and passes the
                // biz along with the list.
                scrollRect.RefreshContent(inviteeList.ConvertAll(x => new BossChallengeInvitee { playerId = x.PlayerId, level = x.Level, name = x.PlayerName, icon = x.HeadIconId, power = x.Power }), biz);
            }
        }
        else
        {
            goNoPlayer.SetActive(true);
            scrollRect.gameObject.SetActive(false);
        }
        if (biz.globalInviteeAllowTime > DateTime.Now)
        {
            if (inviteImageEffect != null)
            {
                inviteImageEffect.BeginGray();
            }
            isGlobalInviteGray = true;
        }
    }

    private void BtnGlobalInvite_OnClick()
    {
        // A click during the cooldown only shows a wait tip and sends no request.
        if (biz.globalInviteeAllowTime > DateTime.Now)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
        }
        else
        {
            biz.RequestGlobalInviteJoin((_ok => GloalInviteeCallBack(_ok)));
        }
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    /// <summary>
    /// A failed global invite changes nothing here. On success the button grays at once, and Update
    /// ends the gray only after globalInviteeAllowTime has passed, so the visible cooldown follows
    /// whatever time the model reports.
    /// </summary>
    private void GloalInviteeCallBack(bool _ok)
    {
        if (_ok)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInviteSucceedTip"), 200f, 1f);
            if (inviteImageEffect != null)
            {
                inviteImageEffect.BeginGray();
            }
            isGlobalInviteGray = true;
        }
    }

    protected override void Update()
    {
        base.Update();
        if (DateTime.Now > biz.globalInviteeAllowTime && isGlobalInviteGray)
        {
            if (inviteImageEffect != null)
            {
                inviteImageEffect.EndGray();
            }
            isGlobalInviteGray = false;
        }
    }

    /// <summary>
    /// Returns true only while the window is open, after closing it; otherwise returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
}
