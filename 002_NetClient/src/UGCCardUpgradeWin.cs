/*
 * Shows an upgrade window for one monster or tile card held in UGCCardUpgradeBiz. It has a card
 * header with icon, frame, level, shard bar, cost and condition, and six attribute rows. The rows
 * show either the card's own stats or its team bonus, each with a green gain for the next level.
 * OnInitGUI binds the controls once, AddSubscribe takes biz and draws the first view through
 * InitWinInfo, OnAfterOpen attaches listeners and OnPreClose removes them. The upgrade button
 * checks upgradability and sends a request whose callback plays effects and redraws. The shared
 * upgradeEffectFlag array is written by every attribute draw and read by the callbacks before they
 * redraw.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UGCCardUpgradeWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// One attribute row bound to a child object of the attribute list. BindController must run
    /// before any Draw, PlayEffect, SetActive or Dispose call, because all of them work through the
    /// fields it sets.
    /// </summary>
    public class AttributeInfoPanel
    {
        private GameObject parent;
        private Image imgIcon;
        private Text txtValue;
        private Text txtName;
        private GameObject goEffectPoint;

        public AttributeInfoPanel() { }
        /// <summary>
        /// Finds icon, name, value text and effect anchor under the given row object by fixed child
        /// paths. Transform.Find returns null for a missing child, so the final .gameObject access
        /// throws if the row prefab lacks Go_UIEffect.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgIcon = parent.GetChildControl<Image>("Img_Icon");
            txtName = parent.GetChildControl<Text>("Txt_Name");
            txtValue = parent.GetChildControl<Text>("Go_Attribute/Txt_Basic");
            goEffectPoint = parent.transform.Find("Go_UIEffect").gameObject;
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Stops any effect on the anchor first, so that a second upgrade restarts the row effect
        /// rather than starting a new one on top of the old.
        /// </summary>
        public void PlayEffect()
        {
            Singleton<SFXPlay>.Instance.Stop(goEffectPoint);
            Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectPoint,
                         "E_UI_UGC_CardUpgrade_3", 1f, true, WindowType.Modal, 0);
        }

        /// <summary>
        /// Called for every row from the window's OnPreClose so that no row effect keeps playing
        /// after the window closes.
        /// </summary>
        public void Dispose()
        {
            Singleton<SFXPlay>.Instance.Stop(goEffectPoint);
        }
        /// <summary>
        /// Unlike the numeric variants, the value string is shown exactly as given, with no
        /// localization and no difference markup; only the name key goes through GetLang.
        /// </summary>
        public void DrawAttributeInfo(string _iconKey, string _name, string _value)
        {
            RefIcon.SetSprite(imgIcon, _iconKey);
            txtName.text = GameMessage.GetLang(_name);
            txtValue.text = _value;
        }

        /// <summary>
        /// Only a positive difference is shown. With now 1200 and dif 100 the text is 1200 followed
        /// by +100 between Constant.CatColorStringGreen and &lt;/color&gt;. A dif of 0 or below
        /// shows just 1200.
        /// </summary>
        public void DrawAttributeIntegerInfo(string _iconKey, string _name, int _now, int _dif)
        {
            RefIcon.SetSprite(imgIcon, _iconKey);
            txtName.text = GameMessage.GetLang(_name);
            txtValue.text = _dif > 0 ?
                string.Format("{0}{1}+{2}{3}", _now, Constant.CatColorStringGreen, _dif, "</color>") : _now.ToString();
        }

        /// <summary>
        /// The 0.0001 threshold keeps float rounding noise from showing a +0.0 gain. With now 2.5
        /// and dif 0.5 the text is 2.5 followed by a green +0.5, both with one decimal.
        /// </summary>
        public void DrawAttributeFloatInfo(string _iconKey, string _name, float _now, float _dif)
        {
            RefIcon.SetSprite(imgIcon, _iconKey);
            txtName.text = GameMessage.GetLang(_name);
            txtValue.text = _dif >= 0.0001f ?
                StringUtil.StringBuild(_now.ToString("f1"), Constant.CatColorStringGreen, "+",  _dif.ToString("f1"), "</color>") :
                _now.ToString("f1");
        }

        /// <summary>
        /// Same test as the float variant, but with a % after both numbers while a gain shows, so
        /// 12.5 and 2.5 give 12.5% then a green +2.5%. With no gain only the one-decimal number is
        /// written.
        /// </summary>
        public void DrawAttributePercentageInfo(string _iconKey, string _name, float _now, float _dif)
        {
            RefIcon.SetSprite(imgIcon, _iconKey);
            txtName.text = GameMessage.GetLang(_name);
            txtValue.text = _dif >= 0.0001f ?
                StringUtil.StringBuild(_now.ToString("f1"), "%", Constant.CatColorStringGreen, "+", _dif.ToString("f1"), "%", "</color>") :
                _now.ToString("f1");
        }
    }

    /// <summary>
    /// Codes returned through the out parameter of UGCCardUpgradeBiz.CheckUpgradable, and they must
    /// match the values it uses. ProcessUpgradeError and the Draw*Info methods compare against
    /// them, and any other code produces no message.
    /// </summary>
    private const int ErrorShard = 2;
    private const int ErrorGold = 3;
    private const int ErrorCastleLevel = 4;

    private Button btnUpgrade;//升级按钮
    private Image imgUpgrade;//升级按钮图片
    private Text txtUpgrade;//升级按钮文本
    
    private GameObject goUpgradeCost;//升级消耗文本
    private Text txtUpgradeCost;//升级消耗

    private GameObject goCondition;
    private GameObject goReward;
    private Text txtUpgradeEarnings;//升级奖励文本
    private Text txtLevelRequire;//升级要求玩家等级文本

    private Button btnClose;//关闭按钮

    private GameObject goCardInfo;//卡片信息组
    private Image imgIcon;//卡牌图片
    private Image imgFrame;//卡牌框
    private GameObject goCardUpgradeEffect;//卡牌升级特效

    private GameObject goPopulation;//出战回合数
    private Text txtPopulation;//出战回合数文本
    private Text txtLevel;//等级
    private Text txtName;//名字
    private Text txtType;//类型
    private Text txtDescription;//卡牌描述

    private Slider sldShardCount;//碎片
    private Text txtShardCount;//碎片数量
    private Image imgSliderFore;//进度条前景颜色

    private GameObject goResistSet;//抗性值组
    /// <summary>
    /// Indexes 0 to 3 hold poison, burn, bleed and plague resistance in the order DrawMonsterInfo
    /// writes them. The whole group is hidden for tiles and turrets.
    /// </summary>
    private Text[] txtResistSet = null; //抗性值文本集合 固定长度为4

    private GameObject goCardAttribute;//卡牌属性组
    /// <summary>
    /// What a row means depends on the draw method. In the monster, turret and team views, rows 0
    /// to 4 are HP, physical attack, magic attack, physical defense and magic defense, and row 5 is
    /// monster speed only. The tile card view uses rows 0 to 4 for the two attacks, dot damage,
    /// duration and interval.
    /// </summary>
    private AttributeInfoPanel[] attributePanelSet = null; //属性板子集合 固定长度为6

    private Toggle togCardAttribute;//卡牌自身属性
    private Toggle togTeamAttribute;//镇守队伍属性加成

    /// <summary>
    /// Parallel to attributePanelSet. Each Draw*Attribute method rewrites all six flags to mark the
    /// rows that would gain at the next level. The upgrade callbacks read them before redrawing, so
    /// the effects land on the rows that just increased.
    /// </summary>
    private bool[] upgradeEffectFlag;//升级特效播放标记

    /// <summary>
    /// Taken from windowBiz in AddSubscribe. Every draw method and handler reads cardInfo,
    /// maxLevel, castleLevel or upgradable from it, so it must be set before InitWinInfo or any
    /// listener runs.
    /// </summary>
    private UGCCardUpgradeBiz biz;

    #region overrides

    /// <summary>
    /// Binds every control once by its hierarchy path, so a renamed or moved child in the prefab
    /// breaks the binding here. The Find calls return null for a missing child, which makes their
    /// .gameObject access throw.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnUpgrade = this.gameObject.GetChildControl<Button>("Go_UGCCardInfo/Go_Info/Go_LayoutList/Btn_Upgrade");
        imgUpgrade = this.gameObject.GetChildControl<Image>("Go_UGCCardInfo/Go_Info/Go_LayoutList/Btn_Upgrade/Img_Btn");
        txtUpgrade = this.gameObject.GetChildControl<Text>("Go_UGCCardInfo/Go_Info/Go_LayoutList/Btn_Upgrade/Go_Layout/Text");
        goUpgradeCost = this.transform.Find("Go_UGCCardInfo/Go_Info/Go_LayoutList/Btn_Upgrade/Go_Layout/Go_Cost").gameObject;
        txtUpgradeCost = this.gameObject.GetChildControl<Text>("Go_UGCCardInfo/Go_Info/Go_LayoutList/Btn_Upgrade/Go_Layout/Go_Cost/Txt_Num");
        goCondition = this.transform.Find("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_Condition").gameObject;
        goReward = this.transform.Find("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_Condition/Go_Reward").gameObject;
        txtUpgradeEarnings = this.gameObject.GetChildControl<Text>("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_Condition/Go_Reward/Txt_Num");
        txtLevelRequire = this.gameObject.GetChildControl<Text>("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_Condition/Txt_LevelRequire");

        togCardAttribute = this.gameObject.GetChildControl<Toggle>("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_DetailList/Go_Toggle/Tog_CardAttribute");
        togTeamAttribute = this.gameObject.GetChildControl<Toggle>("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_DetailList/Go_Toggle/Tog_StatBonus");

        btnClose = this.gameObject.GetChildControl<Button>("Go_UGCCardInfo/Btn_Close");

        goCardInfo = transform.Find("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_ItemInfo").gameObject;
        imgIcon = UGUITool.GetChildControl<Image>(goCardInfo, "Go_Icon/Img_Icon");
        goCardUpgradeEffect = transform.Find("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_ItemInfo/Go_UIEffect").gameObject;

        goPopulation = goCardInfo.transform.Find("Go_Icon/Img_RoundNumbase").gameObject;
        txtPopulation = UGUITool.GetChildControl<Text>(goCardInfo, "Go_Icon/Img_RoundNumbase/Txt_RoundNum");
        txtName = UGUITool.GetChildControl<Text>(goCardInfo, "Go_Info/Txt_Name");
        txtLevel = UGUITool.GetChildControl<Text>(goCardInfo, "Go_Info/Txt_Level");
        txtDescription = UGUITool.GetChildControl<Text>(goCardInfo, "Txt_Interduce");
        txtType = UGUITool.GetChildControl<Text>(goCardInfo, "Go_Type/Txt_TypeName");

        imgFrame = UGUITool.GetChildControl<Image>(goCardInfo, "Go_Icon/Img_CardFrame");

        sldShardCount = UGUITool.GetChildControl<Slider>(goCardInfo, "Go_Icon/Pgb_Shard");
        txtShardCount = UGUITool.GetChildControl<Text>(goCardInfo, "Go_Icon/Pgb_Shard/Txt_Shard");
        imgSliderFore = UGUITool.GetChildControl<Image>(goCardInfo, "Go_Icon/Pgb_Shard/Foreground");

        goResistSet = transform.Find("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_Resistance").gameObject;
        // Four slots, matching the four resistance values written in DrawMonsterInfo; child names
        // run Go_Icon0 to Go_Icon3.
        txtResistSet = new Text[4];
        for(int i = 0; i < txtResistSet.Length; i++)
        {
            string path = string.Format("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_Resistance/Go_IconList/Go_Icon{0}/Txt_Level", i);
            txtResistSet[i] = UGUITool.GetChildControl<Text>(this.gameObject, path);
        }

        goCardAttribute = transform.Find("Go_UGCCardInfo/Go_Info/Go_LayoutList/Go_DetailList/Go_AttributeList").gameObject;
        attributePanelSet = new AttributeInfoPanel[6];
        for (int i = 0; i < attributePanelSet.Length; i++)
        {
            attributePanelSet[i] = new AttributeInfoPanel();
            // Rows are found as Go_UGCUpgradeAttributeItem followed by the index, 0 to 5, under
            // the attribute list.
            attributePanelSet[i].BindController(goCardAttribute.transform.Find(StringUtil.StringBuild("Go_UGCUpgradeAttributeItem", i)).gameObject);
        }

        // Same length as attributePanelSet, so the upgrade callbacks can index both arrays in one
        // loop.
        upgradeEffectFlag = new bool[6];
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    /// <summary>
    /// Sets biz before anything else, because InitWinInfo and OnGoldChange both dereference it. The
    /// gold subscription rechecks upgradability on every change of the gold count, so the button
    /// sprite turns brown or gray while the window stays open.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = this.windowBiz as UGCCardUpgradeBiz;

        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => OnGoldChange(x)));

        InitWinInfo();
    }

    /// <summary>
    /// Listeners are added here and cleared with RemoveAllListeners in OnPreClose. Keeping the two
    /// paired stops a reopened window from running each handler twice.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnUpgrade.onClick.AddListener(BtnUpgrade_OnClick);

        togCardAttribute.onValueChanged.AddListener(TogCardAttribute_OnValueChange);
        togTeamAttribute.onValueChanged.AddListener(TogTeamAttribute_OnValueChange);

        // Lets biz redraw this window after a reconnect. It is detached in OnPreClose so biz no
        // longer calls into a closed window.
        biz.OnReconnected += ReOnConnected;
    }

    /// <summary>
    /// Undoes OnAfterOpen. The UI listeners and the reconnect handler are removed, then every row
    /// effect and the card effect are stopped, all before the base close runs.
    /// </summary>
    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        btnUpgrade.onClick.RemoveAllListeners();

        togCardAttribute.onValueChanged.RemoveAllListeners();
        togTeamAttribute.onValueChanged.RemoveAllListeners();

        biz.OnReconnected -= ReOnConnected;

        for(int i = 0; i < attributePanelSet.Length; i++)
        {
            attributePanelSet[i].Dispose();
        }

        Singleton<SFXPlay>.Instance.Stop(goCardUpgradeEffect);

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #endregion overrides

    #region UI_Event

    /// <summary>
    /// Acts only when this toggle turns on; an off event draws nothing. Tile cards choose their
    /// view from the table row's tileType: traps and barriers share the tile view, turrets use the
    /// stat view, and any other tileType leaves the rows unchanged.
    /// </summary>
    private void TogCardAttribute_OnValueChange(bool _value)
    {
        if (_value)
        {
            // A card type other than Monster or Tile leaves the rows as they were.
            switch (biz.cardInfo.type)
            {
                case UGCCardListBiz.CardType.Monster:
                    DrawMonsterCardAttribute(new UGCMonster(biz.cardInfo.id, biz.cardInfo.level));
                    break;
                case UGCCardListBiz.CardType.Tile:
                    UGCTile tile = new UGCTile(biz.cardInfo.id, biz.cardInfo.level);
                    RefUGCTrap refTile = RefUGCTrap.GetRefData(tile.id, tile.level);
                    switch (refTile.tileType)
                    {
                        case UGC_BUILDING_TYPE.TRAP:
                        case UGC_BUILDING_TYPE.BARRIER:
                            DrawTileCardAttribute(tile);
                            break;
                        case UGC_BUILDING_TYPE.TURRET:
                            DrawTurretCardAttribute(tile);
                            break;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The team view uses the flat bonus fields of the table row for monsters and for every tile
    /// type, turrets included.
    /// </summary>
    private void TogTeamAttribute_OnValueChange(bool _value)
    {
        if(_value)
        {
            switch (biz.cardInfo.type)
            {
                case UGCCardListBiz.CardType.Monster:
                    DrawMonsterTeamAttribute(new UGCMonster(biz.cardInfo.id, biz.cardInfo.level));
                    break;
                case UGCCardListBiz.CardType.Tile:
                    DrawTileTeamAttribute(new UGCTile(biz.cardInfo.id, biz.cardInfo.level));
                    break;
            }
        }
    }

    private void BtnClose_OnClick()
    {
        // Closes by the runtime class name, so the window must be registered under that name with
        // UIWindowController.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
    }

    /// <summary>
    /// The same CheckUpgradable test guards both card types. On failure the error code picks the
    /// message; on success the request's callback redraws the window. Card types other than Monster
    /// and Tile do nothing.
    /// </summary>
    private void BtnUpgrade_OnClick()
    {
        int error;
        switch (biz.cardInfo.type)
        {
            case UGCCardListBiz.CardType.Monster:
                if(UGCCardUpgradeBiz.CheckUpgradable(biz.cardInfo, out error))
                {
                    biz.RequestMonsterUpgrade(MonsterUpgradeCallBack);
                }
                else
                {
                    ProcessUpgradeError(error);
                }
                break;
            case UGCCardListBiz.CardType.Tile:
                if (UGCCardUpgradeBiz.CheckUpgradable(biz.cardInfo, out error))
                {
                    biz.RequestTileUpgrade(TileUpgradeCallBack);
                }
                else
                {
                    ProcessUpgradeError(error);
                }
                break;
        }
    }

    /// <summary>
    /// Castle level and shard shortfalls show a localized tip, while a gold shortfall is handed to
    /// ItemManager. Other codes show nothing.
    /// </summary>
    private void ProcessUpgradeError(int _error)
    {
        switch(_error)
        {
            case ErrorCastleLevel:
                GameMessage.TipsMessage(GameMessage.GetLang("CastleLevelLackTips"), 200f);
                break;
            case ErrorShard:
                GameMessage.TipsMessage(GameMessage.GetLang("ShardNotEnough"), 200f);
                break;
            case ErrorGold:
                Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Gold);
                break;
        }
    }

    /// <summary>
    /// Runs when the monster upgrade request answers, and a false result leaves the screen as it
    /// is. The flags read in the loop were set by the last draw, made before the level changed, so
    /// effects play on the rows that gained from this upgrade.
    /// </summary>
    private void MonsterUpgradeCallBack(bool _ok)
    {
        if (_ok)
        {
            // Stopping first restarts the card effect on repeated upgrades. No card effect plays
            // while biz.cardInfo.level is 1 or lower.
            Singleton<SFXPlay>.Instance.Stop(goCardUpgradeEffect);
            if(biz.cardInfo.level > 1)
                Singleton<SFXPlay>.Instance.PlayUIEffect(goCardUpgradeEffect, "E_UI_UGC_CardUpgrade_2", 1f, true, winInfo.windowType, 0);
            for(int i = 0; i < attributePanelSet.Length; i++)
            {
                if(upgradeEffectFlag[i])
                {
                    attributePanelSet[i].PlayEffect();
                }
            }

            // Rebuilt from biz.cardInfo as it stands when the callback runs. The attribute view
            // follows whichever toggle is on.
            UGCMonster monster = new UGCMonster(biz.cardInfo.id, biz.cardInfo.level);
            DrawMonsterInfo(monster);

            if (togCardAttribute.isOn)
            {
                DrawMonsterCardAttribute(monster);
            }
            else
            {
                DrawMonsterTeamAttribute(monster);
            }
            
            //队伍战力加成
            Singleton<CharacterMgr>.Instance.ChangeCombatPower(HeroModule.BizHero.GetTopSixHeroTotalCombatPower());
            // Combat power is recalculated from the top six heroes before the deviation is read. A
            // positive deviation shows a notice from the new value minus the deviation up to the
            // new value; for example, 5200 with a deviation of 200 shows 5000 to 5200.
            int deviation = Singleton<CharacterMgr>.Instance.GetCombatPowerDeviationValue();
            if (deviation > 0)
                GameMessage.CombatPowerChangeNotify(Singleton<CharacterMgr>.Instance.CombatPower.Value - deviation, Singleton<CharacterMgr>.Instance.CombatPower.Value);
        }
    }

    /// <summary>
    /// Same flow as the monster callback. The header and the card view are chosen by tileType,
    /// while the team view uses DrawTileTeamAttribute for every tile type.
    /// </summary>
    private void TileUpgradeCallBack(bool _ok)
    {
        if (_ok)
        {
            Singleton<SFXPlay>.Instance.Stop(goCardUpgradeEffect);
            if (biz.cardInfo.level > 1)
                Singleton<SFXPlay>.Instance.PlayUIEffect(goCardUpgradeEffect, "E_UI_UGC_CardUpgrade_2", 1f, true, winInfo.windowType, 0);
            for (int i = 0; i < attributePanelSet.Length; i++)
            {
                if (upgradeEffectFlag[i])
                {
                    attributePanelSet[i].PlayEffect();
                }
            }

            UGCTile tile = new UGCTile(biz.cardInfo.id, biz.cardInfo.level);
            RefUGCTrap refTile = RefUGCTrap.GetRefData(tile.id, tile.level);
            // A tileType other than trap, barrier or turret redraws neither header nor rows,
            // though the effects above still play.
            switch (refTile.tileType)
            {
                case UGC_BUILDING_TYPE.TRAP:
                case UGC_BUILDING_TYPE.BARRIER:
                    DrawTileInfo(tile);
                    if (togCardAttribute.isOn)
                    {
                        DrawTileCardAttribute(tile);
                    }
                    else
                    {
                        DrawTileTeamAttribute(tile);
                    }
                    break;
                case UGC_BUILDING_TYPE.TURRET:
                    DrawTurretInfo(tile);
                    if (togCardAttribute.isOn)
                    {
                        DrawTurretCardAttribute(tile);
                    }
                    else
                    {
                        DrawTileTeamAttribute(tile);
                    }
                    break;
            }
            
            //队伍战力加成
            Singleton<CharacterMgr>.Instance.ChangeCombatPower(HeroModule.BizHero.GetTopSixHeroTotalCombatPower());
            // Same combat power refresh and notice as in the monster callback.
            int deviation = Singleton<CharacterMgr>.Instance.GetCombatPowerDeviationValue();
            if (deviation > 0)
                GameMessage.CombatPowerChangeNotify(Singleton<CharacterMgr>.Instance.CombatPower.Value - deviation, Singleton<CharacterMgr>.Instance.CombatPower.Value);
        }
    }

    #endregion UI_Event


    #region Private

    /// <summary>
    /// Sets the toggle first so the visible toggle matches biz.viewTeamAttribute. It then draws the
    /// header and rows itself, so the view is complete even when the toggle value did not change
    /// and no event fired. ReOnConnected reuses it for a full redraw.
    /// </summary>
    private void InitWinInfo()
    {
        if(biz.viewTeamAttribute)
        {
            togTeamAttribute.isOn = true;
        }
        else
        {
            togCardAttribute.isOn = true;
        }

        switch(biz.cardInfo.type)
        {
            case UGCCardListBiz.CardType.Monster:
                UGCMonster monster = new UGCMonster(biz.cardInfo.id, biz.cardInfo.level);
                DrawMonsterInfo(monster);
                if(biz.viewTeamAttribute)
                {
                    DrawMonsterTeamAttribute(monster);
                }
                else
                {
                    DrawMonsterCardAttribute(monster);
                }
                break;
            case UGCCardListBiz.CardType.Tile:
                {
                    UGCTile tile = new UGCTile(biz.cardInfo.id, biz.cardInfo.level);
                    RefUGCTrap refTile = RefUGCTrap.GetRefData(tile.id, tile.level);
                    // Tiles draw their rows before their header, the reverse of monsters. Neither
                    // header method touches the attribute rows, so the order does not change the
                    // result.
                    switch (refTile.tileType)
                    {
                        case UGC_BUILDING_TYPE.TRAP:
                        case UGC_BUILDING_TYPE.BARRIER:
                            if (biz.viewTeamAttribute)
                            {
                                DrawTileTeamAttribute(tile);
                            }
                            else
                            {
                                DrawTileCardAttribute(tile);
                            }
                            DrawTileInfo(tile);
                            break;
                        case UGC_BUILDING_TYPE.TURRET:
                            if (biz.viewTeamAttribute)
                            {
                                DrawTileTeamAttribute(tile);
                            }
                            else
                            {
                                DrawTurretCardAttribute(tile);
                            }
                            DrawTurretInfo(tile);
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Fills the card header and upgrade button for a monster. Level 0 means locked: the lookups
    /// use level 1 so a table row exists, and the button reads Activate with no cost or condition.
    /// At or above biz.maxLevel the button, cost and condition are hidden. Otherwise the cost is
    /// the current level's costNum.
    /// </summary>
    private void DrawMonsterInfo(UGCMonster _monster)
    {
        int id = _monster.id;
        int lv = _monster.level >= 1 ? _monster.level : 1;
        bool isMaxLv = _monster.level >= biz.maxLevel;
        bool locked = _monster.level <= 0;
        RefMosterCard refMonster = RefMosterCard.GetRefData(id, lv);
        RefMosterCard refNextMonster = RefMosterCard.GetRefData(id, isMaxLv ? lv : lv + 1);

        if (locked)
        {
            btnUpgrade.gameObject.SetActive(true);
            goCondition.SetActive(false);
            goUpgradeCost.SetActive(false);
            txtUpgrade.text = GameMessage.GetLang("Btn_Activate");

            int error = 0;
            // The sprite is brown when CheckUpgradable passes and gray otherwise. Only the sprite
            // marks the state; BtnUpgrade_OnClick repeats the check on click.
            RefIcon.SetSprite(imgUpgrade, UGCCardUpgradeBiz.CheckUpgradable(biz.cardInfo, out error) ? "Btn_02_brown_H" : "Btn_02_Gray_H");
        }
        else
        {
            if (isMaxLv)
            {
                goCondition.SetActive(false);
                btnUpgrade.gameObject.SetActive(false);
                goUpgradeCost.SetActive(false);
            }
            else
            {
                goCondition.SetActive(true);

                btnUpgrade.gameObject.SetActive(true);
                goUpgradeCost.SetActive(true);

                txtUpgradeCost.text = refMonster.costNum.ToString();
                txtUpgrade.text = GameMessage.GetLang("Btn_Upgrade");

                int error = 0;
                RefIcon.SetSprite(imgUpgrade, UGCCardUpgradeBiz.CheckUpgradable(biz.cardInfo, out error) ? "Btn_02_brown_H" : "Btn_02_Gray_H");
                // When the castle level blocks the upgrade, the requirement line replaces the
                // reward line and names castleLevel + 1, so castle level 4 shows 5. Otherwise the
                // reward line shows the current level's UpgradeGainExp.
                if (error == ErrorCastleLevel)
                {
                    txtLevelRequire.gameObject.SetActive(true);
                    goReward.SetActive(false);
                    txtLevelRequire.text = GameMessage.GetLang("$UGCCastleLevelRequire", (biz.castleLevel + 1));
                }
                else
                {
                    goReward.SetActive(true);
                    txtLevelRequire.gameObject.SetActive(false);
                    txtUpgradeEarnings.text = refMonster.UpgradeGainExp.ToString();
                }
            }
        }

        RefIcon.SetSprite(imgIcon, refMonster.cardIcon);
        // The frame sprite name is the prefix followed by the rarity, so rarity 3 gives
        // Adorn_Outer_edgeFrame_03.
        RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", refMonster.cardRare));
        txtName.text = GameMessage.GetLang(refMonster.cardName);
        // Below max the level number is shown after the localized LvKey; at max the localized max
        // label replaces the number.
        txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), !isMaxLv ? lv.ToString() : GameMessage.GetLang("BuildingInfoLevelMax"));
        txtDescription.text = GameMessage.GetLang(refMonster.cardDes);
        txtType.text = GameMessage.GetLang(refMonster.monTypeKey);
        int shardNeed = biz.CalculateShardNeed();
        // Below max the bar shows owned shards over the need from biz, so 15 of 20 gives 0.75 and
        // the text 15/20. At max the bar is full and the text reads Max.
        sldShardCount.value = !isMaxLv ? (biz.cardInfo.frag * 1.0f) / shardNeed : 1f;
        txtShardCount.text = !isMaxLv ? StringUtil.StringBuild(biz.cardInfo.frag, "/", shardNeed) : GameMessage.GetLang("Max");

        goPopulation.SetActive(true);
        txtPopulation.text = refMonster.cardRound.ToString();

        // Resistances come from the actor row the card points to, scaled by 0.001 and shown with a
        // % sign, so 2500 shows 2.5 %.
        RefActor actor = RefActor.GetRefData(refMonster.actorId);
        goResistSet.SetActive(true);
        txtResistSet[0].text = string.Format("{0} %", actor.poisonReduce * 0.001f);
        txtResistSet[1].text = string.Format("{0} %", actor.burnReduce * 0.001f);
        txtResistSet[2].text = string.Format("{0} %", actor.bleedReduce * 0.001f);
        txtResistSet[3].text = string.Format("{0} %", actor.plagueReduce * 0.001f);
    }

    /// <summary>
    /// Tile header. It uses the same button and shard logic as DrawMonsterInfo, with the cost from
    /// costGold, name and description from the trap fields, a fixed type label, and the population
    /// and resistance groups hidden.
    /// </summary>
    private void DrawTileInfo(UGCTile _tile)
    {
        goPopulation.SetActive(false);
        goResistSet.SetActive(false);

        bool locked = _tile.level <= 0;
        bool isMaxLv = _tile.level >= biz.maxLevel;
        int id = _tile.id;
        int lv = _tile.level >= 1 ? _tile.level : 1;
        RefUGCTrap refTile = RefUGCTrap.GetRefData(id, lv);
        RefUGCTrap refNextTile = RefUGCTrap.GetRefData(id, isMaxLv ? lv : lv + 1);

        if (locked)
        {
            btnUpgrade.gameObject.SetActive(true);
            goCondition.SetActive(false);
            goUpgradeCost.SetActive(false);
            txtUpgrade.text = GameMessage.GetLang("Btn_Activate");

            int error = 0;
            RefIcon.SetSprite(imgUpgrade, UGCCardUpgradeBiz.CheckUpgradable(biz.cardInfo, out error) ? "Btn_02_brown_H" : "Btn_02_Gray_H");
        }
        else
        {
            if (isMaxLv)
            {
                goCondition.SetActive(false);
                btnUpgrade.gameObject.SetActive(false);
                goUpgradeCost.SetActive(false);
            }
            else
            {
                goCondition.SetActive(true);
                btnUpgrade.gameObject.SetActive(true);
                goUpgradeCost.SetActive(true);

                txtUpgrade.text = GameMessage.GetLang("Btn_Upgrade");
                txtUpgradeCost.text = refTile.costGold.ToString();
                int error = 0;
                RefIcon.SetSprite(imgUpgrade, UGCCardUpgradeBiz.CheckUpgradable(biz.cardInfo, out error) ? "Btn_02_brown_H" : "Btn_02_Gray_H");
                if (error == ErrorCastleLevel)
                {
                    txtLevelRequire.gameObject.SetActive(true);
                    goReward.SetActive(false);
                    txtLevelRequire.text = GameMessage.GetLang("$UGCCastleLevelRequire", (biz.castleLevel + 1));
                }
                else
                {
                    goReward.SetActive(true);
                    txtLevelRequire.gameObject.SetActive(false);
                    txtUpgradeEarnings.text = refTile.UpgradeGainExp.ToString();
                }
            }
        }

        RefIcon.SetSprite(imgIcon, refTile.icon);
        RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", refTile.cardRare));
        txtName.text = GameMessage.GetLang(refTile.trapName);
        txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), !isMaxLv ? lv.ToString() : GameMessage.GetLang("BuildingInfoLevelMax"));
        txtDescription.text = GameMessage.GetLang(refTile.trapDesc);
        txtType.text = GameMessage.GetLang("Card_Atk");
        int shardNeed = biz.CalculateShardNeed();
        sldShardCount.value = !isMaxLv ? (biz.cardInfo.frag * 1.0f) / shardNeed : 1f;
        txtShardCount.text = !isMaxLv ? StringUtil.StringBuild(biz.cardInfo.frag, "/", shardNeed) : GameMessage.GetLang("Max");
    }

    /// <summary>
    /// Writes the same header as DrawTileInfo; the callers pick one or the other by tileType.
    /// </summary>
    private void DrawTurretInfo(UGCTile _tile)
    {
        goPopulation.SetActive(false);
        goResistSet.SetActive(false);

        bool locked = _tile.level <= 0;
        bool isMaxLv = _tile.level >= biz.maxLevel;
        int id = _tile.id;
        int lv = _tile.level >= 1 ? _tile.level : 1;
        RefUGCTrap refTile = RefUGCTrap.GetRefData(id, lv);
        RefUGCTrap refNextTile = RefUGCTrap.GetRefData(id, isMaxLv ? lv : lv + 1);

        if (locked)
        {
            btnUpgrade.gameObject.SetActive(true);
            goCondition.SetActive(false);
            goUpgradeCost.SetActive(false);
            txtUpgrade.text = GameMessage.GetLang("Btn_Activate");

            int error = 0;
            RefIcon.SetSprite(imgUpgrade, UGCCardUpgradeBiz.CheckUpgradable(biz.cardInfo, out error) ? "Btn_02_brown_H" : "Btn_02_Gray_H");
        }
        else
        {
            if (isMaxLv)
            {
                goCondition.SetActive(false);
                btnUpgrade.gameObject.SetActive(false);
                goUpgradeCost.SetActive(false);
            }
            else
            {
                goCondition.SetActive(true);
                btnUpgrade.gameObject.SetActive(true);
                goUpgradeCost.SetActive(true);

                txtUpgrade.text = GameMessage.GetLang("Btn_Upgrade");
                txtUpgradeCost.text = refTile.costGold.ToString();
                int error = 0;
                RefIcon.SetSprite(imgUpgrade, UGCCardUpgradeBiz.CheckUpgradable(biz.cardInfo, out error) ? "Btn_02_brown_H" : "Btn_02_Gray_H");
                if (error == ErrorCastleLevel)
                {
                    txtLevelRequire.gameObject.SetActive(true);
                    goReward.SetActive(false);
                    txtLevelRequire.text = GameMessage.GetLang("$UGCCastleLevelRequire", (biz.castleLevel + 1));
                }
                else
                {
                    goReward.SetActive(true);
                    txtLevelRequire.gameObject.SetActive(false);
                    txtUpgradeEarnings.text = refTile.UpgradeGainExp.ToString();
                }
            }
        }

        RefIcon.SetSprite(imgIcon, refTile.icon);
        RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", refTile.cardRare));
        txtName.text = GameMessage.GetLang(refTile.trapName);
        txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), !isMaxLv ? lv.ToString() : GameMessage.GetLang("BuildingInfoLevelMax"));
        txtDescription.text = GameMessage.GetLang(refTile.trapDesc);
        txtType.text = GameMessage.GetLang("Card_Atk");
        int shardNeed = biz.CalculateShardNeed();
        sldShardCount.value = !isMaxLv ? (biz.cardInfo.frag * 1.0f) / shardNeed : 1f;
        txtShardCount.text = !isMaxLv ? StringUtil.StringBuild(biz.cardInfo.frag, "/", shardNeed) : GameMessage.GetLang("Max");
    }

    /// <summary>
    /// Card view for monsters. Each stat is the actor's base value times 1 plus the level's
    /// growFix, truncated to int: MaxHP 1000 with growFix 0.2 gives 1200, and 0.3 at the next level
    /// gives a difference of 100. Level 0 reads level 1 for both rows, and at max nextLv is 1. When
    /// biz.upgradable is false every difference is 0. Rows with a positive difference are flagged;
    /// the speed row never is.
    /// </summary>
    private void DrawMonsterCardAttribute(UGCMonster _monster)
    {
        bool isMaxLv = _monster.level >= biz.maxLevel;
        int id = _monster.id;
        int lv = _monster.level >= 1 ? _monster.level : 1;
        int nextLv = _monster.level >= 1 && !isMaxLv ? lv + 1 : 1;
        RefMosterCard refCur = RefMosterCard.GetRefData(id, lv);
        RefMosterCard refNext = RefMosterCard.GetRefData(id, nextLv);

        RefActor refActor = RefActor.GetRefData(refCur.actorId);
        int curHP = (int)(refActor.MaxHP * (1f + refCur.growFix));
        int curPAtk = (int)(refActor.PhysAtk * (1f + refCur.growFix));
        int curMAtk = (int)(refActor.MagicAtk * (1f + refCur.growFix));
        int curPDef = (int)(refActor.PhysDef * (1f + refCur.growFix));
        int curMDef = (int)(refActor.MagicDef * (1f + refCur.growFix));

        int difHp = !biz.upgradable ? 0 : (int)(refActor.MaxHP * (1f + refNext.growFix)) -curHP;
        int difPAtk = !biz.upgradable ? 0 : (int)(refActor.PhysAtk * (1f + refNext.growFix)) - curPAtk;
        int difMAtk = !biz.upgradable ? 0 : (int)(refActor.MagicAtk * (1f + refNext.growFix)) -curMAtk;
        int difPDef = !biz.upgradable ? 0 : (int)(refActor.PhysDef * (1f + refNext.growFix)) - curPDef;
        int difMDef = !biz.upgradable ? 0 : (int)(refActor.MagicDef * (1f + refNext.growFix)) -curMDef;

        //UpgradeEffectFlag
        upgradeEffectFlag[0] = difHp > 0;
        upgradeEffectFlag[1] = difPAtk > 0;
        upgradeEffectFlag[2] = difMAtk > 0;
        upgradeEffectFlag[3] = difPDef > 0;
        upgradeEffectFlag[4] = difMDef > 0;
        upgradeEffectFlag[5] = false;

        // Row names come from RefProperties rows 15 to 19 and are localized inside the panel. The
        // icon key for each row is fixed.
        RefProperties refProp = RefProperties.GetRefData(15);
        attributePanelSet[0].DrawAttributeIntegerInfo("UGC_MaxHp", refProp.Name, curHP, difHp);
        refProp = RefProperties.GetRefData(16);
        attributePanelSet[1].DrawAttributeIntegerInfo("UGC_PhyAttackIcon", refProp.Name, curPAtk, difPAtk);
        refProp = RefProperties.GetRefData(17);
        attributePanelSet[2].DrawAttributeIntegerInfo("UGC_MagAttackIcon", refProp.Name, curMAtk, difMAtk);
        refProp = RefProperties.GetRefData(18);
        attributePanelSet[3].DrawAttributeIntegerInfo("UGC_PhyDefendIcon", refProp.Name, curPDef, difPDef);
        refProp = RefProperties.GetRefData(19);
        attributePanelSet[4].DrawAttributeIntegerInfo("UGC_MagDefendIcon", refProp.Name, curMDef, difMDef);
        // Row 5 shows the localized first speed key of the current level as plain text, with no
        // difference.
        string speed = GameMessage.GetLang(refCur.speedKey[0]);
        attributePanelSet[5].DrawAttributeInfo("UGC_SpeedIcon", "MoveAttackSpeed", speed);

        // All six rows are shown, which brings back any row that a tile or turret view had hidden.
        for (int i = 0; i < 6; i++)
            attributePanelSet[i].SetActive(true);
    }

    /// <summary>
    /// Tile card view for traps and barriers. All flags are cleared first, and only rows 2 to 4 can
    /// be flagged again. A row is shown only when its source value is above 0, and row 5 is always
    /// hidden.
    /// </summary>
    private void DrawTileCardAttribute(UGCTile _tile)
    {
        bool isMaxLv = _tile.level >= biz.maxLevel;
        int id = _tile.id;
        int lv = _tile.level >= 1 ? _tile.level : 1;
        int nextLv = _tile.level >= 1 && !isMaxLv ? lv + 1 : 1;
        RefUGCTrap refCur = RefUGCTrap.GetRefData(id, lv);
        RefUGCTrap refNext = RefUGCTrap.GetRefData(id, nextLv);

        upgradeEffectFlag[0] = false;
        upgradeEffectFlag[1] = false;
        upgradeEffectFlag[2] = false;
        upgradeEffectFlag[3] = false;
        upgradeEffectFlag[4] = false;
        upgradeEffectFlag[5] = false;

        RefActor refActor = RefActor.GetRefData(refCur.actorID);
        // The attack rows show the actor's raw value with difference 0, so they never show a gain
        // or play an effect.
        attributePanelSet[0].SetActive(refActor.PhysAtk > 0);
        if (refActor.PhysAtk > 0)
        {
            string name = RefProperties.GetRefData(16).Name;
            attributePanelSet[0].DrawAttributeIntegerInfo("UGC_PhyAttackIcon", name, refActor.PhysAtk, 0);
        }

        attributePanelSet[1].SetActive(refActor.MagicAtk > 0);
        if (refActor.MagicAtk > 0)
        {
            string name = RefProperties.GetRefData(17).Name;
            attributePanelSet[1].DrawAttributeIntegerInfo("UGC_MagAttackIcon", name, refActor.MagicAtk, 0);
        }

        // Dot damage is scaled by 0.001 and shown as a percentage, so 2000 shows 2.0%. The icon
        // key ends with the dot type number. The flag follows the raw table difference even when
        // biz.upgradable hides the gain.
        attributePanelSet[2].SetActive(refCur.dotEffectType > 0);
        if (refCur.dotEffectType > 0)
        {
            string iconKey = string.Format("Icon_Dot{0}", refCur.dotEffectType);
            string name = "DotDamage";
            float nowValue = refCur.dotDmgPer * 0.001f;
            float difValue = refNext.dotDmgPer * 0.001f - nowValue;
            attributePanelSet[2].DrawAttributePercentageInfo(iconKey, name, nowValue, !biz.upgradable ? 0f : difValue);
            upgradeEffectFlag[2] = difValue > 0.0001f;
        }

        // Duration and interval use the same 0.001 scale with one decimal, so 3000 shows 3.0.
        // Their flags also follow the raw difference.
        attributePanelSet[3].SetActive(refCur.effectTime > 0f);
        if (refCur.effectTime > 0f)
        {
            string iconKey = "UGC_DurationIcon";
            string name = "Duration";
            float nowValue = refCur.effectTime * 0.001f;
            float difValue = refNext.effectTime * 0.001f - nowValue;
            attributePanelSet[3].DrawAttributeFloatInfo(iconKey, name, nowValue, !biz.upgradable ? 0f : difValue);
            upgradeEffectFlag[3] = difValue > 0.0001f;
        }

        attributePanelSet[4].SetActive(refCur.intervalTime > 0f);
        if (refCur.intervalTime > 0f)
        {
            string iconKey = "UGC_IntervalIcon";
            string name = "Interval";
            float nowValue = refCur.intervalTime * 0.001f;
            float difValue = refNext.intervalTime * 0.001f - nowValue;
            attributePanelSet[4].DrawAttributeFloatInfo(iconKey, name, nowValue, !biz.upgradable ? 0f : difValue);
            upgradeEffectFlag[4] = difValue > 0.0001f;
        }

        attributePanelSet[5].SetActive(false);
    }
    /// <summary>
    /// Turret card view. It applies the monster stat formula to the trap row's actorID and growFix:
    /// base times 1 plus growFix, truncated. Rows 0 to 4 are shown with their flags, and row 5 is
    /// hidden.
    /// </summary>
    private void DrawTurretCardAttribute(UGCTile _tile)
    {
        bool isMaxLv = _tile.level >= biz.maxLevel;
        int id = _tile.id;
        int lv = _tile.level >= 1 ? _tile.level : 1;
        int nextLv = _tile.level >= 1 && !isMaxLv ? lv + 1 : 1;
        RefUGCTrap refCur = RefUGCTrap.GetRefData(id, lv);
        RefUGCTrap refNext = RefUGCTrap.GetRefData(id, nextLv);

        RefActor refActor = RefActor.GetRefData(refCur.actorID);

        int curHP = (int)(refActor.MaxHP * (1f + refCur.growFix));
        int curPAtk = (int)(refActor.PhysAtk * (1f + refCur.growFix));
        int curMAtk = (int)(refActor.MagicAtk * (1f + refCur.growFix));
        int curPDef = (int)(refActor.PhysDef * (1f + refCur.growFix));
        int curMDef = (int)(refActor.MagicDef * (1f + refCur.growFix));

        int difHp = !biz.upgradable ? 0 : (int)(refActor.MaxHP * (1f + refNext.growFix)) - curHP;
        int difPAtk = !biz.upgradable ? 0 : (int)(refActor.PhysAtk * (1f + refNext.growFix)) - curPAtk;
        int difMAtk = !biz.upgradable ? 0 : (int)(refActor.MagicAtk * (1f + refNext.growFix)) - curMAtk;
        int difPDef = !biz.upgradable ? 0 : (int)(refActor.PhysDef * (1f + refNext.growFix)) - curPDef;
        int difMDef = !biz.upgradable ? 0 : (int)(refActor.MagicDef * (1f + refNext.growFix)) - curMDef;

        //UpgradeEffectFlag
        upgradeEffectFlag[0] = difHp > 0;
        upgradeEffectFlag[1] = difPAtk > 0;
        upgradeEffectFlag[2] = difMAtk > 0;
        upgradeEffectFlag[3] = difPDef > 0;
        upgradeEffectFlag[4] = difMDef > 0;
        upgradeEffectFlag[5] = false;

        RefProperties refProp = RefProperties.GetRefData(15);
        attributePanelSet[0].DrawAttributeIntegerInfo("UGC_MaxHp", refProp.Name, curHP, difHp);
        refProp = RefProperties.GetRefData(16);
        attributePanelSet[1].DrawAttributeIntegerInfo("UGC_PhyAttackIcon", refProp.Name, curPAtk, difPAtk);
        refProp = RefProperties.GetRefData(17);
        attributePanelSet[2].DrawAttributeIntegerInfo("UGC_MagAttackIcon", refProp.Name, curMAtk, difMAtk);
        refProp = RefProperties.GetRefData(18);
        attributePanelSet[3].DrawAttributeIntegerInfo("UGC_PhyDefendIcon", refProp.Name, curPDef, difPDef);
        refProp = RefProperties.GetRefData(19);
        attributePanelSet[4].DrawAttributeIntegerInfo("UGC_MagDefendIcon", refProp.Name, curMDef, difMDef);

        for (int i = 0; i < attributePanelSet.Length; i++)
        {
            if (i < 5)
            {
                attributePanelSet[i].SetActive(true);
            }
            else
            {
                attributePanelSet[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Team view for monsters. It shows the flat bonus fields of the current row with the
    /// difference to the next row, so MaxHPAdd 50 now and 80 next shows 50 and a green +30. The
    /// level handling and the upgradable gate match the card view.
    /// </summary>
    private void DrawMonsterTeamAttribute(UGCMonster _monster)
    {
        bool isMaxLv = _monster.level >= biz.maxLevel;
        int id = _monster.id;
        int lv = _monster.level >= 1 ? _monster.level : 1;
        int nextLv = _monster.level >= 1 && !isMaxLv ? lv + 1 : 1;
        RefMosterCard refCur = RefMosterCard.GetRefData(id, lv);
        RefMosterCard refNext = RefMosterCard.GetRefData(id, nextLv);

        int curHP = refCur.MaxHPAdd;
        int curPAtk =refCur.PhysAtkAdd;
        int curMAtk =refCur.MagicAtkAdd;
        int curPDef = refCur.PhysDefAdd;
        int curMDef = refCur.MagicDefAdd;

        int difHp = !biz.upgradable ? 0 : refNext.MaxHPAdd - refCur.MaxHPAdd;
        int difPAtk = !biz.upgradable ? 0 : refNext.PhysAtkAdd - refCur.PhysAtkAdd;
        int difMAtk = !biz.upgradable ? 0 : refNext.MagicAtkAdd - refCur.MagicAtkAdd;
        int difPDef = !biz.upgradable ? 0 : refNext.PhysDefAdd - refCur.PhysDefAdd;
        int difMDef = !biz.upgradable ? 0 : refNext.MagicDefAdd - refCur.MagicDefAdd;
        //UpgradeEffectFlag
        upgradeEffectFlag[0] = difHp > 0;
        upgradeEffectFlag[1] = difPAtk > 0;
        upgradeEffectFlag[2] = difMAtk > 0;
        upgradeEffectFlag[3] = difPDef > 0;
        upgradeEffectFlag[4] = difMDef > 0;
        upgradeEffectFlag[5] = false;

        RefProperties refProp = RefProperties.GetRefData(15);
        attributePanelSet[0].DrawAttributeIntegerInfo("UGC_MaxHp", refProp.Name, curHP, difHp);
        refProp = RefProperties.GetRefData(16);
        attributePanelSet[1].DrawAttributeIntegerInfo("UGC_PhyAttackIcon", refProp.Name, curPAtk, difPAtk);
        refProp = RefProperties.GetRefData(17);
        attributePanelSet[2].DrawAttributeIntegerInfo("UGC_MagAttackIcon", refProp.Name, curMAtk, difMAtk);
        refProp = RefProperties.GetRefData(18);
        attributePanelSet[3].DrawAttributeIntegerInfo("UGC_PhyDefendIcon", refProp.Name, curPDef, difPDef);
        refProp = RefProperties.GetRefData(19);
        attributePanelSet[4].DrawAttributeIntegerInfo("UGC_MagDefendIcon", refProp.Name, curMDef, difMDef);

        for (int i = 0; i < attributePanelSet.Length; i++)
        {
            if (i < 5)
            {
                attributePanelSet[i].SetActive(true);
            }
            else
            {
                attributePanelSet[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Same as the monster team view, but read from the trap row. It serves traps, barriers and
    /// turrets alike, and row 5 is hidden.
    /// </summary>
    private void DrawTileTeamAttribute(UGCTile _tile)
    {
        bool isMaxLv = _tile.level >= biz.maxLevel;
        int id = _tile.id;
        int lv = _tile.level >= 1 ? _tile.level : 1;
        int nextLv = _tile.level >= 1 && !isMaxLv ? lv + 1 : 1;
        RefUGCTrap refCur = RefUGCTrap.GetRefData(id, lv);
        RefUGCTrap refNext = RefUGCTrap.GetRefData(id, nextLv);

        int curHP = refCur.MaxHPAdd;
        int curPAtk = refCur.PhysAtkAdd;
        int curMAtk = refCur.MagicAtkAdd;
        int curPDef = refCur.PhysDefAdd;
        int curMDef = refCur.MagicDefAdd;

        int difHp = !biz.upgradable ? 0 : refNext.MaxHPAdd - refCur.MaxHPAdd;
        int difPAtk = !biz.upgradable ? 0 : refNext.PhysAtkAdd - refCur.PhysAtkAdd;
        int difMAtk = !biz.upgradable ? 0 : refNext.MagicAtkAdd - refCur.MagicAtkAdd;
        int difPDef = !biz.upgradable ? 0 : refNext.PhysDefAdd - refCur.PhysDefAdd;
        int difMDef = !biz.upgradable ? 0 : refNext.MagicDefAdd - refCur.MagicDefAdd;
        //UpgradeEffectFlag
        upgradeEffectFlag[0] = difHp > 0;
        upgradeEffectFlag[1] = difPAtk > 0;
        upgradeEffectFlag[2] = difMAtk > 0;
        upgradeEffectFlag[3] = difPDef > 0;
        upgradeEffectFlag[4] = difMDef > 0;
        upgradeEffectFlag[5] = false;

        RefProperties refProp = RefProperties.GetRefData(15);
        attributePanelSet[0].DrawAttributeIntegerInfo("UGC_MaxHp", refProp.Name, curHP, difHp);
        refProp = RefProperties.GetRefData(16);
        attributePanelSet[1].DrawAttributeIntegerInfo("UGC_PhyAttackIcon", refProp.Name, curPAtk, difPAtk);
        refProp = RefProperties.GetRefData(17);
        attributePanelSet[2].DrawAttributeIntegerInfo("UGC_MagAttackIcon", refProp.Name, curMAtk, difMAtk);
        refProp = RefProperties.GetRefData(18);
        attributePanelSet[3].DrawAttributeIntegerInfo("UGC_PhyDefendIcon", refProp.Name, curPDef, difPDef);
        refProp = RefProperties.GetRefData(19);
        attributePanelSet[4].DrawAttributeIntegerInfo("UGC_MagDefendIcon", refProp.Name, curMDef, difMDef);

        for (int i = 0; i < attributePanelSet.Length; i++)
        {
            if (i < 5)
            {
                attributePanelSet[i].SetActive(true);
            }
            else
            {
                attributePanelSet[i].SetActive(false);
            }
        }
    }
    #endregion Private

    #region EventHandler

    /// <summary>
    /// The new gold count is not used itself; the change only triggers a fresh CheckUpgradable,
    /// which picks the button sprite.
    /// </summary>
    private void OnGoldChange(int _count)
    {
        int error = 0;
        RefIcon.SetSprite(imgUpgrade, UGCCardUpgradeBiz.CheckUpgradable(biz.cardInfo, out error) ? "Btn_02_brown_H" : "Btn_02_Gray_H");
    }

    /// <summary>
    /// Full redraw after a reconnect. The sprite is then set from biz.upgradable, replacing the one
    /// the draw methods chose from CheckUpgradable.
    /// </summary>
    private void ReOnConnected()
    {
        InitWinInfo();
        RefIcon.SetSprite(imgUpgrade, biz.upgradable ? "Btn_02_brown_H" : "Btn_02_Gray_H");
    }
    #endregion EventHandler

    /// <summary>
    /// Escape closes the window and reports the key as handled only while the window is fully open;
    /// in any other state it returns false and does nothing.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == UIBaseWindow.WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }

        return false;
    }

}
