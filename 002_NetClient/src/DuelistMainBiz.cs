/*
 * Opens the duelist main window and forwards requests to the IDuelistModel taken from
 * PersistentMgr at construction. OpenDuelistMainWin asks for duelist info first and opens the
 * window only when that request succeeds; otherwise it just logs an error.
 */
using NetClient;

public class DuelistMainBiz : CatBizBase
{
    public DuelistMainBiz()
    {
        Model = Singleton<PersistentMgr>.Instance.GetInterface<IDuelistModel>();
    }

    public IDuelistModel Model;

    public static void OpenDuelistMainWin(System.Action _callBack)
    {
        var biz = new DuelistMainBiz();
        biz.ReqDuelistInfo((success) =>
        {
            if (success)
            {
                // Once the window is open, every other window is closed before the optional
                // callback runs.
                Singleton<UIWindowController>.Instance.OpenWindow(DuelistMainWin.WinName, biz,(win)=>
                {
                    Singleton<UIWindowController>.Instance.CloseAllOtherWindow(DuelistMainWin.WinName);
                    if (_callBack != null) { _callBack(); }
                });
            }
            else
            {
                CatDebugger.LogError("OpenDuelistMainWin err");
            }
        });
        
    }

    public void ReqDuelistInfo(System.Action<bool> _callBack)
    {
        Model.ReqDuelistInfo((success) =>
        {
            if (_callBack != null) { _callBack(success); }
        });
    }

    protected override void OnAfterReconnected()
    {

    }

    public void QueryInChallengeDur(System.Action<bool> _cb)
    {
        Model.QueryInChallengeDur(_cb);
    }

}
