/*
 * Shows a confirm dialog for an invitation to a boss fight. AddSubscribe fills the message with
 * the inviter's name, the localized boss name and the boss level taken from the biz. Confirm asks
 * the biz to accept and waits for its callback. On success, the callback opens the challenge room
 * window and closes this dialog either way. Cancel and Escape just close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossInviteConfirmCancelWin : UIBaseWindow, IEscapeClickHandler
{
    private Text txtTip;

    private Button btnCancel;
    private Button btnConfirm;

    private BossInviteConfirmCancelBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        txtTip = gameObject.GetChildControl<Text>("Go_MessageBox/Txt_Content");
        btnCancel = gameObject.GetChildControl<Button>("Go_MessageBox/Go_ButtonGrid/Btn_Cancel");
        btnConfirm = gameObject.GetChildControl<Button>("Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as BossInviteConfirmCancelBiz;

        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnCancel.onClick.AddListener(BtnCancel_OnClick);
        btnConfirm.onClick.AddListener(BtnConfirm_OnClick);
    }

    protected override void OnPreClose()
    {
        btnCancel.onClick.RemoveAllListeners();
        btnConfirm.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    void BtnCancel_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    void BtnConfirm_OnClick()
    {
        // The dialog stays open until the biz reports the result through the callback.
        biz.RequestAcceptInvite(OnAcceptJoinCallBack);
    }

    void OnAcceptJoinCallBack(bool _ok)
    {
        if (_ok)
        {
            var bossChallengeRoomBiz = new BossChallengeRoomBiz();
            Singleton<UIWindowController>.Instance.OpenWindow(
                "BossChallengeRoomWin",
                bossChallengeRoomBiz,
                (UIBaseWindow _win) => 
                {
                    // Runs once the room window is open and closes every other window, leaving
                    // only the room.
                    Singleton<UIWindowController>.Instance.CloseAllOtherWindow("BossChallengeRoomWin");
                }
            );
        }
        // The dialog closes whether or not the accept succeeded.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    private void InitWindowInfo()
    {
        // The boss id and level select the raid row, whose actorId leads to the actor data that
        // supplies the Name key.
        var refData = RefbossRaid.GetRefData(biz.bossId, biz.bossLevel);
        var bossBasicData = RefActor.GetRefData(refData.actorId);

        txtTip.text = GameMessage.GetLang("bossInviteTip", biz.playerName, GameMessage.GetLang(bossBasicData.Name), biz.bossLevel);
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            return true;
        }
        return false;
    }
}
