/*
 * Shows up to three pending boss invasion invitations as buttons, with the number visible driven
 * by biz.NotifyCount. Each button opens a confirm box whose refuse and accept actions pass that
 * button's slot index (0, 1 or 2) to BIIvitationTipBiz. The list refreshes on InviteJoinEvent,
 * which is subscribed in AddSubscribe and removed in OnPreClose, and after each successful answer.
 * A successful accept closes the main, resource and notice windows and opens the prepare window
 * with a fresh BITeammateBiz.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BossInvadeInvitationNoticeWin : UIBaseWindow
{
    private Button btnInvite01;
    private Button btnInvite02;
    private Button btnInvite03;
    private BIIvitationTipBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnInvite01 = UGUITool.GetChildControl<Button>(gameObject, "Go_InvitationNotice/Btn_InvitationNotice_1");
        btnInvite02 = UGUITool.GetChildControl<Button>(gameObject, "Go_InvitationNotice/Btn_InvitationNotice_2");
        btnInvite03 = UGUITool.GetChildControl<Button>(gameObject, "Go_InvitationNotice/Btn_InvitationNotice_3");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = (BIIvitationTipBiz)windowBiz;
        RegEvent();
        // Sets the button visibility from the current count before the window opens, so the first
        // frame already matches it.
        RefreshInvitationList();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnInvite01.onClick.AddListener(BtnInvite01_OnClick);
        btnInvite02.onClick.AddListener(BtnInvite02_OnClick);
        btnInvite03.onClick.AddListener(BtnInvite03_OnClick);
    }

    protected override void OnPreClose()
    {
        btnInvite01.onClick.RemoveAllListeners();
        btnInvite02.onClick.RemoveAllListeners();
        btnInvite03.onClick.RemoveAllListeners();
        UnRegEvent();
        base.OnPreClose();
    }

    private void RegEvent()
    {
        biz.InviteJoinEvent += new BIGlobalHandler(OnInviteJoin);
    }

    private void UnRegEvent()
    {
        // Removal works with a new delegate instance because delegates compare equal when they
        // share the same target and method.
        biz.InviteJoinEvent -= new BIGlobalHandler(OnInviteJoin);
    }

    private void BtnInvite01_OnClick()
    {
        // Button 1 stands for invitation slot 0; buttons 2 and 3 use slots 1 and 2.
        GameMessage.ConfirmCancelBox("boss来袭邀请", "拒绝", "接受",
            () =>
            {
                biz.RefuseInvitation(0, RefuseJoinCallBack);
                //拒绝
            },
            () =>
            {
                biz.AcceptInvitation(0, AcceptJoinCallBack);
                //接受
            }, string.Empty, false);
    }

    private void BtnInvite02_OnClick()
    {
        GameMessage.ConfirmCancelBox("boss来袭邀请", "拒绝", "接受",
            () =>
            {
                biz.RefuseInvitation(1, RefuseJoinCallBack);
                //拒绝
            },
            () =>
            {
                biz.AcceptInvitation(1, AcceptJoinCallBack);
                //接受
            }, string.Empty, false);
    }

    private void BtnInvite03_OnClick()
    {
        GameMessage.ConfirmCancelBox("boss来袭邀请", "拒绝", "接受",
            () =>
            {
                biz.RefuseInvitation(2, RefuseJoinCallBack);
                //拒绝
            },
            () =>
            {
                biz.AcceptInvitation(2, AcceptJoinCallBack);
                //接受
            }, string.Empty, false);
    }

    private void AcceptJoinCallBack(bool _isOk)
    {
        // A failed accept changes nothing: the list is not refreshed and the window stays open.
        if (_isOk)
        {
            // The list is refreshed before this window closes itself, on the same path that opens
            // the prepare window.
            RefreshInvitationList();
            Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("BossInvadeInvitationNoticeWin", true);
            var mateBiz = new BITeammateBiz();
            // The prepare window receives a new teammate biz and no open callback.
            Singleton<UIWindowController>.Instance.OpenWindow("BossInvadePrepareWin", mateBiz, null);
            //邀请回调
        }
    }

    private void RefuseJoinCallBack(bool _isOk)
    {
        if (_isOk)
        {
            //拒绝回调
            RefreshInvitationList();
        }
    }

    private void OnInviteJoin()
    {
        RefreshInvitationList();
    }

    private void RefreshInvitationList()
    {
        var count = biz.NotifyCount;
        // A count above 2 shows all three buttons, 2 shows the first two, 1 shows the first, and 0
        // or less hides them all. Example: with 5 pending invitations only three buttons appear.
        if (count > 2)
        {
            btnInvite03.gameObject.SetActive(true);
            btnInvite02.gameObject.SetActive(true);
            btnInvite01.gameObject.SetActive(true);
        }
        else if (count > 1)
        {
            btnInvite03.gameObject.SetActive(false);
            btnInvite02.gameObject.SetActive(true);
            btnInvite01.gameObject.SetActive(true);
        }
        else if (count > 0)
        {
            btnInvite03.gameObject.SetActive(false);
            btnInvite02.gameObject.SetActive(false);
            btnInvite01.gameObject.SetActive(true);
        }
        else
        {
            btnInvite03.gameObject.SetActive(false);
            btnInvite02.gameObject.SetActive(false);
            btnInvite01.gameObject.SetActive(false);
        }
    }
}
