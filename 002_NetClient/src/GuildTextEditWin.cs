/*
 * Edits the guild's declaration or its announcement text, with the mode chosen by the business
 * object's IsInNotice flag. AddSubscribe picks up the GuildOperationBiz and fills the title, the
 * length label and the current text. OnAfterOpen wires the buttons and OnPreClose unwires them,
 * then opens the guild management hinge window. Confirm checks for blocked words, then checks the
 * length, then sends the text through the business object. The window closes only when the server
 * callback reports success.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuildTextEditWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;
    private Button btnCancel;
    private Button btnConfirm;
    private InputField ipfContent;
    private Text txtTitle;
    private Text txtLengthLimit;
    /// <summary>
    /// Taken from windowBiz with an "as" cast; InitInfo uses it without a null check, so this
    /// window must be opened with a GuildOperationBiz.
    /// </summary>
    private GuildOperationBiz biz;
    /// <summary>
    /// Read from RefGeneral config with a fallback of 0; serves both as the InputField typing limit
    /// and as the bound checked on confirm.
    /// </summary>
    private int characterLimit=0;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildTextEdit/Btn_Close");
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildTextEdit/Go_Btn/Btn_Cancel");
        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildTextEdit/Go_Btn/Btn_Confirm");
        ipfContent = UGUITool.GetChildControl<InputField>(gameObject, "Go_GuildTextEdit/Go_Edit/Ipf_Account");
        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildTextEdit/Go_Title/Txt_Title");
        txtLengthLimit = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildTextEdit/Go_Edit/Txt_LengthLimit");
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The business object must be assigned before InitInfo, which reads IsInNotice and the
        // stored texts from it.
        biz = windowBiz as GuildOperationBiz;
        InitInfo();
    }

    private void InitInfo()
    {
        // When IsInNotice is true, the announcement language and config keys are used for the
        // title, limit and label; when false, the declaration keys are used.
        txtTitle.text = biz.IsInNotice==false?GameMessage.GetLang("GuildDeclarationTitle"):GameMessage.GetLang("GuildAnnouncementTitle");
        // Example: if GuildAnnouncementMaxLength is 100 in notice mode, characterLimit becomes
        // 100, the label is formatted with 100, and typing stops at 100 characters.
        characterLimit = biz.IsInNotice==false?RefGeneral.GetIntValue("GuildDeclarationMaxLength",0):RefGeneral.GetIntValue("GuildAnnouncementMaxLength", 0);
        txtLengthLimit.text = biz.IsInNotice == false ? GameMessage.GetLang("GuildDeclarationLengthLimitNew", characterLimit) : GameMessage.GetLang("GuildAnnouncementLengthLimitNew", characterLimit);
        // Cleared first so that a null or empty stored text leaves the field blank instead of
        // keeping text from an earlier opening.
        ipfContent.text = string.Empty;
        if (biz.IsInNotice)
        {
            if (!string.IsNullOrEmpty(biz.GetNotice()))
            {
                ipfContent.text = biz.GetNotice();
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(biz.GetDeclaration()))
            {
                ipfContent.text = biz.GetDeclaration();
            }
        }

        // In Unity's InputField a limit of 0 means typing is not capped.
        ipfContent.characterLimit = characterLimit;
     
    }
   

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added here and removed in OnPreClose, so reopening the window does not
        // stack duplicate handlers.
        btnClose.onClick.AddListener(btnCloseOnClick);
        btnCancel.onClick.AddListener(btnCancelOnClick);
        btnConfirm.onClick.AddListener(btnConfirmOnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        btnCancel.onClick.RemoveAllListeners();
        btnConfirm.onClick.RemoveAllListeners();
        // Runs as the window is closing, so the management hinge window reopens after this one
        // whenever this hook runs.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin",new GuildManagementHingeBiz());
    }

   
    public bool OnEscapeClick()
    {
        // The Escape press is consumed only while the window is fully Opened; otherwise it returns
        // false and the press is left unhandled here.
        if (windowState == WindowState.Opened)
        {
            btnCloseOnClick();
            return true;
        }
        return false;
    }
    private void btnCloseOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildTextEditWin");
    }
    private void btnCancelOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildTextEditWin");
    }
    private void btnConfirmOnClick()
    {
        // The blocked-word check comes before the length check in both modes; a hit shows a tip
        // and sends nothing.
        if (StringUtil.IsInBlockedWords(ipfContent.text))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BlockWordTip"));
            return;

        }
        if (biz.IsInNotice)
        {
            // Text over the limit shows a failure tip and the window stays open so the user can
            // shorten it.
            if (ipfContent.text.Length > characterLimit)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildAnnouncementEditFailure01"),200,1);
            }
            else
            {
                biz.ModifyGuildNotice(ipfContent.text,ModifyGuildNoticeCallBack);
            }
            
        }
        else
        {
            if (ipfContent.text.Length > characterLimit)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildDeclarationEditFailure01"),200,1);
            }
            else
            {
                biz.ModifyGuildDeclaration(ipfContent.text, ModifyGuildDeclarationCallBack);
            }
        }
       
    }
    /// <summary>
    /// On failure nothing happens, so the window stays open with the edited text still in the
    /// field.
    /// </summary>
    private void ModifyGuildDeclarationCallBack(bool _isOk)
    {
        if (_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildDeclarationEditSucceed"), 200, 1);
            Singleton<UIWindowController>.Instance.CloseWindow("GuildTextEditWin");
        }
    }
    private void ModifyGuildNoticeCallBack(bool _isOk)
    {
        if (_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildAnnouncementEditSucceed"), 200, 1);
            Singleton<UIWindowController>.Instance.CloseWindow("GuildTextEditWin");
        }
    }
}
