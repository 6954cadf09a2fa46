/*
 * A list window of pending boss challenge invitations, drawn by a BIInvitationScrollRect from
 * BossChallengeInvitationListBiz. Accept checks the bag limit and then asks the biz to accept. On
 * success it opens the challenge room and closes every other window. On failure it redraws the
 * remaining invitations or closes itself when none are left. The biz's removal event, subscribed
 * in OnAfterOpen and removed in OnPreClose, refreshes or closes the window in the same way.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BossInvadeInvitationWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnAccept;
    private Button btnRefuse;
    private BIInvitationScrollRect scrollRect;
    private BossChallengeInvitationListBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnAccept = UGUITool.GetChildControl<Button>(gameObject, "Go_InviteWindow/Btn_Accept");
        btnRefuse = UGUITool.GetChildControl<Button>(gameObject, "Go_InviteWindow/Btn_Refuse");
        scrollRect = UGUITool.GetChildControl<BIInvitationScrollRect>(gameObject, "Go_InviteWindow/Go_InviteList/Go_ScrollRect");

        // The content is hidden here and again on close, so rows from an earlier opening are not
        // shown before RefreshContent runs.
        scrollRect.HideContent();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = (BossChallengeInvitationListBiz)windowBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnAccept.onClick.AddListener(BtnAccept_OnClick);
        btnRefuse.onClick.AddListener(BtnRefuse_OnClick);
        biz.removeInvationEvent += OnRemoveInvitation;
    }

    protected override void OnPreClose()
    {
        btnAccept.onClick.RemoveAllListeners();
        btnRefuse.onClick.RemoveAllListeners();
        biz.removeInvationEvent -= OnRemoveInvitation;
        scrollRect.HideContent();

        base.OnPreClose();
    }

    private void BtnAccept_OnClick()
    {
        // A full bag blocks the accept before any request is sent.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())    // 背包，小队上限判断
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }
        biz.AcceptInvitation(AcceptCallBack);
    }

    private void BtnRefuse_OnClick()
    {
        biz.RefuseInvitation();
    }

    private void AcceptCallBack(bool _ok)
    {
        if (_ok)
        {
            var roomBiz = new BossChallengeRoomBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeRoomWin", roomBiz, (UIBaseWindow _win) =>
            {
                // Runs once the room window has opened, so closing all other windows cannot close
                // the room window itself.
                Singleton<UIWindowController>.Instance.CloseAllOtherWindow("BossChallengeRoomWin");
            });
        }
        else
        {
            if (biz.InvitationList.Count > 0)
            {
                scrollRect.RefreshContent(biz, biz.InvitationList);
            }
            else
            {
                // For this class, which has no namespace and is not nested, FullName equals the
                // Name used by the other close calls.
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);
            }
        }
    }

    private void RefuseCallBack(bool _ok)
    {
        if (_ok)
        {
            if (biz.InvitationList.Count > 0)
            {
                //请求成功刷新
                scrollRect.RefreshContent(biz, biz.InvitationList);
            }
            else
            {
                //请求成功，没有数据
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);
            }
        }
    }

    private void InitWindowInfo()
    {
        scrollRect.RefreshContent(biz, biz.InvitationList);
    }

    private void OnRemoveInvitation(int _playerId)
    {
        // A null or empty list closes the window; otherwise the remaining invitations are redrawn.
        if (biz.InvitationList == null || biz.InvitationList.Count == 0)
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
        else
            scrollRect.RefreshContent(biz, biz.InvitationList);
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
            return true;
        }
        return false;
    }
}
