/*
 * Boss invasion overview window with two buttons. Their visibility follows the biz flags
 * BossInvading and HasInvitation. The window reads these flags once on subscribe, then again
 * whenever the biz raises its invasion-end, invitation or refusal events. Creating a team goes
 * through the biz; on success every window closes and the prepare window opens with a new
 * team-leader biz. The invite button asks the biz to view notifications and then opens the
 * invitation list window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 
/// 类说明：
/// Boss入侵概况界面
/// 
/// Version： 1.0   2016/7/7 9:14
/// </summary>
public class BossInvadeOverviewWin : UIBaseWindow
{
    Button btnCreateTeam;
    Button btnInviteNotify;

    BossInvadeOverViewBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        this.btnCreateTeam = UGUITool.GetChildControl<Button>(this.gameObject, "Go_Button/Btn_BossInvade");
        this.btnInviteNotify = UGUITool.GetChildControl<Button>(this.gameObject, "Go_Button/Btn_Invite");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        this.biz = (BossInvadeOverViewBiz)this.windowBiz;
        // Buttons are set from the current flags before subscribing, so the events only have to
        // handle later changes.
        this.InitWindowInfo();
        this.RegEvent();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnCreateTeam.onClick.AddListener(this.BtnCreateTeam_OnClick);
        btnInviteNotify.onClick.AddListener(this.BtnViewInviteNotify_OnClick);
    }

    protected override void OnPreClose()
    {
        btnCreateTeam.onClick.RemoveAllListeners();
        btnInviteNotify.onClick.RemoveAllListeners();
        // Event handlers are removed before closing, and the biz's own UnRegEvent is called too,
        // so no handler touches this window once it has closed.
        this.UnRegEvent();
        biz.UnRegEvent();
        base.OnPreClose();
    }

    void RegEvent()
    {
        biz.BossInvadeEndEvent += this.OnBossInvadeEnd;
        biz.BossInvadeInviteJoinNotifyEvent += this.OnReceiveInvitation;
        biz.BossInvadeRefuseInvitationEvent += this.OnRefuseInvitation;
    }

    void UnRegEvent()
    {
        biz.BossInvadeEndEvent -= this.OnBossInvadeEnd;
        biz.BossInvadeInviteJoinNotifyEvent -= this.OnReceiveInvitation;
        biz.BossInvadeRefuseInvitationEvent -= this.OnRefuseInvitation;
    }

    void BtnCreateTeam_OnClick()
    {
        biz.CreateTeam(this.CreateTeamCallBack);
    }

    void CreateTeamCallBack(bool _isOk)
    {
        if(_isOk)
        {
            // All windows are closed first, so the prepare window opens on an empty window stack.
            UIWindowController.Instance.CloseAllWindow();

            BITeamLeaderBiz _leaderBiz = new BITeamLeaderBiz();
            UIWindowController.Instance.OpenWindow("BossInvadePrepareWin", _leaderBiz, null);
        }
    }

    void BtnViewInviteNotify_OnClick()
    {
        this.biz.ViewInviteNotify(this.ViewInviteNotifyCallBack);
    }

    void ViewInviteNotifyCallBack(bool _isOk)
    {
        // The invitation list window opens whether or not the request succeeds.
        if (_isOk)
        {
            BossChallengeInvitationListBiz _biz = new BossChallengeInvitationListBiz();
            UIWindowController.Instance.OpenWindow("BossInvadeInvitationWin", _biz, null);
        }
        else
        {
            BossChallengeInvitationListBiz _biz = new BossChallengeInvitationListBiz();
            UIWindowController.Instance.OpenWindow("BossInvadeInvitationWin", _biz, null);
        }
    }

    void InitWindowInfo()
    {
        this.btnCreateTeam.gameObject.SetActive(biz.BossInvading);
        this.btnInviteNotify.gameObject.SetActive(biz.HasInvitation);
    }

    void OnBossInvadeStart()
    {
        
    }

    void OnBossInvadeEnd()
    {
        this.btnCreateTeam.gameObject.SetActive(biz.BossInvading);
    }

    /// <summary>
    /// Receiving and refusing an invitation both re-read HasInvitation instead of toggling the
    /// button, so its visibility always matches the biz state.
    /// </summary>
    void OnReceiveInvitation()
    {
        this.btnInviteNotify.gameObject.SetActive(biz.HasInvitation);
    }

    void OnRefuseInvitation()
    {
        this.btnInviteNotify.gameObject.SetActive(biz.HasInvitation);
    }
}
