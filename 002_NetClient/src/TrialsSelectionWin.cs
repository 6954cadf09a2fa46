/*
 * Builds a trial-mode selection window with six TrialModeControl entries, one for each
 * RefTrialType id from 1 to 6, all sharing the trial client list from TrialModeSelectionBiz. While
 * the window is open, a TrialRushSuccess message makes every entry refresh its times. Back closes
 * this window and reopens ResourceWin and MainWin.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// description:试炼模式选择界面。
/// </summary>
public class TrialsSelectionWin : UIBaseWindow,IEscapeClickHandler
{
    #region 界面控件
    Button Btn_Back;
    #endregion

    #region 业务逻辑逻辑层

    //试炼模式选择界面业务层
    TrialModeSelectionBiz biz;

    /// <summary>
    /// Index i is bound to RefTrialType id i + 1 in AddSubscribe.
    /// </summary>
    TrialModeControl[] trialModeArray = new TrialModeControl[6];

    #endregion

    #region 系统函数
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Back = UGUITool.GetChildControl<Button>(gameObject, "Go_TrialsSelection/Btn_Back");
        for (int i = 0; i < trialModeArray.Length; i++)
        {
            // The control component is attached if the child lacks it, so the prefab need not
            // carry it.
            trialModeArray[i] = UGUITool.AddMissingComponent<TrialModeControl>(transform.Find(string.Format("Go_TrialsSelection/Go_Mask/Go_TrialsList/Go_Trials{0}", i)));
        }
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Back.onClick.AddListener(Btn_Back_OnClick);
        // Registered on open and unregistered in OnPreClose, so the refresh handler runs only
        // while the window is open.
        MsgSender.RegisterMsg(SendType.TrialRushSuccess, OnTrialRushSuccess);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_Back.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.TrialRushSuccess, OnTrialRushSuccess);
        // Closing always re-enables camera operation on the home scene.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = new TrialModeSelectionBiz();
        for (int i = 0; i < trialModeArray.Length; i++)
        {
            trialModeArray[i].Init(RefTrialType.GetRefdata(i + 1), this,biz.trialClientList);
        }
    }
    #endregion 
    #region 私有方法

    /// <summary>
    /// Returns true only when the window was in the Opened state and has been closed.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Btn_Back_OnClick();
            return true;
        }
        return false;
    }

    #region 回调函数

    void Btn_Back_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap)
        {
            // The red-point update for the trial mode is sent only when the current area is the
            // world map.
            WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint, PlayModeType.trial, biz.CheckRedPoint());
        }
    }

    /// <summary>
    /// Public so mode controls holding this window can start a mode through the shared biz.
    /// </summary>
    public void OpenTrialMode(ETrialType _type)
    {
        biz.OpenTrialMode(_type);
    }

    void OnTrialRushSuccess(params object[] _objs)
    {
        for (int i = 0; i < trialModeArray.Length; i++)
        {
            trialModeArray[i].RefreshTimes();
        }
    }
        #endregion
    #endregion
}
