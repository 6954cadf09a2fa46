/*
 * Shows the rob record list held by RobBiz, with a no-record text when there are none. The window
 * closes on its button or on escape.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using NetClient;
public class RobRecordWin : UIBaseWindow ,IEscapeClickHandler
{
    Button closeBtn;
    RobRecordSrollView listView;
    RobBiz robBiz;
    Text txt_NoRecord;


    bool IEscapeClickHandler.OnEscapeClick()
    {
        OnCloseBtnClick();
        return true;
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        closeBtn = UGUITool.GetChildControl<Button>(transform.gameObject, "Go_RobRecord/Btn_Close");
        listView = UGUITool.GetChildControl<RobRecordSrollView>(gameObject, "Go_RobRecord/Go_RecordList");
        txt_NoRecord = UGUITool.GetChildControl<Text>(gameObject, "Go_RobRecord/Txt_NoRecord");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        closeBtn.onClick.AddListener(OnCloseBtnClick);
        // A null or empty list shows the no-record text. RefreshContent returns early on null,
        // while an empty list still runs through it and hides every row.
        if (robBiz.recordList == null || robBiz.recordList.Count <= 0)
        {
            txt_NoRecord.gameObject.SetActive(true);
        }
        else
        {
            txt_NoRecord.gameObject.SetActive(false);
        }
        listView.RefreshContent(robBiz.recordList);       
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // robBiz is taken here and used later by OnAfterOpen.
        robBiz = windowBiz as RobBiz;
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        closeBtn.onClick.RemoveAllListeners();
    }

    void OnCloseBtnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("RobRecordWin", true);
    }
}
