/*
 * Shows the prestige from AsyncBattleFailBiz after a lost async arena battle. The back button
 * sends QuitStage and the data button opens BattleDateInfoWin. The button listeners are added
 * after opening and removed before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaBattleFailureWin : UIBaseWindow
{
    #region 控件

    private Button btndate;
    private Button btnback;
    private Text txtprestige;

    #endregion

    #region 交互数据

    private AsyncBattleFailBiz failBiz;

    #endregion

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btndate = UGUITool.GetChildControl<Button>(gameObject, "Btn_Data");
        btnback = UGUITool.GetChildControl<Button>(gameObject, "Btn_Confirm");

        txtprestige = UGUITool.GetChildControl<Text>(gameObject, "Failure/Txt_Num");

       
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // InitInfo dereferences failBiz directly, so windowBiz must be an AsyncBattleFailBiz.
        failBiz = windowBiz as AsyncBattleFailBiz;
        InitInfo();
    }
    #region 自定义方法
    private void InitInfo()
    {
        // A prestige of 30 is shown as "X 30".
        txtprestige.text = string.Format("X {0}", failBiz.prestige);
    }

    #endregion
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnback.onClick.AddListener(OnBtn_back);
        btndate.onClick.AddListener(OnBtn_date);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        btndate.onClick.RemoveAllListeners();
        btnback.onClick.RemoveAllListeners();
    }

    private void OnBtn_back()
    {
       // This does not close the window itself; it only sends QuitStage.
       MsgSender.SendMsg(SendType.QuitStage);

    }

    private void OnBtn_date()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("BattleDateInfoWin");
    }

}
