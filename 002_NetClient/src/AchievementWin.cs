/*
 * Drives the achievement window, which has two content areas: an overview of total and
 * per-category points with the next point-chest reward, and a scrolling list for one category. The
 * six toggles and the overview's "go" button send requests to the window's AchievementBiz. The
 * success callbacks then make one area visible and fill it from the biz data. The base-window
 * lifecycle fixes the order of setup: OnInitGUI binds controls and hides both areas, AddSubscribe
 * takes the biz and asks for the overview, and OnAfterOpen attaches listeners. OnPreClose detaches
 * those listeners and gives input back to the home scene's buildings and camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Owns the overview subtree. BindController and then Init must run before
    /// RefreshAchievementPoint or any button click, because those paths use biz and the bound
    /// controls.
    /// </summary>
    class AchievementPandectPanel
    {
        /// <summary>
        /// One instance per category: a progress slider and a "current/total" label found under the
        /// given parent.
        /// </summary>
        class AchieveSlider
        {
            private Slider sldBattle;
            private Text txtPoint;

            public void BindController(GameObject _parent)
            {
                sldBattle = _parent.GetChildControl<Slider>("Pgb_Achievement");
                txtPoint = _parent.GetChildControl<Text>("Pgb_Achievement/Txt_Num");
            }

            /// <summary>
            /// The `* 1f` makes this a float division. Integer division would give 0 for any
            /// partial progress. Example: 30 of 120 shows "30/120" and sets the slider to 0.25.
            /// </summary>
            public void RefreshAchievementPoint(int _current, int _total)
            {
                txtPoint.text = StringUtil.StringBuild(_current, "/", _total);
                sldBattle.value = _current * 1f / _total;
            }
        }

        private GameObject parent;

        private Slider sldTotalPoint;
        private Text txtAchievementName;
        private Text txtProgress;
        private Text txtAchievementDes;
        private Image imgRewardId01;
        private Image imgRewardId02;
        private Text txtRewardNum01;
        private Text txtRewardNum02;
        private Button btnAward;
        private Button btnGo;

        /// <summary>
        /// Five category rows. The "all" category has no row here and uses sldTotalPoint instead.
        /// </summary>
        private AchieveSlider battleAchieve = new AchieveSlider();
        private AchieveSlider synthesizeAchieve = new AchieveSlider();
        private AchieveSlider exploreAchieve = new AchieveSlider();
        private AchieveSlider heroAchieve = new AchieveSlider();
        private AchieveSlider equipmentAchieve = new AchieveSlider();

        private AchievementWin win;
        private AchievementBiz biz;

        public void BindController(GameObject _parent)
        {
            parent = _parent;

            sldTotalPoint = parent.GetChildControl<Slider>("Go_AchievementPandect/Pgb_Achievement");
            txtAchievementName = parent.GetChildControl<Text>("Go_AchievementPandect/Go_Name/Txt_Name");
            txtProgress = parent.GetChildControl<Text>("Go_AchievementPandect/Txt_AchievementProgress");
            txtAchievementDes = parent.GetChildControl<Text>("Go_AchievementPandect/Go_Description/Txt_Description");
            imgRewardId01 = parent.GetChildControl<Image>("Go_AchievementPandect/Go_ItemList/Img_Icon0");
            imgRewardId02 = parent.GetChildControl<Image>("Go_AchievementPandect/Go_ItemList/Img_Icon1");
            txtRewardNum01 = parent.GetChildControl<Text>("Go_AchievementPandect/Go_ItemList/Txt_Num0");
            txtRewardNum02 = parent.GetChildControl<Text>("Go_AchievementPandect/Go_ItemList/Txt_Num1");
            btnAward = parent.GetChildControl<Button>("Go_AchievementPandect/Btn_Reward");
            btnGo = parent.GetChildControl<Button>("Go_AchievementPandect/Btn_Go");

            // The Go_Layout child numbers do not follow the toggle order. Go_Achievement1 is
            // synthesis, 2 is battle, 3 is explore, 4 is hero and 5 is equipment.
            battleAchieve.BindController(parent.transform.Find("Go_Layout/Go_Achievement2").gameObject);
            exploreAchieve.BindController(parent.transform.Find("Go_Layout/Go_Achievement3").gameObject);
            heroAchieve.BindController(parent.transform.Find("Go_Layout/Go_Achievement4").gameObject);
            equipmentAchieve.BindController(parent.transform.Find("Go_Layout/Go_Achievement5").gameObject);
            synthesizeAchieve.BindController(parent.transform.Find("Go_Layout/Go_Achievement1").gameObject);
        }

        public void Init(AchievementBiz _biz, AchievementWin _win)
        {
            biz = _biz;
            win = _win;
        }

        /// <summary>
        /// Fills every overview widget from one server answer. The per-category maximums come from
        /// RefQuest, and each entry in _categoryAchievement updates the matching row. _nextPoint is
        /// both the key of the chest reward to show and the threshold that sets the description
        /// colour.
        /// </summary>
        public void RefreshAchievementPoint(List<AchievementPoint> _categoryAchievement, int _nextPoint)
        {
            int progress = 0;
            int battlePoint = RefQuest.GetAchievementPointByCategory(QuestCategory.battle);
            int explorePoint = RefQuest.GetAchievementPointByCategory(QuestCategory.explore);
            int heroPoint = RefQuest.GetAchievementPointByCategory(QuestCategory.hero);
            int equipmentPoint = RefQuest.GetAchievementPointByCategory(QuestCategory.equipment);
            int synthesizePoint = RefQuest.GetAchievementPointByCategory(QuestCategory.synthesis);

            // A row whose category is missing from the list keeps whatever values it last showed.
            // An entry with a category outside the five cases updates no row.
            for (int i = 0; i < _categoryAchievement.Count; i++)
            {
                var n = _categoryAchievement[i];
                switch (n.Category)
                {
                    case QuestCategory.battle:
                        battleAchieve.RefreshAchievementPoint(_categoryAchievement[i].Value, battlePoint);
                        break;
                    case QuestCategory.explore:
                        exploreAchieve.RefreshAchievementPoint(_categoryAchievement[i].Value, explorePoint);
                        break;
                    case QuestCategory.hero:
                        heroAchieve.RefreshAchievementPoint(_categoryAchievement[i].Value, heroPoint);
                        break;
                    case QuestCategory.equipment:
                        equipmentAchieve.RefreshAchievementPoint(_categoryAchievement[i].Value, equipmentPoint);
                        break;
                    case QuestCategory.synthesis:
                        synthesizeAchieve.RefreshAchievementPoint(_categoryAchievement[i].Value, synthesizePoint);
                        break;
                }
                // The sum sits outside the switch, so every entry counts toward the total,
                // whatever its category.
                progress += _categoryAchievement[i].Value;
            }

            var allPoint = RefQuest.GetAchievementPointByCategory(QuestCategory.all);
            txtProgress.text = StringUtil.StringBuild(progress, "/", allPoint);
            // The total is the sum of the entries against the "all" maximum. Example: entries of
            // 20 and 25 with allPoint 300 show "45/300" and set the slider to 0.15.
            sldTotalPoint.value = progress * 1f / allPoint;

            // The first reward slot is always filled, so the reward row needs at least one
            // rewardId and rewardNum. The second slot is shown only when a second id exists.
            RefAchievementPointReward n1 = RefAchievementPointReward.GetRefData(_nextPoint);
            RefUniformItem a = RefUniformItem.GetRefdata(n1.rewardId[0]);
            RefIcon.SetSprite(imgRewardId01, a.Icon);
            txtRewardNum01.text = n1.rewardNum[0].ToString();

            if (n1.rewardId.Count > 1)
            {
                imgRewardId02.gameObject.SetActive(true);
                txtRewardNum02.gameObject.SetActive(true);
                a = RefUniformItem.GetRefdata(n1.rewardId[1]);
                RefIcon.SetSprite(imgRewardId02, a.Icon);
                txtRewardNum02.text = n1.rewardNum[1].ToString();
            }
            else
            {
                imgRewardId02.gameObject.SetActive(false);
                txtRewardNum02.gameObject.SetActive(false);
            }

            txtAchievementName.text = GameMessage.GetLang(n1.chestName);
            // The threshold number is wrapped in a green tag once the summed progress reaches it,
            // and in a red tag otherwise. The wrapped text is passed as the argument of the
            // localized description.
            if (progress >= _nextPoint)
            {
                var text = string.Format("{0}{1}</color>", Constant.CatColorStringGreen, _nextPoint);
                txtAchievementDes.text = GameMessage.GetLang(n1.des, text);
            }
            else
            {
                var color = string.Format("{0}{1}</color>", Constant.CatColorStringRed, _nextPoint);
                var des = GameMessage.GetLang(n1.des);
                txtAchievementDes.text = GameMessage.GetLang(n1.des, color);
            }

            // The award and go buttons are mutually exclusive. Which one shows depends only on the
            // biz's own reward check, not on the progress comparison above.
            if (biz.CanGetAchievementPointReward())
            {
                btnAward.gameObject.SetActive(true);
                btnGo.gameObject.SetActive(false);
            }
            else
            {
                btnAward.gameObject.SetActive(false);
                btnGo.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Paired with RemoveListener. RemoveListener clears every listener on these two buttons,
        /// not just the two added here.
        /// </summary>
        public void AddListener()
        {
            btnAward.onClick.AddListener(BtnGetAward_OnClick);
            btnGo.onClick.AddListener(BtnGo_OnClick);
        }

        public void RemoveListener()
        {
            btnAward.onClick.RemoveAllListeners();
            btnGo.onClick.RemoveAllListeners();
        }

        #region Button event

        private void BtnGetAward_OnClick()
        {
            // When the item stack limit is exceeded, a tip is shown and no request reaches the
            // biz.
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                return;
            }
            biz.GetAchievementPointReward(GetAwardCallBack);
        }

        private void BtnGo_OnClick()
        {
            // The biz picks the category to go to. The callback switches tabs through the window's
            // toggles, which in turn loads that category's list.
            biz.GotoCompleteAchievement(_category => {
                win.OpenAchievementListByCategory(_category);
            });
        }

        #endregion

        #region Call back

        /// <summary>
        /// 请求领取成就点宝箱回调
        /// </summary>
        private void GetAwardCallBack(bool _isOk)
        {
            // On failure nothing on the panel changes. On success only the reward row, the
            // description and the buttons are redrawn, and the threshold is read from
            // biz.NextAchievementAwardPoint after the claim. The category rows and the total
            // slider keep their values, and the comparison uses biz.CurrentAchievementPoint rather
            // than the summed entries.
            if (_isOk)
            {
                var point = biz.CurrentAchievementPoint;
                RefAchievementPointReward n1 = RefAchievementPointReward.GetRefData(biz.NextAchievementAwardPoint);
                RefUniformItem rewardId =
                    RefUniformItem.GetRefdata(n1.rewardId[0]);
                RefIcon.SetSprite(imgRewardId01, rewardId.Icon);
                txtRewardNum01.text = n1.rewardNum[0].ToString();
                if (n1.rewardId.Count > 1)
                {
                    imgRewardId02.gameObject.SetActive(true);
                    txtRewardNum02.gameObject.SetActive(true);
                    rewardId = RefUniformItem.GetRefdata(n1.rewardId[1]);
                    RefIcon.SetSprite(imgRewardId02, rewardId.Icon);
                    txtRewardNum02.text = n1.rewardNum[1].ToString();
                }
                else
                {
                    imgRewardId02.gameObject.SetActive(false);
                    txtRewardNum02.gameObject.SetActive(false);
                }

                txtAchievementName.text = GameMessage.GetLang(n1.chestName);
                // The same green/red rule as in RefreshAchievementPoint, applied to the biz's
                // current point count.
                if (point >= biz.NextAchievementAwardPoint)
                {
                    var color = string.Format("{0}{1}</color>", Constant.CatColorStringGreen, biz.NextAchievementAwardPoint);
                    txtAchievementDes.text = GameMessage.GetLang(n1.des, color);
                }
                else
                {
                    var color = string.Format("{0}{1}</color>", Constant.CatColorStringRed, biz.NextAchievementAwardPoint);
                    txtAchievementDes.text = GameMessage.GetLang(n1.des, color);
                }

                if (biz.CanGetAchievementPointReward())
                {
                    btnAward.gameObject.SetActive(true);
                    btnGo.gameObject.SetActive(false);
                }
                else
                {
                    btnAward.gameObject.SetActive(false);
                    btnGo.gameObject.SetActive(true);
                }
            }
        }

        #endregion
    }

    #region UI Object

    /// <summary>
    /// Toggle0 selects the overview and Toggle1 to Toggle5 select battle, explore, hero, equipment
    /// and synthesis.
    /// </summary>
    private Toggle togAll;
    private Toggle togBattle;
    private Toggle togExplore;
    private Toggle togHero;
    private Toggle togEquipment;
    private Toggle togSynthesis;

    private Button btnBack;

    /// <summary>
    /// One red-dot image per toggle. Their visibility is set only by RefreshRedPoint from the biz
    /// flags.
    /// </summary>
    private Image imgChestRedPoint;
    private Image imgBattleRedPoint;
    private Image imgExploreRedPoint;
    private Image imgHeroRedPoint;
    private Image imgEquipRedPoint;
    private Image imgSynthesisRedPoint;

    /// <summary>
    /// The callbacks keep at most one of these two areas active.
    /// </summary>
    private GameObject goPandect;
    private GameObject goDetail;

    private AchievementPandectPanel pandectPanel;
    private AchievementScrollRect scrollRect;

    #endregion

    #region Data structure

    private AchievementBiz biz;

    #endregion

    #region Mono

    /// <summary>
    /// Both areas start hidden, so nothing shows until an overview or list request succeeds.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        togAll = gameObject.GetChildControl<Toggle>("Go_Achievement/Go_ToggleList/Tog_Toggle0");
        togBattle = gameObject.GetChildControl<Toggle>("Go_Achievement/Go_ToggleList/Tog_Toggle1");
        togExplore = gameObject.GetChildControl<Toggle>("Go_Achievement/Go_ToggleList/Tog_Toggle2");
        togHero = gameObject.GetChildControl<Toggle>("Go_Achievement/Go_ToggleList/Tog_Toggle3");
        togEquipment = gameObject.GetChildControl<Toggle>("Go_Achievement/Go_ToggleList/Tog_Toggle4");
        togSynthesis = gameObject.GetChildControl<Toggle>("Go_Achievement/Go_ToggleList/Tog_Toggle5");

        btnBack = gameObject.GetChildControl<Button>("Btn_Back");

        imgChestRedPoint = gameObject.GetChildControl<Image>("Go_Achievement/Go_ToggleList/Tog_Toggle0/Img_RedPoint");
        imgBattleRedPoint = gameObject.GetChildControl<Image>("Go_Achievement/Go_ToggleList/Tog_Toggle1/Img_RedPoint");
        imgExploreRedPoint = gameObject.GetChildControl<Image>("Go_Achievement/Go_ToggleList/Tog_Toggle2/Img_RedPoint");
        imgHeroRedPoint = gameObject.GetChildControl<Image>("Go_Achievement/Go_ToggleList/Tog_Toggle3/Img_RedPoint");
        imgEquipRedPoint = gameObject.GetChildControl<Image>("Go_Achievement/Go_ToggleList/Tog_Toggle4/Img_RedPoint");
        imgSynthesisRedPoint = gameObject.GetChildControl<Image>("Go_Achievement/Go_ToggleList/Tog_Toggle5/Img_RedPoint");

        //pandect
        goPandect = transform.Find("Go_Achievement/Go_AchievementOverView").gameObject;
        pandectPanel = new AchievementPandectPanel();
        // goPandect and the panel bind to the same object, found by the same path.
        pandectPanel.BindController(transform.Find("Go_Achievement/Go_AchievementOverView").gameObject);

        goDetail = transform.Find("Go_Achievement/Go_AchievementList").gameObject;

        scrollRect = gameObject.GetChildControl<AchievementScrollRect>("Go_Achievement/Go_AchievementList/Go_AchievementScrollRect");
        scrollRect.HideContent();

        goPandect.SetActive(false);
        goDetail.SetActive(false);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Buildings and the home camera ignore input while the window is open. OnPreClose turns
        // both back on, so every open must be matched by a close or the home scene stays locked.
        BuildingController.IsAllBuildingAcceptInput = false;
        HomeCameraMgr.Instance.IsAcceptOperation = false;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The cast throws InvalidCastException if the window's biz is not an AchievementBiz.
        biz = (AchievementBiz)windowBiz;
        pandectPanel.Init(biz, this);
        // InitWindowinfo runs after pandectPanel.Init, because the overview callback draws through
        // the panel, which reads biz.
        InitWindowinfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        pandectPanel.AddListener();
        togAll.onValueChanged.AddListener(TogAll_OnValueChange);
        togBattle.onValueChanged.AddListener(TogBattle_OnValueChange);
        togExplore.onValueChanged.AddListener(TogExplore_OnValueChange);
        togHero.onValueChanged.AddListener(TogHero_OnValueChange);
        togEquipment.onValueChanged.AddListener(TogEquip_OnValueChange);
        togSynthesis.onValueChanged.AddListener(TogSynthesis_OnValueChange);

        btnBack.onClick.AddListener(BtnBack_OnClick);
        // Matched by the unsubscribe in OnPreClose, so a reopened window does not add a second
        // handler.
        biz.GetAwardSuccessEvent += OnAchievementRefresh;
    }

    /// <summary>
    /// Input is restored and all listeners are removed before the base close logic runs.
    /// </summary>
    protected override void OnPreClose()
    {
        BuildingController.IsAllBuildingAcceptInput = true;
        HomeCameraMgr.Instance.IsAcceptOperation = true;
        pandectPanel.RemoveListener();
        togAll.onValueChanged.RemoveAllListeners();
        togBattle.onValueChanged.RemoveAllListeners();
        togExplore.onValueChanged.RemoveAllListeners();
        togHero.onValueChanged.RemoveAllListeners();
        togEquipment.onValueChanged.RemoveAllListeners();
        togSynthesis.onValueChanged.RemoveAllListeners();

        btnBack.onClick.RemoveAllListeners();
        biz.GetAwardSuccessEvent -= OnAchievementRefresh;
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        // Both areas are hidden again, so the next open shows nothing until the new overview
        // request returns.
        goPandect.SetActive(false);
        goDetail.SetActive(false);
        base.OnAfterClose();
    }

    #endregion

    #region Call Back

    /// <summary>
    /// On failure the previously visible area stays as it was.
    /// </summary>
    private void GetAchievementPandectCallBack(bool _isOk)
    {
        if (_isOk)
        {
            goPandect.SetActive(true);
            goDetail.SetActive(false);
            pandectPanel.RefreshAchievementPoint(biz.CategoryAchievementPoint, biz.NextAchievementAwardPoint);
            // The red dots are refreshed together with the overview, because both come from the
            // same biz data.
            RefreshRedPoint();
        }
    }

    private void GetAchievementByPartCallBack(bool _isOk, QuestCategory _part)
    {
        if (_isOk)
        {
            goPandect.SetActive(false);
            goDetail.SetActive(true);
            // The list holds the GetAchievementListByPart ids first, followed by the
            // GetOverCoverAchievementListByPart ids, and the scroll rect receives them in that
            // order.
            var list = new List<int>();
            list.AddRange(biz.GetAchievementListByPart(_part));
            list.AddRange(biz.GetOverCoverAchievementListByPart(_part));
            scrollRect.RefreshContent(biz, list);
        }
    }

    #endregion

    #region Button Event

    /// <summary>
    /// onValueChanged also fires when a toggle turns off, so only the toggle turning on sends a
    /// request. The old content is hidden first, so a previous list is not visible while the reply
    /// is pending.
    /// </summary>
    private void TogAll_OnValueChange(bool _isOn)
    {
        if (_isOn)
        {
            scrollRect.HideContent();
            biz.GetAchievementPandect(GetAchievementPandectCallBack);
        }
    }

    private void TogBattle_OnValueChange(bool _isOn)
    {
        if (_isOn)
        {
            scrollRect.HideContent();
            biz.GetAchievementByPart(QuestCategory.battle, GetAchievementByPartCallBack);
        }
    }

    private void TogExplore_OnValueChange(bool _isOn)
    {
        if (_isOn)
        {
            scrollRect.HideContent();
            biz.GetAchievementByPart(QuestCategory.explore, GetAchievementByPartCallBack);
        }
    }

    private void TogHero_OnValueChange(bool _isOn)
    {
        if (_isOn)
        {
            scrollRect.HideContent();
            biz.GetAchievementByPart(QuestCategory.hero, GetAchievementByPartCallBack);
        }
    }

    private void TogEquip_OnValueChange(bool _isOn)
    {
        if (_isOn)
        {
            scrollRect.HideContent();
            biz.GetAchievementByPart(QuestCategory.equipment, GetAchievementByPartCallBack);
        }
    }

    private void TogSynthesis_OnValueChange(bool _isOn)
    {
        if (_isOn)
        {
            scrollRect.HideContent();
            biz.GetAchievementByPart(QuestCategory.synthesis, GetAchievementByPartCallBack);
        }
    }

    /// <summary>
    /// Closing this window leads straight back to the resource and main windows, opened after the
    /// close.
    /// </summary>
    private void BtnBack_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
    }

    #endregion

    #region Method

    /// <summary>
    /// 打开详细页面可领取奖励成就list
    /// </summary>
    private void OpenAchievementListByCategory(QuestCategory _category)
    {
        // Setting isOn raises that toggle's handler, which sends the list request. Unity's Toggle
        // raises onValueChanged only when the value changes, so an already-selected category sends
        // nothing new. QuestCategory.None shows a tip, and other values do nothing.
        switch (_category)
        {
            case QuestCategory.battle:
                togBattle.isOn = true;
                break;

            case QuestCategory.explore:
                togExplore.isOn = true;
                break;

            case QuestCategory.hero:
                togHero.isOn = true;
                break;

            case QuestCategory.equipment:
                togEquipment.isOn = true;
                break;

            case QuestCategory.synthesis:
                togSynthesis.isOn = true;
                break;
            case QuestCategory.None:
                GameMessage.TipsMessage(GameMessage.GetLang("not any achievement!"), 200f, 1f);
                break;
        }
    }

    private void InitWindowinfo()
    {
        // The overview is requested here directly. Setting togAll keeps the selected tab in line
        // with the overview being loaded.
        biz.GetAchievementPandect(GetAchievementPandectCallBack);
        togAll.isOn = true;
    }

    private void RefreshRedPoint()
    {
        // The "all" tab's dot follows the chest flag, and each category tab follows its own
        // can-award flag.
        imgChestRedPoint.gameObject.SetActive(biz.AchievementChest);
        imgBattleRedPoint.gameObject.SetActive(biz.BattleCanAward);
        imgExploreRedPoint.gameObject.SetActive(biz.ExploreCanAward);
        imgHeroRedPoint.gameObject.SetActive(biz.HeroCanAward);
        imgEquipRedPoint.gameObject.SetActive(biz.EquipmentCanAward);
        imgSynthesisRedPoint.gameObject.SetActive(biz.SynthesisCanAward);
    }

    #endregion

    #region Event Listener

    private void OnAchievementRefresh()
    {
        // After a successful claim only the red dots are refreshed here. The panel redraws its
        // reward row in its own callback.
        RefreshRedPoint();
    }

    #endregion

    public bool OnEscapeClick()
    {
        // Back navigation applies only while the window is fully opened. True is returned after
        // closing, and false in any other state.
        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }
        return false;
    }
}
