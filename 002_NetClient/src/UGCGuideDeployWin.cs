/*
 * A guide popup whose only control is a close button. On open it wires the button and reports a
 * click with a null argument to GameGuideManager; before close it removes the listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCGuideDeployWin : UIBaseWindow
{
    Button Btn_Close;

    protected override void OnInitGUI()
    {

        base.OnInitGUI();
        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_UGCGuideDeploy/Btn_Close");

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Close.onClick.AddListener(Btn_CloseOnClick);
        Singleton<GameGuideManager>.Instance.OnClickEvent(null);

    }


    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Close.onClick.RemoveAllListeners();


    }

    void Btn_CloseOnClick()
    {
        // Closes by a literal name, which must match the name the window is registered under.
        Singleton<UIWindowController>.Instance.CloseWindow("UGCGuideDeployWin", true);
    }



}
