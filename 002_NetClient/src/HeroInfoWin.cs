/*
 * Drives the hero detail screen: it shows the current hero's name, break level and stars, a
 * rotatable 3D model, and a row of tabs that each open one sub-window for runes, equipment,
 * attributes, unique weapon, skill training or star soul. AddSubscribe loads the hero for
 * BizHero's current id and calls RefreshUI, which rebinds the reactive subscriptions, gates tabs
 * by team level and activation, picks a recommended tab and starts the DoLoadActor coroutine.
 * Prev/next arrows change the current hero and call RefreshUI again, but only after the previous
 * model has finished loading. OnPreClose closes every sub-window, removes listeners and releases
 * the shown model.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using static HeroModule;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// 英雄信息窗口管理类
/// </summary>
public class HeroInfoWin : UIBaseWindow, IEscapeClickHandler
{
    Image imgBg;
    Text txtHeroName;
    Text txtBreakLevel;
    StarLevelControl starLv;
    Animator heroAnimator;
    Transform heroShowPosition;
    Transform heroDragPanel;
    CPDHandler cpdHandler;

    Button btnBack;
    Button btnPreHero;
    Button btnNextHero;
    Button btnHeroBreak;
    Button btnHeroTrain;
    Button btnEquipMaster;

    Toggle togRune;
    Toggle togEquip;
    Toggle togHeroAttribute;
    Toggle togUniqueWeapon;
    Toggle togSkillTrain;
    Toggle togStarSoul;

    /// <summary>
    /// Name of the tab last handled by OnToggleValueChanged; a change event for a toggle with this
    /// same name is ignored, so a tab's window is not reopened.
    /// </summary>
    string prevToggleName;

    Image imgEquipRedPoint;
    Image imgRuneRedPoint;
    Image imgInfoRedPoint;
    Image imgHeroBreakRedPoint;
    Image imgTrainRedPoint;
    Image imgSkillTrainRedPoint;
    Image imgUniqueWeaponsRedPoint;
    Image imgStarSoulRedPoint;

    GameObject goPowerChangeShowPoint1;
    GameObject goPowerChangeShowPoint2;
    GameObject goPowerChangeShowPoint3;

    /// <summary>
    /// Live data for the hero on screen; DisposeAll is called on the old instance before it is
    /// replaced in RefreshUI and AddSubscribe, and again when the window closes.
    /// </summary>
    BoHeroInfo hero;

    /// <summary>
    /// Taken from windowBiz in AddSubscribe; it supplies the requested FunctionType for
    /// OpenRecommendedWindow and receives the tab recorded by each DoOpen method.
    /// </summary>
    HeroInfoWinBiz biz;

    /// <summary>
    /// Static, so the model id and Actor are shared by every instance and readable through
    /// GetShowHero without a window reference; they are set by DoLoadActor and passed to
    /// UIActorManager.Release.
    /// </summary>
    static int showActorId = 0;
    static Actor Showactor = null;
    /// <summary>
    /// Chooses the branch in DoLoadActor: false plays the Show animation at the origin with the
    /// table scale, true uses the Idle/Weapon animations with RefWeaponEffect offset and scale.
    /// </summary>
    bool IsUniqueIsShow = false;
    /// <summary>
    /// Cleared while the fight power subscription is made so its first callback only seeds
    /// oldPower; true afterwards so later changes show a power-change notification.
    /// </summary>
    bool isChange = false;
    /// <summary>
    /// Fight power from the previous callback, used as the "before" value of
    /// CombatPowerChangeNotify.
    /// </summary>
    int oldPower;
    /// <summary>
    /// Set on pointer down and cleared on pointer up; OnDrag rotates the model only while it is
    /// set.
    /// </summary>
    bool isStartDrag = false;
    /// <summary>
    /// False while DoLoadActor runs; the prev/next arrows and ShowActor return early until it is
    /// true again, so a second load cannot start over an unfinished one.
    /// </summary>
    bool isActorLoadFinished = false;

    #region 外部方法
    /// <summary>
    /// 刷新当前英雄的界面显示
    /// </summary>
    /// <param name="_openRecommendWin">是否打开推荐的子窗口</param>
    public void RefreshUI(bool _openRecommendWin, bool _DoLoadActor = true)
    {
        if (hero != null)
        {
            // Disposes the old hero's subscriptions before BizHero returns the new current hero.
            hero.DisposeAll();
        }
        hero = BizHero.GetHeroInfo(BizHero.GetCurrentHero());

        RefActor refActor = RefActor.GetRefData(hero.id);
        txtHeroName.text = GameMessage.GetLang(refActor.Name);
        // Drops the subscriptions of the previous hero before new ones are added below, so
        // callbacks never write the old hero's values into the labels.
        DisposeSubscribe();
        // Shows or hides the rune and equipment tabs and the break and train buttons by activation
        // alone; lines below then narrow the rune, break and train entries further by team level.
        CheckIsHeroActived(BizHero.IsHeroActived(hero.id));

        //根据战队等级控制各功能入口的显示
        togUniqueWeapon.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(37).TeamLevelNeed);
        // Each entry is shown only when the team level reaches TeamLevelNeed of its
        // RefFunctionOpen row; rune, break, train and star soul also require the hero to be
        // activated, while skill train and unique weapon do not.
        togSkillTrain.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(34).TeamLevelNeed);
        togRune.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(3).TeamLevelNeed && BizHero.IsHeroActived(hero.id));
        btnHeroBreak.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(19).TeamLevelNeed && BizHero.IsHeroActived(hero.id));
        btnHeroTrain.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(33).TeamLevelNeed && BizHero.IsHeroActived(hero.id));
        togStarSoul.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(57).TeamLevelNeed && BizHero.IsHeroActived(hero.id));
        if (BizHero.IsHeroActived(hero.id))
        {
            // Activated heroes show their live star level; the inactive branch below uses the star
            // table instead.
            starLv.SetStarLevel((int)hero.starLevel.Value);
            if (_openRecommendWin)
                OpenRecommendedWindow();
            //当突破等级发生改变时会刷新英雄名字显示的颜色
            subscribe.Add(hero.breakLevel.Subscribe((x) => OnHeroBreakLevelChange(x, hero.id)));

            // A rank change recolours both the name and the break label from the quality of the
            // new rank.
            subscribe.Add(hero.rankLevel.Subscribe((x) => OnHeroRankLevelChange(x, hero.id)));
            //订阅时的首次回调不显示战斗力变化
            isChange = false;
            // The first callback runs while isChange is false, so it only stores the current power
            // in oldPower and no notification appears when a hero is shown.
            subscribe.Add(hero.fightPower.Subscribe((x) => OnHeroFightPowerChange(x)));
            isChange = true;

        }
        else
        {
            // Inactive heroes take the table value divided by 10 with integer division, e.g. a
            // starLv of 30 gives 3 stars and 35 also gives 3.
            starLv.SetStarLevel(RefHeroStar.GetRefData(hero.id).starLv / 10);
            if (_openRecommendWin)
            {
                // An inactive hero can only open the attribute tab, so it is switched on directly
                // instead of running the recommendation logic.
                togHeroAttribute.isOn = true;
                DoOpenAttributeWindow();
            }
            txtBreakLevel.gameObject.SetActive(false);
            // Both labels get QualityColor[1], since an inactive hero has no rank data to pick a
            // quality from.
            txtHeroName.color = txtBreakLevel.color = Constant.QualityColor[1];
        }
        //监听页签切换
        subscribe.Add(togRune.OnValueChangedAsObservable2().Subscribe((x) => OnToggleValueChanged(x)));
        // Every tab reports to the same handler, which decides by the toggle's name which
        // sub-window to open.
        subscribe.Add(togEquip.OnValueChangedAsObservable2().Subscribe((x) => OnToggleValueChanged(x)));
        subscribe.Add(togHeroAttribute.OnValueChangedAsObservable2().Subscribe((x) => OnToggleValueChanged(x)));
        subscribe.Add(togUniqueWeapon.OnValueChangedAsObservable2().Subscribe((x) => OnToggleValueChanged(x)));
        subscribe.Add(togSkillTrain.OnValueChangedAsObservable2().Subscribe((x) => OnToggleValueChanged(x)));
        subscribe.Add(togStarSoul.OnValueChangedAsObservable2().Subscribe((x) => OnToggleValueChanged(x)));

        //检测相应红点状态
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // When the stage has no red-point record for this hero, every red point is hidden instead
        // of subscribed.
        if (stage.HeroRedPoint.GetHeroRedPoint(hero.id) != null)
        {
            // Each red-point image follows its own reactive state, so it turns on and off while
            // the window stays open.
            subscribe.Add(stage.HeroRedPoint.GetHeroRedPoint(hero.id).InfoRedPointState.Subscribe((x) => imgInfoRedPoint.gameObject.SetActive(x)));

            subscribe.Add(stage.HeroRedPoint.GetHeroRedPoint(hero.id).RuneRedPointState.Subscribe((x) => imgRuneRedPoint.gameObject.SetActive(x)));

            subscribe.Add(stage.HeroRedPoint.GetHeroRedPoint(hero.id).EquipRedPointState.Subscribe((x) => imgEquipRedPoint.gameObject.SetActive(x)));

            subscribe.Add(stage.HeroRedPoint.GetHeroRedPoint(hero.id).SkillRedPointState.Subscribe((x) => imgSkillTrainRedPoint.gameObject.SetActive(x)));

            subscribe.Add(stage.HeroRedPoint.GetHeroRedPoint(hero.id).UniqueWeaponsRedPointState.Subscribe((x) => imgUniqueWeaponsRedPoint.gameObject.SetActive(x)));

            subscribe.Add(stage.HeroRedPoint.GetHeroRedPoint(hero.id).HeroTrainRedPointState.Subscribe((x) => imgTrainRedPoint.gameObject.SetActive(x)));

            subscribe.Add(stage.HeroRedPoint.GetHeroRedPoint(hero.id).HeroBreakRedPointState.Subscribe((x) => imgHeroBreakRedPoint.gameObject.SetActive(x)));

            subscribe.Add(stage.HeroRedPoint.GetHeroRedPoint(hero.id).StarSoulRedPointState.Subscribe((x) => imgStarSoulRedPoint.gameObject.SetActive(x)));
        }
        else
        {
            imgInfoRedPoint.gameObject.SetActive(false);
            imgRuneRedPoint.gameObject.SetActive(false);
            imgEquipRedPoint.gameObject.SetActive(false);
            imgSkillTrainRedPoint.gameObject.SetActive(false);
            imgUniqueWeaponsRedPoint.gameObject.SetActive(false);
            imgTrainRedPoint.gameObject.SetActive(false);
            imgHeroBreakRedPoint.gameObject.SetActive(false);
            imgStarSoulRedPoint.gameObject.SetActive(false);
        }

        if (_DoLoadActor)
        {
            // StopCoroutine with a string stops only coroutines started with the same string,
            // which is why the model load is started by name here.
            StopCoroutine("DoLoadActor");
            StartCoroutine("DoLoadActor", refActor);
        }
    }


    /// <summary>
    /// 获取英雄展示的模型
    /// </summary>
    /// <returns>英雄</returns>
    public static Actor GetShowHero()
    {
        // Returns the static model last requested by DoLoadActor; it may be null before any load
        // or if UIActorManager returned none.
        return Showactor;
    }

    /// <summary>
    /// Esc点击时的操作
    /// </summary>
    public bool OnEscapeClick()
    {
        // Only an opened window handles Escape, by going back to the hero list; otherwise false is
        // returned so the key is not marked as handled.
        if (this.windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("HeroListWin");
            Singleton<UIWindowController>.Instance.CloseWindow("HeroInfoWin", false);
            return true;
        }
        return false;
    }


    public void DoLoadActor1(RefActor _refActor)
    {
        // Runs the load on the CoDelegator object rather than on this window, so
        // StopCoroutine("DoLoadActor") and StopAllCoroutines here do not stop it.
        SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(DoLoadActor(_refActor));
    }

    /// <summary>
    /// Lets other code wait until DoLoadActor has placed the model before acting on it.
    /// </summary>
    public bool GetIsActorLoadFinished()
    {
        return isActorLoadFinished;
    }

    /// <summary>
    /// 销毁英雄模型
    /// </summary>
    public void DoDestroyHeroGameObjec()
    {
        if (Showactor != null)
        {
            // Returns the model to UIActorManager under its id; the static reference is left as it
            // is.
            Singleton<UIActorManager>.Instance.Release(showActorId, Showactor);
        }
    }
    #endregion

    #region 虚方法以及事件
    /// <summary>
    /// 重写窗口的初始化方法
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // Fetches all child controls once by hierarchy path; renaming or moving a child in the
        // prefab breaks the matching lookup.
        imgBg = UGUITool.GetChildControl<Image>(gameObject, "Image_BG");

        txtHeroName = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroInfo/Go_BaseInfo/Text_HeroName");
        txtBreakLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroInfo/Go_BaseInfo/Text_RankLevel");
        starLv = UGUITool.GetChildControl<StarLevelControl>(gameObject, "Go_HeroInfo/Go_StarLvl/Go_Stars");
        cpdHandler = UGUITool.GetChildControl<CPDHandler>(gameObject, "Go_HeroInfo/Image_BG");

        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_Title/Btn_Back");

        togRune = UGUITool.GetChildControl<Toggle>(gameObject, "Go_ToggleList/Tog_Hero");
        togEquip = UGUITool.GetChildControl<Toggle>(gameObject, "Go_ToggleList/Tog_Equip");
        togHeroAttribute = UGUITool.GetChildControl<Toggle>(gameObject, "Go_ToggleList/Tog_HeroAttribute");
        togUniqueWeapon = UGUITool.GetChildControl<Toggle>(gameObject, "Go_ToggleList/Tog_UniqueEquip");
        togSkillTrain = UGUITool.GetChildControl<Toggle>(gameObject, "Go_ToggleList/Tog_SkillTrain");
        togStarSoul = UGUITool.GetChildControl<Toggle>(gameObject, "Go_ToggleList/Tog_StarSoul");

        btnPreHero = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroInfo/Btn_Arrow_0");
        btnNextHero = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroInfo/Btn_Arrow_1");

        btnHeroBreak = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroInfo/Go_BtnList/Btn_HeroBreak");
        btnHeroTrain = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroInfo/Go_BtnList/Btn_HeroTrain");
        btnEquipMaster = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroInfo/Go_BtnList/Btn_EquipMaster");

        // The three power-change anchors are plain children found by name; OnHeroFightPowerChange
        // picks one of their positions for the notification.
        goPowerChangeShowPoint1 = transform.Find("Go_PowerChangeShowPoint1").gameObject;
        goPowerChangeShowPoint2 = transform.Find("Go_PowerChangeShowPoint2").gameObject;
        goPowerChangeShowPoint3 = transform.Find("Go_PowerChangeShowPoint3").gameObject;

        imgEquipRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ToggleList/Tog_Equip/Img_RedPoint");
        imgRuneRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ToggleList/Tog_Hero/Img_RedPoint");
        imgInfoRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ToggleList/Tog_HeroAttribute/Img_RedPoint");
        imgHeroBreakRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroInfo/Go_BtnList/Btn_HeroBreak/Img_RedPoint");
        imgTrainRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroInfo/Go_BtnList/Btn_HeroTrain/Img_RedPoint");
        imgSkillTrainRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ToggleList/Tog_SkillTrain/Img_RedPoint");
        imgUniqueWeaponsRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ToggleList/Tog_UniqueEquip/Img_RedPoint");
        imgStarSoulRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ToggleList/Tog_StarSoul/Img_RedPoint");
    }
    /// <summary>
    /// 窗口打开之前要进行的操作
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Moves the background onto the shared normal canvas while the window is open; OnPreClose
        // parents it back under this window.
        UGUITool.SetParentEx(SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.transform, imgBg.transform);
    }

    /// <summary>
    /// 窗口打开后要进行的操作
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on every open and removed with RemoveAllListeners in OnPreClose, so
        // repeated opens do not stack handlers.
        btnBack.onClick.AddListener(() =>
        {
            Singleton<UIWindowController>.Instance.OpenWindow("HeroListWin");
            Singleton<UIWindowController>.Instance.CloseWindow("HeroInfoWin", false);
        });

        btnPreHero.onClick.AddListener(OnPrevHeroClick);
        btnNextHero.onClick.AddListener(OnNextHeroClick);

        btnHeroBreak.onClick.AddListener(BtnHeroBreak_OnClick);
        btnHeroTrain.onClick.AddListener(BtnHeroTrain_OnClick);
        btnEquipMaster.onClick.AddListener(BtnEquipMaster_OnClick);

        // Plays a named animation on the model when a GradualePlayAnimation message arrives; both
        // registrations are undone in OnPreClose.
        MsgSender.RegisterMsg(SendType.GradualePlayAnimation, OnHeroShow);
        WinMsg.RegisterMsg(WinMsgType.HeroStarLevelUp, OnHeroStarLevelUp);

        // Stops the home camera from taking input while this window is open; OnAfterClose turns it
        // back on.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }
    /// <summary>
    /// 添加该窗口的监听事件
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Must be set before RefreshUI, because OpenRecommendedWindow and every DoOpen method read
        // or record through biz.
        biz = windowBiz as HeroInfoWinBiz;

        int heroId = BizHero.GetCurrentHero();

        if (hero != null)
        {
            hero.DisposeAll();
        }

        hero = BizHero.GetHeroInfo(heroId);

        // Stretches the background to fill its parent by setting the anchors to the whole 0..1
        // range.
        imgBg.rectTransform.anchorMin = Vector2.zero;
        imgBg.rectTransform.anchorMax = Vector2.one;

        // The exhibition stage is loaded and searched by name only once; the drag panel and hero
        // position are kept for later opens.
        if (heroDragPanel == null)
        {
            Singleton<UIWindowController>.Instance.LoadHeroExhibition();
            GameObject heroExhibition = GameObject.Find("HeroExhibition");
            heroDragPanel = heroExhibition.transform.Find("UI_Model_Stage");
            heroShowPosition = heroExhibition.transform.Find("Hero_Position");
        }
        CameraManager.HeroExhibitiomCamera.enabled = true;

        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);


        // true lets the window open a recommended tab on first open; the arrow buttons call
        // RefreshUI(false) and keep the current tab.
        RefreshUI(true);

        // Marks the attribute tab as current, so a change event carrying that toggle returns early
        // in OnToggleValueChanged.
        prevToggleName = togHeroAttribute.name;

        // Pointer handlers drive drag rotation; they are removed with Del in OnPreClose.
        cpdHandler.PointDownHandler.Add(OnPointerDown);
        cpdHandler.PointDragHandler.Add(OnDrag);
        cpdHandler.PointUpHandler.Add(OnPointerUp);
    }



    /// <summary>
    /// 窗口关闭前要进行的操作
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Closes every sub-window this screen can open, since they are separate windows.
        Singleton<UIWindowController>.Instance.CloseWindow("RunePromoteWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroSkillTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroBreakWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulWin", false);

        // Returns the background moved in OnPreOpen to this window.
        UGUITool.SetParentEx(gameObject.transform, imgBg.transform);
        btnPreHero.onClick.RemoveAllListeners();
        btnNextHero.onClick.RemoveAllListeners();

        btnBack.onClick.RemoveAllListeners();
        btnHeroBreak.onClick.RemoveAllListeners();
        btnHeroTrain.onClick.RemoveAllListeners();
        btnEquipMaster.onClick.RemoveAllListeners();


        cpdHandler.PointDownHandler.Del(OnPointerDown);
        cpdHandler.PointDragHandler.Del(OnDrag);
        cpdHandler.PointUpHandler.Del(OnPointerUp);

        MsgSender.UnregisterMsg(SendType.GradualePlayAnimation, OnHeroShow);
        WinMsg.UnregisterMsg(WinMsgType.HeroStarLevelUp, OnHeroStarLevelUp);

        // The model is released here and the exhibition camera turned off, since the 3D stage
        // stays loaded after the window closes.
        Singleton<UIActorManager>.Instance.Release(showActorId, Showactor);
        CameraManager.HeroExhibitiomCamera.enabled = false;
        if (hero != null)
        {
            hero.DisposeAll();
        }
        int power = BizHero.GetFightPower(hero.id);
        // Stops coroutines started by this window, including a model load still in progress.
        StopAllCoroutines();
    }


    protected override void OnAfterClose()
    {
        base.OnAfterClose();

        // Gives input back to the home camera that OnAfterOpen blocked.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
    }
    /// <summary>
    /// 点击上一个英雄时切换
    /// </summary>
    void OnPrevHeroClick()
    {
        // Ignores clicks while a model is still loading so two loads cannot overlap.
        if (!isActorLoadFinished)
            return;

        // Releases the current model and stops its effects before the hero changes.
        Singleton<UIActorManager>.Instance.Release(showActorId, Showactor);
        if (Showactor != null)
            Singleton<SFXPlay>.Instance.Stop(Showactor.gameObject);

        int nextId = 0;
        // Activated and inactive heroes are walked as separate lists; -1 asks BizHero for the
        // previous neighbour of the current hero.
        if (BizHero.IsHeroActived(hero.id))
            nextId = BizHero.GetNeighbor(BizHero.GetCurrentHero(), -1);
        else
            nextId = BizHero.GetNeighborInactive(BizHero.GetCurrentHero(), -1);
        BizHero.SetCurrentHero(nextId);
        // false keeps the open tab; RefreshUI reloads the model for the new current hero.
        RefreshUI(false);
    }

    /// <summary>
    /// 生成新模型
    /// </summary>
    public void ShowActor(int _actorId)
    {
        // Same guard as the arrow buttons: a new model is requested only after the previous one is
        // in place.
        if (!isActorLoadFinished)
            return;
        Singleton<UIActorManager>.Instance.Release(showActorId, Showactor);
        if (Showactor != null)
            Singleton<SFXPlay>.Instance.Stop(Showactor.gameObject);
        // Stops any named load before starting one for the given actor id; the current hero in
        // BizHero does not change.
        StopCoroutine("DoLoadActor");
        RefActor refActor = RefActor.GetRefData(_actorId);
        StartCoroutine("DoLoadActor", refActor);
    }

    /// <summary>
    /// 点击下一个英雄时切换
    /// </summary>
    void OnNextHeroClick()
    {
        // Mirrors OnPrevHeroClick with a step of +1 to the next neighbour.
        if (!isActorLoadFinished)
            return;
        Singleton<UIActorManager>.Instance.Release(showActorId, Showactor);
        if (Showactor != null)
            Singleton<SFXPlay>.Instance.Stop(Showactor.gameObject);

        int nextId = 0;
        if (BizHero.IsHeroActived(hero.id))
            nextId = BizHero.GetNeighbor(BizHero.GetCurrentHero(), 1);
        else
            nextId = BizHero.GetNeighborInactive(BizHero.GetCurrentHero(), 1);

        BizHero.SetCurrentHero(nextId);
        RefreshUI(false);
    }


    void BtnEquipMaster_OnClick()
    {

        // The tip is shown and the window not opened only when at least one of the weapon, armor,
        // leg or belt slots is empty and at least one of the two Pyx slots is also empty; in every
        // other case EquipMaster opens.
        if (Singleton<ItemManager>.Instance.WeaponSlot.Equip.Value == null || Singleton<ItemManager>.Instance.ArmorSlot.Equip.Value == null || Singleton<ItemManager>.Instance.LegSlot.Equip.Value == null
            || Singleton<ItemManager>.Instance.BeltSlot.Equip.Value == null)
        {
            if (Singleton<ItemManager>.Instance.Pyx01Slot.Equip.Value == null || Singleton<ItemManager>.Instance.Pyx02Slot.Equip.Value == null)
            {
                // The second argument of TipsMessage is passed through as 200.
                GameMessage.TipsMessage(GameMessage.GetLang("ForgeOpenTips_1"), 200);
                return;
            }
        }
        Singleton<UIWindowController>.Instance.OpenWindow("EquipMasterWin");
    }



    void BtnHeroBreak_OnClick()
    {
        // Each click creates a fresh biz object that is handed to the window being opened.
        HeroBreakBiz _biz = new HeroBreakBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("HeroBreakWin", _biz);
    }

    void BtnHeroTrain_OnClick()
    {
        HeroTrainBiz _biz = new HeroTrainBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("HeroTrainWin", _biz);
    }

    /// <summary>
    /// Toggle改变时执行的事件
    /// </summary>
    /// <param name="_toggle"></param>
    void OnToggleValueChanged(Toggle _toggle)
    {
        // Compares by GameObject name, so the six toggles need distinct names; the first event
        // with a new name updates prevToggleName and opens the matching window.
        if (prevToggleName != null && prevToggleName.Equals(_toggle.name))
            return;
        prevToggleName = _toggle.name;
        if (prevToggleName.Equals(togRune.name))
        {
            DoOpenRuneWindow();
        }
        else if (prevToggleName.Equals(togEquip.name))
        {
            DoOpenEquipWindow();
        }
        else if (prevToggleName.Equals(togHeroAttribute.name))
        {
            DoOpenAttributeWindow();
        }
        else if (prevToggleName.Equals(togUniqueWeapon.name))
        {
            DoOpenUniqueEquipTrainWindow();
        }
        else if (prevToggleName.Equals(togSkillTrain.name))
        {
            DoOpenSkillTrainWindow();
        }
        else if (prevToggleName.Equals(togStarSoul.name))
        {
            DoOpenStarSoulWindow();
        }
    }

    /// <summary>
    /// Switches the equipment tab on from outside; the window opens only if the toggle's change
    /// subscription fires with a name other than prevToggleName.
    /// </summary>
    public void SetEquipTogByEquipMaster()
    {
        togEquip.isOn = true;
    }

    /// <summary>
    /// 突破等级发生变化时执行的操作
    /// </summary>
    /// <param name="_breakLevel">变动后的突破等级</param>
    /// <param name="_actorId">ID</param>
    void OnHeroBreakLevelChange(int _breakLevel, int _actorId)
    {
        // Keeps the level between 0 and HeroBreakMaxLevel, e.g. with a maximum of 10 a value of 12
        // is shown as " +10" and a negative value hides the label.
        _breakLevel = Mathf.Clamp(_breakLevel, 0, RefGeneral.GetIntValue("HeroBreakMaxLevel", 0));//控制突破等级的范围
        RefActor refActor = RefActor.GetRefData(_actorId);
        // The colour comes from the rank, not the break level: the quality of the current rank row
        // indexes QualityColor.
        RefRankInfo refRankInfo = RefRankInfo.GetRefData(_actorId, hero.rankLevel.Value);//通过品阶等级获取英雄品阶数据
        //改变英雄名字的颜色
        txtHeroName.color = Constant.QualityColor[refRankInfo.Quality];
        if (_breakLevel > 0)
        {
            txtBreakLevel.gameObject.SetActive(true);
            txtBreakLevel.text = StringUtil.StringBuild(" +", _breakLevel);
            txtBreakLevel.color = Constant.QualityColor[refRankInfo.Quality];
        }
        else
        {
            txtBreakLevel.gameObject.SetActive(false);
        }
    }

    void OnHeroRankLevelChange(int _rankLevel, int _actorId)
    {
        RefActor refActor = RefActor.GetRefData(_actorId);
        RefRankInfo refRankInfo = RefRankInfo.GetRefData(_actorId, _rankLevel);
        // Assigns the same quality colour to both labels in one statement.
        txtHeroName.color = txtBreakLevel.color = Constant.QualityColor[refRankInfo.Quality];
    }

    void OnHeroStarLvChange(int _starLv)
    {
        // Called from OnHeroStarLevelUp with the hero's current star level.
        starLv.SetStarLevel(_starLv);
    }

    /// <summary>
    /// 更改战斗力增加的位置
    /// </summary>
    /// <param name="_value"></param>
    void OnHeroFightPowerChange(int _value)
    {
        // Only changes after the initial subscribe callback show a notification; oldPower is
        // updated either way.
        if (isChange)
        {
            // The notification position depends on which other window is open: equipment and soul
            // craft windows use point 2, break and train use point 3, skill training uses point 1
            // raised by 1 unit in y, anything else uses point 1.
            if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipToolTipWin") || Singleton<UIWindowController>.Instance.IsWindowOpened("EquipRefineWin")
                || Singleton<UIWindowController>.Instance.IsWindowOpened("EquipGlyphsWin") || Singleton<UIWindowController>.Instance.IsWindowOpened("EquipStrengthenWin") ||
                Singleton<UIWindowController>.Instance.IsWindowOpened("EquipUpgradeWin") ||
                Singleton<UIWindowController>.Instance.IsWindowOpened("SoulCraftBreakWin") || Singleton<UIWindowController>.Instance.IsWindowOpened("SoulCraftStrengthWin")
                )
            {
                GameMessage.CombatPowerChangeNotify(oldPower, _value, goPowerChangeShowPoint2.transform.position);
            }
            else if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroBreakWin") || Singleton<UIWindowController>.Instance.IsWindowOpened("HeroTrainWin"))
            {
                GameMessage.CombatPowerChangeNotify(oldPower, _value, goPowerChangeShowPoint3.transform.position);
            }
            else if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroSkillTrainWin"))
            {
                GameMessage.CombatPowerChangeNotify(oldPower, _value, new Vector3(goPowerChangeShowPoint1.transform.position.x, goPowerChangeShowPoint1.transform.position.y + 1f, goPowerChangeShowPoint1.transform.position.z));
            }
            else
            {
                GameMessage.CombatPowerChangeNotify(oldPower, _value, goPowerChangeShowPoint1.transform.position);
            }
        }

        // Stored for the next callback, e.g. 1000 then 1200 shows a change from 1000 to 1200 and
        // the next change starts from 1200.
        oldPower = _value;
    }

    /// <summary>
    /// 根据英雄当前状态打开推荐的子窗口
    /// </summary>
    void OpenRecommendedWindow()
    {
        // None means no tab was requested, so the tab is chosen from the hero's state; otherwise
        // the stored type is opened directly.
        if (biz.Type == HeroInfoWinBiz.FunctionType.None)
        {
            // && binds tighter than ||, so this is true when the hero has enough shards for the
            // cost and is below MaxHeroStarLevel, or when an exp book can be used on it.
            if (hero.shardCount.Value >= BizHero.GetUpgradeStarCost(-1) && hero.starLevel.Value < RefGeneral.GetIntValue("MaxHeroStarLevel", 0) || BizHero.CheckDataHeroCanUseExpBook(hero.id))
            {
                togHeroAttribute.isOn = true;
                DoOpenAttributeWindow();
                return;
            }
            // Checks slot types 0 to 5 in order; the first slot that needs attention opens the
            // equipment tab and ends the search.
            for (int i = 0; i < 6; i++)
            {
                HeroEquipSlot _equipSlot = Singleton<ItemManager>.Instance.GetEquipSlotByType((EquipmentType)i);
                if (_equipSlot.Equip.Value == null)
                {
                    // An empty slot opens equipment only if the bag holds an item of that slot's
                    // type.
                    if (Singleton<ItemManager>.Instance.BackIsHasThisTypeEquip(_equipSlot.type))
                    {
                        togEquip.isOn = true;
                        DoOpenEquipWindow();
                        return;
                    }
                }
                // A recommended item that differs by InstanceId from the equipped one also opens
                // the equipment tab.
                HeroEquip _equip = Singleton<ItemManager>.Instance.GetRecommendEquip((EquipmentType)i, _equipSlot.Equip.Value);
                if (_equip != null)
                {
                    if (_equipSlot.Equip.Value != null)
                    {
                        if (_equip.InstanceId != _equipSlot.Equip.Value.InstanceId)
                        {
                            togEquip.isOn = true;
                            DoOpenEquipWindow();
                            return;
                        }
                        else
                        {
                            // When the recommendation is the equipped item itself, Jade and Pyx
                            // slots are checked for upgrade or break, other slots for upgrade,
                            // refine, star-up or glyph.
                            if (_equipSlot.Equip.Value.refEquipData.Slot == (int)EquipmentType.Jade || _equipSlot.Equip.Value.refEquipData.Slot == (int)EquipmentType.Pyx)
                            {
                                if (_equipSlot.Equip.Value.CheckPyxCanUpgrade() || _equipSlot.Equip.Value.CheckPyxCanBreak())//爆龙珠或者进化
                                {
                                    togEquip.isOn = true;
                                    DoOpenEquipWindow();
                                    return;
                                }
                            }
                            else
                            {
                                if (_equipSlot.Equip.Value.CheckCanUpgrade() || _equipSlot.Equip.Value.CheckCanRefine() || _equipSlot.Equip.Value.CheckequipUpStar() || _equipSlot.Equip.Value.CheckequipGly())
                                {
                                    //可以强化、升级、升星或精炼时才打开
                                    togEquip.isOn = true;
                                    DoOpenEquipWindow();
                                    return;
                                }
                            }
                        }

                    }
                }
            }
            //增加符文后检测
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(3).TeamLevelNeed)
            {
                // Runes are checked only when the rune feature is open for the team level,
                // matching the gate on the rune tab.
                RefRankInfo _refRankInfo = RefRankInfo.GetRefData(hero.id, hero.rankLevel.Value);//通过品阶等级获取英雄品阶数据
                for (int i = 0; i < _refRankInfo.RuneID.Count; i++)
                {
                    int _runeId = _refRankInfo.RuneID[i];
                    // A slot index counts when nothing is inlaid there (id 0), the player holds at
                    // least one of the rune listed for that index and it can be inlaid.
                    if (BizRune.GetRuneIdAtSlot(i) == 0 && BizRune.HasRune(_runeId, 1) && BizRune.IsRuneCanInlay(_runeId))
                    {
                        togRune.isOn = true;
                        DoOpenRuneWindow();
                        return;
                    }
                }
            }

            // Skills and unique weapon are checked after equipment and runes, so they are chosen
            // only when nothing earlier matched.
            if (HeroSkillTrainBiz.IsHeroHasSomeSkillUpable(hero.id))
            {
                DoOpenSkillTrainWindow();
                togSkillTrain.isOn = true;
                return;
            }
            if (BizHero.CheckUniqueWeapon(hero.id))
            {
                DoOpenUniqueEquipTrainWindow();
                togUniqueWeapon.isOn = true;
                return;
            }

            //都检查完毕后执行打开英雄属性面板
            togHeroAttribute.isOn = true;
            DoOpenAttributeWindow();
        }
        else
        {
            switch (biz.Type)
            {
                case HeroInfoWinBiz.FunctionType.HeroDetail:
                    togHeroAttribute.isOn = true;
                    DoOpenAttributeWindow();
                    break;
                case HeroInfoWinBiz.FunctionType.HeroEquip:
                    togEquip.isOn = true;
                    DoOpenEquipWindow();
                    break;
                case HeroInfoWinBiz.FunctionType.HeroSkill:
                    togSkillTrain.isOn = true;
                    DoOpenSkillTrainWindow();
                    break;
                case HeroInfoWinBiz.FunctionType.HeroRune:
                    togRune.isOn = true;
                    DoOpenRuneWindow();
                    break;
                case HeroInfoWinBiz.FunctionType.UniqueEquip:
                    togUniqueWeapon.isOn = true;
                    DoOpenUniqueEquipTrainWindow();
                    break;
                case HeroInfoWinBiz.FunctionType.HeroBreak:
                    {
                        togHeroAttribute.isOn = true;
                        DoOpenAttributeWindow();
                        // Break and train are not tabs: the attribute tab opens underneath and the
                        // break or train window opens on top with a new biz.
                        HeroBreakBiz _biz = new HeroBreakBiz();
                        Singleton<UIWindowController>.Instance.OpenWindow("HeroBreakWin", _biz);
                        break;
                    }
                case HeroInfoWinBiz.FunctionType.HeroTrain:
                    {
                        togHeroAttribute.isOn = true;
                        DoOpenAttributeWindow();
                        HeroTrainBiz _biz = new HeroTrainBiz();
                        Singleton<UIWindowController>.Instance.OpenWindow("HeroTrainWin", _biz);
                        break;
                    }
                case HeroInfoWinBiz.FunctionType.StarSoul:
                    togStarSoul.isOn = true;
                    DoOpenStarSoulWindow();
                    break;
            }
        }

    }

    void DoOpenRuneWindow()
    {
        // Each DoOpen method opens one sub-window, closes its sibling tabs and records the
        // matching FunctionType with biz.
        Singleton<UIWindowController>.Instance.OpenWindow("RunePromoteWin");
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroSkillTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulWin", false);

        biz.RecordFunctionType(HeroInfoWinBiz.FunctionType.HeroRune);//记录状态
    }

    void DoOpenEquipWindow()
    {
        // The equipment tab uses the synchronous open, and it also closes the equipment tooltip,
        // refine, upgrade and strengthen windows.
        Singleton<UIWindowController>.Instance.OpenWindowSync("HeroEquipWin");
        Singleton<UIWindowController>.Instance.CloseWindow("RunePromoteWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroSkillTrainWin", false);

        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulWin", false);

        biz.RecordFunctionType(HeroInfoWinBiz.FunctionType.HeroEquip);
    }

    void DoOpenAttributeWindow()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("HeroAttributeWin");
        Singleton<UIWindowController>.Instance.CloseWindow("RunePromoteWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroSkillTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulWin", false);

        biz.RecordFunctionType(HeroInfoWinBiz.FunctionType.HeroDetail);
    }

    void DoOpenUniqueEquipTrainWindow()
    {
        UniqueEquipBiz _biz = new UniqueEquipBiz();
        // The unique weapon window receives a new UniqueEquipBiz each time it is opened.
        Singleton<UIWindowController>.Instance.OpenWindow("UniqueEquipTrainWin", _biz);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("RunePromoteWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroSkillTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulWin", false);

        biz.RecordFunctionType(HeroInfoWinBiz.FunctionType.UniqueEquip);
    }

    void DoOpenSkillTrainWindow()
    {
        HeroSkillTrainBiz _biz = new HeroSkillTrainBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("HeroSkillTrainWin", _biz);
        Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("RunePromoteWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulWin", false);
        biz.RecordFunctionType(HeroInfoWinBiz.FunctionType.HeroSkill);
    }
    void DoOpenStarSoulWindow()
    {
        // StarSoulBiz is built for the id BizHero currently holds, which RefreshUI has already set
        // to the shown hero.
        Singleton<UIWindowController>.Instance.OpenWindow("StarSoulWin", new StarSoulBiz(BizHero.GetCurrentHero()));
        Singleton<UIWindowController>.Instance.CloseWindow("RunePromoteWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroSkillTrainWin", false);
        biz.RecordFunctionType(HeroInfoWinBiz.FunctionType.StarSoul);
    }

    void OnPointerDown(PointerEventData eventData)
    {
        isStartDrag = true;
    }

    void OnPointerUp(PointerEventData eventData)
    {
        // Releasing the pointer replays the Show clip on the model.
        OnHeroShow("Show");
        isStartDrag = false;
    }

    void OnDrag(PointerEventData eventData)
    {
        if (isStartDrag == true)
        {
            // Horizontal drag turns the stage and the model around Y by the opposite of the
            // pointer delta, e.g. a 10-pixel move to the right adds -10 degrees to both.
            heroDragPanel.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
            heroShowPosition.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
        }
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="_objs"></param>
    void OnHeroShow(params object[] _objs)
    {
        // The clip name is the first message argument; an empty argument list makes the index
        // throw.
        string clipName = _objs[0].ToString();
        if (heroAnimator != null)
        {
            // Skipped while no model has loaded yet, since heroAnimator is assigned only in
            // DoLoadActor.
            heroAnimator.Play(clipName);
        }

    }
    void OnHeroStarLevelUp(params object[] _objs)
    {
        // Reads the level from the hero data instead of the message arguments.
        OnHeroStarLvChange(hero.starLevel.Value);
    }


    IEnumerator DoLoadActor(RefActor refActor)
    {
        // Clears the flag first so the arrow buttons and ShowActor wait for this load.
        isActorLoadFinished = false;

        showActorId = refActor.Id;
        Showactor = Singleton<UIActorManager>.Instance.Request(showActorId);
        // Waits one frame after the request before configuring the model.
        yield return null;

        if (Showactor != null)
        {
            heroAnimator = Showactor.Animator;
            Showactor.Exhibition(true, refActor, ActorMatType.InGame);
            Showactor.transform.SetParent(heroShowPosition);
            if (!IsUniqueIsShow)
            {
                // Swaps the animation controller through LocalAssetMgr before the model is shown,
                // then plays Show at the stage origin.
                heroAnimator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(refActor.Id, heroAnimator, "NoneShow", "Victory_1");
                Showactor.gameObject.SetActive(true);
                Showactor.Animator.Play("Show");
                Showactor.HideExtraEffect(refActor, true);//将显示界面的额外特效隐藏掉
                Showactor.transform.localPosition = Vector3.zero;
                // The table scale is multiplied by 0.025, e.g. a HeroInfoWinActorScale of 40 gives
                // a uniform scale of 1.
                Showactor.transform.localScale = Vector3.one * (refActor.HeroInfoWinActorScale * 0.025f);
            }
            else
            {
                heroAnimator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(refActor.Id, heroAnimator, "Idle_1", "Weapon_1");
                Showactor.gameObject.SetActive(true);

                Showactor.HideExtraEffect(refActor, false);
                // In unique-weapon mode the position and scale come from the RefWeaponEffect row
                // for the model id with key 0.
                RefWeaponEffect refWeaponEffect = RefWeaponEffect.GetRefData(refActor.ModelId, 0);
                Showactor.transform.localPosition = refWeaponEffect.Offset;
                Showactor.transform.localScale = refWeaponEffect.Scale;
            }
            Showactor.ShowWeaponEffect(refActor);
        }
        // Set even when UIActorManager returned no model, so the arrows are never left blocked.
        isActorLoadFinished = true;
    }


    void CheckIsHeroActived(bool _isActived)
    {
        // Only the first gate on these entries; RefreshUI applies team-level rules to some of them
        // afterwards.
        togRune.gameObject.SetActive(_isActived);
        togEquip.gameObject.SetActive(_isActived);
        btnHeroTrain.gameObject.SetActive(_isActived);
        btnHeroBreak.gameObject.SetActive(_isActived);
    }

    /// <summary>
    /// Read and written by other windows to choose which pose the next DoLoadActor uses; changing
    /// it does not reload the model by itself.
    /// </summary>
    public bool GetIsUniqueIsShow()
    {
        return IsUniqueIsShow;
    }
    public void SetIsUniqueIsShow(bool _isShow)
    {
        IsUniqueIsShow = _isShow;
    }
    #endregion
}
