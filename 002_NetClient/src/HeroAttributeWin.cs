/*
 * Drives the hero attribute window. It shows the current hero's base attributes and five affinity
 * entries, and it runs two fold-out panels: one for leveling up with exp books and one for raising
 * the star level with shards and welkin nodes. OnInitGUI caches every widget through InitUI.
 * OnPreOpen loads the current hero, registers message handlers, redraws everything and subscribes
 * to hero switches. OnCurrentHeroIdChange reloads the hero and, for an activated hero, subscribes
 * to its reactive fields so each change updates only its own section. State shared across these
 * paths includes the displayed hero object, the cached star and phase levels, the auto-use flag
 * and the snapshot of fighting attributes that later changes are measured against. OnPreClose
 * undoes the registrations made on open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static HeroModule;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class HeroAttributeWin : UIBaseWindow
{
    /// <summary>
    /// Bundles the arguments for the ChangePgb_Shards_levelup coroutine, which is started by name
    /// and so receives a single object. time is the animation length in seconds, expChange is the
    /// exp being added and curExp is the exp the bar starts from. The coroutine changes time and
    /// curExp in place while it runs.
    /// </summary>
    class ExpChangeData
    {
        public float time;
        public int expChange;
        public int curExp;

        public ExpChangeData(float _time, int _expChange, int _curExp)
        {
            this.time = _time;
            this.expChange = _expChange;
            this.curExp = _curExp;
        }
    }

    #region UI Variables

    private Text Txt_LevelCount;
    private Text Txt_Power;
    private GameObject Go_Power;
    private Text Txt_inactive;
    private Slider Pgb_Shards_levelup;
    private Button Btn_LevelUp;
    private Image Img_Icon_LevelUp;
    private Text Txt_Exp;
    private GameObject Go_LevelUpPanel;
    private Button Btn_AutoUseExpBook;
    private GameObject Go_LevelUpTip;
    private Image Img_SelectedBg_LevelUp;
    private ImageEffect IE_AutoUseExpBook;

    private Text Txt_CurStarShardNum;
    private GameObject Go_HeroStarUpPlanel;
    private Button Btn_Upgrade;
    private Button Btn_StarUp;
    private Button Btn_Add;
    private Image Img_SelectedBg_StarUp;
    private Image Img_Icon_StarUp;
    private ImageEffect IE_Btn_Upgrade;
    private Image Img_Shard;
    private Text Txt_Full_cost;
    private Slider Pgb_Shards_starup;
    private GameObject Go_Tips_StarUP;
    private Text Txt_Tips_StarUP;
    private Text Txt_Bonus;
    private GameObject Go_NextBonus;

    private Button Btn_Detail;
    private Button Btn_Affinity;
    private Image Img_RedPoint_level;
    private Image Img_RedPoint_star;

    private GameObject ShowPoint;
    private Camera HeroCamera;
    private GameObject Go_EffectPoint;

    /// <summary>
    /// Handle returned by BizHero.SubscribeCurrentHeroId in OnPreOpen. OnPreClose disposes it so
    /// hero switches stop reaching a closed window.
    /// </summary>
    private IDisposable __current_hero_id_disposable;

    /// <summary>
    /// Four exp book slots, matched by index to EXPBookID_List and ExpBookNum. RefreshUI rebuilds
    /// ExpBookLongPressList with one long-press component per slot.
    /// </summary>
    private GameObject[] Go_EXP_Book = new GameObject[4];
    private List<ExpBookLongPress> ExpBookLongPressList = new List<ExpBookLongPress>();

    /// <summary>
    /// One welkin container per star level, where index i holds star level i + 1. WelkinDict and
    /// LineDict are keyed by star level and hold that level's node objects and connecting-line
    /// objects. WelkinList holds the node components of the star level currently drawn, and
    /// SetWelkin rebuilds it.
    /// </summary>
    private GameObject[] Go_Welkin = new GameObject[5];
    private List<Go_WelkinItem> WelkinList = new List<Go_WelkinItem>();
    private Dictionary<int, List<GameObject>> WelkinDict = new Dictionary<int, List<GameObject>>();
    private Dictionary<int, List<GameObject>> LineDict = new Dictionary<int, List<GameObject>>();

    private Text[] Txt_Attribute_Value = new Text[4];
    private Text[] Txt_Attribute_Name = new Text[4];

    /// <summary>
    /// Five affinity labels and icons. RefreshUI fills them from affinity rows whose ids are
    /// derived from the hero id.
    /// </summary>
    private Text[] Txt_AffinityList = new Text[5];
    private Image[] Img_AffinityIconList = new Image[5];

    /// <summary>
    /// Snapshot of MaxHp, PhysAtk, MagicAtk, PhysDef and MagicDef, in that order, taken by
    /// SetFightingAttributes. OnHeroExpChange subtracts these from the current values to build the
    /// floating gain messages.
    /// </summary>
    private int[] oldPromoteList = new int[5];

    /// <summary>
    /// Exp book item ids, in slot order. Btn_Auto_OnClick plans usage from index 0 upward but sends
    /// the requests from the last index down. IsCanShowGo_LevelUpTip scans from the last index
    /// down. ExpBookNum receives the owned count for each id.
    /// </summary>
    private int[] EXPBookID_List = new int[] { 101, 102, 103, 104 };
    private int[] ExpBookNum = new int[4];

    /// <summary>
    /// Wraps one cost slot under Go_Cost: background, icon, frame and count text. InitUI creates
    /// one per child of Go_Cost. InitShardInfo uses index 0 for the hero's own shards and index 1
    /// for the quality item, so Go_Cost needs at least two children.
    /// </summary>
    private class HeroShardItem
    {
        private GameObject go;
        private Image Img_bg_cost;
        private Image Img_Hero_cost;
        private Image Img_Frame_cost;
        private Image Img_Shard;
        private Text Txt_Num_cost;

        /// <summary>
        /// Looks up the child widgets of one cost slot by path and keeps the root so SetVisible can
        /// toggle the whole slot.
        /// </summary>
        public void Init(GameObject go)
        {
            this.go = go;

            Img_bg_cost = UGUITool.GetChildControl<Image>(go, "Go_Heroshard/Img_bg");
            Img_Hero_cost = UGUITool.GetChildControl<Image>(go, "Go_Heroshard/Img_Hero");
            Img_Frame_cost = UGUITool.GetChildControl<Image>(go, "Go_Heroshard/Img_Frame");
            Txt_Num_cost = UGUITool.GetChildControl<Text>(go, "Txt_Num");
        }

        /// <summary>
        /// Draws the hero's own shard. The item row at heroId + 1800 supplies the quality that
        /// picks the background and the shard-style frame, and the actor row supplies the head
        /// icon.
        /// </summary>
        public void InitIcon(int heroId)
        {
            var item = RefUniformItem.GetRefdata(heroId + 1800);
            var refHero = RefActor.GetRefData(heroId);
            RefIcon.SetSprite(Img_bg_cost, Constant.itemBgKeySet[item.Quality]);
            RefIcon.SetSprite(Img_Hero_cost, refHero.HeadIcon);
            RefIcon.SetSprite(Img_Frame_cost, Constant.itemShardFrameKeySet[item.Quality]);
        }

        /// <summary>
        /// Draws a plain item from its own item row. Unlike InitIcon, it uses the item icon and the
        /// normal item frame for that quality.
        /// </summary>
        public void InitItem(int itemId)
        {
            var item = RefUniformItem.GetRefdata(itemId);
            RefIcon.SetSprite(Img_bg_cost, Constant.itemBgKeySet[item.Quality]);
            RefIcon.SetSprite(Img_Hero_cost, item.Icon);
            RefIcon.SetSprite(Img_Frame_cost, Constant.itemFrameKeySet[item.Quality]);
        }

        /// <summary>
        /// Writes the count as "x" followed by the number. InitShardInfo passes red for the case
        /// where the star-up cannot be afforded and white otherwise.
        /// </summary>
        public void SetNumCost(int count, Color color)
        {
            Txt_Num_cost.text = string.Format("x{0}", count);
            Txt_Num_cost.color = color;
        }

        public void SetVisible(bool isVisible)
        {
            go.SetActive(isVisible);
        }
    }

    /// <summary>
    /// Filled once in InitUI, in child order under Go_Cost.
    /// </summary>
    private List<HeroShardItem> HeroShardItemList = new List<HeroShardItem>();
    /// <summary>
    /// Last star and phase levels seen. OnStarLevelUpgraded and OnPhaseLevelUpgraded play effects
    /// only when a notified value differs from these. OnCurrentHeroIdChange seeds them from the
    /// newly loaded hero before subscribing, so notifying a value already shown counts as no
    /// change.
    /// </summary>
    private int star_level;
    private int phase_level;

    /// <summary>
    /// Cleared while ShowHeroStarUpEffect animates the welkin nodes, and set back when that
    /// finishes or when the window opens. Btn_Upgrade_OnClick ignores clicks while it is false.
    /// </summary>
    private bool Btn_Upgrade_CanClock = true;

    /// <summary>
    /// Hero currently displayed. Before it is replaced, in OnPreOpen or on a hero switch,
    /// DisposeAll is called on the old one, and again on close.
    /// </summary>
    private BoHeroInList __Hero;
    #endregion

    #region 生命周期
    /// <summary>
    /// ui初始化完成
    /// </summary>
    protected override void OnInitGUI()
    {
        // The base setup runs first, then every widget reference is cached once; later lifecycle
        // methods assume these references are filled.
        base.OnInitGUI();
        InitUI();
    }
    /// <summary>
    /// finish 状态，dispose 之前
    /// </summary>
    protected override void OnPreOpen()
    {
        // Finds the HeroExhibition scene object by name. Its ShowPoint and HeroCamera are used by
        // AttributeNotify to place floating attribute text. A hero left from an earlier opening is
        // disposed before the current hero is fetched.
        var _model_root = GameObject.Find("HeroExhibition");
        ShowPoint = _model_root.transform.Find("ShowPoint").gameObject;
        HeroCamera = _model_root.transform.Find("HeroCamera").GetComponent<Camera>();

        var _current_hero_id = BizHero.GetCurrentHero();
        if (__Hero != null)
        {
            __Hero.DisposeAll();
        }
        __Hero = BizHero.GetBoHeroInList(_current_hero_id, true);

        base.OnPreOpen();

        // The slider's moving effect stays hidden until ChangePgb_Shards_levelup animates the exp
        // bar.
        Go_EffectPoint.SetActive(false);

        // These three handlers are registered on every open and unregistered in OnPreClose, which
        // keeps exactly one registration per open window.
        MsgSender.RegisterMsg(SendType.HeroExpChange, OnHeroExpChange);
        MsgSender.RegisterMsg(SendType.ResourceBuyReturn, OnResourceBuy);
        MsgSender.RegisterMsg(SendType.BuyExpBookSuccess, OnBuyExpBookSuccess);


        // Draws the whole window for the hero just loaded, before the hero-switch subscription is
        // made.
        RefreshUI();

        __current_hero_id_disposable = BizHero.SubscribeCurrentHeroId(OnCurrentHeroIdChange);

        // Reset to the idle state: upgrade clicks allowed, no auto-use in flight, both panels
        // folded and both selected backgrounds shown. Btn_LevelUp_OnClick and Btn_StarUp_OnClick
        // treat this as the closed state.
        Btn_Upgrade_CanClock = true;

        isAutoUseExpBook = false;

        Go_LevelUpPanel.SetActive(false);
        Go_HeroStarUpPlanel.SetActive(false);
        Go_LevelUpTip.SetActive(false);
        Img_SelectedBg_StarUp.gameObject.SetActive(true);
        Img_SelectedBg_LevelUp.gameObject.SetActive(true);
    }
    /// <summary>
    /// finish 状态
    /// </summary>
    protected override void OnAfterOpen()
    {
        // Listeners are added on every open and removed with RemoveAllListeners in OnPreClose, so
        // they do not pile up across reopenings.
        Btn_LevelUp.onClick.AddListener(Btn_LevelUp_OnClick);
        Btn_StarUp.onClick.AddListener(Btn_StarUp_OnClick);
        Btn_Detail.onClick.AddListener(Btn_Detail_OnClick);
        Btn_AutoUseExpBook.onClick.AddListener(Btn_Auto_OnClick);
        Btn_Upgrade.onClick.AddListener(Btn_Upgrade_OnClick);
        Btn_Affinity.onClick.AddListener(Btn_Affinity_OnClick);
        Btn_Add.onClick.AddListener(Btn_Add_OnClick);

        base.OnAfterOpen();
    }
    /// <summary>
    /// 开始dispose
    /// </summary>
    protected override void OnPreClose()
    {
        // Mirrors OnPreOpen and OnAfterOpen. The item-stack handler, which is added only for
        // activated heroes, is removed here as well. Removing a delegate that was never added has
        // no effect in C#.
        base.OnPreClose();

        MsgSender.UnregisterMsg(SendType.HeroExpChange, OnHeroExpChange);
        MsgSender.UnregisterMsg(SendType.ResourceBuyReturn, OnResourceBuy);
        MsgSender.UnregisterMsg(SendType.BuyExpBookSuccess, OnBuyExpBookSuccess);

        ItemManager.Instance.ItemStackChangeEvent -= OnItemStackChangeEvent;
        Btn_LevelUp.onClick.RemoveAllListeners();
        Btn_StarUp.onClick.RemoveAllListeners();
        Btn_Detail.onClick.RemoveAllListeners();
        Btn_AutoUseExpBook.onClick.RemoveAllListeners();
        Btn_Upgrade.onClick.RemoveAllListeners();
        Btn_Affinity.onClick.RemoveAllListeners();
        Btn_Add.onClick.RemoveAllListeners();

        // Disposes the hero object and the hero-switch subscription, then closes the two windows
        // this one can open.
        __Hero.DisposeAll();
        if (__current_hero_id_disposable != null) {
            __current_hero_id_disposable.Dispose();
        }

        Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin");
        Singleton<UIWindowController>.Instance.CloseWindow("AttributeDetailWin");

        // Folds both panels and turns both arrows back to 180 degrees, which is the closed
        // orientation used by the toggle handlers.
        Go_LevelUpPanel.SetActive(false);
        Go_HeroStarUpPlanel.SetActive(false);

        Img_Icon_StarUp.transform.eulerAngles = new Vector3(0, 0, 180f);
        Img_Icon_LevelUp.transform.eulerAngles = new Vector3(0, 0, 180f);

        // Releases every long-press component and empties the list. RefreshUI fills it again on
        // the next open.
        for (int i = 0; i < ExpBookLongPressList.Count; i++)
        {
            ExpBookLongPressList[i].UnInit();
        }
        ExpBookLongPressList.Clear();
    }

    #endregion
    #region 界面刷新
    /// <summary>
    /// Full redraw of the window for __Hero. It sets the shard icon from the hero's star quality,
    /// greys out any affinity entry that is not yet met, fills the attributes, and for an activated
    /// hero also redraws the exp bar, the exp books, the level text, the shard info and the welkin
    /// nodes. Inactive heroes return early after the attributes.
    /// </summary>
    private void RefreshUI()
    {
        if (__Hero == null)
        {
            return;
        }
        var _star = RefHeroStar.GetRefData(__Hero.id);
        var quality = _star.quality;
        RefIcon.SetSprite(Img_Shard, "Item_12" + quality);

        for (var i = 0; i < 5; i++)
        {
            // Affinity ids are the hero id times 100 plus 1 to 5; for example, hero 12 reads rows
            // 1201 to 1205.
            var affinity_id = __Hero.id*100 + i + 1;

            var data = RefHeroAffinity.GetRefData(affinity_id);
            Txt_AffinityList[i].text = GameMessage.GetLang(data.affinityNameKey);
            RefIcon.SetSprite(Img_AffinityIconList[i], data.icon);

            // minLv stays 1 when the affinity is met and falls to 0 when it is not. Only the 0
            // case changes the colour below.
            int minLv = 1;
            if (data.type == HeroAffinityType.hero)
            {
                // Hero-type affinities need every listed hero. A listed hero whose returned id is
                // 0 or below, or who is not activated, marks the entry as unmet.
                for (int j = 0; j < data.toId.Count; j++)
                {
                    BoHeroInfoStruct hero = BizHero.GetBoHeroData(data.toId[j]);
                    if (hero.id <= 0)
                    {
                        minLv = 0;
                    }
                    else if (!hero.actived)
                    {
                        minLv = 0;
                    }
                }
            }
            else if (data.type == HeroAffinityType.pyx)
            {
                // Item-type affinities need each listed item id to be in one of the current hero's
                // equip slots. Any listed id that no slot holds marks the entry as unmet.
                List<HeroEquipSlot> slots = BizHero.GetDataHeroEquipSlotInList(BizHero.GetCurrentHero());

                for (int i1 = 0; i1 < data.toId.Count; i1++)
                {
                    var contain = false;
                    for(int j = 0; j < slots.Count; j++)
                    {
                        if (slots[j].Equip.Value.Item.UniformRefdata.ItemID == data.toId[i1])
                        {
                            contain = true;
                            if (minLv > slots[j].Equip.Value.PyxBreakLv.Value + 1)
                            {
                                minLv = slots[j].Equip.Value.PyxBreakLv.Value + 1;
                            }
                        }
                    }
                    if (!contain)
                    {
                        minLv = 0;
                    }
                }
            }
            if (minLv == 0)
            {
                Txt_AffinityList[i].color = Color.gray;
            }
            else
            {
                Txt_AffinityList[i].color = Constant.CatColorWhite;
            }

        }

        // For a hero who is not activated, the table's base values are shown instead of computed
        // properties. The activated-only widgets are hidden, and the method returns before the
        // level, book, shard and welkin sections are touched.
        if (!__Hero.actived.Value)
        {
            Txt_Attribute_Value[0].text = RefActor.GetRefData(__Hero.id).Strength.ToString();
            Txt_Attribute_Name[0].text = GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.Strength).ToString());
            Txt_Attribute_Value[1].text = RefActor.GetRefData(__Hero.id).Dexterity.ToString();
            Txt_Attribute_Name[1].text = GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.Dexterity).ToString());
            Txt_Attribute_Value[2].text = RefActor.GetRefData(__Hero.id).Intelligence.ToString();
            Txt_Attribute_Name[2].text = GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.Intelligence).ToString());
            Txt_Attribute_Value[3].text = RefActor.GetRefData(__Hero.id).Constitution.ToString();
            Txt_Attribute_Name[3].text = GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.Constitution).ToString());

            CheckIsHeroActived(false);
            return;
        }

        // For an activated hero, the values come from BizHero.GetProperty, which is read for the
        // current hero and not through __Hero.
        Txt_Attribute_Value[0].text = BizHero.GetProperty(ActorPropertyType.Strength).ToString();
        Txt_Attribute_Name[0].text = GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.Strength).ToString());
        Txt_Attribute_Value[1].text = BizHero.GetProperty(ActorPropertyType.Dexterity).ToString();
        Txt_Attribute_Name[1].text = GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.Dexterity).ToString());
        Txt_Attribute_Value[2].text = BizHero.GetProperty(ActorPropertyType.Intelligence).ToString();
        Txt_Attribute_Name[2].text = GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.Intelligence).ToString());
        Txt_Attribute_Value[3].text = BizHero.GetProperty(ActorPropertyType.Constitution).ToString();
        Txt_Attribute_Name[3].text = GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.Constitution).ToString());

        CheckIsHeroActived(true);

        // Clears the auto-use flag so that an exp message arriving after a full redraw does not
        // replay the level-up animation in OnHeroExpChange.
        isAutoUseExpBook = false;

        // Hides leftover level-up effects on the slider and shows only the welkin container for
        // the current star level.
        StopAllUIEffect();
        SetStarUpSliderAndWelkinActive(__Hero.starLevel.Value);

        // The bar is exp divided by the threshold for this level; for example, 300 of 1200 gives
        // 0.25. A threshold of 0 shows a full bar and avoids dividing by zero.
        if (RefExp.GetRefData(__Hero.level.Value).ActorExp == 0)
        {
            Pgb_Shards_levelup.value = 1f;
        }
        else
        {
            Pgb_Shards_levelup.value = (float)__Hero.exp.Value / RefExp.GetRefData(__Hero.level.Value).ActorExp;
        }
        // Shows "Max" only when the hero sits at the level cap set by the team level and exp has
        // reached one below that level's threshold. GetHeroLevelLimitExp also stops one point
        // short of the threshold. For example, with a cap of 40, level 40, a threshold of 5000 and
        // exp 4999, the text reads "Max".
        if (__Hero.exp.Value >= (RefExp.GetRefData(__Hero.level.Value).ActorExp - 1) &&
            __Hero.level.Value ==
            RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv)
        {
            Txt_Exp.text = GameMessage.GetLang("Max");
            Pgb_Shards_levelup.value = 1f;
        }
        else
        {
            Txt_Exp.text = string.Format("{0}/{1}", __Hero.exp.Value.ToString(), RefExp.GetRefData(__Hero.level.Value).ActorExp);
        }

        // DrawEXPBook appends one long-press entry per slot, so clearing first keeps the list at
        // four entries.
        ExpBookLongPressList.Clear();
        for (int i = 0; i < Go_EXP_Book.Length; i++)
        {
            DrawEXPBook(Go_EXP_Book[i], EXPBookID_List[i]);
        }
        // The level text reads "level/cap", for example "35/40". The cap is the hero level allowed
        // at the current team level.
        Txt_LevelCount.text = string.Format("{0}/{1}", __Hero.level.Value,
            RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv);
        
        RefreshStartShardInfo();

        SetWelkin(__Hero.starLevel.Value);
    }
    /// <summary>
    /// Toggles the level-up panel. It does nothing until the team level reaches the value in
    /// function-open row 4. Opening the panel rotates the arrow to 0 degrees, hides the selected
    /// background and calls Open on each exp book. In either case the star-up panel is folded, so
    /// at most one panel is open.
    /// </summary>
    private void Btn_LevelUp_OnClick()
    {
        if (CharacterMgr.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(4).TeamLevelNeed)
        {
            return;
        }
        if (Go_LevelUpPanel.activeInHierarchy)
        {
            Go_LevelUpPanel.SetActive(false);
            Img_SelectedBg_LevelUp.gameObject.SetActive(true);

            Img_Icon_LevelUp.transform.eulerAngles = new Vector3(0, 0, 180f);
        }
        else
        {
            Go_LevelUpPanel.SetActive(true);
            Img_SelectedBg_LevelUp.gameObject.SetActive(false);

            Img_Icon_LevelUp.transform.eulerAngles = new Vector3(0, 0, 0);

            for (int i = 0; i < ExpBookLongPressList.Count; i++)
            {
                ExpBookLongPressList[i].Open();
            }
        }

        if (Go_HeroStarUpPlanel.activeInHierarchy)
        {
            Go_HeroStarUpPlanel.SetActive(false);
            Img_SelectedBg_StarUp.gameObject.SetActive(true);

            Img_Icon_StarUp.transform.eulerAngles = new Vector3(0, 0, 180f);
        }


    }

    /// <summary>
    /// Handles a star-up request. Raycasts on the button are blocked for 0.5 s against repeated
    /// clicks. The checks run in order: a hero already at the maximum star gets a tip; a hero whose
    /// combined shards fall short of the cost gets the acquiring window for item heroId + 1800;
    /// otherwise the request is sent. The visible result arrives later through the star and phase
    /// subscriptions.
    /// </summary>
    private void Btn_Upgrade_OnClick()
    {
        if (!Btn_Upgrade_CanClock)
        {
            return;
        }
        UGUITool.IgnoreRaycast(Btn_Upgrade.gameObject, 0.5f);

        if (__Hero.starLevel.Value == RefGeneral.GetIntValue("MaxHeroStarLevel"))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("StarMaxTip"),200f);
            return;
        }

        var cost = BizHero.GetUpgradeStarCost();

        var heroId = BizHero.GetCurrentHero();
        var refHeroStar = RefHeroStar.GetRefData(heroId);

        var curShardCount = GetCurrentShardCount(refHeroStar.quality);

        if (cost > curShardCount)
        {
            ItemAcquiringWayWin.ItemId = __Hero.id + 1800;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
            return;
        }

        BizHero.HeroUpgradeStar();
    }
    
    /// <summary>
    /// Mirrors Btn_LevelUp_OnClick for the star-up panel, gated by function-open row 11, and folds
    /// the level-up panel.
    /// </summary>
    private void Btn_StarUp_OnClick()
    {
        if (CharacterMgr.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(11).TeamLevelNeed)
        {
            return;
        }
        if (Go_HeroStarUpPlanel.activeInHierarchy)
        {
            Go_HeroStarUpPlanel.SetActive(false);
            Img_SelectedBg_StarUp.gameObject.SetActive(true);

            Img_Icon_StarUp.transform.eulerAngles = new Vector3(0, 0, 180f);
        }
        else
        {
            Go_HeroStarUpPlanel.SetActive(true);
            Img_SelectedBg_StarUp.gameObject.SetActive(false);

            Img_Icon_StarUp.transform.eulerAngles = new Vector3(0, 0, 0);
        }

        if (Go_LevelUpPanel.activeInHierarchy)
        {
            Go_LevelUpPanel.SetActive(false);
            Img_SelectedBg_LevelUp.gameObject.SetActive(true);

            Img_Icon_LevelUp.transform.eulerAngles = new Vector3(0, 0, 180f);
        }
    }
    /// <summary>
    /// Opens the attribute detail window, or closes it if it is already open.
    /// </summary>
    private void Btn_Detail_OnClick()
    {
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("AttributeDetailWin"))
        {
            Singleton<UIWindowController>.Instance.CloseWindow("AttributeDetailWin");
        }
        else
        {
            Singleton<UIWindowController>.Instance.OpenWindow("AttributeDetailWin");
        }
    }

    /// <summary>
    /// Runs when the selected hero changes. The argument is ignored and the current hero is read
    /// again. The new hero's star and phase are cached before subscribing. The old handlers are
    /// released through DisposeSubscribe, and the item-stack handler is removed before it is
    /// possibly added again, so it is never attached twice.
    /// </summary>
    private void OnCurrentHeroIdChange(int _hero_id)
    {
        __Hero.DisposeAll();
        __Hero = BizHero.GetBoHeroInList(BizHero.GetCurrentHero(), true);
        star_level = __Hero.starLevel.Value;
        phase_level = __Hero.phase.Value;

        DisposeSubscribe();

        ItemManager.Instance.ItemStackChangeEvent -= OnItemStackChangeEvent;

        // Only an activated hero gets live handlers. Each reactive field routes to the method that
        // redraws its own section.
        if (__Hero.actived.Value)
        {
            ItemManager.Instance.ItemStackChangeEvent += OnItemStackChangeEvent;
            subscribe.Add(__Hero.shardCount.Subscribe((x) => { OnHeroShardCountChanged(x); }));

            subscribe.Add(__Hero.exp.Subscribe((x) => { OnHeroExpCountChanged(); }));

            subscribe.Add(__Hero.phase.Subscribe((x) => { OnPhaseLevelUpgraded(x); }));

            subscribe.Add(__Hero.starLevel.Subscribe((x) => { OnStarLevelUpgraded(x); }));

            subscribe.Add(__Hero.level.Subscribe((x) => { OnLevelUpgraded(); }));

            subscribe.Add(__Hero.fightPower.Subscribe((x) => { OnFightPowerChange(x); }));
        }
        else
        {
            // An inactive hero gets plain text and bars with no subscriptions. The shard bar is
            // shard count over needShard; for example, 6 of 20 gives 0.3. A count of 0 sets the
            // bar to 0 directly.
            Txt_LevelCount.text = string.Format("{0}/{1}", __Hero.level.Value,
            RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv);
            Txt_Exp.text = string.Format("{0}/{1}", __Hero.exp.Value.ToString(),
                RefExp.GetRefData(__Hero.level.Value).ActorExp);
            Pgb_Shards_levelup.value = 0;

            var refHeroStar = RefHeroStar.GetRefData(__Hero.id);
            Txt_CurStarShardNum.text = string.Format("{0}/{1}", __Hero.shardCount.Value,refHeroStar.needShard);
            if (__Hero.shardCount.Value == 0)
            {
                Pgb_Shards_starup.value = 0;
            }
            else
            {
                Pgb_Shards_starup.value = (float)__Hero.shardCount.Value / (float)refHeroStar.needShard;
            }
        }
        

        // The full redraw runs last, after the new hero and its subscriptions are in place.
        RefreshUI();
    }

    /// <summary>
    /// Writes the fight power pushed by the hero's fightPower subscription into the power label.
    /// </summary>
    private void OnFightPowerChange(int _value)
    {
        Txt_Power.text = _value.ToString();
    }

    /// <summary>
    /// The pushed count is not used; the combined total is recomputed, since it also includes the
    /// quality items.
    /// </summary>
    private void OnHeroShardCountChanged(int _count)
    {
        RefreshStartShardInfo();
    }

    /// <summary>
    /// Reacts only to the four item ids that GetCurrentShardCount adds to the hero's shards, so
    /// unrelated inventory changes do not redraw the shard info.
    /// </summary>
    private void OnItemStackChangeEvent(ItemStack _item)
    {
        if (_item.Item.UniformRefdata.ItemID == 121 || _item.Item.UniformRefdata.ItemID == 122
            || _item.Item.UniformRefdata.ItemID == 123 || _item.Item.UniformRefdata.ItemID == 124)
        {
            RefreshStartShardInfo();
        }
    }
    /// <summary>
    /// Redraws the star-up cost. Below the maximum star, the text shows "have/cost", the bar shows
    /// their ratio and the red point turns on once the cost is covered; for example, 15 held
    /// against a cost of 20 gives "15/20", a bar of 0.75 and no red point. At the maximum star, the
    /// text reads "Max" with a full bar and no red point. The cost slots are refreshed in both
    /// cases.
    /// </summary>
    private void RefreshStartShardInfo()
    {
        
        if (__Hero.starLevel.Value < RefGeneral.GetIntValue("MaxHeroStarLevel"))
        {
            var heroId = BizHero.GetCurrentHero();
            var refHeroStar = RefHeroStar.GetRefData(heroId);

            var curShardCount = GetCurrentShardCount(refHeroStar.quality);

            Txt_CurStarShardNum.text = string.Format("{0}/{1}", curShardCount,BizHero.GetUpgradeStarCost());
            Pgb_Shards_starup.value = (float)curShardCount / (float)BizHero.GetUpgradeStarCost();

            if (curShardCount >= BizHero.GetUpgradeStarCost())
            {
                Img_RedPoint_star.gameObject.SetActive(true);
            }
            else
            {
                Img_RedPoint_star.gameObject.SetActive(false);
            }
        }
        else
        {
            Pgb_Shards_starup.value = 1;
            Txt_CurStarShardNum.text = GameMessage.GetLang("Max");
            Img_RedPoint_star.gameObject.SetActive(false);
        }

        InitShardInfo();
    }

    /// <summary>
    /// Adds the held count of the item matching the quality (1 to 4 map to ids 121 to 124) to the
    /// hero's own shards. For example, 8 shards plus 5 of item 122 at quality 2 gives 13. Any other
    /// quality counts only the hero's shards.
    /// </summary>
    private int GetCurrentShardCount(int quality)
    {
        //叠加个人碎片和魂匣里面的碎片
        var curShardCount = __Hero.shardCount.Value;
        if (quality == 1)
        {
            curShardCount += ItemManager.Instance.GetItemNum(121);
        }
        else if (quality == 2)
        {
            curShardCount += ItemManager.Instance.GetItemNum(122);
        }
        else if (quality == 3)
        {
            curShardCount += ItemManager.Instance.GetItemNum(123);
        }
        else if (quality == 4)
        {
            curShardCount += ItemManager.Instance.GetItemNum(124);
        }

        return curShardCount;
    }

    /// <summary>
    /// Chooses which cost slots to show. The quality from the hero's star row selects the item id
    /// and its held count. A quality outside 1 to 4 leaves both at 0.
    /// </summary>
    private void InitShardInfo()
    {
        int heroId = BizHero.GetCurrentHero();
        var refHeroStar = RefHeroStar.GetRefData(heroId);
        var quality = refHeroStar.quality;

        var itemId = 0;
        var itemCount = 0;
        if (quality == 1)
        {
            itemId = 121;
            itemCount = ItemManager.Instance.GetItemNum(itemId);
        }
        else if (quality == 2)
        {
            itemId = 122;
            itemCount = ItemManager.Instance.GetItemNum(itemId);
        }
        else if (quality == 3)
        {
            itemId = 123;
            itemCount = ItemManager.Instance.GetItemNum(itemId);
        }
        else if (quality == 4)
        {
            itemId = 124;
            itemCount = ItemManager.Instance.GetItemNum(itemId);
        }
        #region 各种情况
        /// <summary>
        /// 1 都显示而且按钮点击的时候弹tips
        /// 2 只显示道具，道具数量不够，按钮点击不弹tips（不会出现，因为有武魂碎片也能升级星魂碎片数量不够的情况）
        /// 3 只显示道具，道具数量够，按钮点击任弹tips
        /// 4 只显示武魂碎片，武魂碎片数量够，按钮点击升级
        /// 5 只显示道具，道具数量够点击升级
        /// 6 武魂碎片、道具都显示，武魂碎片+道具数量足够点击升级
        /// 7 武魂碎片、道具都显示，武魂碎片+道具数量不足够(要么道具不足---这种会弹tips，要么：武魂碎片+道具不足够--升级按钮灰色，不弹tips)
        /// </summary>
        #endregion
        var starUpType = IsCanUpgradeStar(quality);

        // Case 4 means the hero's shards alone cover the cost, so only slot 0 is shown, in white.
        if (starUpType == 4)
        {
            var item = HeroShardItemList[0];
            item.SetVisible(true);
            item.InitIcon(heroId);
            item.SetNumCost(__Hero.shardCount.Value,Constant.CatColorWhite);

            var _item = HeroShardItemList[1];
            _item.SetVisible(false);
        }
        else if (starUpType == 5)
        {
            var item = HeroShardItemList[0];
            item.SetVisible(false);

            var _item = HeroShardItemList[1];
            _item.SetVisible(true);
            _item.InitItem(itemId);

            _item.SetNumCost(itemCount,Constant.CatColorWhite);
        }
        else if (starUpType == 6)
        {
            var item = HeroShardItemList[0];
            item.SetVisible(true);
            item.InitIcon(heroId);
            item.SetNumCost(__Hero.shardCount.Value,Constant.CatColorWhite);

            var _item = HeroShardItemList[1];
            _item.SetVisible(true);
            _item.InitItem(itemId);

            _item.SetNumCost(itemCount,Constant.CatColorWhite);
        }
        else 
        {
            var item = HeroShardItemList[0];
            item.SetVisible(true);
            item.InitIcon(heroId);
            item.SetNumCost(__Hero.shardCount.Value,Constant.CatColorRed);

            var _item = HeroShardItemList[1];
            _item.SetVisible(false);
        }
    }

    /// <summary>
    /// Classifies how the star-up cost can be covered; InitShardInfo passes the hero's quality as
    /// starLv. It returns 4 when the hero's shards alone cover the cost. For values 1 to 4 it then
    /// returns 5 when the matching item alone covers it, 6 when the two together do, and 3
    /// otherwise; the initial 2 is always overwritten. Any other value returns 1. For example, with
    /// a cost of 20 and 8 shards: 15 items gives 5, 10 items gives 6 and 5 items gives 3.
    /// </summary>
    private int IsCanUpgradeStar(int starLv)
    {
        var uplvCost = BizHero.GetUpgradeStarCost();
        if (__Hero.shardCount.Value >= uplvCost)
        {
            return 4;
        }
        if (starLv == 1)
        {
            var returnType = 2;
            if (ItemManager.Instance.GetItemNum(121) >= uplvCost)
            {
                returnType = 5;
            }
            else if (ItemManager.Instance.GetItemNum(121) + __Hero.shardCount.Value >= uplvCost)
            {
                returnType = 6;
            }
            else
            {
                returnType = 3;
            }
            return returnType;
        }
        if (starLv == 2)
        {
            var returnType = 2;
            if (ItemManager.Instance.GetItemNum(122) >= uplvCost)
            {
                returnType = 5;
            }
            else if (ItemManager.Instance.GetItemNum(122) + __Hero.shardCount.Value >= uplvCost)
            {
                returnType = 6;
            }
            else
            {
                returnType = 3;
            }
            return returnType;
        }
        if (starLv == 3)
        {
            var returnType = 2;
            if (ItemManager.Instance.GetItemNum(123) >= uplvCost)
            {
                returnType = 5;
            }
            else if (ItemManager.Instance.GetItemNum(123) + __Hero.shardCount.Value >= uplvCost)
            {
                returnType = 6;
            }
            else
            {
                returnType = 3;
            }
            return returnType;
        }
        if (starLv == 4)
        {
            var returnType = 2;
            if (ItemManager.Instance.GetItemNum(124) >= uplvCost)
            {
                returnType = 5;
            }
            else if (ItemManager.Instance.GetItemNum(124) + __Hero.shardCount.Value >= uplvCost)
            {
                returnType = 6;
            }
            else
            {
                returnType = 3;
            }
            return returnType;
        }

        return 1;
    }

    /// <summary>
    /// Exp subscription handler. At the level cap the red point is off, and the text reads "Max"
    /// once exp reaches one below the threshold or the threshold is 0; otherwise it shows the
    /// ratio. Below the cap it shows the ratio, and the red point is on when any of the four books
    /// is held.
    /// </summary>
    private void OnHeroExpCountChanged()
    {
        if (__Hero.level.Value >= RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv)
        {
            Img_RedPoint_level.gameObject.SetActive(false);
            if (__Hero.exp.Value >= (RefExp.GetRefData(__Hero.level.Value).ActorExp - 1))
            {
                Txt_Exp.text = GameMessage.GetLang("Max");
                Pgb_Shards_levelup.value = 1f;
            }
            else if (RefExp.GetRefData(__Hero.level.Value).ActorExp == 0)
            {
                Txt_Exp.text = GameMessage.GetLang("Max");
                Pgb_Shards_levelup.value = 1f;
            }
            else
            {
                Txt_Exp.text = string.Format("{0}/{1}", __Hero.exp.Value.ToString(),
                RefExp.GetRefData(__Hero.level.Value).ActorExp);
                Pgb_Shards_levelup.value = (float)__Hero.exp.Value / RefExp.GetRefData(__Hero.level.Value).ActorExp;
            }
        }
        else
        {
            Txt_Exp.text = string.Format("{0}/{1}", __Hero.exp.Value.ToString(),
                RefExp.GetRefData(__Hero.level.Value).ActorExp);
            Pgb_Shards_levelup.value = (float)__Hero.exp.Value / RefExp.GetRefData(__Hero.level.Value).ActorExp;

            bool hasExpBook = false;
            for (int i = 0; i < 4; i++)
            {
                if (ItemManager.Instance.GetItemNum(EXPBookID_List[i]) > 0)
                {
                    hasExpBook = true;
                }
            }
            if (hasExpBook)
            {
                Img_RedPoint_level.gameObject.SetActive(true);
            }
            else
            {
                Img_RedPoint_level.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Phase subscription handler. The shard info and the visible welkin container are redrawn on
    /// every notification. The node animation plays only when the phase really differs from the
    /// cached value and the new phase is not 0; the cache is then updated either way.
    /// </summary>
    private void OnPhaseLevelUpgraded(int _level)
    {
        RefreshStartShardInfo();
        SetStarUpSliderAndWelkinActive(__Hero.starLevel.Value);

        if (phase_level != _level)
        {
            if (_level != 0)
            {
                StartCoroutine(ShowHeroStarUpEffect());
            }
            phase_level = _level;
        }
    }

    /// <summary>
    /// Star subscription handler. It acts only on a real change: it sends the "Show" animation
    /// message, starts the 2 s success sequence and updates the power and shard info. It then
    /// lights the last node of the star level still listed, and that level's last line. For
    /// example, going from star 2 to 3 lights the last entry of LineDict[2].
    /// </summary>
    private void OnStarLevelUpgraded(int _level)
    {
        if (star_level != _level)
        {
            MsgSender.SendMsg(SendType.GradualePlayAnimation, "Show");
            StartCoroutine(OpenHeroUpgradeSuccessWinWaitTime(2f, UPStarLvSuccessCallBack));

            star_level = _level;

            Txt_Power.text = BizHero.GetFightPower(__Hero.id).ToString();

            RefreshStartShardInfo();

            WelkinList[WelkinList.Count - 1].SetWelkinActive(true);

            List<GameObject> linelist = null;
            if (LineDict.ContainsKey(star_level - 1))
            {
                linelist = LineDict[star_level - 1];
                linelist[linelist.Count - 1].SetActive(true);
            }
        }
    }

    private void OnLevelUpgraded()
    {
        Txt_LevelCount.text = string.Format("{0}/{1}", __Hero.level.Value, RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv);
        if (__Hero.level.Value >= RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv)
        {
            IE_AutoUseExpBook.BeginGray();
        }
        else
        {
            IE_AutoUseExpBook.EndGray();
        }
    }

    /// <summary>
    /// Plays the star-up sequence while UI raycasts are shut off: 0.5 s of flash on the last welkin
    /// node, then an effect that flies for 1 s toward the star frame for the new level in the
    /// HeroInfoWin found under the same parent. For example, star 3 targets Img_StarFrame03. The
    /// rest of _time (0.5 s when _time is 2) is waited before the callback runs and raycasts are
    /// reopened.
    /// </summary>
    private IEnumerator OpenHeroUpgradeSuccessWinWaitTime(float _time, Action _callback)
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(Pgb_Shards_levelup.gameObject, "E_UI_Upgrade_2", 1f, true, winInfo.windowType);
        Go_EffectPoint.SetActive(false);

        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();

        //如果是升星 先播放星魂位点亮动画，结束后再开始升星动效
        Singleton<SFXPlay>.Instance.PlayUIEffect(WelkinList[WelkinList.Count - 1].transform.Find("Btn_Empty").gameObject, "E_UI_UpgradeStar_2", 1, true, winInfo.windowType);
        yield return new WaitForSeconds(.5f);
        Singleton<SFXPlay>.Instance.Stop(WelkinList[WelkinList.Count - 1].transform.Find("Btn_Empty").gameObject);

        Singleton<SFXPlay>.Instance.PlayUIEffect(WelkinList[WelkinList.Count - 1].transform.Find("Btn_Empty").gameObject, "E_HeroAttribute_4", 1f, true, winInfo.windowType);
        EffectCtrl _ef = Singleton<SFXPlay>.Instance.PlayUIEffect(WelkinList[WelkinList.Count - 1].transform.Find("Btn_Empty").gameObject, "E_HeroAttribute_5", 1f, true, winInfo.windowType);
        // The flying effect is moved under this window so it is no longer tied to the node. iTween
        // reports completion to this gameObject and passes the effect as the parameter.
        _ef.transform.SetParent(transform);

        Vector3 endPos = transform.parent.Find(string.Format("HeroInfoWin/Go_HeroInfo/Go_StarLvl/Go_Stars/Img_StarFrame0{0}", __Hero.starLevel.Value)).position;

        iTween.MoveTo(_ef.gameObject, iTween.Hash("position", endPos, "EaseType", iTween.EaseType.easeInCubic, "time", 1f, "oncomplete", "AnimationEnd", "oncompletetarget", gameObject, "oncompleteparams", _ef));

        yield return new WaitForSeconds(1f);
        Singleton<SFXPlay>.Instance.PlayInPos(endPos, "E_HeroAttribute_6", 1f).transform.SetParent(transform);
        WinMsg.SendMsg(WinMsgType.HeroStarLevelUp);

        yield return new WaitForSeconds(_time - 1.5f);

        if (_callback != null)
        {
            _callback();
        }
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
    }

    /// <summary>
    /// Builds the before-and-after main stats for the success window. Each value is the actor's
    /// base stat times MainGrowthFix at phase 0 of the old and new star, rounded up; for example,
    /// Strength 37 with 1.2 and 1.5 gives 45 and 56. It then opens the window and redraws the
    /// attributes and welkin for the new star.
    /// </summary>
    private void UPStarLvSuccessCallBack()
    {
        var promoteList = new HeroUpgradeSuccessBiz.PromoteProperty[4];
        //星等数据
        RefStarLevel old_star = RefStarLevel.GetRefData(__Hero.id, __Hero.starLevel.Value - 1, 0);
        RefStarLevel cur_star = RefStarLevel.GetRefData(__Hero.id, __Hero.starLevel.Value, 0);
        RefActor refActor = RefActor.GetRefData(__Hero.id);

        promoteList[0].Type = ActorPropertyType.Strength;
        promoteList[0].ValueBefore = Mathf.CeilToInt(refActor.Strength * old_star.MainGrowthFix);
        promoteList[0].ValueNow = Mathf.CeilToInt(refActor.Strength * cur_star.MainGrowthFix);

        promoteList[1].Type = ActorPropertyType.Dexterity;
        promoteList[1].ValueBefore = Mathf.CeilToInt(refActor.Dexterity * old_star.MainGrowthFix);
        promoteList[1].ValueNow = Mathf.CeilToInt(refActor.Dexterity * cur_star.MainGrowthFix);

        promoteList[2].Type = ActorPropertyType.Intelligence;
        promoteList[2].ValueBefore = Mathf.CeilToInt(refActor.Intelligence * old_star.MainGrowthFix);
        promoteList[2].ValueNow = Mathf.CeilToInt(refActor.Intelligence * cur_star.MainGrowthFix);

        promoteList[3].Type = ActorPropertyType.Constitution;
        promoteList[3].ValueBefore = Mathf.CeilToInt(refActor.Constitution * old_star.MainGrowthFix);
        promoteList[3].ValueNow = Mathf.CeilToInt(refActor.Constitution * cur_star.MainGrowthFix);

        HeroUpgradeSuccessBiz biz = new HeroUpgradeSuccessBiz(__Hero.id, UpgradeSuccessType.StarLevel, promoteList);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroUpgradeSuccessWin", biz);

        Txt_Attribute_Value[0].text = BizHero.GetProperty(ActorPropertyType.Strength).ToString();
        Txt_Attribute_Name[0].text = GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.Strength).ToString());
        Txt_Attribute_Value[1].text = BizHero.GetProperty(ActorPropertyType.Dexterity).ToString();
        Txt_Attribute_Name[1].text = GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.Dexterity).ToString());
        Txt_Attribute_Value[2].text = BizHero.GetProperty(ActorPropertyType.Intelligence).ToString();
        Txt_Attribute_Name[2].text = GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.Intelligence).ToString());
        Txt_Attribute_Value[3].text = BizHero.GetProperty(ActorPropertyType.Constitution).ToString();
        Txt_Attribute_Name[3].text = GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.Constitution).ToString());

        SetStarUpSliderAndWelkinActive(__Hero.starLevel.Value);
        SetWelkin(__Hero.starLevel.Value, true);

        // At the maximum star the shard bar is forced full; RefreshStartShardInfo sets the same
        // for that case.
        if (__Hero.starLevel.Value == RefGeneral.GetIntValue("MaxHeroStarLevel"))
        {
            Pgb_Shards_starup.value = 1f;
        }

        // Plays the star effect at the star frame for the new level and repeats the star-level-up
        // message.
        Vector3 pos = transform.parent.Find(string.Format("HeroInfoWin/Go_HeroInfo/Go_StarLvl/Go_Stars/Img_StarFrame0{0}", __Hero.starLevel.Value)).position;
        
        Singleton<SFXPlay>.Instance.PlayInPos(pos, "E_HeroAttribute_6", 1f);
        WinMsg.SendMsg(WinMsgType.HeroStarLevelUp);
    }

    /// <summary>
    /// Hides any slider child named E_UI_Upgrade_1, the effect played on each level gained, so
    /// leftover copies do not stay visible after a redraw.
    /// </summary>
    private void StopAllUIEffect()
    {
        for (int i = 0; i < Pgb_Shards_levelup.transform.childCount; i++)
        {
            if (Pgb_Shards_levelup.transform.GetChild(i).name == "E_UI_Upgrade_1")
            {
                Pgb_Shards_levelup.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    #endregion

    #region 英雄升级相关
    /// <summary>
    /// Classifies the exp books against the exp still needed for this level. It returns 2 when the
    /// books together give no exp. It returns 3 when the held stack of any one book type covers the
    /// remainder; for example, 1000 needed minus 400 held leaves 600, and three books of 250 give
    /// 750. It returns 1 otherwise.
    /// </summary>
    private int IsCanShowGo_LevelUpTip()
    {
        var needLvUpExp = RefExp.GetRefData(__Hero.level.Value).ActorExp;
        var currentExp = __Hero.exp.Value;
        var totalExpBook = 0;
        for (int i = 0; i < EXPBookID_List.Length; i++)
        {
            totalExpBook += ItemManager.Instance.GetItemNum(EXPBookID_List[i]) * RefExpBook.GetRefData(EXPBookID_List[i]).Exp;
        }
        if (totalExpBook == 0)
        {
            return 2;
        }
        for (int i = EXPBookID_List.Length - 1; i >= 0; i--)
        {
            if (ItemManager.Instance.GetItemNum(EXPBookID_List[i]) * RefExpBook.GetRefData(EXPBookID_List[i]).Exp >= (needLvUpExp - currentExp))
            {
                return 3;
            }
        }
        return 1;
    }

    /// <summary>
    /// Btn_Auto_OnClick does nothing while this is true.
    /// </summary>
    public bool isHaveExpBookOnClick = false;
    /// <summary>
    /// Draws one exp book slot. The background and frame come from the item quality; a frame type
    /// other than Normal or Shard leaves the frame sprite unchanged. A long-press component is
    /// attached, bound to this window and added to ExpBookLongPressList.
    /// </summary>
    private void DrawEXPBook(GameObject _GO, int _id)
    {
        var bgImg = UGUITool.GetChildControl<Image>(_GO, "Img_ItemBg");
        var iconImg = UGUITool.GetChildControl<Image>(_GO, "Img_ItemIcon");
        var frameImg = UGUITool.GetChildControl<Image>(_GO, "Img_ItemFrame");
        var expTxt = UGUITool.GetChildControl<Text>(_GO, "Txt_Exp");

        var refUniformItem = RefUniformItem.GetRefdata(_id);
        var refExpBook = RefExpBook.GetRefData(_id);

        RefIcon.SetSprite(bgImg, string.Concat("equipQualityBG_", refUniformItem.Quality));
        RefIcon.SetSprite(iconImg, refUniformItem.Icon);
        
        switch ((ItemFrameType)refUniformItem.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(frameImg, string.Format("equipQualityFrame_{0}", refUniformItem.Quality));
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(frameImg, string.Format("shardQualityFrame_{0}", refUniformItem.Quality));
                break;
        }
        ExpBookLongPress _temp = UGUITool.AddMissingComponent<ExpBookLongPress>(_GO);
        _temp.Init(_id, this);
        ExpBookLongPressList.Add(_temp);
        expTxt.color = Constant.CatColorGreen;
        // Values of 1000 and up use integer thousands with the localized prefix, so 2500 shows as
        // "+2" followed by the prefix and the 500 is dropped. Smaller values print in full, such
        // as "+500".
        if (refExpBook.Exp >= 1000)
        {
            expTxt.text = string.Format("+{0}{1} {2}", refExpBook.Exp/1000, GameMessage.GetLang("Prefix_Thousand"), GameMessage.GetLang("Exp"));
        }
        else
        {
            expTxt.text = string.Format("+{0} {1}", refExpBook.Exp, GameMessage.GetLang("Exp"));
        }
    }

    /// <summary>
    /// isAutoUseExpBook is set when Btn_Auto_OnClick sends at least one use request.
    /// OnHeroExpChange plays the level-up display only while it is set and always clears it.
    /// isInquiringExpBook is static and public; while it is true, auto-use is refused.
    /// </summary>
    private bool isAutoUseExpBook = false;
    public static bool isInquiringExpBook = false;
    /// <summary>
    /// Uses exp books automatically up to the exp needed to reach the cap level. needExp comes from
    /// GetHeroLevelLimitExp1, and a value of 0 or below means nothing is needed.
    /// </summary>
    private void Btn_Auto_OnClick()
    {
        if (isHaveExpBookOnClick)
        {
            return;
        }
        if (isInquiringExpBook)
        {
            return;
        }

        if (__Hero.level.Value >= RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("affinityReachMaxStarlv"), 200f);
            return;
        }
        int needExp = GetHeroLevelLimitExp1();
        if (needExp <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200f);
            return;
        }

        // Reads the held count of each book before planning.
        for (int i = 0; i < EXPBookID_List.Length; i++) 
        {
            ExpBookNum[i] = ItemManager.Instance.GetItemNum(EXPBookID_List[i]);
        }

        // Plans book usage in slot order, taking as many of each as still needed, rounded up and
        // limited by the count held. For example, with needExp 1300, five books of 100 and three
        // of 500: slot 0 uses min(5, 13) = 5, leaving 800; slot 1 uses min(3, 2) = 2, leaving
        // -200, and the plan stops.
        int[] _use = new int[4];
        for (int i = 0; i < EXPBookID_List.Length; i++)
        {
            int exp = RefExpBook.GetRefData(EXPBookID_List[i]).Exp;
            if (needExp > 0)
            {
                _use[i] = Mathf.Min(ExpBookNum[i], Mathf.CeilToInt((float)needExp / exp));
                needExp -= _use[i] * exp;
            }
            else
            {
                break;
            }
        }
        bool isFull = false;

        // Takes the attribute snapshot before any request is sent, so OnHeroExpChange can report
        // the gain.
        SetFightingAttributes();
        
        // Sends one request per book type with a nonzero count, from the last slot down, and sets
        // the auto-use flag. If nothing was sent, the book-shortage tip is shown.
        for (int i = EXPBookID_List.Length - 1; i >= 0; i--)
        {
            if (_use[i] != 0)
            {
                BizHero.HeroUpgradeLevel(__Hero.id, EXPBookID_List[i], _use[i]);
                isFull = true;
                CatDebugger.Log("use expbook id : " + EXPBookID_List[i] + "  -----  number : " + _use[i]);

                isAutoUseExpBook = true;
            }
        }
        if (!isFull)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ExpbookLack"), 200f);
        }
    }

    /// <summary>
    /// Public entry that animates the exp bar. It rejects an amount larger than
    /// GetHeroLevelLimitExp, showing the level-max tip instead. The coroutine is started by name so
    /// OnHeroExpChange can stop it by the same name. Note the argument order: _oldEXP becomes the
    /// starting exp.
    /// </summary>
    public void RefreshPgb_Shards_levelup(int _exp, int _oldEXP, float _time)
    {
        if (_exp > GetHeroLevelLimitExp())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200f);
            return;
        }
        ExpChangeData _data = new ExpChangeData(_time, _exp, _oldEXP);
        StartCoroutine("ChangePgb_Shards_levelup", _data);
    }

    /// <summary>
    /// Animates the bar from curExp by expChange over time seconds, advancing a local level counter
    /// capped at the hero level cap.
    /// </summary>
    private IEnumerator ChangePgb_Shards_levelup(ExpChangeData _data)
    {
        var Hero_level = __Hero.level.Value;
        var curTeamLv = RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv;

        // Normalizes the starting exp first. Whole thresholds are subtracted while the level is
        // raised, so a start at or above the current threshold begins on the correct level.
        while (_data.curExp >= RefExp.GetRefData(Hero_level).ActorExp)
        {
            _data.curExp -= RefExp.GetRefData(Hero_level).ActorExp;
            Hero_level = Mathf.Min(Hero_level + 1, curTeamLv);
        }

        var time = _data.time;
        var addExpNum = 0;
        var ownCurExp = _data.curExp;
        // Each frame the added amount grows from 0 toward expChange as the remaining time falls.
        // Whenever the running total reaches the threshold, that threshold is subtracted and a
        // level-up is reported and shown. For example, with 800 of 1000 held, adding 200 crosses
        // the threshold and the bar restarts from 0 on the next level.
        while (_data.time > 0)
        {
            _data.time -= Time.deltaTime;
            addExpNum = (int)Mathf.Lerp(_data.expChange, 0, _data.time / time);
            while (ownCurExp + addExpNum >= RefExp.GetRefData(Hero_level).ActorExp)
            {
                ownCurExp -= RefExp.GetRefData(Hero_level).ActorExp;
                Hero_level = Mathf.Min(Hero_level + 1, curTeamLv);
                WinMsg.SendMsg(WinMsgType.HeroLevelUp,Hero_level);
                Txt_LevelCount.text = string.Format("{0}/{1}", Hero_level, RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv);
                Singleton<SFXPlay>.Instance.PlayUIEffect(Pgb_Shards_levelup.gameObject, "E_UI_Upgrade_1", 1f, true, winInfo.windowType);

                // Turning the tip off and on again re-runs its enable, so it shows once for each
                // level gained.
                Go_LevelUpTip.SetActive(false);
                Go_LevelUpTip.SetActive(true);
            }
            if ((ownCurExp + addExpNum) >= (RefExp.GetRefData(__Hero.level.Value).ActorExp - 1) &&
                Hero_level >= RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv)
            {
                Txt_Exp.text = GameMessage.GetLang("Max");
                Pgb_Shards_levelup.value = 1f;
            }
            else
            {
                Txt_Exp.text = string.Format("{0}/{1}", (ownCurExp + addExpNum).ToString("F0"),
                    RefExp.GetRefData(Hero_level).ActorExp);
                Pgb_Shards_levelup.value = (float)(ownCurExp + addExpNum) / RefExp.GetRefData(Hero_level).ActorExp;
            }

            if (!Go_EffectPoint.activeInHierarchy)
            {
                Go_EffectPoint.SetActive(true);
            }
            yield return null;
        }
        // Writes the final state once the timer has run out, using the last added amount.
        if ((ownCurExp + addExpNum) >= (RefExp.GetRefData(__Hero.level.Value).ActorExp - 1) &&
                Hero_level >= RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv)
        {
            Txt_Exp.text = GameMessage.GetLang("Max");
            Pgb_Shards_levelup.value = 1f;
        }
        else
        {
            Txt_Exp.text = string.Format("{0}/{1}", (ownCurExp + addExpNum).ToString("F0"),
                RefExp.GetRefData(Hero_level).ActorExp);
            Pgb_Shards_levelup.value = (float)(ownCurExp + addExpNum) / RefExp.GetRefData(Hero_level).ActorExp;
        }
    }

    /// <summary>
    /// Exp from the current state up to one point below the threshold of the cap level. It sums the
    /// thresholds from the current level through the cap, then subtracts current exp and 1. For
    /// example, levels 38 to 40 with thresholds 1000, 1100 and 1200 and 300 exp held give 3300 -
    /// 300 - 1 = 2999.
    /// </summary>
    private int GetHeroLevelLimitExp()
    {
        var Hero_level = __Hero.level.Value;
        var curTeamLv = RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv;
        var needExp = -__Hero.exp.Value;
        for (int i = Hero_level; i <= curTeamLv; i++)
        {
            needExp += RefExp.GetRefData(i).ActorExp;
        }
        return needExp - 1;
    }

    /// <summary>
    /// Exp needed to arrive at the cap level with 0 exp, summing thresholds only up to the cap
    /// minus 1. With the numbers above, this gives 1000 + 1100 - 300 = 1800. At the cap the loop
    /// adds nothing, so the result is 0 minus current exp, which is 0 or below.
    /// </summary>
    private int GetHeroLevelLimitExp1()
    {
        var Hero_level = __Hero.level.Value;
        var curTeamLv = RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv - 1;
        var needExp = -__Hero.exp.Value;
        for (int i = Hero_level; i <= curTeamLv; i++)
        {
            needExp += RefExp.GetRefData(i).ActorExp;
        }
        return needExp;
    }
    #endregion

    /// <summary>
    /// Shows only the welkin container for the given star level, at index star - 1, and shows the
    /// last container at the maximum star. InitUI passes 999; unless 999 equals the configured
    /// maximum, no index matches and all five are hidden.
    /// </summary>
    private void SetStarUpSliderAndWelkinActive(int _starlv)
    {
        for (int i = 0; i < Go_Welkin.Length; i++)
        {
            if (_starlv == RefGeneral.GetIntValue("MaxHeroStarLevel"))
            {
                if (i == Go_Welkin.Length - 1)
                {
                    Go_Welkin[i].gameObject.SetActive(true);
                }
                else
                {
                    Go_Welkin[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (i == _starlv - 1)
                {
                    Go_Welkin[i].gameObject.SetActive(true);
                }
                else
                {
                    Go_Welkin[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shows the welkin tip text at the given world position.
    /// </summary>
    public void ShowWelkinTips(string _txt, Vector3 _v)
    {
        Go_Tips_StarUP.SetActive(true);
        Txt_Tips_StarUP.text = _txt;
        Go_Tips_StarUP.transform.position = _v;
    }

    public void HideWelkinTips()
    {
        Go_Tips_StarUP.SetActive(false);
    }

    /// <summary>
    /// Rebuilds WelkinList and the node, line and bonus display for a star level. At the maximum
    /// star, the lists for the star level one below are used.
    /// </summary>
    private void SetWelkin(int _starLv, bool _isPhaseLvUp = false)
    {
        WelkinList.Clear();

        if (_starLv == RefGeneral.GetIntValue("MaxHeroStarLevel"))
        {
            _starLv -= 1;
        }
        else
        {
            // The next step is phase 0 of the next star when the phase is already at this star's
            // maximum, and the next phase of the same star otherwise. A phase 0 bonus shows only
            // its name. Otherwise it shows the name plus the difference between the welkin value
            // at that phase and at the phase before it.
            RefStarLevel _nextData = null ;
            if (__Hero.phase.Value == RefStarLevel.GetHeroMaxPhaseLevel(__Hero.starLevel.Value))
            {
                _nextData = RefStarLevel.GetRefData(__Hero.id, __Hero.starLevel.Value + 1, 0);
            }
            else
            {
                _nextData = RefStarLevel.GetRefData(__Hero.id, __Hero.starLevel.Value, __Hero.phase.Value + 1);
            }

            if (_nextData.Phase == 0)
            {
                Txt_Bonus.text = GameMessage.GetLang(_nextData.nextAttr);
            }
            else
            {
                var __hero_info = BizHero.GetBoHeroData(BizHero.GetCurrentHero());
                Txt_Bonus.text = GameMessage.GetLang(_nextData.nextAttr) + "+"
                    + (BizHero.CalculateCurHeroDetailedPropertiesByWelkin(_nextData.attrType, _nextData.StarLv, _nextData.Phase, __hero_info.level) - BizHero.CalculateCurHeroDetailedPropertiesByWelkin(_nextData.attrType, _nextData.StarLv, _nextData.Phase - 1, __hero_info.level));
            }
        }
         

        List<GameObject> _list_0 = null;
        List<GameObject> _list_1 = null;
        if (WelkinDict.ContainsKey(_starLv)) _list_0 = WelkinDict[_starLv];
        if (LineDict.ContainsKey(_starLv)) _list_1 = LineDict[_starLv];
        if (_list_0 == null) _list_0 = new List<GameObject>();
        if (_list_1 == null) _list_1 = new List<GameObject>();

        // Node i reads the row for phase i + 1 of this star. The node at the index equal to the
        // maximum phase reads phase 0 of the next star instead, so each star has one more node
        // than lines.
        for (int i = 0; i < _list_0.Count; i++)
        {
            Go_WelkinItem _gw = UGUITool.AddMissingComponent<Go_WelkinItem>(_list_0[i]);
            if (i == RefStarLevel.GetHeroMaxPhaseLevel(_starLv))
            {
                _gw.Init(this, RefStarLevel.GetRefData(__Hero.id, _starLv + 1, 0));
            }
            else
            {
                _gw.Init(this, RefStarLevel.GetRefData(__Hero.id, _starLv, i + 1));
            }
            WelkinList.Add(_gw);
        }

        for (int i = 0; i < _list_1.Count; i++)
        {
            if (__Hero.starLevel.Value == RefGeneral.GetIntValue("MaxHeroStarLevel"))
            {
                _list_1[i].SetActive(true);
                IE_Btn_Upgrade.BeginGray();
                Btn_Upgrade.interactable = false;
                Txt_Full_cost.gameObject.SetActive(true);
                Go_NextBonus.gameObject.SetActive(false);

                for (int j = 0; j < HeroShardItemList.Count; j++)
                {
                    var item = HeroShardItemList[j];
                    item.SetVisible(false);
                }
            }
            else
            {
                IE_Btn_Upgrade.EndGray();
                Btn_Upgrade.interactable = true;
                Txt_Full_cost.gameObject.SetActive(false);
                Go_NextBonus.gameObject.SetActive(true);
                if (i < __Hero.phase.Value - 1)
                {
                    _list_1[i].SetActive(true);
                }
                else
                {
                    _list_1[i].SetActive(false);
                }
            }
        }

        // Stops any effect on each node button, then lights nodes below the current phase. The
        // node at the phase index gets the tip marker. At the maximum star every node is lit.
        for (int i = 0; i < WelkinList.Count; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(WelkinList[i].transform.Find("Btn_Empty").gameObject);
            if (__Hero.starLevel.Value == RefGeneral.GetIntValue("MaxHeroStarLevel"))
            {
                WelkinList[i].SetWelkinActive(true);
            }
            else if (i < __Hero.phase.Value)
            {
                WelkinList[i].SetWelkinActive(true);
            }
            else if (i == __Hero.phase.Value)
            {
                WelkinList[i].SetWelkinActive(false);
                WelkinList[i].WelkinTip();
            }
            else
            {
                WelkinList[i].SetWelkinActive(false);
            }
        }
    }

    /// <summary>
    /// 缘分点击事件
    /// </summary>
    private void Btn_Affinity_OnClick()
    {
        // Opens the affinity window with no argument.
        Singleton<UIWindowController>.Instance.OpenWindow("HeroAffinityWin", null);
    }

    private void Btn_Add_OnClick()
    {
        // Opens the acquiring window for item heroId + 1800, the same target Btn_Upgrade_OnClick
        // uses when shards fall short.
        ItemAcquiringWayWin.ItemId = __Hero.id + 1800;
        Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
    }

    /// <summary>
    /// Public snapshot of the five fighting attributes. OnHeroExpChange subtracts these to find the
    /// gain.
    /// </summary>
    public void SetFightingAttributes()
    {
        oldPromoteList[0] = BizHero.GetProperty(ActorPropertyType.MaxHp);
        oldPromoteList[1] = BizHero.GetProperty(ActorPropertyType.PhysAtk);
        oldPromoteList[2] = BizHero.GetProperty(ActorPropertyType.MagicAtk);
        oldPromoteList[3] = BizHero.GetProperty(ActorPropertyType.PhysDef);
        oldPromoteList[4] = BizHero.GetProperty(ActorPropertyType.MagicDef);
    }

    /// <summary>
    /// Replays the level-up slider effect and the tip _value times, 0.2 s apart.
    /// </summary>
    private IEnumerator Co_LevelUpTip(int _value)
    {
        for (int i = 0; i < _value; i++)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Pgb_Shards_levelup.gameObject, "E_UI_Upgrade_1", 1f, true, winInfo.windowType);
            Go_LevelUpTip.SetActive(false);
            Go_LevelUpTip.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Any resource purchase may change the shard or item counts, so the star-up cost is redrawn.
    /// </summary>
    private void OnResourceBuy(params object[] _objs)
    {
        RefreshStartShardInfo();
    }

    /// <summary>
    /// After an exp book purchase, the level red point is on whenever the hero is below the cap;
    /// book counts are not checked here.
    /// </summary>
    private void OnBuyExpBookSuccess(params object[] _objs)
    {
        if (__Hero.level.Value >= RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv)
        {
            Img_RedPoint_level.gameObject.SetActive(false);
        }
        else
        {
            Img_RedPoint_level.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Handles an exp change reported by message. While auto-use is in flight, _objs[0] is read as
    /// a bool and, when true, _objs[1] as an int count that replays the tip up to 5 times. Any
    /// running bar animation is stopped and the final level and exp are written directly. The
    /// auto-use flag is cleared in every case.
    /// </summary>
    private void OnHeroExpChange(params object[] _objs)
    {
        if (_objs != null && _objs.Length > 0 && isAutoUseExpBook)
        {
            if ((bool)_objs[0])
            {
                if ((int)_objs[1] >= 5)
                {
                    StartCoroutine("Co_LevelUpTip", 5);
                }
                else
                {
                    StartCoroutine("Co_LevelUpTip", (int)_objs[1]);
                }
            }
            StopCoroutine("ChangePgb_Shards_levelup");
            WinMsg.SendMsg(WinMsgType.HeroLevelUp, __Hero.level.Value);
            Txt_LevelCount.text = string.Format("{0}/{1}", __Hero.level.Value, RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv);
            if (__Hero.exp.Value >= (RefExp.GetRefData(__Hero.level.Value).ActorExp - 1) &&
                __Hero.level.Value >= RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv)
            {
                Txt_Exp.text = GameMessage.GetLang("Max");
                Pgb_Shards_levelup.value = 1f;
            }
            else
            {
                Txt_Exp.text = string.Format("{0:F0}/{1}", __Hero.exp.Value,
                    RefExp.GetRefData(__Hero.level.Value).ActorExp);
                Pgb_Shards_levelup.value = (float)__Hero.exp.Value / RefExp.GetRefData(__Hero.level.Value).ActorExp;
            }
        }
        isAutoUseExpBook = false;

        // Lists only the attributes that rose since the snapshot; for example, MaxHp going from
        // 1200 to 1350 gives the localized name followed by "+ 150". The snapshot is retaken
        // afterward, so the next change is measured from the current values.
        List<string> _list = new List<string>();

        if (BizHero.GetProperty(ActorPropertyType.MaxHp) - oldPromoteList[0] > 0)
        {
            _list.Add(string.Format("{0} + {1}", GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.MaxHp).ToString()), 
                BizHero.GetProperty(ActorPropertyType.MaxHp) - oldPromoteList[0]));
        }
        if (BizHero.GetProperty(ActorPropertyType.PhysAtk) - oldPromoteList[1] > 0)
        {
            _list.Add(string.Format("{0} + {1}", GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.PhysAtk).ToString()), 
                BizHero.GetProperty(ActorPropertyType.PhysAtk) - oldPromoteList[1]));
        }
        if (BizHero.GetProperty(ActorPropertyType.MagicAtk) - oldPromoteList[2] > 0)
        {
            _list.Add(string.Format("{0} + {1}", GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.MagicAtk).ToString()), 
                BizHero.GetProperty(ActorPropertyType.MagicAtk) - oldPromoteList[2]));
        }
        if (BizHero.GetProperty(ActorPropertyType.PhysDef) - oldPromoteList[3] > 0)
        {
            _list.Add(string.Format("{0} + {1}", GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.PhysDef).ToString()), 
                BizHero.GetProperty(ActorPropertyType.PhysDef) - oldPromoteList[3]));
        }
        if (BizHero.GetProperty(ActorPropertyType.MagicDef) - oldPromoteList[4] > 0)
        {
            _list.Add(string.Format("{0} + {1}", GameMessage.GetLang(((ActorPropertyType)ActorPropertyType.MagicDef).ToString()), 
                BizHero.GetProperty(ActorPropertyType.MagicDef) - oldPromoteList[4]));
        }

        StartCoroutine(AttributeNotify(_list));

        SetFightingAttributes();

        // Same red point rule as OnHeroExpCountChanged: off at the cap, otherwise on when any of
        // the four books is held.
        if (__Hero.level.Value >= RefPlayerExp.GetRefdata(CharacterMgr.Instance.TeamLevel.Value).heroLv)
        {
            Img_RedPoint_level.gameObject.SetActive(false);
        }
        else
        {
            bool hasExpBook = false;
            for (int i = 0; i < 4; i++)
            {
                if (ItemManager.Instance.GetItemNum(EXPBookID_List[i]) > 0)
                {
                    hasExpBook = true;
                }
            }
            if (hasExpBook)
            {
                Img_RedPoint_level.gameObject.SetActive(true);
            }
            else
            {
                Img_RedPoint_level.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Shows each gain as floating text at ShowPoint through HeroCamera, one at a time, spaced by
    /// the NextFloatTextTime setting.
    /// </summary>
    private IEnumerator AttributeNotify(List<string> _list)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            GameMessage.NotifyMessage(_list[i], ShowPoint.transform.position, RefGeneral.GetIntValue("HeroEquipAttributeUp"), HeroCamera);
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("NextFloatTextTime"));
        }
    }

    /// <summary>
    /// Animates a phase gain while blocking the upgrade button. When the phase is at least 1, the
    /// previous node plays an effect for 0.5 s. The node at the new phase index is then lit and the
    /// welkin is rebuilt. For example, at phase 2, node 1 plays the effect and node 2 is lit.
    /// </summary>
    private IEnumerator ShowHeroStarUpEffect()
    {
        Btn_Upgrade_CanClock = false;

        if (__Hero.phase.Value >= 1)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(WelkinList[__Hero.phase.Value - 1].transform.Find("Btn_Empty").gameObject, "E_Resolve_1", 1f, true, winInfo.windowType);
            yield return new WaitForSeconds(0.5f);
        }

        WelkinList[__Hero.phase.Value].SetWelkinActive(true);
        SetWelkin(__Hero.starLevel.Value);
        Btn_Upgrade_CanClock = true;
    }

    /// <summary>
    /// Public; hides the slider's moving effect after a 0.3 s delay.
    /// </summary>
    public void HideLvSliderMoveEffect()
    {
        StartCoroutine(HideLvSliderMoveEffectActive());
    }

    private IEnumerator HideLvSliderMoveEffectActive()
    {
        yield return new WaitForSeconds(0.3f);
        Go_EffectPoint.SetActive(false);
    }

    /// <summary>
    /// Shows the level, star and power widgets for an activated hero, and the inactive text and add
    /// button otherwise.
    /// </summary>
    private void CheckIsHeroActived(bool _isActived)
    {
        Btn_LevelUp.gameObject.SetActive(_isActived);
        Btn_StarUp.gameObject.SetActive(_isActived);
        Txt_Power.gameObject.SetActive(_isActived);
        Txt_inactive.gameObject.SetActive(!_isActived);
        Btn_Add.gameObject.SetActive(!_isActived);
    }

    #region UI变量初始化
    /// <summary>
    /// Caches every widget by its path under this window. For each star level i + 1 it collects
    /// max-phase + 1 nodes named Go_Welkin1 upward and max-phase lines named Img_Line1_activate
    /// upward; for example, a maximum phase of 4 gives five nodes and four lines.
    /// </summary>
    private void InitUI()
    {
        this.Go_Power = transform.Find("Go_HeroAttribute/Go_Power/Go_Power").gameObject;
        this.Txt_inactive = UGUITool.GetChildControl<Text>(this.gameObject, "Go_HeroAttribute/Go_Power/Txt_inactive");
        this.Txt_Power = UGUITool.GetChildControl<Text>(this.gameObject, "Go_HeroAttribute/Go_Power/Go_Power/Txt_Power");
        
        this.Pgb_Shards_levelup = UGUITool.GetChildControl<Slider>(this.gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_LevelUP/Pgb_Shards");
        this.Btn_LevelUp = UGUITool.GetChildControl<Button>(this.gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_LevelUP/Btn_LevelUp");
        this.Img_Icon_LevelUp = UGUITool.GetChildControl<Image>(this.Btn_LevelUp.gameObject, "Img_Icon");
        this.Txt_Exp = UGUITool.GetChildControl<Text>(this.gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_LevelUP/Pgb_Shards/Txt_Exp");
        this.Img_RedPoint_level = UGUITool.GetChildControl<Image>(this.Btn_LevelUp.gameObject, "Img_RedPoint");

        this.Pgb_Shards_starup = UGUITool.GetChildControl<Slider>(this.gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_StarUP/Go_PhaseList/Go_Phase/Pgb_Shards");
        for (int i = 0; i < this.Go_Welkin.Length; i++)
        {
            this.Go_Welkin[i] = this.gameObject.transform.Find(String.Format("Go_HeroAttribute/Go_ScrollList/Go_List/Go_HeroUpgrade/Go_Welkin/Go_{0}", i)).gameObject;
            List<GameObject> _list_0 = new List<GameObject>();
            for (int j = 0; j < RefStarLevel.GetHeroMaxPhaseLevel(i + 1) + 1; j++)
            {
                _list_0.Add(Go_Welkin[i].transform.Find(String.Format("Go_Welkin{0}", j + 1)).gameObject);
            }
            List<GameObject> _list_1 = new List<GameObject>();
            for (int j = 0; j < RefStarLevel.GetHeroMaxPhaseLevel(i + 1); j++)
            {
                _list_1.Add(Go_Welkin[i].transform.Find(String.Format("Img_Line{0}_activate", j + 1)).gameObject);
            }

            this.WelkinDict[i + 1] = _list_0;
            this.LineDict[i + 1] = _list_1;
        }
        // Hides all welkin containers until a hero is drawn.
        SetStarUpSliderAndWelkinActive(999);
        this.Txt_CurStarShardNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_StarUP/Go_Cost/Txt_Num");
        this.Btn_StarUp = UGUITool.GetChildControl<Button>(this.gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_StarUP/Btn_StarUp");
        this.Btn_Add = UGUITool.GetChildControl<Button>(this.gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_StarUP/Btn_Add");
        this.Img_Icon_StarUp = UGUITool.GetChildControl<Image>(this.Btn_StarUp.gameObject, "Img_Icon");
        this.Img_RedPoint_star = UGUITool.GetChildControl<Image>(this.Btn_StarUp.gameObject, "Img_RedPoint");

        for (int i = 0; i < this.Txt_Attribute_Value.Length; i++)
        {
            this.Txt_Attribute_Value[i] = UGUITool.GetChildControl<Text>(this.gameObject, String.Format("Go_HeroAttribute/Go_ScrollList/Go_List/Go_BaseAttribute/Go_Attribute_{0}/Txt_Attribute_Value", i + 1));
        }
        for (int i = 0; i < this.Txt_Attribute_Name.Length; i++)
        {
            this.Txt_Attribute_Name[i] = UGUITool.GetChildControl<Text>(this.gameObject, String.Format("Go_HeroAttribute/Go_ScrollList/Go_List/Go_BaseAttribute/Go_Attribute_{0}/Txt_Attribute_Name", i + 1));
        }
        this.Btn_Detail = UGUITool.GetChildControl<Button>(this.gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_BaseAttribute/Go_Btn/Btn_Detail");

        this.Go_LevelUpPanel = this.transform.Find("Go_HeroAttribute/Go_ScrollList/Go_List/Go_AttributeTip").gameObject;
        // Activating each panel once and then hiding it puts its children through their first
        // activation while leaving the panel closed.
        this.Go_LevelUpPanel.SetActive(true); this.Go_LevelUpPanel.SetActive(false);
        this.Txt_LevelCount = UGUITool.GetChildControl<Text>(this.gameObject, "Go_HeroAttribute/Go_Power/Go_PlayLv/Txt_Lv");
        this.Btn_AutoUseExpBook = UGUITool.GetChildControl<Button>(this.Go_LevelUpPanel, "Btn_Auto");
        // The auto-use button gets an ImageEffect component that OnLevelUpgraded uses to grey it
        // out at the cap.
        IE_AutoUseExpBook = UGUITool.AddMissingComponent<ImageEffect>(this.Btn_AutoUseExpBook);
        for (int i = 0; i < this.Go_EXP_Book.Length; i++)
        {
            this.Go_EXP_Book[i] = this.gameObject.transform.Find(String.Format("Go_HeroAttribute/Go_ScrollList/Go_List/Go_AttributeTip/Go_ItemList/Go_Item_{0}", i)).gameObject;
        }
        this.Go_LevelUpTip = transform.Find("Go_HeroAttribute/Go_LevelUp").gameObject;

        this.Go_HeroStarUpPlanel = this.gameObject.transform.Find("Go_HeroAttribute/Go_ScrollList/Go_List/Go_HeroUpgrade").gameObject;
        this.Go_HeroStarUpPlanel.SetActive(true); this.Go_HeroStarUpPlanel.SetActive(false);
        this.Btn_Upgrade = UGUITool.GetChildControl<Button>(this.Go_HeroStarUpPlanel, "Btn_Upgrade");
        this.IE_Btn_Upgrade = this.Btn_Upgrade.gameObject.GetComponent<ImageEffect>();
        this.Txt_Full_cost = UGUITool.GetChildControl<Text>(this.Go_HeroStarUpPlanel, "Go_Cost/Txt_Full");
        this.Txt_Tips_StarUP = UGUITool.GetChildControl<Text>(this.Go_HeroStarUpPlanel, "Go_Welkin/Go_Tips/Txt_Tips");

        this.Img_Shard = UGUITool.GetChildControl<Image>(this.gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_StarUP/Img_Shard");

        this.Go_Tips_StarUP = this.Go_HeroStarUpPlanel.transform.Find("Go_Welkin/Go_Tips").gameObject;

        this.Btn_Affinity = UGUITool.GetChildControl<Button>(this.gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_Fate");

        for(int i=0;i<this.Txt_AffinityList.Length;i++)
        {
            this.Txt_AffinityList[i] = UGUITool.GetChildControl<Text>(this.gameObject, string.Format("Go_HeroAttribute/Go_ScrollList/Go_List/Go_Fate/Go_FateShow/Btn_Fate_{0}/Text",i+1));
            this.Img_AffinityIconList[i] = UGUITool.GetChildControl<Image>(this.gameObject, String.Format("Go_HeroAttribute/Go_ScrollList/Go_List/Go_Fate/Go_FateShow/Btn_Fate_{0}/Img_Icon", i + 1));
        }

        // The slider's moving effect is started once here and then hidden. Afterwards, only its
        // visibility is toggled.
        Go_EffectPoint = this.transform.Find("Go_HeroAttribute/Go_ScrollList/Go_List/Go_LevelUP/Pgb_Shards/Fill Area/Go_EffectPoint").gameObject;
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_EffectPoint, "E_UI_Upgrade_2", 1, true, winInfo.windowType);
        Go_EffectPoint.SetActive(false);

        Img_SelectedBg_LevelUp = UGUITool.GetChildControl<Image>(this.gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_LevelUP/Btn_LevelUp/Img_SelectedBg");
        Img_SelectedBg_StarUp = UGUITool.GetChildControl<Image>(this.gameObject, "Go_HeroAttribute/Go_ScrollList/Go_List/Go_StarUP/Btn_StarUp/Img_SelectedBg");


        // One HeroShardItem is created per child of Go_Cost, in child order. InitShardInfo relies
        // on indexes 0 and 1.
        var costGO = this.gameObject.transform.Find("Go_HeroAttribute/Go_ScrollList/Go_List/Go_HeroUpgrade/Go_Cost").gameObject;

        for (var i = 0; i < costGO.transform.childCount; i++)
        {
            var go = costGO.transform.GetChild(i).gameObject;
            var item = new HeroShardItem();
            item.Init(go);
            HeroShardItemList.Add(item);
        }
        // The next-bonus block starts visible; SetWelkin hides it at the maximum star.
        Go_NextBonus = gameObject.transform.Find("Go_HeroAttribute/Go_ScrollList/Go_List/Go_HeroUpgrade/Go_NextBonus").gameObject;
        Go_NextBonus.SetActive(true);
        Txt_Bonus = UGUITool.GetChildControl<Text>(Go_NextBonus, "Txt_Bonus");
    }
    #endregion
}
