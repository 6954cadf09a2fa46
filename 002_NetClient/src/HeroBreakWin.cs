/*
 * Shows a hero's break screen: the current and next break level, the attribute gains, the talent
 * unlocks and the items, currency and hero level the next break needs. On setup, the widgets are
 * bound once; the window's biz object supplies the hero id and attribute queries, while static
 * reference tables supply the per-level costs and bonuses. RefreshBreakRequirement and
 * RefreshBreakEarnings rebuild the screen at startup and after each successful break. The break
 * button snapshots five attributes and asks the biz to break. A failure code is routed to a tip or
 * to an item acquisition window. On success, the before and after values are passed to the upgrade
 * success window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class HeroBreakWin : UIBaseWindow, IEscapeClickHandler
{
    #region Widget
    /// <summary>
    /// Declared alongside the other widgets but not assigned or read in the code shown.
    /// </summary>
    private Text txtTalent;
    private Text txtBreakLevelNow;
    private Text txtBreakLevelNext;
    private Text txtLevelRequirement;
    private Text txtCurrencyRequirement;
    private Image imgCurrencyRequirement;
    private GameObject goOperate;
    private GameObject goMaxBreakLevel;
    /// <summary>
    /// Five panels in fixed order: max HP, physical attack, magic attack, physical defense, magic
    /// defense; RefreshBreakEarnings writes them by these indexes.
    /// </summary>
    private BasePropertyShowPanel[] basePropertyPanelSet;
    private TalentPropertyShowPanel talentPropertyPanel;
    /// <summary>
    /// Shows the optional third required item, itemId[2] of the next break row; it is hidden when
    /// the row lists only two items.
    /// </summary>
    private BreakRequireItemPanel otherItemNeedPanel;
    /// <summary>
    /// Shows the break stone, itemId[1] of the next break row; itemId[0] is the currency, which is
    /// shown in the cost text instead.
    /// </summary>
    private BreakRequireItemPanel breakStonePanel;
    /// <summary>
    /// Shows the equipment the next break needs, always with a required count of 1, and is hidden
    /// when the row has no equipment.
    /// </summary>
    private BreakRequireItemPanel equipNeedPanel;
    private ScrollRect scrollRectTalent;
    private Button btnBreak;
    private Image imgBreak;
    private Text txtBreakLevelTip;
    private Button btnClose;
    #endregion

    #region Member
    /// <summary>
    /// Holds the five attribute snapshots between a break click and its callback: BtnBreak_OnClick
    /// fills Type and ValueBefore, and HeroBreakCallBack fills ValueNow, using the same index order
    /// as basePropertyPanelSet.
    /// </summary>
    private HeroUpgradeSuccessBiz.PromoteProperty[] promotePropertyArray;
    #endregion var

    #region Member
    /// <summary>
    /// The live gold or diamond subscription that keeps the cost text coloured; at most one is
    /// kept, because RefreshBreakRequirement disposes the old one before subscribing again.
    /// </summary>
    private IDisposable currencySubscribe;
    /// <summary>
    /// The window's biz object, cast in AddSubscribe; every refresh and button handler reads the
    /// hero id and attributes through it, so they need it to be set first.
    /// </summary>
    private HeroBreakBiz biz;
    #endregion



    #region 系统函数

    /// <summary>
    /// Binds every widget by hierarchy path; a path that no longer exists in the prefab makes
    /// transform.Find return null, and the following .gameObject then throws.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        txtBreakLevelNow                        = gameObject.GetChildControl<Text>("Go_HeroBreak/Go_Attribute/Go_Before/Txt_Before");
        txtBreakLevelNext                       = gameObject.GetChildControl<Text>("Go_HeroBreak/Go_Attribute/Go_After/Txt_After");
        txtLevelRequirement                     = gameObject.GetChildControl<Text>("Go_HeroBreak/Go_Operate/Txt_Unlock");
        txtCurrencyRequirement                  = gameObject.GetChildControl<Text>("Go_HeroBreak/Go_Operate/Go_Cost/Txt_Num");
        imgCurrencyRequirement                  = gameObject.GetChildControl<Image>("Go_HeroBreak/Go_Operate/Go_Cost/Img_Icon");
        goOperate                               = transform.Find("Go_HeroBreak/Go_Operate").gameObject;
        goMaxBreakLevel                         = transform.Find("Go_HeroBreak/Go_BreakMax").gameObject;

        // The count of five must match both the Go_Attribute0..4 children in the prefab and the
        // five indexes used in RefreshBreakEarnings.
        basePropertyPanelSet = new BasePropertyShowPanel[5];
        for (int i = 0; i < basePropertyPanelSet.Length; i++)
        {
            basePropertyPanelSet[i] = new BasePropertyShowPanel();
            string goName = string.Empty;
            // Appends the loop index to the path, giving Go_Attribute0 through Go_Attribute4.
            goName = StringUtil.StringBuild("Go_HeroBreak/Go_Attribute/Go_AttributeList/Go_Attribute", i);
            basePropertyPanelSet[i].BindController(transform.Find(goName).gameObject);
        }

        talentPropertyPanel                    = new TalentPropertyShowPanel();
        talentPropertyPanel.BindController(transform.Find("Go_HeroBreak/Go_Preview/Go_ScrollRect/Go_Layout").gameObject);
        scrollRectTalent                       = UGUITool.GetChildControl<ScrollRect>(gameObject, "Go_HeroBreak/Go_Preview/Go_ScrollRect");

        breakStonePanel                         = new BreakRequireItemPanel();
        breakStonePanel.BindController(transform.Find("Go_HeroBreak/Go_Operate/Go_ItemList/Go_Item0").gameObject);

        otherItemNeedPanel                      = new BreakRequireItemPanel();
        otherItemNeedPanel.BindController(transform.Find("Go_HeroBreak/Go_Operate/Go_ItemList/Go_Item1").gameObject);

        equipNeedPanel                          = new BreakRequireItemPanel();
        equipNeedPanel.BindController(transform.Find("Go_HeroBreak/Go_Operate/Go_ItemList/Go_Item2").gameObject);


        btnBreak                                = gameObject.GetChildControl<Button>("Go_HeroBreak/Go_Operate/Btn_Break");
        imgBreak                                = gameObject.GetChildControl<Image>("Go_HeroBreak/Go_Operate/Btn_Break/Img_Add");
        txtBreakLevelTip                        = gameObject.GetChildControl<Text>("Go_HeroBreak/Go_Operate/Btn_Break/Text");
        btnClose                                = gameObject.GetChildControl<Button>("Go_HeroBreak/Btn_Close");

        // Allocated once and reused by every break, so each click overwrites the previous
        // snapshot.
        promotePropertyArray                    = new HeroUpgradeSuccessBiz.PromoteProperty[5];
    }

    /// <summary>
    /// Resets the talent list to its top whenever the window is about to open, keeping the
    /// horizontal position as it is.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // A vertical normalized position of 1 is the top of a Unity ScrollRect.
        scrollRectTalent.normalizedPosition = new Vector2(scrollRectTalent.normalizedPosition.x, 1);
    }

    /// <summary>
    /// Fetches the biz before InitInfo, because both refresh methods read biz.HeroId.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        this.biz                    = windowBiz as HeroBreakBiz;

        InitInfo();
    }

    /// <summary>
    /// Adds the button listeners and the item-count listeners when the window opens; OnPreClose
    /// removes the same set, so each open/close cycle adds and removes them once.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnBreak.onClick.AddListener(BtnBreak_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);

        // Init subscribes each panel to ItemManager stack changes; without the matching Dispose in
        // OnPreClose, the handlers would keep firing on a closed window.
        otherItemNeedPanel.Init();
        breakStonePanel.Init();
        equipNeedPanel.Init();
    }

    /// <summary>
    /// Undoes OnAfterOpen and also ends the currency subscription created by
    /// RefreshBreakRequirement.
    /// </summary>
    protected override void OnPreClose()
    {
        otherItemNeedPanel.Dispose();
        breakStonePanel.Dispose();
        equipNeedPanel.Dispose();

        btnBreak.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();

        if (null != currencySubscribe)
        {
            currencySubscribe.Dispose();
        }
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
    #endregion




    #region 按钮事件

    /// <summary>
    /// Records the five attribute values before the break so the success window can compare them
    /// with the values after it.
    /// </summary>
    private void BtnBreak_OnClick()
    {
        int heroId                  = biz.HeroId;
        int iRet                    = 0;

        // Values are read before RequestHeroBreak is called; reading them later could already
        // include the break's bonuses.
        promotePropertyArray[0].Type        = ActorPropertyType.MaxHp;
        promotePropertyArray[0].ValueBefore = biz.QueryHeroAttributeValue(ActorPropertyType.MaxHp);
        promotePropertyArray[1].Type        = ActorPropertyType.PhysAtk;
        promotePropertyArray[1].ValueBefore = biz.QueryHeroAttributeValue(ActorPropertyType.PhysAtk);
        promotePropertyArray[2].Type        = ActorPropertyType.MagicAtk;
        promotePropertyArray[2].ValueBefore = biz.QueryHeroAttributeValue(ActorPropertyType.MagicAtk);
        promotePropertyArray[3].Type        = ActorPropertyType.PhysDef;
        promotePropertyArray[3].ValueBefore = biz.QueryHeroAttributeValue(ActorPropertyType.PhysDef);
        promotePropertyArray[4].Type        = ActorPropertyType.MagicDef;
        promotePropertyArray[4].ValueBefore = biz.QueryHeroAttributeValue(ActorPropertyType.MagicDef);


        // A false return means the request was refused, and iRet then holds the reason code that
        // ProcessorError turns into a tip or an acquisition window; on success the screen is
        // handled in HeroBreakCallBack.
        if (biz.RequestHeroBreak(heroId, HeroBreakCallBack, out iRet))
        {
        }
        else
        {
            ProcessorError(iRet);
        }
    }

    private void BtnClose_OnClick()
    {
        // Closes the window by its own class name, which is the name it was opened under.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
    }

    #endregion




    #region 业务函数

    /// <summary>
    /// Receives the break outcome; on success it refreshes the screen first, then reads the
    /// post-break attributes and opens the success window with both snapshots.
    /// </summary>
    private void HeroBreakCallBack(bool _ok)
    {

        if (_ok)
        {
            // Refreshing first moves the requirement panels and previews on to the next level. At
            // the maximum level it hides the operate section instead.
            RefreshBreakRequirement();
            RefreshBreakEarnings();

            // These values are read after the break, so for each of the five attributes ValueNow
            // minus ValueBefore is the gain shown in the success window.
            promotePropertyArray[0].ValueNow        = biz.QueryHeroAttributeValue(ActorPropertyType.MaxHp);
            promotePropertyArray[1].ValueNow        = biz.QueryHeroAttributeValue(ActorPropertyType.PhysAtk);
            promotePropertyArray[2].ValueNow        = biz.QueryHeroAttributeValue(ActorPropertyType.MagicAtk);
            promotePropertyArray[3].ValueNow        = biz.QueryHeroAttributeValue(ActorPropertyType.PhysDef);
            promotePropertyArray[4].ValueNow        = biz.QueryHeroAttributeValue(ActorPropertyType.MagicDef);

            // The fourth argument is a freshly constructed PromoteProperty passed alongside the
            // five-entry array.
            HeroUpgradeSuccessBiz promoteBiz        = new HeroUpgradeSuccessBiz(biz.HeroId
                                                                                , UpgradeSuccessType.BreakLevel
                                                                                , promotePropertyArray
                                                                                , new HeroUpgradeSuccessBiz.PromoteProperty());
            Singleton<UIWindowController>.Instance.OpenWindow("HeroUpgradeSuccessWin", promoteBiz, null);
        }
        else
        {
            CatDebugger.Log("突破失败!");
        }

    }

    /// <summary>
    /// Builds the whole screen from the current break level; the same two calls are repeated after
    /// a successful break.
    /// </summary>
    private void InitInfo()
    {
        RefreshBreakRequirement();
        RefreshBreakEarnings();
    }

    /// <summary>
    /// Re-reads the next break row on every gold change and colours the cost red when the held
    /// amount is below itemNum[0]; for example, holding 800 against a cost of 1000 shows red.
    /// </summary>
    private void OnGoldChange(int _count)
    {
        int heroId                  = biz.HeroId;
        int nextHeroBreakLevel      = biz.GetHeroBreakLevel(heroId) + 1;

        // Uses the row for the current break level plus one, matching the row
        // RefreshBreakRequirement used to choose this subscription.
        RefHeroBreachSet refDataExt = RefHeroBreachSet.GetRefData(heroId, nextHeroBreakLevel);

        int needNum                 = refDataExt.itemNum[0];
        txtCurrencyRequirement.text = needNum.ToString();
        txtCurrencyRequirement.color = (_count < needNum) ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    /// <summary>
    /// Same check as OnGoldChange but fed by the diamond count; it is subscribed when the next
    /// break's currency item is a diamond.
    /// </summary>
    private void OnDiamondChange(int _count)
    {
        int heroId                  = biz.HeroId;
        int nextHeroBreakLevel      = biz.GetHeroBreakLevel(heroId) + 1;
        RefHeroBreachSet refDataExt = RefHeroBreachSet.GetRefData(heroId, nextHeroBreakLevel);
        int needNum                 = refDataExt.itemNum[0];
        txtCurrencyRequirement.text = needNum.ToString();
        txtCurrencyRequirement.color = (_count < needNum) ? Constant.CatColorRed : Constant.CatColorWhite;
    }


    /// <summary>
    /// Sets up the operate section for the next break: it picks the currency subscription, shows
    /// the level gate on the button, and fills the item and equipment panels, or shows the
    /// max-level marker instead.
    /// </summary>
    private void RefreshBreakRequirement()
    {
        int heroId                                              = biz.HeroId;
        int currHeroBreakLevel                                  = biz.GetHeroBreakLevel(heroId);
        RefHeroBreachSet refDataExt                             = null;
        RefHeroBreachSet nextRefDataExt                         = null;

        // 当前突破级别
        if (currHeroBreakLevel > 0)
        {
            // Loaded only when the hero has broken at least once; it is not read later in this
            // method.
            refDataExt                                          = RefHeroBreachSet.GetRefData(heroId, currHeroBreakLevel);
        }
        // 当前英雄下一个级别
        if(currHeroBreakLevel >= biz.MaxHeroBreakLevel)
        {
            // At the maximum level there is no next row, so the current row is loaded instead.
            nextRefDataExt                                      = RefHeroBreachSet.GetRefData(heroId, currHeroBreakLevel);
        }
        else
        {
            nextRefDataExt                                      = RefHeroBreachSet.GetRefData(heroId, currHeroBreakLevel + 1);
        }

        // 英雄达成最大突破级别
        if(currHeroBreakLevel >= biz.MaxHeroBreakLevel)
        {
            // No cost is shown at max level, so the currency listener is ended here.
            if (null != currencySubscribe)
            {
                currencySubscribe.Dispose();
            }

            goOperate.SetActive(false);
            goMaxBreakLevel.SetActive(true);
        }
        else
        {
            goOperate.SetActive(true);
            goMaxBreakLevel.SetActive(false);
                
            // 货币需求
            RefUniformItem refUniformItemExt            = RefUniformItem.GetRefdata(nextRefDataExt.itemId[0]);
            // Disposing before resubscribing keeps a single listener across repeated refreshes;
            // without it, each break would leave another subscription writing the cost text.
            if (null!=currencySubscribe)
            {
                currencySubscribe.Dispose();
            }
            // Currency types other than gold and diamond get no subscription, so the cost text is
            // not updated for them.
            switch(refUniformItemExt.ItemType)
            {
                case ItemType.Gold:
                    currencySubscribe                   = Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => { OnGoldChange(x); });
                    break;
                case ItemType.Diamond:
                    currencySubscribe                   = Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => { OnDiamondChange(x); });
                    break;
            }

            // 英雄等级需求
	        int currHeroLevel                           = HeroModule.BizHero.GetBoHeroData(heroId).level;
	        // The hero's level must reach needLv of the next row; for example, needLv 40 with a
	        // hero at level 35 shows the unlock-level tip and the gray button sprite.
	        int nextLevelRequirement                    = nextRefDataExt.needLv;
            if (currHeroLevel < nextLevelRequirement)
            {
                txtBreakLevelTip.text                   = GameMessage.GetLang("HeroBreakUnlockLevel",nextLevelRequirement);
                // The button only changes sprite here and stays clickable; a click then gets a
                // refusal code from RequestHeroBreak.
                RefIcon.SetSprite(imgBreak, "Btn_02_Gray_H");
            }
            else
            {
                txtBreakLevelTip.text                   = GameMessage.GetLang("$Win_HeroBreak_06");
                RefIcon.SetSprite(imgBreak, "Btn_02_brown_H");
            }

            // 突破道具需求
            breakStonePanel.DisplayInfo(nextRefDataExt.itemId[1], nextRefDataExt.itemNum[1]);

            // Rows with only the currency and break stone have two entries, so the third item
            // panel is hidden.
            if(nextRefDataExt.itemId.Count > 2)
            {
                otherItemNeedPanel.SetActive(true);
                otherItemNeedPanel.DisplayInfo(nextRefDataExt.itemId[2], nextRefDataExt.itemNum[2]);
            }
            else
            {
                otherItemNeedPanel.SetActive(false);
            }
            
            // 突破装备需求
            if(nextRefDataExt.equipId > 0)
            {
                equipNeedPanel.SetActive(true);
                equipNeedPanel.DisplayInfo(nextRefDataExt.equipId, 1);
            }
            else
            {
                equipNeedPanel.SetActive(false);
            }
            
        }

    }

    /// <summary>
    /// Fills the current and next level labels and the five attribute previews, then colours the
    /// talent list by the current break level.
    /// </summary>
    private void RefreshBreakEarnings()
    {
        int heroId                                          = biz.HeroId;
        int currHeroBreakLevel                              = biz.GetHeroBreakLevel(heroId);

        // Clamped to the configured HeroBreakMaxLevel, so at max level the "next" label and
        // bonuses are those of the current level.
        int nextLevel                                       = Mathf.Clamp(currHeroBreakLevel + 1,
                                                                    0, RefGeneral.GetIntValue("HeroBreakMaxLevel", 0));
        RefActor heroInfo                                   = RefActor.GetRefData(heroId);
        string heroName                                     = GameMessage.GetLang(heroInfo.Name);
        RefHeroBreachSet refDataExt                         = null;
        // Level 0 has no row, so refDataExt stays null and the bonus differences below start from
        // 0.
        if (currHeroBreakLevel > 0)
        {
            refDataExt                                      = RefHeroBreachSet.GetRefData(heroId, currHeroBreakLevel);
        }
        // Unlike RefreshBreakRequirement, this always loads a row for nextLevel, so the table must
        // have a row for the clamped level.
        RefHeroBreachSet nextRefDataExt                     = RefHeroBreachSet.GetRefData(heroId, nextLevel);

        txtBreakLevelNow.text                               = StringUtil.StringBuild(heroName, " +", currHeroBreakLevel);
        txtBreakLevelNext.text                              = StringUtil.StringBuild(heroName, " +", nextLevel);

        int currHpValue                                     = biz.QueryHeroAttributeValue(ActorPropertyType.MaxHp);
        // Gain = basic value × (next percent − current percent) × 0.0001, truncated toward zero by
        // the int cast, plus (next flat − current flat). For example, basic HP 2000, percents 300
        // then 500, flat 50 then 80: 2000 × 200 × 0.0001 = 40, plus 30, for a total of 70.
        int addHpValue                                      = (int)(biz.QueryHeroBasicAttribute(ActorPropertyType.MaxHp) * 
                                                                (nextRefDataExt.maxHpPer - (refDataExt == null ? 0 : refDataExt.maxHpPer)) 
                                                                * 0.0001f) + 
                                                                nextRefDataExt.maxHpBase - (refDataExt == null ? 0 : refDataExt.maxHpBase);

        int currPhysAtkValue                                = biz.QueryHeroAttributeValue(ActorPropertyType.PhysAtk);
        // Same formula as HP: the percent fields are in ten-thousandths of the basic (not total)
        // attribute, and the flat fields add directly.
        int addPhysAtkValue                                 = (int)(biz.QueryHeroBasicAttribute(ActorPropertyType.PhysAtk) * 
                                                                (nextRefDataExt.physAtkPer - (refDataExt == null ? 0 : refDataExt.physAtkPer)) 
                                                                * 0.0001f) + 
                                                                nextRefDataExt.physAtkBase - (refDataExt == null ? 0 : refDataExt.physAtkBase);

        int currMagicAtkValue                               = biz.QueryHeroAttributeValue(ActorPropertyType.MagicAtk);
        int addMagicAtkValue                                = (int)(biz.QueryHeroBasicAttribute(ActorPropertyType.MagicAtk) * 
                                                                (nextRefDataExt.magicAtkPer - (refDataExt == null ? 0 : refDataExt.magicAtkPer)) 
                                                                * 0.0001f) + 
                                                                nextRefDataExt.magicAtkBase - (refDataExt == null ? 0 : refDataExt.magicAtkBase);

        int currPhysDefValue                                = biz.QueryHeroAttributeValue(ActorPropertyType.PhysDef);
        int addPhysDefValue                                 = (int)(biz.QueryHeroBasicAttribute(ActorPropertyType.PhysDef) * 
                                                                (nextRefDataExt.physDefPer - (refDataExt == null ? 0 : refDataExt.physDefPer)) 
                                                                * 0.0001f) + 
                                                                nextRefDataExt.physDefBase - (refDataExt == null ? 0 : refDataExt.physDefBase);

        int currMagicDefValue                               = biz.QueryHeroAttributeValue(ActorPropertyType.MagicDef);
        int addMagicDefValue                                = (int)(biz.QueryHeroBasicAttribute(ActorPropertyType.MagicDef) * 
                                                                (nextRefDataExt.magicDefPer - (refDataExt == null ? 0 : refDataExt.magicDefPer)) 
                                                                * 0.0001f) + 
                                                                nextRefDataExt.magicDefBase - (refDataExt == null ? 0 : refDataExt.magicDefBase);

        // Each panel shows the current total beside the current total plus the predicted gain.
        basePropertyPanelSet[0].DisplayProperty(currHpValue, currHpValue + addHpValue);
        basePropertyPanelSet[1].DisplayProperty(currPhysAtkValue, currPhysAtkValue + addPhysAtkValue);
        basePropertyPanelSet[2].DisplayProperty(currMagicAtkValue, currMagicAtkValue + addMagicAtkValue);
        basePropertyPanelSet[3].DisplayProperty(currPhysDefValue, currPhysDefValue + addPhysDefValue);
        basePropertyPanelSet[4].DisplayProperty(currMagicDefValue, currMagicDefValue + addMagicDefValue);

        // The talent list is greyed from the current break level onward.
        talentPropertyPanel.DisplayTalent(heroId, currHeroBreakLevel);
    }

    /// <summary>
    /// Turns a RequestHeroBreak refusal code into feedback: a tip, a currency-lack prompt, or an
    /// acquisition window for the missing item; codes outside 1 to 8 do nothing.
    /// </summary>
    private void ProcessorError(int _error)
    {
        int heroId                      = biz.HeroId;
        int currHeroBreakLevel          = biz.GetHeroBreakLevel(heroId);
        RefHeroBreachSet refDataExt     = null;
        // The hero's own card shard item, used when code 5 reports too few shards.
        int refCardShardId              = RefCardShard.GetItemIdFromHeroId(heroId);
        // Picks the same row as RefreshBreakRequirement, so the item ids here match the ones shown
        // on the panels.
        if(currHeroBreakLevel >= biz.MaxHeroBreakLevel)
        {
            refDataExt                  = RefHeroBreachSet.GetRefData(heroId, currHeroBreakLevel);
        }
        else
        {
            refDataExt                  = RefHeroBreachSet.GetRefData(heroId, currHeroBreakLevel + 1);
        }
        
        var error                       = _error;
        switch(error)
        {
            case 1:     // 等级不够
                GameMessage.TipsMessage(GameMessage.GetLang("HeroBreakNoLV"), 200, 1f);
                break;

            case 2:     // 没钱
                Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Gold);
                break;

            case 3:     // 没钻石
                Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Diamond);
                break;

            case 4:     // 突破道具不够
                // ItemAcquiringWayWin reads a static ItemId, so it must be set before the window
                // is opened.
                ItemAcquiringWayWin.ItemId      = refDataExt.itemId[1];
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
                break;

            case 5:     // 角色魂卡不够
                ItemAcquiringWayWin.ItemId      = refCardShardId;
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
                break;

            case 6:     // 突破级别满级
                GameMessage.TipsMessage("Max Level", 200, 1f);
                break;

            case 7:     // 装备不够
                ItemAcquiringWayWin.ItemId      = refDataExt.equipId;
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
                break;

            case 8:     //其他道具不够
                // This indexing relies on the row having a third item, which is when
                // otherItemNeedPanel was shown.
                ItemAcquiringWayWin.ItemId      = refDataExt.itemId[2];
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
                break;
        }
    }

    #endregion





    #region 接口
    /// <summary>
    /// Handles the escape key only when the window is fully open. A true return means the key was
    /// used and closed the window; any other state returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if(this.windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
    #endregion




    #region BasePropertyShowPanel
    /// <summary>
    /// Pairs two number texts under one attribute row, showing the value before and after the
    /// break.
    /// </summary>
    public class BasePropertyShowPanel
    {
        private GameObject parent;

        private Text txtOld;
        private Text txtNew;

        public BasePropertyShowPanel() { }

        /// <summary>
        /// Must be called before DisplayProperty or SetActive, since both use the fields set here.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            parent                                              = _parent;
            txtOld                                              = parent.GetChildControl<Text>("Txt_Num0");
            txtNew                                              = parent.GetChildControl<Text>("Txt_Num1");
        }

        public void SetActive(bool _active)
        {
            parent.SetActiveEx(_active);
        }

        public void DisplayProperty(int _value01, int _value02)
        {
            txtOld.text                                         = _value01.ToString();
            txtNew.text                                         = _value02.ToString();
        }
    }
    #endregion




    #region TalentPropertyShowPanel
    /// <summary>
    /// Holds a fixed list of talent rows, one per break level, each describing the bonus that level
    /// unlocks.
    /// </summary>
    public class TalentPropertyShowPanel
    {
        /// <summary>
        /// The row count bound in BindController and iterated in DisplayTalent; it must match the
        /// Go_Preview0..17 children in the prefab.
        /// </summary>
        private const int MaxBreakLevel     = 18;

        private GameObject parent;

        private Text[] txtTalentArray;

        public TalentPropertyShowPanel() { }

        public void BindController(GameObject _parent)
        {
            parent                          = _parent;

            txtTalentArray                  = new Text[MaxBreakLevel];
            for (int i = 0; i < MaxBreakLevel; i++)
            {
                txtTalentArray[i]           = parent.GetChildControl<Text>(string.Format("Go_Preview{0}/Txt_Attribute", i));
            }
        }

        /// <summary>
        /// DisplayTalent indexes the hero's talent list by row, so the list must have an entry for
        /// each of the rows. Rows below the break level are white (unlocked) and the rest gray; for
        /// example, at break level 3, rows 0 to 2 are white and rows 3 onward are gray.
        /// </summary>
        public void DisplayTalent(int _heroId, int _breakLevel)
        {
            List<RefHeroTalentSet> refHeroTalentSet     = RefHeroTalentSet.GetAllRefDataByHeroId(_heroId);
            for(int i = 0; i < txtTalentArray.Length; i++)
            {
                txtTalentArray[i].text                  = MakeTalentDescription(refHeroTalentSet[i]);
                txtTalentArray[i].color                 = (i >= _breakLevel) ? Constant.CatColorGray : Constant.CatColorWhite;
            }
        }

        /// <summary>
        /// Builds one talent line from the break-number title plus a bonus text. The bonus comes
        /// from the first source that has data: flat varValue entries, then varPer percentages,
        /// then the team buff.
        /// </summary>
        private string MakeTalentDescription(RefHeroTalentSet _talent)
        {
            string result                               = string.Empty;
            string addLangId                            = GameMessage.GetLang("HeroBreakAdd");
            string partTitle                            = StringUtil.StringBuild(GameMessage.GetLang("HeroBreakActivate"),
                                                                GameMessage.GetLang("HeroBreakNo", _talent.breakId));
            string description                          = string.Empty;

            if (_talent.varValue.Count > 0)
            {
                for (int i = 0; i < _talent.varValue.Count; i++)
                {
                    // When isPercent is non-zero, varValue is read in ten-thousandths and shown as
                    // a percent with one decimal; for example, 250 × 0.0001 × 100 gives 2.5%.
                    if(_talent.isPercent == 0)
                    {
                        // Each entry appends its property name, the add text and its value with no
                        // separator, so several entries run together in one string.
                        description                     += StringUtil.StringBuild(GameMessage.GetLang(_talent.varValueList[i].ToString()), 
                                                                addLangId, _talent.varValue[i]);
                    }
                    else
                    {
                        description                     += StringUtil.StringBuild(GameMessage.GetLang(_talent.varValueList[i].ToString()),
                                                                addLangId, (_talent.varValue[i] * 0.0001f * 100f).ToString("f1"),"%");
                    }
                    
                }
            }
            else if(_talent.varPer.Count > 0)
            {
                for (int i = 0; i < _talent.varPer.Count; i++)
                {
                    // varPer is always shown as a percent, using the same ten-thousandths scaling.
                    description                         += StringUtil.StringBuild(GameMessage.GetLang(_talent.varPerList[i].ToString()),
                                                                addLangId, (_talent.varPer[i] * 0.0001f * 100f).ToString("f1"), "%");
                }
            }
            else
            {
                // With no value or percent lists, the talent is described as the team buff
                // referenced by teamBuffId.
                RefBuffInfo refBuffInfoExt              = RefBuffInfo.GetRefData(_talent.teamBuffId);

                string refBuffInfoValue                 = string.Empty;
                // A positive flat Val is shown as it is; otherwise ValPer is shown rounded to a
                // whole number.
                if (refBuffInfoExt.Val > 0)
                {
                    refBuffInfoValue                    = refBuffInfoExt.Val.ToString();
                }
                else
                {
                    refBuffInfoValue                    = refBuffInfoExt.ValPer.ToString("f0");
                }

                description                             = StringUtil.StringBuild(GameMessage.GetLang("HeroBreakAll"),
                                                                GameMessage.GetLang(refBuffInfoExt.ChangeProperty.ToString()),
                                                                addLangId,
                                                                refBuffInfoValue);

            }

            result                                      = StringUtil.StringBuild(partTitle, description);

            return result;
        }
    }
    #endregion




    #region BreakRequireItemPanel
    /// <summary>
    /// Shows one required item as its icon, quality frame and an owned/required count. It greys the
    /// icon and offers an acquire button while the count is short, and keeps the count current
    /// through ItemManager stack events.
    /// </summary>
    public class BreakRequireItemPanel
    {
        private GameObject parent;
        private int itemId;

        private Image imgIcon;
        private Image imgFrame;
        private Text txtCount;
        private ImageEffect imageEffect;

        private Button btnAcquire;

        private int requireNum;

        /// <summary>
        /// Declared but not assigned or read in the code shown.
        /// </summary>
        HeroBreakBiz biz;

        public BreakRequireItemPanel() { }

        public void BindController(GameObject _parent)
        {
            parent                              = _parent;
            imgIcon                             = parent.GetChildControl<Image>("Img_Icon");
            imageEffect                         = parent.GetChildControl<ImageEffect>("Img_Icon");
            imgFrame                            = parent.GetChildControl<Image>("Img_Frame");
            txtCount                            = parent.GetChildControl<Text>("Txt_Num");
            btnAcquire                          = parent.GetChildControl<Button>("Btn_Add");
        }

        /// <summary>
        /// Init and Dispose must be called in pairs; each Init adds one more ItemStackChangeEvent
        /// handler.
        /// </summary>
        public void Init()
        {
            btnAcquire.onClick.AddListener(BtnAcquire_OnClick);

            Singleton<ItemManager>.Instance.ItemStackChangeEvent    += OnItemNumChange;
        }

        public void Dispose()
        {
            btnAcquire.onClick.RemoveAllListeners();

            Singleton<ItemManager>.Instance.ItemStackChangeEvent    -= OnItemNumChange;
        }

        public void SetActive(bool _active)
        {
            parent.SetActiveEx(_active);
        }

        /// <summary>
        /// Stores the item id and required count so OnItemNumChange can filter stack events and
        /// redraw the counter later.
        /// </summary>
        public void DisplayInfo(int _itemId, int _requireNum)
        {
            itemId                              = _itemId;
            requireNum                          = _requireNum;
            int currCount                       = Singleton<ItemManager>.Instance.GetItemNum(itemId);
            RefUniformItem refDataExt           = RefUniformItem.GetRefdata(itemId);

            RefIcon.SetSprite(imgIcon, refDataExt.Icon);
            
            // Only Normal and Shard frame types set a frame sprite; for any other type, the frame
            // keeps whatever sprite it had.
            switch ((ItemFrameType)refDataExt.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgFrame, string.Format("equipQualityFrame_{0}", refDataExt.Quality));
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgFrame, string.Format("shardQualityFrame_{0}", refDataExt.Quality));
                    break;
            }

            // Shown as owned/required, for example 3/5. It is red when owned is below required,
            // which also shows the acquire button and greys the icon.
            txtCount.text                       = StringUtil.StringBuild(currCount, "/", requireNum);
            txtCount.color                      = (currCount < requireNum) ? Constant.CatColorRed : Constant.CatColorWhite;

            this.btnAcquire.gameObject.SetActiveEx((currCount < requireNum));
            if(currCount < requireNum)
            {
                imageEffect.BeginGray();
            }
            else
            {
                imageEffect.EndGray();
            }
        }

        /// <summary>
        /// Opens the acquisition window for the item last passed to DisplayInfo.
        /// </summary>
        private void BtnAcquire_OnClick()
        {
            ItemAcquiringWayWin.ItemId          = itemId;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
        }

        /// <summary>
        /// Fires for every item stack change, so it first filters by the displayed item id. It then
        /// repeats the counter, colour, button and grey updates from DisplayInfo without reloading
        /// the icon.
        /// </summary>
        private void OnItemNumChange(ItemStack _itemStack)
        {
            if(_itemStack.Item.UniformRefdata.ItemID == itemId)
            {
                int currCount                   = Singleton<ItemManager>.Instance.GetItemNum(itemId);

                txtCount.text                   = StringUtil.StringBuild(currCount, "/", requireNum);
                txtCount.color                  = (currCount < requireNum) ? Constant.CatColorRed : Constant.CatColorWhite;

                this.btnAcquire.gameObject.SetActiveEx((currCount < requireNum));
                if(currCount < requireNum)
                {
                    imageEffect.BeginGray();
                }
                else
                {
                    imageEffect.EndGray();
                }
            }
        }
    }
    #endregion
}
