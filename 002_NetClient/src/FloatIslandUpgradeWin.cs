/*
 * Drives an upgrade window for a floating-island building, reading all data from a
 * FloatIslandUpgradeBiz and binding it to fixed child controls found by path. OnInitGUI builds
 * small helper panels once, AddSubscribe wires reactive level and upgrading-state streams, and
 * each level change redraws the info and requirement panels through UpdateUpGradeInfo. The
 * upgrading flag switches between the normal upgrade button and the fast-upgrade button by fading
 * their alpha and toggling raycast targets. OnPreClose removes button listeners and currency
 * subscriptions that opening added, so the window can be reopened without stacking them.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UniRx;

using System;

public class FloatIslandUpgradeWin : UIBaseWindow
{
    class UpgradingBehavior
    {
        GameObject parent;
        Text txtUpgrading;
        Slider sldUpgradeProgress;
        Text txtUpgradingTime;

        public UpgradingBehavior() { }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
        }

        public void SetActive(bool _value)
        {
            parent.SetActive(_value);
        }
        /// <summary>
        /// Progress is remaining time over total time, so 120 of 600 seconds left gives 0.2. The
        /// dot count comes from the whole seconds of Time.time divided by 3: at 7.5 seconds,
        /// (int)7.5 is 7, and 7 / 3 is 2, which gives "..". Any index other than 1, 2 or 3 leaves
        /// the text as it was.
        /// </summary>
        public void UpdateProgress(float _surplusTime,float _totalTime)
        {
            sldUpgradeProgress.value = (_surplusTime) / (_totalTime);
            int lIndex = (int)Time.time / 3;
            switch (lIndex)
            {
                case 1:
                    txtUpgrading.text = StringUtil.StringBuild(GameMessage.GetLang("BuildingUpgradingTip"), ".");
                    break;

                case 2:
                    txtUpgrading.text = StringUtil.StringBuild(GameMessage.GetLang("BuildingUpgradingTip"), "..");
                    break;

                case 3:
                    txtUpgrading.text = StringUtil.StringBuild(GameMessage.GetLang("BuildingUpgradingTip"), "...");
                    break;
            }
            txtUpgradingTime.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)_surplusTime);
        }
    }

    class UpgradeInfoPanelStyle01
    {
        Text txtNowValue;
        Text txtGapValue;

        public UpgradeInfoPanelStyle01() { }

        public void BindController(GameObject _parent)
        {
            txtNowValue = UGUITool.GetChildControl<Text>(_parent, "Go_Num/Txt_BaseNum");
            txtGapValue = UGUITool.GetChildControl<Text>(_parent, "Go_Num/Txt_AddNum");
            txtGapValue.color = Constant.CatColorGreen;
        }
        /// <summary>
        /// Shows the current value and a green "+gap" only when the next level raises it. For
        /// example, 5 now and 8 next shows "5" and "+3". A gap of zero or less hides the gap text.
        /// </summary>
        public void SetValue(int _nowValue, int _nextValue)
        {
            txtNowValue.text = _nowValue.ToString();
            int lGap = _nextValue - _nowValue;
            if (lGap > 0)
            {
                txtGapValue.text = StringUtil.StringBuild("+", lGap);
                txtGapValue.gameObject.SetActive(true);
            }
            else
                txtGapValue.gameObject.SetActive(false);
        }
    }
    class UpgradeInfoPanelStyle02
    {
        public enum DisplayType
        {
            MonsterCard =0,
            Trap=1,
        }

        LayoutGroup layOut;
        GameObject prefab;

        /// <summary>
        /// Pool of spawned unlock items. It only grows, and surplus items are hidden rather than
        /// destroyed.
        /// </summary>
        List<TextImage> infoCtrlList = new List<TextImage>();
        public UpgradeInfoPanelStyle02() { }

        public void BindController(GameObject _parent)
        {
            layOut = UGUITool.GetChildControl<LayoutGroup>(_parent, "Go_List");
        }

        /// <summary>
        /// Spawns just enough extra items to cover the id list, then shows and fills the first
        /// _idList.Count items and hides the rest. With 3 ids and 5 pooled items, items 0–2 show
        /// the ids and items 3–4 are hidden.
        /// </summary>
        public void DisplayUnLockList(List<string> _idList)
        {
            int lDesCount = _idList.Count - infoCtrlList.Count;
            if(lDesCount>0)
            {
                prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCBuildingUnlockTrapItem", false, true);
                for (int i = 0; i < lDesCount; i++)
                {
                    GameObject lGo = Instantiate(prefab);
                    // The local transform is reset after reparenting so the new item sits at the
                    // layout's origin with unit scale, whatever its world placement was.
                    lGo.transform.SetParent(layOut.transform);
                    lGo.transform.localPosition = Vector3.zero;
        			lGo.transform.localRotation = Quaternion.identity;
        			lGo.transform.localScale = Vector3.one;
        			infoCtrlList.Add(lGo.GetComponent<TextImage>());
                }
            }
            for (int i = 0; i < infoCtrlList.Count; i++)
            {
                if(i<_idList.Count)
                {
                    infoCtrlList[i].gameObject.SetActive(true);
                    infoCtrlList[i].SetImage(_idList[i]);
                }
                else 
                    infoCtrlList[i].gameObject.SetActive(false);
            }
        }
    }
    class RequirementInfoPanelStyle01
    {
        GameObject parent;
        Image imgIcon;
        Text txtDes;
        Text txtCount;
        TrueFalseImage tfControl;


        public RequirementInfoPanelStyle01() { }
        public void SetActive(bool _value)
        {
            parent.SetActive(_value);
        }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgIcon = UGUITool.GetChildControl<Image>(_parent, "Img_Icon");
            txtDes = UGUITool.GetChildControl<Text>(_parent, "Txt_Description");
            txtCount = UGUITool.GetChildControl<Text>(_parent, "Txt_Count");
            tfControl = UGUITool.GetChildControl<TrueFalseImage>(_parent, "TF_Condition");
        }

        /// <summary>
        /// A null or empty icon or description leaves whatever that control already shows. The
        /// count always gets the level prefix. White text with the true mark means the condition is
        /// met, and red text with the false mark means it is not.
        /// </summary>
        public void InitInfo(string _icon, string _des, int _count, bool _value)
        {
            if (!string.IsNullOrEmpty(_icon))
                RefIcon.SetSprite(imgIcon, _icon);
            if (!string.IsNullOrEmpty(_des))
                txtDes.text = _des;
            txtCount.text = StringUtil.StringBuild(GameMessage.GetLang("LevelPrefix"), _count);

            if (_value)
            {
                txtDes.color = Constant.CatColorWhite;
                txtCount.color = Constant.CatColorWhite;
                tfControl.SetTrue();
            }
            else
            {
                txtDes.color = Constant.CatColorRed;
                txtCount.color = Constant.CatColorRed;
                tfControl.SetFalse();
            }
        }
    }
    class RequirementInfoPanelStyle02
    {
        GameObject parent;
        Image imgIcon;
        Text txtCount;
        TrueFalseImage tfControl;
        int currencyNeed;
        /// <summary>
        /// Holds the current currency subscription. InitInfo disposes it before subscribing again,
        /// because the window calls InitInfo on every level change.
        /// </summary>
        IDisposable subscribe;
        public RequirementInfoPanelStyle02() { }
        public void SetActive(bool _value)
        {
            parent.SetActive(_value);
        }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgIcon = UGUITool.GetChildControl<Image>(_parent, "Img_Icon");
            txtCount = UGUITool.GetChildControl<Text>(_parent, "Txt_Count");
            tfControl = UGUITool.GetChildControl<TrueFalseImage>(_parent, "TF_Condition");
        }
        /// <summary>
        /// Only Gold, Diamond and Crystal start a new subscription. Any other item type leaves this
        /// row with no live currency check after the old one is disposed.
        /// </summary>
        public void InitInfo(ItemType _itemType, int _costCount)
        {
            currencyNeed = _costCount;
            txtCount.text = _costCount.ToString();

            DisposeSubcribe();
            switch (_itemType)
            {
                case ItemType.Gold:
                    subscribe = Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => OnCurrencyChange(x));
                    break;
                case ItemType.Diamond:
                    subscribe = Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnCurrencyChange(x));
                    break;
                case ItemType.Crystal:
                    subscribe = Singleton<CurrencyMgr>.Instance.CrystalCount.Subscribe(x => OnCurrencyChange(x));
                    break;
            }
        }
        public void DisposeSubcribe()
        {
            if(subscribe!=null)
                subscribe.Dispose();
        }

        /// <summary>
        /// The threshold is inclusive. With currencyNeed 500, a balance of 500 turns the row white
        /// and true, and 499 turns it red and false.
        /// </summary>
        void OnCurrencyChange(int _count)
        {
            if (_count >= currencyNeed)
            {
                txtCount.color = Constant.CatColorWhite;
                tfControl.SetTrue();
            }
            else
            {
                txtCount.color = Constant.CatColorRed;
                tfControl.SetFalse();
            }
        }
    }

    //info01
    const int INFO_STYLE01_COUNT = 4; 
    //info02
    const int INFO_STYLE02_COUNT = 2;
    //require01
    const int REQUIRE_STYLE01_COUNT = 2; 
    //require02
    const int REQUIRE_STYLE02_COUNT = 3; 


    /// <summary>
    /// These panel counts must match the children in the window prefab. OnInitGUI binds Go_Info0..3
    /// to style 01 and Go_Info4..5 to style 02, and it binds Go_RequirementStyle1_0..1 and
    /// Go_RequirementStyle2_0..2 in the requirement grid.
    /// </summary>
    GameObject goUpGradeInfo;
    Image imgCapacity;
    Text txtCapacity;
    Text txtCapacityPlus;

    Image imgProduceSpeed;
    Text txtSpeedBase;
    Text txtSpeedPlus;

    UpgradeInfoPanelStyle01[] infoPanelArray01;
    UpgradeInfoPanelStyle02[] infoPanelArray02;
    

    GameObject goRequireMent;
    RequirementInfoPanelStyle01[] requireStyleArray01;
    RequirementInfoPanelStyle02[] requireStyleArray02;

    GameObject goUpgrading;
    Text txtUpgrading;
    Slider sldUpgradeProgress;
    Text txtUpgradingTime;

    GameObject goCostTime;
    Text txtUpgradeTime;

    GameObject goFastUpgradeCost;
    Text txtFastUpgradeCost;
    
    Button btnUpGrade;
    Image imgUpgrade;
 	Text txtUpgrade;

	Button btnFastUpGrade;
	Image imgFastUpgrade;
	Text txtFastUpgrade;

    FloatIslandUpgradeBiz biz;

    /// <summary>
    /// Looks up every control once by fixed path. Style 02 info panels continue the Go_Info
    /// numbering after the style 01 panels, which is why their index is offset by
    /// INFO_STYLE01_COUNT.
    /// </summary>
    protected override void OnInitGUI()
	{
 		base.OnInitGUI();

        GameObject lGoList = transform.Find("Go_UpGradeinfo/Go_NextLevel/Go_InfoList").gameObject;

        infoPanelArray01 = new UpgradeInfoPanelStyle01[INFO_STYLE01_COUNT];
        for (int i = 0; i < INFO_STYLE01_COUNT; i++)
        {
            infoPanelArray01[i] = new UpgradeInfoPanelStyle01();
            infoPanelArray01[i].BindController(lGoList.transform.Find("Go_Info" + i).gameObject);
        }

        infoPanelArray02 = new UpgradeInfoPanelStyle02[INFO_STYLE02_COUNT];
        for (int i = 0; i < INFO_STYLE02_COUNT; i++)
        {
            infoPanelArray02[i] = new UpgradeInfoPanelStyle02();
            infoPanelArray02[i].BindController(lGoList.transform.Find("Go_Info" + (i + INFO_STYLE01_COUNT)).gameObject);
        }

        goRequireMent = transform.Find("Go_UpGradeinfo/Go_UpGradeRequirement").gameObject;

        requireStyleArray01 = new RequirementInfoPanelStyle01[REQUIRE_STYLE01_COUNT];
        for (int i = 0; i < REQUIRE_STYLE01_COUNT; i++)
        {
            requireStyleArray01[i] = new RequirementInfoPanelStyle01();
            requireStyleArray01[i].BindController(goRequireMent.transform.Find("Go_RequirementGrid/Go_RequirementStyle1_" + i).gameObject);
        }

        requireStyleArray02 = new RequirementInfoPanelStyle02[REQUIRE_STYLE02_COUNT];
        for (int i = 0; i < REQUIRE_STYLE02_COUNT; i++)
        {
            requireStyleArray02[i] = new RequirementInfoPanelStyle02();
            requireStyleArray02[i].BindController(goRequireMent.transform.Find("Go_RequirementGrid/Go_RequirementStyle2_" + i).gameObject);
        }

        goUpGradeInfo = transform.Find("Go_UpGradeinfo").gameObject;

        imgCapacity = goUpGradeInfo.GetChildControl<Image>("Go_NextLevel/Go_Capacity/Img_res");
        txtCapacity = goUpGradeInfo.GetChildControl<Text>("Go_NextLevel/Go_Capacity/Text_Capacity");
        txtCapacityPlus = goUpGradeInfo.GetChildControl<Text>("Go_NextLevel/Go_Capacity/Text_CapacityPlus");
        
        imgProduceSpeed = goUpGradeInfo.GetChildControl<Image>("Go_NextLevel/Go_Speed/Img_res");
        txtSpeedBase = goUpGradeInfo.GetChildControl<Text>("Go_NextLevel/Go_Speed/Text_BaseSpeed");
        txtSpeedPlus = goUpGradeInfo.GetChildControl<Text>("Go_NextLevel/Go_Speed/Text_PlusSpeed");

        goUpgrading = transform.Find("Go_Upgrading").gameObject;
        txtUpgrading = goUpgrading.GetChildControl<Text>("Txt_Upgrading");
        sldUpgradeProgress = goUpgrading.GetChildControl<Slider>("Sld_UpgradeProgress");
        txtUpgradingTime = goUpgrading.GetChildControl<Text>("Txt_UpGradeTime");

        goCostTime = transform.Find("Go_CostTime").gameObject;
        txtUpgradeTime = goCostTime.GetChildControl<Text>("Text_UpGradeRequirement");

        goFastUpgradeCost = transform.Find("Go_CurrencyCost").gameObject;
        txtFastUpgradeCost = goFastUpgradeCost.GetChildControl<Text>("Txt_CurrencyCost");

        btnUpGrade = gameObject.GetChildControl<Button>("Go_UpGradeBtn/Btn_UpGrade");
        // The button's Image comes from the same node as the Button itself. Changing its alpha is
        // what hides or shows the button.
        imgUpgrade = gameObject.GetChildControl<Image>("Go_UpGradeBtn/Btn_UpGrade");
        txtUpgrade = gameObject.GetChildControl<Text>("Go_UpGradeBtn/Btn_UpGrade/Text_Upgrade");

        btnFastUpGrade = gameObject.GetChildControl<Button>("Go_UpGradeBtn/Btn_FlashUpGrade");
        imgFastUpgrade = gameObject.GetChildControl<Image>("Go_UpGradeBtn/Btn_FlashUpGrade");
        txtFastUpgrade = gameObject.GetChildControl<Text>("Go_UpGradeBtn/Btn_FlashUpGrade/Text_Upgrade");
	}

 	protected override void OnPreOpen()
	{
 		base.OnPreOpen(); 

	}

	/// <summary>
	/// Listeners are added on each open and removed in OnPreClose. Without that removal, each
	/// reopen would add one more call per click.
	/// </summary>
	protected override void OnAfterOpen()
	{
		base.OnAfterOpen ();

        btnUpGrade.onClick.AddListener(OnBtn_UpGrade);
		btnFastUpGrade.onClick.AddListener(BtnFastUpgrade_OnClick);
	}

	protected override void AddSubscribe ()
	{
		base.AddSubscribe ();

		// Casts the window's biz to FloatIslandUpgradeBiz. Every later handler reads biz, so they
		// rely on this cast succeeding.
		biz = windowBiz as FloatIslandUpgradeBiz;

        //设置升级状态按钮
        if(biz.BData.IsUpgrading.Value)
        {
            // Sets the starting alpha right away, without a tween. During an upgrade only the
            // fast-upgrade button is visible; otherwise only the normal button is.
            imgUpgrade.color = txtUpgrade.color = new Color(1, 1, 1, 0);
            imgFastUpgrade.color = txtFastUpgrade.color = new Color(1, 1, 1, 1);
        }
        else
        {
            imgUpgrade.color = txtUpgrade.color = new Color(1, 1, 1, 1);
            imgFastUpgrade.color = txtFastUpgrade.color = new Color(1, 1, 1, 0);
        }

        // Both streams are added to the window's subscribe collection. Every Level value runs
        // UpdateUpGradeInfo to redraw all panels, and every IsUpgrading value runs
        // OnUpgradeStateChange.
        subscribe.Add(biz.BData.IsUpgrading.Subscribe(x => OnUpgradeStateChange(x)));	
		subscribe.Add(biz.BData.Level.Subscribe(x => OnBuildingLvelChange(x)));

        // Only the visible button is made to accept raycasts, matching the alpha set above.
        if (biz.BData.IsUpgrading.Value)
            UGUITool.AcceptRaycast(btnFastUpGrade.gameObject);
        else
            UGUITool.AcceptRaycast(btnUpGrade.gameObject);
	} 

	protected override void OnPreClose ()
	{
		base.OnPreClose ();
        btnUpGrade.onClick.RemoveAllListeners();
        btnFastUpGrade.onClick.RemoveAllListeners();
        // Disposes the biz's own subscriptions and each currency-row subscription, so balance
        // changes stop reaching a closed window.
        biz.DisposeSubscribe();

        for (int i = 0; i < requireStyleArray02.Length; i++)
            requireStyleArray02[i].DisposeSubcribe();
	}

    void OnBtn_UpGrade()
    {
        // The callback runs after the normal upgrade request. It cross-fades over 1.5 seconds from
        // the upgrade button to the fast-upgrade button.
        biz.RequestUpGrade(OnUpgradeCallBack);
    }
	void BtnFastUpgrade_OnClick()
	{
		biz.RequestFastUpGrade(biz.BData.BuildingId, OnFastUpgradeCallBack);
	}
    void OnUpgradeCallBack()
    {
        iTween.ColorTo(btnFastUpGrade.gameObject, iTween.Hash(
              "a", 1.0f,
              "time", 1.5f
              ));

        iTween.ColorTo(btnUpGrade.gameObject, iTween.Hash(
                "a", 0.0f,
                "time", 1.5f
              ));
    }
    void OnFastUpgradeCallBack()
    {
        // Builds the success tip from the localized building name and the current level value,
        // then fades the normal upgrade button back in.
        GameMessage.TipsMessage(string.Format(GameMessage.GetLang("BuildingUpgradeSucceedTip"), GameMessage.GetLang(biz.BuildingInfo.Name), biz.BData.Level.Value), 200f, 1f);

        iTween.ColorTo(btnFastUpGrade.gameObject, iTween.Hash(
              "a", 0.0f,
              "time", 1.5f
              ));

        iTween.ColorTo(btnUpGrade.gameObject, iTween.Hash(
                "a", 1.0f,
                "time", 1.5f
              ));
    }

    /// <summary>
    /// Shows the progress and fast-cost groups during an upgrade and the requirement and time-cost
    /// groups otherwise. It also moves raycast acceptance to whichever button belongs to the new
    /// state.
    /// </summary>
    void OnUpgradeStateChange(bool _isUpgrading)
    {	
        goUpgrading.SetActive(_isUpgrading);
        goRequireMent.SetActive(!_isUpgrading);
        goCostTime.SetActive(!_isUpgrading);
        goFastUpgradeCost.SetActive(_isUpgrading);

        if (_isUpgrading)
        {
            UGUITool.IgnoreRaycast(btnUpGrade.gameObject);
            UGUITool.IgnoreRaycast(btnFastUpGrade.gameObject, 1.0f);

            // Each of these three handlers runs on every remaining-time value: the formatted
            // countdown, the progress slider, and the fast-upgrade cost. They are added to the
            // window's subscription collection.
            subscribe.Add(biz.BData.UpgradeRemainTime.Subscribe(x => txtUpgradingTime.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)x)));
            // The slider fills as time passes. With 600 seconds total and 150 left, it shows (600
            // - 150) / 600 = 0.75.
            subscribe.Add(biz.BData.UpgradeRemainTime.Subscribe(x => sldUpgradeProgress.value = (biz.BData.UpgradeTotalTime - x) / biz.BData.UpgradeTotalTime));
            subscribe.Add(biz.BData.UpgradeRemainTime.Subscribe(x => {
                // A fast-upgrade cost of 0 shows the localized "Free" text instead of the number.
                // Otherwise the cost is computed again and shown as a number.
                if (biz.CalCulFastUpGradeCost(biz.BData.BuildingId) == 0)
                    txtFastUpgradeCost.text = GameMessage.GetLang("Free");
                else
                    txtFastUpgradeCost.text = biz.CalCulFastUpGradeCost(biz.BData.BuildingId).ToString();
            }));

        }
        else
        {
            UGUITool.IgnoreRaycast(btnFastUpGrade.gameObject);
            UGUITool.IgnoreRaycast(btnUpGrade.gameObject, 1.0f);
            // On leaving the upgrading state, the fast button fades out and the upgrade button
            // fades in over 1.5 seconds. This mirrors OnUpgradeCallBack.
            iTween.ColorTo(btnFastUpGrade.gameObject, iTween.Hash(
                        "a", 0.0f,
                        "time", 1.5f
                  ));

            iTween.ColorTo(btnUpGrade.gameObject, iTween.Hash(
                        "a", 1.0f,
                        "time", 1.5f
                  ));
        }		
	}

	/// <summary>
	/// Every level value redraws the whole window through UpdateUpGradeInfo, including the value
	/// pushed when the subscription is made.
	/// </summary>
	void OnBuildingLvelChange(int _level)
    {
        UpdateUpGradeInfo();
	}

    /// <summary> 升级面板初始化 </summary>
    void UpdateUpGradeInfo()
    {
        //升级页面下一级信息面板
        RefIcon.SetSprite(imgCapacity, biz.BuildingInfo.CapacityIcon);
        // Capacity and production speed show the current rank's value plus the gap to the next
        // rank. A max of 1000 now and 1500 next shows "1000" and "+500".
        txtCapacity.text = biz.ProduceRankInfo.ResourceMax.ToString();
        int lCapacityPlus = biz.NextProduceRankInfo.ResourceMax - biz.ProduceRankInfo.ResourceMax;
        txtCapacityPlus.text = StringUtil.StringBuild("+", lCapacityPlus);

        RefIcon.SetSprite(imgProduceSpeed, biz.BuildingInfo.ProductSpeedIcon);
        txtSpeedBase.text = biz.ProduceRankInfo.ResourcePerHour.ToString();
        int lSpeedPlus = biz.NextProduceRankInfo.ResourcePerHour - biz.ProduceRankInfo.ResourcePerHour;
        txtSpeedPlus.text = StringUtil.StringBuild("+", lSpeedPlus);

        //需求信息面板
        //需求时间
        txtUpgradeTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(biz.BuildingRankInfo.TimeCost);



        //升级信息面板01
        infoPanelArray01[0].SetValue(biz.FloatIsLandRankInfoNow.cardCostLimit[0], biz.FloatIsLandRankInfoNext.cardCostLimit[0]);
        // The order of these panels must match Go_Info0..3 in the prefab. Slot 0 uses only the
        // first cardCostLimit entry.
        infoPanelArray01[1].SetValue(biz.FloatIsLandRankInfoNow.trapCostLimit, biz.FloatIsLandRankInfoNext.trapCostLimit);
        infoPanelArray01[2].SetValue(biz.FloatIsLandRankInfoNow.TrapTileCount, biz.FloatIsLandRankInfoNext.TrapTileCount);
        infoPanelArray01[3].SetValue(biz.FloatIsLandRankInfoNow.TrapLevelLimit, biz.FloatIsLandRankInfoNext.TrapLevelLimit);

        //升级信息面板02
        List<string> lIdList = new List<string>();
        // The first unlock panel mixes monster card icons with global skill icons. The second
        // panel shows only trap icons.
        lIdList.AddRange(biz.QueryUnLockMonsterCardIcon());
        lIdList.AddRange(biz.QueryUnLockGlobalSkillIcon());
        infoPanelArray02[0].DisplayUnLockList(lIdList);
        infoPanelArray02[1].DisplayUnLockList(biz.QueryUnLockTrapIon());

        // 需求信息01
        requireStyleArray01[0].InitInfo(null,string.Empty, biz.BuildingRankInfo.TeamLevelNeed,biz.Condition01.Value); 
        // The second requirement row shows the building that must reach LimitBuildingLevel. Its
        // icon comes from the rank record whose key combines that building id and level.
        RefBuildingInfo lBuildingInfo = RefBuildingInfo.GetRefData(biz.BuildingRankInfo.LimitBuildingId);
        int lBuildingRankKey = CatMathUtil.GetBuildingRankKey(biz.BuildingRankInfo.LimitBuildingId, biz.BuildingRankInfo.LimitBuildingLevel);
        RefNormalBuildingRank lBuildingRank = RefNormalBuildingRank.GetRefData(lBuildingRankKey);
        string lBuildingName = GameMessage.GetLang(lBuildingInfo.Name);
        requireStyleArray01[1].InitInfo(lBuildingRank.IconId, lBuildingName, biz.BuildingRankInfo.LimitBuildingLevel, biz.Condition02.Value);


        //需求信息02
        if (biz.BuildingRankInfo.GoldCost > 0)
        {
            requireStyleArray02[0].SetActive(true);
            requireStyleArray02[0].InitInfo(ItemType.Gold, biz.BuildingRankInfo.GoldCost);
        }
        else
            requireStyleArray02[0].SetActive(false);


        if (biz.BuildingRankInfo.DiamondCost > 0)
        {
            requireStyleArray02[1].SetActive(true);
            requireStyleArray02[1].InitInfo(ItemType.Diamond, biz.BuildingRankInfo.DiamondCost);
        }
        else
            requireStyleArray02[1].SetActive(false);


        if (biz.BuildingRankInfo.CrystalCost > 0)
        {
            requireStyleArray02[2].SetActive(true);
            requireStyleArray02[2].InitInfo(ItemType.Crystal, biz.BuildingRankInfo.CrystalCost);
        }
        else
            requireStyleArray02[2].SetActive(false);
    }
}
