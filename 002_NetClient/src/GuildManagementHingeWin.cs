/*
 * Presents the guild management menu, whose buttons each open a narrower edit window through
 * static GuildOperationBiz helpers. AddSubscribe takes a GuildManagementHingeBiz and shows or
 * hides each button by the matching permission check, and each edit click repeats that check
 * before opening its window. Quitting sends an exit request; on success the guild windows are
 * closed in the main city, or the main stage is entered from anywhere else, and on failure a tip
 * is shown.
 */
using UnityEngine;

using UnityEngine.UI;



public class GuildManagementHingeWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnRename;
    private Button btnIconChange;
    private Button btnJobRename;
    private Button btnLimitEdit;
    private Button btnAnnoEidt;
    private Button btnDeclarationEdit;
    private Button btnQuit;
    private Button btnClose;

    /// <summary>
    /// Cast from windowBiz in AddSubscribe; the rank rename window opens this window with a new
    /// instance each time it closes.
    /// </summary>
    private GuildManagementHingeBiz biz;

    #region 系统函数

    /// <summary>
    /// 初始化窗体
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnRename = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_Btn/Btn_GuildRename");
        btnIconChange = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_Btn/Btn_GuildIconChange");
        btnJobRename = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_Btn/Btn_GuildJobRename");
        btnLimitEdit = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_Btn/Btn_GuildLimitEdit");
        btnAnnoEidt = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_Btn/Btn_GuildAnnouncementEdit");
        btnDeclarationEdit = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_Btn/Btn_GuildDeclarationEdit");
        btnQuit = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_Btn/Btn_Quit");
        btnClose = UnityEngineExtends.GetChildControl<Button>(gameObject, "Btn_Close");
    }

    /// <summary>
    /// 窗口预处理
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = (GuildManagementHingeBiz)windowBiz;
        // Button visibility is set only here, so it does not follow a permission change while the
        // window stays open.
        InitInfo();
    }
    /// <summary>
    /// 窗口打开后的处理
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnRename.onClick.AddListener(BtnGuildNameEdit_OnClick);
        btnIconChange.onClick.AddListener(BtnGuildIconEidt_OnClick);
        btnJobRename.onClick.AddListener(BtnRenameJob_OnClick);
        btnLimitEdit.onClick.AddListener(BtnApplyLimitEdit_OnClick);
        btnAnnoEidt.onClick.AddListener(BtnAnnoEdit_OnClick);
        btnDeclarationEdit.onClick.AddListener(BtnDeclaration_OnClick);
        btnQuit.onClick.AddListener(BtnQuit_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    /// <summary>
    /// 关闭窗口前的处理
    /// </summary>
    protected override void OnPreClose()
    {
        btnRename.onClick.RemoveAllListeners();
        btnIconChange.onClick.RemoveAllListeners();
        btnJobRename.onClick.RemoveAllListeners();
        btnLimitEdit.onClick.RemoveAllListeners();
        btnAnnoEidt.onClick.RemoveAllListeners();
        btnDeclarationEdit.onClick.RemoveAllListeners();
        btnQuit.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();

        base.OnPreClose();
    }

    /// <summary>
    /// 窗口关闭后的处理
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #endregion


    #region 逻辑事件和相关函数

    private void BtnGuildNameEdit_OnClick()
    {
        // The check is repeated on click, so a visible button does nothing if the permission no
        // longer holds; name and icon changes share CanChangeBaseInfo.
        if (biz.CanChangeBaseInfo())
        {
            GuildOperationBiz.OpenWinModifyGuildName();
        }
    }

    private void BtnGuildIconEidt_OnClick()
    {
        if (biz.CanChangeBaseInfo())
        {
            GuildOperationBiz.OpenWinModifyGuildIcon();
        }
    }

    private void BtnAnnoEdit_OnClick()
    {
        // Announcement and declaration edits use separate checks, so either button can be shown
        // without the other.
        if (biz.CanEditGuildAnno())
        {
            GuildOperationBiz.OpenWinModifyGuildNotice();
        }
    }

    private void BtnRenameJob_OnClick()
    {
        if (biz.CanRenameGuildJob())
        {
            GuildOperationBiz.OpenWinModifyGuildJobName();
        }
    }

    private void BtnApplyLimitEdit_OnClick()
    {
        if (biz.CanEidtApplyLimit())
        {
            GuildOperationBiz.OpenWinJoinRequirement();
        }
    }

    private void BtnDeclaration_OnClick()
    {
        if (biz.CanEditGuildDeclaration())
        {
            GuildOperationBiz.OpenWinGuildDecleration();
        }
    }

    private void BtnQuit_OnClick()
    {
        // No permission check is made on click; the exit request goes out and its reply is handled
        // in ExitGuildCallBack.
        biz.RequestExitGuild(ExitGuildCallBack);
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
    }

    private void ExitGuildCallBack(bool _ok)
    {
        if (_ok)
        {
            // In the main city the three guild windows are closed in turn, this one first;
            // elsewhere EnterMainStage is called and no window is closed here.
            if (Singleton<StageMgr>.Instance.GameScene == GameStage.MainCity)
            {
                Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
                Singleton<UIWindowController>.Instance.CloseWindow("GuildBaseInfoWin", true);
                Singleton<UIWindowController>.Instance.CloseWindow("GuildNavigationWin", true);
            }
            else
            {
                CatGame.Instance.EnterMainStage();
            }
        }
        else
        {
            GameMessage.TipsMessage("退出公会失败");
        }
    }

    #endregion


    private void InitInfo()
    {
        btnRename.gameObject.SetActiveEx(biz.CanChangeBaseInfo()); ;
        btnIconChange.gameObject.SetActiveEx(biz.CanChangeBaseInfo());
        btnJobRename.gameObject.SetActiveEx(biz.CanRenameGuildJob());
        btnLimitEdit.gameObject.SetActiveEx(biz.CanEidtApplyLimit());
        btnAnnoEidt.gameObject.SetActiveEx(biz.CanEditGuildAnno());
        btnDeclarationEdit.gameObject.SetActiveEx(biz.CanEditGuildDeclaration());
        // The quit button is shown only when IsPresident returns true, and it is toggled with
        // SetActive rather than SetActiveEx.
        btnQuit.gameObject.SetActive(biz.IsPresident());
    }
    public bool OnEscapeClick()
    {
        // Closes only from the Opened state and returns false otherwise, so the press is reported
        // as not handled.
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        else return false;
    }
}
