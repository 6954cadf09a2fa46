/*
 * Shows the upgrade panel for one selected UGC item, which may be a monster card, a trap or a
 * global skill, and sends the upgrade request when its button is pressed. OnInitGUI looks up fixed
 * UI slots once. AddSubscribe then listens to the window biz's CurItemCard stream, and each
 * emitted item goes through SelectRefresh into InitInfo, which fills the header texts, resistance
 * row, cost slots, upgrade button and six attribute rows from the item's reference data. InitInfo
 * also stores the item in CurItem and records in LightEffectList which attribute rows show an
 * increase. When the UgcCardUpgrade window message arrives, UpfateInfo starts the DelayEffect
 * coroutine, which plays effects on those rows and then calls InitInfo again; OnPreClose removes
 * the button listener and message registration that OnAfterOpen adds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UniRx;
using System.Collections.Generic;

/// <summary>
/// Window class whose slot fields are all resolved in OnInitGUI; InitInfo indexes the slot lists
/// with fixed numbers, so OnInitGUI must have run before any item is shown.
/// </summary>
public class UGCUpgradeWin: UIBaseWindow
{
    #region 标记信息
    //-----------------Header
    private Text Txt_GradeNum;

    //cardBase
    private GameObject Go_CardItem;
    private Image Img_Icon;
    private Go_UGCBuildingCardItem UGCCardItem;

    //-----mid 
    //card
    private GameObject Go_ItemInfo;
    private Text Txt_Level;
    private Text Txt_Name;
    private Text Txt_TypeName;
    private Text Txt_Interduce;


    //------基础属性
    private const int MaxResistance = 4;
    private GameObject Go_Resistance;
    /// <summary>
    /// Resistance slots Go_Icon0 to Go_Icon3, filled by InitInfo in the order poison, burn, bleed,
    /// plague; InitInfo writes indices 0 to 3 directly, so MaxResistance must stay at least 4.
    /// </summary>
    private List<ResistanceInfo> ResistanceInfoList = new List<ResistanceInfo>();

    private GameObject Go_IconList;

    //-------消耗
    private const int MaxCosnt = 2;
    /// <summary>
    /// Cost slots Go_Coin0 and Go_Coin1; the card and global skill branches use only slot 0, while
    /// the trap branch fills one slot per trap cost id and hides the rest.
    /// </summary>
    private List<CostInfo> CostInfoList = new List<CostInfo>();

    private GameObject Go_Building;
    private Text Txt_BuildingLevel;

    //构建按钮
    private Button Btn_Upgrade;
    private Text Txt_MaxTip;
    //------基础属性
    private const int MaxAttribute = 6;
    /// <summary>
    /// Six attribute rows; every InitInfo branch touches indices 0 to 5 by number, so MaxAttribute
    /// must not drop below 6.
    /// </summary>
    private List<AttributeInfo> AttributeInfoList = new List<AttributeInfo>();
    #endregion

    /// <summary>
    /// Only one of Biz and TrapBiz is assigned, depending on the type of windowBiz seen in
    /// AddSubscribe.
    /// </summary>
    UGCBuildingCardBiz Biz;
    UGCBuildingTrapBiz TrapBiz;

    //当前选择
    UGCItem CurItem;

    /// <summary>
    /// Every child is found by a fixed hierarchy path; if a path is missing, transform.Find returns
    /// null and the following .gameObject access throws, so the prefab layout and these strings
    /// must change together.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Go_ItemInfo = transform.Find("Go_UGCUpgrade/Go_LayoutList/Go_ItemInfo").gameObject;
        UGCCardItem = Go_ItemInfo.transform.Find("Go_UGCBuildingItem").gameObject.GetComponent<Go_UGCBuildingCardItem>();

        Txt_GradeNum = Go_ItemInfo.GetChildControl<Text>("Go_Grade/Txt_GradeNum");
        Txt_Level = Go_ItemInfo.GetChildControl<Text>("Go_Info/Txt_Level");
        Txt_Name = Go_ItemInfo.GetChildControl<Text>("Go_Info/Txt_Name");
        Txt_TypeName = Go_ItemInfo.GetChildControl<Text>("Go_Info/Txt_TypeName");
        Txt_Interduce = Go_ItemInfo.GetChildControl<Text>("Txt_Interduce");

        Go_Resistance = transform.Find("Go_UGCUpgrade/Go_LayoutList/Go_DetailList/Go_Resistance").gameObject;
        // Each list is cleared before filling so that running OnInitGUI again does not append a
        // second set of slots.
        ResistanceInfoList.Clear();
        for (int i = 0; i < MaxResistance; i++)
        {
            // Slot i is found by its name suffix, e.g. i = 2 gives Go_IconList/Go_Icon2.
            var info = new ResistanceInfo(Go_Resistance.transform.Find(string.Format("Go_IconList/Go_Icon{0}", i)).gameObject);
            ResistanceInfoList.Add(info);
        }

        CostInfoList.Clear();
        for (int i = 0; i < MaxCosnt; i++)
        {
            var info = new CostInfo(transform.Find(string.Format("Go_UGCUpgrade/Go_Cost/Go_Coin{0}", i)).gameObject);
            CostInfoList.Add(info);
        }

        AttributeInfoList.Clear();
        for (int i = 0; i < MaxAttribute; i++)
        {
            var info = new AttributeInfo(transform.Find(string.Format("Go_UGCUpgrade/Go_LayoutList/Go_DetailList/Go_AttributeList/Go_UGCUpgradeAttributeItem{0}", i)).gameObject);
            AttributeInfoList.Add(info);
        }

        Go_Building = transform.Find("Go_UGCUpgrade/Go_Cost/Go_Building").gameObject;
        Txt_BuildingLevel = Go_Building.GetChildControl<Text>("Txt_BuildingLevel");

        // The button and the max-level tip are looked up from the window root, not from
        // Go_ItemInfo, and InitInfo always shows exactly one of them.
        Btn_Upgrade = gameObject.GetChildControl<Button>("Go_UGCUpgrade/Btn_Upgrade");
        Txt_MaxTip = gameObject.GetChildControl<Text>("Go_UGCUpgrade/Txt_MaxTip");
        Img_Icon = Go_ItemInfo.GetChildControl<Image>("Go_UGCBuildingItem/Go_CardItem/Img_Icon");
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Paired with RemoveAllListeners in OnPreClose so reopening the window does not attach
        // OnBtnUpgrade a second time.
        Btn_Upgrade.onClick.AddListener(OnBtnUpgrade);

        // Upgrade notifications reach UpfateInfo only while the window is open; OnPreClose
        // unregisters the same handler.
        WinMsg.RegisterMsg(WinMsgType.UgcCardUpgrade, UpfateInfo);

    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Upgrade.onClick.RemoveAllListeners();

        WinMsg.UnregisterMsg(WinMsgType.UgcCardUpgrade, UpfateInfo);
    }
    /// <summary>
    /// Picks the biz by runtime type and routes every item it emits into SelectRefresh.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Any biz that is not a UGCBuildingCardBiz is taken as UGCBuildingTrapBiz; both expose
        // CurItemCard, and each item they emit redraws the panel.
        if (windowBiz is UGCBuildingCardBiz)
        {
            Biz = windowBiz as UGCBuildingCardBiz;
            subscribe.Add(Biz.CurItemCard.Subscribe(x =>
            {
                SelectRefresh(x);
            }));
        }
        else
        {
            TrapBiz = windowBiz as UGCBuildingTrapBiz;
            subscribe.Add(TrapBiz.CurItemCard.Subscribe(x =>
            {
                SelectRefresh(x);
            }));
        }
    }

    void SelectRefresh(UGCItem _iteminfo)
    {
        // Stops any upgrade effect still playing on the icon from an earlier upgrade before the
        // newly selected item is shown.
        Singleton<SFXPlay>.Instance.Stop(Img_Icon.gameObject, "E_UI_UGC_CardUpgrade_2");


        InitInfo(_iteminfo);

    }

    /// <summary>
    /// Handler for the UgcCardUpgrade message; its arguments are ignored, and without a current
    /// item there is nothing to animate or refresh.
    /// </summary>
    void UpfateInfo(params object[] _objs)
    {
        //触发刷新
        if (CurItem != null)
        {
            //播放升级粒子
            if (windowBiz is UGCBuildingCardBiz)
            {
                // The icon effect plays only for the card biz; DelayEffect waits one second in the
                // same case so the attribute effects follow it.
                Singleton<SFXPlay>.Instance.PlayUIEffect(Img_Icon.gameObject, "E_UI_UGC_CardUpgrade_2", 1, true, winInfo.windowType);
            }

            // The coroutine is started by its name string, so renaming DelayEffect breaks this
            // call without a compile error.
            StartCoroutine("DelayEffect");
        }
    }

    /// <summary>
    /// LightEffectList still holds the rows that showed an increase in the last InitInfo, that is
    /// before the upgrade, so those are the rows highlighted; the final InitInfo redraws and
    /// rebuilds the list.
    /// </summary>
    IEnumerator DelayEffect()
    {
        if (windowBiz is UGCBuildingCardBiz)
        {
            yield return new WaitForSeconds(1.0f);
        }

        // Each value in LightEffectList is an AttributeInfoList index, so values must stay in the
        // range 0 to 5.
        for (int i = 0; i < LightEffectList.Count; i++)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(AttributeInfoList[LightEffectList[i]].Go_UGCUpgradeAttributeItem, "E_UI_UGC_CardUpgrade_3", 1, true, winInfo.windowType);
        }

        yield return new WaitForSeconds(0.8f);

        for (int i = 0; i < LightEffectList.Count; i++)
        {
            // Base values jump to 1.8 times their size and are tweened back to normal size over
            // 0.6 seconds.
            AttributeInfoList[LightEffectList[i]].Txt_Basic.gameObject.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
            iTween.ScaleTo(AttributeInfoList[LightEffectList[i]].Txt_Basic.gameObject, Vector3.one, 0.6f);
        }

        // Redraws from CurItem only after the effects, so the refreshed values appear at the end
        // of the animation.
        InitInfo(CurItem);
    }
    /// <summary>
    /// Attribute row indices that currently show a "+" increase; rewritten by every InitInfo call
    /// and read by DelayEffect.
    /// </summary>
    List<int> LightEffectList = new List<int>();
 
    /// <summary>
    /// Draws the whole panel for one item, with the branch chosen by runtime type: UGCItemCard,
    /// UGCItemTrap, or otherwise UGCItemGlobalSkill. A null item returns early and leaves both the
    /// panel and CurItem unchanged.
    /// </summary>
    private void InitInfo(UGCItem _iteminfo)
    {
        if (_iteminfo == null)
            return;

        CurItem = _iteminfo;

        // Cleared before branching so rows marked for a previously shown item are never
        // highlighted.
        LightEffectList.Clear();

        if (_iteminfo is UGCItemCard)
        {
            UGCItemCard _card = _iteminfo as UGCItemCard;
            RefMosterCard refData = _card.GetRefData();

            Txt_GradeNum.text = _iteminfo.mItemScore.ToString();
            Txt_Level.text = string.Format("Lv.{0}", _iteminfo.mLevel.Value);
            Txt_Name.text = GameMessage.GetLang(refData.cardName);
            Txt_Interduce.text = GameMessage.GetLang(refData.cardDes);
            Txt_TypeName.text = GameMessage.GetLang(refData.monTypeKey);

            UGCCardItem.InitInfo(_card);
            Go_Resistance.SetActive(true);
            RefActor refActor = RefActor.GetRefData(refData.actorId);
            // Resistance values are scaled by 0.001 and shown with a percent sign, e.g. a
            // poisonReduce of 25000 is shown as "25 %".
            ResistanceInfoList[0].Txt_Level.text = string.Format("{0} %", refActor.poisonReduce * 0.001);
            ResistanceInfoList[1].Txt_Level.text = string.Format("{0} %", refActor.burnReduce * 0.001);
            ResistanceInfoList[2].Txt_Level.text = string.Format("{0} %", refActor.bleedReduce * 0.001);
            ResistanceInfoList[3].Txt_Level.text = string.Format("{0} %", refActor.plagueReduce * 0.001);


            // Cards never use the building panel; only the trap branch can show it.
            Go_Building.SetActive(false);
            // Only slot 0 carries the card's single cost; every other slot is hidden here.
            for (int i = 0; i < CostInfoList.Count; i++)
            {
                if (i == 0)
                {
                    CostInfoList[i].Go_Coin.SetActive(_card.CanAddItemLevel(1));
                    if (_card.CanAddItemLevel(1))
                    {
                        RefUniformItem kenData = RefUniformItem.GetRefdata(refData.costId);
                        CostInfoList[i].Go_Coin.SetActive(true);
                        RefIcon.SetSprite(CostInfoList[i].Img_Icon, kenData.Icon);
                        CostInfoList[i].Txt_CoinNum.text = refData.costNum.ToString();
                        // Green when the owned count from ItemManager covers costNum, red
                        // otherwise, e.g. a cost of 30 is green with 30 owned and red with 29.
                        CostInfoList[i].Txt_CoinNum.color = refData.costNum <= Singleton<ItemManager>.Instance.GetItemNum(refData.costId) ? Color.green : Color.red;
                    }
                }
                else
                {
                    CostInfoList[i].Go_Coin.SetActive(false);
                }
            }

            // The button and the max tip are mutually exclusive: CanAddItemLevel(1) true shows the
            // button, false shows the tip.
            Btn_Upgrade.gameObject.SetActive(_card.CanAddItemLevel(1));
            Txt_MaxTip.gameObject.SetActive(!_card.CanAddItemLevel(1));

            //--------属性部分
            RefMosterCard nextRefMoster = null;
            // Next-level data is fetched only when CanUpgrade is true; otherwise nextRefMoster
            // stays null and no row shows an increase.
            if (_card.CanUpgrade())
            {
                nextRefMoster = _card.GetNextData();
            }

            AttributeInfoList[0].Go_UGCUpgradeAttributeItem.SetActive(true);
            // RefProperties supplies only the localized row name; the numbers come from the actor
            // record and the card's growFix.
            RefProperties propertyData = RefProperties.GetRefData((int)PropertyTypes.MaxHp);
            AttributeInfoList[0].Txt_Name.text = GameMessage.GetLang(propertyData.Name);
            // The displayed stat is the actor base value scaled by 1 + growFix and truncated to
            // int, e.g. MaxHP 1000 with growFix 0.25 shows 1250.
            AttributeInfoList[0].Txt_Basic.text = ((int)(refActor.MaxHP * (1 + refData.growFix))).ToString();
            RefIcon.SetSprite(AttributeInfoList[0].Img_Icon, "UGC_MaxHp");


            // An increase is shown only when next data exists and base stat times the next growFix
            // is positive; the "+" value is base times the growFix difference, e.g. MaxHP 1000
            // with growFix 0.25 now and 0.5 next shows "+ 250". Rows 1 to 4 repeat this rule.
            bool Go_Basic_Lv_Up = _card.CanUpgrade() && nextRefMoster != null && (refActor.MaxHP * nextRefMoster.growFix) > 0;
            AttributeInfoList[0].Txt_Increased.gameObject.SetActive(Go_Basic_Lv_Up);
            if (Go_Basic_Lv_Up)
            {
                // Row 0 is marked for the highlight that DelayEffect plays after an upgrade.
                LightEffectList.Add(0);
                AttributeInfoList[0].Txt_Increased.text = string.Format("+ {0}", (int)(refActor.MaxHP * (nextRefMoster.growFix - refData.growFix)));
            }


            // The property lookup is reassigned for each row, so it must happen before that row's
            // name is set.
            propertyData = RefProperties.GetRefData((int)PropertyTypes.PhysAtk);
            AttributeInfoList[1].Go_UGCUpgradeAttributeItem.SetActive(true);
            AttributeInfoList[1].Txt_Name.text = GameMessage.GetLang(propertyData.Name);
            AttributeInfoList[1].Txt_Basic.text = ((int)(refActor.PhysAtk * (1 + refData.growFix))).ToString();
            RefIcon.SetSprite(AttributeInfoList[1].Img_Icon, "UGC_PhyAttackIcon");

            Go_Basic_Lv_Up = _card.CanUpgrade() && nextRefMoster != null && (refActor.PhysAtk * nextRefMoster.growFix) > 0;
            AttributeInfoList[1].Txt_Increased.gameObject.SetActive(Go_Basic_Lv_Up);
            if (Go_Basic_Lv_Up)
            {
                LightEffectList.Add(1);

                AttributeInfoList[1].Txt_Increased.text = string.Format("+ {0}", (int)(refActor.PhysAtk * (nextRefMoster.growFix - refData.growFix)));
            }

            AttributeInfoList[2].Go_UGCUpgradeAttributeItem.SetActive(true);
            propertyData = RefProperties.GetRefData((int)PropertyTypes.MagicAtk);
            AttributeInfoList[2].Txt_Name.text = GameMessage.GetLang(propertyData.Name);
            AttributeInfoList[2].Txt_Basic.text = ((int)(refActor.MagicAtk * (1 + refData.growFix))).ToString();
            RefIcon.SetSprite(AttributeInfoList[2].Img_Icon, "UGC_MagAttackIcon");

            Go_Basic_Lv_Up = _card.CanUpgrade() && nextRefMoster != null && (refActor.MagicAtk * nextRefMoster.growFix) > 0;
            AttributeInfoList[2].Txt_Increased.gameObject.SetActive(Go_Basic_Lv_Up);
            if (Go_Basic_Lv_Up)
            {
                LightEffectList.Add(2);

                AttributeInfoList[2].Txt_Increased.text = string.Format("+ {0}", (int)(refActor.MagicAtk * (nextRefMoster.growFix - refData.growFix)));
            }

            AttributeInfoList[3].Go_UGCUpgradeAttributeItem.SetActive(true);
            propertyData = RefProperties.GetRefData((int)PropertyTypes.PhysDef);
            AttributeInfoList[3].Txt_Name.text = GameMessage.GetLang(propertyData.Name);
            AttributeInfoList[3].Txt_Basic.text = ((int)(refActor.PhysDef * (1 + refData.growFix))).ToString();
            RefIcon.SetSprite(AttributeInfoList[3].Img_Icon, "UGC_PhyDefendIcon");

            Go_Basic_Lv_Up = _card.CanUpgrade() && nextRefMoster != null && (refActor.PhysDef * nextRefMoster.growFix) > 0;
            AttributeInfoList[3].Txt_Increased.gameObject.SetActive(Go_Basic_Lv_Up);
            if (Go_Basic_Lv_Up)
            {
                LightEffectList.Add(3);

                AttributeInfoList[3].Txt_Increased.text = string.Format("+ {0}", (int)(refActor.PhysDef * (nextRefMoster.growFix - refData.growFix)));
            }

            AttributeInfoList[4].Go_UGCUpgradeAttributeItem.SetActive(true);
            propertyData = RefProperties.GetRefData((int)PropertyTypes.MagicDef);
            AttributeInfoList[4].Txt_Name.text = GameMessage.GetLang(propertyData.Name);
            AttributeInfoList[4].Txt_Basic.text = ((int)(refActor.MagicDef * (1 + refData.growFix))).ToString();
            RefIcon.SetSprite(AttributeInfoList[4].Img_Icon, "UGC_MagDefendIcon");

            Go_Basic_Lv_Up = _card.CanUpgrade() && nextRefMoster != null && (refActor.MagicDef * nextRefMoster.growFix) > 0;
            AttributeInfoList[4].Txt_Increased.gameObject.SetActive(Go_Basic_Lv_Up);
            if (Go_Basic_Lv_Up)
            {
                LightEffectList.Add(4);

                AttributeInfoList[4].Txt_Increased.text = string.Format("+ {0}", (int)(refActor.MagicDef * (nextRefMoster.growFix - refData.growFix)));
            }


            AttributeInfoList[5].Go_UGCUpgradeAttributeItem.SetActive(true);
            RefIcon.SetSprite(AttributeInfoList[5].Img_Icon, "UGC_SpeedIcon");
            AttributeInfoList[5].Txt_Name.text = GameMessage.GetLang("MoveAttackSpeed");
            // Row 5 shows two localized speed texts from speedKey[0] and speedKey[1]; it never
            // shows an increase and never joins LightEffectList.
            AttributeInfoList[5].Txt_Basic.text = string.Format("{0} / {1}", GameMessage.GetLang(refData.speedKey[0]), GameMessage.GetLang(refData.speedKey[1]));
            AttributeInfoList[5].Txt_Increased.gameObject.SetActive(false);
        }
        else if (_iteminfo is UGCItemTrap)
        {
            UGCItemTrap _card = _iteminfo as UGCItemTrap;
            RefUGCTrap refData = _card.GetRefData();

            // The card widget is filled before the header texts, as in the other branches.
            UGCCardItem.InitInfo(_card);


            Txt_GradeNum.text = _iteminfo.mItemScore.ToString();
            Txt_Level.text = string.Format("Lv.{0}", _iteminfo.mLevel.Value);
            Txt_Name.text = GameMessage.GetLang(refData.trapName);
            Txt_Interduce.text = GameMessage.GetLang(refData.trapDesc);

            // Traps hide the resistance row and do not set Txt_TypeName, so that text keeps
            // whatever an earlier item wrote.
            Go_Resistance.SetActive(false);

            // For traps the building panel, the cost slots and the upgrade button all follow
            // IsMaxLevel, not CanAddItemLevel.
            Go_Building.SetActive(_card.IsMaxLevel());
            // Here canUpgrade only gates fetching next data and the "+" rows; it is true when
            // either check passes.
            bool canUpgrade = _card.CanAddItemLevel(1) || _card.IsMaxLevel();

            if (_card.IsMaxLevel())
            {
                IMainCityData data = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
                BuildingData m_Build = data.GetBuildingData(BuildingType.FloatIsland);
                RefFloatIslandRank rank = RefFloatIslandRank.GetRefData(m_Build.Level.Value);

                // Compares the trap level with the trap level limit of the current FloatIsland
                // rank: building Lv.3 with limit 10 and trap Lv.10 shows "Lv.4" in red, while trap
                // Lv.9 shows "Lv.3" in green.
                int buildLevel = rank.TrapLevelLimit <= _iteminfo.mLevel.Value ? m_Build.Level.Value + 1 : m_Build.Level.Value;
                Txt_BuildingLevel.text = string.Format("Lv.{0}", buildLevel);
                Txt_BuildingLevel.color = rank.TrapLevelLimit <= _iteminfo.mLevel.Value ? Color.red : Color.green;
            }

            //消耗部分
            for (int i = 0; i < CostInfoList.Count; i++)
            {
                // costId and costNum are read as parallel lists by slot index; slots beyond
                // costId.Count are hidden.
                if (i < refData.costId.Count)
                {
                    CostInfoList[i].Go_Coin.SetActive(_card.IsMaxLevel());
                    if (_card.IsMaxLevel())
                    {

                        RefUniformItem kenData = RefUniformItem.GetRefdata(refData.costId[i]);
                        RefIcon.SetSprite(CostInfoList[i].Img_Icon, kenData.Icon);
                        CostInfoList[i].Txt_CoinNum.text = refData.costNum[i].ToString();
                        CostInfoList[i].Txt_CoinNum.color = refData.costNum[i] <= Singleton<ItemManager>.Instance.GetItemNum(refData.costId[i]) ? Color.green : Color.red;
                    }
                }
                else
                {
                    CostInfoList[i].Go_Coin.SetActive(false);
                }
            }

            Btn_Upgrade.gameObject.SetActive(_card.IsMaxLevel());
            Txt_MaxTip.gameObject.SetActive(!_card.IsMaxLevel());

            // Trap stats come from the trap's own actor record; rows whose base value is zero or
            // negative are hidden rather than shown as zero.
            RefActor refActor = RefActor.GetRefData(refData.actorID);

            RefUGCTrap nextCard = null;
            if (canUpgrade)
            {
                nextCard = _card.GetNextData();
            }

            // Unlike cards, each trap row is shown only when its value applies, so the set of
            // visible rows changes from trap to trap.
            AttributeInfoList[0].Go_UGCUpgradeAttributeItem.SetActive(refActor.PhysAtk > 0);
            if (refActor.PhysAtk > 0)
            {

                RefProperties propertyData = RefProperties.GetRefData((int)PropertyTypes.PhysAtk);
                RefIcon.SetSprite(AttributeInfoList[0].Img_Icon, "UGC_PhyAttackIcon");
                AttributeInfoList[0].Txt_Name.text = GameMessage.GetLang(propertyData.Name);

                // Uses the same 1 + growFix scaling and truncation as the card rows.
                AttributeInfoList[0].Txt_Basic.text = ((int)(refActor.PhysAtk * (1 + refData.growFix))).ToString();
                bool is_Basic_Lv_Up = canUpgrade && nextCard != null && (refActor.PhysAtk * nextCard.growFix) > 0;
                AttributeInfoList[0].Txt_Increased.gameObject.SetActive(is_Basic_Lv_Up);
                if (is_Basic_Lv_Up)
                {
                    LightEffectList.Add(0);

                    AttributeInfoList[0].Txt_Increased.text = string.Format("+ {0}", (int)(refActor.PhysAtk * (nextCard.growFix - refData.growFix)));
                }
            }

            AttributeInfoList[1].Go_UGCUpgradeAttributeItem.SetActive(refActor.MagicAtk > 0);
            if (refActor.MagicAtk > 0)
            {
                RefProperties propertyData = RefProperties.GetRefData((int)PropertyTypes.MagicAtk);
                RefIcon.SetSprite(AttributeInfoList[1].Img_Icon, "UGC_MagAttackIcon");
                AttributeInfoList[1].Txt_Name.text = GameMessage.GetLang(propertyData.Name);
                AttributeInfoList[1].Txt_Basic.text = ((int)(refActor.MagicAtk * (1 + refData.growFix))).ToString();

                bool is_Basic_Lv_Up = canUpgrade && nextCard != null && (refActor.MagicAtk * nextCard.growFix) > 0;
                AttributeInfoList[1].Txt_Increased.gameObject.SetActive(is_Basic_Lv_Up);
                if (is_Basic_Lv_Up)
                {
                    LightEffectList.Add(1);

                    AttributeInfoList[1].Txt_Increased.text = string.Format("+ {0}", (int)(refActor.MagicAtk * (nextCard.growFix - refData.growFix)));
                }
            }

            // dotEffectType selects the icon by name, e.g. type 2 uses "Icon_Dot2"; dotDmgPer is
            // scaled by 0.001 for the percent text, and this row never shows an increase.
            AttributeInfoList[2].Go_UGCUpgradeAttributeItem.SetActive(refData.dotEffectType > 0);
            if (refData.dotEffectType > 0)
            {

                AttributeInfoList[2].Txt_Name.text = GameMessage.GetLang("DotDamage");
                RefIcon.SetSprite(AttributeInfoList[2].Img_Icon, string.Format("Icon_Dot{0}",refData.dotEffectType));
                AttributeInfoList[2].Txt_Basic.text = string.Format("{0} %", refData.dotDmgPer * 0.001);
                AttributeInfoList[2].Txt_Increased.gameObject.SetActive(false);
            }


            // effectTime is scaled by 0.001, e.g. 2500 is shown as 2.5; the "+" value is the next
            // duration minus this one and appears only when positive.
            double m_RefDuration = refData.effectTime * 0.001;
            AttributeInfoList[3].Go_UGCUpgradeAttributeItem.SetActive(m_RefDuration > 0);
            if (m_RefDuration > 0)
            {
                AttributeInfoList[3].Txt_Name.text = GameMessage.GetLang("Duration");
                RefIcon.SetSprite(AttributeInfoList[3].Img_Icon, "UGC_DurationIcon");
                AttributeInfoList[3].Txt_Basic.text = (refData.effectTime * 0.001).ToString();

                bool is_Basic_Lv_Up = canUpgrade && nextCard != null && (nextCard.effectTime * 0.001 - m_RefDuration) > 0;
                AttributeInfoList[3].Txt_Increased.gameObject.SetActive(is_Basic_Lv_Up);
                if (is_Basic_Lv_Up)
                {
                    LightEffectList.Add(3);
                    AttributeInfoList[3].Txt_Increased.text = string.Format("+ {0}", nextCard.effectTime * 0.001 - m_RefDuration);
                }
            }

            // The interval uses the same 0.001 scaling and shows an increase only when the next
            // level's interval is larger.
            double m_RefIntervalTime = refData.intervalTime * 0.001;
            AttributeInfoList[4].Go_UGCUpgradeAttributeItem.SetActive(m_RefIntervalTime > 0);
            if (m_RefIntervalTime > 0)
            {
                AttributeInfoList[4].Txt_Name.text = GameMessage.GetLang("Interval");
                RefIcon.SetSprite(AttributeInfoList[4].Img_Icon, "UGC_IntervalIcon");
                AttributeInfoList[4].Txt_Basic.text = (refData.intervalTime * 0.001).ToString();
                bool is_Basic_Lv_Up = canUpgrade && nextCard != null && (nextCard.intervalTime * 0.001 - m_RefIntervalTime) > 0;
                AttributeInfoList[4].Txt_Increased.gameObject.SetActive(is_Basic_Lv_Up);
                if (is_Basic_Lv_Up)
                {
                    LightEffectList.Add(4);
                    AttributeInfoList[4].Txt_Increased.text = string.Format("+ {0}", (nextCard.intervalTime * 0.001 - m_RefIntervalTime));
                }
            }

            // setNum is shown unscaled, and its increase is the plain difference from the next
            // level's setNum.
            AttributeInfoList[5].Go_UGCUpgradeAttributeItem.SetActive(refData.setNum > 0);
            if (refData.setNum > 0)
            {
                AttributeInfoList[5].Txt_Name.text = GameMessage.GetLang("SetTimes");
                AttributeInfoList[5].Txt_Basic.text = refData.setNum.ToString();
                RefIcon.SetSprite(AttributeInfoList[5].Img_Icon, "UGC_SetNumIcon");

                bool is_Basic_Lv_Up = canUpgrade && nextCard != null && (nextCard.setNum - refData.setNum) > 0;
                AttributeInfoList[5].Txt_Increased.gameObject.SetActive(is_Basic_Lv_Up);
                if (is_Basic_Lv_Up)
                {
                    LightEffectList.Add(5);

                    AttributeInfoList[5].Txt_Increased.text = string.Format("+ {0}", nextCard.setNum - refData.setNum);
                }
            }
        }
        else              //超时空技能
        {

            // Any item that is neither a card nor a trap is treated as a global skill.
            UGCItemGlobalSkill _card = _iteminfo as UGCItemGlobalSkill;
            RefUGCGlobalSkill refData = _card.GetRefData();

            UGCCardItem.InitInfo(_card);

            Txt_GradeNum.text = _iteminfo.mItemScore.ToString();
            Txt_Level.text = string.Format("Lv.{0}", _iteminfo.mLevel.Value);
            Txt_Name.text = GameMessage.GetLang(refData.NameKey);
            Txt_Interduce.text = GameMessage.GetLang(refData.Describe);

            Go_Resistance.SetActive(false);

            // Global skills use neither the resistance row nor the building panel.
            Go_Building.SetActive(false);



            //消耗部分
            for (int i = 0; i < CostInfoList.Count; i++)
            {
                if (i == 0)
                {
                    CostInfoList[i].Go_Coin.SetActive(_card.CanAddItemLevel(1));
                    if (_card.CanAddItemLevel(1))
                    {
                        RefUniformItem kenData = RefUniformItem.GetRefdata(refData.costId);
                        RefIcon.SetSprite(CostInfoList[i].Img_Icon, kenData.Icon);
                        CostInfoList[i].Txt_CoinNum.text = refData.costNum.ToString();
                        CostInfoList[i].Txt_CoinNum.color = refData.costNum <= Singleton<ItemManager>.Instance.GetItemNum(refData.costId) ? Color.green : Color.red;
                    }
                }
                else
                {
                    CostInfoList[i].Go_Coin.SetActive(false);
                }
            }

            Btn_Upgrade.gameObject.SetActive(_card.CanAddItemLevel(1));
            Txt_MaxTip.gameObject.SetActive(!_card.CanAddItemLevel(1));


            RefUGCGlobalSkill nextRefData = null;
            // As for cards, next data is fetched only when CanUpgrade is true, and the skill rows
            // read the skill record instead of an actor record.
            if (_card.CanUpgrade())
            {
                nextRefData = _card.GetNextData();
            }

            AttributeInfoList[0].Go_UGCUpgradeAttributeItem.SetActive(refData.Damage > 0);
            if (refData.Damage > 0)
            {
                RefProperties propertyData = RefProperties.GetRefData((int)PropertyTypes.PhysAtk);
                AttributeInfoList[0].Txt_Name.text = GameMessage.GetLang(propertyData.Name);
                // Damage uses the same 1 + growFix scaling as card stats and is labelled with the
                // physical attack name and icon.
                AttributeInfoList[0].Txt_Basic.text = ((int)(refData.Damage * (1 + refData.growFix))).ToString();
                RefIcon.SetSprite(AttributeInfoList[0].Img_Icon, "UGC_PhyAttackIcon");


                bool is_Basic_Lv_Up = _card.CanUpgrade() && nextRefData != null && (refData.Damage * nextRefData.growFix) > 0;
                AttributeInfoList[0].Txt_Increased.gameObject.SetActive(is_Basic_Lv_Up);
                if (is_Basic_Lv_Up)
                {
                    LightEffectList.Add(0);
                    AttributeInfoList[0].Txt_Increased.text = string.Format("+ {0}", (int)(refData.Damage * (nextRefData.growFix - refData.growFix)));
                }
            }



            AttributeInfoList[1].Go_UGCUpgradeAttributeItem.SetActive(refData.Radius > 0);
            if (refData.Radius > 0)
            {
                AttributeInfoList[1].Txt_Name.text = GameMessage.GetLang("AttackRange");
                // Radius and EffectTime are shown unscaled, and their increases are plain
                // differences from the next level's values.
                AttributeInfoList[1].Txt_Basic.text = refData.Radius.ToString();
                RefIcon.SetSprite(AttributeInfoList[1].Img_Icon, "UGC_AttackRange");



                bool is_Basic_Lv_Up = _card.CanUpgrade() && nextRefData != null && (nextRefData.Radius - refData.Radius) > 0;
                AttributeInfoList[1].Txt_Increased.gameObject.SetActive(is_Basic_Lv_Up);
                if (is_Basic_Lv_Up)
                {
                    LightEffectList.Add(1);

                    AttributeInfoList[1].Txt_Increased.text = string.Format("+ {0}", (nextRefData.Radius - refData.Radius));
                }
            }

            AttributeInfoList[2].Go_UGCUpgradeAttributeItem.SetActive(refData.EffectTime > 0);
            if (refData.EffectTime>0)
            {
                AttributeInfoList[2].Txt_Name.text = GameMessage.GetLang("Duration");
                AttributeInfoList[2].Txt_Basic.text = refData.EffectTime.ToString();
                RefIcon.SetSprite(AttributeInfoList[2].Img_Icon, "UGC_DurationIcon");

                bool is_Basic_Lv_Up = _card.CanUpgrade() && nextRefData != null && (nextRefData.EffectTime - refData.EffectTime) > 0;
                AttributeInfoList[2].Txt_Increased.gameObject.SetActive(is_Basic_Lv_Up);
                if (is_Basic_Lv_Up)
                {

                    LightEffectList.Add(2);


                    AttributeInfoList[2].Txt_Increased.text = string.Format("+ {0}", (nextRefData.EffectTime - refData.EffectTime));
                }
            }

            // Global skills use only rows 0 to 2; the other three are hidden so values from a
            // previous item do not stay visible.
            AttributeInfoList[3].Go_UGCUpgradeAttributeItem.SetActive(false);
            AttributeInfoList[4].Go_UGCUpgradeAttributeItem.SetActive(false);
            AttributeInfoList[5].Go_UGCUpgradeAttributeItem.SetActive(false);
        }
    }

    /// <summary>
    /// Dispatches on the type of CurItem; each successful Upgrade call returns early, and every
    /// path that falls through ends with the generic UGCCardTip message.
    /// </summary>
    private void OnBtnUpgrade()
    {
        // Runs before any type check, so it applies even when the upgrade is refused.
        UGUITool.IgnoreRaycast(Btn_Upgrade.gameObject, 0.5f);
        if (CurItem is UGCItemCard)
        {
            UGCItemCard item = CurItem as UGCItemCard;
            if (item.CanUpgrade())
            {
                item.Upgrade();
                return;
            }
        }
        else if (CurItem is UGCItemTrap)
        {
            UGCItemTrap item = CurItem as UGCItemTrap;

            // Traps check CanAddItemLevel first and show their own TrapUpgradeTips, returning
            // before the generic tip.
            if (!item.CanAddItemLevel(1))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("TrapUpgradeTips"), 200f);
                return;
            }

            if (item.CanUpgrade())
            {
                item.Upgrade();
                return;
            }
        }
        else
        {
            // As in InitInfo, anything that is neither card nor trap is handled as a global skill.
            UGCItemGlobalSkill item = CurItem as UGCItemGlobalSkill;
            if (item.CanUpgrade())
            {
                item.Upgrade();
                return;
            }
        }

        //提升不成功的提示
        GameMessage.TipsMessage(GameMessage.GetLang("UGCCardTip"), 200f);
    }
}
