/*
 * Keeps a rolling in-memory text log and, while the static isOpen flag is set, draws a debug panel
 * with Unity's immediate-mode GUI. AddLog and AddLogOrig append to one static buffer, and the
 * panel shows that buffer in a scroll view beside a Close button and toggles for the log switches.
 * All switches except UseLog are stored through LocalSave under their own names, so they persist
 * and are read back on each draw.
 */
using UnityEngine;

/// <summary>
/// Debug.Log相关的强化调试工具
/// </summary>
public class DebugLog : MonoBehaviour
{
    /// <summary>
    /// 缓存历史日志的数量上限
    /// </summary>
    private const int LogTextLimitSize = 1024 * 100;

    /// <summary>
    /// 日志记录面板
    /// </summary>
    private Vector2 scrollValue = Vector2.zero;

    /// <summary>
    /// 是否开启日志记录面板
    /// </summary>
    public static bool isOpen = false;

    /// <summary>
    /// 记录日志的字符串
    /// </summary>
    private static string recordString = string.Empty;

    /// <summary>
    /// 添加一条日志信息
    /// </summary>
    /// <param name="msg">消息</param>
    public static void AddLog(string msg)
    {
        // Adds CRLF so each AddLog call becomes its own line in the panel; AddLogOrig appends the
        // text as given, so a caller can build one line from several pieces.
        AddLogOrig(msg + "\r\n");
    }

    public static void AddLogOrig(string msg)
    {
        recordString += msg;
        // The cap counts characters (1024 * 100 = 102400). The check runs after appending, so a
        // single message longer than the cap is itself cut.
        if(recordString.Length > LogTextLimitSize)
        {
            // Keeps only the newest LogTextLimitSize characters. At length 102410 this is
            // Substring(10, 102400), which drops the 10 oldest characters, possibly in mid-line.
            recordString = recordString.Substring(recordString.Length - LogTextLimitSize, LogTextLimitSize);
        }
    }

    #region Get/Set Property
    /// <summary>
    /// 是否启用日志功能
    /// </summary>
    /// <value><c>True</c> if use log; otherwise, <c>False</c>.</value>
    public static bool UseLog
    {
        // The getter reads only CatDebugger's flag, while the setter writes both that flag and the
        // Lua debugger's, so the two stay in step when changed here.
        get { return CatDebugger.useLog; }
        set { CatDebugger.useLog = value; LuaInterface.Debugger.useLog = value; }
    }

    /// <summary>
    /// 是否输出Debug.Log
    /// </summary>
    /// <value><c>True</c> if render_ debug; otherwise, <c>False</c>.</value>
    public static bool Render_Debug
    {
        // Stored by key in LocalSave, so the choice survives restarts; the panel reads and writes
        // it on every GUI pass.
        get { return LocalSave.GetBool("Render_Debug"); }
        set { LocalSave.SetBool("Render_Debug", value); }
    }

    /// <summary>
    /// 是否输出Debug.LogWarning
    /// </summary>
    /// <value><c>True</c> if render_ warning; otherwise, <c>False</c>.</value>
    public static bool Render_Warning
    {
        get { return LocalSave.GetBool("Render_Warning"); }
        set { LocalSave.SetBool("Render_Warning", value); }
    }

    /// <summary>
    /// 是否输出Debug.LogError
    /// </summary>
    /// <value><c>True</c> if render_ error; otherwise, <c>False</c>.</value>
    public static bool Render_Error
    {
        get { return LocalSave.GetBool("Render_Error"); }
        set { LocalSave.SetBool("Render_Error", value); }
    }

    /// <summary>
    /// 是否输出红点通知的Debug.Log 由于红点通知系统的公共性  专门为红点通知系统做的开关
    /// </summary>
    /// <value><c>True</c> if show red point log; otherwise, <c>False</c>.</value>
    public static bool IsShowRedPointLog
    {
        get { return LocalSave.GetBool("IsShowRedPointLog"); }
        set { LocalSave.SetBool("IsShowRedPointLog", value); }
    }
    #endregion

    public void OnGUI()
    {
        // Unity can call OnGUI several times a frame, once per GUI event. isOpen is static, so
        // every instance hides or shows together, and the panel's Close button clears it for all
        // of them.
        if (!isOpen)
        {
            return;
        }
        else
        {
            Show_Open();
        }
    }

    private void Show_Open()
    {
        int posX = Screen.width - 150;
        int posY = 10;
        int interval_x = 100;
        // Row height scales with screen height against a 640-pixel reference. Multiplying before
        // dividing keeps integer precision: a 720-pixel screen gives 28800 / 640 = 45.
        int interval_y = 40 * Screen.height / 640;

        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "Close"))
        {
            isOpen = false;
        }
        posY += interval_y;
        // The second advance leaves one empty row between Close and the toggles.
        posY += interval_y;
        // Each toggle takes the current value and writes the returned value back, so the setter
        // runs on every GUI pass, not only on a click.
        UseLog = GUI.Toggle(new Rect(posX, posY, interval_x, interval_y), UseLog, "Use Log");
        posY += interval_y;
        Render_Debug = GUI.Toggle(new Rect(posX, posY, interval_x, interval_y), Render_Debug, "Log");
        posY += interval_y;
        Render_Warning = GUI.Toggle(new Rect(posX, posY, interval_x, interval_y), Render_Warning, "Warning");
        posY += interval_y;
        Render_Error = GUI.Toggle(new Rect(posX, posY, interval_x, interval_y), Render_Error, "Error");
        posY += interval_y;
        IsShowRedPointLog = GUI.Toggle(new Rect(posX, posY, interval_x, interval_y), IsShowRedPointLog, "IsShowRedPointLog");
        posY += interval_y;
        GUILayout.BeginHorizontal();
        // Pushing the layout right by posX - 300 and down by posY places the scroll view 300
        // pixels left of the button column and below the last toggle. Its width of interval_x +
        // 300 lines its right edge up with the buttons.
        GUILayout.Space(posX - 300);
        GUILayout.BeginVertical();
        GUILayout.Space(posY);
        scrollValue = GUILayout.BeginScrollView(scrollValue, false, true, GUILayout.Width(interval_x + 300), GUILayout.Height(200));
        // The TextArea's return value is discarded, so typing into it leaves the buffer unchanged;
        // it only displays the log.
        GUILayout.TextArea(recordString);
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }
    /// <summary>
    /// 针对红点通知系统的打印 
    /// </summary>
    /// <param name="_content"></param>
    public static void ShowRedPointLog(string _content)
    {
        // LocalSave is read on each call, so flipping the switch in the panel takes effect on the
        // next message.
        if (IsShowRedPointLog)
            CatDebugger.Log(_content);
    }
}
