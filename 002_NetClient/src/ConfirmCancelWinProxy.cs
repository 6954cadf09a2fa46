/*
 * Gives one access point to four prompt windows. Each property returns a cached window; when the
 * cache is null, it first looks for the window in UIWindowController and otherwise opens it, so a
 * Show call can fill the window straight away. The Show methods only forward their arguments to
 * the matching window's ShowMessageBox.
 */
using System;
using System.Collections.Generic;

public class ConfirmCancelWinProxy : Singleton<ConfirmCancelWinProxy>
{
    private ConfirmCancelWin mainWin;

    private NetConfirmCancelWin mNetConfirmCancelWin;

    private DownloadPromptWin mDownloadPromptWin;

    private CostConfirmCancelWin m_CostConfirmCancelWin;

    public ConfirmCancelWin MainWin
    {
        get
        {
            // Unity objects compare equal to null once destroyed, so a window destroyed after
            // caching is looked up or opened again rather than reused.
            if (mainWin == null)
            {
                mainWin = Singleton<UIWindowController>.Instance.GetWindow<ConfirmCancelWin>("ConfirmCancelWin");
                if (mainWin == null)
                {
                    mainWin = Singleton<UIWindowController>.Instance.OpenWindowSync("ConfirmCancelWin") as ConfirmCancelWin;
                }
            }
            return mainWin;
        }
    }
    public CostConfirmCancelWin costConfirmCancelWin
    {
        get
        {
            if (m_CostConfirmCancelWin == null)
            {
                m_CostConfirmCancelWin = Singleton<UIWindowController>.Instance.GetWindow<CostConfirmCancelWin>("CostConfirmCancelWin");
                if (m_CostConfirmCancelWin == null)
                {
                    m_CostConfirmCancelWin = Singleton<UIWindowController>.Instance.OpenWindowSync("CostConfirmCancelWin") as CostConfirmCancelWin;
                }
            }
            return m_CostConfirmCancelWin;
        }
    }
    public NetConfirmCancelWin MNetConfirmCancelWin
    {
        get
        {
            if (mNetConfirmCancelWin == null)
            {
                mNetConfirmCancelWin = Singleton<UIWindowController>.Instance.GetWindow<NetConfirmCancelWin>("NetConfirmCancelWin");
                if (mNetConfirmCancelWin == null) 
                {
                    mNetConfirmCancelWin = Singleton<UIWindowController>.Instance.OpenWindowSync("NetConfirmCancelWin") as NetConfirmCancelWin;
                }
            }
            return mNetConfirmCancelWin;
        }
    }

    public DownloadPromptWin MDownloadPromptWin
    {
        get
        {
            if (mDownloadPromptWin == null)
            {
                mDownloadPromptWin = Singleton<UIWindowController>.Instance.GetWindow<DownloadPromptWin>("DownloadPromptWin");
                if (mDownloadPromptWin == null)
                {
                    // Unlike the other three, this window is opened from Resources rather than
                    // with OpenWindowSync.
                    mDownloadPromptWin = Singleton<UIWindowController>.Instance.OpenWindowFromResources("DownloadPromptWin") as DownloadPromptWin;
                }
            }
            return mDownloadPromptWin;
        }
    }

    public void ShowMessageBox(string _content, string _ensure, string _cancel, Action _ensureEvent, Action _cancelEvent, string title = "", bool isPurchase = false)
    {
        // Goes through MainWin, so the first call can open the window before filling it.
        MainWin.ShowMessageBox(_content, _ensure, _cancel, _ensureEvent, _cancelEvent, title, isPurchase);
    }

    public void ShowCostMessageBox(string _content, Action _cancelCallBack, Action _ensureCallBack, List<int> _costId, List<int> _costNum)
    {
        // The cancel callback comes before the ensure callback, matching
        // CostConfirmCancelWin.ShowMessageBox; swapping them would swap the buttons' actions.
        costConfirmCancelWin.ShowMessageBox(_content, _cancelCallBack, _ensureCallBack, _costId, _costNum);
    }

    public void NetShowMessageBox(string _content, string _ensure, string _cancel, Action _ensureEvent, Action _cancelEvent, string title = "")
    {
        // NetConfirmCancelWin takes no isPurchase flag, so that option exists only for the main
        // prompt.
        MNetConfirmCancelWin.ShowMessageBox(_content, _ensure, _cancel, _ensureEvent, _cancelEvent, title);
    }

    public void DownloadShowMessageBox(string _content, string _ensure, string _cancel, Action _ensureEvent, Action _cancelEvent, string title = "")
    {
        MDownloadPromptWin.ShowMessageBox(_content, _ensure, _cancel, _ensureEvent, _cancelEvent, title);
    }
}
