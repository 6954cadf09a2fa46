/*
 * A clickable bubble that hangs over a building's mount point in the main city. Init picks the
 * bubble effect for the bubble type from the building's data and scales it for the screen.
 * LateUpdate re-projects the bubble each frame while the main city camera is enabled. A click is
 * always reported, then forwarded to the building controller unless the guide limits input to
 * another building. OnAwake must have found the icon before Init, which plays the effect on it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildingSuspendedTipCtrl : FollowGameObject, IPointerClickHandler {

    private float pixelOffset;
    private GameObject goIcon;
    /// <summary>
    /// Given in Init; the click handler reads its building type and calls it.
    /// </summary>
    private BuildingController buildingController;

    /// <summary>
    /// Reset in every Init; stays null for UnLock and for any type not in the switch.
    /// </summary>
    private EffectCtrl effectGo = null;

    public EffectCtrl EffectGo {
        get {
            return effectGo;
        }
    }

    public void Init(BuildingBubble _type, int _buildingId, BuildingController _buildingCtrl, Vector3 _offset) {
        buildingController = _buildingCtrl;
        // Follows the building's mount point rather than its root transform.
        followObj = buildingController.MountPoint;
        offset = _offset;
        pixelOffset = RefGeneral.GetFloatValue("BuildingTipSuspendedOffset", 0);

        // Parents the bubble under the bubble container with zero position, identity rotation and
        // unit scale.
        transform.SetParentEx(SingletonMonoBehaviour<UIRootTwoD>.Instance.mainCityBubbleContainer.transform, Vector3.zero, Quaternion.identity, Vector3.one);

        RefBuildingInfo refInfo = RefBuildingInfo.GetRefData(_buildingId);

        effectGo = null;
        switch (_type) {
            // UnLock plays no effect; every other listed type plays either the preferred or the
            // flexible bubble effect of this building on the icon.
            case BuildingBubble.UnLock:
                break;
            case BuildingBubble.StationReward:
                effectGo = Singleton<SFXPlay>.Instance.PlayUIEffect(goIcon, refInfo.PreferredBubbleEffect);
                break;
            case BuildingBubble.StationableOrUpgrade:
                effectGo = Singleton<SFXPlay>.Instance.PlayUIEffect(goIcon, refInfo.FlexibleBubbleEffect);
                break;
            case BuildingBubble.LuckDraw:
                effectGo = Singleton<SFXPlay>.Instance.PlayUIEffect(goIcon, refInfo.PreferredBubbleEffect);
                break;
            case BuildingBubble.ActivityLuckDraw:
                effectGo = Singleton<SFXPlay>.Instance.PlayUIEffect(goIcon, refInfo.FlexibleBubbleEffect);
                break;
            case BuildingBubble.Mystery:
                effectGo = Singleton<SFXPlay>.Instance.PlayUIEffect(goIcon, refInfo.PreferredBubbleEffect);
                break;
            case BuildingBubble.Mail:
                effectGo = Singleton<SFXPlay>.Instance.PlayUIEffect(goIcon, refInfo.PreferredBubbleEffect);
                break;
            case BuildingBubble.NewUGCRecord:
                effectGo = Singleton<SFXPlay>.Instance.PlayUIEffect(goIcon, refInfo.FlexibleBubbleEffect);
                break;
            case BuildingBubble.NewUGCResource:
                effectGo = Singleton<SFXPlay>.Instance.PlayUIEffect(goIcon, refInfo.PreferredBubbleEffect);
                break;
            case BuildingBubble.Activity:
                effectGo = Singleton<SFXPlay>.Instance.PlayUIEffect(goIcon, refInfo.PreferredBubbleEffect);
                break;
            case BuildingBubble.ActivitySecond:
                effectGo = Singleton<SFXPlay>.Instance.PlayUIEffect(goIcon, refInfo.FlexibleBubbleEffect);
                break;
        }

        if (effectGo != null) {
            // Undoes screen scaling on the particles only: with a screen scale of 2, the effect is
            // scaled by 0.5.
            Singleton<SFXPlay>.Instance.ScaleEffectOnlyParticleSystem(effectGo, 1 / SingletonMonoBehaviour<CatGame>.Instance.ScreenScale);
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(this.gameObject);

        // Unless every building accepts input, only the building the guide currently points at
        // gets the click; the interaction report above is still sent.
        if (Singleton<GameGuideManager>.Instance.CurrentBuilding != buildingController.buildingType
            && !BuildingController.IsAllBuildingAcceptInput) {
            return;
        }
        buildingController.ExcuteClick();
    }

    protected override void OnAwake() {
        base.OnAwake();
        // Looked up in OnAwake, because Init plays the effect on it.
        goIcon = transform.Find("Img_Icon").gameObject;
    }

    protected override void LateUpdate() {
        // Skips positioning while the main city camera is disabled, so the bubble keeps its last
        // screen position.
        if (followObj != null && CameraManager.MainCityCamera.enabled) {
            transform.position = UI3DWidgetManager.WorldToUgui(followObj.position + offset, CameraManager.MainCityCamera);
            // Raises the bubble by the configured pixel offset and zeroes z.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + pixelOffset, 0);
        }
    }

    override protected void OnDestroy() {
        // Stops effects on the icon and on the bubble itself before the base teardown.
        Singleton<SFXPlay>.Instance.Stop(goIcon);
        Singleton<SFXPlay>.Instance.Stop(gameObject);
        base.OnDestroy();
    }
}
