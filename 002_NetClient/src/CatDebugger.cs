using System;
using UnityEngine;

/// <summary>
/// The game's logger over the engine's Debug. useLog switches all logging off; each level also
/// has its own switch kept in the local settings, the keys DebugLog shows and sets as
/// Render_Debug, Render_Warning and Render_Error (CDebug.ApplyConfig copies them from the debug
/// config). Like DebugLog, a switch never set reads as off, so a build logs nothing until its
/// config or the debug panel turns a level on. A message with arguments is a format string:
/// Log("file {0} failed", name).
/// </summary>
public static class CatDebugger
{
    /// <summary>
    /// 是否启用日志功能
    /// Off: nothing is written, whatever the level switches say.
    /// </summary>
    public static bool useLog = true;

    const string RenderDebugKey = "Render_Debug";
    const string RenderWarningKey = "Render_Warning";
    const string RenderErrorKey = "Render_Error";

    public static void Log(object message, params object[] args)
    {
        if (!useLog || !LocalSave.GetBool(RenderDebugKey))
        {
            return;
        }
        Debug.Log(Format(message, args));
    }

    public static void LogWarning(object message, params object[] args)
    {
        if (!useLog || !LocalSave.GetBool(RenderWarningKey))
        {
            return;
        }
        Debug.LogWarning(Format(message, args));
    }

    public static void LogError(object message, params object[] args)
    {
        if (!useLog || !LocalSave.GetBool(RenderErrorKey))
        {
            return;
        }
        Debug.LogError(Format(message, args));
    }

    /// <summary>
    /// Exceptions go out under the error switch, with their stack trace.
    /// </summary>
    public static void LogException(Exception exception)
    {
        if (!useLog || !LocalSave.GetBool(RenderErrorKey))
        {
            return;
        }
        Debug.LogException(exception);
    }

    /// <summary>
    /// Without arguments the message is written as it is, so text holding braces needs no
    /// escaping. A format string that does not match its arguments is written unformatted.
    /// </summary>
    static string Format(object message, object[] args)
    {
        string text = message == null ? "Null" : message.ToString();
        if (args == null || args.Length == 0)
        {
            return text;
        }
        try
        {
            return string.Format(text, args);
        }
        catch (FormatException)
        {
            return text;
        }
    }
}
