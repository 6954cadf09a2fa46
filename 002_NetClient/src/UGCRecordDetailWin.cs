/*
 * Shows the detail of one UGC island record held by the window's biz and, for some record types,
 * lets the player claim a reward. OnInitGUI binds four nested panel helpers and two buttons to
 * child objects by fixed paths. AddSubscribe takes the biz, and InitWindowInfo then switches on
 * the record type to choose which panels are visible and what they show. The receive button calls
 * biz.RequestGetReward, and once the result is true GetRewardCallBack rewrites the item title and
 * swaps the receive button for the close button. Button listeners exist only between OnAfterOpen
 * and OnPreClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class UGCRecordDetailWin : UIBaseWindow, IEscapeClickHandler
{
    private Text txtRecordTile;
    private PlayerInfoPanel playerInfoPanel;
    private HeroPanel heroPanel;
    private MonsterPanel monsterPanel;
    private ItemPanel itemPanel;
    private Button btnClose;
    private Button btnGetReceive;
    /// <summary>
    /// Set in AddSubscribe from windowBiz. Every display and reward method reads biz.record, so
    /// none of them may run before that assignment.
    /// </summary>
    private UGCRecordDetailBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtRecordTile = gameObject.GetChildControl<Text>("Go_Details/Go_Details/Txt_Static");
        // Each helper panel is a plain class created here and bound to its own subtree. It holds
        // no state beyond the controls it finds in BindController.
        playerInfoPanel = new PlayerInfoPanel();
        // transform.Find returns null for a missing path, so these .gameObject calls throw if a
        // prefab child is renamed or moved.
        playerInfoPanel.BindController(transform.Find("Go_Details/Go_Details/Go_EnemyBaseInfo").gameObject);
        heroPanel = new HeroPanel();
        heroPanel.BindController(transform.Find("Go_Details/Go_Details/Go_HeroList").gameObject);
        monsterPanel = new MonsterPanel();
        monsterPanel.BindController(transform.Find("Go_Details/Go_Details/Go_Card").gameObject);
        itemPanel = new ItemPanel();
        itemPanel.BindController(transform.Find("Go_Details/Go_Details/Go_Item").gameObject);
        btnClose = gameObject.GetChildControl<Button>("Go_Details/Btn_Closed");
        btnGetReceive = gameObject.GetChildControl<Button>("Go_Details/Btn_GetReceive");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The as cast yields null when the window was opened with a different biz type.
        // InitWindowInfo must follow this assignment because it reads biz.record immediately.
        biz = windowBiz as UGCRecordDetailBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on open and cleared with RemoveAllListeners in OnPreClose. Each
        // open/close cycle therefore leaves one handler per button instead of stacking duplicates.
        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnGetReceive.onClick.AddListener(BtnReceive_OnClick);
    }

    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        btnGetReceive.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #region Event Handler
    private void BtnClose_OnClick()
    {
        // Closes this window using its class name as the key. OnEscapeClick reuses this same path.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    private void BtnReceive_OnClick()
    {
        // The result arrives through GetRewardCallBack. The receive button stays active until that
        // callback reports success.
        biz.RequestGetReward(GetRewardCallBack);
    }
    #endregion

    /// <summary>
    /// Runs with the outcome of the reward request. On false nothing changes, so the player can
    /// press receive again. On true it rewrites the item title for the record type, then hides
    /// receive and shows close, which matches the layout InitWindowInfo uses for an already-claimed
    /// record.
    /// </summary>
    private void GetRewardCallBack(bool _ok)
    {
        if (_ok)
        {
            switch (biz.record.type)
            {
                case UGCRecordType.BaseIslandLose:
                    UGCBaseIslandLoseRecord baseLose = biz.record as UGCBaseIslandLoseRecord;
                    // Passes false for the received marker, the same state InitWindowInfo sets for
                    // this record type.
                    itemPanel.DisplayTile(GameMessage.GetLang("UGCRecordItemTile_01"), false);

                    break;
                case UGCRecordType.ResIslandExpired:
                    UGCResIslandExpireRecord expireItem = biz.record as UGCResIslandExpireRecord;
                    // Uses the record's current got flag for the received marker, so the marker
                    // appears only if that flag is already true on biz.record.
                    itemPanel.DisplayTile(GameMessage.GetLang("UGCRecordItemTile_03"), expireItem.got);
                    break;
                case UGCRecordType.ResIslandLose:
                    UGCResIslandLoseRecord loseItem = biz.record as UGCResIslandLoseRecord;
                    itemPanel.DisplayTile(GameMessage.GetLang("UGCRecordItemTile_02"), loseItem.got);
                    break;
            }
            btnGetReceive.gameObject.SetActive(false);
            btnClose.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Builds the whole view from biz.record in one pass. Each case casts the record to the class
    /// for its type, so the type value and the runtime class must agree; otherwise the cast gives
    /// null and the first field access throws. Record types not listed here leave every panel in
    /// its prefab state. Attacker cases look up the head icon through RefActor, using attackerIcon
    /// as the key.
    /// </summary>
    private void InitWindowInfo()
    {
        switch (biz.record.type)
        {
            case UGCRecordType.BaseIslandLose:
                {
                    UGCBaseIslandLoseRecord record = biz.record as UGCBaseIslandLoseRecord;
                    RefActor playerRes = RefActor.GetRefData(record.attackerIcon);
                    playerInfoPanel.SetActive(true);
                    playerInfoPanel.DisplayPlayerInfo(playerRes.HeadIcon, record.attackLevel, record.attackerName, record.attackerScore);
                    heroPanel.SetActive(true);
                    heroPanel.DisplayHeroInfo(record.attackerHeroSet);
                    monsterPanel.SetActive(true);
                    monsterPanel.DisplayMonster(record.attackerMonsterSet);
                    itemPanel.SetActive(true);
                    // The loss list holds one entry: a fixed item id paired with the record's
                    // cloudIronLose amount. DisplayReward shows it in the first of the three slots
                    // and hides the other two.
                    List<RewardStruct> itemList = new List<RewardStruct>();
                    itemList.Add(new RewardStruct(41, record.cloudIronLose));
                    itemPanel.DisplayReward(itemList);
                    itemPanel.DisplayTile(GameMessage.GetLang("UGCRecordItemTile_01"), false);
                    // DisplayScore hides the score slot when the value is zero or negative, so a
                    // scoreLose of 0 shows no score row.
                    itemPanel.DisplayScore(record.scoreLose);
                    btnGetReceive.gameObject.SetActive(false);
                    btnClose.gameObject.SetActive(true);
                    txtRecordTile.text = GameMessage.GetLang("UgcRecordTitle_1");
                }
                break;
            // Defence wins carry no items, so the item panel is hidden and only close is offered.
            case UGCRecordType.BaseIslandDefendWin:
                {
                    UGCBaseIslandDefenseWinRecord record = biz.record as UGCBaseIslandDefenseWinRecord;
                    RefActor playerRes = RefActor.GetRefData(record.attackerIcon);
                    playerInfoPanel.SetActive(true);
                    playerInfoPanel.DisplayPlayerInfo(playerRes.HeadIcon, record.attackLevel, record.attackerName, record.attackerScore);
                    heroPanel.SetActive(true);
                    heroPanel.DisplayHeroInfo(record.attackerHeroSet);
                    monsterPanel.SetActive(true);
                    monsterPanel.DisplayMonster(record.attackerMonsterSet);
                    itemPanel.SetActive(false);
                    btnGetReceive.gameObject.SetActive(false);
                    btnClose.gameObject.SetActive(true);
                    txtRecordTile.text = GameMessage.GetLang("UgcRecordTitle_4");
                }
                break;
            case UGCRecordType.ResIslandExpired:
                {
                    UGCResIslandExpireRecord record = biz.record as UGCResIslandExpireRecord;
                    playerInfoPanel.SetActive(false);
                    heroPanel.SetActive(false);
                    monsterPanel.SetActive(false);
                    itemPanel.SetActive(true);
                    List<RewardStruct> itemList = new List<RewardStruct>();
                    // GetResourceId turns the island's resource type into the item id that
                    // ItemPanel later resolves through RefUniformItem. An unlisted type gives 0.
                    itemList.Add(new RewardStruct(GetResourceId(record.resourceType), record.resourceValue));
                    itemPanel.DisplayReward(itemList);
                    itemPanel.DisplayTile(GameMessage.GetLang("UGCRecordItemTile_03"), record.got);
                    // Passing 0 always hides the score slot for resource-island records.
                    itemPanel.DisplayScore(0);
                    // The two buttons are mutually exclusive. An unclaimed record shows receive
                    // and hides close; a claimed record does the reverse. For example, got = false
                    // makes receive active, close inactive and the received marker hidden.
                    btnGetReceive.gameObject.SetActive(!record.got);
                    btnClose.gameObject.SetActive(record.got);
                    // The title format takes the island level and the localized island name as
                    // arguments.
                    txtRecordTile.text = GameMessage.GetLang("UgcRecordTitle_3", record.islandLevel, GetResIslandName(record.resourceType));
                }
                break;
            // Same layout as the expired case, but the attacker's info, heroes and monsters are
            // also shown.
            case UGCRecordType.ResIslandLose:
                {
                    UGCResIslandLoseRecord record = biz.record as UGCResIslandLoseRecord;
                    RefActor playerRes = RefActor.GetRefData(record.attackerIcon);
                    playerInfoPanel.SetActive(true);
                    playerInfoPanel.DisplayPlayerInfo(playerRes.HeadIcon, record.attackLevel, record.attackerName, record.attackerScore);
                    heroPanel.SetActive(true);
                    heroPanel.DisplayHeroInfo(record.attackerHeroSet);
                    monsterPanel.SetActive(true);
                    monsterPanel.DisplayMonster(record.attackerMonsterSet);
                    itemPanel.SetActive(true);
                    List<RewardStruct> itemList = new List<RewardStruct>();
                    itemList.Add(new RewardStruct(GetResourceId(record.resourceType), record.resourceValue));
                    itemPanel.DisplayReward(itemList);
                    itemPanel.DisplayTile(GameMessage.GetLang("UGCRecordItemTile_02"), record.got);
                    itemPanel.DisplayScore(0);
                    btnGetReceive.gameObject.SetActive(!record.got);
                    btnClose.gameObject.SetActive(record.got);
                    txtRecordTile.text = GameMessage.GetLang("UgcRecordTitle_2", record.islandLevel, GetResIslandName(record.resourceType));
                }
                break;
            case UGCRecordType.ResIslandDefendWin:
                {
                    UGCResIslandDefenseWinRecord record = biz.record as UGCResIslandDefenseWinRecord;
                    RefActor playerRes = RefActor.GetRefData(record.attackerIcon);
                    playerInfoPanel.SetActive(true);
                    playerInfoPanel.DisplayPlayerInfo(playerRes.HeadIcon, record.attackLevel, record.attackerName, record.attackerScore);
                    heroPanel.SetActive(true);
                    heroPanel.DisplayHeroInfo(record.attackerHeroSet);
                    monsterPanel.SetActive(true);
                    monsterPanel.DisplayMonster(record.attackerMonsterSet);
                    itemPanel.SetActive(false);
                    btnGetReceive.gameObject.SetActive(false);
                    btnClose.gameObject.SetActive(true);
                    txtRecordTile.text = GameMessage.GetLang("UgcRecordTitle_5", record.islandLevel, GetResIslandName(record.resourceType));
                }
                break;
        }
    }

    /// <summary>
    /// Maps a resource island type to its localized name for the titles. Unlisted types return an
    /// empty string, which leaves that part of the title blank.
    /// </summary>
    string GetResIslandName(UgcResIslandTypes _type)
    {
        switch (_type)
        {
            case UgcResIslandTypes.Diamond:
                return GameMessage.GetLang("UgcDiamondResIslandName");
            case UgcResIslandTypes.Gold:
                return GameMessage.GetLang("UgcGoldResIslandName");
            case UgcResIslandTypes.MagicSpar:
                return GameMessage.GetLang("UgcMagicSparResIslandName");
            case UgcResIslandTypes.TrainStone:
                return GameMessage.GetLang("UgcTrainStoneResIslandName");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps a resource island type to the item id used in the reward list. The ids are fixed, and
    /// any unlisted type returns 0.
    /// </summary>
    int GetResourceId(UgcResIslandTypes _type)
    {
        switch (_type)
        {
            case UgcResIslandTypes.Diamond:
                return 1;
            case UgcResIslandTypes.Gold:
                return 2;
            case UgcResIslandTypes.MagicSpar:
                return 32;
            case UgcResIslandTypes.TrainStone:
                return 33;
            default:
                return 0;
        }
    }

    #region StructClass
    /// <summary>
    /// Binds the attacker header controls, the icon, frame, level, name and score text, under one
    /// parent object.
    /// </summary>
    private class PlayerInfoPanel
    {
        private UnityEngine.GameObject parent;
        private Image imgIcon;
        private Image imgFrame;
        private Text txtLevel;
        private Text txtName;
        private Text txtCup;

        public PlayerInfoPanel() { }

        public void BindController(UnityEngine.GameObject _parent)
        {
            parent = _parent;
            imgIcon = parent.GetChildControl<Image>("Go_PlayerIcon/Img_Icon");
            imgFrame = parent.GetChildControl<Image>("Go_PlayerIcon/Img_Frame");
            txtLevel = parent.GetChildControl<Text>("Go_PlayerInfo/Txt_PlayerLevel");
            txtName = parent.GetChildControl<Text>("Go_PlayerInfo/Txt_PlayerName");
            txtCup = parent.GetChildControl<Text>("Go_Score/Txt_PlayerLevel");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// The level text is built from the localized LvKey text plus the number. The score is
        /// shown as a plain integer.
        /// </summary>
        public void DisplayPlayerInfo(string _icon, int _level, string _name, int _cup)
        {
            RefIcon.SetSprite(imgIcon, _icon);
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _level);
            txtName.text = _name;
            txtCup.text = _cup.ToString();
        }
    }

    private class HeroPanel
    {
        private UnityEngine.GameObject parent;
        private HeroPortraitCtrl[] heroControllerSet;

        public HeroPanel() { }

        public void BindController(UnityEngine.GameObject _parent)
        {
            parent = _parent;
            // Collects every HeroPortraitCtrl under Go_Team, including inactive ones because of
            // the true argument. The number of slots is therefore fixed by the prefab.
            heroControllerSet = parent.transform.Find("Go_Team").GetComponentsInChildren<HeroPortraitCtrl>(true);
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Fills slots in order from the list and clears the remaining slots with all-zero content;
        /// heroes beyond the slot count are not shown. For example, 3 heroes and 5 slots fill slots
        /// 0 to 2 and clear slots 3 and 4. A null list throws at _heroList.Count.
        /// </summary>
        public void DisplayHeroInfo(List<UGCAttackerHero> _heroList)
        {
            for (int i = 0; i < heroControllerSet.Length; ++i)
            {
                if (i < _heroList.Count)
                {
                    heroControllerSet[i].SetContent(_heroList[i].id, _heroList[i].rankLevel, _heroList[i].level, _heroList[i].star);
                }
                else
                {
                    heroControllerSet[i].SetContent(0, 0, 0, 0);
                }
            }
        }
    }

    private class MonsterPanel
    {
        private UnityEngine.GameObject parent;
        private UGCMonsterInfo[] monsterControllerSet;

        public MonsterPanel() { }

        public void BindController(UnityEngine.GameObject _parent)
        {
            parent = _parent;
            // Searches for a Go_Card child under the bound Go_Card object, so the prefab nests two
            // objects with that name. Inactive monster slots are included.
            monsterControllerSet = parent.transform.Find("Go_Card").GetComponentsInChildren<UGCMonsterInfo>(true);
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Follows the same slot rule as the hero panel. List entries fill slots in order, leftover
        /// slots call DisplayEmpty, and monsters beyond the slot count are dropped.
        /// </summary>
        public void DisplayMonster(List<UGCMonster> _monsterList)
        {
            for (int i = 0; i < monsterControllerSet.Length; ++i)
            {
                if (i < _monsterList.Count)
                {
                    monsterControllerSet[i].DisplayMonsterInfo(_monsterList[i]);
                }
                else
                {
                    monsterControllerSet[i].DisplayEmpty();
                }
            }
        }
    }

    private class ItemPanel
    {
        private UnityEngine.GameObject parent;
        /// <summary>
        /// The score row under Go_Item. DisplayScore toggles this whole object rather than just the
        /// number.
        /// </summary>
        private UnityEngine.GameObject sorceSlot;
        private Text txtScore;
        private ImageText[] itemSlotSet;
        private Text txtTile;
        private Text txtGot;

        public ItemPanel() { }

        public void BindController(UnityEngine.GameObject _parent)
        {
            parent = _parent;
            sorceSlot = parent.transform.Find("Go_Item/Go_Item_Score").gameObject;
            txtScore = sorceSlot.GetChildControl<Text>("Txt_Num");
            // Exactly three reward slots, bound to Go_Item_1 through Go_Item_3. Index i uses the
            // name i + 1.
            itemSlotSet = new ImageText[3];
            for (int i = 0; i < itemSlotSet.Length; ++i)
            {
                itemSlotSet[i] = new ItemPanel.ImageText();
                itemSlotSet[i].BindController(parent.transform.Find(string.Format("Go_Item/Go_Item_{0}", i + 1)).gameObject);
            }
            txtTile = parent.GetChildControl<Text>("Go_Title/Txt_Title");
            txtGot = parent.GetChildControl<Text>("Go_Title/Txt_Received");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// A count of zero or below hides the row, so callers pass 0 to mean no score.
        /// </summary>
        public void DisplayScore(int _count)
        {
            if (_count <= 0)
            {
                sorceSlot.SetActive(false);
            }
            else
            {
                sorceSlot.SetActive(true);
                txtScore.text = _count.ToString();
            }
        }

        /// <summary>
        /// Shows up to three rewards. Slots past the list length are hidden, and rewards past the
        /// third are never displayed. For example, a one-item list shows slot 0 and hides slots 1
        /// and 2.
        /// </summary>
        public void DisplayReward(List<RewardStruct> _itemSet)
        {
            for (int i = 0; i < itemSlotSet.Length; ++i)
            {
                if (i < _itemSet.Count)
                {
                    itemSlotSet[i].SetActive(true);
                    itemSlotSet[i].Display(_itemSet[i].Id, _itemSet[i].Count);
                }
                else
                {
                    itemSlotSet[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Sets the section title and shows the received marker only when _got is true.
        /// </summary>
        public void DisplayTile(string _tile, bool _got)
        {
            txtTile.text = _tile;
            txtGot.gameObject.SetActive(_got);
        }

        private class ImageText
        {
            private UnityEngine.GameObject parent;
            private Image imgIcon;
            private Text txtCount;
            public ImageText() { }

            public void BindController(UnityEngine.GameObject _parent)
            {
                parent = _parent;
                imgIcon = parent.GetChildControl<Image>("Img_Icon");
                txtCount = parent.GetChildControl<Text>("Txt_Num");
            }

            public void SetActive(bool _active)
            {
                parent.SetActive(_active);
            }

            /// <summary>
            /// Looks up the item's reference data by id to get its icon, then writes the count as
            /// plain text.
            /// </summary>
            public void Display(int _itemId, int _count)
            {
                RefUniformItem item = RefUniformItem.GetRefdata(_itemId);
                RefIcon.SetSprite(imgIcon, item.Icon);
                txtCount.text = _count.ToString();
            }
        }
    }
    #endregion

    #region interface Implement
    /// <summary>
    /// Handles the escape key by closing through the same path as the close button, and returns
    /// true only when the window is in the Opened state. In any other state it does nothing and
    /// returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
    #endregion
}
