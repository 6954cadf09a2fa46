/*
 * Lets the user edit the four guild rank names, keeping each rank's old and new name on a
 * GuildJobRenameBiz. AddSubscribe takes the biz and fills each field with its old name; each
 * field's end-edit handler then writes the committed text into the matching new name. Confirm asks
 * the biz to send the rename and closes on success, showing a tip on failure. OnPreClose reopens
 * the guild management window with a fresh biz, and Close, Escape and a successful rename all go
 * through CloseWindow.
 */
using UnityEngine;

using UnityEngine.UI;



public class GuildJobRenameWin : UIBaseWindow, IEscapeClickHandler
{
    private InputField ipfPresident;
    private InputField ipfVicePresident;
    private InputField ipfElite;
    private InputField ipfNormal;
    private Button btnConfirm;
    private Button btnClose;

    /// <summary>
    /// Holds the old and new name of each rank; this window only reads the old names and writes the
    /// new ones.
    /// </summary>
    private GuildJobRenameBiz biz;

    #region 系统函数

    /// <summary>
    /// 初始化窗体
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        ipfPresident = UnityEngineExtends.GetChildControl<InputField>(gameObject, "Go_GuildJobRename/Go_JobRename/Go_Job_01/Ipf_Account");
        ipfVicePresident = UnityEngineExtends.GetChildControl<InputField>(gameObject, "Go_GuildJobRename/Go_JobRename/Go_Job_02/Ipf_Account");
        ipfElite = UnityEngineExtends.GetChildControl<InputField>(gameObject, "Go_GuildJobRename/Go_JobRename/Go_Job_03/Ipf_Account");
        ipfNormal = UnityEngineExtends.GetChildControl<InputField>(gameObject, "Go_GuildJobRename/Go_JobRename/Go_Job_04/Ipf_Account");
        btnConfirm = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_GuildJobRename/Btn_Confirm");
        btnClose = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_GuildJobRename/Btn_Close");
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

        // Direct cast, so opening this window with another biz type throws here before InitInfo
        // runs.
        biz = (GuildJobRenameBiz)windowBiz;
        InitInfo();
    }
    /// <summary>
    /// 窗口打开后的处理
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        ipfPresident.onEndEdit.AddListener(IpfPresident_OnEndEdit);
        ipfVicePresident.onEndEdit.AddListener(IpfVicePresident_OnEndEdit);
        ipfElite.onEndEdit.AddListener(IpfElite_OnEndEdit);
        ipfNormal.onEndEdit.AddListener(IpfNormal_OnEndEdit);
        // End-edit fires when an edit is committed rather than on each keystroke, so a new name
        // changes only once per finished edit.
        btnConfirm.onClick.AddListener(BtnConfim_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    /// <summary>
    /// 关闭窗口前的处理
    /// </summary>
    protected override void OnPreClose()
    {
        ipfPresident.onValueChange.RemoveAllListeners();
        ipfVicePresident.onValueChange.RemoveAllListeners();
        ipfElite.onValueChange.RemoveAllListeners();
        ipfNormal.onValueChange.RemoveAllListeners();
        btnConfirm.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        // Runs as part of this window's close, so the management window is opened again with a new
        // GuildManagementHingeBiz each time this one closes.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin", new GuildManagementHingeBiz());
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
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        else return false;
    }

    #region 逻辑事件和相关函数

    private void IpfPresident_OnEndEdit(string _content)
    {
        // An emptied field is put back to the old rank name and the new name is reset to it, so
        // a rank name can never be submitted as empty from here.
        if (string.IsNullOrEmpty(_content))
        {
            ipfPresident.text = biz.PresidentJobNameOld;
            biz.PresidentJobNameNew = biz.PresidentJobNameOld;
        }
        else
        {
            biz.PresidentJobNameNew = _content;
        }
    }

    /// <summary>
    /// Same restore-on-empty rule as the president field, applied to the vice-president name.
    /// </summary>
    private void IpfVicePresident_OnEndEdit(string _content)
    {
        if (string.IsNullOrEmpty(_content))
        {
            ipfVicePresident.text = biz.VicePresidentJobNameOld;
            biz.VicePresidentJobNameNew = biz.VicePresidentJobNameOld;
        }
        else
        {
            biz.VicePresidentJobNameNew = _content;
        }
    }

    /// <summary>
    /// Same restore-on-empty rule, applied to the elite rank name.
    /// </summary>
    private void IpfElite_OnEndEdit(string _content)
    {
        if (string.IsNullOrEmpty(_content))
        {
            ipfElite.text = biz.EliteJobNameOld;
            biz.EliteJobNameNew = biz.EliteJobNameOld;
        }
        else
        {
            biz.EliteJobNameNew = _content;
        }
    }

    /// <summary>
    /// Same restore-on-empty rule, applied to the normal rank name.
    /// </summary>
    private void IpfNormal_OnEndEdit(string _content)
    {
        if (string.IsNullOrEmpty(_content))
        {
            ipfNormal.text = biz.NormalJobNameOld;
            biz.NormalJobNameNew = biz.NormalJobNameOld;
        }
        else
        {
            biz.NormalJobNameNew = _content;
        }
    }

    private void BtnConfim_OnClick()
    {
        // Only fields whose edit was committed have written a new name to the biz; InitInfo fills
        // just the text boxes.
        biz.RequestRenameJob(RenameJobCallBack);
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
    }
    #endregion

    private void RenameJobCallBack(bool _ok)
    {
        if (_ok)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
        }
        else
        {
            // On failure the window stays open with the edited names kept, so they can be
            // confirmed again.
            GameMessage.TipsMessage("职位重命名失败!");
        }
    }

    private void InitInfo()
    {
        // Only the text boxes get the old names here; the biz's new names are left as they are.
        ipfPresident.text = biz.PresidentJobNameOld;
        ipfVicePresident.text = biz.VicePresidentJobNameOld;
        ipfElite.text = biz.EliteJobNameOld;
        ipfNormal.text = biz.NormalJobNameOld;
    }
}
