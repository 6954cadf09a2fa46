/*
 * Shows the guild's declaration, its join level and power limits, and the pending join request
 * list, all read through a GuildOperationBiz. AddSubscribe takes the biz and does a full refresh;
 * OnAfterOpen then subscribes to the biz's declaration and requirement change events so those
 * parts redraw by themselves, and OnAfterClose removes the same handlers. Refusing all requests
 * rebuilds the list only when the reply succeeds, and closing goes through GuildNavigationWin.
 */
using System;



using UnityEngine;

using UnityEngine.UI;



public class GuildJoinRequestManageWin : UIBaseWindow, IEscapeClickHandler
{
    private Text txtDeclaration;
    /// <summary>
    /// Used for display here: RefreshRequirement writes the limits in, and nothing in this window
    /// reads edits back.
    /// </summary>
    private InputField txtLimitLevel;
    private InputField txtLimitPower;
    private Button btnClose;
    private Button btnRefuseAllApply;


    private GuildJoinRequestScrollRect guildJoinRequestScrollRect;

    private GuildOperationBiz biz;


    #region 系统函数

    /// <summary>
    /// 初始化窗体
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        txtDeclaration = UnityEngineExtends.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_Announcement/Txt_Declaration");
        txtLimitLevel = UnityEngineExtends.GetChildControl<InputField>(gameObject, "Go_Limit/Go_LimitLevel/Ipf_Account");
        txtLimitPower = UnityEngineExtends.GetChildControl<InputField>(gameObject, "Go_Limit/Go_LimitPower/Ipf_Account");
        btnClose = UnityEngineExtends.GetChildControl<Button>(gameObject, "Btn_Close");
        btnRefuseAllApply = UnityEngineExtends.GetChildControl<Button>(gameObject, "Btn_RefuseAll");

        guildJoinRequestScrollRect = UnityEngineExtends.GetChildControl<GuildJoinRequestScrollRect>(gameObject, "Go_ApplyList/Go_ApplyList");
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

        // Direct cast, so another biz type throws here before RefreshContent runs.
        biz = (GuildOperationBiz)windowBiz;
        RefreshContent();
    }
    /// <summary>
    /// 窗口打开后的处理
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnClose.onClick.AddListener(BtnCloseClick);
        btnRefuseAllApply.onClick.AddListener(BtnRefuseAllApplyClick);
        // Both refresh methods have the (object, EventArgs) handler shape, which is why
        // RefreshContent can call them directly.
        biz.GuildOperation.GuildDeclarationChanged += RefreshDeclaration;
        biz.GuildOperation.GuildRequirementChanged += RefreshRequirement;
    }

    /// <summary>
    /// 关闭窗口前的处理
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    /// <summary>
    /// 窗口关闭后的处理
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        btnClose.onClick.RemoveAllListeners();
        btnRefuseAllApply.onClick.RemoveAllListeners();
        // These removals mirror the adds in OnAfterOpen, so a reopened window does not run each
        // refresh twice per event.
        biz.GuildOperation.GuildDeclarationChanged -= RefreshDeclaration;
        biz.GuildOperation.GuildRequirementChanged -= RefreshRequirement;
    }
    #endregion
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnCloseClick();
            return true;
        }
        else return false;
    }


    #region 逻辑事件和相关函数

    private void BtnCloseClick()
    {
        GuildNavigationWin.CloseGuildInfoWin();
    }

    private void BtnRefuseAllApplyClick()
    {
        biz.BatchRefuseJoinRequest(BatchResuseAllCallBack);
    }

    private void BatchResuseAllCallBack(bool _ok)
    {
        if (_ok)
        {
            // On success the list is rebuilt from a fresh query rather than cleared in place; on
            // failure it is left as it was.
            guildJoinRequestScrollRect.RefreshContent(biz, biz.GuildOperation.QueryJoinRequestList());
        }
    }
    #endregion


    private void RefreshContent()
    {
        // Both handlers ignore their arguments, so passing nulls is enough for the first fill.
        RefreshDeclaration(null, null);
        RefreshRequirement(null, null);
        RefreshJoinRequest();
    }

    private void RefreshJoinRequest()
    {
        guildJoinRequestScrollRect.RefreshContent(biz, biz.GuildOperation.QueryJoinRequestList());
    }

    private void RefreshDeclaration(object _obj, EventArgs e)
    {
        // A null or empty declaration falls back to a localized text instead of leaving the label
        // blank.
        txtDeclaration.text = !string.IsNullOrEmpty(biz.GuildData.GetGuildBaseData().Declaration) ? biz.GuildData.GetGuildBaseData().Declaration : GameMessage.GetLang("$Win_GuildJoinRequestManage_05");
    }

    private void RefreshRequirement(object _obj, EventArgs e)
    {
        // Each limit is shown as its ToString text, e.g. a level of 30 shows "30".
        JoinRequirement require = biz.GuildData.GetGuildBaseData().Requirement;
        txtLimitLevel.text = require.level.ToString();
        txtLimitPower.text = require.power.ToString();
    }
}
