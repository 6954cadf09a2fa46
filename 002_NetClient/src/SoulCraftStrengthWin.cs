/*
 * Runs the upgrade window for the equipment held in ItemManager.CurShowEquip: it shows the
 * equipment's experience bar, its base attributes at the current and next level, and up to five
 * slots of chosen materials. Chosen materials live in ItemManager.SelectedPyxUpMaterialList as
 * encoded ints (item id * 10 + 1 for a stone, equipment instance id * 10 + 2 for an equipment),
 * filled by hand or by the auto button's greedy pick. The strengthen button sends them with
 * DoPyxStrengthening, and the PyxUpSuccess message then starts a coroutine that animates the bar
 * and redraws the window. Equip is cached by RefreshUI, and most methods use it without a null
 * check, so they depend on RefreshUI having run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using NetClient;
using UniRx;

/// <summary>
/// 灵魂熔炼升级界面
/// </summary>

public class SoulCraftStrengthWin : UIBaseWindow, IEscapeClickHandler
{
    Text Txt_EquipName;
    Text Txt_Level;
    Slider Pgb_Shards;
    Slider Pgb_ShardsBase;
    Image Img_Equipquality;
    Image Img_EquipIcon;
    Image Img_EquipQualityFrame;
    GameObject Go_Attribute_Before;
    GameObject Go_Attribute_After;
    Text Txt_Tip1;
    Text Txt_Tip2;
    Text Txt_Tip;
    Text Txt_BaseNum;
    Text Txt_AddNum;
    Text Txt_TotalNum;
    Button Btn_Strength;
    Button Btn_Auto;
    ImageEffect IE_Btn_Strength;
    ImageEffect IE_Btn_Auto;
    /// <summary>
    /// Exactly five material slots; the auto pick stops at five entries, and RefreshItem draws no
    /// entries past the fifth.
    /// </summary>
    GameObject[] Go_ItemList = new GameObject[5];
    GameObject Go_ItemList_root;
    Go_PyxMaterialButton[] Btn_ItemList = new Go_PyxMaterialButton[5];

    /// <summary>
    /// Item ids of the experience stones; Btn_Auto_OnClick walks this array from the last entry to
    /// the first.
    /// </summary>
    private int[] pyxExpStoneID = new int[] { 36, 37, 38, 39 };
	/// <summary>
	/// Base attribute values captured by RefreshUI and compared in SetAttribute, so the change
	/// effect plays only on values that differ.
	/// </summary>
	int[] oldAttribute = new int[2];
	HeroEquip Equip;
	/// <summary>
	/// Highest level reachable now, set on open as floor(team level / 2); for example team level 25
	/// gives 12.
	/// </summary>
	int MaxStrengthLv;


    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Txt_EquipName = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Strength/Go_EquipName/Txt_EquipName");
        Txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Strength/Go_EquipName/Txt_Level");
        Pgb_Shards = UGUITool.GetChildControl<Slider>(gameObject, "Go_Win/Go_Strength/Pgb_Shards");
        Pgb_ShardsBase = UGUITool.GetChildControl<Slider>(gameObject, "Go_Win/Go_Strength/Pgb_Shards/Pgb_ShardsBase");
        Img_Equipquality = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Strength/Go_Equip/Img_Equipquality");
        Img_EquipIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Strength/Go_Equip/Img_EquipIcon");
        Img_EquipQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Strength/Go_Equip/Img_EquipQualityFrame");
        Go_Attribute_Before = transform.Find("Go_Win/Go_Strength/Go_AttributeTip/Go_attribute/Go_Attribute_Before").gameObject;
        Go_Attribute_After = transform.Find("Go_Win/Go_Strength/Go_AttributeTip/Go_attribute/Go_Attribute_After").gameObject;
        Txt_Tip1 = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Strength/Go_AttributeTip/Go_attribute/Txt_Tip1");
        Txt_Tip2 = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Strength/Go_AttributeTip/Go_attribute/Txt_Tip2");
        Txt_Tip = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Strength/Go_AttributeTip/Txt_Tip");
        Txt_BaseNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Strength/Go_Progress/Go_Num/Txt_BaseNum");
        Txt_AddNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Strength/Go_Progress/Go_Num/Txt_AddNum");
        Txt_TotalNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Strength/Go_Progress/Go_Num/Txt_TotalNum");
        Btn_Strength = UGUITool.GetChildControl<Button>(gameObject, "Go_Win/Go_Strength/Btn_Strength");
        Btn_Auto = UGUITool.GetChildControl<Button>(gameObject, "Go_Win/Go_Strength/Btn_Auto");
        Go_ItemList_root = transform.Find("Go_Win/Go_Strength/Go_ItemList").gameObject;
        // Slots are named Go_ItemIcon1 to Go_ItemIcon5, so the index is shifted by one; each slot
        // gets a material button bound to this window.
        for (int i = 0; i < Go_ItemList.Length; i++)
        {
            Go_ItemList[i] = transform.Find(string.Format("Go_Win/Go_Strength/Go_ItemList/Go_ItemIcon{0}", i + 1)).gameObject;
            Btn_ItemList[i] = UGUITool.AddMissingComponent<Go_PyxMaterialButton>(Go_ItemList[i]);
            Btn_ItemList[i].Init(this);
        }
        // ImageEffect components supply the BeginGray and EndGray calls used to show the buttons
        // as disabled.
        IE_Btn_Strength = UGUITool.AddMissingComponent<ImageEffect>(Btn_Strength.gameObject);
        IE_Btn_Auto = UGUITool.AddMissingComponent<ImageEffect>(Btn_Auto.gameObject);
    }
    /// <summary>
    /// World position of the equipment icon, exposed for other components.
    /// </summary>
    public Vector3 EquipPostion
    {
        get { return Img_EquipIcon.gameObject.transform.position; }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        //开始监听重连
        LogicSession.Instance.RegSessionBuiltEvent(Reconnected);
        //down监听
        Btn_Strength.onClick.AddListener(Btn_Strength_OnClick);
        Btn_Auto.onClick.AddListener(Btn_Auto_OnClick);
        // When HeroEquipWin is open and this window sits above it in sibling order, taking its
        // index moves this window just before it, so Unity UI draws it beneath HeroEquipWin.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin") &&
            gameObject.transform.GetSiblingIndex() > Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>("HeroEquipWin").transform.GetSiblingIndex())
        {
            gameObject.transform.SetSiblingIndex(Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>("HeroEquipWin").transform.GetSiblingIndex());
        }
        //计算等级上限
        MaxStrengthLv = Mathf.FloorToInt(Singleton<CharacterMgr>.Instance.TeamLevel.Value / 2f);
        isButtonCanClick = true;
        WinMsg.RegisterMsg(WinMsgType.SendPyxUpmaterialId, OnPyxUpMaterialIdChange);
        WinMsg.RegisterMsg(WinMsgType.PyxUpSuccess, OnPyxUpSuccess);
        // Clears effects and the animation coroutine left from an earlier opening, which also sets
        // isButtonCanClick back to true.
        StopAllUIEffect();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        // Undoes each registration made in OnPreOpen so that a closed window gets no reconnect,
        // click or message callbacks.
        base.OnPreClose();
        //停止监听重连
        LogicSession.Instance.UnRegSessionBuiltEvent(Reconnected);
        Btn_Strength.onClick.RemoveAllListeners();
        Btn_Auto.onClick.RemoveAllListeners();
        WinMsg.UnregisterMsg(WinMsgType.SendPyxUpmaterialId, OnPyxUpMaterialIdChange);
        WinMsg.UnregisterMsg(WinMsgType.PyxUpSuccess, OnPyxUpSuccess);
        //关闭按下效果
        GameMessage.ClosePressTips();
        StopAllUIEffect();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Every new value of CurShowEquip redraws the whole window, which also clears the current
        // material choice.
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(x =>
        {
            RefreshUI();
        }));
    }

    public bool OnEscapeClick()
    {
        // Handles the escape key only while fully opened; returning false lets the escape go to
        // something else.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", true);
            WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);
            return true;
        }
        return false;
    }

    /// <summary>
    /// After the session is rebuilt, the equipment data may have changed, so the whole view is
    /// rebuilt.
    /// </summary>
    void Reconnected()
    {
        //刷新界面
        RefreshUI();
    }

    void Btn_Strength_OnClick()
    {
        // Runs before the guard, so it applies even to clicks that are then ignored during the
        // animation.
        UGUITool.IgnoreRaycast(Btn_Strength.gameObject, 0.5f);
        if (!isButtonCanClick)
            return;
        if (MaxStrengthLv <= Equip.EnchantLvl.Value)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("SoulCraftUpgradeLevelMax"), 200);
            return;
        }
        if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PyxUpGradeTip"), 200);
            return;
        }
        // The total to compare is the value for one level past the cap; reaching it means some of
        // the chosen experience would be wasted.
        int totalLvExp = Equip.GetPyxUpNeedExp(MaxStrengthLv + 1);
        int selectExp = 0;
        List<uint> stoneList = new List<uint>();
        List<uint> equipList = new List<uint>();
        for (int i = 0; i < Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count; i++)
        {
            // The last digit tells the kind: 371 % 10 = 1 means stone 37 (371 / 10), and an id
            // ending in 2 is an equipment instance whose worth depends on its quality and level.
            if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] % 10 == 1)
            {
                stoneList.Add((uint)(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] / 10));
                selectExp += RefPyxExp.GetRefData(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] / 10).Exp;
            }
            else if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] % 10 == 2)
            {
                equipList.Add((uint)(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] / 10));
                HeroEquip hEquip = Singleton<ItemManager>.Instance.GetEquipFromBackpack(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] / 10);
                selectExp += RefPyxUp.GetRefData(hEquip.Item.UniformRefdata.Quality, hEquip.EnchantLvl.Value).Exp;
            }
        }
        if (selectExp >= totalLvExp)
        {
            // The first callback is empty, so only the second one sends the request; below the
            // threshold the request is sent without asking.
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("RefineExpOverflowTip"), GameMessage.GetLang("Cancel"),
                GameMessage.GetLang("Confirm"), () => { }, () =>
                {
                    Singleton<ItemManager>.Instance.DoPyxStrengthening(stoneList, equipList);
                });
        }
        else
        {
            Singleton<ItemManager>.Instance.DoPyxStrengthening(stoneList, equipList);
        }
    }

    void Btn_Auto_OnClick()
    {
        UGUITool.IgnoreRaycast(Btn_Auto.gameObject, 0.5f);
        if (!isButtonCanClick)
            return;
        if (MaxStrengthLv <= Equip.EnchantLvl.Value)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("SoulCraftUpgradeLevelMax"), 200);
            return;
        }
        // Both lists are rebuilt from scratch on each click and stay parallel: the same index is
        // the same material in both.
        materialIdList.Clear();
        materialExpList.Clear();
        for (int i = pyxExpStoneID.Length - 1; i >= 0; i--)
        {
            // One entry per owned copy, so a stone held three times appears three times.
            for (int j = 0; j < Singleton<ItemManager>.Instance.GetItemNum(pyxExpStoneID[i]); j++)
            {
                materialIdList.Add(pyxExpStoneID[i] * 10 + 1);
                materialExpList.Add(RefPyxExp.GetRefData(pyxExpStoneID[i]).Exp);
            }
        }
        // Equipment of quality 4 or higher is offered lower quality equipment (quality 5 gives 4);
        // below 4 the same quality is used.
        int lowerQuality = 4;
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.Quality >= 4)
        {
            lowerQuality = Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.Quality - 1;
        }
        else
        {
            lowerQuality = Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.Quality;
        }
        List<HeroEquip> hEquipList = Singleton<ItemManager>.Instance.GetPyx1AndPyx2ListFromBackpack(lowerQuality);
        for (int i = 0; i < hEquipList.Count; i++)
        {
            materialIdList.Add(hEquipList[i].InstanceId * 10 + 2);
            materialExpList.Add(RefPyxUp.GetRefData(hEquipList[i].Item.UniformRefdata.Quality, hEquipList[i].EnchantLvl.Value).Exp);
        }
        // The count is zero only when there are no stones and nothing at the lower quality, and
        // only then is the equipment's own quality tried.
        if (materialIdList.Count == 0)
        {
            hEquipList = Singleton<ItemManager>.Instance.GetPyx1AndPyx2ListFromBackpack(Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.Quality);
            for (int i = 0; i < hEquipList.Count; i++)
            {
                materialIdList.Add(hEquipList[i].InstanceId * 10 + 2);
                materialExpList.Add(RefPyxUp.GetRefData(hEquipList[i].Item.UniformRefdata.Quality, hEquipList[i].EnchantLvl.Value).Exp);
            }
            if (materialIdList.Count == 0)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("PyxUpGradeItemLack"), 200);
                return;
            }
        }
        int tempExp;
        int expLength;
        // Exchange sort, descending by experience; each swap moves the id and its experience
        // together so the lists keep matching.
        for (int i = 0; i < materialIdList.Count - 1; i++)
        {
            for (int j = i + 1; j < materialIdList.Count; j++)
            {
                tempExp = materialExpList[i];
                expLength = materialExpList[j];
                if (expLength > tempExp)
                {
                    int id = materialIdList[i];
                    materialIdList[i] = materialIdList[j];
                    materialIdList[j] = id;
                    materialExpList[i] = expLength;
                    materialExpList[j] = tempExp;
                }
            }
        }
        Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Clear();
        //从下往上，总exp小于需要exp，但是单个大于需要exp直接跳出
        int startExp = 0;
        int endExp = 0;
        // needExp and maxTotalExp are the values for the cap level and the next one; a material is
        // taken while the sum stays below needExp, or if it brings the sum into the range between
        // them.
        int needExp = Equip.GetPyxUpNeedExp(MaxStrengthLv);
        int maxTotalExp = Equip.GetPyxUpNeedExp(MaxStrengthLv + 1);
        // Example with needExp 100, maxTotalExp 150 and sorted exp 200, 80, 30, 10: 200 passes 150
        // and is skipped, 80 is taken (sum 80), 30 makes 110, which is in range, so it is taken
        // and the loop stops.
        for (int i = 0; i < materialIdList.Count; i++)
        {
            endExp = startExp + materialExpList[i];
            if (endExp < needExp)
            {
                startExp += materialExpList[i];
                //添加一个材料
                Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Add(materialIdList[i]);
                //根据最多可以添加5个
                if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count >= 5)
                {
                    break;
                }
            }
            else if (endExp >= needExp && endExp <= maxTotalExp)
            {
                startExp += materialExpList[i];
                //添加一个材料
                Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Add(materialIdList[i]);
                break;
            }
        }
        //兼容后续的最大经验值超过总经验值的所有材料
        if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count == 0)
        {
            Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Add(materialIdList[materialIdList.Count - 1]);
        }
        // Redraws the slots and the preview from the new choice.
        RefreshItem();
    }

    void RefreshUI()
    {
        // Equip is cached here for all other methods; with no equipment shown the rest of the
        // window is left as it was.
        Equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        if (Equip == null)
        {
            return;
        }
        StopAllUIEffect();
        for (int i = 0; i < Equip.refEquipData.BaseAttributeType.Count; i++)
        {
            oldAttribute[i] = (int)Equip.refEquipData.GetPyxBasePropertyValue(i, Equip.EnchantLvl.Value, Equip.PyxBreakLv.Value);
        }
        // A new equipment starts with an empty choice, and RefreshItem then empties all five
        // slots.
        Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Clear();
        RefreshItem();
        Txt_EquipName.text = RefLanguage.GetLanguage(Equip.Item.UniformRefdata.Name).Content;
        Txt_EquipName.color = Constant.QualityColor[Equip.Item.UniformRefdata.Quality];
        RefPyxUp refineData = RefPyxUp.GetRefData(Equip.Item.UniformRefdata.Quality, Equip.EnchantLvl.Value);
        // The float cast keeps the ratio from integer division: 30 exp out of a cost of 120 shows
        // 0.25.
        Pgb_Shards.value = (float)Equip.PyxExp.Value / refineData.CostExp;
        RefIcon.SetSprite(Img_Equipquality, string.Format("equipQualityBG_{0}", Equip.Item.UniformRefdata.Quality));
        RefIcon.SetSprite(Img_EquipIcon, Equip.Item.UniformRefdata.Icon);
        RefIcon.SetSprite(Img_EquipQualityFrame, string.Format("equipQualityFrame_{0}", Equip.Item.UniformRefdata.Quality));
        Txt_BaseNum.text = Equip.PyxExp.Value.ToString();
        Txt_AddNum.gameObject.SetActive(false);
        Txt_TotalNum.text = string.Format("/{0}", refineData.CostExp);
        SetAttribute(Equip, refineData);
    }

       void RefreshItem()
    {
        for (int i = 0; i < Btn_ItemList.Length; i++)
        {
            // Slots past the chosen count are emptied, so removing a material leaves no stale
            // icon.
            if (i < Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count)
            {
                Btn_ItemList[i].DrawItem(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i]);
            }
            else
            {
                Btn_ItemList[i].RemoveItem();
            }
        }
        RefreshExp();
    }

    void SetAttribute(HeroEquip _equip, RefPyxUp _refineData)
    {
        if (_equip == null || _refineData == null)
        {
            return;
        }
        // Everything is hidden first and the detail rows are shown again by SetDetailAttribute.
        Go_Attribute_After.gameObject.SetActive(false);
        Go_Attribute_Before.gameObject.SetActive(false);
        Txt_Tip1.gameObject.SetActive(false);
        Txt_Tip2.gameObject.SetActive(false);
        if (Equip.EnchantLvl.Value != 0)
        {
            Txt_Level.text = string.Format("{0}{1}",GameMessage.GetLang("LvKey"),Equip.EnchantLvl.Value);
            Txt_Level.gameObject.SetActive(true);
            Txt_Level.color = Constant.QualityColor[Equip.Item.UniformRefdata.Quality];
        }
        else
        {
            Txt_Level.gameObject.SetActive(false);
        }
        // At the cap both buttons are grayed and the tip is shown.
        if (Equip.EnchantLvl.Value >= MaxStrengthLv)
        {
            IE_Btn_Auto.BeginGray();
            IE_Btn_Strength.BeginGray();
            Txt_Tip.gameObject.SetActive(true);
            // The number is the team level at which the cap rises above the current level: level
            // 12 gives 26, and floor(26 / 2) = 13.
            Txt_Tip.text = string.Format(GameMessage.GetLang("$Win_SoulCraftStrength_04"), Equip.EnchantLvl.Value * 2 + 2);
        }
        else
        {
            IE_Btn_Auto.EndGray();
            IE_Btn_Strength.EndGray();
            Txt_Tip.gameObject.SetActive(false);
        }
        for (int i = 0; i < Equip.refEquipData.BaseAttributeType.Count; i++)
        {
		    // Compared with the snapshot so that the effect plays only on values that changed, and
		    // the snapshot is updated so the next call does not play it again.
		    if (oldAttribute [i] != (int)Equip.refEquipData.GetPyxBasePropertyValue (i, Equip.EnchantLvl.Value, Equip.PyxBreakLv.Value)) {
				    oldAttribute [i] = (int)Equip.refEquipData.GetPyxBasePropertyValue (i, Equip.EnchantLvl.Value, Equip.PyxBreakLv.Value);
				    Singleton<SFXPlay>.Instance.PlayUIEffect (Go_Attribute_Before.transform.Find (string.Format ("Txt_num_{0}", i + 2)).gameObject, 
				        "E_UI_SoulCraftStrength_4", 1f, true,winInfo.windowType,0);
			    }
        }
        // Both branches show the current and next level; at the cap the material slots are hidden
        // as well.
        if (_equip.EnchantLvl.Value >= MaxStrengthLv)
        {
            SetDetailAttribute(Go_Attribute_Before, _equip.EnchantLvl.Value);
            SetDetailAttribute(Go_Attribute_After, _equip.EnchantLvl.Value + 1);
            Go_ItemList_root.SetActive(false);
        }
        else
        {
            SetDetailAttribute(Go_Attribute_Before, _equip.EnchantLvl.Value);
            SetDetailAttribute(Go_Attribute_After, _equip.EnchantLvl.Value + 1);
            Go_ItemList_root.SetActive(true);
        }
    }
    /// <summary>
    /// Fills the label and the value rows, named from index 2 (Txt_attribute_2, Txt_num_2), with
    /// the base values for the given level; the after panel gets the current level plus one.
    /// </summary>
    void SetDetailAttribute(GameObject _go, int _level)
    {
        if (_go == null)
        {
            return;
        }
        _go.gameObject.SetActive(true);
        for (int i = 0; i < Equip.refEquipData.BaseAttributeType.Count; i++)
        {
            Text tex1 = UGUITool.GetChildControl<Text>(_go, string.Format("Txt_attribute_{0}", i + 2));
            Text tex2 = UGUITool.GetChildControl<Text>(_go, string.Format("Txt_num_{0}", i + 2));
            if (tex1 != null)
            {
                tex1.text = GameMessage.GetLang(Equip.refEquipData.BaseAttributeType[i].ToString());
            }
           tex2.text = string.Format("+{0}",(int)Equip.refEquipData.GetPyxBasePropertyValue(i, _level, Equip.PyxBreakLv.Value));
        }
    }
    #region 洗练
    /// <summary>
    /// Payload of the PyxUpSuccess message: experience added, levels gained, and the bar position
    /// to end at.
    /// </summary>
    private class ExpData
    {
        public int addExp;

        public int addLevel;

        /// <summary>
        /// Its integer part counts how many times the bar fills; only the fractional part is drawn.
        /// </summary>
        public float addParValue;

        public ExpData(int _addExp, int _addLevel, float _addParValue)
        {
            addExp = _addExp;
            addLevel = _addLevel;
            addParValue = _addParValue;
        }
    }
    List<int> materialIdList = new List<int>();
    List<int> materialExpList = new List<int>();
    void OnPyxUpSuccess(params object[] _objs)
    {
        Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Clear();
        // Index 0 of the message is not read, and a shorter message clears the choice without
        // starting any animation.
        if (_objs != null && _objs.Length >= 4)
        {
            ExpData data = new ExpData((int)_objs[1], (int)_objs[2], (float)_objs[3]);
            IE_Btn_Auto.BeginGray();
            IE_Btn_Strength.BeginGray();
            // Started by name so that StopCoroutine("ChangePgb_Shards") in StopAllUIEffect can
            // stop it.
            StartCoroutine("ChangePgb_Shards", data);
        }
    }

	private bool isButtonCanClick = true;
    IEnumerator ChangePgb_Shards(ExpData _data)
    {
        // Clicks stay blocked until one of the ends of this coroutine, ShowLevelUpTip or
        // StopAllUIEffect sets the flag again.
        isButtonCanClick = false;
        for (int i = 0; i < Btn_ItemList.Length; i++)
        {
            Btn_ItemList[i].ShowEffect();
            Btn_ItemList[i].RemoveItem();
        }
        // The slot effects get a second before the result tip and the bar animation.
        yield return new WaitForSeconds(1f);
        if (_data.addLevel == 0)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("PyxUpGradeSuccess"), _data.addExp), 200);
        }
        else
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("PyxUpGradeLvUp"), _data.addExp, _data.addLevel), 200);
        }
        float seconds = 0.5f;
        float exp = _data.addParValue;
        float oldValue = Pgb_Shards.value;
        float newValue = 0;
        // t = seconds / 0.5 goes from 1 to 0, so the value moves from oldValue to exp; Mathf.Lerp
        // clamps t, so the last step ends on exp. Going from 0.6 to 1.3, the bar fills up to just
        // below 1, then starts again from 0 and stops at 0.3.
        while (seconds > 0f)
        {
            seconds -= Time.deltaTime;
            newValue = Mathf.Lerp(exp, oldValue, seconds / 0.5f);
            Pgb_Shards.value = newValue - Mathf.FloorToInt(newValue);
            yield return null;
        }
        // The fractional end position is then replaced by the ratio from the equipment's current
        // exp and cost.
        Pgb_Shards.value = (float)Equip.PyxExp.Value / RefPyxUp.GetRefData(Equip.Item.UniformRefdata.Quality, Equip.EnchantLvl.Value).CostExp;
        // On a level-up, ShowLevelUpTip redraws the attributes and frees the buttons before the
        // effect plays on the icon; otherwise the same redraw is done here.
        if (_data.addLevel != 0)
        {
            ShowLevelUpTip();
            IE_Btn_Auto.EndGray();
            IE_Btn_Strength.EndGray();
            Singleton<SFXPlay>.Instance.PlayUIEffect(Img_EquipIcon.gameObject, "E_UI_SoulCraftStrength_3", 1f, true, winInfo.windowType, 0);
        }
        else
        {
            RefPyxUp refineData = RefPyxUp.GetRefData(Equip.Item.UniformRefdata.Quality, Equip.EnchantLvl.Value);
            SetAttribute(Equip, refineData);
            RefreshExp();
            isButtonCanClick = true;
        }
    }

    void OnPyxUpMaterialIdChange(params object[] _objs)
    {
        RefreshItem();
    }

    /// <summary>
    /// Sums the chosen materials' experience the same way the strengthen button does, to preview
    /// it.
    /// </summary>
    public void RefreshExp()
    {
        RefPyxUp refineData = RefPyxUp.GetRefData(Equip.Item.UniformRefdata.Quality, Equip.EnchantLvl.Value);
        int selectExp = 0;
        if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count > 0)
        {
            for (int i = 0; i < Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count; i++)
            {
                if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] % 10 == 1)
                {
                    selectExp += RefPyxExp.GetRefData(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] / 10).Exp;
                }
                else if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] % 10 == 2)
                {
                    HeroEquip hEquip = Singleton<ItemManager>.Instance.GetEquipFromBackpack(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] / 10);
                    selectExp += RefPyxUp.GetRefData(hEquip.Item.UniformRefdata.Quality, hEquip.EnchantLvl.Value).Exp;
                }
            }
            Txt_BaseNum.text = Equip.PyxExp.Value.ToString();
            Txt_AddNum.gameObject.SetActive(true);
            Txt_AddNum.text = string.Format("+{0}", selectExp);
            Txt_TotalNum.text = string.Format("/{0}", refineData.CostExp);
            // The sum can be above the cost: 30 + 100 out of 120 gives about 1.08, which the
            // slider clamps to its range.
            Pgb_ShardsBase.value = (float)(Equip.PyxExp.Value + selectExp) / refineData.CostExp;
        }
        else
        {
            // With nothing chosen, the added text is hidden and selectExp is zero, so the preview
            // bar matches the current experience.
            Txt_BaseNum.text = Equip.PyxExp.Value.ToString();
            Txt_AddNum.gameObject.SetActive(false);
            Txt_TotalNum.text = string.Format("/{0}", refineData.CostExp);
            Pgb_ShardsBase.value = (float)(Equip.PyxExp.Value + selectExp) / refineData.CostExp;
        }
    }

    /// <summary>
    /// Redraws the attributes and the preview for the new level, and lets the buttons be used
    /// again.
    /// </summary>
    void ShowLevelUpTip()
    {
        if (Equip == null)
        {
            return;
        }
        RefPyxUp refineData = RefPyxUp.GetRefData(Equip.Item.UniformRefdata.Quality, Equip.EnchantLvl.Value);
        IE_Btn_Auto.EndGray();
        IE_Btn_Strength.EndGray();
        SetAttribute(Equip, refineData);
        RefreshExp();
        isButtonCanClick = true;
    }

    /// <summary>
    /// Waits 0.2 s, then over 0.4 s shrinks the object to nothing and moves it to the before panel,
    /// with the tween's completion sent to AnimationEnd on this window.
    /// </summary>
    IEnumerator TipMove(GameObject _go)
    {
        yield return new WaitForSeconds(0.2f);
        iTween.ScaleTo(_go, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "EaseType", iTween.EaseType.linear));
        iTween.MoveTo(_go, iTween.Hash("position", Go_Attribute_Before.transform.position, "EaseType", iTween.EaseType.linear, "time", 0.4f,
            "oncomplete", "AnimationEnd", "oncompletetarget", gameObject,
            "oncompleteparams", _go));
        yield return new WaitForSeconds(0.4f);
        // Stops the tweens and hides the object, then redraws and frees the buttons like
        // ShowLevelUpTip.
        iTween.Stop(_go);
        _go.SetActive(false);
        RefPyxUp refineData = RefPyxUp.GetRefData(Equip.Item.UniformRefdata.Quality, Equip.EnchantLvl.Value);
        IE_Btn_Auto.EndGray();
        IE_Btn_Strength.EndGray();
        SetAttribute(Equip, refineData);
        RefreshExp();
        isButtonCanClick = true;
    }

    /// <summary>
    /// Stops effects on the icon, on the two value rows Txt_num_2 and Txt_num_3, and on each of the
    /// five slots.
    /// </summary>
    void StopAllUIEffect()
    {
        Singleton<SFXPlay>.Instance.Stop(Img_EquipIcon.gameObject);
        for (int i = 0; i < 2; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(Go_Attribute_Before.transform.Find(string.Format("Txt_num_{0}", i + 2)).gameObject);
        }
        for (int i = 0; i < Go_ItemList.Length; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(Go_ItemList[i]);
        }
        // Stopping the exp animation here means a close or refresh during it skips the part that
        // sets isButtonCanClick back to true, so it is reset here as well.
        StopCoroutine("ChangePgb_Shards");
        isButtonCanClick = true;
    }
    #endregion 洗练
}
