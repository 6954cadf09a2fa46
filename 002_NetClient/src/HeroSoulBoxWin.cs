/*
 * The main hero soul box screen shows four featured heroes, plus the stats, skills and a rotatable
 * 3D model of the first one, the draw price and a countdown to the next refresh. On open it moves
 * the background under the 3D root's normal canvas and opens LuckDrawResourceWin. On close it
 * moves the background back, destroys the stage, enables the main city camera and closes that
 * window. AddSubscribe takes the HeroSoulBoxBiz, ties the price display to the diamond count and
 * builds the content through InitWindow, which a refresh query runs again after tearing down the
 * stage. A successful draw hands the same biz to HeroSoulBoxResultWin.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroSoulBoxWin : UIBaseWindow, IEscapeClickHandler
{
    private Button                    btnBack                 = null;
    private Button                    btnLuckDraw             = null;
    private Text                      txtLuckDrawCostFake     = null;
    private Text                      txtLuckDrawCost         = null;
    private Text                      txtNextRefreshTime      = null;
    private GameObject                goBackGround            = null;
    private HeroSoulBoxExhibitionStage heroStage              = null;
    private CPDHandler                cpdHandler              = null;
    /// <summary>
    /// This holds the seconds left until the countdown text is next redrawn. Starting at 0 makes
    /// the first Update redraw at once.
    /// </summary>
    private float                     timer                   = 0f;
    private HeroSoulBoxBiz            biz                     = null;  

    private HeroBreifPanel               heroBreifPanel = new HeroBreifPanel();
    /// <summary>
    /// There are four slots, bound to children named from their index in OnInitGUI and filled by
    /// QuerySoulBoxShowHero with indices 0 to 3.
    /// </summary>
    private SoulBoxHero[]                 soulBoxHeroSet = new SoulBoxHero[4];  

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnBack               = this.GetChildControl<Button> ("Go_HeroSoulBox/Btn_Close");
        btnLuckDraw           = this.GetChildControl<Button> ("Go_HeroSoulBox/Go_HeroShow/Go_LuckDraw/Btn_LuckDraw");
        txtLuckDrawCostFake   = this.GetChildControl<Text>   ("Go_HeroSoulBox/Go_HeroShow/Go_LuckDraw/Go_OriginalPirce/Txt_Num");
        txtLuckDrawCost       = this.GetChildControl<Text>   ("Go_HeroSoulBox/Go_HeroShow/Go_LuckDraw/Go_DiscountPrice/Txt_Num");
        txtNextRefreshTime    = this.GetChildControl<Text>   ("Go_HeroSoulBox/Go_HeroShow/Go_CountDown/Txt_Time");
        goBackGround          = transform.Find("Go_Background"/*教皇堂殿背景*/).gameObject;
        cpdHandler            = this.GetChildControl<CPDHandler> ("Go_HeroSoulBox/Go_HeroShow/Go_HeroModel/Image_BG");
        heroBreifPanel.BindController(transform.Find("Go_HeroSoulBox/Go_HeroShow/Go_HeroInfo").gameObject);

        for (int i = 0; i < this.soulBoxHeroSet.Length; i++)
        {
            this.soulBoxHeroSet[i] = new SoulBoxHero();
            this.soulBoxHeroSet[i].BindController(transform.Find(StringUtil.StringBuild("Go_HeroSoulBox/Go_HeroShow/Go_HeroList/Go_Hero", i)).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        
        // While the window is open, the background lives under another canvas. OnPreClose
        // reparents it back here and makes it the first sibling so it draws behind the rest.
        UGUITool.SetParentEx(SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.transform, goBackGround.transform);

        Singleton<UIWindowController>.Instance.OpenWindow("LuckDrawResourceWin");

        // The timer is reset so each reopening shows the countdown on its first frame.
        timer = 0f;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz         = windowBiz as HeroSoulBoxBiz;
        // Each new diamond count is passed to RefreshLuckDrawCost, which recolors the price
        // against it.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => RefreshLuckDrawCost(x)));
        InitWindow();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        //===================注册控件事件==========================
        cpdHandler.PointClickHandler.Add(OnPointerClick);
        // Dragging on the model area rotates the stage hero, and clicking replays its performance.
        cpdHandler.PointDragHandler.Add(OnPointerDrag);

        btnBack.onClick.AddListener(BtnBack_OnClick);
        btnLuckDraw.onClick.AddListener(BtnLuckDraw_OnClick);
    }

    protected override void OnPreClose()
    {
        // The stage can be null if InitWindow failed before creating it.
        if (heroStage != null)
        {
            heroStage.Dispose();
            heroStage.gameObject.Destroy();
            heroStage = null;
        }
        CameraManager.MainCityCamera.enabled = true;

        UGUITool.SetParentEx(this.gameObject.transform, goBackGround.transform);
        goBackGround.transform.SetAsFirstSibling();

        cpdHandler.PointClickHandler.Del(OnPointerClick);
        cpdHandler.PointDragHandler.Del(OnPointerDrag);

        // Removing all listeners pairs with the AddListener calls in OnAfterOpen, so reopening the
        // window does not stack handlers.
        btnBack.onClick.RemoveAllListeners();
        btnLuckDraw.onClick.RemoveAllListeners();

        Singleton<UIWindowController>.Instance.CloseWindow("LuckDrawResourceWin");
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void Update()
    {
        base.Update();

        // The redraw is throttled to about once per second. At roughly 60 frames per second, about
        // 60 frames pass between redraws.
        timer -= Time.deltaTime;
        if (timer < 0f)
        {
            timer = 1f;
            txtNextRefreshTime.text = TimeUtil.ConvertSecondsToFormatStringDHMS(biz.refreshLeftSeconds);
            // Once the countdown reaches zero, a query is sent every second until
            // refreshLeftSeconds becomes positive again.
            if (biz.refreshLeftSeconds <= 0)
            {
                biz.RequestQueryHeroSoulBox(QueryHeroSoulBoxCallBack);
            }
        }
    }
    //=========================控件事件处理============
    private void BtnBack_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
        // A fresh LuckDrawBiz is built from the persisted luck draw data for the window Back
        // returns to.
        ILuckDrawData iLuckDrawData = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>();
        LuckDrawBiz luckDrawBiz     = new LuckDrawBiz(iLuckDrawData.GetLuckDrawData());
        Singleton<UIWindowController>.Instance.OpenWindow("LuckDrawWin", luckDrawBiz);
    }

    private void BtnLuckDraw_OnClick()
    {
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1);
            return;
        }

        int          msgIndex;
        bool ok = biz.TestSoulLuckDraw(out msgIndex);

        if (ok)
        {
            biz.RequestSoulLuckDraw(SoulLuckDrawCallBack);
        }
        else
        {
            switch (msgIndex)
            {
                case 1:
                    Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Diamond);
                    break;
                case 2:
                    GameMessage.TipsMessage(GameMessage.GetLang("HeroSoulBoxLuckDrawCoolDown"), 200, 1);
                    break;
            }
        }
    }

    private void QueryHeroSoulBoxCallBack(bool _ok)
    {
        if (_ok)
        {         
            // The old stage is destroyed so InitWindow instantiates a new one for the refreshed
            // heroes.
            if (heroStage != null)
            {
                heroStage.Dispose();
                heroStage.gameObject.Destroy();
                heroStage = null;
            }

            InitWindow();
        }
    }

    private void SoulLuckDrawCallBack(bool _ok)
    {
        if (_ok)
        {
            // The result window is opened with the same biz before this one closes, and it reads
            // the draw results from that biz.
            Singleton<UIWindowController>.Instance.OpenWindow("HeroSoulBoxResultWin", biz);
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroSoulBoxLuckDrawFaliure"), 200, 1);
        }
    }
    //========================内部逻辑和接口==========
    private void InitWindow()
    {
        // Any exception is logged and the remaining steps are skipped, so a failure partway
        // through leaves the slots, panel or model partly filled.
        try
        {
            // A stage is created from the prefab only when none exists. Otherwise the existing one
            // is reused with a new heroId.
            if (heroStage == null)
            {
                GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroSoulBoxExhibitionStage");
                GameObject stageObject = Instantiate(prefab);
                heroStage = stageObject.GetComponent<HeroSoulBoxExhibitionStage>();
            }

            for (int i = 0; i < this.soulBoxHeroSet.Length; i++)
            {
                int itemId = biz.QuerySoulBoxShowHero(i);
                soulBoxHeroSet[i].ShowHero(itemId);
            }

            // Slots take item ids, while the info panel and the stage take actor ids. The first
            // slot's item id is mapped to its actor through RefCard.ActorID.
            int            firstHeroId = RefCard.GetRefData(biz.QuerySoulBoxShowHero(0)).ActorID;
            heroBreifPanel.ShowHeroInfo(firstHeroId);

            heroStage.heroId = firstHeroId;
            // The performance starts only after the model has finished loading.
            heroStage.LoadHero(() =>
            {
                heroStage.HeroPerform();
            });
        }
        catch (System.Exception e)
        {
            CatDebugger.Log(e);
        }
    }

    //===============================教皇堂镜头旋转处理==========================
    void OnPointerDrag(PointerEventData e)
    {
        heroStage.RotateY(e);
    }

    void OnPointerClick(PointerEventData e)
    {
        if (heroStage != null)
        {
            heroStage.HeroPerform();
        }
    }


    #region 资源等级爆表(逃自HeroBoxWin.cs)
    //刷新购买在的花费
    private void RefreshLuckDrawCost(int _diamond)
    {
        //刷新原始花费
        txtLuckDrawCostFake.text = biz.fakePrice.ToString();
        //刷新当前花费
        int trueCost             = biz.truePrice;
        // The price is red when the passed diamond count is below the true price, and white
        // otherwise.
        txtLuckDrawCost.text     = trueCost.ToString();
        txtLuckDrawCost.color    = _diamond < trueCost ? Constant.CatColorRed : Constant.CatColorWhite;
    }
    #endregion

    public bool OnEscapeClick()
    {
        // Escape only acts while the window is fully open, and it leads to the same path as the
        // Back button.
        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }

        return false;
    }

    #region 私有子类
    /// <summary>
    /// Each instance drives one featured-hero slot. BindController must run before ShowHero.
    /// </summary>
    private class SoulBoxHero
    {
        private GameObject   parent;
        private Image imgStar;
        private ItemSlotCtrl itemSlot;

        public SoulBoxHero()
        {
        }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgStar = parent.GetChildControl<Image>("Img_Star");
            itemSlot = parent.GetChildControl<ItemSlotCtrl>("Go_ItemSlot");
        }

        public void ShowHero(int _itemId)
        {
            RefCard refCard = RefCard.GetRefData(_itemId);

            itemSlot.Init(_itemId)
                    .ShowName(false)
                    .ShowCount(false)
                    .ShowToolTip();

            // The star sprite index is StarLv / 10 - 1. For example, StarLv 30 selects index 2 of
            // HeroStarKeySet.
            RefIcon.SetSprite(imgStar, Constant.HeroStarKeySet[refCard.StarLv / 10 - 1]);
        }
    }

    /// <summary>
    /// This panel shows one hero's name, class and range, four attributes, star count and three
    /// skill tooltips, all looked up by actor id.
    /// </summary>
    private class HeroBreifPanel
    {
        private GameObject   parent;
        private Image[]      imgStars;
        private Text         txtHeroName;
        private Text         txtHeroType;
        private Text         txtPower;
        private Text         txtAgile;
        private Text         txtIntellect;
        private Text         txtManual;
        private HeroSkillToolTip mobaSkill01;
        private HeroSkillToolTip mobaSkill02;
        private HeroSkillToolTip specialSkill;

        public HeroBreifPanel()
        {

        }

        public void BindController(GameObject _parent)
        {
            parent       = _parent;
            // Every Image found under the star level node counts as one star slot for
            // ShowHeroInfo.
            imgStars     = parent.transform.Find("Go_Info/Go_Name/Go_StarLevel").GetComponentsInChildren<Image>();
            txtHeroType  = parent.GetChildControl<Text> ("Go_Info/Go_TypeInfo/Txt_Info0");
            txtHeroName  = parent.GetChildControl<Text> ("Go_Info/Go_Name/Txt_Name");
            txtPower     = parent.GetChildControl<Text> ("Go_AttributeList/Go_Attribute0/Txt_Num");
            txtAgile     = parent.GetChildControl<Text> ("Go_AttributeList/Go_Attribute1/Txt_Num");
            txtIntellect = parent.GetChildControl<Text> ("Go_AttributeList/Go_Attribute2/Txt_Num");
            txtManual    = parent.GetChildControl<Text> ("Go_AttributeList/Go_Attribute3/Txt_Num");
            mobaSkill01  = parent.GetChildControl<HeroSkillToolTip>("Go_Skill/Go_Skill0");
            mobaSkill02  = parent.GetChildControl<HeroSkillToolTip>("Go_Skill/Go_Skill1");
            specialSkill = parent.GetChildControl<HeroSkillToolTip>("Go_Skill/Go_Skill2");
        }

        public void ShowHeroInfo(int _actorId)
        {
            RefActor     refActor     = RefActor.GetRefData(_actorId);
            RefheroIntro refHeroIntro = RefheroIntro.GetRefData(_actorId);

            txtHeroName.text  = GameMessage.GetLang(refActor.Name);
            txtHeroType.text  = StringUtil.StringBuild(GameMessage.GetLang(refHeroIntro.heroClass), "/", GameMessage.GetLang(refHeroIntro.actorRange));
            txtPower.text     = refActor.Strength.ToString();
            txtAgile.text     = refActor.Dexterity.ToString();
            txtIntellect.text = refActor.Intelligence.ToString();
            txtManual.text    = refActor.Constitution.ToString();

            RefHeroStar refHeroStar = RefHeroStar.GetRefData(_actorId);
            for (int i = 0; i < imgStars.Length; i++)
            {
                // The first starLv / 10 stars are shown. For example, starLv 40 activates stars 0
                // to 3 and hides the rest.
                imgStars[i].gameObject.SetActive((i < refHeroStar.starLv / 10));
            }

            // The two moba skills come from the first two entries of mobaSkillIds, and the third
            // tooltip shows the offsetting skill.
            mobaSkill01.skillId = refActor.mobaSkillIds[0];
            mobaSkill02.skillId = refActor.mobaSkillIds[1];
            specialSkill.skillId = refActor.OffsettingSkillId;

            // Each tooltip's level is looked up per skill for this actor through
            // HeroSkillTrainBiz.
            mobaSkill01.level = HeroSkillTrainBiz.QuerySkillLevel(refActor.mobaSkillIds[0], _actorId);
            mobaSkill02.level = HeroSkillTrainBiz.QuerySkillLevel(refActor.mobaSkillIds[1], _actorId);
            specialSkill.level = HeroSkillTrainBiz.QuerySkillLevel(refActor.OffsettingSkillId, _actorId);

            // All three tooltips get the same actor id.
            mobaSkill01.actorId = mobaSkill02.actorId = specialSkill.actorId = _actorId;
        }

    }
    #endregion
}
