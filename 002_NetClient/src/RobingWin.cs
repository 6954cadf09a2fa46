/*
 * Window that shows the rob record list and closes on confirm. It binds its controls on init and
 * takes its RobBiz in AddSubscribe. On open it wires the confirm button and fills the list from
 * the biz's record model.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RobingWin : UIBaseWindow ,IEscapeClickHandler
{
    private Text title;
    private Text eneryText;
    private Button okBtn;

    private RobingScrollView listView;

    private RobBiz winBiz;

    static Action<bool> changePieceAction;


    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        var robingView = transform.Find("Go_RobRecord").gameObject;

        title = robingView.GetChildControl<Text>("Txt_Title");

        eneryText = robingView.GetChildControl<Text>("Go_ConfirmLayout/Go_Vigor/Txt_Num");

        okBtn = robingView.GetChildControl<Button>("Go_ConfirmLayout/Btn_Confirm");

        listView = gameObject.GetChildControl<RobingScrollView>("Go_RobRecord/Go_RecordList");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Added on every open and cleared in OnAfterClose, so reopening does not stack handlers.
        okBtn.onClick.AddListener(OnOkBtnClick);

        // Relies on winBiz having been set in AddSubscribe.
        listView.RefreshContent(winBiz, winBiz.robingRecordModel);
    }


    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        winBiz = windowBiz as RobBiz;
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        okBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Shows the stop message first if the list has not shown it yet. After a failed rob, the biz
    /// is asked to change or open a player and the window closes in its callback; after a success
    /// it closes at once.
    /// </summary>
    void OnOkBtnClick()
    {
        listView.ShowTips();
        if (!winBiz.robingRecordModel.GetRobSuccess)
        {
            winBiz.ChangePlayerOrOpenPlayerWin(false, _ok =>
            {
                Singleton<UIWindowController>.Instance.CloseWindow("RobingWin", true);
            });
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("RobingWin", true);
        }

    }

    /// <summary>
    /// Escape takes the same path as the confirm button.
    /// </summary>
    public bool OnEscapeClick()
    {
        OnOkBtnClick();

        return true;
    }
}
