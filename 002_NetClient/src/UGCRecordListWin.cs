/*
 * Lists the player's UGC island records from the window's biz in an infinite scroll view, or shows
 * a placeholder when there are none. AddSubscribe takes the biz and builds the view once. Each
 * row's UGCRecordInfiniteItem receives the biz and its record through ShowNewRecord. The close
 * button and the escape key both close the window by its class name.
 */
using System;
using UnityEngine.UI;

public class UGCRecordListWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;
    private SimpleInfiniteScrollRect scrollRect;
    private UnityEngine.GameObject goNull;

    private UGCRecordListBiz biz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = gameObject.GetChildControl<Button>("Go_UgcLogList/Btn_Close");
        scrollRect = gameObject.GetChildControl<SimpleInfiniteScrollRect>("Go_UgcLogList/Img_Base/Go_LogList/Go_LogScrollRect");
        goNull = transform.Find("Go_UgcLogList/Go_Null").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // InitWindowInfo reads biz.recordList right away, so it must come after this assignment.
        biz = windowBiz as UGCRecordListBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #region Event Handler
    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }
    #endregion

    /// <summary>
    /// An empty list shows goNull and hides the scroll view, and DisplayRecordList is skipped
    /// entirely.
    /// </summary>
    private void InitWindowInfo()
    {
        if (biz.recordList.Count > 0)
        {
            goNull.SetActive(false);
            scrollRect.gameObject.SetActive(true);
            DisplayRecordList();
        }
        else
        {
            goNull.SetActive(true);
            scrollRect.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// After Init with the record count, fills the rows already under the content. The first Count
    /// children get records and the rest are hidden. For example, 2 records and 6 children fill
    /// rows 0 and 1 and hide rows 2 to 5.
    /// </summary>
    private void DisplayRecordList()
    {
        scrollRect.Init(biz.recordList.Count, ShowNewRecord, ShowNewRecord);
        for (int i = 0; i < scrollRect.content.childCount; ++i)
        {
            var rect = scrollRect.content.GetChild(i) as UnityEngine.RectTransform;
            if (i < biz.recordList.Count)
            {
                rect.gameObject.SetActive(true);
                ShowNewRecord(i, rect);
            }
            else
            {
                rect.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rows without a UGCRecordInfiniteItem component are left untouched. _index must be within
    /// recordList.
    /// </summary>
    private void ShowNewRecord(int _index, UnityEngine.RectTransform _controller)
    {
        var controller = _controller.GetComponent<UGCRecordInfiniteItem>();
        if (controller != null)
        {
            controller.SetContent(biz, biz.recordList[_index]);
        }
    }

    #region interface Implement
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
    #endregion
}
