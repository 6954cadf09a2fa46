/*
 * Renders the hero array screen from a shared HeroArrayBiz and turns its buttons into biz
 * requests. OnInitGUI resolves each control by its hierarchy path. AddSubscribe takes the biz from
 * windowBiz and draws the first full state, and OnAfterOpen wires the buttons and biz events.
 * OnPreClose undoes that wiring, disposes the hero slot widgets and clears the biz. Drawing reads
 * the selected main and vice slot from the biz, looks up the RefHeroArray row for that slot and
 * level, and compares its item and diamond costs with what ItemManager and CurrencyMgr report.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroArrayWin : UIBaseWindow
{
    // =========================================================================
    // 控件
    // =========================================================================

    /// <summary> 槽位等级容器 </summary>
    private GameObject goSlotLevel;
    /// <summary> 槽位当前等级文本 </summary>
    private Text txtSlotLevelNow;
    /// <summary> 槽位下级等级文本 </summary>
    private Text txtSlotLevelNext;
    /// <summary> 槽位满级文本 </summary>
    private Text txtSlotLevelMax;
    /// <summary> 转化率容器 </summary>
    private GameObject goConversion;
    /// <summary> 转化率当前值文本 </summary>
    private Text txtConversionRatioNow;
    /// <summary> 转化率下级值文本 </summary>
    private Text txtConversionRatioNext;
    /// <summary> 转化率满级文本 </summary>
    private Text txtConversionRatioMax;
    /// <summary> 当前槽位的奖励属性文本 </summary>
    private Text txtSlotLevelExtraReward;
    /// <summary> 当前槽位升级条件的文本(升到下一阶槽位等级) </summary>
    private Text txtSlotLevelExtraCondition;
    
    /// <summary> 升级花费数量 </summary>
    private Text txtCostCount;
    /// <summary> 升级花费物品 </summary>
    private ItemSlotCtrl itemCost;
    /// <summary> 修改主阵容的按钮 </summary>
    private Button btnChangeMainHeroes;
    /// <summary> 升级副阵容按钮 </summary>
    private Button btnUpgradeSlot;
    /// <summary> 羁绊查看按钮 </summary>
    private Button btnLinks;
    /// <summary> 未解锁容器 </summary>
    private GameObject goLock;
    /// <summary> 满级容器 </summary>
    private GameObject goMax;
    /// <summary> 钻石替代按钮 </summary>
    private Button btnDiamondReplace;
    /// <summary> 钻石替代图片 </summary>
    private Image imgDiamondReplaceMask;
    /// <summary> 钻石替代消耗容器 </summary>
    private GameObject goDiamondCost;
    /// <summary> 钻石替代消耗文本 </summary>
    private Text txtDiamondCost;
    /// <summary> 升级文本提示 </summary>
    private Text txtUpgradeTip;
    
    /// <summary> 显示总属性槽 </summary>
    private Text[] txtPropertyAddTotal = new Text[5];
    /// <summary> 显示单一槽属性槽 </summary>
    private Text[] txtPropertyAddSingle = new Text[5];
    /// <summary> 主英雄槽 </summary>
    private HeroArrayMainHeroBehavior[] mainHeroes = new HeroArrayMainHeroBehavior[3];
    /// <summary> 副英雄槽 </summary>
    private HeroArrayViceHeroBehavior[] viceHeroes = new HeroArrayViceHeroBehavior[3];

    /// <summary> 战斗力发生变化的提示位置 </summary>
    private Transform powerUpShow;

    // =========================================================================
    // 字段
    // =========================================================================
    
    /// <summary> 业务模块 </summary>
    private HeroArrayBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // The paths are tied to the prefab hierarchy; if a node is renamed, transform.Find returns
        // null and the .gameObject access throws.
        goSlotLevel = transform.Find("Go_HeroArray/Go_ArrayUpgrade/Go_ValueChange/Go_Level").gameObject;
        txtSlotLevelNow = this.GetChildControl<Text>("Go_HeroArray/Go_ArrayUpgrade/Go_ValueChange/Go_Level/Txt_Before");
        txtSlotLevelNext = this.GetChildControl<Text>("Go_HeroArray/Go_ArrayUpgrade/Go_ValueChange/Go_Level/Txt_After");
        txtSlotLevelMax = this.GetChildControl<Text>("Go_HeroArray/Go_ArrayUpgrade/Go_ValueChange/Txt_LevelMax");
        
        goConversion = transform.Find("Go_HeroArray/Go_ArrayUpgrade/Go_ValueChange/Go_ConversionRate").gameObject;
        txtConversionRatioNow = this.GetChildControl<Text>("Go_HeroArray/Go_ArrayUpgrade/Go_ValueChange/Go_ConversionRate/Txt_Before");
        txtConversionRatioNext = this.GetChildControl<Text>("Go_HeroArray/Go_ArrayUpgrade/Go_ValueChange/Go_ConversionRate/Txt_After");
        txtConversionRatioMax = this.GetChildControl<Text>("Go_HeroArray/Go_ArrayUpgrade/Go_ValueChange/Txt_ConversionMax");

        txtSlotLevelExtraReward = this.GetChildControl<Text>("Go_HeroArray/Go_ArraySet/Go_Array/Go_NextTarget/Txt_Bonus");
        txtSlotLevelExtraCondition = this.GetChildControl<Text>("Go_HeroArray/Go_ArraySet/Go_Array/Go_NextTarget/Txt_Condition");

        txtCostCount = this.GetChildControl<Text>("Go_HeroArray/Go_ArrayUpgrade/Go_Upgrade/Go_Icon/Txt_Num");
        itemCost = this.GetChildControl<ItemSlotCtrl>("Go_HeroArray/Go_ArrayUpgrade/Go_Upgrade/Go_Icon");
        btnChangeMainHeroes = this.GetChildControl<Button>("Go_HeroArray/Go_ArraySet/Go_MainHero/Btn_Edit");
        btnUpgradeSlot = this.GetChildControl<Button>("Go_HeroArray/Go_ArrayUpgrade/Go_Upgrade/Btn_Upgrade");
        btnLinks = this.GetChildControl<Button>("Go_HeroArray/Go_ArraySet/Go_Array/Btn_HeroAffinityBonus");
        btnDiamondReplace = this.GetChildControl<Button>("Go_HeroArray/Go_ArrayUpgrade/Go_Upgrade/Btn_Diamond");
        imgDiamondReplaceMask = this.GetChildControl<Image>("Go_HeroArray/Go_ArrayUpgrade/Go_Upgrade/Btn_Diamond/Img_CheckMark");
        goDiamondCost = transform.Find("Go_HeroArray/Go_ArrayUpgrade/Go_Upgrade/Btn_Upgrade/Go_Cost").gameObject;
        txtDiamondCost = this.GetChildControl<Text>("Go_HeroArray/Go_ArrayUpgrade/Go_Upgrade/Btn_Upgrade/Go_Cost/Txt_Num");
        txtUpgradeTip = this.GetChildControl<Text>("Go_HeroArray/Go_ArrayUpgrade/Go_Upgrade/Btn_Upgrade/Text");
        goMax = transform.Find("Go_HeroArray/Go_ArrayUpgrade/Go_Upgrade/Go_Max").gameObject;
        goLock = transform.Find("Go_HeroArray/Go_ArrayUpgrade/Go_Upgrade/Go_Lock").gameObject;

        powerUpShow = transform.Find("Go_PowerChangeShowPoint");
        
        // The loop index runs from 0 to the array length minus one, so text entry i is bound to
        // the child named Go_Attribute{i}, from Go_Attribute0 to Go_Attribute4.
        for (int i = 0; i < txtPropertyAddTotal.Length; i++)
        {
            string str = string.Format("Go_HeroArray/Go_ArraySet/Go_TotalBonus/Go_Attribute/Go_Attribute{0}/Txt_Num", i);
            txtPropertyAddTotal[i] = this.GetChildControl<Text>(str);
        }

        for (int i = 0; i < txtPropertyAddSingle.Length; i++)
        {
            string str = string.Format("Go_HeroArray/Go_AttributeList/Go_Attribute/Go_Attribute{0}/Txt_Num", i);
            txtPropertyAddSingle[i] = this.GetChildControl<Text>(str);
        }

        // For the hero slots StringBuild puts the index after Go_Hero, so the three main slots
        // bind to Go_Hero0, Go_Hero1 and Go_Hero2.
        for (int i = 0; i < mainHeroes.Length; i++)
        {
            string str = StringUtil.StringBuild("Go_HeroArray/Go_ArraySet/Go_MainHero/Go_HeroList/Go_Hero", i);
            mainHeroes[i] = this.GetChildControl<HeroArrayMainHeroBehavior>(str);
        }

        for (int i = 0; i < viceHeroes.Length; i++)
        {
            string str = StringUtil.StringBuild("Go_HeroArray/Go_ArraySet/Go_Array/Go_HeroArea/Go_Hero", i);
            viceHeroes[i] = this.GetChildControl<HeroArrayViceHeroBehavior>(str);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Every later method dereferences biz, so this assignment must have run before any of
        // them; if windowBiz is not a HeroArrayBiz, the as cast leaves biz null.
        biz = windowBiz as HeroArrayBiz;
        // InitWindowInfo is the only place the main and vice hero widgets are drawn; the event
        // handlers below redraw only the cost, reward and property rows.
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Each AddListener and += here has a matching removal in OnPreClose; opening again without
        // that removal would attach every handler a second time.
        btnUpgradeSlot.onClick.AddListener(UpgradeSlot);
        btnLinks.onClick.AddListener(ViewLinks);
        btnChangeMainHeroes.onClick.AddListener(ChangeMainHeroes);
        btnDiamondReplace.onClick.AddListener(SwitchDiamondReplace);

        biz.selectViceSlotEvent += OnViceSlotSelected;
        biz.viceSlotUpgradeEvent += OnSlotUpgrade;
        biz.viceSlotHeroChangeEvent += OnViceHeroChange;
        biz.mainSlotHeroChangeEvent += OnMainHeroChange;
        biz.heroPowerChangeEvent += OnHeroPowerChange;
    }

    protected override void OnPreClose()
    {
        btnUpgradeSlot.onClick.RemoveAllListeners();
        btnLinks.onClick.RemoveAllListeners();
        btnChangeMainHeroes.onClick.RemoveAllListeners();
        btnDiamondReplace.onClick.RemoveAllListeners();

        biz.selectViceSlotEvent -= OnViceSlotSelected;
        biz.viceSlotUpgradeEvent -= OnSlotUpgrade;
        biz.viceSlotHeroChangeEvent -= OnViceHeroChange;
        biz.mainSlotHeroChangeEvent -= OnMainHeroChange;
        biz.heroPowerChangeEvent -= OnHeroPowerChange;

        for (int i = 0; i < mainHeroes.Length; i++)
        {
            mainHeroes[i].Dispose();
        }

        for (int i = 0; i < viceHeroes.Length; i++)
        {
            viceHeroes[i].Dispose();
        }
        
        // biz.Clear runs after the event unsubscriptions above, so none of this window's handlers
        // run against the cleared biz.
        biz.Clear();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// 查看羁绊
    /// </summary>
    private void ViewLinks()
    {
        // The links window receives this same biz instance, not a copy, so it works with the
        // current slot selection.
        Singleton<UIWindowController>.Instance.OpenWindow("HeroArrayRestrainWin", biz);
    }

    /// <summary>
    /// 升级槽位
    /// </summary>
    private void UpgradeSlot()
    {
        // TestUpgradeViceSlot checks the upgrade locally and reports a reason code through em.
        // Only when it returns true is the request sent, with UpgradeSlotCallBack as its reply
        // handler. A failed check never sends anything; ProcessUpgradeSlotError turns the code
        // into feedback instead.
        int em;
        int mainSlot = biz.selectedMainSlot;
        int viceSlot = biz.selectedViceSlot;
        if (biz.TestUpgradeViceSlot(mainSlot, viceSlot, out em))
        {
            biz.RequestUpgradeViceSlot(mainSlot, viceSlot, UpgradeSlotCallBack);
        }
        else
        {
            ProcessUpgradeSlotError(em);
        }
    }

    /// <summary>
    /// 修改主阵容
    /// </summary>
    private void ChangeMainHeroes()
    {
        // candidateType is set before ResetCandidate is called, and the candidate window is opened
        // on this same biz instance, so both work with the MainHero candidate type.
        biz.candidateType = HeroArrayBiz.CandidateType.MainHero;
        biz.ResetCandidate();
        Singleton<UIWindowController>.Instance.OpenWindow("HeroArrayCandidateSelectWin", biz);
    }

    private void SwitchDiamondReplace()
    {
        // The stored preference is flipped, but the checkmark, diamond cost and upgrade tip follow
        // biz.diamondReplace. The tip is shown exactly when the diamond cost is hidden.
        biz.dismondReplacePreference = !biz.dismondReplacePreference;
        imgDiamondReplaceMask.gameObject.SetActive(biz.diamondReplace);
        goDiamondCost.SetActive(biz.diamondReplace);
        txtUpgradeTip.gameObject.SetActive(!biz.diamondReplace);
        if (biz.diamondReplace)
        {
            // The diamond price covers only the item shortfall, costCount - hasItem. For example,
            // a cost of 5 items with 3 owned asks CalculateDiamondReplaceNeed for 2. The number
            // turns red when owned diamonds are below that need.
            int needCount = biz.GetViceSlotLevel(biz.selectedMainSlot, biz.selectedViceSlot);
            RefHeroArray rha = RefHeroArray.GetRefData(biz.selectedMainSlot, biz.selectedViceSlot, needCount);
            int costCount = rha.itemNum;
            int hasItem = ItemManager.Instance.GetItemNum(rha.itemID);
            int needDiamond = biz.CalculateDiamondReplaceNeed(costCount - hasItem);
            int hasDiamond = CurrencyMgr.Instance.Data.GetCurrency(ItemType.Diamond);
            txtDiamondCost.text = needDiamond.ToString();
            txtDiamondCost.color = hasDiamond < needDiamond ? Constant.CatColorRed : Constant.CatColorWhite;
        }
    }

    private void UpgradeSlotCallBack(bool _ok)
    {
        if (_ok)
        {
        }
    }

    /// <summary>
    /// 初始化界面信息
    /// </summary>
    private void InitWindowInfo()
    {
        // Cost and level rows are drawn first, then both hero lists. Last come the total row from
        // CalculateAllSlotPropertys for the main slot and the single row for the selected main and
        // vice slot pair.
        DrawUpgradeCost();
        DrawSlotLevelReward();
        DrawViceHeroes(viceHeroes);
        DrawMainHeroes(mainHeroes);
        DrawPropertys(txtPropertyAddTotal, biz.CalculateAllSlotPropertys(biz.selectedMainSlot));
        DrawPropertys(txtPropertyAddSingle, biz.CalculateSlotPropertys
            (biz.selectedMainSlot, biz.selectedViceSlot));
    }

    /// <summary>
    /// 响应槽位的选择
    /// </summary>
    private void OnViceSlotSelected(int _slot)
    {
        // A new vice slot changes which RefHeroArray row applies, so the cost, level reward and
        // both property rows are redrawn; the hero widgets keep what InitWindowInfo drew.
        DrawUpgradeCost();
        DrawSlotLevelReward();
        DrawPropertys(txtPropertyAddTotal, biz.CalculateAllSlotPropertys(biz.selectedMainSlot));
        DrawPropertys(txtPropertyAddSingle, biz.CalculateSlotPropertys(biz.selectedMainSlot, 
            biz.selectedViceSlot));
    }

    /// <summary>
    /// 响应副阵容英雄的选择
    /// </summary>
    /// <param name="_slot"></param>
    private void OnViceHeroChange(int _slot)
    {
        // Does the same redraw as a slot selection; the hero widgets are left as they were drawn.
        DrawUpgradeCost();
        DrawSlotLevelReward();
        DrawPropertys(txtPropertyAddTotal, biz.CalculateAllSlotPropertys(biz.selectedMainSlot));
        DrawPropertys(txtPropertyAddSingle, biz.CalculateSlotPropertys(biz.selectedMainSlot, 
            biz.selectedViceSlot));
    }

    /// <summary>
    /// 响应副阵容槽位升级
    /// </summary>
    /// <param name="_slot"></param>
    private void OnSlotUpgrade(int _slot)
    {
        DrawUpgradeCost();
        DrawSlotLevelReward();
        DrawPropertys(txtPropertyAddTotal, biz.CalculateAllSlotPropertys(biz.selectedMainSlot));
        DrawPropertys(txtPropertyAddSingle, biz.CalculateSlotPropertys(biz.selectedMainSlot,
            biz.selectedViceSlot));
        // After the redraw, a positive newReachedCondition opens the success window with that
        // value; zero or below opens nothing.
        if (biz.newReachedCondition > 0)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("HeroArraySuccessWin",
                new HeroArraySuccessBiz(biz.newReachedCondition));
        }
    }

    /// <summary>
    /// 主英雄改变
    /// </summary>
    private void OnMainHeroChange()
    {
        // Only the two property rows are redrawn; the cost, level reward and hero widgets are left
        // as they are.
        DrawPropertys(txtPropertyAddTotal, biz.CalculateAllSlotPropertys(biz.selectedMainSlot));
        DrawPropertys(txtPropertyAddSingle, biz.CalculateSlotPropertys(biz.selectedMainSlot, 
            biz.selectedViceSlot));
    }

    /// <summary>
    /// 副阵容槽位升到下一级有什么额外效果
    /// </summary>
    private void DrawSlotLevelReward()
    {
        // The level chooses between the maxed layout and the now/next layout. At level >=
        // biz.maxLevel only the current row's conversion ratio is shown, with one decimal, such as
        // 12.5%.
        int level = biz.GetViceSlotLevel(biz.selectedMainSlot, biz.selectedViceSlot);
        bool more = level > 0;
        bool max = level >= biz.maxLevel;

        RefHeroArray rha = RefHeroArray.GetRefData(biz.selectedMainSlot, biz.selectedViceSlot, level);
        if (max)
        {
            goSlotLevel.SetActive(false);
            txtSlotLevelMax.gameObject.SetActive(true);
            txtSlotLevelMax.text = GameMessage.GetLang("BuildingInfoLevelMax");
            goConversion.SetActive(false);
            txtConversionRatioMax.gameObject.SetActive(true);
            txtConversionRatioMax.text = StringUtil.StringBuild(rha.attTransform.ToString("f1"), "%");
        }
        else
        {
            goSlotLevel.SetActive(true);
            txtSlotLevelMax.gameObject.SetActive(false);
            goConversion.SetActive(true);
            txtConversionRatioMax.gameObject.SetActive(false);

            // In this branch level is below maxLevel, so the next row is read at level + 1. At
            // level 2 the labels read the localized arrayDes followed by +2 and +3, and the ratios
            // come from the level 2 and level 3 rows.
            RefHeroArray rhaNext = level + 1 > biz.maxLevel ? new RefHeroArray() :
                RefHeroArray.GetRefData(biz.selectedMainSlot, biz.selectedViceSlot, level + 1);

            txtSlotLevelNow.text = StringUtil.StringBuild(GameMessage.GetLang(rha.arrayDes), "+", level);
            txtSlotLevelNext.text = StringUtil.StringBuild(GameMessage.GetLang(rhaNext.arrayDes), "+", level + 1);
            txtConversionRatioNow.text = StringUtil.StringBuild(rha.attTransform.ToString("f1"), "%");
            txtConversionRatioNext.text = StringUtil.StringBuild(rhaNext.attTransform.ToString("f1"), "%");
        }

        // The reward line depends on biz.reachedLastCondition, not on the slot level. Once that
        // flag is set, the bonus text is emptied and only the max message is shown.
        if (biz.reachedLastCondition)
        {
            txtSlotLevelExtraReward.text = string.Empty;
            txtSlotLevelExtraCondition.text = GameMessage.GetLang("challengeStarRewardMax");
        }
        else
        {
            // The next condition's row supplies the bonus. Attribute types whose integer value is
            // above 21 are shown as percentages: attValue is scaled by 0.01 and printed with two
            // decimals, so 250 becomes 2.50%. Other types print the raw value. The condition line
            // uses arrayNum and arrayLevel from the same row.
            RefHeroArrayResTrain rAttr = RefHeroArrayResTrain.GetRefData(biz.nextCondition);
            ActorPropertyType type = rAttr.attType;
            bool percent = (int) type > 21;
            string attrValue = !percent ? rAttr.attValue.ToString() : StringUtil.StringBuild(
                (rAttr.attValue * 0.01f).ToString("f2"), "%");
            string attrStr = GameMessage.GetLang(rAttr.restrainDes, type, attrValue);
            txtSlotLevelExtraReward.text = attrStr;
            txtSlotLevelExtraCondition.text = GameMessage.GetLang("ArrayUpgradeTips" , 
                rAttr.arrayNum , rAttr.arrayLevel);
        }
        
    }

    /// <summary>
    /// 槽位升级花费
    /// </summary>
    private void DrawUpgradeCost()
    {
        // nor is true only when the slot is unlocked and below maxLevel. goMax and goLock follow
        // their own flags independently, so a locked slot at max level shows both.
        int level = biz.GetViceSlotLevel(biz.selectedMainSlot, biz.selectedViceSlot);
        bool lo = !HeroArrayBiz.IsViceSlotUnLock(biz.selectedMainSlot, biz.selectedViceSlot);
        bool max = level >= biz.maxLevel;
        bool nor = !max && !lo;
        txtCostCount.gameObject.SetActive(nor);
        itemCost.gameObject.SetActive(nor);
        btnDiamondReplace.gameObject.SetActive(nor);
        goDiamondCost.gameObject.SetActive(nor);
        btnUpgradeSlot.gameObject.SetActive(nor);
        goMax.SetActive(max);
        goLock.SetActive(lo);
        if (nor)
        {
            // The cost comes from the row at the current level. With 3 of 5 items owned, the text
            // reads 3/5 in red and the diamond button stays visible. The button is hidden again
            // whenever owned items already cover the cost.
            RefHeroArray rha = RefHeroArray.GetRefData(biz.selectedMainSlot, biz.selectedViceSlot, level);
            int count = ItemManager.Instance.GetItemNum(rha.itemID);
            txtCostCount.text = StringUtil.StringBuild(count, "/", rha.itemNum);
            txtCostCount.color = count >= rha.itemNum ? Constant.CatColorWhite : Constant.CatColorRed;
            itemCost.Init(rha.itemID, rha.itemNum).ShowCount(false).ShowName(false);
            btnDiamondReplace.gameObject.SetActive(count < rha.itemNum);
            imgDiamondReplaceMask.gameObject.SetActive(biz.diamondReplace);
            goDiamondCost.SetActive(biz.diamondReplace);
            txtUpgradeTip.gameObject.SetActive(!biz.diamondReplace);
            // Diamonds are priced for the shortfall only, rha.itemNum - count, the same way
            // SwitchDiamondReplace prices them.
            if (biz.diamondReplace)
            {
                int needDiamond = biz.CalculateDiamondReplaceNeed(rha.itemNum - count);
                int hasDiamond = CurrencyMgr.Instance.Data.GetCurrency(ItemType.Diamond);
                txtDiamondCost.text = needDiamond.ToString();
                txtDiamondCost.color = hasDiamond < needDiamond ? Constant.CatColorRed : 
                    Constant.CatColorWhite;
            }
        }

    }
    
    /// <summary>
    /// Each widget receives the whole biz; widget i is the one bound to Go_Hero{i} in OnInitGUI.
    /// </summary>
    private void DrawMainHeroes(HeroArrayMainHeroBehavior[] _mainHeroes)
    {
        for (int i = 0; i < _mainHeroes.Length; i++)
        {
            _mainHeroes[i].Display(biz);
        }
    }

    private void DrawViceHeroes(HeroArrayViceHeroBehavior[] _viceHeroes)
    {
        for (int i = 0; i < _viceHeroes.Length; i++)
        {
            _viceHeroes[i].Display(biz);
        }
    }

    /// <summary>
    /// 显示属性
    /// </summary>
    private void DrawPropertys(Text[] _behaviors, HeroArrayProperty[] _propertys)
    {
        // Texts beyond the property count are hidden, and properties beyond the text count are
        // never shown. With 3 properties and 5 texts, texts 0 to 2 show values and texts 3 and 4
        // are hidden.
        for (int i = 0; i < _behaviors.Length; i++)
        {
            var textCtrl = _behaviors[i];
            if (i < _propertys.Length)
            {
                textCtrl.gameObject.SetActive(true);
                textCtrl.text = _propertys[i].value.ToString();
            }
            else
            {
                textCtrl.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 升级槽位错误处理
    /// </summary>
    /// <param name="_error"></param>
    private void ProcessUpgradeSlotError(int _error)
    {
        // need is the row for level + 1, so the team level in code 3 and the item in code 4 come
        // from the next level's row. Code 1 only logs, 2 shows the max level tip, 3 shows the team
        // level requirement, and 4 and 5 hand off to item and diamond shortage handling; any other
        // code does nothing.
        int level = biz.GetViceSlotLevel(biz.selectedMainSlot, biz.selectedViceSlot);
        RefHeroArray need = RefHeroArray.GetRefData(biz.selectedMainSlot, biz.selectedViceSlot, level + 1);
        switch (_error)
        {
            case 1:
                CatDebugger.Log("槽位没解锁");
                break;
            case 2:
                GameMessage.TipsMessage(GameMessage.GetLang("ArrayMaxLevelTips"));
                break;
            case 3:
                GameMessage.TipsMessage(GameMessage.GetLang("HeroArrayUpgradeLimitByTeamLevel", 
                    need.playerLevel));
                break;
            case 4:
                ItemManager.Instance.ProcessItemLack(need.itemID);
                break;
            case 5:
                ItemManager.Instance.ProcessCurrencyLack(ItemType.Diamond);
                break;
        }
    }

    /// <summary>
    /// 相应英雄战力改变
    /// </summary>
    /// <param name="_heroId"></param>
    /// <param name="_oldPower"></param>
    private void OnHeroPowerChange(int _heroId , int _oldPower)
    {
        // Only a rise in power triggers the notification, starting from the powerUpShow position
        // with its y value raised by one unit; equal or lower power shows nothing.
        int currPower = HeroModule.BizHero.GetBoHeroData(_heroId).fightPower;
        if (currPower > _oldPower)
        {
            Vector3 startPos = powerUpShow.position.SetY(powerUpShow.position.
                y + 1f);
            GameMessage.CombatPowerChangeNotify(_oldPower, currPower, startPos, false);
        }
    }
}
