/*
 * Hands out pooled UI markers (red dots, plus signs, arrows, quality frames, a candidate-equipment
 * frame, station markers and building-upgrade tips) and takes them back. Each kind has a prefab
 * reference and its own WidgetPool. A Require method gets the prefab, loading it by name through
 * LocalAssetMgr when the reference is null, and asks UI3DWidgetManager.Require for an instance
 * from that pool. It then parents and lays out the instance. The matching Recycle method returns
 * the instance to the same pool, and ClearAll drops prefab references and clears the pools it
 * names, so later requests load the prefabs again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LittleImageTipMgr
{
    /// <summary>
    /// Chooses which plus-sign prefab and pool RequirePlusSign and RecyclePlusSign work with.
    /// </summary>
    public enum PlusColor
    {
        GREEN,
        GRAY
    }
    /// <summary>
    /// Set by the first successful RequireLittleRedDot load and kept until ClearAll resets it to
    /// null.
    /// </summary>
    private static GameObject littleRedDotPrefab = null;
    /// <summary>
    /// Instances handed out by RequireLittleRedDot come from this pool and must go back through
    /// RecycleLittleRedDot.
    /// </summary>
    private static WidgetPool<Image> littleRedDotPool = new WidgetPool<Image>(5);

    /// <summary>
    /// Each colour keeps its own prefab and pool, so a gray plus sign never comes out of the green
    /// pool.
    /// </summary>
    private static GameObject plusSignGreenPrefab = null;
    private static GameObject plusSignGrayPrefab = null;
    private static WidgetPool<Image> greenPlusPool = new WidgetPool<Image>(3);
    private static WidgetPool<Image> grayPlusPool = new WidgetPool<Image>(3);

    /// <summary>
    /// Chooses which arrow prefab and pool RequireArrow and RecycleArrow work with.
    /// </summary>
    public enum ArrowColor
    {
        RED,
        BLUE,
        GREEN,
        ORANGE
    }
    /// <summary>
    /// Passed to RequireObject as the starting prefab reference; ClearAll resets them to null.
    /// </summary>
    private static GameObject redArrowPrefab = null;
    private static GameObject blueArrowPrefab = null;
    private static GameObject greenArrowPrefab = null;
    private static GameObject orangeArrowPrefab = null;
    private static WidgetPool<Image> redArrowPool = new WidgetPool<Image>(3);
    private static WidgetPool<Image> blueArrowPool = new WidgetPool<Image>(3);
    private static WidgetPool<Image> greenArrowPool = new WidgetPool<Image>(3);
    private static WidgetPool<Image> orangeArrowPool = new WidgetPool<Image>(3);

    /// <summary>
    /// One prefab and one pool per QualityType value that RequireQualityFrame handles, six in all.
    /// </summary>
    private static GameObject whiteQualityFramePrefab = null;
    private static GameObject greenQualityFramePrefab = null;
    private static GameObject blueQualityFramePrefab = null;
    private static GameObject purpleQualityFramePrefab = null;
    private static GameObject orangeQualityFramePrefab = null;
    private static GameObject redQualityFramePrefab = null;
    private static WidgetPool<Image> whiteQualityFramePool = new WidgetPool<Image>(10);
    private static WidgetPool<Image> greenQualityFramePool = new WidgetPool<Image>(10);
    private static WidgetPool<Image> blueQualityFramePool = new WidgetPool<Image>(10);
    private static WidgetPool<Image> purpleQualityFramePool = new WidgetPool<Image>(10);
    private static WidgetPool<Image> orangeQualityFramePool = new WidgetPool<Image>(10);
    private static WidgetPool<Image> redQualityFramePool = new WidgetPool<Image>(10);

    /// <summary>
    /// Prefab reference and pool behind RequireEquipSelectedTipFrame and
    /// RecycleEquipSelectedTipFrame.
    /// </summary>
    private static GameObject candidateEquipTipFrame = null;
    private static WidgetPool<Image> candidateEquipTipPool = new WidgetPool<Image>(1);

    /// <summary>
    /// Station markers: recommend, during and selected each have a separate prefab and pool, but
    /// all three are laid out the same way.
    /// </summary>
    private static GameObject stationRecommendPrefab;
   


    private static WidgetPool<Image> stationRecommendPool = new WidgetPool<Image>(2);
    private static GameObject stationDuringPrefab;
    private static WidgetPool<Image> stationDuringPool = new WidgetPool<Image>(2);
    private static GameObject stationSelectedPrefab;
    private static WidgetPool<Image> stationSelectedPool = new WidgetPool<Image>(2);


    /// <summary>
    /// Building-upgrade tips are pooled as FollowGameObject components rather than Image, because
    /// callers assign a target for them to follow.
    /// </summary>
    private static GameObject buildingUpgradeTip01 = null;
    private static WidgetPool<FollowGameObject> buildingUpgradeTipPool01 = new WidgetPool<FollowGameObject>(8);
    private static GameObject buildingUpgradeTip02 = null;
    private static WidgetPool<FollowGameObject> buildingUpgradeTipPool02 = new WidgetPool<FollowGameObject>(8);

    #region 红点

    /// <summary>
    /// Returns a red dot pinned inside the top-right corner of _parent, or null when the prefab
    /// cannot be loaded.
    /// </summary>
    public static Image RequireLittleRedDot(RectTransform _parent)
    {
        // The prefab is looked up by name only while the field is still null, so later calls reuse
        // the loaded reference.
        if (littleRedDotPrefab == null)
            littleRedDotPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Img_LittleRedDot", false, true);
        if (littleRedDotPrefab == null)
        {
            CatDebugger.Log(string.Format("It doesn't exist resource <color=yellow>Img_LittleRedDot</color>"));
            return null;
        }

        // The instance comes from littleRedDotPool, and the caller should hand it back with
        // RecycleLittleRedDot.
        Image tmpLittleRedDot = UI3DWidgetManager.Require<Image>(littleRedDotPool, littleRedDotPrefab);
        // The parent is set before the scale is reset: SetParent keeps world scale by default,
        // which could leave a non-unit local scale under a scaled parent.
        tmpLittleRedDot.transform.SetParent(_parent);
        tmpLittleRedDot.transform.localScale = Vector3.one;
        // Both anchors at (1,1) tie the dot to the parent's top-right corner regardless of the
        // parent's size.
        tmpLittleRedDot.rectTransform.anchorMin = tmpLittleRedDot.rectTransform.anchorMax = Vector2.one;
        // Offsetting by half the dot's own size moves it inward. For a 20x20 dot the position is
        // (-10,-10), so with a centred pivot its edges meet the parent's top and right edges.
        tmpLittleRedDot.rectTransform.anchoredPosition3D = new Vector3(-tmpLittleRedDot.rectTransform.rect.width * 0.5f, -tmpLittleRedDot.rectTransform.rect.height * 0.5f, 0);
        return tmpLittleRedDot;
    }
    public static void RecycleLittleRedDot(Image _littleRedDot)
    {
        littleRedDotPool.Recycle(_littleRedDot);
    }
    #endregion
    #region PlusSign

    /// <summary>
    /// Returns a plus sign centred in _parent, taken from the pool of the requested colour (green
    /// by default). Returns null if that colour's prefab cannot be loaded.
    /// </summary>
    public static Image RequirePlusSign(RectTransform _parent, PlusColor _plusColor = PlusColor.GREEN)
    {
        Image tmpPlusSign = null;
        switch (_plusColor)
        {
            // Each branch loads and keeps its own prefab and returns before any layout when the
            // load fails.
            case PlusColor.GRAY:
                if (plusSignGrayPrefab == null)
                    plusSignGrayPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Img_GrayPlusSign", false, true);
                if (plusSignGrayPrefab == null)
                {
                    CatDebugger.Log(string.Format("It doesn't exist resource <color=gray>Img_GrayPlusSign</color>"));
                    return null;
                }
                tmpPlusSign = UI3DWidgetManager.Require<Image>(grayPlusPool, plusSignGrayPrefab);
                break;
            case PlusColor.GREEN:
                if (plusSignGreenPrefab == null)
                    plusSignGreenPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Img_GreenPlusSign", false, true);
                if (plusSignGreenPrefab == null)
                {
                    CatDebugger.Log(string.Format("It doesn't exist resource <color=green>Img_GrayPlusSign</color>"));
                    return null;
                }
                tmpPlusSign = UI3DWidgetManager.Require<Image>(greenPlusPool, plusSignGreenPrefab);
                break;
        }
        // The parent is set first, then the scale is reset to one so the parent's scale does not
        // carry over.
        tmpPlusSign.transform.SetParent(_parent);
        tmpPlusSign.transform.localScale = Vector3.one;
        // Anchors at (0.5,0.5) with a zero position place the sign's pivot at the parent's centre.
        tmpPlusSign.rectTransform.anchorMin = tmpPlusSign.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        tmpPlusSign.rectTransform.anchoredPosition3D = Vector3.zero;
        return tmpPlusSign;
    }
    /// <summary>
    /// Pass the same colour used in RequirePlusSign, so the sign returns to the pool it came from.
    /// </summary>
    public static void RecyclePlusSign(Image _plusSign, PlusColor _plusColor = PlusColor.GREEN)
    {
        switch (_plusColor)
        {
            case PlusColor.GRAY:
                grayPlusPool.Recycle(_plusSign);
                break;
            case PlusColor.GREEN:
                greenPlusPool.Recycle(_plusSign);
                break;
        }
    }
    #endregion
    #region Arrow
    /// <summary>
    /// Returns an arrow of the given colour, placed inside the top-right corner of _parent with the
    /// same anchoring and half-size offset as the red dot.
    /// </summary>
    public static Image RequireArrow(RectTransform _parent, ArrowColor _colorType)
    {
        Image tmpArrow = null;
        switch (_colorType)
        {
            case ArrowColor.RED:
                // RequireObject is handed the prefab field, the pool and the resource name to load
                // by when the reference is null.
                tmpArrow = RequireObject<Image>(redArrowPool, redArrowPrefab, "Img_RedArrow");
                break;
            case ArrowColor.GREEN:
                tmpArrow = RequireObject<Image>(greenArrowPool, greenArrowPrefab, "Img_GreenArrow");
                break;
            case ArrowColor.BLUE:
                tmpArrow = RequireObject<Image>(blueArrowPool, blueArrowPrefab, "Img_BlueArrow");
                break;
            case ArrowColor.ORANGE:
                tmpArrow = RequireObject<Image>(orangeArrowPool, orangeArrowPrefab, "Img_OrangeArrow");
                break;
        }
        // Layout runs after the switch, so it is the same for every colour.
        tmpArrow.transform.SetParent(_parent);
        tmpArrow.transform.localScale = Vector3.one;
        tmpArrow.rectTransform.anchorMin = tmpArrow.rectTransform.anchorMax = Vector2.one;
        tmpArrow.rectTransform.anchoredPosition3D = new Vector3(-tmpArrow.rectTransform.rect.width * 0.5f, -tmpArrow.rectTransform.rect.height * 0.5f, 0);
        return tmpArrow;
    }
    /// <summary>
    /// The colour must match the one passed to RequireArrow, so the arrow goes back into the pool
    /// it was taken from.
    /// </summary>
    public static void RecycleArrow(Image _arrow, ArrowColor _colorType)
    {
        switch (_colorType)
        {
            case ArrowColor.RED:
                redArrowPool.Recycle(_arrow);
                break;
            case ArrowColor.GREEN:
                greenArrowPool.Recycle(_arrow);
                break;
            case ArrowColor.BLUE:
                blueArrowPool.Recycle(_arrow);
                break;
            case ArrowColor.ORANGE:
                orangeArrowPool.Recycle(_arrow);
                break;
        }
    }
    #endregion

    #region QualityFrame
    /// <summary>
    /// Returns a frame for the given quality that is stretched to cover _parent exactly.
    /// </summary>
    public static Image RequireQualityFrame(RectTransform _parent, QualityType _quality)
    {
        Image tmpQualityFrame = null;
        switch (_quality)
        {
            case QualityType.White:
                tmpQualityFrame = RequireObject<Image>(whiteQualityFramePool, whiteQualityFramePrefab, "Img_WhiteQualityFrame");
                break;
            case QualityType.Green:
                tmpQualityFrame = RequireObject<Image>(greenQualityFramePool, greenQualityFramePrefab, "Img_GreenQualityFrame");
                break;
            case QualityType.Blue:
                tmpQualityFrame = RequireObject<Image>(blueQualityFramePool, blueQualityFramePrefab, "Img_BlueQualityFrame");
                break;
            case QualityType.Purple:
                tmpQualityFrame = RequireObject<Image>(purpleQualityFramePool, purpleQualityFramePrefab, "Img_PurpleQualityFrame");
                break;
            case QualityType.Orange:
                tmpQualityFrame = RequireObject<Image>(orangeQualityFramePool, orangeQualityFramePrefab, "Img_OrangeQualityFrame");
                break;
            case QualityType.Red:
                tmpQualityFrame = RequireObject<Image>(redQualityFramePool, redQualityFramePrefab, "Img_RedQualityFrame");
                break;
        }
        // After reparenting, the local scale is reset so the frame's size comes only from its
        // anchors.
        tmpQualityFrame.transform.SetParent(_parent);
        tmpQualityFrame.transform.localScale = Vector3.one;
        // Anchors spanning 0 to 1, combined with a zero position and zero sizeDelta, make the
        // frame's rect equal to the parent's rect at any parent size.
        tmpQualityFrame.rectTransform.anchorMin = Vector2.zero;
        tmpQualityFrame.rectTransform.anchorMax = Vector2.one;
        tmpQualityFrame.rectTransform.anchoredPosition3D = Vector3.zero;
        tmpQualityFrame.rectTransform.sizeDelta = Vector2.zero;
        return tmpQualityFrame;
    }
    /// <summary>
    /// Pass the same QualityType used when requiring the frame; each quality has its own pool.
    /// </summary>
    public static void RecycleQualityFrame(Image _qualityFrame, QualityType _quality)
    {
        switch (_quality)
        {
            case QualityType.White:
                whiteQualityFramePool.Recycle(_qualityFrame);
                break;
            case QualityType.Green:
                greenQualityFramePool.Recycle(_qualityFrame);
                break;
            case QualityType.Blue:
                blueQualityFramePool.Recycle(_qualityFrame);
                break;
            case QualityType.Purple:
                purpleQualityFramePool.Recycle(_qualityFrame);
                break;
            case QualityType.Orange:
                orangeQualityFramePool.Recycle(_qualityFrame);
                break;
            case QualityType.Red:
                redQualityFramePool.Recycle(_qualityFrame);
                break;
        }
    }

    #endregion

    #region EquipSelectedTipFrame
    /// <summary>
    /// Returns the candidate-equipment frame under _parent, drawn behind the parent's other
    /// children and slightly enlarged.
    /// </summary>
    public static Image RequireEquipSelectedTipFrame(RectTransform _parent)
    {
        Image result = null;
        result = RequireObject<Image>(candidateEquipTipPool, candidateEquipTipFrame, "Img_CandidateEquipTipFrame");
        // Reparenting goes through UGUITool.SwitchParent here, unlike the plain SetParent calls in
        // the other Require methods.
        UGUITool.SwitchParent(_parent, result.transform);
        // Moving the frame to first sibling makes it render before, and therefore under, its
        // siblings.
        result.transform.SetAsFirstSibling();
        // The scale factors work out to 1.05 horizontally and 1.28 vertically, so the frame stands
        // out more above and below its parent's content than at the sides.
        result.transform.localScale = new Vector3(21f / 20f, 32f / 25f, 1f);
        return result;
    }
    public static void RecycleEquipSelectedTipFrame(Image _candidateEquipTip)
    {
        candidateEquipTipPool.Recycle(_candidateEquipTip);
    }
    #endregion

    #region StationRecommend
    /// <summary>
    /// Returns a recommend marker placed inside the top-left corner of _parent and drawn above its
    /// siblings.
    /// </summary>
    public static Image RequireStationRecommend(RectTransform _parent)
    {
        Image result = null;
        result = RequireObject<Image>(stationRecommendPool, stationRecommendPrefab, "Img_StationRecommend");
        result.transform.SetParent(_parent);
        result.transform.localScale = Vector3.one;
        // Anchors at (0,1) tie the marker to the parent's top-left corner.
        result.rectTransform.anchorMin = new Vector2(0, 1);
        result.rectTransform.anchorMax = new Vector2(0, 1);
        // The offset is +half width and -half height, so a 40x20 marker sits at (20,-10). With a
        // centred pivot, it touches the parent's left and top edges from inside.
        result.rectTransform.anchoredPosition3D = new Vector3(result.rectTransform.rect.width * 0.5f, -result.rectTransform.rect.height * 0.5f, 0.0f);
        // Making it the last sibling draws it after, and so on top of, the parent's other
        // children.
        result.rectTransform.SetAsLastSibling();
        return result;
    }

    public static void RecycleStationRecommend(Image _recommend)
    {
        stationRecommendPool.Recycle(_recommend);
    }
    /// <summary>
    /// Same placement as RequireStationRecommend, but it draws from the during pool and its own
    /// prefab.
    /// </summary>
    public static Image RequireStationDuring(RectTransform _parent)
    {
        Image result = null;
        result = RequireObject<Image>(stationDuringPool, stationDuringPrefab, "Img_StationDuring");
        result.transform.SetParent(_parent);
        result.transform.localScale = Vector3.one;
        result.rectTransform.anchorMin = new Vector2(0, 1);
        result.rectTransform.anchorMax = new Vector2(0, 1);
        result.rectTransform.anchoredPosition3D = new Vector3(result.rectTransform.rect.width * 0.5f, -result.rectTransform.rect.height * 0.5f, 0.0f);
        result.rectTransform.SetAsLastSibling();
        return result;
    }

    /// <summary>
    /// Returns the marker to the during pool; use it only for markers from RequireStationDuring.
    /// </summary>
    public static void RecycleStationDuring(Image _recommend)
    {
        stationDuringPool.Recycle(_recommend);
    }
    /// <summary>
    /// Same top-left placement and top drawing order as the other station markers, using the
    /// selected pool.
    /// </summary>
    public static Image RequireStationSelected(RectTransform _parent)
    {
        Image result = null;
        result = RequireObject<Image>(stationSelectedPool, stationSelectedPrefab, "Img_StationSelected");
        result.transform.SetParent(_parent);
        result.transform.localScale = Vector3.one;
        result.rectTransform.anchorMin = new Vector2(0, 1);
        result.rectTransform.anchorMax = new Vector2(0, 1);
        result.rectTransform.anchoredPosition3D = new Vector3(result.rectTransform.rect.width * 0.5f, -result.rectTransform.rect.height * 0.5f, 0.0f);
        result.rectTransform.SetAsLastSibling();
        return result;
    }

    /// <summary>
    /// Returns the marker to the selected pool; use it only for markers from
    /// RequireStationSelected.
    /// </summary>
    public static void RecycleStationSelected(Image _selected)
    {
        stationSelectedPool.Recycle(_selected);
    }
    #endregion
    #region BuildingUpgrade
    /// <summary>
    /// Returns an upgrade tip set to follow _target, placed under the first head-up canvas of
    /// UIRootTwoD. No layout is applied here.
    /// </summary>
    public static FollowGameObject RequireBuildingUpgrade01(Transform _target)
    {
        FollowGameObject result = null;
        result = RequireObject<FollowGameObject>(buildingUpgradeTipPool01, buildingUpgradeTip01, "Img_BuildingUpgradeTip01");
        // Setting followObj hands the target to the FollowGameObject component, which then tracks
        // it.
        result.followObj = _target;
        // Every tip of this kind shares the same canvas parent, whatever the target is.
        result.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas1.transform);
        return result;
    }
    public static void RecycleBuildingUpgrade01(FollowGameObject _fg)
    {
        buildingUpgradeTipPool01.Recycle(_fg);
    }
    /// <summary>
    /// Passes the flag to the ToggleDisplay of buildingUpgradeTipPool01, acting on that pool rather
    /// than on a single tip.
    /// </summary>
    public static void ToggleBuildingUpgrade01(bool _value)
    {
        buildingUpgradeTipPool01.ToggleDisplay(_value);
    }

    /// <summary>
    /// The second upgrade-tip variant works like RequireBuildingUpgrade01 but uses its own prefab
    /// and pool.
    /// </summary>
    public static FollowGameObject RequireBuildingUpgrade02(Transform _target)
    {
        FollowGameObject result = null;
        result = RequireObject<FollowGameObject>(buildingUpgradeTipPool02, buildingUpgradeTip02, "Img_BuildingUpgradeTip02");
        result.followObj = _target;
        result.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas1.transform);
        return result;
    }
    public static void RecycleBuildingUpgrade02(FollowGameObject _fg)
    {
        buildingUpgradeTipPool02.Recycle(_fg);
    }
    /// <summary>
    /// Passes the flag to the ToggleDisplay of buildingUpgradeTipPool02.
    /// </summary>
    public static void ToggleBuildingUpgrade02(bool _value)
    {
        buildingUpgradeTipPool02.ToggleDisplay(_value);
    }
    #endregion

    /// <summary>
    /// Shared helper behind the arrow, frame, station and upgrade requests. It loads the prefab by
    /// _prefabName when the given reference is null, logs the name if that fails, and otherwise
    /// takes an instance from _pool.
    /// </summary>
    private static T RequireObject<T>(WidgetPool<T> _pool, GameObject _prefab, string _prefabName) where T : Component
    {
        if (_prefab == null)
            _prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(_prefabName, false, true);
        if (_prefab == null)
        {
            CatDebugger.Log(string.Format("It doesn't exist resource <color=yellow>{0}</color>", _prefabName));
        }
        // A missing prefab gives null instead of calling into UI3DWidgetManager.
        return _prefab == null ? null : UI3DWidgetManager.Require<T>(_pool, _prefab);
    }

    /// <summary>
    /// Drops the prefab references below and clears each pool named here, so the next Require call
    /// loads its prefab again before handing out instances.
    /// </summary>
    public static void ClearAll()
    {
        littleRedDotPrefab = null;
        littleRedDotPool.Clear();

        // Both plus-sign pools are cleared before their prefab references are reset.
        greenPlusPool.Clear();
        grayPlusPool.Clear();
        plusSignGrayPrefab = plusSignGreenPrefab = null;

        redArrowPrefab = blueArrowPrefab = greenArrowPrefab = orangeArrowPrefab = null;
        redArrowPool.Clear();
        blueArrowPool.Clear();
        greenArrowPool.Clear();
        orangeArrowPool.Clear();

        // All six quality-frame prefab references are reset in one chained assignment, and then
        // each of their pools is cleared.
        whiteQualityFramePrefab = greenQualityFramePrefab = blueQualityFramePrefab = purpleQualityFramePrefab = orangeQualityFramePrefab = redQualityFramePrefab = null;
        whiteQualityFramePool.Clear();
        greenQualityFramePool.Clear();
        blueQualityFramePool.Clear();
        purpleQualityFramePool.Clear();
        orangeQualityFramePool.Clear();
        redQualityFramePool.Clear();


        stationDuringPrefab = null; 
        stationDuringPool.Clear();

        stationSelectedPrefab = null;
        stationSelectedPool.Clear();

        // The upgrade-tip prefabs and pools are reset in pairs, first the 01 variant and then the
        // 02 variant.
        buildingUpgradeTip01 = null;
        buildingUpgradeTipPool01.Clear();
        buildingUpgradeTip02 = null;
        buildingUpgradeTipPool02.Clear();
    }
}
