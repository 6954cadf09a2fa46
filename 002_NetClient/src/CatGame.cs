using UnityEngine;

/// <summary>
/// The component on the Game/CatGame object that Launch creates: the game's central object, kept
/// across scene loads. It owns the game's time scale and the screen scale against the UI's design
/// height; switching between the main city, the guild and dungeons, and going back to the login,
/// are in CatGame.Stage.cs. A scene run on its own has no CatGame: that is a unit test run.
/// </summary>
public partial class CatGame : SingletonMonoBehaviour<CatGame>
{
    /// <summary>
    /// Height of the UI's design resolution (the canvas scaler matches height).
    /// </summary>
    const float DesignHeight = 1080f;

    /// <summary>
    /// Set by the UGC test dungeon so UGC code takes its test paths.
    /// </summary>
    public static bool isUGCTest = false;

    /// <summary>
    /// Set when the application is quitting; windows then skip their closing work because the
    /// objects they would touch may be gone.
    /// </summary>
    public static bool GameQuited = false;

    /// <summary>
    /// The normal time scale, which the game returns to after a pause or a slow motion.
    /// </summary>
    public static float CachedTimeScale = 1f;

    /// <summary>
    /// The engine's time scale: 0 pauses the game, 1 is normal speed.
    /// </summary>
    public static float CurrentTimeScale
    {
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
    }

    /// <summary>
    /// True when no CatGame exists, as when a scene is run on its own for testing.
    /// </summary>
    public static bool IsUnitTest()
    {
        return !IsValid();
    }

    /// <summary>
    /// Screen pixels per UI unit: 1 at 1080 pixels high, 2 at 2160.
    /// </summary>
    public float ScreenScale
    {
        get { return Screen.height / DesignHeight; }
    }

    public float ScreenScaleReciprocal
    {
        get { return DesignHeight / Screen.height; }
    }

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    void OnApplicationQuit()
    {
        GameQuited = true;
    }
}
