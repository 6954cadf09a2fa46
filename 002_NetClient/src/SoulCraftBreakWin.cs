/*
 * A Unity window that shows and performs the "pyx break" upgrade of the equipment currently held
 * in ItemManager.CurShowEquip. Each change of that value runs Refresh, which caches it in the
 * equip field that most other methods read. Refresh then draws the name, the level badge, the
 * attribute percentages before and after the next level, and the stone and duplicate costs.
 * Clicking the break button checks the level cap, team level, stone count and duplicate count,
 * then passes chosen duplicate instance IDs to ItemManager.DoPyxBreak. A PyxBreakSuccess message
 * starts the ShowLevelUp effect sequence, which ends by redrawing through ShowLevelUpTip;
 * listeners and message handlers are added in OnPreOpen and removed in OnPreClose.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Implements IEscapeClickHandler so the escape key closes this window while it is open.
/// </summary>
public class SoulCraftBreakWin : UIBaseWindow,IEscapeClickHandler
{
    Text Txt_EquipName;
    Text Txt_Level;
    Image Img_Equipquality;
    Image Img_EquipIcon;
    Image Img_EquipQualityFrame;
    GameObject Go_attribute;
    GameObject Go_Attribute_Before;
    GameObject Go_Attribute_After;
    GameObject Txt_Tip1;
    GameObject Txt_Tip2;
    GameObject Go_ItemList;
    Text Txt_Tip;
    GameObject Go_Arrow;
    GameObject Go_Item2;
    Image Img_ItemBg1;
    Image Img_ItemIcon1;
    Image Img_ItemFrame1;
    Text Text_Num1;
    Text Text_TotalNum1;
    Image Img_ItemBg2;
    Image Img_ItemIcon2;
    Image Img_ItemFrame2;
    Text Text_Num2;
    Text Text_TotalNum2;
    Button Btn_Break;
    Text Txt_Consumables;
    ImageEffect IE_Btn_Break;

    /// <summary>
    /// Set only by Refresh from ItemManager.CurShowEquip; the drawing, click and animation methods
    /// read it without a null check of their own.
    /// </summary>
    HeroEquip equip;
    /// <summary>
    /// Highest break level; Btn_Break_OnClick, Refresh and SetAttribute's gray check compare
    /// against it, while SetAttribute's max-level layout branch uses a literal 7.
    /// </summary>
    int MaxPyxBreakLeve = 7;
    /// <summary>
    /// Item ID drawn in the first cost slot, used for its press tip, and handed to
    /// ItemAcquiringWayWin when stones are short.
    /// </summary>
    int PyxBreakStoneID = 40;
    /// <summary>
    /// Cleared when the level-up animation starts and set again on open and after the redraw in
    /// ShowLevelUpTip or TipMove.
    /// </summary>
    bool isButtoCanClick = true;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // All controls are resolved by fixed hierarchy paths, so a renamed prefab node makes
        // Transform.Find return null and the following .gameObject access throw.
        Txt_EquipName = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Go_EquipName/Txt_EquipName");
        Txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Go_EquipName/Txt_Level");
        Img_Equipquality = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_Equip/Img_Equipquality");
        Img_EquipIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_Equip/Img_EquipIcon");
        Img_EquipQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_Equip/Img_EquipQualityFrame");

        Go_Attribute_Before = transform.Find("Go_Win/Go_Break/Go_Attribute/Go_Attribute_Before").gameObject;
        Go_Attribute_After = transform.Find("Go_Win/Go_Break/Go_Attribute/Go_Attribute_After").gameObject;
        Go_Arrow = transform.Find("Go_Win/Go_Break/Go_Attribute/Go_Arrow").gameObject;
        Txt_Tip1 = transform.Find("Go_Win/Go_Break/Go_Attribute/Txt_Tip1").gameObject;
        Txt_Tip2 = transform.Find("Go_Win/Go_Break/Go_Attribute/Txt_Tip2").gameObject;

        Go_ItemList = transform.Find("Go_Win/Go_Break/Go_ItemList").gameObject;
        Txt_Tip = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Txt_Tip");
        Img_ItemBg1 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon1/Btn_ItemIcon1");
        Img_ItemIcon1 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon1/Btn_ItemIcon1/Img_ItemIcon");
        Img_ItemFrame1 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon1/Btn_ItemIcon1/Img_ItemFrame");
        Text_Num1 = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon1/Btn_ItemIcon1/Go_NumLayout/Text_Num");
        Text_TotalNum1 = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon1/Btn_ItemIcon1/Go_NumLayout/Text_TotalNum");

        // The second cost slot reuses the child name Btn_ItemIcon1 under Go_ItemIcon2, so only the
        // parent node tells the two slots apart.
        Img_ItemBg2 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon2/Btn_ItemIcon1");
        Img_ItemIcon2 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon2/Btn_ItemIcon1/Img_ItemIcon");
        Img_ItemFrame2 = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon2/Btn_ItemIcon1/Img_ItemFrame");
        Text_Num2 = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon2/Btn_ItemIcon1/Go_NumLayout/Text_Num");
        Text_TotalNum2 = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon2/Btn_ItemIcon1/Go_NumLayout/Text_TotalNum");
        Go_Item2 = transform.Find("Go_Win/Go_Break/Go_ItemList/Go_ItemIcon2").gameObject;
        
        Btn_Break = UGUITool.GetChildControl<Button>(gameObject, "Go_Win/Go_Break/Btn_Break");

        Txt_Consumables = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Break/Txt_Consumables");

        // Press-and-hold on each slot background opens an item tip, the stone for slot 1 and the
        // shown equipment for slot 2; releasing calls GameMessage.ClosePressTips.
        UGUITool.AddMissingComponent<ImageAction>(Img_ItemBg1.gameObject).SetPressEvent(0, ShowBreakStoneTip, GameMessage.ClosePressTips);
        UGUITool.AddMissingComponent<ImageAction>(Img_ItemBg2.gameObject).SetPressEvent(0, ShowEquipTip, GameMessage.ClosePressTips);

        // ImageEffect supplies BeginGray/EndGray, the only way this window marks the break button
        // as unavailable.
        IE_Btn_Break = UGUITool.AddMissingComponent<ImageEffect>(Btn_Break.gameObject);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin"))
        {
            // UGUI draws later siblings on top; moving this window to HeroEquipWin's index pushes
            // HeroEquipWin up one slot, so this window ends up drawn beneath it.
            if (gameObject.transform.GetSiblingIndex() > Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>("HeroEquipWin").transform.GetSiblingIndex())
            {
                gameObject.transform.SetSiblingIndex(Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>("HeroEquipWin").transform.GetSiblingIndex());
            }
        }
        
        isButtoCanClick = true;

        // Clears effects and a running ShowLevelUp left over from a previous opening.
        StopAllUIEffect();

        // Added on every open and removed with RemoveAllListeners in OnPreClose, so reopening does
        // not stack handlers.
        Btn_Break.onClick.AddListener(Btn_Break_OnClick);

        WinMsg.RegisterMsg(WinMsgType.PyxBreakSuccess, OnPyxBreak);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_Break.onClick.RemoveAllListeners();

        WinMsg.UnregisterMsg(WinMsgType.PyxBreakSuccess, OnPyxBreak);

        GameMessage.ClosePressTips();

        StopAllUIEffect();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Every change to the shown equipment redraws the whole window, or closes it when the
        // quality is below 4.
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(x =>
        {
            Refresh();
        }));
    }

    public bool OnEscapeClick()
    {
        // Returns true only when the window was actually open and got closed; false reports the
        // escape as not handled here.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin");
            WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);
            return true;
        }
        else
        {
            return false;
        }
    }

    private void Btn_Break_OnClick()
    {
        // Blocks clicks on the button for half a second so a quick double tap sends one request.
        UGUITool.IgnoreRaycast(Btn_Break.gameObject, 0.5f);

		// Checks run in a fixed order: level cap, team level, then stones, then duplicates, and
		// each failure returns before DoPyxBreak.
		if (equip.PyxBreakLv.Value >= MaxPyxBreakLeve)
		{
			
			GameMessage.TipsMessage(GameMessage.GetLang("PyxBreakLevelMax"), 200, 1);
			return;
		}
		// Looked up by quality and current break level, so it holds the requirements for reaching
		// the next level.
		RefPyxBreak refbreak = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, equip.PyxBreakLv.Value);
		if (refbreak.teamLvNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
		{
			GameMessage.TipsMessage(string.Format(GameMessage.GetLang("PyxBreakLevelRequire"), refbreak.teamLvNeed), 200, 1);
			return;
		}
        
        // Collects up to samePyxCost instance IDs of backpack copies with the same ItemID, break
        // level 0 and enchant level 1; with samePyxCost 2 and three matches, the first two in
        // dictionary order are taken.
        List<uint> same = new List<uint>();

        if(refbreak.samePyxCost > 0)
        {
            foreach(var entry in Singleton<ItemManager>.Instance.EquipBackpackDict)
            {
                if(entry.Value.Item.UniformRefdata.ItemID == equip.Item.UniformRefdata.ItemID 
                    && entry.Value.PyxBreakLv.Value == 0
                    && entry.Value.EnchantLvl.Value == 1)
                {
                    same.Add((uint)entry.Value.InstanceId);
                    if(same.Count >= refbreak.samePyxCost)
                    {
                        break;
                    }
                }
            }
        }

        // Stones are checked before duplicates, so when both are short only the stone acquisition
        // window opens.
        if (refbreak.costNum > Singleton<ItemManager>.Instance.GetItemNum(refbreak.costId))
        {
            ItemAcquiringWayWin.ItemId = PyxBreakStoneID;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
            return;
        }
        if (refbreak.samePyxCost > same.Count)
        {
            ItemAcquiringWayWin.ItemId = equip.Item.UniformRefdata.ItemID;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
            return;
        }

        // With samePyxCost 0 the list is empty and only stones are spent.
        Singleton<ItemManager>.Instance.DoPyxBreak(same);
       
    }

    void Refresh()
    {
        equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        // A null equipment leaves the previous drawing untouched.
        if(equip == null)
        {
            return;
        }
        // Qualities below 4 have no break screen here, so the window closes itself instead of
        // drawing.
        if(equip.Item.UniformRefdata.Quality < 4)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin");
            return;
        }
        StopAllUIEffect();

        Txt_EquipName.text = RefLanguage.GetLanguage(equip.Item.UniformRefdata.Name).Content;

        // Quality is used directly as an index into Constant.QualityColor.
        Txt_EquipName.color = Constant.QualityColor[equip.Item.UniformRefdata.Quality];

        if (equip.PyxBreakLv.Value != 0)
        {
            Txt_Level.text = string.Format("+{0}",equip.PyxBreakLv.Value);
            Txt_Level.gameObject.SetActive(true);
            Txt_Level.color = Constant.QualityColor[equip.Item.UniformRefdata.Quality];
        }
        else
        {
            Txt_Level.gameObject.SetActive(false);
        }

        RefPyxBreak refbreak = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, equip.PyxBreakLv.Value);

        // The button is grayed when the cap is reached, CheckPyxCanBreak fails, or the team level
        // is below the requirement; SetAttribute repeats the same test.
        if (equip.PyxBreakLv.Value >= MaxPyxBreakLeve || !equip.CheckPyxCanBreak() || refbreak.teamLvNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            IE_Btn_Break.BeginGray();
        }
        else
        {
            IE_Btn_Break.EndGray();
        }

        RefIcon.SetSprite(Img_Equipquality, string.Format("equipQualityBG_{0}", equip.Item.UniformRefdata.Quality));
        RefIcon.SetSprite(Img_EquipIcon, equip.Item.UniformRefdata.Icon);
        RefIcon.SetSprite(Img_EquipQualityFrame, string.Format("equipQualityFrame_{0}", equip.Item.UniformRefdata.Quality));

        SetAttribute(equip);
        // SetAttribute, SetBreakStone and SetEquip all read the equip field just assigned above.
        SetBreakStone();
        SetEquip();
    }


    /// <summary>
    /// Shows owned stones against the required count; owning 3 with 5 required shows "3" in red
    /// next to "5", and owning 5 or more turns the owned number white.
    /// </summary>
    void SetBreakStone()
    {
        RefUniformItem refitem = RefUniformItem.GetRefdata(PyxBreakStoneID);
        RefIcon.SetSprite(Img_ItemBg1, string.Format("equipQualityBG_{0}", refitem.Quality));
        RefIcon.SetSprite(Img_ItemIcon1, refitem.Icon);
        RefIcon.SetSprite(Img_ItemFrame1, string.Format("equipQualityFrame_{0}", refitem.Quality));
        

        RefPyxBreak refbreak = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, equip.PyxBreakLv.Value);

        Text_Num1.text = Singleton<ItemManager>.Instance.GetItemNum(PyxBreakStoneID).ToString();
        Text_TotalNum1.text = refbreak.costNum.ToString();

        if (Singleton<ItemManager>.Instance.GetItemNum(PyxBreakStoneID) >= refbreak.costNum)
        {
            Text_Num1.color = Constant.CatColorWhite;
        }
        else
        {
            Text_Num1.color = Constant.CatColorRed;
        }
    }

    void SetEquip()
    {
        RefPyxBreak refbreak = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, equip.PyxBreakLv.Value);

        // When no duplicates are needed the whole second slot is hidden.
        if(refbreak.samePyxCost == 0)
        {
            Go_Item2.SetActive(false);
            return;
        }

        Go_Item2.SetActive(true);

        RefIcon.SetSprite(Img_ItemBg2, string.Format("equipQualityBG_{0}", equip.Item.UniformRefdata.Quality));
        RefIcon.SetSprite(Img_ItemIcon2, equip.Item.UniformRefdata.Icon);
        RefIcon.SetSprite(Img_ItemFrame2, string.Format("equipQualityFrame_{0}", equip.Item.UniformRefdata.Quality));

        int ownedCount = 0;

        // Counts every matching copy with the same filter as Btn_Break_OnClick but without
        // stopping at the required count; 4 matches with 2 needed shows "4" white next to "2".
        foreach (var entry in Singleton<ItemManager>.Instance.EquipBackpackDict)
        {
            if (entry.Value.Item.UniformRefdata.ItemID == equip.Item.UniformRefdata.ItemID
                && entry.Value.PyxBreakLv.Value == 0
                && entry.Value.EnchantLvl.Value == 1)
            {
                ownedCount++;
            }
        }
        
        Text_Num2.text = ownedCount.ToString();
        Text_TotalNum2.text = refbreak.samePyxCost.ToString();

        if (ownedCount >= refbreak.samePyxCost)
        {
            Text_Num2.color = Constant.CatColorWhite;
        }
        else
        {
            Text_Num2.color = Constant.CatColorRed;
        }
    }

    /// <summary>
    /// Only the null check uses the parameter; the body reads the equip field, so callers pass that
    /// field.
    /// </summary>
    void SetAttribute(HeroEquip _equip)
    {
        if (_equip == null)
        {
            return;
        }

        // Both panels and tips are hidden first, so each branch below turns on only what its
        // layout needs; at max level the After panel stays hidden.
        Go_Attribute_After.gameObject.SetActive(false);
        Go_Attribute_Before.gameObject.SetActive(false);

        Txt_Tip1.SetActive(false);
        Txt_Tip2.SetActive(false);
        Go_Arrow.SetActive(true);

        RefPyxBreak refbreak = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, equip.PyxBreakLv.Value);

        if (equip.PyxBreakLv.Value >= MaxPyxBreakLeve || !equip.CheckPyxCanBreak() || refbreak.teamLvNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            IE_Btn_Break.BeginGray();
        }
        else
        {
            IE_Btn_Break.EndGray();
        }
        
        // The team-level branch is tested first, so a locked equipment shows the before/after
        // preview and the requirement tip even at level 0, with the cost list hidden.
        if(refbreak.teamLvNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            SetDetailAttribute(Go_Attribute_Before, equip.PyxBreakLv.Value);

            SetDetailAttribute(Go_Attribute_After, equip.PyxBreakLv.Value + 1);

            Txt_Tip.text = string.Format(GameMessage.GetLang("$Win_SoulCraftBreak_04"), refbreak.teamLvNeed);
            Txt_Tip.gameObject.SetActive(true);

            Go_ItemList.SetActive(false);
        }
        //初始
        else if (equip.PyxBreakLv.Value == 0)
        {
            SetDetailAttribute(Go_Attribute_Before, equip.PyxBreakLv.Value);

            SetDetailAttribute(Go_Attribute_After, equip.PyxBreakLv.Value + 1);

            Go_ItemList.SetActive(true);
            Txt_Tip.gameObject.SetActive(false);
            Txt_Consumables.gameObject.SetActive(true);
        }
        //满级
        else if (equip.PyxBreakLv.Value >= 7)
        {
            SetDetailAttribute(Go_Attribute_Before, equip.PyxBreakLv.Value);

            Go_Arrow.SetActive(false);
            Txt_Tip2.SetActive(false);
            Go_ItemList.SetActive(false);
            Txt_Tip.text = "Max Level";
            Txt_Tip.gameObject.SetActive(true);
            Txt_Consumables.gameObject.SetActive(false);
        }
        else
        {
            SetDetailAttribute(Go_Attribute_Before, equip.PyxBreakLv.Value);

            SetDetailAttribute(Go_Attribute_After, equip.PyxBreakLv.Value + 1);

            Go_ItemList.SetActive(true);
            Txt_Tip.gameObject.SetActive(false);
            Txt_Consumables.gameObject.SetActive(true);
        }

        if (equip.PyxBreakLv.Value != 0)
        {
            Txt_Level.text = string.Format("+{0}", equip.PyxBreakLv.Value);
            Txt_Level.color = Constant.QualityColor[equip.Item.UniformRefdata.Quality];
            Txt_Level.gameObject.SetActive(true);
        }
        else
        {
            Txt_Level.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Activates the panel before the lookup, so when no data exists for the given level the panel
    /// stays visible with its previous texts.
    /// </summary>
    void SetDetailAttribute(GameObject _go,int _breakLv)
    {
        if(_go == null)
        {
            return;
        }
        _go.gameObject.SetActive(true);
        RefPyxBreak refpyx = RefPyxBreak.GetRefData(equip.Item.UniformRefdata.Quality, _breakLv);

        if (refpyx == null)
        {
            return;
        }

        // Rows are named from 2 upward, so attribute index 0 fills Txt_attribute_2 and Txt_num_2.
        for (int i = 0; i < equip.refEquipData.SpecialAttributeType.Count; i++)
        {
            Text txtname = UGUITool.GetChildControl<Text>(_go, string.Format("Txt_attribute_{0}",i+2));
            Text txtnum = UGUITool.GetChildControl<Text>(_go, string.Format("Txt_num_{0}", i + 2));

            if (txtname != null)
            {
                txtname.text = string.Format(GameMessage.GetLang("PyxBreakBasic"), 
                    GameMessage.GetLang(equip.refEquipData.BaseAttributeType[i].ToString()));
            }
            
            // Every row shows the same value: coefficient times 0.01, rounded; a coefficient of
            // 1500 displays "+15%".
            txtnum.text = string.Format("+{0}%", Mathf.RoundToInt(0.01f * refpyx.coefficient));

        }
    }

    void ShowBreakStoneTip()
    {
        GameMessage.OpenPressTips(PyxBreakStoneID);
    }

    void ShowEquipTip()
    {
        if (equip == null)
        {
            return;
        }
        GameMessage.OpenPressTips(equip.Item.UniformRefdata.ItemID);
    }
    /// <summary>
    /// Starts the animation only when the message carries at least one argument; the string form of
    /// StartCoroutine lets StopAllUIEffect stop it by name.
    /// </summary>
    void OnPyxBreak(params object[] _objs)
    {
        if (_objs != null && _objs.Length > 0)
        {
            StartCoroutine("ShowLevelUp");
        }
        
    }

    /// <summary>
    /// Plays the absorb effects on the stone slot and, when visible, the duplicate slot, waits 0.5
    /// seconds, then flies them into the equipment icon over another 0.5 seconds.
    /// </summary>
    IEnumerator ShowLevelUp()
    {
       
        IE_Btn_Break.BeginGray();

        isButtoCanClick = false;

        Singleton<SFXPlay>.Instance.PlayUIEffect(Img_ItemIcon1.gameObject, "E_UI_SoulCraftBreak_1", 1, true, winInfo.windowType);

        EffectCtrl effect = Singleton<SFXPlay>.Instance.PlayUIEffect(Img_ItemIcon1.gameObject, "E_UI_SoulCraftBreak_2", 1, true, winInfo.windowType);

        EffectCtrl effect2 = null;
        if (Go_Item2.activeInHierarchy)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Item2, "E_UI_SoulCraftBreak_1", 1, true, winInfo.windowType);
            effect2 = Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Item2, "E_UI_SoulCraftBreak_2", 1, true, winInfo.windowType);
        }
        
        yield return new WaitForSeconds(0.5f) ;
        float during = 0.5f;
        while (during > 0)
        {
            during -= Time.deltaTime;
            // during/0.5 falls from 1 to 0, moving the effect from the material slot toward the
            // equipment icon; with 0.25 seconds left it sits halfway, and Vector3.Lerp clamps the
            // final negative ratio to land exactly on the icon.
            effect.transform.position = Vector3.Lerp(Img_EquipIcon.transform.position, Img_ItemIcon1.transform.position, during / 0.5f);
            if(effect2 != null)
            {
                effect2.transform.position = Vector3.Lerp(Img_EquipIcon.transform.position, Go_Item2.transform.position, during / 0.5f);
            }
            yield return null;
        }

        Singleton<SFXPlay>.Instance.PlayUIEffect(Img_EquipIcon.gameObject, "E_UI_SoulCraftBreak_3", 1, true, winInfo.windowType);

        ShowLevelUpTip();

    }
   
    /// <summary>
    /// After 0.2 seconds shrinks the given object to zero while moving it to the Before panel over
    /// 0.4 seconds, then hides it and performs the same redraw as ShowLevelUpTip.
    /// </summary>
    IEnumerator TipMove(GameObject _go)
    {
        yield return new WaitForSeconds(0.2f);
        iTween.ScaleTo(_go, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "EaseType", iTween.EaseType.linear));
        // iTween sends the AnimationEnd message to this window's GameObject on completion, with
        // the tweened object as its parameter.
        iTween.MoveTo(_go, iTween.Hash("position", Go_Attribute_Before.transform.position, "EaseType", iTween.EaseType.linear,
            "time", 0.4f, "oncomplete", "AnimationEnd", "oncompletetarget", gameObject, "oncompleteparams", _go));

        yield return new WaitForSeconds(0.4f);
        iTween.Stop(_go);
        _go.SetActive(false);

        IE_Btn_Break.EndGray();

        isButtoCanClick = true;

        ChangeTextScale();

        SetAttribute(equip);
        SetBreakStone();
        SetEquip();

        for (int i = 0; i < equip.refEquipData.SpecialAttributeType.Count; i++)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Attribute_Before.transform.Find(string.Format("Txt_num_{0}", i + 2)).gameObject,
                "E_UI_SoulCraftBreak_4", 1, true, winInfo.windowType);
        }

    }

    void ShowLevelUpTip()
    {
        if(equip == null)
        {
            return;
        }

        // EndGray runs before SetAttribute so the latter's check decides the final button state
        // and can gray it again, for example at the cap.
        IE_Btn_Break.EndGray();

        isButtoCanClick = true;

        ChangeTextScale();

        SetAttribute(equip);
        SetBreakStone();
        SetEquip();

        for (int i = 0; i < equip.refEquipData.SpecialAttributeType.Count; i++)
        {
            // A highlight is played on each number label of the Before panel, which now shows the
            // new level.
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Attribute_Before.transform.Find(string.Format("Txt_num_{0}", i + 2)).gameObject,
                "E_UI_SoulCraftBreak_4", 1, true, winInfo.windowType);
        }
    }

    void ChangeTextScale()
    {
        // Tweens the level badge back to normal scale over 0.2 seconds.
        iTween.ScaleTo(Txt_Level.gameObject, Vector3.one, 0.2f);
    }

    void StopAllUIEffect()
    {
        // Stops effects on Txt_num_2 and Txt_num_3 only; these children must exist under the
        // Before panel or Find returns null here.
        for (int i = 0; i < 2; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(Go_Attribute_Before.transform.Find(string.Format("Txt_num_{0}", i + 2)).gameObject);
        }
        Singleton<SFXPlay>.Instance.Stop(Img_ItemIcon1.gameObject);
        Singleton<SFXPlay>.Instance.Stop(Go_Item2);
        Singleton<SFXPlay>.Instance.Stop(Img_EquipIcon.gameObject);
        StopCoroutine("ShowLevelUp");
    }
}
