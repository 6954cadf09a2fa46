/*
 * Drives the pre-battle attack setup window for a UGC island: it shows both players' info, the
 * island's rewards, the player's four battle slots, a paged candidate list and the opponent's
 * defence groups, and it relays every choice to the window's UGCAttackDeployBiz. The nested panel
 * classes each bind to part of the prefab by child path and only draw what they are given; the biz
 * holds the state, and the window redraws when the biz raises its change events. OnInitGUI binds
 * the controls, AddSubscribe takes the biz and does the first draw, OnAfterOpen attaches the
 * listeners, and OnPreClose removes them again. Update runs a one-second countdown for enemy-owned
 * islands, and the close, battle and view buttons save the attack form before they act.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UGCAttackDeployWin : UIBaseWindow, IEscapeClickHandler
{
    #region Parameter

    private Button btnClose;
    private Button btnStartBattle;
    private Button btnViewTile;
    private Text txtOil;
    private GameObject goTime;
    private Text txtTimeLeft;
    private Text txtTimeEndContent;
    private Button btnRemove;

    private Transform transformCandidate;

    private BaseIslandRewardPanel baseIslandPanel;
    private ResourceIslandRewardPanel resourceIslandPanel;

    private PlayerInfoPanel myPlayerInfoPanel;
    private PlayerInfoPanel opponentPlayerInfoPanel;

    private OwnMonsterPanel ownMonsterPanel;
    private MonsterCandidatePanel monsterCandidatePanel;

    /// <summary>
    /// The two opponent panels swap roles on every swipe: current is the one shown at the center
    /// position, and standby is parked off to one side and hidden between animations.
    /// </summary>
    private EmenyMonsterPanel currentOpponentPanel;
    private EmenyMonsterPanel standbyOpponentPanel;

    private PilotLamp[] pilotLampSet;

    private Transform left;
    private Transform center;
    private Transform right;

    private EmenyMonsterPanel opponentMonsterPanel01;
    private EmenyMonsterPanel opponentMonsterPanel02;

    /// <summary>
    /// Swipes on the opponent scroll area come in through its SlideLeftEvent and SlideRightEvent;
    /// the animation coroutine turns it off while it runs.
    /// </summary>
    private GestureProcessor gestureProcessor;

    /// <summary>
    /// Seconds gathered since the countdown text was last refreshed; InitWinInfo sets it to 1 so
    /// that the first Update refreshes at once.
    /// </summary>
    private float timer;

    /// <summary>
    /// Taken from windowBiz in AddSubscribe; every handler and nested panel reads its state from
    /// here, so nothing that uses it may run before then.
    /// </summary>
    private UGCAttackDeployBiz biz;

    #endregion

    #region Class

    /// <summary>
    /// Draws one defence group of the opponent in a fixed number of card slots, named Go_CardItem0
    /// upward under its parent.
    /// </summary>
    public class EmenyMonsterPanel
    {
        public GameObject parent;
        private UGCMonsterInfo[] monsterControllerSet;

        public EmenyMonsterPanel(int _monsterNum)
        {
            monsterControllerSet = new UGCMonsterInfo[_monsterNum];
        }

        /// <summary>
        /// Must run before either Display method, since those write into the slot array filled
        /// here; parent stays public so the window can move and show the panel.
        /// </summary>
        public void BingController(GameObject _parent)
        {
            parent = _parent;

            for (int i = 0; i < monsterControllerSet.Length; i++)
            {
                monsterControllerSet[i] = parent.GetChildControl<UGCMonsterInfo>("Go_CardItem" + i);
            }
        }

        /// <summary>
        /// Fills the slots in order from the group's monsterGroupSet; with 4 slots and 2 groups,
        /// slots 0 and 1 show monsters and slots 2 and 3 show empty.
        /// </summary>
        public void DisplayCombatMartix(UGCCombatMartix _martix)
        {
            for (int i = 0; i < monsterControllerSet.Length; i++)
            {
                if (i < _martix.monsterGroupSet.Count)
                {
                    monsterControllerSet[i].DisplayMonsterInfo(_martix.monsterGroupSet[i].monster);
                }
                else
                {
                    monsterControllerSet[i].DisplayEmpty();
                }
            }
        }

        /// <summary>
        /// Used when the biz has no defence group at the current index, so no stale cards remain
        /// visible.
        /// </summary>
        public void DisplayEmpty()
        {
            for (int i = 0; i < monsterControllerSet.Length; i++)
            {
                monsterControllerSet[i].DisplayEmpty();
            }
        }
    }

    /// <summary>
    /// The player's own battle slots; each card gets the biz, so changes made on a card go to the
    /// biz, which then raises BattleMonsterChangeEvent.
    /// </summary>
    public class OwnMonsterPanel
    {
        private GameObject parent;
        private UGCMonsterAttack[] monsterControllerSet;

        private UGCAttackDeployBiz biz;

        public OwnMonsterPanel(int _monsterNum)
        {
            monsterControllerSet = new UGCMonsterAttack[_monsterNum];
        }

        public void BingController(GameObject _parent)
        {
            parent = _parent;

            for (int i = 0; i < monsterControllerSet.Length; i++)
            {
                monsterControllerSet[i] = parent.GetChildControl<UGCMonsterAttack>("Go_CardItem" + i);
            }
        }

        /// <summary>
        /// Must come before DisplayMonster, because every card is initialised with this biz
        /// reference.
        /// </summary>
        public void Init(UGCAttackDeployBiz _biz)
        {
            biz = _biz;
        }

        /// <summary>
        /// Slots past the end of the list get UGCMonster.Zero rather than being hidden; with 4
        /// slots and 3 monsters, slot 3 gets Zero.
        /// </summary>
        public void DisplayMonster(List<UGCMonster> _monsterSet)
        {
            for (int i = 0; i < monsterControllerSet.Length; i++)
            {
                if (i < _monsterSet.Count)
                {
                    monsterControllerSet[i].Init(_monsterSet[i], biz);
                }
                else
                {
                    monsterControllerSet[i].Init(UGCMonster.Zero, biz);
                }
            }
        }
    }

    /// <summary>
    /// Shows one page of candidate monsters and the arrows that move between pages; the page index
    /// and count live in the biz.
    /// </summary>
    public class MonsterCandidatePanel
    {
        private GameObject parent;
        private UGCCandidateMonsterAttack[] candidateSet;
        private Button btnLast;
        private Button btnNext;

        private UGCAttackDeployBiz biz;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            btnLast = parent.GetChildControl<Button>("Btn_Arrow_L");
            btnNext = parent.GetChildControl<Button>("Btn_Arrow_R");

            // Seven candidate cards are fixed here, one for each Go_Monster_ child from 0 to 6; a
            // page with more monsters than that shows only its first seven.
            candidateSet = new UGCCandidateMonsterAttack[7];

            for (int i = 0; i < candidateSet.Length; i++)
            {
                candidateSet[i] = parent.GetChildControl<UGCCandidateMonsterAttack>("Go_Card/Go_Monster_" + i);
            }
        }

        public void Init(UGCAttackDeployBiz _biz)
        {
            biz = _biz;
        }

        public void AddListener()
        {
            btnLast.onClick.AddListener(BtnLast_OnClick);
            btnNext.onClick.AddListener(BtnNext_OnClick);
        }

        public void Dispose()
        {
            btnLast.onClick.RemoveAllListeners();
            btnNext.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// A null array hides all seven cards; otherwise cards up to the array length are shown and
        /// initialised, and the rest are hidden.
        /// </summary>
        public void DisplayMonsterCandidate(UGCMonster[] _monsterSet)
        {
            if (_monsterSet == null)
            {
                for (int i = 0; i < candidateSet.Length; i++)
                {
                    candidateSet[i].gameObject.SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < candidateSet.Length; i++)
                {
                    if (i < _monsterSet.Length)
                    {
                        candidateSet[i].gameObject.SetActive(true);
                        candidateSet[i].Init(_monsterSet[i], biz);
                    }
                    else
                    {
                        candidateSet[i].gameObject.SetActive(false);
                    }
                }
            }

            // The arrows are refreshed on every redraw because the page index may have changed
            // since the last draw.
            RefreshGuideButtonState();
        }

        /// <summary>
        /// Only asks the biz to change the page; the redraw follows when the biz raises
        /// CandidateGroupChangeEvent.
        /// </summary>
        private void BtnLast_OnClick()
        {
            biz.TrySwitchGroup(biz.monsterGroupIndex - 1);
        }

        private void BtnNext_OnClick()
        {
            biz.TrySwitchGroup(biz.monsterGroupIndex + 1);
        }

        /// <summary>
        /// Shows each arrow only when there is a page in that direction; with index 0 and 3 pages,
        /// next is shown and last is hidden, and with 1 page both are hidden.
        /// </summary>
        private void RefreshGuideButtonState()
        {
            btnNext.gameObject.SetActive(biz.monsterGroupIndex < biz.monsterGroupCount - 1);
            btnLast.gameObject.SetActive(biz.monsterGroupIndex > 0);
        }
    }

    /// <summary>
    /// The reward readout for a base island: team experience, cloud iron, cups and castle
    /// experience, each in its own Go_Resource child.
    /// </summary>
    private class BaseIslandRewardPanel
    {
        private GameObject parent;
        private Text txtTeamExp;
        private Text txtCloudIron;
        private Text txtCup;
        private Text txtCastleExp;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtTeamExp = parent.GetChildControl<Text>("Go_Resource3/Txt_Num");
            txtCloudIron = parent.GetChildControl<Text>("Go_Resource0/Txt_Num");
            txtCup = parent.GetChildControl<Text>("Go_Resource1/Txt_Num");
            txtCastleExp = parent.GetChildControl<Text>("Go_Resource2/Txt_Num");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// The arguments go to Go_Resource3, 0, 1 and 2 in that order, as bound in BindController.
        /// </summary>
        public void DisplayReward(int _teamExp, int _cloudIron, int _cup, int _exp)
        {
            txtTeamExp.text = _teamExp.ToString();
            txtCloudIron.text = _cloudIron.ToString();
            txtCup.text = _cup.ToString();
            txtCastleExp.text = _exp.ToString();
        }
    }

    /// <summary>
    /// The reward readout for a resource island: team experience plus up to three item slots, each
    /// with an icon and a count.
    /// </summary>
    private class ResourceIslandRewardPanel
    {
        private GameObject parent;
        private Text txtTeamExp;
        private Image[] iconSet;
        private Text[] countSet;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtTeamExp = parent.GetChildControl<Text>("Go_Item_3/Txt_Num");

            iconSet = new Image[3];
            countSet = new Text[3];

            for (int i = 0; i < iconSet.Length; i++)
            {
                iconSet[i] = parent.GetChildControl<Image>(string.Format("Go_Item_{0}/Img_Icon", i));
            }

            for (int i = 0; i < countSet.Length; i++)
            {
                countSet[i] = parent.GetChildControl<Text>(string.Format("Go_Item_{0}/Txt_Num", i));
            }
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Each shown slot takes its icon from the item's RefUniformItem entry and its text from
        /// the matching count.
        /// </summary>
        public void DisplayReward(int _teamExp, List<int> _itemId, List<int> _itemNum)
        {
            txtTeamExp.text = _teamExp.ToString();

            // Only as many slots as both lists can fill are shown; with 4 ids and 2 counts, slots
            // 0 and 1 are filled and slot 2 is hidden.
            int count = Math.Min(_itemId.Count, _itemNum.Count);

            for (int i = 0; i < 3; i++)
            {
                if (i < count)
                {
                    iconSet[i].gameObject.SetActive(true);
                    countSet[i].gameObject.SetActive(true);
                    RefUniformItem refItem = RefUniformItem.GetRefdata(_itemId[i]);
                    RefIcon.SetSprite(iconSet[i], refItem.Icon);
                    countSet[i].text = _itemNum[i].ToString();
                }
                else
                {
                    iconSet[i].gameObject.SetActive(false);
                    countSet[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Name, level and an optional cup count for one side of the match; the window keeps one
    /// instance for the player and one for the opponent.
    /// </summary>
    private class PlayerInfoPanel
    {
        private GameObject parent;
        private GameObject goCup;
        private Text txtCup;
        private Text txtLevel;
        private Text txtPlayerName;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            goCup = parent.transform.Find("Go_Cup").gameObject;
            txtCup = parent.GetChildControl<Text>("Go_Cup/Txt_Num");
            txtLevel = parent.GetChildControl<Text>("Go_Name/Txt_Level");
            txtPlayerName = parent.GetChildControl<Text>("Go_Name/Txt_Name");
        }

        /// <summary>
        /// Used for the player and for a base island owner; shows the cup block with its count.
        /// </summary>
        public void DisplayPlayerInfo(int _cup, int _level, string _playerName)
        {
            goCup.SetActive(true);
            txtCup.text = _cup.ToString();
            txtLevel.text = GameMessage.GetLang("LvKey") + _level;
            txtPlayerName.text = _playerName;
        }

        /// <summary>
        /// Used for a resource island owner, where no cup score is shown, so the cup block is
        /// hidden.
        /// </summary>
        public void DisplayPlayerInfo(int _level, string _playerName)
        {
            goCup.SetActive(false);
            txtLevel.text = GameMessage.GetLang("LvKey") + _level;
            txtPlayerName.text = _playerName;
        }
    }

    /// <summary>
    /// One page dot under the opponent's defence groups.
    /// </summary>
    private class PilotLamp
    {
        private GameObject parent;
        private Image image01;
        private Image image02;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            image01 = parent.GetChildControl<Image>("Img_Bg");
            image02 = parent.GetChildControl<Image>("Img_Selected");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Lit and unlit are two separate images, so exactly one of them is visible at a time.
        /// </summary>
        public void Lighten(bool _light)
        {
            image01.gameObject.SetActive(!_light);
            image02.gameObject.SetActive(_light);
        }
    }

    #endregion

    /// <summary>
    /// Binds every control by its path in the prefab and builds the nested panels; all later steps
    /// use these references.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnClose = gameObject.GetChildControl<Button>("Go_UGCAttack/Btn_Close");
        btnStartBattle = gameObject.GetChildControl<Button>("Go_UGCAttack/Go_BtnList/Btn_Rob");
        btnViewTile = gameObject.GetChildControl<Button>("Go_UGCAttack/Go_BtnList/Btn_Check");
        txtOil = gameObject.GetChildControl<Text>("Go_UGCAttack/Go_BtnList/Btn_Rob/Txt_Num");

        goTime = transform.Find("Go_UGCAttack/Go_Reward/Go_Time").gameObject;
        txtTimeLeft = gameObject.GetChildControl<Text>("Go_UGCAttack/Go_Reward/Go_Time/Txt_TimeLeft");
        txtTimeEndContent = gameObject.GetChildControl<Text>("Go_UGCAttack/Go_Reward/Go_Time/Txt_Content");
        btnRemove = gameObject.GetChildControl<Button>("Go_UGCAttack/Go_Reward/Btn_Exile");

        transformCandidate = transform.Find("Go_UGCAttack/Go_CardCandidate");

        baseIslandPanel = new BaseIslandRewardPanel();
        baseIslandPanel.BindController(transform.Find("Go_UGCAttack/Go_Reward/Go_Player").gameObject);

        resourceIslandPanel = new ResourceIslandRewardPanel();
        resourceIslandPanel.BindController(transform.Find("Go_UGCAttack/Go_Reward/Go_ResourceIsland").gameObject);

        myPlayerInfoPanel = new PlayerInfoPanel();
        myPlayerInfoPanel.BindController(transform.Find("Go_UGCAttack/Go_CardEdit/Go_PlayerInfo").gameObject);

        opponentPlayerInfoPanel = new PlayerInfoPanel();
        opponentPlayerInfoPanel.BindController(transform.Find("Go_UGCAttack/Go_CardEdit/Go_EnemyInfo").gameObject);

        // Four own slots and four slots for each opponent panel, matching the Go_CardItem0 to
        // Go_CardItem3 children.
        ownMonsterPanel = new OwnMonsterPanel(4);
        ownMonsterPanel.BingController(transform.Find("Go_UGCAttack/Go_CardEdit/Go_PlayerCardList").gameObject);

        left = transform.Find("Go_UGCAttack/Go_CardEdit/Go_ScrollRect/Go_PositionLeft");
        center = transform.Find("Go_UGCAttack/Go_CardEdit/Go_ScrollRect/Go_PositionCenter");
        right = transform.Find("Go_UGCAttack/Go_CardEdit/Go_ScrollRect/Go_PositionRight");

        opponentMonsterPanel01 = new EmenyMonsterPanel(4);
        opponentMonsterPanel01.BingController(transform.Find("Go_UGCAttack/Go_CardEdit/Go_ScrollRect/Go_EnemyCardList0").gameObject);
        opponentMonsterPanel02 = new EmenyMonsterPanel(4);
        opponentMonsterPanel02.BingController(transform.Find("Go_UGCAttack/Go_CardEdit/Go_ScrollRect/Go_EnemyCardList1").gameObject);

        gestureProcessor = gameObject.GetChildControl<GestureProcessor>("Go_UGCAttack/Go_CardEdit/Go_ScrollRect");

        // Six page dots, so at most six opponent defence groups can be marked.
        pilotLampSet = new PilotLamp[6];
        for (int i = 0; i < pilotLampSet.Length; i++)
        {
            pilotLampSet[i] = new PilotLamp();
            pilotLampSet[i].BindController(transform.Find("Go_UGCAttack/Go_CardEdit/Go_Page/Go_Page_" + i).gameObject);
        }

        monsterCandidatePanel = new MonsterCandidatePanel();
        monsterCandidatePanel.BindController(transform.Find("Go_UGCAttack/Go_CardCandidate").gameObject);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // The cast result is used everywhere without a null check, so the window must be opened
        // with a UGCAttackDeployBiz.
        biz = windowBiz as UGCAttackDeployBiz;

        // Kept in subscribe so the base class can release it with the window; only the colour of
        // the cost text follows the petroleum amount.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Petroleum.Subscribe(_ => OnOilChange(_)));

        // Both panels get the biz before InitWinInfo draws them, because their cards and arrow
        // checks read it.
        ownMonsterPanel.Init(biz);
        monsterCandidatePanel.Init(biz);

        InitWinInfo();
    }

    /// <summary>
    /// Listeners are attached here and removed in OnPreClose, so every handler has a matching
    /// removal.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnStartBattle.onClick.AddListener(BtnStartBattle_OnClick);
        btnViewTile.onClick.AddListener(BtnViewTile_OnClick);
        btnRemove.onClick.AddListener(BtnRemove_OnClick);

        biz.CandidateGroupChangeEvent += OnCandidateGroupChange;
        biz.BattleMonsterChangeEvent += OnBattleMonsterChange;

        gestureProcessor.SlideLeftEvent += OnShowNextOpponentMonsterGroup;
        gestureProcessor.SlideRightEvent += OnShowLastOpponentMonsterGroup;

        monsterCandidatePanel.AddListener();
    }

    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        btnStartBattle.onClick.RemoveAllListeners();
        btnViewTile.onClick.RemoveAllListeners();
        btnRemove.onClick.RemoveAllListeners();

        biz.CandidateGroupChangeEvent -= OnCandidateGroupChange;
        biz.BattleMonsterChangeEvent -= OnBattleMonsterChange;

        gestureProcessor.SlideLeftEvent -= OnShowNextOpponentMonsterGroup;
        gestureProcessor.SlideRightEvent -= OnShowLastOpponentMonsterGroup;

        monsterCandidatePanel.Dispose();

        // The coroutine is started by name, and in Unity only a coroutine started by name can be
        // stopped by name, so a slide still running is stopped here.
        StopCoroutine("Co_OppoenentCombatMartixPanelMove");

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// For an enemy-owned island, refreshes the countdown about once a second instead of every
    /// frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Resource island: the countdown runs to robEndTime, and when it runs out the window
        // closes.
        if (biz.isLandType == WorldMapModel.IslandType.UgcResIsland && biz.resourceIslandInfo.belongType == WorldMapModel.IslandBelongType.Enemy)
        {
            timer += Time.deltaTime;
            if (timer > 1)
            {
                // Rounds down, so 0.4 seconds left still shows the zero time while minus 0.3
                // floors to -1 and takes the expiry branch.
                if (Mathf.FloorToInt((float)(biz.robEndTime - DateTime.Now).TotalSeconds) >= 0)
                {
                    txtTimeLeft.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)(biz.robEndTime - DateTime.Now).TotalSeconds);
                }
                else
                {
                    // When the robbing time is over, the window closes itself.
                    Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
                }
                timer = 0;
            }
        }

        // Base island: the countdown runs to removableTime, and when it runs out the exile button
        // appears instead of the timer.
        if (biz.isLandType == WorldMapModel.IslandType.UgcBaseIsland && biz.baseIslandInfo.belongType == WorldMapModel.IslandBelongType.Enemy)
        {
            timer += Time.deltaTime;
            if (timer > 1)
            {
                if (Mathf.FloorToInt((float)(biz.removableTime - DateTime.Now).TotalSeconds) >= 0)
                {
                    txtTimeLeft.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)(biz.removableTime - DateTime.Now).TotalSeconds);
                }
                else
                {
                    // Hides the timer and shows btnRemove, the state InitWinInfo shows directly
                    // when the time has already passed on opening.
                    goTime.SetActive(false);
                    btnRemove.gameObject.SetActive(true);
                }
                timer = 0;
            }
        }
    }

    //点击关闭
    private void BtnClose_OnClick()
    {
        // The form is saved before closing; SaveFormCallBack closes the window whether or not the
        // save worked.
        biz.RequestSaveAttackForm(SaveFormCallBack);
    }

    //点击开始战斗
    private void BtnStartBattle_OnClick()
    {
        // The battle request is sent only after the save reports success; a failed save leaves the
        // window open with no further step.
        biz.RequestSaveAttackForm(_ok =>
        {
            if (_ok)
            {
                biz.RequestStartBattle(StartBattleCallBack);
            }
        });
    }

    //点击查看
    private void BtnViewTile_OnClick()
    {
        // With a null callback nothing waits for the save, and all windows are closed and the tile
        // view opened at once in read-only mode on the opponent's defence form.
        biz.RequestSaveAttackForm(null);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        UGCTileEditBiz winBiz = new UGCTileEditBiz(UGCTileEditBiz.FunctionType.OnlyView, biz.baseId, biz.opponentDefendForm);
        Singleton<UIWindowController>.Instance.OpenWindow(nameof(UGCTileEditWin), winBiz);
    }

    //点击驱逐
    private void BtnRemove_OnClick()
    {
        // The exile request runs only from the second action, passed after the Confirm text; the
        // first action does nothing.
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("UgcExile"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () => { }, () =>
        {
            biz.RequestRemoveBaseIsland(RemoveBaseIslandCallBack);
        });
    }

    //点击关闭后的回调
    private void SaveFormCallBack(bool _ok)
    {
        // The _ok flag is ignored, so the window closes even when the save failed.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    //点击战斗后的回调
    private void StartBattleCallBack(bool _ok)
    {
        // The petroleum check is made after the server accepted the battle: with enough, all
        // windows close and team editing opens in UGC attack mode, with the attacked base id and
        // fight view mode set on UGCModuleDungeon first; otherwise the currency-lack handling
        // runs.
        if (_ok)
        {
            if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Petroleum) >= biz.oilCost)
            {
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
                TeamEditBiz winbiz = new TeamEditBiz(true, EDungeonType.UGCMode, EDungeonTeamType.Attacker, TeamEditType.UGCMode);
                UGCModuleDungeon.currentAttackBaseId = biz.baseId;
                UGCModuleDungeon.viewMode = UGCModuleDungeon.ViewMode.Fight;
                Singleton<UIWindowController>.Instance.OpenWindow(nameof(TeamEditWin), winbiz);
            }
            else
            {
                Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Petroleum);
            }
        }
    }

    //点击驱逐按钮后的回调
    private void RemoveBaseIslandCallBack(bool _ok)
    {
        // Only a successful exile shows the success tip and closes the window; a failure leaves it
        // open.
        if (_ok)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("UgcExileOK"), 200, 1);
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
        }
    }

    //初始化窗口数据
    private void InitWinInfo()
    {
        // Set to 1 so the very first Update passes the greater-than-one check and fills the
        // countdown text without a one-second wait.
        timer = 1;

        goTime.SetActive(false);
        btnRemove.gameObject.SetActive(false);

        // The player's own side always shows a cup count, taken from the UGC score.
        myPlayerInfoPanel.DisplayPlayerInfo(Singleton<CharacterMgr>.Instance.UgcScore.Value
            , biz.castleData.level, Singleton<CharacterMgr>.Instance.TeamName.Value);

        switch (biz.isLandType)
        {
            case WorldMapModel.IslandType.UgcBaseIsland:

                opponentPlayerInfoPanel.DisplayPlayerInfo(biz.baseIslandInfo.score, biz.baseIslandInfo.islandLevel, biz.baseIslandInfo.playerName);

                if (biz.baseIslandInfo.belongType != WorldMapModel.IslandBelongType.Npc)
                {
                    goTime.SetActive(true);
                    // The exile button appears at once if removableTime has already passed; if
                    // not, Update shows it when the countdown runs out.
                    btnRemove.gameObject.SetActive(DateTime.Now >= biz.removableTime);
                    txtTimeEndContent.text = GameMessage.GetLang("UgcExileBaseIsland");
                }

                baseIslandPanel.SetActive(true);
                resourceIslandPanel.SetActive(false);

                baseIslandPanel.DisplayReward(biz.pvpReward.teamExp, biz.pvpReward.cloudIron, biz.pvpReward.cup, biz.pvpReward.exp);
                break;

            case WorldMapModel.IslandType.UgcResIsland:

                opponentPlayerInfoPanel.DisplayPlayerInfo(biz.resourceIslandInfo.islandLevel, biz.resourceIslandInfo.playerName);

                if (biz.resourceIslandInfo.belongType != WorldMapModel.IslandBelongType.Npc)
                {
                    goTime.SetActive(true);
                    txtTimeEndContent.text = GameMessage.GetLang("UgcTimeLeftResIsland");
                }

                baseIslandPanel.SetActive(false);
                resourceIslandPanel.SetActive(true);

                resourceIslandPanel.DisplayReward(biz.resourceReward.teamExp, biz.resourceReward.itemId, biz.resourceReward.itemNum);
                break;
        }

        // InitWinInfo draws the island-specific parts first, then the parts that are the same for
        // both island types.
        ownMonsterPanel.DisplayMonster(biz.myMonsterSet);

        // Panel 01 always starts as the visible one at the center and panel 02 as the hidden
        // standby on the right, whatever state a previous opening left behind.
        currentOpponentPanel = opponentMonsterPanel01;
        standbyOpponentPanel = opponentMonsterPanel02;

        // Swipes move these panels, so both positions are reset on every opening.
        currentOpponentPanel.parent.transform.localPosition = center.localPosition;
        standbyOpponentPanel.parent.transform.localPosition = right.localPosition;

        currentOpponentPanel.parent.SetActive(true);
        standbyOpponentPanel.parent.SetActive(false);

        // Both branches refresh the page dots, so the dots match opponentCombatMartixCount even
        // when no group can be shown.
        UGCCombatMartix martix;
        if (biz.TryGetOpponentCombatMartix(biz.opponentCombatMartixIndex, out martix))
        {
            currentOpponentPanel.DisplayCombatMartix(martix);
            RefreshPilotLamp(biz.opponentCombatMartixIndex, biz.opponentCombatMartixCount);
        }
        else
        {
            currentOpponentPanel.DisplayEmpty();
            RefreshPilotLamp(biz.opponentCombatMartixIndex, biz.opponentCombatMartixCount);
        }

        List<UGCMonster> monsterSet;
        if (biz.TryGetMonsterGroup(biz.monsterGroupIndex, out monsterSet))
        {
            // The candidate panel takes an array, so the group list is copied with ToArray; a
            // missing group passes null, which hides all cards.
            monsterCandidatePanel.DisplayMonsterCandidate(monsterSet.ToArray());
        }
        else
        {
            monsterCandidatePanel.DisplayMonsterCandidate(null);
        }

        txtOil.text = biz.oilCost.ToString();
        txtOil.color = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Petroleum) < biz.oilCost ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    //候补卡组发生变化
    private void OnCandidateGroupChange()
    {
        // Only redraws when the group exists; otherwise the cards already shown stay as they are.
        List<UGCMonster> monsterSet;
        if (biz.TryGetMonsterGroup(biz.monsterGroupIndex, out monsterSet))
        {
            monsterCandidatePanel.DisplayMonsterCandidate(monsterSet.ToArray());
        }
    }

    //玩家队伍发生变化
    private void OnBattleMonsterChange()
    {
        // A change to the battle team also redraws the candidate page, since the candidate cards
        // show state that the team change can alter.
        ownMonsterPanel.DisplayMonster(biz.myMonsterSet);

        List<UGCMonster> monsterSet;
        if (biz.TryGetMonsterGroup(biz.monsterGroupIndex, out monsterSet))
        {
            monsterCandidatePanel.DisplayMonsterCandidate(monsterSet.ToArray());
        }
    }

    //石油数量发生变化
    private void OnOilChange(int _count)
    {
        // Red means the player cannot afford the oil cost; with cost 10, a count of 9 is red and
        // 10 is white.
        txtOil.color = _count < biz.oilCost ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    //切换到敌方怪物下一组
    private void OnShowNextOpponentMonsterGroup()
    {
        // Does nothing when the biz has no group at the next index, so swiping past the last page
        // has no effect.
        UGCCombatMartix martix;
        if (biz.TryGetOpponentCombatMartix(biz.opponentCombatMartixIndex + 1, out martix))
        {
            EmenyMonsterPanel previousPanel = currentOpponentPanel;
            currentOpponentPanel = standbyOpponentPanel;
            standbyOpponentPanel = previousPanel;

            // The panels are swapped first, so the coroutine slides the new current panel in from
            // the right and the old one out to the left; StartCoroutine runs up to its first yield
            // at once, so the starting position is set before the new group is drawn.
            StartCoroutine("Co_OppoenentCombatMartixPanelMove", true);

            currentOpponentPanel.DisplayCombatMartix(martix);
            RefreshPilotLamp(biz.opponentCombatMartixIndex, biz.opponentCombatMartixCount);
        }
    }

    //切换到敌方怪物上一组
    private void OnShowLastOpponentMonsterGroup()
    {
        UGCCombatMartix martix;
        if (biz.TryGetOpponentCombatMartix(biz.opponentCombatMartixIndex - 1, out martix))
        {
            EmenyMonsterPanel previousPanel = currentOpponentPanel;
            currentOpponentPanel = standbyOpponentPanel;
            standbyOpponentPanel = previousPanel;

            StartCoroutine("Co_OppoenentCombatMartixPanelMove", false);

            currentOpponentPanel.DisplayCombatMartix(martix);
            RefreshPilotLamp(biz.opponentCombatMartixIndex, biz.opponentCombatMartixCount);
        }
    }

    //左右怪物组切换的动画
    private IEnumerator Co_OppoenentCombatMartixPanelMove(bool _next)
    {
        // Swipes are turned off while the panels move, so a second swipe cannot swap them in the
        // middle of an animation.
        gestureProcessor.enabled = false;

        currentOpponentPanel.parent.SetActive(true);
        standbyOpponentPanel.parent.SetActive(true);

        Vector3 currentTarget = center.localPosition;
        Vector3 standbyTarget = _next ? left.localPosition : right.localPosition;

        // Only the incoming panel is placed at its start point; the outgoing one starts from
        // wherever it is, normally the center.
        currentOpponentPanel.parent.transform.localPosition = _next ? right.localPosition : left.localPosition;

        Vector3 currentVec = Vector3.zero;
        Vector3 standbyVec = Vector3.zero;

        // SmoothDamp eases both panels toward their targets with a smoothing time of 0.1 seconds;
        // the loop stops once the incoming panel is within one unit of the center.
        while (Vector3.Distance(currentOpponentPanel.parent.transform.localPosition, currentTarget) > 1f)
        {
            currentOpponentPanel.parent.transform.localPosition = Vector3.SmoothDamp(currentOpponentPanel.parent.transform.localPosition, currentTarget, ref currentVec, 0.1f);
            standbyOpponentPanel.parent.transform.localPosition = Vector3.SmoothDamp(standbyOpponentPanel.parent.transform.localPosition, standbyTarget, ref standbyVec, 0.1f);
            yield return null;
        }

        // The outgoing panel is hidden at the end, so only the center panel stays visible between
        // swipes.
        currentOpponentPanel.parent.SetActive(true);
        standbyOpponentPanel.parent.SetActive(false);

        gestureProcessor.enabled = true;
    }

    //刷新页码指示灯
    private void RefreshPilotLamp(int _index, int _totalCount)
    {
        // Shows one dot per group up to six and lights the current one; with 3 groups and index 1,
        // dots 0 to 2 are shown with dot 1 lit, and dots 3 to 5 are hidden.
        for (int i = 0; i < pilotLampSet.Length; i++)
        {
            if (i < _totalCount)
            {
                pilotLampSet[i].SetActive(true);
                pilotLampSet[i].Lighten(i == _index);
            }
            else
            {
                pilotLampSet[i].SetActive(false);
            }
        }
    }

    public bool OnEscapeClick()
    {
        // Escape is handled only while the window is fully open, and then it acts like the close
        // button, saving first; in any other state it returns false and the key is left to others.
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        else
        {
            return false;
        }
    }
}
