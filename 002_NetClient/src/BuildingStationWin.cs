/*
 * Shows a building's hero-stationing window: four hero slots, base and random reward previews,
 * three duration toggles, and start and collect buttons, all driven by a BuildingStationBiz taken
 * from windowBiz. Setup runs in steps: OnInitGUI finds the controls, AddSubscribe casts the biz
 * and draws the first state, OnAfterOpen wires the button and biz events, and OnPreClose unwires
 * them. Biz events redraw the rewards, time, buttons and slots when the duration, hero count or
 * station state changes. When a start request succeeds, PointVariationRecorder compares the
 * building's point progress before and after, and Co_PointGetShow animates the result level by
 * level on a slider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuildingStationWin : UIBaseWindow
{
    private HeroStationController stationSlot01 = null;
    private HeroStationController stationSlot02 = null;
    private HeroStationController stationSlot03 = null;
    private HeroStationController stationSlot04 = null;
    private Image[]          imgBaseRewardArray = null;
    private Text[]           txtBaseRewardArray = null;
    private ItemSlotCtrl           heroShardReward = null;
    private Text             txtHeroShard    = null;
    private Image            imgRandomReward = null;
    private Text             txtRandomReward = null;
    private Button           btnRandomRewardHelp = null;
    
    private Toggle           togStationTime01 = null;
    private Toggle           togStationTime02 = null;
    private Toggle           togStationTime03 = null;
    private Button           btnStationTimeDisable = null;

    private Button           btnStartStation = null;
    private Button           btnGetReward = null;
    private Text             txtStationing = null;
    private Text             txtStationTime  = null;
    /// <summary>
    /// Seconds gathered by Update since the stationing label was last refreshed; the timer inside
    /// Co_PointGetShow is a separate local.
    /// </summary>
    private float            timer = 0f;

    //----------_Point Show_--------------//
    private GameObject       goPointGetShow = null;
    /// <summary>
    /// Resting local position of the point panel, captured on the first animation so that every
    /// later run, and every close, puts the panel back there after the slide-down.
    /// </summary>
    private Vector3          pointGetShowLocalPosition;
    /// <summary>
    /// False until that position is captured; OnPreClose restores the position only when this is
    /// true.
    /// </summary>
    private bool             hasRecordPointGetShowPosition;
    private Slider           sldPointGetShow = null;
    private Text             txtPointLevel = null;
    private Text             txtPointGetShow = null;
    /// <summary>
    /// Created in the start-station handler before the request is sent, and read again by its
    /// callback.
    /// </summary>
    private PointVariationRecorder pointVariationRecorder = null;          //Point value recorder.

    private BuildingStationBiz biz = null;

    /// <summary>
    /// One step of the point animation for a single point level; start, end and total are counted
    /// from the beginning of that level, not from zero points overall.
    /// </summary>
    public struct PointGetShow
    {
        public int pointLevel;          //Building point level.
        public int startPoint;          //Diff in plus, it is start point, Diff in minus, nc.
        public int endPoint;            //Diff in plus, it is end point, Diff in minus, nc.
        public int totalPoint;          //Point level Total point.

        public PointGetShow(int _pointLevel, int _startPoint, int _endPoint, int _totalPont)
        {
            pointLevel = _pointLevel;
            startPoint = _startPoint;
            endPoint = _endPoint;
            totalPoint = _totalPont;
        }
    }

    /// <summary>
    /// Holds the building's level-relative point and point level from before and after a
    /// start-station request, and turns the difference into per-level animation steps.
    /// </summary>
    public class PointVariationRecorder
    {
        private int buildingId;
        private int buildingLevel;
        private int originalPoint;                      //Cumulative, Decline when the building level down.
        private int originalLevel;
        private int updatedPoint;                       //Pos to plus, Neg to decline when the building level down.
        private int updatedLevel;

        public PointVariationRecorder(int _buildingId, int _level)
        {
            buildingId = _buildingId;
            buildingLevel = _level;
        }

        public void RecordOriginalPoint(int _pointLevel, int _point)
        {
            originalPoint = _point;
            originalLevel = _pointLevel;
        }

        public void RecordUpdatedPoint(int _pointLevel, int _point)
        {
            updatedPoint = _point;
            updatedLevel = _pointLevel;
        }

        /// <summary>
        /// Returns false with a null queue when neither point nor level changed; otherwise it
        /// enqueues one entry per point level from originalLevel up to updatedLevel. pointNeed
        /// works as a running threshold, so a level's span is its pointNeed minus the previous
        /// level's. Example: pointNeed 100, 250 and 450 for levels 1 to 3, original (2, 30) and
        /// updated (3, 10) give (level 2, 30 to 150 of 150), then (level 3, 0 to 10 of 200).
        /// </summary>
        public bool TryGetPointShowQueue(out Queue<PointGetShow> _pointShowQueue)
        {
            bool needShowPoint = false;
            if (originalPoint == updatedPoint && originalLevel == updatedLevel)
            {
                needShowPoint = false;
                _pointShowQueue = null;
            }
            else
            {
                _pointShowQueue = new Queue<PointGetShow>();
                RefBuildingAttribute refData = null;
                int originalPointNeed = 0;
                
                RefNormalBuildingRank refBuildingRank = RefNormalBuildingRank.GetRefData(buildingId, buildingLevel);

                int point = originalLevel;
                // A do-while, so the starting level is always enqueued, even when updatedLevel is
                // not above originalLevel.
                do
                {
                    refData = RefBuildingAttribute.GetRefdata(buildingId, point);
                    // Level 1 or below has no previous threshold, so its span starts at 0.
                    originalPointNeed = point <= 1 ? 0 : RefBuildingAttribute.GetRefdata(buildingId, point - 1).pointNeed;
                    // Only the first level starts part-way; later levels start empty and, except
                    // the last, fill to their full span.
                    var start = point == originalLevel ? originalPoint : 0;
                    var end = point == updatedLevel ? updatedPoint : (refData.pointNeed - originalPointNeed);
                    _pointShowQueue.Enqueue(new PointGetShow(point, start, end, refData.pointNeed - originalPointNeed));
                    point++;
                }
                while (point <= updatedLevel);
                needShowPoint = true;
            }
            return needShowPoint;
        }
    }

    /// <summary>
    /// Every control is found by its hierarchy path, so these strings must match the prefab's child
    /// names.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        stationSlot01   = GetChildControl<HeroStationController>("Go_GarrisonInfo/GroupHero/GroupHero/Go_GarrisonSlot_1");
        stationSlot02   = GetChildControl<HeroStationController>("Go_GarrisonInfo/GroupHero/GroupHero/Go_GarrisonSlot_2");
        stationSlot03   = GetChildControl<HeroStationController>("Go_GarrisonInfo/GroupHero/GroupHero/Go_GarrisonSlot_3");
        stationSlot04   = GetChildControl<HeroStationController>("Go_GarrisonInfo/GroupHero/GroupHero/Go_GarrisonSlot_4");
        // Two base-reward entries: DrawBaseReward uses index 0 for the point reward and index 1
        // for the currency reward.
        imgBaseRewardArray = new Image[2];
        for (int i = 0; i < imgBaseRewardArray.Length; i++)
        {
            string path = string.Format("Go_GarrisonInfo/Go_StaticReward/Go_Reward_{0}/Img_Icon", i + 1);
            imgBaseRewardArray[i] = GetChildControl<Image>(path);
        }
        txtBaseRewardArray = new Text[2];
        for (int i = 0; i < txtBaseRewardArray.Length; i++)
        {
            string path = string.Format("Go_GarrisonInfo/Go_StaticReward/Go_Reward_{0}/Text_Num", i + 1);
            txtBaseRewardArray[i] = GetChildControl<Text>(path);
        }

        heroShardReward   = GetChildControl<ItemSlotCtrl>("Go_GarrisonInfo/Go_RandomReward/Go_Reward_2");
        txtHeroShard      = GetChildControl<Text>("Go_GarrisonInfo/Go_RandomReward/Go_Reward_2/Text_Num");
        imgRandomReward   = GetChildControl<Image>("Go_GarrisonInfo/Go_RandomReward/Go_Reward_1/Img_Icon");
        txtRandomReward   = GetChildControl<Text>("Go_GarrisonInfo/Go_RandomReward/Go_Reward_1/Text_Num");
        btnRandomRewardHelp = GetChildControl<Button>("Go_GarrisonInfo/Go_RandomReward/Btn_Help");

        // In their handlers, the three toggles map in order to StationType Short, Medium and Long.
        togStationTime01 = GetChildControl<Toggle>("Go_GarrisonInfo/Go_ToggleList/Toggle_04");
        togStationTime02 = GetChildControl<Toggle>("Go_GarrisonInfo/Go_ToggleList/Toggle_08");
        togStationTime03 = GetChildControl<Toggle>("Go_GarrisonInfo/Go_ToggleList/Toggle_12");
        btnStationTimeDisable = GetChildControl<Button>("Go_GarrisonInfo/Go_ToggleList/Go_TipTrigger");
        txtStationTime  = GetChildControl<Text>("Go_GarrisonInfo/Go_CostTime/Text_CostTime");

        btnStartStation = GetChildControl<Button>("Go_GarrisonInfo/Go_Btn/Btn_Garrison");
        btnGetReward    = GetChildControl<Button>("Go_GarrisonInfo/Go_Btn/Btn_GetReward");
        txtStationing   = GetChildControl<Text>("Go_GarrisonInfo/Go_Btn/Text_Garrisoning");

        //-----------_Point Show_---------------//
        goPointGetShow = transform.Find("Go_Point").gameObject;
        sldPointGetShow = GetChildControl<Slider>("Go_Point/Sld_Point");
        txtPointLevel = GetChildControl<Text>("Go_Point/Go_Level/Txt_level");
        txtPointGetShow = GetChildControl<Text>("Go_Point/Go_Num/Txt_Now");
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // The point panel starts hidden on each open; only Co_PointGetShow shows it.
        goPointGetShow.SetActive(false);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // The window's biz must be a BuildingStationBiz, since the cast throws otherwise, and
        // every later method reads it.
        biz = (BuildingStationBiz)windowBiz;

        // If this runs before OnAfterOpen adds the toggle listeners, setting isOn inside
        // InitWindowInfo does not call SwitchStationType.
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnRandomRewardHelp.onClick.AddListener(BtnRandomRewardHelp_OnClick);
        togStationTime01.onValueChanged.AddListener(TogStationTime01_OnValueChange);
        togStationTime02.onValueChanged.AddListener(TogStationTime02_OnValueChange);
        togStationTime03.onValueChanged.AddListener(TogStationTime03_OnValueChange);
        btnStationTimeDisable.onClick.AddListener(BtnStationTimeDisable_OnClick);
        btnStartStation.onClick.AddListener(BtnStartStation_OnClick);
        btnGetReward.onClick.AddListener(BtnGetReward_OnClick);
        // Each subscription here has a matching removal in OnPreClose; a C# event keeps a handler
        // until it is removed, so both lists must change together.
        biz.SwitchStationTimeEvent += DrawBaseReward;
        biz.SwitchStationTimeEvent += DrawRandomReward;
        biz.SwitchStationTimeEvent += DrawStationTotalTime;
        biz.buildingData.BuildingStationStateChangeEvent += RefreshStationState;
        biz.buildingData.BuildingStationStateChangeEvent += DrawStationTotalTime;
        biz.StationHeroesCountChangeEvent += DrawBaseReward;
        biz.StationHeroesCountChangeEvent += DrawRandomReward;
        biz.StationHeroesCountChangeEvent += RefreshStationHeroes;
    }

    protected override void OnPreClose()
    {
        btnRandomRewardHelp.onClick.RemoveAllListeners();
        togStationTime01.onValueChanged.RemoveAllListeners();
        togStationTime02.onValueChanged.RemoveAllListeners();
        togStationTime03.onValueChanged.RemoveAllListeners();
        btnStationTimeDisable.onClick.RemoveAllListeners();
        btnStartStation.onClick.RemoveAllListeners();
        btnGetReward.onClick.RemoveAllListeners();
        biz.SwitchStationTimeEvent -= DrawBaseReward;
        biz.SwitchStationTimeEvent -= DrawRandomReward;
        biz.SwitchStationTimeEvent -= DrawStationTotalTime;
        biz.buildingData.BuildingStationStateChangeEvent -= RefreshStationState;
        biz.buildingData.BuildingStationStateChangeEvent -= DrawStationTotalTime;
        biz.StationHeroesCountChangeEvent -= DrawBaseReward;
        biz.StationHeroesCountChangeEvent -= DrawRandomReward;
        biz.StationHeroesCountChangeEvent -= RefreshStationHeroes;

        // Stopping by name works because the coroutine was started by name. The panel is then put
        // back at its recorded position and hidden, so an animation cut off mid-slide leaves no
        // offset for the next open.
        StopCoroutine("Co_PointGetShow");
        if (hasRecordPointGetShowPosition)
        {
            goPointGetShow.transform.localPosition = pointGetShowLocalPosition;
        }
        goPointGetShow.SetActive(false);

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void Update()
    {
        base.Update();

        // While stationing, the time text and the dotted label refresh about once a second, not
        // every frame.
        if (biz.stationState == BuildingStationState.Stationing)
        {
            timer += Time.deltaTime;
            if (timer > 1f)
            {
                timer = 0f;
                txtStationTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(biz.stationReduceTime);
                // The dots cycle with stationReduceTime: remainder 0 shows three, 1 shows two, 2
                // shows one; for example 7 % 3 = 1 gives two dots.
                int mod = biz.stationReduceTime % 3;
                txtStationing.text = StringUtil.StringBuild(GameMessage.GetLang("$Win_BuildingStation_13"), mod == 0 ? "..." : (mod == 1 ? ".." : "."));
            }
        }     
    }
    #region Btn Handler
    /// <summary>
    /// Each toggle handler acts only on being switched on; calls with false are ignored.
    /// </summary>
    private void TogStationTime01_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.SwitchStationType(StationType.Short);
        }
    }

    private void TogStationTime02_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.SwitchStationType(StationType.Medium);
        }
    }

    private void TogStationTime03_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.SwitchStationType(StationType.Long);
        }
    }

    /// <summary>
    /// This button is shown over the toggles when the state is not Vacant (see
    /// RefreshStationState); clicking it only shows a tip.
    /// </summary>
    private void BtnStationTimeDisable_OnClick()
    {
        GameMessage.TipsMessage(GameMessage.GetLang("GarrisoningTip"), 200, 1);
    }

    private void BtnStartStation_OnClick()
    {
        int errorCode = 0;
        // Only error code 1 has a message; any other failing code returns silently.
        if (!biz.CheckStationable(out errorCode))
        {
            switch (errorCode)
            {
                case 1:
                    GameMessage.TipsMessage(GameMessage.GetLang("PleaseSelectAHeroToStationed"), 200, 1);
                    break;
                default:
                    break;
            }
            return;
        }
        // The recorder is created and the before-value stored before the request is sent, because
        // RequestStartStationCallBack records the after-value on this same recorder. The point is
        // stored relative to the current level: the building's point minus the previous level's
        // pointNeed.
        System.Action startStationHandler = () =>
        {
            pointVariationRecorder = new PointVariationRecorder(biz.buildingData.buildingId, biz.buildingData.level.Value);
            var originalPointNeed = biz.buildingData.pointLevel <= 1 ? 0 : RefBuildingAttribute.GetRefdata(biz.buildingData.buildingId, biz.buildingData.pointLevel - 1).pointNeed;
            pointVariationRecorder.RecordOriginalPoint(biz.buildingData.pointLevel, biz.buildingData.point - originalPointNeed);
            biz.RequestStartStation(RequestStartStationCallBack);
        };
        // A full station starts at once; otherwise the player must confirm, and of the two
        // callbacks only startStationHandler starts stationing while the other does nothing.
        if (biz.IsFullStation())
        {
            startStationHandler();
        }
        else 
        {
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("BuildingStationNotFullTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate ()
            {

            }, startStationHandler);
        }
    }

    private void BtnGetReward_OnClick()
    {
        biz.RequestGetReward(RequestGetRewardCallBack);
    }

    private void BtnRandomRewardHelp_OnClick()
    {
        // Opens the random reward window with a new biz built from this biz's reward pool and
        // building data.
        var stationRandomRewardBiz = new BuildingStationRandomRewardBiz(biz.QueryRandomRewardPool(), biz.buildingData);
        Singleton<UIWindowController>.Instance.OpenWindow("BuildingStationRandomRewardWin", stationRandomRewardBiz);
    }
    #endregion

    #region Request CallBack
    /// <summary>
    /// On success, records the after-value with the same level-relative formula as the start
    /// handler, and animates only when the point or the level changed.
    /// </summary>
    private void RequestStartStationCallBack(bool _ok)
    {
        if (_ok)
        {
            var originalPointNeed = biz.buildingData.pointLevel <= 1 ? 0 : RefBuildingAttribute.GetRefdata(biz.buildingData.buildingId, biz.buildingData.pointLevel - 1).pointNeed;
            pointVariationRecorder.RecordUpdatedPoint(biz.buildingData.pointLevel, biz.buildingData.point - originalPointNeed);
            Queue<PointGetShow> pointShowQueue;
            if(pointVariationRecorder.TryGetPointShowQueue(out pointShowQueue))
            {
                StartCoroutine("Co_PointGetShow", pointShowQueue);
            }
        }
    }

    private void RequestGetRewardCallBack(bool _ok)
    {
        if (_ok)
        {

        }
    }
    #endregion

    #region Refresh UI
    private void InitWindowInfo()
    {
        // The unlock state of each of the four slots comes from the slot index, building id and
        // building level, and is passed to that slot's controller together with the biz.
        var stationUnlock01 = BuildingStationBiz.IsStationIndexUnLock(0, biz.buildingData.buildingId, biz.buildingData.level.Value);
        var stationUnlock02 = BuildingStationBiz.IsStationIndexUnLock(1, biz.buildingData.buildingId, biz.buildingData.level.Value);
        var stationUnlock03 = BuildingStationBiz.IsStationIndexUnLock(2, biz.buildingData.buildingId, biz.buildingData.level.Value);
        var stationUnlock04 = BuildingStationBiz.IsStationIndexUnLock(3, biz.buildingData.buildingId, biz.buildingData.level.Value);
        stationSlot01.Init(biz, 0, stationUnlock01);
        stationSlot02.Init(biz, 1, stationUnlock02);
        stationSlot03.Init(biz, 2, stationUnlock03);
        stationSlot04.Init(biz, 3, stationUnlock04);

        // Everything is drawn once here, so the window is correct before any biz event fires.
        DrawBaseReward();
        DrawRandomReward();
        DrawStationTotalTime();
        RefreshStationState();
        RefreshStationHeroes();

        togStationTime01.isOn = biz.stationType == StationType.Short;
        togStationTime02.isOn = biz.stationType == StationType.Medium;
        togStationTime03.isOn = biz.stationType == StationType.Long;
    }

    private void DrawBaseReward()
    {
        // The point-reward entry is hidden when the actual reward is zero or less; the currency
        // entry is always shown.
        int pointReward = biz.QueryActualPointReward();
        if (pointReward > 0)
        {
            imgBaseRewardArray[0].gameObject.SetActive(true);
            txtBaseRewardArray[0].gameObject.SetActive(true);
            txtBaseRewardArray[0].text = pointReward.ToString();
        }
        else 
        {   
            imgBaseRewardArray[0].gameObject.SetActive(false);
            txtBaseRewardArray[0].gameObject.SetActive(false);
        }

        RewardStruct currencyReward = biz.QueryCurrencyReward();
        RefUniformItem refItemData = RefUniformItem.GetRefdata(currencyReward.Id);
        RefIcon.SetSprite(imgBaseRewardArray[1], refItemData.Icon);
        txtBaseRewardArray[1].text = currencyReward.Count.ToString();
    }

    private void DrawRandomReward()
    {
        // With no heroes selected the range reads 0~0 and the shard entry is hidden; otherwise the
        // min~max range comes from config keyed by hero count and station type cast to int.
        if (biz.selectedHeroCount > 0)
        {
            RefBuildingRandomRewardConfig refRewardData = RefBuildingRandomRewardConfig.GetRefdata(biz.selectedHeroCount, (int)biz.stationType);
            txtRandomReward.text = StringUtil.StringBuild(refRewardData.rewardMin, "~", refRewardData.rewardMax);

            int heroShardCount = biz.QueryHeroShardReward();
            if (heroShardCount > 0)
            {
                heroShardReward.gameObject.SetActive(true);
                heroShardReward.Init(heroShardCount).ShowCountAlways(false).ShowToolTip(false);
                txtHeroShard.text = StringUtil.StringBuild(refRewardData.rewardMin, "~", refRewardData.rewardMax);
            }
            else
            {
                heroShardReward.gameObject.SetActive(false);
            }
        }
        else
        {
            txtRandomReward.text = StringUtil.StringBuild(0, "~", 0);
            heroShardReward.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only Award (shows zero) and Vacant (shows the chosen station time) are drawn here; during
    /// Stationing, Update writes the time instead.
    /// </summary>
    private void DrawStationTotalTime()
    {
        switch (biz.stationState)
        {
            case BuildingStationState.Award:
                txtStationTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(0);
                break;
            case BuildingStationState.Vacant:
                txtStationTime.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)biz.stationTime);
                break;
        }
    }

    private void RefreshStationHeroes()
    {
        // Slots past the list's length get 0; for example, a two-hero list fills slots 1 and 2 and
        // passes 0 to slots 3 and 4.
        var heroList = biz.QuerySelectedHeroList();
        stationSlot01.StationHero(heroList.Count <= 0 ? 0 : heroList[0]);
        stationSlot02.StationHero(heroList.Count <= 1 ? 0 : heroList[1]);
        stationSlot03.StationHero(heroList.Count <= 2 ? 0 : heroList[2]);
        stationSlot04.StationHero(heroList.Count <= 3 ? 0 : heroList[3]);
    }

    private void RefreshStationState()
    {
        // The duration can be changed and stationing started only when Vacant; the collect button
        // shows only in Award, and the stationing label only in Stationing.
        togStationTime01.interactable = biz.stationState == BuildingStationState.Vacant;
        togStationTime02.interactable = biz.stationState == BuildingStationState.Vacant;
        togStationTime03.interactable = biz.stationState == BuildingStationState.Vacant;
        btnStationTimeDisable.gameObject.SetActive(biz.stationState != BuildingStationState.Vacant);
        btnStartStation.gameObject.SetActive(biz.stationState == BuildingStationState.Vacant);
        btnGetReward.gameObject.SetActive(biz.stationState == BuildingStationState.Award);
        txtStationing.gameObject.SetActive(biz.stationState == BuildingStationState.Stationing);
    }
    #endregion

    #region Point Show
    /// <summary>
    /// Plays a sound and shows the panel at its recorded position. It then animates each queued
    /// level in turn over 0.8 seconds in total, holds for 1.5 seconds, slides the panel 300 units
    /// down over one second and hides it.
    /// </summary>
    IEnumerator Co_PointGetShow(Queue<PointGetShow> _pointShowQueue)
    {
        FMODBankManager.GetInstances().PlayOneShot("event:/ui/vfx/E_UI_Upgrade_2", Vector3.zero);

        if (!hasRecordPointGetShowPosition)
        {
            pointGetShowLocalPosition = goPointGetShow.transform.localPosition;
            hasRecordPointGetShowPosition = true;
        }

        goPointGetShow.transform.localPosition = pointGetShowLocalPosition;
        goPointGetShow.SetActive(true);

        //Recording the duration time of each point level of building.
        float itemDuration = 0.8f / _pointShowQueue.Count;
        // Count is read before the first Dequeue, so all entries share the 0.8 seconds; for
        // example, two levels get 0.4 seconds each.
        float timer = 0f;

        var pointShow = _pointShowQueue.Dequeue();
        float pointShowing = pointShow.startPoint;

        txtPointLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), pointShow.pointLevel);
        while (timer < itemDuration)
        {
            timer += Time.deltaTime;

            // When a level's time runs out and more entries remain, the timer resets and the next
            // level starts from its own start point; after the last entry, the loop ends once
            // timer passes itemDuration.
            if (timer > itemDuration && _pointShowQueue.Count > 0)
            {
                timer = 0f;
                pointShow = _pointShowQueue.Dequeue();
                pointShowing = pointShow.startPoint;
                txtPointLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), pointShow.pointLevel);
            }

            // Clamp01 keeps the last frame from going past endPoint when timer passes
            // itemDuration.
            pointShowing = Mathf.Lerp(pointShow.startPoint, pointShow.endPoint, Mathf.Clamp01(timer / itemDuration));
            txtPointGetShow.text = StringUtil.StringBuild((int)pointShowing, "/", pointShow.totalPoint);
            // The slider shows the fraction of the current level's span; for example, 30 of 150
            // gives 0.2.
            sldPointGetShow.value = pointShowing / pointShow.totalPoint;

            yield return null;
        }

        //Freeze result of point changes.
        yield return new WaitForSeconds(1.5f);

        //Point Show Side Animation.
        Vector3 oldTrans = goPointGetShow.transform.localPosition;
        // The target is 300 units below where the panel sits after the hold.
        Vector3 target = goPointGetShow.transform.localPosition - new Vector3(0f, 300f, 0f);
        timer = 0f;
        while (timer < 1f)
        {
            timer += Time.deltaTime;
            goPointGetShow.transform.localPosition = Vector3.Lerp(oldTrans, target, Mathf.Clamp01(timer));
            yield return null;
        }

        goPointGetShow.SetActive(false);
    }
    #endregion
}
