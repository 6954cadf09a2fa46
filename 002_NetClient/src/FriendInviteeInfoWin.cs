/*
 * Displays the details of one invitee: name, level before and now, hero count before and now, and
 * current recharge total, all copied as text from a FriendInviteeInfo. Child Text controls are
 * located once in OnInitGUI. The data arrives later through InitInfo, which FriendInviteeListBiz
 * calls right after opening this window synchronously. The close listener is attached on open and
 * removed before close, and Escape closes the same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendInviteeInfoWin : UIBaseWindow,IEscapeClickHandler
{
    #region Hierarchy
    private Button btnExit;
    private Text playerName;
    private Text playerLevel;
    private Text txtLevelBefore;
    private Text txtLevelNow;
    private Text txtHeroNumBefore;
    private Text txtHeroNumNow;
    private Text txtRechargeNow;

    #endregion

    private FriendInviteeListBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnExit = UGUITool.GetChildControl<Button>(gameObject, "Go_FriendInviteeInfo/Btn_Close");

        playerName = UGUITool.GetChildControl<Text>(gameObject, "Go_FriendInviteeInfo/Go_PlayerName/Txt_Name");
        playerLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_FriendInviteeInfo/Go_PlayerName/Txt_Level");

        txtLevelBefore = UGUITool.GetChildControl<Text>(gameObject, "Go_FriendInviteeInfo/Go_Info/Go_Level/Go_Before/Txt_Num");
        txtLevelNow = UGUITool.GetChildControl<Text>(gameObject, "Go_FriendInviteeInfo/Go_Info/Go_Level/Go_Now/Txt_Num");

        txtHeroNumBefore = UGUITool.GetChildControl<Text>(gameObject, "Go_FriendInviteeInfo/Go_Info/Go_Hero/Go_Before/Txt_Num");
        txtHeroNumNow = UGUITool.GetChildControl<Text>(gameObject, "Go_FriendInviteeInfo/Go_Info/Go_Hero/Go_Now/Txt_Num");

        txtRechargeNow = UGUITool.GetChildControl<Text>(gameObject, "Go_FriendInviteeInfo/Go_Info/Go_Recharge/Go_Now/Txt_Num");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnExit.onClick.AddListener(OnBtnExitClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as FriendInviteeListBiz;
    }

    /// <summary>
    /// Must run after OnInitGUI because it writes into the Text fields found there; each number is
    /// shown through plain ToString. The header level and the "now" level both come from newLevel.
    /// </summary>
    public void InitInfo(FriendInviteeInfo info)
    {
        playerName.text = info.name;
        playerLevel.text = info.newLevel.ToString();
        txtLevelBefore.text = info.oldLevel.ToString();
        txtLevelNow.text = info.newLevel.ToString();
        txtHeroNumBefore.text = info.oldHeroNum.ToString();
        txtHeroNumNow.text = info.newHeroNum.ToString();
        txtRechargeNow.text = info.rechargeNum.ToString();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Removing listeners here keeps a reopened window from stacking a second close handler on
        // the same button.
        btnExit.onClick.RemoveAllListeners();
    }

    private void OnBtnExitClick()
    {
        // Closes by the class name, which matches the name the biz passes to OpenWindowSync.
        UIWindowController.Instance.CloseWindow(GetType().Name, true);
    }

    public bool OnEscapeClick()
    {
        OnBtnExitClick();
        return true;
    }
}
