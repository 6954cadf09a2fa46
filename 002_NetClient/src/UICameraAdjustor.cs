/*
 * Classifies the screen as portrait 9:16 or landscape 16:9, stores the design size and a height
 * correction factor in static fields, and applies that factor to every enabled camera.
 * CalcResolution must run before AdjustScreen, DeltaHeight or GetResolution are read; until then
 * the fields hold 0, 0, 1 and 9:16. IsHD picks the quality tier from debug overrides and the
 * quality setting, and GetMainGameViewSize reads the editor Game view size through reflection.
 */
using System.Reflection;
using UnityEngine;

public class UICameraAdjustor : MonoBehaviour
{
    public enum ResolutionRatio
    {
        Ratio_9_16 = 0,
        Ratio_16_9 = 1
    }
    private static int      showWidth = 0;
    private static int      showHeight = 0;
    private static float    deltaHeight = 1;
    private static ResolutionRatio resolution = ResolutionRatio.Ratio_9_16;

    public static int ShowWidth
    {
        get { return showWidth; }
    }
    public static int ShowHeight
    {
        get { return showHeight; }
    }
    public static float DeltaHeight
    {
        get { return deltaHeight; }
    }
    public static ResolutionRatio Resolution
    {
        get { return resolution; }
    }


    public static bool IsHD()
    {
        // Force_HD wins over Force_ND; otherwise Med quality and below count as not HD.
        if (DebugWindow.Force_HD)
        {
            return true;
        }
        if (DebugWindow.Force_ND)
        {
            return false;
        }

        var quaLevel = Singleton<CatQualitySetting>.Instance.GetQualityLevel();
        if (quaLevel <= QualityLevel.Med)
            return false;
        return true;
    }
    public static string GetResolution()
    {
        // The debug override reports 9_16 even if the stored ratio is 16:9.
        if (DebugWindow.ForceRes_9_16)
        {
            return "9_16";
        }
        switch (resolution)
        {
            case ResolutionRatio.Ratio_9_16:
                return "9_16";
            case ResolutionRatio.Ratio_16_9:
                return "16_9";
            default:
                return "9_16";
        }
    }
    public static void CalcResolution()
    {
        // Integer percentage of width over height, truncated: 1080x1920 gives 56 (portrait) and
        // 1920x1080 gives 177 (landscape).
        int ratio = 100 * Screen.width / Screen.height;
        CatDebugger.LogWarning(string.Format("width:{0}, height:{1}", Screen.width, Screen.height));

        if (DebugWindow.ForceRes_9_16)
        {
            RecordScreenData(9, 16, ResolutionRatio.Ratio_9_16);
            return;
        }

        // 57 and below counts as portrait 9:16; anything wider counts as landscape 16:9.
        if (ratio <= 57)
        {
            // 9:16
            RecordScreenData(9, 16, ResolutionRatio.Ratio_9_16);
            return;
        }
        else
        {
            // 16:9
            RecordScreenData(16, 9, ResolutionRatio.Ratio_16_9);
            return;
        }
    }
    static void RecordScreenData(int _width, int _height, ResolutionRatio _ratio)
    {
        showWidth = _width;
        showHeight = _height;
        resolution = _ratio;
        Vector2 deviceRatio = new Vector2(Screen.width, Screen.height);
        // Device aspect divided by design aspect: 1080x1920 against 9:16 gives 1.0, 1125x2436
        // gives 18000/21924, about 0.82, and 2560x1080 against 16:9 gives about 1.33.
        deltaHeight = (deviceRatio.x * showHeight) / (deviceRatio.y * showWidth);
    }


    /// <summary>
    /// 调整屏幕显示内容到合适的显示区域
    /// </summary>
    public static void AdjustScreen()
    {
        // Camera.allCameras lists only enabled cameras, so a camera enabled later is not adjusted
        // until this runs again.
        Camera[] cameras = Camera.allCameras;
        for (int i = 0, imax = cameras.Length; i < imax; ++i)
        {
            Camera c = cameras[i];
            c.AdjustScreen(UICameraAdjustor.DeltaHeight);
        }
    }



    static MethodInfo s_GetSizeOfMainGameView;
    static Vector2 mGameSize = Vector2.one;
    static int mSizeFrame = -1;
    /// <summary>
    /// Native resolution of the screen (as a floating point value).
    /// </summary>

    static public Vector2 GetMainGameViewSize()
    {
        int frame = Time.frameCount;

        // The size is fetched at most once per frame and cached in mGameSize.
        if (mSizeFrame != frame)
        {
            mSizeFrame = frame;

            if (s_GetSizeOfMainGameView == null)
            {
                // The method info is looked up once and kept in s_GetSizeOfMainGameView.
                System.Type type = System.Type.GetType("UnityEditor.GameView,UnityEditor");
                s_GetSizeOfMainGameView = type.GetMethod("GetSizeOfMainGameView", BindingFlags.NonPublic | BindingFlags.Static);
            }
            mGameSize = (Vector2)s_GetSizeOfMainGameView.Invoke(null, null);
        }
        return mGameSize;
    }
}
