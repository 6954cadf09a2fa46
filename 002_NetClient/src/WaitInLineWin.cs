/*
 * Queue window that shows the total player count and the player's current place in line, both
 * supplied through UpdateData. Pressing Cancel, or Escape while the window is open, destroys the
 * logic session and closes the window. The click listener is added in OnAfterOpen and removed in
 * OnPreClose, so reopening never stacks handlers.
 */
using UnityEngine.Events;
using UnityEngine.UI;

public class WaitInLineWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Name used both to register this window and to close it in OnBtn_Click_Cancel.
    /// </summary>
    public static string WinName = "WaitInLineWin";

    Button btnCancel;
    Text txtTotalPlayers;
    Text txtCurTotalWaitingNum;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_WaitInLine/Btn_Cancel");
        txtTotalPlayers = UGUITool.GetChildControl<Text>(gameObject, "Go_WaitInLine/Go_Info/Go_Total/Txt_Num");
        txtCurTotalWaitingNum = UGUITool.GetChildControl<Text>(gameObject, "Go_WaitInLine/Go_Info/Go_Current/Txt_Num");
    }

    public bool OnEscapeClick()
    {
        // Escape is handled only once the window is fully open. Returning false in other states
        // leaves the key to other handlers.
        if (windowState == WindowState.Opened)
        {
            OnBtn_Click_Cancel();
            return true;
        }
        return false;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnCancel.onClick.AddListener(OnBtn_Click_Cancel);
    }

    protected override void AddSubscribe()
    {
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnCancel.onClick.RemoveListener(OnBtn_Click_Cancel);
    }

    public void OnBtn_Click_Cancel()
    {
        // The session is destroyed before the window closes, which ends the wait on the network
        // side rather than only hiding the view.
        NetClient.LogicSession.Instance.Destroy();
        Singleton<UIWindowController>.Instance.CloseWindow(WinName, true);
    }

    /// <summary>
    /// Writes both counts as plain integers. The caller must supply them after OnInitGUI has found
    /// the text controls.
    /// </summary>
    public void UpdateData(int totalPlayers, int waitingNum)
    {
        txtTotalPlayers.text = totalPlayers.ToString();
        txtCurTotalWaitingNum.text = waitingNum.ToString();
    }
}
