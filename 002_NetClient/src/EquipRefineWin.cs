/*
 * Drives the equipment refine panel for the equipment held in ItemManager's CurShowEquip: it shows
 * that equipment's refine stats, checks the level cap and stone count before asking ItemManager to
 * refine once or in one go, and animates the result. OnInitGUI looks up the controls once.
 * OnPreOpen hooks the buttons and the ResourceBuyReturn and EquipRefineSuccess messages, and
 * OnPreClose unhooks them again. Each change of CurShowEquip runs OnEquipChange, which stops
 * running animations and redraws through SetAttribute and SetDetailAttribute. A refine success
 * message starts two coroutines: one rolls the exp bar forward and wraps a full bar into a
 * level-up, and one reveals crit tips one after another.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 装备精炼面板
/// </summary>
public class EquipRefineWin : UIBaseWindow ,IEscapeClickHandler {

    private UnityEngine.GameObject Go_EquipRefine;
    private UnityEngine.GameObject Go_EquipName;
    private UnityEngine.UI.Text Txt_EquipName;
    private UnityEngine.UI.Text Txt_EnhanceLv;

    private UnityEngine.GameObject Go_Equip;
    private UnityEngine.UI.Image Img_Equipquality;
    private UnityEngine.UI.Image Img_EquipIcon;
    private UnityEngine.UI.Image Img_EquipQualityFrame;

    private UnityEngine.GameObject Go_attribute;
    private UnityEngine.GameObject Go_Attribute_Before;
    private UnityEngine.GameObject Go_Attribute_After;
    private UnityEngine.UI.Slider Pgb_Shards;

    private UnityEngine.GameObject Go_RefinedStone;
    private UnityEngine.UI.Button Btn_Refine;
    private UnityEngine.UI.Button Btn_AutoRefine;
    private UnityEngine.UI.Slider Pgb_Shards1;
    private UnityEngine.UI.Text Txt_Shards;
    private UnityEngine.UI.Text Txt_Tip;
    private UnityEngine.UI.Text Txt_RefinedStoneCost;
    private UnityEngine.UI.Image Img_RefinedStone;

    /// <summary>
    /// The three value texts Txt_num_2 to Txt_num_4 of the "before" attribute panel, filled in
    /// OnInitGUI; ChangeTextScale pulses them on level-up, and StopAllUIEffectAndCoroutine clears
    /// their children.
    /// </summary>
    private UnityEngine.GameObject[] AttributeValueList = new UnityEngine.GameObject[3];

    private UnityEngine.UI.Text Txt_Tip1;
    private UnityEngine.UI.Text Txt_Tip2;
    /// <summary>
    /// Holds Txt_Critical_1 to Txt_Critical_10 in that order; entry i of a crit list is shown in
    /// element i.
    /// </summary>
    private UnityEngine.UI.Text[] Txt_CriticalArray = new Text[10];
    private const string effectName_1 = "E_UI_Win_EquipRefine_1";
    private const string effectName_2 = "E_UI_Win_EquipRefine_2";
    /// <summary>
    /// Item id whose press tip is shown while the cost area is held down.
    /// </summary>
    private int refineStoneID = 45;
    public float SliderRadius = 1.5f;

    /// <summary>
    /// The equipment being shown, taken from CurShowEquip; nearly every method reads it, so it must
    /// be set by OnEquipChange before a refine button or message is handled.
    /// </summary>
    private HeroEquip equip;
    /// <summary>
    /// Refine cap derived from team level, recomputed on every open.
    /// </summary>
    private int MaxRefineLv;
    private UnityEngine.UI.Button Btn_Cost;
    /// <summary>
    /// Bar gain carried by the last refine success message, in units of one full bar;
    /// Co_ChangeEquipValue reads it on every frame of its loop.
    /// </summary>
    private float __value;
    /// <summary>
    /// Refine level at which the last success animation starts counting.
    /// </summary>
    private int __level;

    private ImageEffect IE_Btn_Refine;
    private ImageEffect IE_Btn_AutoRefine;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // Controls are looked up by fixed hierarchy paths, so renaming a child in the prefab
        // breaks these lookups.
        Go_EquipRefine = this.gameObject.transform.Find("Go_EquipRefine").gameObject;
        Go_EquipName = Go_EquipRefine.transform.Find("Go_EquipName").gameObject;
        Txt_EquipName = UGUITool.GetChildControl<UnityEngine.UI.Text>(Go_EquipName, "Txt_EquipName");
        Txt_EnhanceLv = UGUITool.GetChildControl<UnityEngine.UI.Text>(Go_EquipName, "Txt_EnhanceLv");

        Go_Equip = Go_EquipRefine.transform.Find("Go_Equip").gameObject;
        Img_Equipquality = UGUITool.GetChildControl<UnityEngine.UI.Image>(Go_Equip, "Img_Equipquality");
        Img_EquipIcon = UGUITool.GetChildControl<UnityEngine.UI.Image>(Go_Equip, "Img_EquipIcon");
        Img_EquipQualityFrame = UGUITool.GetChildControl<UnityEngine.UI.Image>(Go_Equip, "Img_EquipQualityFrame");

        Go_attribute = Go_EquipRefine.transform.Find("Go_attribute").gameObject;
        Go_Attribute_Before = Go_attribute.transform.Find("Go_Attribute_Before").gameObject;
        Go_Attribute_After = Go_attribute.transform.Find("Go_Attribute_After").gameObject;
        Btn_Refine = UGUITool.GetChildControl<UnityEngine.UI.Button>(Go_EquipRefine, "Btn_Refine");
        Btn_AutoRefine = UGUITool.GetChildControl<UnityEngine.UI.Button>(Go_EquipRefine, "Btn_AutoRefine");

        Pgb_Shards = UGUITool.GetChildControl<UnityEngine.UI.Slider>(Go_EquipRefine, "Pgb_Shards");
        Pgb_Shards1 = UGUITool.GetChildControl<UnityEngine.UI.Slider>(Go_EquipRefine, "Pgb_Shards1");
        Txt_Shards = UGUITool.GetChildControl<UnityEngine.UI.Text>(Go_EquipRefine, "Pgb_Shards/Txt_Shards");
        Txt_Tip = UGUITool.GetChildControl<UnityEngine.UI.Text>(Go_EquipRefine, "Txt_Tip");
        Txt_Tip.gameObject.SetActive(false);

        Txt_RefinedStoneCost = UGUITool.GetChildControl<UnityEngine.UI.Text>(Go_EquipRefine, "Go_Cost/Txt_RefinedStoneCost");
        Img_RefinedStone = UGUITool.GetChildControl<UnityEngine.UI.Image>(Go_EquipRefine, "Go_Cost/Img_RefinedStone");
        Txt_Tip1 = UGUITool.GetChildControl<UnityEngine.UI.Text>(Go_attribute, "Txt_Tip1");
        Txt_Tip2 = UGUITool.GetChildControl<UnityEngine.UI.Text>(Go_attribute, "Txt_Tip2");
        Btn_Cost = UGUITool.GetChildControl<UnityEngine.UI.Button>(Go_EquipRefine, "Go_Cost");

        for (int i = 0; i < AttributeValueList.Length; i++)
        {
            // Index i maps to Txt_num_{i+2}, so the three slots are Txt_num_2, Txt_num_3 and
            // Txt_num_4 of the "before" panel.
            AttributeValueList[i] = transform.Find(string.Format("Go_EquipRefine/Go_attribute/Go_Attribute_Before/Txt_num_{0}",i + 2)).gameObject;
        }
        var imageAction = UGUITool.AddMissingComponent<ImageAction>(Btn_Cost.gameObject);
        // Holding the cost area opens the item press tip, and releasing it closes the tip again.
        imageAction.SetPressEvent(0.0f, Btn_Cost_OnPointerDown, Btn_Cost_OnPointerUp);

        IE_Btn_Refine = UGUITool.AddMissingComponent<ImageEffect>(Btn_Refine.gameObject);
        IE_Btn_AutoRefine = UGUITool.AddMissingComponent<ImageEffect>(Btn_AutoRefine.gameObject);
        for (int i = 0; i < Txt_CriticalArray.Length; i++)
        {
            Txt_CriticalArray[i] = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject,string.Format("Go_EquipRefine/Go_Txt_Critical/Txt_Critical_{0}",i + 1));
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        if (Singleton<UIWindowController>.Instance.IsWindowOpened(WinNames.HeroEquipWin.ToString()))
        {
            // A higher sibling index draws later, on top. Moving this window to HeroEquipWin's
            // index pushes that window one place up, so this panel ends up drawn beneath it.
            if (gameObject.transform.GetSiblingIndex() >
                Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>(WinNames.HeroEquipWin.ToString()).transform.GetSiblingIndex())
            {
                gameObject.transform.SetSiblingIndex(Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>(WinNames.HeroEquipWin.ToString()).transform.GetSiblingIndex());
            }
        }
        // Listeners and messages are added on every open and removed in OnPreClose; without that
        // pairing, each reopen would stack another handler.
        Btn_Refine.onClick.AddListener(Btn_Refine_OnClick);
        Btn_AutoRefine.onClick.AddListener(Btn_AutoRefine_OnClick);
        MsgSender.RegisterMsg(SendType.ResourceBuyReturn, this.OnResourceBuyReturn);
        WinMsg.RegisterMsg(WinMsgType.EquipRefineSuccess, OnEquipRefineSuccess);
        // Integer cap of half the team level, rounded down: team level 37 gives 18.5, so the cap
        // is 18.
        MaxRefineLv = Mathf.FloorToInt(Singleton<CharacterMgr>.Instance.TeamLevel.Value/2f);
        ReSetRefineSuccessShow();
        HideAllRefineCritTip();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Refine.onClick.RemoveAllListeners();
        Btn_AutoRefine.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.ResourceBuyReturn, this.OnResourceBuyReturn);
        WinMsg.UnregisterMsg(WinMsgType.EquipRefineSuccess, OnEquipRefineSuccess);
        ReSetRefineSuccessShow();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Every new value of CurShowEquip redraws the panel; the subscription is kept in the base
        // class list.
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(x =>
        {
            OnEquipChange();
        }));
    }

    public bool OnEscapeClick()
    {
        // Returns true only when the open window was closed by this press, telling the escape
        // handler the click was used.
        if (windowState==WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(WinNames.EquipRefineWin.ToString());
            WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);
            return true;
        }
        return false;
    }
    #region ... Private Methods
    private void Btn_Refine_OnClick()
    {
        // Raycasts on both buttons are turned off before any check, as the tap's guard against a
        // double tap: they take taps again shortly after, also after the early returns below.
        UGUITool.IgnoreRaycast(Btn_Refine.gameObject);
        UGUITool.IgnoreRaycast(Btn_AutoRefine.gameObject);
        // The cap and stock are checked against the current level's cost entry; when stones are
        // short, the acquiring window opens for that item instead of sending a refine.
        if (equip.RefineLv.Value >= MaxRefineLv)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("RefineLvLimit"));
            return;
        }

        var refinedata = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);
        if (Singleton<ItemManager>.Instance.GetItemNum(refinedata.costId[0])<refinedata.costNum[0])
        {
            ItemAcquiringWayWin.ItemId = refinedata.costId[0];
            Singleton<UIWindowController>.Instance.OpenWindow(WinNames.ItemAcquiringWayWin.ToString());
        }
        else
        {
            Singleton<ItemManager>.Instance.DoEquipRefine();
        }
    }
    private void Btn_AutoRefine_OnClick()
    {
        // Same gating as the single refine, but a pass sends the one-key refine; stock is only
        // checked against the cost of one refine step.
        UGUITool.IgnoreRaycast(Btn_Refine.gameObject);
        UGUITool.IgnoreRaycast(Btn_AutoRefine.gameObject);
        if (equip.RefineLv.Value >= MaxRefineLv)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("RefineLvLimit"));
            return;
        }
        var refinedata = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);
        if (Singleton<ItemManager>.Instance.GetItemNum(refinedata.costId[0]) < refinedata.costNum[0])
        {
            ItemAcquiringWayWin.ItemId = refinedata.costId[0];
            Singleton<UIWindowController>.Instance.OpenWindow(WinNames.ItemAcquiringWayWin.ToString());
        }
        else
        {
            Singleton<ItemManager>.Instance.DoEquipRefineOneKey();
        }
    }
    public void Btn_Cost_OnPointerDown()
    {
        GameMessage.OpenPressTips(refineStoneID);
    }
    public void Btn_Cost_OnPointerUp()
    {
        GameMessage.ClosePressTips();
    }

    private void SetAttribute(HeroEquip _equip,RefEqurefine _refineData)
    {
        if (_equip==null||_refineData==null)
        {
            return;
        }
        // At the cap, the cost area is hidden and both buttons are greyed. The tip shows (level +
        // 1) * 2 because floor(teamLevel / 2) only exceeds level L once the team level reaches 2(L
        // + 1): at level 18, that is 38.
        if (equip.RefineLv.Value >= MaxRefineLv)
        {
            Btn_Cost.gameObject.SetActive(false);
            Txt_Tip.gameObject.SetActive(true);
            Txt_Tip.text = string.Format(GameMessage.GetLang("$Win_EquipRefine_05"), (equip.RefineLv.Value + 1) * 2);
            IE_Btn_Refine.BeginGray();
            IE_Btn_AutoRefine.BeginGray();
        }
        else
        {
            Btn_Cost.gameObject.SetActive(true);
            Txt_Tip.gameObject.SetActive(false);
            IE_Btn_Refine.EndGray();
            IE_Btn_AutoRefine.EndGray();
        }
        // Both panels are hidden first and then reactivated by SetDetailAttribute; the two small
        // tips stay hidden.
        Go_Attribute_After.gameObject.SetActive(false);
        Go_Attribute_Before.gameObject.SetActive(false);
        Txt_Tip1.gameObject.SetActive(false);
        Txt_Tip2.gameObject.SetActive(false);
        SetDetailAttribute(Go_Attribute_Before, equip.RefineLv.Value,false);
        // The "after" panel previews the next level's table row, so at the top of the table it
        // keeps its old texts.
        SetDetailAttribute(Go_Attribute_After, equip.RefineLv.Value + 1);

        // The owned count is drawn red when below the per-refine cost and near-white otherwise, as
        // "owned / needed".
        if (Singleton<ItemManager>.Instance.GetItemNum(_refineData.costId[0])<_refineData.costNum[0])
        {
            Txt_RefinedStoneCost.text =string.Format("<color=#e70404ff>{0} </color>/ {1}", Singleton<ItemManager>.Instance.GetItemNum(_refineData.costId[0]), _refineData.costNum[0]);
        }
        else
        {
            Txt_RefinedStoneCost.text = string.Format("<color=#f4f4f4ff>{0} </color>/ {1}", Singleton<ItemManager>.Instance.GetItemNum(_refineData.costId[0]), _refineData.costNum[0]);
        }
       
        Txt_Shards.text = string.Format("{0}/{1}", equip.RefineExp.Value, _refineData.refineExp);

        if (equip.RefineLv.Value!=0)
        {
            Txt_EnhanceLv.text = string.Format("+{0}", equip.RefineLv.Value);
            Txt_EnhanceLv.gameObject.SetActive(true);
        }
        else
        {
            Txt_EnhanceLv.gameObject.SetActive(false);
        }
    }

    private void SetDetailAttribute(GameObject _go, int _refineLv,bool _isShowAttribute = true)
    {
        if (_go==null)
        {
            return;
        }
        _go.gameObject.SetActive(true);
        // A missing row for this level leaves the panel active with whatever texts it held before.
        var refinedata = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, _refineLv);
        if (refinedata == null)
        {
            return;
        }

        // Attribute i goes to the texts with suffix i+2. Its value is the base value times the
        // row's coefficient, truncated: 120 * 1.15 gives "+138".
        for (int i = 0; i < equip.refEquipData.BaseAttributeType.Count; i++)
        {
            var Txt_Attribute = UGUITool.GetChildControl<UnityEngine.UI.Text>(_go, "Txt_attribute_" + (i + 2).ToString());
            var Txt_Value = UGUITool.GetChildControl<UnityEngine.UI.Text>(_go, "Txt_num_" + (i + 2).ToString());
            if (Txt_Attribute!=null)
            {
                Txt_Attribute.text = GameMessage.GetLang(equip.refEquipData.BaseAttributeType[i].ToString());
            }

            Txt_Value.text = string.Format("+{0}", (int)(equip.refEquipData.BaseAttributeValue[i] * refinedata.baseAttrCoefficient[i]));
        }


        var Txt_Attribute_Special = UGUITool.GetChildControl<UnityEngine.UI.Text>(_go, "Txt_attribute_4");
        var Txt_Value_Special = UGUITool.GetChildControl<UnityEngine.UI.Text>(_go, "Txt_num_4");
        if (Txt_Attribute_Special!=null)
        {
            Txt_Attribute_Special.text = GameMessage.GetLang(refinedata.specialAttributeType.ToString());
        }
        // The table value is scaled by 0.01 and printed with two decimals, so 250 shows as
        // "+2.50%".
        Txt_Value_Special.text = string.Format("+{0:F2}%", refinedata.specialAttributeValue * 0.01f);
    }

    private void OnEquipChange()
    {
        equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        // A null equipment leaves the previous display in place.
        if (equip==null)
        {
            return;
        }
        ReSetRefineSuccessShow();
        // Effects and animations from the previously shown equipment are cleared before the
        // redraw.
        StopAllUIEffectAndCoroutine();
        var refinedata = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);
        SetAttribute(equip, refinedata);
        Txt_EquipName.text = RefLanguage.GetLanguage(equip.Item.UniformRefdata.Name).Content;
        Txt_EquipName.color = Constant.QualityColor[equip.Item.UniformRefdata.Quality];
        Txt_EnhanceLv.color = Constant.QualityColor[equip.Item.UniformRefdata.Quality];
        if (equip.RefineLv.Value != 0)
        {
            Txt_EnhanceLv.text = string.Format("+{0}", equip.RefineLv.Value);
            Txt_EnhanceLv.gameObject.SetActive(true);
        }
        else
        {
            Txt_EnhanceLv.gameObject.SetActive(false);
        }

        RefIcon.SetSprite(Img_EquipIcon, equip.Item.UniformRefdata.Icon);

        // Frame types other than Normal and Shard keep whatever frame sprite was set before.
        switch ((ItemFrameType)equip.Item.UniformRefdata.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(Img_EquipQualityFrame, string.Format("equipQualityFrame_{0}", equip.Item.UniformRefdata.Quality));
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(Img_EquipQualityFrame, string.Format("shardQualityFrame_{0}", equip.Item.UniformRefdata.Quality));
                break;
            default:
                break;
        }

        // Fill is the current exp over the level's requirement: 30 of 120 gives 0.25 on both bars.
        Pgb_Shards.value = (float)equip.RefineExp.Value / (float)refinedata.refineExp;
        Pgb_Shards1.value = (float)equip.RefineExp.Value / (float)refinedata.refineExp;
        Txt_Shards.text = string.Format("{0}/{1}", equip.RefineExp.Value, refinedata.refineExp);

        RefUniformItem itemdata = RefUniformItem.GetRefdata(refinedata.costId[0]);
        RefIcon.SetSprite(Img_RefinedStone, itemdata.Icon);

        if (Singleton<ItemManager>.Instance.GetItemNum(refinedata.costId[0])<refinedata.costNum[0])
        {
            Txt_RefinedStoneCost.text = string.Format("<color=#e70404ff>{0} </color>/ {1}",
                Singleton<ItemManager>.Instance.GetItemNum(refinedata.costId[0]), refinedata.costNum[0]);
        }
        else
        {
            Txt_RefinedStoneCost.text = string.Format("<color=#f4f4f4ff>{0} </color>/ {1}",
                Singleton<ItemManager>.Instance.GetItemNum(refinedata.costId[0]), refinedata.costNum[0]);
        }
    }

    private void OnEquipRefineSuccess(params object[] _objs)
    {
        // The payload is read as the bar gain (float), the starting refine level (int) and the
        // crit multiplier list (List<byte>), in that order.
        if (_objs!=null&&_objs.Length>=1)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Equip, effectName_1, 1, true, this.winInfo.windowType);
            __value = (float)_objs[0];
            __level = (int)_objs[1];
            // Both coroutines are started by name so that StopAllUIEffectAndCoroutine can stop
            // them by name.
            StartCoroutine("Co_ChangeEquipValue");
            StartCoroutine("Co_ShowRefineCritTip",(List<byte>)_objs[2]);
        }
    }

    private void OnResourceBuyReturn(params object[] _objs)
    {
        // After a purchase, only the stats and cost text are refreshed for the current level; the
        // message arguments are ignored.
        var refinedata = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);
        SetAttribute(equip, refinedata);
    }

    IEnumerator Co_ChangeEquipValue()
    {
        float __time = 0.5f;
        // The bar moves from its current fill to fill + __value over about 0.6 seconds. Lerp
        // clamps its factor, so the gain grows while __time runs from 0.5 to 0 and then holds at
        // its full value for the last 0.1 seconds.
        float baseValue = Pgb_Shards.value;
        int refineLv = __level;
        RefEqurefine baseRefineData = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, refineLv);
        // Example: fill 0.8 and gain 0.5 target 1.3. On reaching 1, baseValue drops to -0.2, the
        // level goes up by one, and the bar ends at 0.3 of the next level.
        while (__time > -0.1f)
        {
            __time -= Time.deltaTime;
            float value = Mathf.Lerp(__value, 0, __time / 0.5f);
            Pgb_Shards.value = baseValue + value;
            Pgb_Shards1.value = baseValue + value;
            // During the roll, the exp text is the fill times the requirement of the level being
            // animated, truncated.
            Txt_Shards.text = string.Format("{0}/{1}", (int)(baseRefineData.refineExp * Pgb_Shards.value), baseRefineData.refineExp);
            if (Pgb_Shards.value >= 1f)
            {
                baseValue -= 1;
                Pgb_Shards.value -= 1;
                Pgb_Shards1.value -= 1;
                refineLv += 1;
                baseRefineData = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, refineLv);
                ShowLevelUpTip();
                Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Equip, effectName_2, 1, true, this.winInfo.windowType);
                // On each wrap, equip is re-read so that ShowLevelUpTip and the final redraw use
                // the updated equipment.
                equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
            }
            yield return null;
        }
        
        // When the roll ends, the bars snap to the equipment's stored exp, and the exp and cost
        // texts pulse from 1.5x back to normal size.
        Txt_Shards.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        iTween.ScaleTo(Txt_Shards.gameObject, Vector3.one, 0.2f);
        RefEqurefine refInfo = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);
        Pgb_Shards.value = (float)equip.RefineExp.Value / (float)refInfo.refineExp;
        Pgb_Shards1.value = (float)equip.RefineExp.Value / (float)refInfo.refineExp;
        if (Singleton<ItemManager>.Instance.GetItemNum(refInfo.costId[0]) < refInfo.costNum[0])
        {
            Txt_RefinedStoneCost.text = string.Format("<color=#e70404ff>{0} </color>/ {1}",
            Singleton<ItemManager>.Instance.GetItemNum(refInfo.costId[0]), refInfo.costNum[0]);
            Txt_RefinedStoneCost.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            iTween.ScaleTo(Txt_RefinedStoneCost.gameObject, Vector3.one, 0.2f);
        }
        else
        {
            Txt_RefinedStoneCost.text = string.Format("<color=#f4f4f4ff>{0} </color>/ {1}",
            Singleton<ItemManager>.Instance.GetItemNum(refInfo.costId[0]), refInfo.costNum[0]);
            Txt_RefinedStoneCost.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            iTween.ScaleTo(Txt_RefinedStoneCost.gameObject, Vector3.one, 0.2f);
        }
        // The divisor is the requirement of the last level reached in the animation, which can
        // differ from refInfo's.
        Txt_Shards.text = string.Format("{0}/{1}", equip.RefineExp.Value, baseRefineData.refineExp);
    }
    /// <summary>
    /// 显示精炼成功提示
    /// </summary>
    /// <param name="_value">经验倍数</param>
    /// <param name="_refineLv">精炼等级</param>
    /// <param name="_isAutoRefine">是否是一键精炼</param>
    private void ShowRefineSuccessTip( int _value, int _refineLv, bool _isAutoRefine = false,int costNum = 0)
    {
        RefEqurefine refInfo = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, _refineLv);
        if (_isAutoRefine)
        {
            // For a one-key refine, the count of refines is the stones spent divided by the
            // per-refine cost: 50 stones at 10 each reads as 5.
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("AutoRefineExpUp"), costNum / refInfo.costNum[0], costNum, _value));
        }
        else if (_value == 1)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("RefineExpUp"), refInfo.getRefineExp));
        }
        else
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("RefineExpUp_Crit"), refInfo.getRefineExp, _value));
        }
    }

    private void ShowLevelUpTip()
    {
        if (equip == null)
        {
            return;
        }
        // Redraws the stats for the equipment's current level and then pulses the value texts.
        var refinedata = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);
        SetAttribute(equip, refinedata);
        ChangeTextScale();
    }

    IEnumerator TipMove(GameObject _go)
    {
        // Waits 0.8 seconds and then ends without touching _go.
        yield return new WaitForSeconds(0.8f);
    }

    void ChangeTextScale()
    {
        for (int i = 0; i < AttributeValueList.Length; i++)
        {
            // Each value text jumps to 1.5x and tweens back to normal size over 0.2 seconds while
            // an effect plays on it.
            AttributeValueList[i].gameObject.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
            iTween.ScaleTo(AttributeValueList[i].gameObject, Vector3.one, 0.2f);
            Singleton<SFXPlay>.Instance.PlayUIEffect(AttributeValueList[i].gameObject, "E_UI_SoulCraftStrength_4", 1, true, this.winInfo.windowType);
        }
    }
    private void StopAllUIEffectAndCoroutine()
    {
        for (int i = 0; i < AttributeValueList.Length; i++)
        {
            // Every child under the value texts is destroyed. Unity defers Destroy to the end of
            // the frame, so childCount stays valid while looping by index.
            for (int j = 0; j < AttributeValueList[i].transform.childCount; j++)
            {
                Destroy(AttributeValueList[i].transform.GetChild(j).gameObject);
            }
        }
        for (int i = 0; i < Go_Equip.transform.childCount; i++)
        {
            // Only children named after the two refine effects are removed, so other children of
            // the equipment icon survive.
            if (Go_Equip.transform.GetChild(i).gameObject.name == effectName_1 || Go_Equip.transform.GetChild(i).gameObject.name == effectName_2)
            {
                Destroy(Go_Equip.transform.GetChild(i).gameObject);
            }
        }
        // Stopping by name only affects coroutines started with a name, which matches how
        // OnEquipRefineSuccess starts them.
        StopCoroutine("Co_ChangeEquipValue");
        StopCoroutine("Co_ShowRefineCritTip");
    }

    private void ReSetRefineSuccessShow()
    {

    }

    IEnumerator Co_ShowRefineCritTip(List<byte> _list)
    {
        // Old tips are hidden first so that a new result never mixes with the last one.
        HideAllRefineCritTip();
        for (int i = 0; i < _list.Count; i++)
        {
            // Only multipliers above 1 count as crits. Each one shown waits 0.3 seconds before the
            // next: [1, 2, 1, 3] shows "2" on Txt_Critical_2, pauses, then shows "3" on
            // Txt_Critical_4.
            if (_list[i]>1)
            {
                Txt_CriticalArray[i].text = GameMessage.GetLang("EquipRefineCritical", (int)_list[i]);
                Txt_CriticalArray[i].gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
            }
        }
    }

    private void HideAllRefineCritTip()
    {
        // Run on every open and at the start of each crit sequence, so that no earlier tip stays
        // visible.
        for (int i = 0; i < Txt_CriticalArray.Length; i++)
        {
            Txt_CriticalArray[i].gameObject.SetActive(false);
        }
    }
    #endregion
}
