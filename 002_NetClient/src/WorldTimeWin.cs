/*
 * Window that shows the current clock time above a world time list. OnInitGUI finds the text and
 * scroll view, AddSubscribe refreshes the list, Update redraws the clock only when the minute
 * changes, and Escape closes the window while it is open.
 */
using UnityEngine.UI;

public class WorldTimeWin : UIBaseWindow, IEscapeClickHandler
{
    private Text txtTime;
    private WorldTimeScrollView worldTimeScrollView;

    /// <summary>
    /// Starts at -1, which no minute equals, so the first Update always writes the time.
    /// </summary>
    private int oldtime = -1;

    override protected void OnInitGUI()
    {
        base.OnInitGUI();
        txtTime = UGUITool.GetChildControl<Text>(this.gameObject, "Go_WorldTime/Go_Time/Go_ServerTime/Txt_Time");
        worldTimeScrollView = this.transform.Find("Go_WorldTime/Go_TimeInfo/Go_ScrollRect").GetComponent<WorldTimeScrollView>();
    }

    override protected void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    override protected void OnPreClose()
    {
        base.OnPreClose();
    }

    override protected void AddSubscribe()
    {
        base.AddSubscribe();
        // The list is refreshed here rather than in OnInitGUI, so it is rebuilt each time
        // subscriptions are added.
        InitWinInfo();
    }

    void InitWinInfo()
    {
        worldTimeScrollView.RefreshList();
    }

    override protected void Update()
    {
        base.Update();

        var dt = TimeUtil.GetCurrentTimeByClient();

        // The text is rebuilt only when the minute changes, not on every frame.
        if (oldtime != dt.Minute)
        {
            oldtime = dt.Minute;
            // The hour is not padded and the minute always has two digits; for example, 9:05.
            txtTime.text = StringUtil.StringBuild(dt.Hour, ":", dt.Minute.ToString("D2"));
        }
    }
 
    #region IEscapeClickHandler Implementation
    /// <summary>
    /// Returns true to mark the Escape press as handled only when the window is fully open; in any
    /// other state it does nothing and returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
            return true;
        }

        return false;
    }
    #endregion
}
