/*
 * Shows the stage list for one chapter and lets the player switch chapters or back out of the
 * window. The window's biz object (a StageListBiz taken from windowBiz) holds the chapter, the
 * chapter level type and the selected stage, and the list and chapter buttons read all of that
 * state from it. Scrolling is turned off in InitWindowInfo and turned back on in OnAfterOpen, just
 * before the list is filled and the buttons are wired. OnPreClose removes those listeners again
 * and also closes StageInfoWin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageListWin : UIBaseWindow, IEscapeClickHandler
{
    #region Private

    private Button btnClose;
    private StageBriefSrollRect scrollRect;
    private Button btnLastChapter;
    private Button btnNextChapter;
    /// <summary>
    /// Holds null until AddSubscribe casts windowBiz; the click handlers and list callbacks
    /// dereference it without a check.
    /// </summary>
    private StageListBiz biz;


    #endregion

    /// <summary>
    /// 界面 UI 资源初始化
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnClose = gameObject.GetChildControl<Button>("Btn_Back");
        scrollRect = gameObject.GetChildControl<StageBriefSrollRect>("Go_StageList/Go_ScrollRect");
        btnLastChapter = gameObject.GetChildControl<Button>("Btn_SwitchL");
        btnNextChapter = gameObject.GetChildControl<Button>("Btn_SwitchR");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The list stays hidden while the window opens; it is refreshed only once OnAfterOpen
        // runs.
        scrollRect.Hide();
    }

    /// <summary>
    /// 订阅消息
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // An 'as' cast, so biz becomes null if the window was opened with a biz of another type.
        biz = windowBiz as StageListBiz;
        InitWindowInfo();
    }

    /// <summary>
    /// 打开完成触发
    /// <para>界面动画播放完毕</para>
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Undoes the scrolling lock set in InitWindowInfo before the list is filled.
        scrollRect.enabled = true;
        InitStageList();
        // Listeners are added on each open and cleared in OnPreClose, so reopening the window does
        // not stack duplicate handlers.
        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnLastChapter.onClick.AddListener(BtnLastChapter_OnClick);
        btnNextChapter.onClick.AddListener(BtnNextChapter_OnClick);
    }

    /// <summary>
    /// 界面关闭前触发
    /// <para>用于数据清理</para>
    /// </summary>
    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        btnLastChapter.onClick.RemoveAllListeners();
        btnNextChapter.onClick.RemoveAllListeners();
        // Closes StageInfoWin together with this list so that it is not left open on its own.
        Singleton<UIWindowController>.Instance.CloseWindow("StageInfoWin", true);

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #region ui event

    /// <summary>
    /// 点击关闭
    /// </summary>
    void BtnClose_OnClick()
    {
        Singleton<RollBackKeyMgr>.Instance.RollBack();
    }

    /// <summary>
    /// 点击切换上一章
    /// </summary>
    private void BtnLastChapter_OnClick()
    {
        // The list is rebuilt only when the biz reports that the chapter changed; a false result,
        // such as on the first chapter, leaves the current list as it is.
        if (biz.OnLastChapter())
        {
            InitStageList();
        }
    }
    /// <summary>
    /// 点击切换下一章
    /// </summary>
    private void BtnNextChapter_OnClick()
    {
        if (biz.OnNextChapter())
        {
            InitStageList();
        }
    }

    #endregion

    #region function
    /// <summary>
    /// 初始化头部信息显示
    /// </summary>
    void InitWindowInfo()
    {
        RefChapter chapter = RefChapter.GetRefData(biz.chapterId);

        // Scrolling stays locked from here until OnAfterOpen enables it again.
        scrollRect.enabled = false;

    }

    void InitStageList()
    {
        List<int> _levelList;
        // The list is looked up by the biz's current chapter level type; if the lookup fails, the
        // scroll view is left unchanged.
        if (biz.TryGetStageList(biz.chapterLevelType, out _levelList))
        {
            // IndexOf gives the position of the selected stage within the list, or -1 if that
            // stage is not in it.
            scrollRect.RefreshList(biz, _levelList.IndexOf(biz.selectedStageId));
        }
    }

    /// <summary>
    /// 关卡列表数据赋值
    /// </summary>
    void OnMoveNextCallBack(int _index, RectTransform _rectTransform)
    {
        List<int> _levelList;
        var _item = _rectTransform.GetComponent<StageBriefController>();
        // Binds the list entry at _index to a recycled row; the row is only activated when the
        // stage list can be found.
        if (biz.TryGetStageList(biz.chapterLevelType, out _levelList))
        {
            _item.gameObject.SetActive(true);
            _item.DrawStageInfo(_levelList[_index], biz);
        }
    }

    /// <summary>
    /// 关卡列表数据赋值
    /// </summary>
    void OnMoveLastCallBack(int _index, RectTransform _rectTransform)
    {
        List<int> _levelList;
        var _item = _rectTransform.GetComponent<StageBriefController>();
        if (biz.TryGetStageList(biz.chapterLevelType, out _levelList))
        {
            _item.gameObject.SetActive(true);
            _item.DrawStageInfo(_levelList[_index], biz);
        }
    }
    #endregion

    #region IEscapeClickHandler 接口实现
    public bool OnEscapeClick()
    {
        // Escape works only once the window is fully open: it closes this window, reopens
        // ResourceWin and MainWin, and returns true to consume the key.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, false);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
            return true;
        }
        else
        {
            return false;
        }
    }

    #endregion
}
