/*
 * Shows the equipment picked in ItemManager.CurShowEquip and lets the player strengthen it. The
 * subscriptions from AddSubscribe redraw the panel through OnShowEquipInfo and
 * OnShowEquipLevelChanged: icon, name, enhance level, the current and next-level base attributes,
 * gold against cost, and the cap tip. A click runs DoStrenghenEquip, which checks the level cap
 * and the gold, sends the request and locks the button. The OnRecv_HeroUpgrade message unlocks the
 * button and starts the PlayerEffect_2 coroutine, which plays effects and redraws. OnPreOpen
 * registers the message handler and button listeners, and OnPreClose removes them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;
using NetClient;
using System;
using AR;


public class EquipStrengthenWin : UIBaseWindow, IEscapeClickHandler
{
    //=============装备综绘面板=========//
    private const int MAX_BASICPROPERTY_COUNT = 2;
    /// <summary>
    /// Static, so every instance shares it. It is not assigned in this class; OnPreOpen and
    /// OnPreClose read it to pick the Smithy or HeroEquip open and close animation clips.
    /// </summary>
    public static ApplicationEnvironment Environment;
    public enum ApplicationEnvironment { HeroEquip = 0, Smithy = 1 }

    private Button btnStrengthen;
    private Button btnFastStrengthen;

    private GameObject gocost;
    private Text txtGoldCost;
    private Text txtNextcost;

    private Image imgEqIcon;
    private Image imgQualityFrame;
    private Image imgEquipquality;
    private Text txtEqName;
    private Text txtEnhanceLv;
    private Text txtTip;

    /// <summary>
    /// Reference data of the shown equipment. Hikeup and OnShowEquipLevelChanged reassign it, and
    /// the attribute loop in PlayerEffect_2 reads it.
    /// </summary>
    private RefEquip refEquip;
    private int eqLevel;
    private int costGold;
    /// <summary>
    /// Authored color of the gold text, captured in OnInitGUI before any red tint.
    /// RefreshCostNumColor restores it when gold is sufficient.
    /// </summary>
    private Color origColor;

    private ImageEffect btnStrengthenEffect;
    private ImageEffect btnFastStrengthenEffect;
    private Animator anim;
    /// <summary>
    /// When true, PlayerEffect_2 skips the attribute light effect after a level-up.
    /// </summary>
    private bool isBalancedStrengthen = false;   //是否点击平衡强化 

    /// <summary>
    /// Second payload of OnRecv_HeroUpgrage. PlayerEffect_2 refreshes the level and attributes only
    /// when it is true.
    /// </summary>
    private bool currentShowEquipUp = false; //装备是否有升级

    #region 属性
    /// <summary>
    /// Slot i holds the controls under Go_attribute{i+1}, so slot 0 maps to Go_attribute1. The
    /// redraw loops index these arrays by BaseAttributeType.Count or BaseAttributeValue.Count.
    /// </summary>
    private GameObject[] attrGos = new GameObject[MAX_BASICPROPERTY_COUNT];
    private Text[] txtAttrNames = new Text[MAX_BASICPROPERTY_COUNT];
    private Text[] txtAttrValues = new Text[MAX_BASICPROPERTY_COUNT];
    private Text[] txtAttrValuesAfter = new Text[MAX_BASICPROPERTY_COUNT];
    #endregion

    /// <summary>
    /// Gates both button handlers. Only BtnChaneGray changes it, and only when called with
    /// _canClick false.
    /// </summary>
    private bool iscanstrong = true;
    /// <summary>
    /// Floating gain text, instantiated on first use by Hikeup and then reused and re-shown on
    /// later calls.
    /// </summary>
    private GameObject hikeup;
    /// <summary>
    /// Resolves every child control once, and all later methods use these cached references.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        var Go_Strengthen = transform.Find("Go_Strengthen").gameObject;
        gocost = Go_Strengthen.transform.Find("Go_cost").gameObject;
        btnStrengthen = UGUITool.GetChildControl<Button>(Go_Strengthen, "Btn_strengthen");
        btnFastStrengthen = UGUITool.GetChildControl<Button>(Go_Strengthen, "Btn_faststrengthen");

        txtGoldCost = UGUITool.GetChildControl<Text>(Go_Strengthen, "Go_cost/Txt_cost");
        txtNextcost = UGUITool.GetChildControl<Text>(Go_Strengthen, "Go_cost/Txt_Nextcost");

        imgEqIcon = UGUITool.GetChildControl<Image>(Go_Strengthen, "Img_EquipFrame/Img_EquipIcon");
        imgQualityFrame = UGUITool.GetChildControl<Image>(Go_Strengthen, "Img_EquipFrame/Img_EquipQualityFrame");
        imgEquipquality = UGUITool.GetChildControl<Image>(Go_Strengthen, "Img_EquipFrame/Img_Equipquality");
        txtEqName = UGUITool.GetChildControl<Text>(Go_Strengthen, "Go_EquipName/Txt_EquipName");
        txtEnhanceLv = UGUITool.GetChildControl<Text>(Go_Strengthen, "Go_EquipName/Txt_EnhanceLv");
        txtTip = UGUITool.GetChildControl<Text>(Go_Strengthen, "Txt_Tip");
        btnStrengthenEffect = btnStrengthen.gameObject.GetComponent<ImageEffect>();
        btnFastStrengthenEffect = btnFastStrengthen.gameObject.GetComponent<ImageEffect>();
        // Read here, before RefreshCostNumColor or OnShowEquipLevelChanged has tinted the text.
        origColor = txtGoldCost.color;
        for (int i = 0; i < MAX_BASICPROPERTY_COUNT; ++i)
        {
            string attrPath = string.Format("Go_attribute/Go_attribute{0}/Txt_attribute_1", i + 1);
            txtAttrNames[i] = UGUITool.GetChildControl<Text>(Go_Strengthen, attrPath);
            attrPath = string.Format("Go_attribute/Go_attribute{0}/Txt_beforenum", i + 1);
            txtAttrValues[i] = UGUITool.GetChildControl<Text>(Go_Strengthen, attrPath);
            attrPath = string.Format("Go_attribute/Go_attribute{0}/Txt_afternum", i + 1);
            txtAttrValuesAfter[i] = UGUITool.GetChildControl<Text>(Go_Strengthen, attrPath);

            // Resolved from the window root with a Go_Strengthen prefix, so these are the same
            // nodes that hold the texts found through Go_Strengthen above.
            attrPath = string.Format("Go_Strengthen/Go_attribute/Go_attribute{0}", i + 1);
            attrGos[i] = transform.Find(attrPath).gameObject;
        }
        anim = GetComponent<Animator>();
    }

    #region 窗口事件
    /// <summary>
    /// Closes by this GameObject's name, the name the window is registered under.
    /// </summary>
    private void OnClickEmptyToClose_OnClick(GameObject go = null)
    {
        Singleton<UIWindowController>.Instance.CloseWindow(gameObject.name);
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // If HeroEquipWin is open and this window is above it in sibling order, this window moves
        // to HeroEquipWin's index. Example: HeroEquipWin at 3 and this at 5; after the move this
        // is at 3 and HeroEquipWin at 4, so HeroEquipWin draws on top.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin") && gameObject.transform.GetSiblingIndex() > Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>("HeroEquipWin").transform.GetSiblingIndex())
        {
            gameObject.transform.SetSiblingIndex(Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>("HeroEquipWin").transform.GetSiblingIndex());
        }
        // Paired with UnregisterMsg in OnPreClose. Listeners are added on every open and cleared
        // with RemoveAllListeners on close, so they do not pile up across openings.
        WinMsg.RegisterMsg(WinMsgType.OnRecv_HeroUpgrage, OnRecv_HeroUpgrage);
        if (Environment == ApplicationEnvironment.Smithy)
        {
            anim.Play("For_Win_SmithyOpen");
        }
        else
        {
            anim.Play("For_Win_HeroEquipOpen");
        }


        //激活满级强化选择相关事件（不再必须检测最大强化等级「除开锁需求」）
        btnStrengthen.onClick.AddListener(OnStrengthen_OnClick);
        btnFastStrengthen.onClick.AddListener(OnFastStrenghen_OnClick);
        // Clears any icon effect, light effect or PlayerEffect_2 run left over from an earlier
        // opening.
        StopAllUiEffectAndTip();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    /// <summary>
    /// Consumes the escape only while the window is Opened. It also tells other windows to clear
    /// the equipment button selection.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin");
            WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Plays the close clip and notifies listeners first, then disposes subscriptions, removes
    /// listeners and stops effects.
    /// </summary>
    protected override void OnPreClose()
    {
        if (Environment == ApplicationEnvironment.Smithy)
        {
            anim.Play("For_Win_SmithyClose");
        }
        else
        {
            anim.Play("For_Win_HeroEquipClose");
        }
        WinMsg.SendMsg(WinMsgType.OnEquipStrengthenWinClose);

        base.OnPreClose();
        DisposeSubscribe();
        btnStrengthen.onClick.RemoveAllListeners();
        btnFastStrengthen.onClick.RemoveAllListeners();
        WinMsg.UnregisterMsg(WinMsgType.OnRecv_HeroUpgrage, OnRecv_HeroUpgrage);
        StopAllUiEffectAndTip();
    }
    #endregion

    #region 数据与视图绑定
    /// <summary>
    /// A change of shown equipment triggers a full redraw. A change of gold only recolors the cost
    /// text.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe((x) =>
        {
            OnShowEquipInfo(x);
        }));
        //监听货币变化
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe((x) =>
        {
            RefreshCostNumColor();
        }));
    }
    #endregion

    /// <summary>
    /// Plays on both value texts, because the loop runs over the array length (two) and not over
    /// the attribute count.
    /// </summary>
    private void PlayLightEffect()
    {
        for (int i = 0; i < txtAttrValues.Length; i++)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(txtAttrValues[i].gameObject, "E_UI_SoulCraftStrength_4", 1f, _winType: winInfo.windowType);
        }
    }
    private void StopLightEffect()
    {
        for (int i = 0; i < txtAttrValues.Length; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(txtAttrValues[i].gameObject, "E_UI_SoulCraftStrength_4");
        }
    }

    /// <summary>
    /// 提升属性数值
    /// </summary>
    /// <param name="_lv"></param>
    string[] HikeupString = new string[2];
    /// <summary>
    /// Buffers reused on every Hikeup call and handed to TxtHikeup.Initinfo.
    /// </summary>
    int[] HikeupNum = new int[2];
    /// <summary>
    /// Gain per attribute is the value at the current EnchantLvl minus the value at EquipOldLvl,
    /// both with refine 0 and the same star and slot inputs; 120 against 100 gives 20. The text is
    /// placed at the icon plus a world offset and grows from 0.8 to 1.6 scale over 0.2s.
    /// </summary>
    void Hikeup(int _lv)
    {
        HeroEquip equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        if (equip == null) { return; }
        refEquip = equip.refEquipData;

        if (refEquip.BaseAttributeValue == null || refEquip.BaseAttributeValue.Count == 0) { return; }

        for (int i = 0; i < refEquip.BaseAttributeType.Count; i++)
        {
            HikeupString[i] = GameMessage.GetLang(refEquip.BaseAttributeType[i].ToString());
            HikeupNum[i] = (int)(equip.refEquipData.GetBasePropertyValue(i, (int)equip.EnchantLvl.Value, 0, equip.StarLv.Value, equip.StarPhase.Value, (int)equip.UnlockSlotLevel)) - (int)(equip.refEquipData.GetBasePropertyValue(i, equip.EquipOldLvl, 0, equip.StarLv.Value, equip.StarPhase.Value, (int)equip.UnlockSlotLevel));
        }
        if (hikeup == null)
        {
            hikeup = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Txt_Hikeup"));
        }
        hikeup.transform.SetParent(gameObject.transform);
        hikeup.transform.localScale = Vector3.one * 0.8f;
        Vector3 Offx = new Vector3(3.5f,0.7f,0f);
        hikeup.transform.position = imgEqIcon.gameObject.transform.position+Offx;
        hikeup.GetComponent<TxtHikeup>().Initinfo(HikeupString, HikeupNum);
        hikeup.SetActive(true);
        iTween.ScaleAdd(hikeup, hikeup.transform.localScale, 0.2f);
        // Started by name. StopAllUiEffectAndTip stops only PlayerEffect_2, so this coroutine
        // keeps running through it.
        StartCoroutine("HikeupMove");
    }

    /// <summary>
    /// Waits 0.8s, then shrinks the text to zero over 0.5s while moving it onto the second value
    /// text over 0.4s. When the move finishes, iTween calls AnimationEnd on this object with hikeup
    /// as the argument.
    /// </summary>
    IEnumerator HikeupMove()
    {
        yield return new WaitForSeconds(0.8f);
        iTween.ScaleTo(hikeup, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "EaseType", iTween.EaseType.easeInBack));
        Vector3 Offx = new Vector3(0.5f, 0.2f, 0);
        iTween.MoveTo(hikeup, iTween.Hash("position", txtAttrValues[1].transform.position + Offx, "EaseType", iTween.EaseType.easeInBack, "time", 0.4f, "oncomplete", "AnimationEnd", "oncompletetarget", gameObject, "oncompleteparams", hikeup));
    }

    /// <summary>
    /// Hides the floating text so it can be reused, then lights the attribute values.
    /// </summary>
    void AnimationEnd(GameObject _hikeup)
    {
        _hikeup.SetActive(false);
        PlayLightEffect();
    }
    //强化完成效果
    IEnumerator PlayerEffect_2(int _equipLevel)
    {
        EffectCtrl effect = Singleton<SFXPlay>.Instance.PlayUIEffect(imgEqIcon.gameObject, "E_UI_EquipUpGrade_1", _winType: winInfo.windowType);
        if (effect == null)
            yield break;

        yield return new WaitForSeconds(.7f);

        if (currentShowEquipUp)
        {
            ShowLvChange(_equipLevel);
            if (!isBalancedStrengthen)
            {
                PlayLightEffect();
            }

            yield return new WaitForSeconds(.2f);
            btnStrengthen.interactable = false;
            OnShowEquipLevelChanged(_equipLevel);
            for (int i = 0; i < refEquip.BaseAttributeType.Count; i++)
            {
                //改变属性文字颜色
                txtAttrValues[i].gameObject.SetActive(true);
                txtAttrValues[i].gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                iTween.ScaleTo(txtAttrValues[i].gameObject, Vector3.one, 0.2f);
            }
        }
    }

    /// <summary>
    /// Sets the level text to the LvKey string plus the level, then eases it from 1.5 scale back to
    /// 1 over 0.2s.
    /// </summary>
    void ShowLvChange(int _equipLevel)
    {
        txtEnhanceLv.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _equipLevel);
        txtEnhanceLv.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        iTween.ScaleTo(txtEnhanceLv.gameObject, Vector3.one, 0.2f);
    }

    /// <summary>
    /// Returns early, leaving the previous display, when there is no equipment or no base
    /// attributes. Level 0 shows an empty level text. The cap comes from the RefPlayerExp row of
    /// the current team level. With equipMax 30, EnchantLvl 29 gives 30 &lt;= 30, so the cost
    /// shows. EnchantLvl 30 gives 31 &gt; 30, so the cost hides, the tip asks for team level +1,
    /// and the button grays.
    /// </summary>
    private void OnShowEquipLevelChanged(int _equipLevel)
    {
        HeroEquip equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        if (equip == null) { return; }
        refEquip = equip.refEquipData;

        if (refEquip.BaseAttributeValue == null || refEquip.BaseAttributeValue.Count == 0) { return; }

        //基础弘化属性
        if (_equipLevel != 0)
        {
            txtEqName.text = GameMessage.GetLang(equip.Item.UniformRefdata.Name);
            txtEnhanceLv.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _equipLevel);
            txtEnhanceLv.color = Constant.QualityColor[equip.Item.UniformRefdata.Quality];
        }
        else
        {
            txtEnhanceLv.text = string.Empty;
        }

        int i = 0;
        for (; i < refEquip.BaseAttributeType.Count; ++i)
        {
            txtAttrNames[i].gameObject.SetActive(true);
            txtAttrNames[i].text = GameMessage.GetLang(refEquip.BaseAttributeType[i].ToString());
            txtAttrValues[i].gameObject.SetActive(true);
            txtAttrValues[i].text = string.Format("+{0}", (int)refEquip.GetBasePropertyValue(i, equip.EnchantLvl.Value, equip.RefineLv.Value, equip.StarLv.Value, equip.StarPhase.Value, equip.UnlockSlotLevel));
            attrGos[i].gameObject.SetActive(true);
        }
        for (int j = refEquip.BaseAttributeType.Count; j < MAX_BASICPROPERTY_COUNT; ++j)
        {
            txtAttrNames[j].gameObject.SetActive(false);
            txtAttrValues[j].gameObject.SetActive(false);
            attrGos[j].gameObject.SetActive(false);
        }
        RefPlayerExp refData = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        gocost.SetActive(Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value + 1 <= refData.equipMax);
        txtNextcost.text = string.Format("/{0}", equip.GetUpgradeNextLevelCost());
        // The gold text shows the player's gold and the next text shows "/cost", so together they
        // read owned/cost. RefreshCostNumColor below replaces the white set here with origColor.
        txtGoldCost.text = Singleton<CurrencyMgr>.Instance.GoldCount.Value.ToString();
        txtGoldCost.color = Singleton<CurrencyMgr>.Instance.GoldCount.Value < equip.GetUpgradeNextLevelCost() ? Constant.CatColorRed : Constant.CatColorWhite;
        //达到强化最大等级时，显示提示
        txtTip.gameObject.SetActive(Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value + 1 > refData.equipMax);
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value + 1 > refData.equipMax)
        {
            txtTip.text = GameMessage.GetLang("$Win_EquipStrengthen_05", Singleton<CharacterMgr>.Instance.TeamLevel.Value + 1);
        }
        RefreshCostNumColor();
        btnStrengthen.interactable = true;

        if (refEquip == null)//满级
        {
            for (int j = 0; j < MAX_BASICPROPERTY_COUNT; ++j)
            {
                attrGos[j].gameObject.SetActive(false);
            }
            txtGoldCost.transform.parent.gameObject.SetActive(false);
            txtTip.gameObject.SetActive(true);
            txtTip.text = GameMessage.GetLang("AlreadyStrengthenToMax");
        }
        else
        {
            //根据属性条目，显示属性
            for (int j = 0; j < refEquip.BaseAttributeValue.Count; ++j)
            {
                // Preview column: each value is recomputed at EnchantLvl + 1 with the other inputs
                // unchanged.
                txtAttrValuesAfter[j].gameObject.SetActive(true);
                txtAttrValuesAfter[j].text = string.Format("+{0}", (int)refEquip.GetBasePropertyValue(j, equip.EnchantLvl.Value + 1, equip.RefineLv.Value, equip.StarLv.Value, equip.StarPhase.Value, equip.UnlockSlotLevel));
            }
            for (int j = refEquip.BaseAttributeValue.Count; j < MAX_BASICPROPERTY_COUNT; ++j)
            {
                txtAttrValuesAfter[j].gameObject.SetActive(false);
            }
        }
        // Passes _canClick true, so iscanstrong stays as it is. A grayed button can still be
        // clicked, and DoStrenghenEquip then shows the ceiling tip.
        BtnChaneGray(Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value + 1 > refData.equipMax , true);
        if (!equip.CheckUpgradeLevelLimit())
        {
        }
    }

    /// <summary>
    /// A null equipment is ignored. Effects from the previous equipment stop first. The quality
    /// frame sprite depends on FrameType, and other frame types keep the previous sprite. The panel
    /// then redraws at the current enchant level.
    /// </summary>
    private void OnShowEquipInfo(HeroEquip _equip)
    {
        if (_equip == null)
            return;
        StopAllUiEffectAndTip();
        RefUniformItem refData = _equip.Item.UniformRefdata;
        txtEqName.text = GameMessage.GetLang(refData.Name);
        txtEqName.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];
        RefIcon.SetSprite(imgEquipquality, string.Format("equipQualityBG_{0}", refData.Quality));
        RefIcon.SetSprite(imgEqIcon, refData.Icon);
        RefIcon.SetSprite(imgEqIcon, refData.Icon);
        switch ((ItemFrameType)refData.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", refData.Quality));
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", refData.Quality));
                break;
        }

        btnStrengthen.interactable = true;
        OnShowEquipLevelChanged(_equip.EnchantLvl.Value);

    }

    /// <summary>
    /// Compares the Gold currency from CurrencyMgr.Data with the next-level cost: red when short,
    /// otherwise the authored color.
    /// </summary>
    private void RefreshCostNumColor()
    {
        int goldCost = 0;
        int.TryParse(txtGoldCost.text, out goldCost);
        bool hasEnoughGold = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) >= Singleton<ItemManager>.Instance.CurShowEquip.Value.GetUpgradeNextLevelCost();
        txtGoldCost.color = !hasEnoughGold ? Constant.CatColorRed : origColor;
    }

    #region Request
    //强化一次
    private void OnStrengthen_OnClick()
    {
        if (!iscanstrong) { return; }
        DoStrenghenEquip(1);
    }

    //btn变灰
    private void BtnChaneGray(bool _becomegray, bool _canClick = false)
    {

        if (_becomegray)
        {
            btnStrengthenEffect.BeginGray();
        }
        else
        {
            btnStrengthenEffect.EndGray();
        }
        if (!_canClick)
            iscanstrong = !_becomegray;
    }

    //打开平衡强化面板
    private void OnFastStrenghen_OnClick()
    {
        if (!iscanstrong) { return; }
        Singleton<UIWindowController>.Instance.OpenWindow("EquipStrengthenChoiceWin");
    }


    #endregion

    #region 关闭窗口

    private void Btn_Storage_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(gameObject.name);
    }
    #endregion


    /// <summary>
    /// The checks run in order: times below 1, no shown equipment, level cap, gold. Passing the cap
    /// shows a tip and ignores raycasts on the button for 0.5s. Too little gold opens
    /// ResourcePurchaseWin with an ItemPurchaseBiz built for 4004. times is cast to byte, so values
    /// above 255 wrap. A single strengthen locks the button until the reply.
    /// </summary>
    private void DoStrenghenEquip(int times)
    {
        if (times < 1)
        {
            return;
        }
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value == null)
        {
            return;
        }
        RefPlayerExp refData = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value + 1 > refData.equipMax)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("StrengthenCeiling"), 200, 1);
            UGUITool.IgnoreRaycast(btnStrengthen.gameObject, 0.5f);
            return;
        }
        var equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        if (equip.GetUpgradeNextLevelCost() > Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold))
        {
            //弹出充值窗口
            var shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            var resourcePurchaseBiz = new ItemPurchaseBiz(shopData, 4004);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", resourcePurchaseBiz);
            return;
        }

        Singleton<ItemManager>.Instance.StrengthenEquipment(Singleton<ItemManager>.Instance.CurShowEquip.Value, (byte)times);

        if (times == 1)
        {
            btnStrengthen.interactable = false;
        }
    }

    /// <summary>
    /// Payload 0 is the result code as an int and payload 1 the level-up flag. The button unlocks
    /// for any code. Effects start only for EquipUpgradeOk or HeroEquipUpOnekeyOk, using the
    /// EnchantLvl read when the reply arrives.
    /// </summary>
    private void OnRecv_HeroUpgrage(params object[] _objs)
    {
        btnStrengthen.interactable = true;
        InCodes ack = (InCodes)(int)_objs[0];
        currentShowEquipUp = (bool)_objs[1];
        if (ack == InCodes.EquipUpgradeOk || ack == InCodes.HeroEquipUpOnekeyOk)
        {
            StopAllUiEffectAndTip();
            StartCoroutine("PlayerEffect_2", Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value);
        }
    }

    //停止属性播放特效
    private void StopAllUiEffectAndTip()
    {
        Singleton<SFXPlay>.Instance.Stop(imgEqIcon.gameObject);
        StopLightEffect();
        StopCoroutine("PlayerEffect_2");
    }
}
