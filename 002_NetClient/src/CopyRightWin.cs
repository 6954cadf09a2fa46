/*
 * Shows the user agreement and waits for the agree button, which closes the window and then lets
 * LoginMgr go on with the login flow.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class CopyRightWin : UIBaseWindow
{
    private Button btnAgree;
    
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnAgree = UGUITool.GetChildControl<Button>(gameObject, "Go_UserAgreement/Btn_Agree");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnAgree.onClick.AddListener(BtnAgree_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        btnAgree.onClick.RemoveAllListeners();
    }

    private void BtnAgree_OnClick()
    {
        // Closes by the full type name first, then hands control to LoginMgr.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName);
        Singleton<LoginMgr>.Instance.ProcessAffirmCopyRight();
    }
}
