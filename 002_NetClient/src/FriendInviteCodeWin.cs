/*
 * Shows one invite-code dialog in one of two modes chosen by the shared FriendInviteeListBiz. When
 * biz.isInvite is true, it displays the player's own code from biz.inviteCode and the confirm
 * button passes that code to the platform layer. Otherwise the player types another player's code
 * and confirm submits it through the biz. The biz is taken from windowBiz in AddSubscribe and must
 * be set before InitInfo reads it on open. Button listeners are added on open and removed before
 * close, and Escape acts like the close button.
 */
#region using

using UnityEngine;
using UnityEngine.UI;

#endregion

public class FriendInviteCodeWin : UIBaseWindow,IEscapeClickHandler
{
    #region Hierarchy
    private Button btnExit;
    private Button btnConfirm;
    private Text txtCode;
    private Text txtContent;
    private Text txtBtnContent;
    private InputField InputGo;
    #endregion

    private FriendInviteeListBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnExit = UGUITool.GetChildControl<Button>(gameObject, "Go_FriendInviteCode/Btn_Close");
        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_FriendInviteCode/Btn_Confirm");
        txtCode = UGUITool.GetChildControl<Text>(gameObject, "Go_FriendInviteCode/Ipf_Code/Text");

        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_FriendInviteCode/Txt_Content");
        txtBtnContent = UGUITool.GetChildControl<Text>(btnConfirm.gameObject, "Text");

        InputGo = UGUITool.GetChildControl<InputField>(gameObject, "Go_FriendInviteCode/Ipf_Code");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnExit.onClick.AddListener(OnBtnExitClick);
        btnConfirm.onClick.AddListener(OnBtnConfirmClick);

        InitInfo();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The `as` cast gives null if the window was opened with a different biz type, and every
        // handler below dereferences biz.
        biz = windowBiz as FriendInviteeListBiz;

        InputGo.onValueChange.AddListener(OnInputValueChange);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnExit.onClick.RemoveAllListeners();
        btnConfirm.onClick.RemoveAllListeners();
    }

    private void InitInfo()
    {
        // Cleared first so text typed during an earlier opening in input mode does not remain.
        InputGo.text = string.Empty;
        if (biz.isInvite)
        {
            InputGo.text = biz.inviteCode;
            txtContent.text = GameMessage.GetLang("FriendInviteInput_2");
            txtBtnContent.text = GameMessage.GetLang("FriendInviteCodeCopy");
        }
        else
        {
            txtContent.text = GameMessage.GetLang("FriendInviteInput_1");
            txtBtnContent.text = GameMessage.GetLang("$Confirm");
        }
    }

    private void OnInputValueChange(string str)
    {
        // In invite mode any edit is immediately overwritten with the stored code, so the field
        // effectively cannot be changed.
        if(biz.isInvite)
        {
            InputGo.text = biz.inviteCode;
        }
    }

    private void OnBtnExitClick()
    {
        UIWindowController.Instance.CloseWindow(GetType().Name, true);
    }

    private void OnBtnConfirmClick()
    {
        if (biz.isInvite)
        {
            // Builds one semicolon-delimited string and passes it to the platform manager; for
            // example, field text AB12 gives "43;_;_;AB12". The field text equals biz.inviteCode
            // here because edits are reverted.
            ThirdPlatformManager.Instance.getSDKConfigInfo(43 + ";_;_;" + InputGo.text);
            GameMessage.TipsMessage(GameMessage.GetLang("InviteCopyTips"), 200, 1);
        }
        else
        {
            // An empty field is rejected locally with a tip and never sent; text made only of
            // spaces passes this check and goes to the server.
            if (InputGo.text == string.Empty)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("FriendInviteTips_1"), 200, 1);
            }
            else
            {
                biz.InputFriendInviteCode(InputGo.text);
            }
        }
    }

    public bool OnEscapeClick()
    {
        OnBtnExitClick();
        // Returning true reports the Escape press as handled.
        return true;
    }
}
