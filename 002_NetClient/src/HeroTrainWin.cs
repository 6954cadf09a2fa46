/*
 * Drives a hero training screen. It shows five attribute sliders with their current and limit
 * values, three training types with their costs multiplied by the chosen repeat count, and live
 * owned-amount panels for the selected type's resources. OnInitGUI binds every control by
 * hierarchy path. AddSubscribe then takes biz from windowBiz, fills costs, resources and progress,
 * and calls InitWindowInfo. OnAfterOpen and OnPreClose attach and detach the button and
 * hero-change handlers. Clicking train goes through biz.RequestTrainResult to
 * OnTrainResultCallBack, which previews the deltas. Clicking replace goes through
 * biz.AffirmTrainValue to OnAffirmTrainValueCallBack, which advances the sliders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UniRx;

/// <summary>
/// 英雄培养窗口
/// </summary>
public class HeroTrainWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Sizes propertySliderArray and matches children Go_Attribute1 to Go_Attribute5; slot order is
    /// MaxHp, PhyAtt, MagicAtt, PhyDef, MagicDef, hard-coded as indices 0 to 4 in
    /// RefreshHeroTrainProgress and both DisplayHeroTrainPreview overloads.
    /// </summary>
    private const int PROPERTY_COUNT = 5;   // 属性计数

    /// <summary>
    /// Index 0 is the normal, 1 the advanced and 2 the extreme training panel; the click handlers,
    /// RefreshHeroTrainCost and InitWindowInfo all address these indices directly.
    /// </summary>
    private const int TRAINGENRE_COUNT = 3;

    /// <summary>
    /// 属性滑条
    /// </summary>
    private class PropertySlider
    {
        /// <summary>
        /// Root of one attribute row; every other field of this class is found under it by
        /// BindController, which must run before any other method or they stay null.
        /// </summary>
        GameObject parent;

        /// <summary>
        /// 属性滑条 title
        /// </summary>
        Text txtTitle;

        /// <summary>
        /// 属性滑条
        /// </summary>
        HeroTrainSlider sldProgress;

        /// <summary>
        /// 属性变化预览 文字背景
        /// </summary>
        Image imgPropertyPreviewBg;

        /// <summary>
        /// 属性变化预览 文字
        /// </summary>
        Text txtPropertyPreview;

        /// <summary>
        /// 属性进度
        /// </summary>
        Text txtProgress;

        /// <summary>
        /// Handle of the looping effect shown while the value is at its limit; non-null means it is
        /// playing, which lets SetProgress start it once and stop it exactly when the value drops
        /// below the limit.
        /// </summary>
        EffectCtrl maxEffect;

        /// <summary>
        /// Anchor for the change effect, restarted each time SetProgress is called with _playEffect
        /// set.
        /// </summary>
        GameObject goEffect01;

        /// <summary>
        /// Anchor for the at-limit effect held in maxEffect.
        /// </summary>
        GameObject goEffect02;


        /// <summary>
        /// Binds text, slider and preview controls through GetChildControl and the two effect
        /// anchors through Transform.Find; a missing Go_Effect child makes the .gameObject access
        /// throw.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtTitle = _parent.GetChildControl<Text>("Txt_Attribute");
            sldProgress = _parent.GetChildControl<HeroTrainSlider>("Foreground");
            imgPropertyPreviewBg = _parent.GetChildControl<Image>("Img_ValueBg");
            txtPropertyPreview = _parent.GetChildControl<Text>("Txt_ValueChange");
            txtProgress = _parent.GetChildControl<Text>("Txt_Exp");
            goEffect01 = parent.transform.Find("Go_Effect01").gameObject;
            goEffect02 = parent.transform.Find("Go_Effect02").gameObject;
        }

        /// <summary>
        /// Shows a signed delta: a negative value prints as is in red, and zero or positive gets a
        /// "+" prefix in green, so -3 shows "-3" red and 0 shows "+0" green.
        /// </summary>
        public void DisplayPropertyPreview(int _value)
        {
            if (!txtPropertyPreview.gameObject.activeInHierarchy)
            {
                txtPropertyPreview.gameObject.SetActive(true);
            }
            txtPropertyPreview.text = _value < 0 ? _value.ToString() : StringUtil.StringBuild("+", _value);
            txtPropertyPreview.color = _value < 0 ? Constant.CatColorRed : Constant.CatColorGreen;
        }

        /// <summary>
        /// Reuses the preview text to show the localized max label; only text and visibility
        /// change, so the color stays whatever DisplayPropertyPreview last set.
        /// </summary>
        public void DisplayPropertyFull()
        {
            txtPropertyPreview.gameObject.SetActive(true);
            txtPropertyPreview.text = GameMessage.GetLang("heroTrainMax");
        }

        public void HidePropertyPreviewText()
        {
            if (txtPropertyPreview.gameObject.activeInHierarchy)
            {
                txtPropertyPreview.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The background is toggled apart from the text, so a row can keep its background while
        /// HidePropertyPreviewText clears the number.
        /// </summary>
        public void SetPropertyPreviewBgActive(bool _active)
        {
            imgPropertyPreviewBg.gameObject.SetActive(_active);
        }

        /// <summary>
        /// Fills the bar with the ratio of current to limit and prints both, e.g. 30 and 120 give
        /// progress 0.25 and "30/120". At or past the limit the preview text becomes the max label
        /// without changing its visibility, and the looping effect starts only if none is already
        /// held.
        /// </summary>
        public void SetProgress(ActorPropertyType _type, int _curValue, int _maxValue, bool _playEffect)
        {
            if (!sldProgress.gameObject.activeInHierarchy)
            {
                sldProgress.gameObject.SetActive(true);
            }
            txtTitle.text = GameMessage.GetLang(_type.ToString());
            sldProgress.progress = (float)_curValue / _maxValue;
            txtProgress.text = StringUtil.StringBuild(_curValue, "/", _maxValue);

            if (_curValue >= _maxValue)
            {
                txtPropertyPreview.text = GameMessage.GetLang("heroTrainMax");
                if (maxEffect == null)
                {
                    maxEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(goEffect02, "E_UI_HeroTrain_02", 1, true, WindowType.Modal, 0);
                }
            }
            else
            {
                if (maxEffect != null)
                {
                    Singleton<SFXPlay>.Instance.StopSfx(maxEffect);
                    maxEffect = null;
                }
            }

            // Stopping before playing makes a repeated change restart the effect from the start.
            if (_playEffect)
            {
                Singleton<SFXPlay>.Instance.Stop(goEffect01);
                Singleton<SFXPlay>.Instance.PlayUIEffect(goEffect01, "E_UI_HeroTrain_01", 1, true, WindowType.Modal, 0);
            }
        }

        /// <summary>
        /// Stops both effects; called from the window's OnPreClose so nothing keeps playing after
        /// the window closes.
        /// </summary>
        public void Dispose()
        {
            Singleton<SFXPlay>.Instance.Stop(goEffect01);
            if (maxEffect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(maxEffect);
                maxEffect = null;
            }
        }
    }


    /// <summary>
    /// One selectable training type: a check background marks selection, and up to two cost items
    /// show the price of the chosen repeat count.
    /// </summary>
    private class TrainCostShowPanel
    {
        GameObject goBg;   // 背景
        GameObject goCheckMask;
        CostItemPanel[] itemSet;

        public void BindController(GameObject _parent)
        {
            goBg = _parent.transform.Find("Img_Bg").gameObject;
            goCheckMask = _parent.transform.Find("Img_Bg_Checkmark").gameObject;
            // Always exactly two cost slots, bound to children Go_Item/Go_Item_0 and
            // Go_Item/Go_Item_1.
            itemSet = new CostItemPanel[2];
            for (int index = 0; index < itemSet.Length; index++)
            {
                itemSet[index] = new CostItemPanel();
                itemSet[index].BindController(_parent.transform.Find(StringUtil.StringBuild("Go_Item/Go_Item_", index)).gameObject);
            }
        }

        /// <summary>
        /// Shows exactly one of the plain and checked backgrounds.
        /// </summary>
        public void SetSelectedState(bool _value)
        {
            goBg.SetActive(!_value);
            goCheckMask.SetActive(_value);
        }

        /// <summary>
        /// Fills at most as many slots as the shorter of the two lists, capped at two, and hides
        /// the rest. For example ids [7, 8], amounts [5] and times 10 give maxLen 1, so slot 0
        /// shows 50 and slot 1 is hidden.
        /// </summary>
        public void SetCost(List<int> _idSet, List<int> _numSet, int _times)
        {
            int maxLen = Mathf.Min(_idSet.Count, _numSet.Count, 2);
            for (int index = 0; index < itemSet.Length; index++)
            {
                if (index < maxLen)
                {
                    itemSet[index].SetActive(true);
                    itemSet[index].SetItem(_idSet[index], _numSet[index] * _times);
                }
                else
                {
                    itemSet[index].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Releases the currency and item-change listeners of both cost slots.
        /// </summary>
        public void DisposeSubscribe()
        {
            for (int index = 0; index < itemSet.Length; index++)
            {
                itemSet[index].Dispose();
            }
        }
    }


    /// <summary>
    /// One cost entry: icon plus required amount, colored red while the owned amount is below
    /// needNum and white otherwise, and kept current by a listener.
    /// </summary>
    private class CostItemPanel
    {
        GameObject parent;
        Image imgIcon;
        Text txtContent;

        /// <summary>
        /// 物品ID
        /// </summary>
        int itemId;

        /// <summary>
        /// 需要的消耗数量
        /// </summary>
        int needNum;

        /// <summary>
        /// Holds the gold or diamond stream subscription; other item types use ItemStackChangeEvent
        /// instead, so after SetItem only one of the two listeners is active.
        /// </summary>
        IDisposable subscribe;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgIcon = parent.GetChildControl<Image>("Img_Icon");
            txtContent = parent.GetChildControl<Text>("Txt_Num");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Drops both kinds of listener before rebinding, so calling SetItem again for new costs or
        /// repeat counts never stacks handlers. For gold and diamond the color follows the currency
        /// stream; for other items it is set at once from GetItemNum and then updated by stack
        /// changes.
        /// </summary>
        public void SetItem(int _id, int _num)
        {
            if (subscribe != null)
            {
                subscribe.Dispose();
                subscribe = null;
            }
            Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnConsumptionValueChange;

            itemId = _id;
            needNum = _num;
            RefUniformItem refItem = RefUniformItem.GetRefdata(itemId);
            RefIcon.SetSprite(imgIcon, refItem.Icon);
            txtContent.text = needNum.ToString();
            switch (refItem.ItemType)
            {
                case ItemType.Gold:
                    subscribe = Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x =>
                    {
                        OnConsumptionValueChange(x);
                    });
                    break;
                case ItemType.Diamond:
                    subscribe = Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x =>
                    {
                        OnConsumptionValueChange(x);
                    });
                    break;
                default:
                    int ownNum = Singleton<ItemManager>.Instance.GetItemNum(itemId);
                    txtContent.color = ownNum < needNum ? Constant.CatColorRed : Constant.CatColorWhite;
                    Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnConsumptionValueChange;
                    break;
            }
        }

        public void Dispose()
        {
            if (subscribe != null)
            {
                subscribe.Dispose();
                subscribe = null;
            }
            Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnConsumptionValueChange;
        }

        /// <summary>
        /// Currency path: with needNum 50, an amount of 49 turns the text red and 50 turns it
        /// white.
        /// </summary>
        private void OnConsumptionValueChange(int _value)
        {
            txtContent.color = _value < needNum ? Constant.CatColorRed : Constant.CatColorWhite;
        }

        /// <summary>
        /// The event fires for any stack, so only a change to this entry's itemId recolors the
        /// text.
        /// </summary>
        private void OnConsumptionValueChange(ItemStack _itemStack)
        {
            if (_itemStack.Item.UniformRefdata.ItemID == itemId)
            {
                txtContent.color = _itemStack.Count.Value < needNum ? Constant.CatColorRed : Constant.CatColorWhite;
            }
        }
    }


    /// <summary>
    /// Shows how much of one resource the player owns, wired like CostItemPanel but updating the
    /// count text instead of a color.
    /// </summary>
    private class OwnItemPanel
    {
        GameObject parent;
        Image imgIcon;
        Text txtContent;

        /// <summary>
        /// 物品ID
        /// </summary>
        int itemId;

        /// <summary>
        /// Gold or diamond stream subscription; other items are tracked through
        /// ItemStackChangeEvent.
        /// </summary>
        IDisposable subscribe;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgIcon = parent.GetChildControl<Image>("Img_Icon");
            txtContent = parent.GetChildControl<Text>("Txt_Num");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Removes the earlier listeners before binding the new id, so switching training types
        /// never leaves two handlers writing to this text. Gold and diamond counts come from their
        /// streams; other items are read once via GetItemNum and then follow stack changes.
        /// </summary>
        public void SetItem(int _id)
        {
            if (subscribe != null)
            {
                subscribe.Dispose();
                subscribe = null;
            }
            Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnConsumptionValueChange;

            itemId = _id;
            RefUniformItem refItem = RefUniformItem.GetRefdata(itemId);
            RefIcon.SetSprite(imgIcon, refItem.Icon);
            switch (refItem.ItemType)
            {
                case ItemType.Gold:
                    subscribe = Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x =>
                    {
                        OnConsumptionValueChange(x);
                    });
                    break;
                case ItemType.Diamond:
                    subscribe = Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x =>
                    {
                        OnConsumptionValueChange(x);
                    });
                    break;
                default:
                    int ownNum = Singleton<ItemManager>.Instance.GetItemNum(itemId);
                    txtContent.text = ownNum.ToString();
                    Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnConsumptionValueChange;
                    break;
            }
        }

        /// <summary>
        /// Releases whichever listener SetItem attached; called from the window's OnPreClose.
        /// </summary>
        public void Dispose()
        {
            if (subscribe != null)
            {
                subscribe.Dispose();
                subscribe = null;
            }
            Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnConsumptionValueChange;
        }

        /// <summary>
        /// Writes the current gold or diamond amount as emitted by the currency stream.
        /// </summary>
        private void OnConsumptionValueChange(int _value)
        {
            txtContent.text = _value.ToString();
        }

        /// <summary>
        /// Updates the text only when the changed stack is this panel's item.
        /// </summary>
        private void OnConsumptionValueChange(ItemStack _itemStack)
        {
            if (_itemStack.Item.UniformRefdata.ItemID == itemId)
            {
                txtContent.text = _itemStack.Count.Value.ToString();
            }
        }
    }



    #region component

    /// <summary>
    /// 属性滑条
    /// </summary>
    PropertySlider[] propertySliderArray = new PropertySlider[PROPERTY_COUNT];

    /// <summary>
    /// 展示的行数为全满的 title
    /// </summary>
    private Text txtAllPropertyFull;

    /// <summary>
    /// 展示的行数为全满的 title
    /// </summary>
    private Text txtAllPropertyMax;

    /// <summary>
    /// 培养选择和对应的消耗展示
    /// </summary>
    TrainCostShowPanel[] costShowPanelArray = new TrainCostShowPanel[TRAINGENRE_COUNT];

    /// <summary>
    /// 普通培养
    /// </summary>
    private Button btnNormalTrain;

    /// <summary>
    /// 高级培养
    /// </summary>
    private Button btnAdvancedTrain;

    /// <summary>
    /// 极限培养
    /// </summary>
    private Button btnExtremeTrain;

    #region operate

    /// <summary>
    /// 操作集合
    /// </summary>
    private GameObject goOperate;

    /// <summary>
    /// 培养按钮
    /// </summary>
    private Button btnTrain;

    /// <summary>
    /// 次数选择
    /// </summary>
    private Button btnTrainTimesSelect;

    /// <summary>
    /// 次数选择
    /// </summary>
    Text txtTrainMultip;

    /// <summary>
    /// 属性替换
    /// </summary>
    private Button btnPropertyReplace;

    /// <summary>
    /// Owned amount of the first resource of the selected training type, under Go_Operate/Go_Cost.
    /// </summary>
    OwnItemPanel ownItem01 = new OwnItemPanel();

    /// <summary>
    /// Owned amount of the second resource, shown only when the selected type lists at least two
    /// ids.
    /// </summary>
    OwnItemPanel ownItem02 = new OwnItemPanel();
    #endregion

    #region train select

    /// <summary>
    /// 培训次数选择面板
    /// </summary>
    GameObject goTrainSelect;

    /// <summary>
    /// 培养次数为1的按钮
    /// </summary>
    Button btnTrainOneTimes;

    /// <summary>
    /// 培养次数为5的按钮
    /// </summary>
    Button btnTrainFiveTimes;

    /// <summary>
    /// 培养次数为10的按钮
    /// </summary>
    Button btnTrainTenTimes;

    /// <summary>
    /// 培养次数选择界面的关闭按钮
    /// </summary>
    Button btnTrainSelectClose;


    #endregion

    #endregion

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private Button btnClose;

    /// <summary>
    /// Taken from windowBiz in AddSubscribe; every handler and refresh method reads it, so none may
    /// run before AddSubscribe.
    /// </summary>
    HeroTrainBiz biz;


    /// <summary>
    /// Binds the whole hierarchy once. Slider children are named from 1 while the array is indexed
    /// from 0, and the training panels are bound in the order Go_Normal, Go_Advanced, Go_Top to
    /// match indices 0 to 2. No listeners are attached here.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        GameObject childPanel = null;
        for (int index = 0; index < PROPERTY_COUNT; index++)
        {
            propertySliderArray[index] = new PropertySlider();
            childPanel = transform.Find("Go_HeroTrain/Go_Attribute/Go_Attribute" + (index + 1)).gameObject;
            propertySliderArray[index].BindController(childPanel);
        }

        // All panels must exist before the BindController calls below, which address them by
        // index.
        for (int index = 0; index < TRAINGENRE_COUNT; index++)
        {
            costShowPanelArray[index] = new TrainCostShowPanel();
        }

        txtAllPropertyFull = gameObject.GetChildControl<Text>("Go_HeroTrain/Go_Attribute/Txt_AllAttributeFull");
        txtAllPropertyMax = gameObject.GetChildControl<Text>("Go_HeroTrain/Go_Attribute/Txt_AllAttributeMax");

        // Each training entry is both the type-select button and the root of its cost panel.
        childPanel = transform.Find("Go_HeroTrain/Go_TrainList/Go_Normal").gameObject;
        btnNormalTrain = childPanel.GetComponent<Button>();
        costShowPanelArray[0].BindController(childPanel);

        childPanel = transform.Find("Go_HeroTrain/Go_TrainList/Go_Advanced").gameObject;
        btnAdvancedTrain = childPanel.GetComponent<Button>();
        costShowPanelArray[1].BindController(childPanel);

        childPanel = transform.Find("Go_HeroTrain/Go_TrainList/Go_Top").gameObject;
        btnExtremeTrain = childPanel.GetComponent<Button>();
        costShowPanelArray[2].BindController(childPanel);

        // The repeat-count button and the label that shows the chosen count.
        btnTrainTimesSelect = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroTrain/Btn_AutoTrain");
        txtTrainMultip = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroTrain/Btn_AutoTrain/Text");

        goOperate = transform.Find("Go_HeroTrain/Go_Operate").gameObject;

        // Both owned-resource panels sit inside the operate group next to the train and replace
        // buttons.
        ownItem01.BindController(transform.Find("Go_HeroTrain/Go_Operate/Go_Cost").gameObject);
        ownItem02.BindController(transform.Find("Go_HeroTrain/Go_Operate/Go_Cost_2").gameObject);

        btnTrain = UGUITool.GetChildControl<Button>(goOperate, "Btn_Train");
        btnPropertyReplace = UGUITool.GetChildControl<Button>(goOperate, "Btn_Change");

        // Repeat-count popup with its 1, 5 and 10 options and its close button.
        goTrainSelect = transform.Find("Go_TrainSelect").gameObject;
        btnTrainOneTimes = UGUITool.GetChildControl<Button>(goTrainSelect, "Go_Select/Btn_Once");
        btnTrainFiveTimes = UGUITool.GetChildControl<Button>(goTrainSelect, "Go_Select/Btn_5Times");
        btnTrainTenTimes = UGUITool.GetChildControl<Button>(goTrainSelect, "Go_Select/Btn_10Times");
        btnTrainSelectClose = UGUITool.GetChildControl<Button>(goTrainSelect, "Btn_TrainSelectClose");

        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    /// <summary>
    /// Listeners are added on each open and removed with RemoveAllListeners in OnPreClose, so
    /// reopening never doubles a handler; biz must already be set by AddSubscribe.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnNormalTrain.onClick.AddListener(BtnNormalTrain_OnClick);
        btnAdvancedTrain.onClick.AddListener(BtnAdvancedTrain_OnClick);
        btnExtremeTrain.onClick.AddListener(BtnExtremeTrain_OnClick);
        btnTrain.onClick.AddListener(BtnTrain_OnClick);
        btnTrainTimesSelect.onClick.AddListener(BtnTrainTimesSelected_OnClick);
        btnPropertyReplace.onClick.AddListener(BtnPropertyReplace_OnClick);

        btnTrainOneTimes.onClick.AddListener(BtnTrainOneTimes_OnClick);
        btnTrainFiveTimes.onClick.AddListener(BtnTrainFiveTimes_OnClick);
        btnTrainTenTimes.onClick.AddListener(BtnTrainTenTimes_OnClick);
        btnTrainSelectClose.onClick.AddListener(BtnCloseTrainSelect_OnClick);

        btnClose.onClick.AddListener(BtnClose_OnClick);

        // Rebuilds the view whenever the business layer reports a different current hero.
        biz.HeroChangeEvent += OnHeroChange;
    }

    /// <summary>
    /// Mirrors OnAfterOpen and AddSubscribe: removes listeners, releases the cost and owned-item
    /// subscriptions, stops slider effects and unhooks the hero-change handler before the base
    /// close runs.
    /// </summary>
    protected override void OnPreClose()
    {
        btnNormalTrain.onClick.RemoveAllListeners();
        btnAdvancedTrain.onClick.RemoveAllListeners();
        btnExtremeTrain.onClick.RemoveAllListeners();
        btnTrain.onClick.RemoveAllListeners();
        btnTrainTimesSelect.onClick.RemoveAllListeners();
        btnPropertyReplace.onClick.RemoveAllListeners();

        btnTrainOneTimes.onClick.RemoveAllListeners();
        btnTrainFiveTimes.onClick.RemoveAllListeners();
        btnTrainTenTimes.onClick.RemoveAllListeners();
        btnTrainSelectClose.onClick.RemoveAllListeners();

        btnClose.onClick.RemoveAllListeners();

        for (int index = 0; index < costShowPanelArray.Length; index++)
        {
            costShowPanelArray[index].DisposeSubscribe();
        }

        for (int index = 0; index < propertySliderArray.Length; index++)
        {
            propertySliderArray[index].Dispose();
        }

        ownItem01.Dispose();
        ownItem02.Dispose();

        biz.DisposeSubscribe();
        biz.HeroChangeEvent -= OnHeroChange;

        base.OnPreClose();
    }

    #region logic

    /// <summary>
    /// Sets biz before anything else because each refresh below reads it. The first progress pass
    /// uses a zero delta, so no slider plays its change effect. The inquiring-state subscription
    /// joins the window's subscribe collection, and InitWindowInfo then sets the default controls
    /// and restores any pending result.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = (HeroTrainBiz)windowBiz;
        RefHeroTrain refTrainData = biz.QueryTrainStaticData();
        HeroTrainResultData nowData = biz.QueryTrainAccumulativeData();
        RefreshHeroTrainCost(refTrainData, biz.TrainTimes);
        RefreshHeroTrainResource(refTrainData);
        RefreshHeroTrainProgress(nowData, HeroTrainResultData.Zero, refTrainData, false);

        subscribe.Add(biz.IsServerInquiring.Subscribe(x =>
        {
            OnServerInquiring(x);
        }));
        InitWindowInfo();
    }

    /// <summary>
    /// Records the type on biz, checks only the normal panel and refreshes the owned-resource
    /// panels; costs stay as they are because all three types show theirs at once.
    /// </summary>
    private void BtnNormalTrain_OnClick()
    {
        biz.TrainType = HeroTrainType.Normal;
        costShowPanelArray[0].SetSelectedState(true);
        costShowPanelArray[1].SetSelectedState(false);
        costShowPanelArray[2].SetSelectedState(false);

        RefreshHeroTrainResource(biz.QueryTrainStaticData());
    }

    /// <summary>
    /// Same as the normal handler for the advanced type at index 1.
    /// </summary>
    private void BtnAdvancedTrain_OnClick()
    {
        biz.TrainType = HeroTrainType.Advanced;
        costShowPanelArray[0].SetSelectedState(false);
        costShowPanelArray[1].SetSelectedState(true);
        costShowPanelArray[2].SetSelectedState(false);

        RefreshHeroTrainResource(biz.QueryTrainStaticData());
    }

    /// <summary>
    /// Same as the normal handler for the extreme type at index 2.
    /// </summary>
    private void BtnExtremeTrain_OnClick()
    {
        biz.TrainType = HeroTrainType.Extreme;
        costShowPanelArray[0].SetSelectedState(false);
        costShowPanelArray[1].SetSelectedState(false);
        costShowPanelArray[2].SetSelectedState(true);

        RefreshHeroTrainResource(biz.QueryTrainStaticData());
    }

    /// <summary>
    /// When every attribute is already at its limit, shows a tip and sends nothing; otherwise asks
    /// biz for a result, which comes back through OnTrainResultCallBack.
    /// </summary>
    private void BtnTrain_OnClick()
    {
        if (biz.IsAllCapacityFull())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroTrainAllPropertyIsMax"),
                                                200.0f,
                                                1f);

            return;
        }

        biz.RequestTrainResult(OnTrainResultCallBack);
    }

    /// <summary>
    /// Opens the repeat-count popup; the option handlers and the close button hide it again.
    /// </summary>
    private void BtnTrainTimesSelected_OnClick()
    {
        goTrainSelect.SetActive(true);
    }

    /// <summary>
    /// Confirms the pending result through biz; the update arrives in OnAffirmTrainValueCallBack.
    /// </summary>
    private void BtnPropertyReplace_OnClick()
    {
        biz.AffirmTrainValue(OnAffirmTrainValueCallBack);
    }

    /// <summary>
    /// Stores the count on biz, updates the label and recomputes all three cost panels, e.g. a
    /// per-train cost of 20 becomes 20 once the count is back at 1.
    /// </summary>
    private void BtnTrainOneTimes_OnClick()
    {
        goTrainSelect.SetActive(false);
        biz.TrainTimes = 1;
        txtTrainMultip.text = GameMessage.GetLang("HeroTrainTimesSelectd", 1);
        RefHeroTrain refTrainData = biz.QueryTrainStaticData();
        RefreshHeroTrainCost(refTrainData, biz.TrainTimes);
    }

    /// <summary>
    /// With a count of 5, a per-train cost of 20 shows as 100 on every panel that lists it.
    /// </summary>
    private void BtnTrainFiveTimes_OnClick()
    {
        goTrainSelect.SetActive(false);
        biz.TrainTimes = 5;
        txtTrainMultip.text = GameMessage.GetLang("HeroTrainTimesSelectd", 5);
        RefHeroTrain refTrainData = biz.QueryTrainStaticData();
        RefreshHeroTrainCost(refTrainData, biz.TrainTimes);
    }

    /// <summary>
    /// With a count of 10, a per-train cost of 20 shows as 200.
    /// </summary>
    private void BtnTrainTenTimes_OnClick()
    {
        goTrainSelect.SetActive(false);
        biz.TrainTimes = 10;
        txtTrainMultip.text = GameMessage.GetLang("HeroTrainTimesSelectd", 10);
        RefHeroTrain refTrainData = biz.QueryTrainStaticData();
        RefreshHeroTrainCost(refTrainData, biz.TrainTimes);
    }

    /// <summary>
    /// Redraws costs and progress for the new current hero with no change effects and resets to the
    /// train button only. A stored temp string for that hero is parsed back into a result and
    /// replayed through OnTrainResultCallBack so its pending preview and buttons return; otherwise
    /// only the limit labels are shown.
    /// </summary>
    private void OnHeroChange()
    {
        RefHeroTrain refTrainData = biz.QueryTrainStaticData();
        HeroTrainResultData nowData = biz.QueryTrainAccumulativeData();
        RefreshHeroTrainCost(refTrainData, biz.TrainTimes);
        RefreshHeroTrainProgress(nowData, HeroTrainResultData.Zero, refTrainData, false);

        int curHeroId = HeroModule.BizHero.GetCurrentHero();
        string tempValue = HeroModule.BizHero.GetHeroTrainTempString(curHeroId);
        btnPropertyReplace.gameObject.SetActive(false);
        btnTrain.gameObject.SetActive(true);

        if (string.IsNullOrEmpty(tempValue))
        {
            DisplayHeroTrainPreview(nowData, refTrainData);
        }
        else
        {
            HeroTrainResultData result = new HeroTrainResultData(tempValue);
            OnTrainResultCallBack(result);
        }
    }

    /// <summary>
    /// Picks buttons from the signs of the five deltas. allValueLower is true when none is
    /// negative; allValueIsSame is true when none is positive. For example, (+3,0,0,0,0) or all
    /// zeros show replace only, (-2,0,0,0,0) shows train only, and (+3,-2,0,0,0) shows both.
    /// </summary>
    private void OnTrainResultCallBack(HeroTrainResultData _result)
    {
        goTrainSelect.SetActive(false);

        bool allValueIsSame = true;
        bool allValueLower = false;
        if (_result.MaxHp >= 0 &&
            _result.PhyAtt >= 0 &&
            _result.PhyDef >= 0 &&
            _result.MagicAtt >= 0 &&
            _result.MagicDef >= 0)
        {
            allValueLower = true;
        }

        if (_result.MaxHp > 0 ||
            _result.PhyAtt > 0 ||
            _result.PhyDef > 0 ||
            _result.MagicAtt > 0 ||
            _result.MagicDef > 0)
        {
            allValueIsSame = false;
        }

        if (allValueLower)
        {
            btnPropertyReplace.gameObject.SetActive(true);
            btnTrain.gameObject.SetActive(false);
        }
        else
        {
            if (allValueIsSame)
            {
                btnPropertyReplace.gameObject.SetActive(false);
                btnTrain.gameObject.SetActive(true);
            }
            else
            {
                btnPropertyReplace.gameObject.SetActive(true);
                btnTrain.gameObject.SetActive(true);
            }
        }

        // Previews the deltas, but tests each limit against the accumulated values before the
        // result is applied.
        DisplayHeroTrainPreview(_result, biz.QueryTrainAccumulativeData(), biz.QueryTrainStaticData());
    }

    /// <summary>
    /// 关闭培训次数选择界面
    /// </summary>
    private void BtnCloseTrainSelect_OnClick()
    {
        if (goTrainSelect.activeInHierarchy)
        {
            goTrainSelect.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the window by its class name through the window controller.
    /// </summary>
    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    /// <summary>
    /// Runs after a confirmed result: back to train only, then the sliders redraw at original plus
    /// delta, playing the change effect on each attribute whose delta is nonzero.
    /// </summary>
    private void OnAffirmTrainValueCallBack(HeroTrainResultData _originalData, HeroTrainResultData _deltaData)
    {
        btnPropertyReplace.gameObject.SetActive(false);
        btnTrain.gameObject.SetActive(true);

        RefHeroTrain refHeroTrainData = biz.QueryTrainStaticData();
        RefreshHeroTrainProgress(_originalData, _deltaData, refHeroTrainData, true);

        int heroId = HeroModule.BizHero.GetCurrentHero();
        // When all attributes are full, the label shows the hero level needed for the next
        // training cap if GetNextHeroTrainNeedLevel finds one, and the absolute-max label
        // otherwise; previews and their backgrounds are hidden.
        if (biz.IsAllCapacityFull())
        {
            int heroLevel = HeroModule.BizHero.GetBoHeroData(heroId).level;
            int nextMaxLevel = 0;
            if (RefHeroTrain.GetNextHeroTrainNeedLevel(heroLevel, out nextMaxLevel))
            {
                txtAllPropertyFull.gameObject.SetActive(true);
                txtAllPropertyMax.gameObject.SetActive(false);
                txtAllPropertyFull.text = GameMessage.GetLang("HeroTrainLvLimit", nextMaxLevel);
            }
            else
            {
                txtAllPropertyFull.gameObject.SetActive(false);
                txtAllPropertyMax.gameObject.SetActive(true);
            }

            HideHeroTrainPreview();
            for (int index = 0; index < propertySliderArray.Length; index++)
            {
                propertySliderArray[index].SetPropertyPreviewBgActive(false);
            }
        }
        else
        {
            // Not yet full: both labels are hidden, and the preview redraws from the new totals,
            // marking only limit-reached rows, with backgrounds on.
            txtAllPropertyFull.gameObject.SetActive(false);
            txtAllPropertyMax.gameObject.SetActive(false);

            DisplayHeroTrainPreview(_originalData + _deltaData, refHeroTrainData);
            for (int index = 0; index < propertySliderArray.Length; index++)
            {
                propertySliderArray[index].SetPropertyPreviewBgActive(true);
            }
        }
    }

    /// <summary>
    /// Turns off the Button components of the count selector, its three options and the train
    /// button in one chained assignment; they stay visible, and the type and replace buttons are
    /// untouched.
    /// </summary>
    private void DisableTrainButton()
    {
        btnTrainTimesSelect.enabled = btnTrainOneTimes.enabled = btnTrainFiveTimes.enabled = btnTrainTenTimes.enabled = btnTrain.enabled = false;
    }

    /// <summary>
    /// Turns back on the same five Button components that DisableTrainButton turns off.
    /// </summary>
    private void EnableTrainButton()
    {
        btnTrainTimesSelect.enabled = btnTrainOneTimes.enabled = btnTrainFiveTimes.enabled = btnTrainTenTimes.enabled = btnTrain.enabled = true;
    }

    /// <summary>
    /// Fed by biz.IsServerInquiring: training input is blocked while the value is true and restored
    /// when it turns false.
    /// </summary>
    private void OnServerInquiring(bool _value)
    {
        if (_value)
        {
            DisableTrainButton();
        }
        else
        {
            EnableTrainButton();
        }
    }

    /// <summary>
    /// Sets the default view: normal type checked, popup hidden, train button only and a count
    /// label of 1. Then it uses the same all-full or not-full labelling as
    /// OnAffirmTrainValueCallBack; when not full, a stored temp result for the current hero is
    /// replayed through OnTrainResultCallBack.
    /// </summary>
    private void InitWindowInfo()
    {
        ownItem01.SetItem(33);
        costShowPanelArray[0].SetSelectedState(true);
        costShowPanelArray[1].SetSelectedState(false);
        costShowPanelArray[2].SetSelectedState(false);
        goTrainSelect.SetActive(false);
        btnTrain.gameObject.SetActive(true);
        btnPropertyReplace.gameObject.SetActive(false);
        txtTrainMultip.text = GameMessage.GetLang("HeroTrainTimesSelectd", 1);

        int curHeroId = HeroModule.BizHero.GetCurrentHero();
        string tempValue = HeroModule.BizHero.GetHeroTrainTempString(curHeroId);

        if (biz.IsAllCapacityFull())
        {
            int heroLevel = HeroModule.BizHero.GetBoHeroData(curHeroId).level;
            int nextMaxLevel = 0;
            if (RefHeroTrain.GetNextHeroTrainNeedLevel(heroLevel, out nextMaxLevel))
            {
                txtAllPropertyFull.gameObject.SetActive(true);
                txtAllPropertyMax.gameObject.SetActive(false);
                txtAllPropertyFull.text = GameMessage.GetLang("HeroTrainLvLimit", nextMaxLevel);
            }
            else
            {
                txtAllPropertyFull.gameObject.SetActive(false);
                txtAllPropertyMax.gameObject.SetActive(true);
            }

            for (int index = 0; index < propertySliderArray.Length; index++)
            {
                propertySliderArray[index].SetPropertyPreviewBgActive(false);
            }
            HideHeroTrainPreview();
        }
        else
        {
            txtAllPropertyFull.gameObject.SetActive(false);
            txtAllPropertyMax.gameObject.SetActive(false);
            for (int index = 0; index < propertySliderArray.Length; index++)
            {
                propertySliderArray[index].SetPropertyPreviewBgActive(true);
            }

            if (string.IsNullOrEmpty(tempValue))
            {
                DisplayHeroTrainPreview(biz.QueryTrainAccumulativeData(), biz.QueryTrainStaticData());
            }
            else
            {
                HeroTrainResultData result = new HeroTrainResultData(tempValue);
                OnTrainResultCallBack(result);
            }
        }
    }
    #endregion

    #region BizToView

    /// <summary>
    /// Feeds each type's item-id and amount lists to its panel, scaled by the repeat count.
    /// </summary>
    private void RefreshHeroTrainCost(RefHeroTrain _refData, int _trainTimes)
    {
        costShowPanelArray[0].SetCost(_refData.NormalRageId, _refData.NormalRageCost, _trainTimes);
        costShowPanelArray[1].SetCost(_refData.SeniorRageId, _refData.SeniorRageCost, _trainTimes);
        costShowPanelArray[2].SetCost(_refData.PrimeRageid, _refData.PrimeRageCost, _trainTimes);
    }

    /// <summary>
    /// Picks the id list of the selected type; any other type leaves the list empty and hides both
    /// panels. A list of one id shows only ownItem01, and two or more show both, with ids past the
    /// second ignored.
    /// </summary>
    private void RefreshHeroTrainResource(RefHeroTrain _refData)
    {
        List<int> resourceSetId = new List<int>();
        switch (biz.TrainType)
        {
            case HeroTrainType.Normal:
                resourceSetId = _refData.NormalRageId;
                break;
            case HeroTrainType.Advanced:
                resourceSetId = _refData.SeniorRageId;
                break;
            case HeroTrainType.Extreme:
                resourceSetId = _refData.PrimeRageid;
                break;
        }

        ownItem01.SetActive(resourceSetId.Count > 0);
        ownItem02.SetActive(resourceSetId.Count > 1);
        if (resourceSetId.Count>0)
        {
            ownItem01.SetItem(resourceSetId[0]);
        }

        if (resourceSetId.Count > 1)
        {
            ownItem02.SetItem(resourceSetId[1]);
        }
    }

    /// <summary>
    /// Draws each slider at original plus delta and plays its change effect only where that delta
    /// is nonzero. For example, hp 40 with delta +5 and limit 100 draws 45/100 at 0.45 with the
    /// effect.
    /// </summary>
    private void RefreshHeroTrainProgress(HeroTrainResultData _originalData, HeroTrainResultData _deltaData, RefHeroTrain _refHeroTrain, bool _playEffect)
    {
        HeroTrainResultData value = _originalData + _deltaData;
        propertySliderArray[0].SetProgress(ActorPropertyType.MaxHp, value.MaxHp, _refHeroTrain.HpLimit, _deltaData.MaxHp != 0);
        propertySliderArray[1].SetProgress(ActorPropertyType.PhysAtk, value.PhyAtt, _refHeroTrain.PhyAtLimit, _deltaData.PhyAtt != 0);
        propertySliderArray[2].SetProgress(ActorPropertyType.MagicAtk, value.MagicAtt, _refHeroTrain.MagAtLimit, _deltaData.MagicAtt != 0);
        propertySliderArray[3].SetProgress(ActorPropertyType.PhysDef, value.PhyDef, _refHeroTrain.PhyDfLimit, _deltaData.PhyDef != 0);
        propertySliderArray[4].SetProgress(ActorPropertyType.MagicDef, value.MagicDef, _refHeroTrain.MagDfLimit, _deltaData.MagicDef != 0);
    }

    /// <summary>
    /// For each row, prints the max label when the accumulated value already meets its limit;
    /// otherwise it prints that attribute's delta from _result.
    /// </summary>
    private void DisplayHeroTrainPreview(HeroTrainResultData _result, HeroTrainResultData _nowData, RefHeroTrain _refHeroTrain)
    {
        if (_nowData.MaxHp >= _refHeroTrain.HpLimit)
        {
            propertySliderArray[0].DisplayPropertyFull();
        }
        else
        {
            propertySliderArray[0].DisplayPropertyPreview(_result.MaxHp);
        }

        if (_nowData.PhyAtt >= _refHeroTrain.PhyAtLimit)
        {
            propertySliderArray[1].DisplayPropertyFull();
        }
        else
        {
            propertySliderArray[1].DisplayPropertyPreview(_result.PhyAtt);
        }

        if (_nowData.MagicAtt >= _refHeroTrain.MagAtLimit)
        {
            propertySliderArray[2].DisplayPropertyFull();
        }
        else
        {
            propertySliderArray[2].DisplayPropertyPreview(_result.MagicAtt);
        }

        if (_nowData.PhyDef >= _refHeroTrain.PhyDfLimit)
        {
            propertySliderArray[3].DisplayPropertyFull();
        }
        else
        {
            propertySliderArray[3].DisplayPropertyPreview(_result.PhyDef);
        }

        if (_nowData.MagicDef >= _refHeroTrain.MagDfLimit)
        {
            propertySliderArray[4].DisplayPropertyFull();
        }
        else
        {
            propertySliderArray[4].DisplayPropertyPreview(_result.MagicDef);
        }
    }

    /// <summary>
    /// Without a result there is nothing to preview, so each row shows the max label when at its
    /// limit and hides its text otherwise.
    /// </summary>
    private void DisplayHeroTrainPreview(HeroTrainResultData _nowData, RefHeroTrain _refHeroTrain)
    {
        if (_nowData.MaxHp >= _refHeroTrain.HpLimit)
        {
            propertySliderArray[0].DisplayPropertyFull();
        }
        else
        {
            propertySliderArray[0].HidePropertyPreviewText();
        }

        if (_nowData.PhyAtt >= _refHeroTrain.PhyAtLimit)
        {
            propertySliderArray[1].DisplayPropertyFull();
        }
        else
        {
            propertySliderArray[1].HidePropertyPreviewText();
        }

        if (_nowData.MagicAtt >= _refHeroTrain.MagAtLimit)
        {
            propertySliderArray[2].DisplayPropertyFull();
        }
        else
        {
            propertySliderArray[2].HidePropertyPreviewText();
        }

        if (_nowData.PhyDef >= _refHeroTrain.PhyDfLimit)
        {
            propertySliderArray[3].DisplayPropertyFull();
        }
        else
        {
            propertySliderArray[3].HidePropertyPreviewText();
        }

        if (_nowData.MagicDef >= _refHeroTrain.MagDfLimit)
        {
            propertySliderArray[4].DisplayPropertyFull();
        }
        else
        {
            propertySliderArray[4].HidePropertyPreviewText();
        }
    }

    /// <summary>
    /// Clears the text of every row; the backgrounds are left as they are.
    /// </summary>
    private void HideHeroTrainPreview()
    {
        for (int index = 0; index < propertySliderArray.Length; index++)
        {
            propertySliderArray[index].HidePropertyPreviewText();
        }
    }
    #endregion

    /// <summary>
    /// Escape closes the window only when it is open and the popup is hidden, returning true;
    /// otherwise it just hides the popup and returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened && !goTrainSelect.activeSelf)
        {
            BtnClose_OnClick();
            return true;
        }
        else
        {
            goTrainSelect.SetActive(false);
        }

        return false;
    }
}
