/*
 * Declares the boss-invasion confirmation kinds (BI_ConfirmType) and a two-button confirm window.
 * The window plays two UI effects as it opens and stops them after it closes. Confirm and Cancel
 * are passed on unchanged to BossInvadeConfirmBiz, which decides what each button does.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public enum BI_ConfirmType
{
    ReciveReward,
    InviteHelp,
    InviteAccept,
    InviteRefuse,
    InviteCancel,
    NoticeAllPeople,
    NoticeMyTeam,
}

public class BossInvadeConfirmWin : UIBaseWindow
{
    private Button btnCancel;
    private Button btnConfirm;
    private BossInvadeConfirmBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_Button/Btn_Cancel");
        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_Button/Btn_Ensure");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
		// The first effect is played as WindowType.Flag with 3999 and the second with this
		// window's own type and 0. Both are attached to gameObject, so the single Stop call in
		// OnAfterClose ends them.
		Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_BossRush_1", 1f, true, WindowType.Flag, 3999);
		Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_BossRush_2", 1f, true, winInfo.windowType, 0);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // A direct cast, so a windowBiz of any other type throws InvalidCastException here.
        biz = (BossInvadeConfirmBiz)windowBiz;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnConfirm.onClick.AddListener(BtnConfirm_OnClick);
        btnCancel.onClick.AddListener(BtnCancel_OnClick);
    }

    protected override void OnPreClose()
    {
        btnConfirm.onClick.RemoveAllListeners();
        btnCancel.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        Singleton<SFXPlay>.Instance.Stop(gameObject);
    }

    private void BtnConfirm_OnClick()
    {
        biz.ExcuteConfirm();
    }

    private void BtnCancel_OnClick()
    {
        biz.ExcuteCancel();
    }
}
