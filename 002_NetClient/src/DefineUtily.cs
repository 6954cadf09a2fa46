using UnityEngine;

/// <summary>
/// Which kind of build is running, read from the engine at run time.
/// </summary>
public static class DefineUtily
{
    public static bool IsEditor()
    {
        return Application.isEditor;
    }

    public static bool IsANDROID()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static bool IsIPHONE()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    /// <summary>
    /// Full-screen movies play only on the phone players (Handheld.PlayFullScreenMovie).
    /// </summary>
    public static bool VideoAllow()
    {
        return IsANDROID() || IsIPHONE();
    }
}
