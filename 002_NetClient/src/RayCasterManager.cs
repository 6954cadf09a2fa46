/*
 * Keeps lazily cached references to the scene physics raycasters and the UI graphic raycasters,
 * and switches input raycasting off and back on as a group. ShutUpAllRaycaster first calls
 * RecordRaycasterState to copy each tracked raycaster's enabled flag into the *_enabled statics,
 * then disables them along with the tips raycaster; RestoreRaycasterState writes those saved flags
 * back. The main city, world map and luck draw physics raycasters take part in record, disable,
 * restore and open only while StageMgr's current stage is a MainStage. Shut and restore are meant
 * to be paired: calling ShutUpAllRaycaster twice in a row records the already disabled state, and
 * the next restore then leaves those raycasters off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class RayCasterManager
{
    /// <summary>
    /// Cached after the first lookup; the null test uses Unity's object equality, so a destroyed
    /// component reads as null and is looked up again on the next access, and the same holds for
    /// every getter below.
    /// </summary>
    private static PhysicsRaycaster mainCityPhysicRaycaster;
    public static PhysicsRaycaster MainCityPhysicRaycaster
    {
        get
        {
            if (null == mainCityPhysicRaycaster)
            {
                // Unlike the other physics getters, which use GetComponent and so return null when
                // the camera has no PhysicsRaycaster, this one goes through
                // UGUITool.AddMissingComponent on the main city camera.
                mainCityPhysicRaycaster = mainCityPhysicRaycaster = UGUITool.AddMissingComponent<PhysicsRaycaster>(CameraManager.MainCityCamera);
            }
            return mainCityPhysicRaycaster;
        }
    }
    private static PhysicsRaycaster worldMapPhysicRaycaster;
    public static PhysicsRaycaster WorldMapPhysicRaycaster
    {
        get
        {
            if (null == worldMapPhysicRaycaster)
            {
                worldMapPhysicRaycaster = CameraManager.MainWorldCamera.GetComponent<PhysicsRaycaster>();
            }
            return worldMapPhysicRaycaster;
        }
    }
    private static PhysicsRaycaster ugcEditPhysicRaycaster;
    public static PhysicsRaycaster UGCEditPhysicRaycaster
    {
        get
        {
            if (null == ugcEditPhysicRaycaster)
            {
                ugcEditPhysicRaycaster = CameraManager.UGCBuildingCamera.GetComponent<PhysicsRaycaster>();
            }
            return ugcEditPhysicRaycaster;
        }
    }
    private static PhysicsRaycaster luckDrawPhysicRaycaster;
    public static PhysicsRaycaster LuckDrawPhysicRaycaster
    {
        get
        {
            if (null == luckDrawPhysicRaycaster)
            {
                luckDrawPhysicRaycaster = CameraManager.LuckDrawCamera.GetComponent<PhysicsRaycaster>();
            }
            return luckDrawPhysicRaycaster;
        }
    }
    //hero exhibition
    private static PhysicsRaycaster heroExhibitionPhysicRaycaster;
    public static PhysicsRaycaster HeroExhibitionPhysicRaycaster
    {
        get
        {
            if (null == heroExhibitionPhysicRaycaster)
            {
                heroExhibitionPhysicRaycaster = CameraManager.HeroExhibitiomCamera.GetComponent<PhysicsRaycaster>();
            }
            return heroExhibitionPhysicRaycaster;
        }
    }

    /// <summary>
    /// The UI raycasters are read from fields of the UIRootTwoD or UIRootThreeD singletons, so the
    /// matching singleton instance must exist when a getter is first used.
    /// </summary>
    private static GraphicRaycaster ui2DOperationRaycaster;
    public static GraphicRaycaster UI2DOperationRaycaster
    {
        get
        {
            if (null == ui2DOperationRaycaster)
            {
                ui2DOperationRaycaster = SingletonMonoBehaviour<UIRootTwoD>.Instance.operationRaycaster;
            }
            return ui2DOperationRaycaster;
        }
    }
    private static GraphicRaycaster ui2DNormalRaycaster;
    public static GraphicRaycaster UI2DNormalRaycaster
    {
        get
        {
            if (null == ui2DNormalRaycaster)
            {
                ui2DNormalRaycaster = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalRaycaster;
            }
            return ui2DNormalRaycaster;
        }
    }
    private static GraphicRaycaster ui2DModalRaycaster;
    public static GraphicRaycaster UI2DModalRaycaster
    {
        get
        {
            if (null == ui2DModalRaycaster)
            {
                ui2DModalRaycaster = SingletonMonoBehaviour<UIRootTwoD>.Instance.modalRaycaster;
            }
            return ui2DModalRaycaster;
        }
    }
    private static GraphicRaycaster ui3DNormalRaycaster;
    public static GraphicRaycaster UI3DNormalRaycaster
    {
        get
        {
            if (null == ui3DNormalRaycaster)
            {
                ui3DNormalRaycaster = SingletonMonoBehaviour<UIRootThreeD>.Instance.normalRaycaster;
            }
            return ui3DNormalRaycaster;
        }
    }
    private static GraphicRaycaster ui3DModelRaycaster;
    public static GraphicRaycaster UI3DModalRaycaster
    {
        get
        {
            if (null == ui3DModelRaycaster)
            {
                ui3DModelRaycaster = SingletonMonoBehaviour<UIRootThreeD>.Instance.modalRaycaster;
            }
            return ui3DModelRaycaster;
        }
    }
    /// <summary>
    /// The tips raycaster is turned off by ShutUpAllRaycaster and on by OpenAllRaycaster, but it
    /// has no saved flag, so RestoreRaycasterState does not touch it.
    /// </summary>
    private static GraphicRaycaster tipsRaycaster;
    public static GraphicRaycaster TipsRaycaster
    {
        get
        {
            if (null == tipsRaycaster)
            {
                tipsRaycaster = SingletonMonoBehaviour<UIRootTwoD>.Instance.tipRaycaster;
            }
            return tipsRaycaster;
        }
    }

    /// <summary>
    /// Saved enabled states, written by RecordRaycasterState and read back by
    /// RestoreRaycasterState; they start false, so a restore before any record disables the UI
    /// raycasters.
    /// </summary>
    private static bool MainCityPhysicRaycaster_enabled = false;
    private static bool WorldMapPhysicRaycaster_enabled = false;
    private static bool LuckDrawPhysicRaycaster_enabled = false;
    private static bool UGCOverLookPhysicRaycaster_enabled = false;
    private static bool HeroExhibitionPhysicRaycaster_enabled = false;

    private static bool UI2DOperationRaycaster_enabled = false;
    private static bool UI2DNormalRaycaster_enabled = false;
    private static bool UI2DModalRaycaster_enabled = false;

    private static bool UI3DNormalRaycaster_enabled = false;
    private static bool UI3DModalRaycaster_enabled = false;

    public static void RecordRaycasterState()
    {
        // Outside a MainStage the three physics flags keep whatever was saved last, while the five
        // UI flags are refreshed on every call.
        if (Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            MainCityPhysicRaycaster_enabled = MainCityPhysicRaycaster.enabled;
            WorldMapPhysicRaycaster_enabled = WorldMapPhysicRaycaster.enabled;
            LuckDrawPhysicRaycaster_enabled = LuckDrawPhysicRaycaster.enabled;
        }

        UI2DOperationRaycaster_enabled = UI2DOperationRaycaster.enabled;
        UI2DNormalRaycaster_enabled = UI2DNormalRaycaster.enabled;
        UI2DModalRaycaster_enabled = UI2DModalRaycaster.enabled;
        UI3DNormalRaycaster_enabled = UI3DNormalRaycaster.enabled;
        UI3DModalRaycaster_enabled = UI3DModalRaycaster.enabled;
    }

    public static void ShutUpAllRaycaster()
    {
        // Recording happens before anything is disabled, so the saved flags hold the state the
        // caller wants back.
        RecordRaycasterState();
        if (Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            MainCityPhysicRaycaster.enabled = false;
            WorldMapPhysicRaycaster.enabled = false;
            LuckDrawPhysicRaycaster.enabled = false;
        }

        UI2DOperationRaycaster.enabled = false;
        UI2DNormalRaycaster.enabled = false;
        UI2DModalRaycaster.enabled = false;

        UI3DNormalRaycaster.enabled = false;
        UI3DModalRaycaster.enabled = false;

        TipsRaycaster.enabled = false;
    }
    /// <summary>
    /// This setter and SetUI2DOperationRaycaster change only the live component, not the saved
    /// flags, so a later RestoreRaycasterState overwrites what they set.
    /// </summary>
    public static void SetUI2DModalRaycaster(bool _isOpen)
    {
        UI2DModalRaycaster.enabled = _isOpen;
    }

    public static void RestoreRaycasterState()
    {
        if (Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            MainCityPhysicRaycaster.enabled = MainCityPhysicRaycaster_enabled;
            WorldMapPhysicRaycaster.enabled = WorldMapPhysicRaycaster_enabled;
            LuckDrawPhysicRaycaster.enabled = LuckDrawPhysicRaycaster_enabled;
        }

        UI2DOperationRaycaster.enabled = UI2DOperationRaycaster_enabled;
        UI2DNormalRaycaster.enabled = UI2DNormalRaycaster_enabled;
        UI2DModalRaycaster.enabled = UI2DModalRaycaster_enabled;

        UI3DNormalRaycaster.enabled = UI3DNormalRaycaster_enabled;
        UI3DModalRaycaster.enabled = UI3DModalRaycaster_enabled;

        // Re-recording after the restore makes the saved flags match the live components, so a
        // second RestoreRaycasterState reapplies the same state.
        RecordRaycasterState();
    }

    /// <summary>
    /// Enables each raycaster that ShutUpAllRaycaster disables without touching the saved flags, so
    /// a following RestoreRaycasterState can still switch some of them back off.
    /// </summary>
    public static void OpenAllRaycaster()
    {
        if (Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            MainCityPhysicRaycaster.enabled = true;
            WorldMapPhysicRaycaster.enabled = true;
            LuckDrawPhysicRaycaster.enabled = true;
        }

        TipsRaycaster.enabled = true;

        UI2DOperationRaycaster.enabled = true;
        UI2DNormalRaycaster.enabled = true;
        UI2DModalRaycaster.enabled = true;

        UI3DNormalRaycaster.enabled = true;
        UI3DModalRaycaster.enabled = true;
    }

    /// <summary>
    /// The tips raycaster has no saved flag, so the value set here stays until the next shut, open
    /// or set call.
    /// </summary>
    public static void SetTipRaycaster(bool _isop)
    {
        TipsRaycaster.enabled = _isop;
    }

    public static void SetUI2DOperationRaycaster(bool _isop)
    {
        UI2DOperationRaycaster.enabled = _isop;
    }
}
