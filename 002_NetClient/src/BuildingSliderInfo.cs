/*
 * Fills one slider row of a building window with one of three figures: stationed heroes, storage
 * capacity or hourly production. Init must run first, because it reads the building's saved data
 * and caches the current, next and max-level rank rows that the draw methods use. In the info
 * window only the current value is drawn. In the upgrade window a second slider and a "+N" text
 * show the gain to the next level, and both sliders are scaled against the max-level value. A
 * capacity row in the info window stays subscribed to the live capacity until UnInit disposes that
 * subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BuildingSliderInfo : MonoBehaviour
{
    /// <summary>
    /// Picks the hosting window, which decides whether next-level rows are loaded and whether the
    /// second slider and gain text are visible.
    /// </summary>
    public enum ApplictionEnvironment
    {
        BuildingInfoWin,
        BuildingUpgradeWin
    }

    /// <summary>
    /// Set by Init on every call; NonSerialized keeps Unity from saving it with the component.
    /// </summary>
    [NonSerialized]
    public BuildingSliderInfo.ApplictionEnvironment Environment;

    public Text txtDes;
    public Text txtCurrentCount;
    public Text txtPlusCount;

	public Image imgIcon;

    public Slider sldCurrentValue;
    public Slider sldNextValue;

    private BuildingSliderType sliderType;
    private BuildingType type;

    /// <summary>
    /// pData is only filled for productive buildings and is null for all others.
    /// </summary>
    private BuildingData bData;
    private ProduceData pData;

    /// <summary>
    /// Number of non-zero hero slots, from 0 to 3.
    /// </summary>
    private int stationHeroCount;
    private RefBuildingInfo info;
    private RefNormalBuildingRank curRankInfo;
    /// <summary>
    /// Loaded only in the upgrade window; in the info window it keeps whatever an earlier Init
    /// left.
    /// </summary>
    private RefNormalBuildingRank nextRankInfo;
    private RefNormalBuildingRank maxRankInfo;

    private RefProductBuildingRank curProductInfo;
    private RefProductBuildingRank nextProductInfo;
    private RefProductBuildingRank maxProductInfo;


    // 清除事件监听
    private List<IDisposable> subscribe = new List<IDisposable>();

    /// <summary>
    /// Order matters: the environment switch loads next-level rows before the slider-type switch
    /// draws anything from them.
    /// </summary>
    public void Init(BuildingType _type, BuildingSliderType _sliderType, ApplictionEnvironment _environment)
    {
        type = _type;
        sliderType = _sliderType;
        Environment = _environment;


        bData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(_type);

        info = RefBuildingInfo.GetRefData((int)_type);

        // A rank key combines building id and level; the max key uses info.MaxLevel, so the max
        // rows are the top entries in the rank tables.
        int buildingKey = CatMathUtil.GetBuildingRankKey(bData.BuildingId, bData.Level.Value);
        int maxKey = CatMathUtil.GetBuildingRankKey(bData.BuildingId, info.MaxLevel);

        curRankInfo = RefNormalBuildingRank.GetRefData(buildingKey);
        // Product rows exist only for productive buildings, so the capacity and speed rows need a
        // productive building to have data to read.
        curProductInfo = (info.BuildingAttrib == BuildingAttrib.Productive) ? RefProductBuildingRank.GetRefData(buildingKey) : null;

        maxRankInfo = RefNormalBuildingRank.GetRefData(maxKey);
        maxProductInfo = (info.BuildingAttrib == BuildingAttrib.Productive) ? RefProductBuildingRank.GetRefData(maxKey) : null;

        stationHeroCount = 0;

        // Each non-zero hero id counts as one stationed hero, e.g. slots 5, 0, 9 give a count of
        // 2.
        if (bData.Hero01 != 0) stationHeroCount++;
        if (bData.Hero02 != 0) stationHeroCount++;
        if (bData.Hero03 != 0) stationHeroCount++;

        if (info.BuildingAttrib == BuildingAttrib.Productive)
        {
            var pDataInterface = Singleton<PersistentMgr>.Instance.GetInterface<IProduceData>();
            pData = pDataInterface.GetProduceData(bData.BuildingId);
        }
        else
        {
            pData = null;
        }


        switch (_environment)
        {
            case ApplictionEnvironment.BuildingInfoWin:
                {
                    txtPlusCount.gameObject.SetActive(false);
                    sldNextValue.gameObject.SetActive(false);
                }
                break;
            case ApplictionEnvironment.BuildingUpgradeWin:
                {
                    txtPlusCount.gameObject.SetActive(true);
                    sldNextValue.gameObject.SetActive(true);
                    
                    // Next-level rows are looked up only here, since only the upgrade window draws
                    // gains.
                    int nextKey = CatMathUtil.GetBuildingRankKey(bData.BuildingId, bData.Level.Value + 1);
                    nextRankInfo = RefNormalBuildingRank.GetRefData(nextKey);
                    nextProductInfo = info.BuildingAttrib == BuildingAttrib.Productive ? RefProductBuildingRank.GetRefData(nextKey) : null;
                }
                break;
        }

        switch (_sliderType)
        {
            case BuildingSliderType.Station:
                DrawStationInfo();
                break;
            case BuildingSliderType.MaxVolume:
                DrawCrystalVolumeInfo();
                break;
            case BuildingSliderType.ProductionSpeed:
                DrawProductionSpeed();
                break;
            // MedicineFarming and Field draw nothing, so the row keeps the texts and values it
            // already had.
            case BuildingSliderType.MedicineFarming:

                break;
            case BuildingSliderType.Field:
                break;

        }
    }

    /// <summary>
    /// Disposes every subscription collected in subscribe; only a capacity row in the info window
    /// adds one.
    /// </summary>
    public void UnInit()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    private void DrawStationInfo()
    {
        RefIcon.SetSprite(imgIcon, "Icon_StationNum");

        switch (Environment)
        {
            case ApplictionEnvironment.BuildingInfoWin:
                txtDes.text = GameMessage.GetLang("StationProgressInfoTitle");
                // E.g. 2 heroes with HousingSpace 3 gives "2/3" and a slider of about 0.667.
                txtCurrentCount.text = string.Format("{0}/{1}", stationHeroCount, curRankInfo.HousingSpace);
                sldCurrentValue.value = (float)(stationHeroCount) / (curRankInfo.HousingSpace);
                break;
            case ApplictionEnvironment.BuildingUpgradeWin:
                txtDes.text = GameMessage.GetLang("StationProgressInfoTitle");

                int currentCount = curRankInfo.HousingSpace;
                int nextCount = nextRankInfo.HousingSpace;
                int maxCount = maxRankInfo.HousingSpace;

                txtCurrentCount.text = string.Format("{0}", currentCount);
                // Scaled against the max-level space, e.g. current 3, next 4, max 6 gives slider
                // 0.5, "+1" and a next slider of about 0.667.
                sldCurrentValue.value = (float)currentCount / maxCount;
                // The gain text appears only when the next level adds space; otherwise it is
                // blanked.
                if (nextCount - currentCount > 0)
                    txtPlusCount.text = string.Format("+{0}", nextCount - currentCount);
                else
                    txtPlusCount.text = string.Empty;
                sldNextValue.value = (float)nextCount / maxCount;
                break;
        }
    }

    private void DrawCrystalVolumeInfo()
    {
        // LifeSpring gets its own icon and the other listed types share the crystal icon; any
        // unlisted type leaves the icon unchanged.
        switch (type)
        {
            case BuildingType.LifeSpring:
                RefIcon.SetSprite(imgIcon, "Icon_resource_jinglis");
                break;
            case BuildingType.CrystalCollector:
				RefIcon.SetSprite(imgIcon, "icon_crystalS");
                break;
            case BuildingType.EnergySpring:
				RefIcon.SetSprite(imgIcon, "icon_crystalS");
				break;
            case BuildingType.AdministrationHall:
				RefIcon.SetSprite(imgIcon, "icon_crystalS");
				break;
            case BuildingType.FloatIsland:
				RefIcon.SetSprite(imgIcon, "icon_crystalS");
				break;
            case BuildingType.MysteryStore:
				RefIcon.SetSprite(imgIcon, "icon_crystalS");
				break;
        }

        switch (Environment)
        {
            case ApplictionEnvironment.BuildingInfoWin:
                {
                    // In the info window the count and slider are not set here;
                    // OnCurCapacityChange writes them each time ACapacity reports a value, which
                    // needs pData and so a productive building.
                    txtDes.text = GameMessage.GetLang("BuildingMaxVolumeTile");

                    // 监听
                    subscribe.Add(pData.ACapacity.Subscribe(x => OnCurCapacityChange(x)));
                }
                break;
            case ApplictionEnvironment.BuildingUpgradeWin:
                {
                    txtDes.text = GameMessage.GetLang("BuildingMaxVolumeTile");

                    int currentCount = curProductInfo.ResourceMax;
                    int nextCount = nextProductInfo.ResourceMax;
                    int maxCount = maxProductInfo.ResourceMax;
                    txtCurrentCount.text = string.Format("{0}", currentCount);
                    // The clamp keeps the bar at least 0.05 full so it stays visible, e.g.
                    // 100/5000 = 0.02 is shown as 0.05.
                    sldCurrentValue.value = Mathf.Clamp((float)currentCount / maxCount, 0.05f, 1f);
                    if (nextCount - currentCount > 0)
                        txtPlusCount.text = string.Format("+{0}", nextCount - currentCount);
                    else
                        txtPlusCount.text = string.Empty;
                    sldNextValue.value = Mathf.Clamp((float)nextCount / maxCount, 0.05f, 1f);
                }
                break;
        }
    }

    private void DrawProductionSpeed()
    {
        switch (type)
        {
            case BuildingType.LifeSpring:
                RefIcon.SetSprite(imgIcon, "Icon_resource_jingli");
                break;
            case BuildingType.CrystalCollector:
				RefIcon.SetSprite(imgIcon, "icon_crystal");
                break;
            case BuildingType.EnergySpring:
				RefIcon.SetSprite(imgIcon, "icon_crystal");
				break;
            case BuildingType.AdministrationHall:
				RefIcon.SetSprite(imgIcon, "icon_crystal");
				break;
            case BuildingType.FloatIsland:
				RefIcon.SetSprite(imgIcon, "icon_crystal");
				break;
            case BuildingType.MysteryStore:
				RefIcon.SetSprite(imgIcon, "icon_crystal");
				break;
        }

        switch (Environment)
        {
            case ApplictionEnvironment.BuildingInfoWin:
                txtDes.text = GameMessage.GetLang("BuildingProduceSpeedTitle");

                // buff is a speed multiplier where 1 means no bonus; the bonus text shows the
                // extra amount only, e.g. rate 200 with buff 1.25 gives "200 + 50" with the bonus
                // part wrapped in the green color string.
                float buff = ProduceModel.CalProductSpeed(info.ID);

                // The small tolerance keeps a buff of 1 or float noise just above it on the
                // plain-number branch.
                if ((buff - 1.0f) > 0.00001f)
                {
                    txtCurrentCount.text = string.Format("{0} {1}+ {2}</color>", 
                        curProductInfo.ResourcePerHour,
                        Constant.CatColorStringGreen, (int)((curProductInfo.ResourcePerHour * (buff - 1.0f))));
                }
                else
                {
                    txtCurrentCount.text = string.Format("{0}", curProductInfo.ResourcePerHour);
                }

                // The rate is divided by itself, so the bar reads 1 whenever the rate is non-zero.
                sldCurrentValue.value = Mathf.Clamp((float)curProductInfo.ResourcePerHour / (curProductInfo.ResourcePerHour), 0.05f, 1f);
                break;
            case ApplictionEnvironment.BuildingUpgradeWin:
                {
                    txtDes.text = GameMessage.GetLang("BuildingProduceSpeedTitle");

                    int currentCount = curProductInfo.ResourcePerHour;
                    int nextCount = nextProductInfo.ResourcePerHour;
                    int maxCount = maxProductInfo.ResourcePerHour;

                    txtCurrentCount.text = string.Format("{0}", currentCount);
                    sldCurrentValue.value = Mathf.Clamp((float)currentCount / maxCount, 0.05f, 1f);
                    if (nextCount - currentCount > 0)
                        txtPlusCount.text = string.Format("+{0}", nextCount - currentCount);
                    else
                        txtPlusCount.text = string.Empty;
                    sldNextValue.value = Mathf.Clamp((float)nextCount / maxCount, 0.05f, 1f);
                }
                break;
        }
    }

    /// <summary>
    /// The text truncates the count to an int (123.9 shows as 123) and the slider is the count over
    /// the current ResourceMax, clamped to 0.05–1; it acts only in the info window.
    /// </summary>
    private void OnCurCapacityChange(float _count)
    {
        //水晶数量
        if (Environment == ApplictionEnvironment.BuildingInfoWin)
        {
            txtCurrentCount.text = string.Format("{0}/{1}", ((int)_count).ToString(), curProductInfo.ResourceMax);
            sldCurrentValue.value = Mathf.Clamp((_count / curProductInfo.ResourceMax), 0.05f, 1f);
        }
    }

    /// <summary>
    /// Handles a message whose first argument is a building id and redraws the bonus text for the
    /// matching building.
    /// </summary>
    private void OnStationComplete(params object[] _objs)
    {
        // Only production-speed rows in the info window react.
        if (Environment == ApplictionEnvironment.BuildingUpgradeWin) return;
        if (sliderType != BuildingSliderType.ProductionSpeed)
        {
            return;
        }

        // _objs[0] must be a boxed int, or the cast throws.
        int buildingID = (int)_objs[0];
        if (buildingID != bData.BuildingId) return;

        switch (sliderType)
        {
            case BuildingSliderType.ProductionSpeed:
                // Unlike DrawProductionSpeed there is no threshold check, so the green bonus form
                // is written whatever the buff is.
                float buff = ProduceModel.CalProductSpeed(buildingID);
                txtCurrentCount.text = string.Format("{0} {1}+ {2}</color>",
                        curProductInfo.ResourcePerHour,
                        Constant.CatColorStringGreen, (int)((curProductInfo.ResourcePerHour * (buff - 1.0f))));
                break;
            case BuildingSliderType.Station:
                stationHeroCount = 0;
                txtCurrentCount.text = string.Format("{0}/{1}", stationHeroCount, curRankInfo.HousingSpace);
                sldCurrentValue.value = (float)(stationHeroCount) / (curRankInfo.HousingSpace);
                break;   
        }

        
    }
}
