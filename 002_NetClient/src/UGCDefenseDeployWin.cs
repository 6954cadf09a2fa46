/*
 * Edits defence formations by placing monster groups from a paged candidate list into the four
 * slots of the current formation. OnInitGUI binds the controls and three helper classes,
 * AddSubscribe takes the biz and draws the first state, OnAfterOpen hooks biz events and buttons,
 * and OnPreClose undoes that. The arrow buttons ask the biz to switch formation, and
 * MartixChangeEvent then redraws the slots, the title and the page lamps. Closing, by button or
 * Escape, asks the biz to save, and the window only closes when the save succeeds. OnAfterOpen
 * needs biz to be set by AddSubscribe first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UGCDefenseDeployWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;
    private Button btnLastMartix;
    private Button btnNextMartix;

    private Text txtMartixName;
    private Text txtPopulation;

    private CombatMartixPanel combatMartixPanel;
    private CardCandidatePanel cardCandidatePanel;
    /// <summary>
    /// One lamp per formation page. InitWinInfo shows the first martixCount of them, or only one in
    /// single-formation mode.
    /// </summary>
    private PilotLamp[] pilotLampSet;

    /// <summary>
    /// Cast from windowBiz in AddSubscribe. Every handler below reads it, so it must be set before
    /// OnAfterOpen subscribes anything.
    /// </summary>
    private UGCDefenseDeployBiz biz = null;

    /// <summary>
    /// Finds controls by fixed hierarchy paths. The helper panels then bind their own children
    /// relative to the Go_CardEdit and Go_Candidate roots.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        this.btnClose = gameObject.GetChildControl<Button>("Go_UGCDefense/Btn_Close");
        this.btnLastMartix = gameObject.GetChildControl<Button>("Go_UGCDefense/Go_CardEdit/Btn_Arrow_L");
        this.btnNextMartix = gameObject.GetChildControl<Button>("Go_UGCDefense/Go_CardEdit/Btn_Arrow_R");
        this.txtMartixName = gameObject.GetChildControl<Text>("Go_UGCDefense/Go_CardEdit/Txt_Name");
        this.txtPopulation = gameObject.GetChildControl<Text>("Go_UGCDefense/Go_CardEdit/Go_CostTip/Txt_Limit");

        this.combatMartixPanel = new CombatMartixPanel();
        this.combatMartixPanel.BingController(transform.Find("Go_UGCDefense/Go_CardEdit").gameObject);

        this.cardCandidatePanel = new CardCandidatePanel();
        this.cardCandidatePanel.BindController(transform.Find("Go_UGCDefense/Go_Candidate").gameObject);

        // Lamp i binds to Go_Page_i, so the hierarchy must contain Go_Page_0 through Go_Page_4, or
        // transform.Find returns null and reading .gameObject throws.
        this.pilotLampSet = new PilotLamp[5];

        for (int i = 0; i < this.pilotLampSet.Length; i++)
        {
            this.pilotLampSet[i] = new PilotLamp();
            this.pilotLampSet[i].BindController(this.transform.Find("Go_UGCDefense/Go_CardEdit/Go_Page/Go_Page_" + i).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    /// <summary>
    /// The first draw is done here directly, because the event handlers that later keep the view
    /// current are only attached in OnAfterOpen.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        this.biz = this.windowBiz as UGCDefenseDeployBiz;
        this.InitWinInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Multicast handlers run in the order they were added. A formation switch therefore
        // reloads the slot cards, then the title, then the lamps and arrows.
        biz.CandidateGroupChangeEvent += DisplayCandidateCard;
        biz.CombatMartixCardChagneEvent += RefreshCombatMartixCard;

        biz.MartixChangeEvent += InitCombatMartixCard;
        biz.MartixChangeEvent += DisplayCombatMartixBaseInfo;
        biz.MartixChangeEvent += DisplayPilotLampAndCombatSwitchButton;

        this.btnClose.onClick.AddListener(this.BtnClose_OnClick);
        this.btnNextMartix.onClick.AddListener(this.BtnNextMartix_OnClick);
        this.btnLastMartix.onClick.AddListener(this.BtnLastMartix_OnClick);

        this.cardCandidatePanel.AddListener();

    }

    /// <summary>
    /// Mirrors OnAfterOpen, so that no handler stays attached to biz after the window closes.
    /// </summary>
    protected override void OnPreClose()
    {
        biz.CandidateGroupChangeEvent -= DisplayCandidateCard;
        biz.CombatMartixCardChagneEvent -= RefreshCombatMartixCard;

        biz.MartixChangeEvent -= InitCombatMartixCard;
        biz.MartixChangeEvent -= DisplayCombatMartixBaseInfo;
        biz.MartixChangeEvent -= DisplayPilotLampAndCombatSwitchButton;

        this.btnClose.onClick.RemoveAllListeners();
        this.btnNextMartix.onClick.RemoveAllListeners();
        this.btnLastMartix.onClick.RemoveAllListeners();

        // Dispose only detaches the candidate arrows that AddListener attached. This pairing lets
        // the next open attach them again without stacking.
        this.cardCandidatePanel.Dispose();

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// The window stays open here. It closes in SaveDefendFormCallBack only if the save reports
    /// success, so a failed save leaves the editor open.
    /// </summary>
    private void BtnClose_OnClick()
    {
        //每次关闭时都申请保存阵法
        biz.RequestSaveDefendForm(SaveDefendFormCallBack);
    }

    /// <summary>
    /// There is no bounds check here. The arrow is only visible when currentMartixIndex is greater
    /// than 0 (see DisplayPilotLampAndCombatSwitchButton).
    /// </summary>
    private void BtnLastMartix_OnClick()
    {
        int currentIndex = biz.currentMartixIndex;
        biz.SwitchCombatMartix(currentIndex - 1);
    }

    /// <summary>
    /// This arrow is only visible while currentMartixIndex is less than martixCount - 1. With 3
    /// formations at index 2, 2 &lt; 2 fails and the arrow is hidden.
    /// </summary>
    private void BtnNextMartix_OnClick()
    {
        int currentIndex = biz.currentMartixIndex;

        biz.SwitchCombatMartix(currentIndex + 1);
    }

    /// <summary>
    /// Closes by the window's own type name, so the name registered with UIWindowController must
    /// match the class name.
    /// </summary>
    private void SaveDefendFormCallBack(bool _ok)
    {
        if (_ok)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
        }
    }

    /// <summary>
    /// Shows lamps 0 to n-1, where n is 1 in single-formation mode and martixCount otherwise. For
    /// example, a martixCount of 3 shows slots 0-2 and hides slots 3-4.
    /// </summary>
    private void InitWinInfo()
    {
        for (int i = 0; i < pilotLampSet.Length; i++)
        {
            if (i < (biz.singleCombatMartixModel ? 1 : biz.martixCount))
            {
                this.pilotLampSet[i].SetActive(true);
            }
            else
            {
                this.pilotLampSet[i].SetActive(false);
            }

        }

        // Must run before DisplayCandidateCard, which hands the panel's biz to each candidate card
        // and reads it for the arrow state.
        this.cardCandidatePanel.Init(biz);

        this.DisplayCandidateCard();
        this.InitCombatMartixCard();

        this.DisplayCombatMartixBaseInfo();
        this.DisplayPilotLampAndCombatSwitchButton();
    }

    /// <summary>
    /// Handles card changes inside the current formation. It updates the existing slots in place
    /// and recomputes the used/total population text. If the index has no formation, nothing is
    /// redrawn.
    /// </summary>
    private void RefreshCombatMartixCard()
    {
        int index = this.biz.currentMartixIndex;
        UGCCombatMartix _martix;

        if (this.biz.TryGetCombatMartix(index, out _martix))
        {
            combatMartixPanel.RefreshCard(_martix.monsterGroupSet);
            //用了多少人口
            txtPopulation.text = biz.CalculateUsedPopulation(index) + "/" + biz.totalPopulation;
        }
    }

    /// <summary>
    /// Runs on the first draw and on each formation switch. It fully re-inits the four slots with
    /// the new formation's groups and the biz.
    /// </summary>
    private void InitCombatMartixCard()
    {
        int index = this.biz.currentMartixIndex;
        UGCCombatMartix _martix;

        if (biz.TryGetCombatMartix(index, out _martix))
        {
            combatMartixPanel.InitCard(_martix.monsterGroupSet, this.biz);
            //用了多少人口
            txtPopulation.text = biz.CalculateUsedPopulation(index) + "/" + biz.totalPopulation;
        }

    }

    /// <summary>
    /// Draws the candidate page selected by currentMonsterGroundCount. If that page cannot be
    /// fetched, the cards and paging arrows keep their previous state.
    /// </summary>
    private void DisplayCandidateCard()
    {
        List<UGCMonster> monsterSet = null;

        if (biz.TryGetMonsterGroup(biz.currentMonsterGroundCount, out monsterSet))
        {
            cardCandidatePanel.DisplayCandidateCard(monsterSet);
        }

    }

    private void DisplayCombatMartixBaseInfo()
    {
        // The stored index is 0-based and is shown 1-based, so index 0 displays as formation 1.
        this.txtMartixName.text = GameMessage.GetLang("UgcDefensedeployTeam", biz.currentMartixIndex + 1);
        RefFloatIslandRank _ref = RefFloatIslandRank.GetRefData(biz.castleLevel);
    }

    /// <summary>
    /// Lights only the lamp at currentMartixIndex. Outside single-formation mode, each arrow shows
    /// only if a neighbour exists: a martixCount of 1 hides both, and index 0 of 3 shows only the
    /// next arrow.
    /// </summary>
    private void DisplayPilotLampAndCombatSwitchButton()
    {
        for (int i = 0; i < this.pilotLampSet.Length; i++)
        {
            this.pilotLampSet[i].Lighten(i == biz.currentMartixIndex);
        }

        if (biz.singleCombatMartixModel)
        {
            btnLastMartix.gameObject.SetActive(false);
            btnNextMartix.gameObject.SetActive(false);
        }
        else
        {
            btnLastMartix.gameObject.SetActive(biz.currentMartixIndex > 0);
            btnNextMartix.gameObject.SetActive(biz.currentMartixIndex < biz.martixCount - 1);
        }
    }

    /// <summary>
    /// Escape follows the same save-then-close path as the close button. It reports the key as
    /// handled only while the window is fully opened.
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


    //################阵法面板（4个怪物组)
    private class CombatMartixPanel
    {
        private GameObject parent;
        /// <summary>
        /// Four slots mapped to Go_CardItem0 to Go_CardItem3. Groups past the fourth are not shown.
        /// </summary>
        private UGCEditMonsterContainer[] containerSet;

        private UGCDefenseDeployBiz biz;

        public CombatMartixPanel()
        {

        }

        public void BingController(GameObject _parent)
        {
            this.parent = _parent;

            this.containerSet = new UGCEditMonsterContainer[4];

            for (int i = 0; i < this.containerSet.Length; i++)
            {
                this.containerSet[i] = parent.GetChildControl<UGCEditMonsterContainer>("Go_CardList/Go_CardItem" + i);
            }

        }

        /// <summary>
        /// Slots past the end of _cardSet get default(UGCMonsterGroup), so they are reset rather
        /// than keeping the previous formation's group. With two groups, slots 0-1 are filled and
        /// slots 2-3 are cleared.
        /// </summary>
        public void InitCard(List<UGCMonsterGroup> _cardSet, UGCDefenseDeployBiz _biz)
        {
            biz = _biz;
            for (int i = 0; i < this.containerSet.Length; i++)
            {
                if (i < _cardSet.Count)
                {
                    this.containerSet[i].Init(_cardSet[i], biz);
                }
                else
                {
                    this.containerSet[i].Init(default(UGCMonsterGroup), biz);
                }

            }
        }


        /// <summary>
        /// Uses the same padding rule as InitCard, but calls RefreshMonsterInfo without biz. The
        /// window uses it for in-place updates within the formation that InitCard loaded.
        /// </summary>
        public void RefreshCard(List<UGCMonsterGroup> _cardSet)
        {
            for (int i = 0; i < this.containerSet.Length; i++)
            {
                if (i < _cardSet.Count)
                {
                    this.containerSet[i].RefreshMonsterInfo(_cardSet[i]);
                }
                else
                {
                    this.containerSet[i].RefreshMonsterInfo(default(UGCMonsterGroup));
                }

            }
        }
    }

    //候补卡牌面板
    private class CardCandidatePanel
    {
        private GameObject parent;
        private UGCCandidateMonsterDefense[] cardCandidateSet; //候补卡牌
        private Button btnLast;
        private Button btnNext;

        UGCDefenseDeployBiz biz;
        public CardCandidatePanel()
        {

        }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            btnLast = parent.GetChildControl<Button>("Btn_Arrow_L");
            btnNext = parent.GetChildControl<Button>("Btn_Arrow_R");


            // Five candidate slots, Go_Card_0 to Go_Card_4. A page with more than five monsters
            // shows only the first five.
            this.cardCandidateSet = new UGCCandidateMonsterDefense[5];
            for (int i = 0; i < this.cardCandidateSet.Length; i++)
            {
                this.cardCandidateSet[i] = parent.GetChildControl<UGCCandidateMonsterDefense>("Go_Card/Go_Card_" + i);
            }
        }

        /// <summary>
        /// Stores the biz used by the card inits and the paging arrows. InitWinInfo calls it before
        /// any candidate display.
        /// </summary>
        public void Init(UGCDefenseDeployBiz _biz)
        {
            biz = _biz;
        }


        /// <summary>
        /// Fills the five slots, padding with default(UGCMonster), then refreshes the paging arrows
        /// because the page index may have changed.
        /// </summary>
        public void DisplayCandidateCard(List<UGCMonster> _monsterSet)
        {
            for (int i = 0; i < this.cardCandidateSet.Length; i++)
            {
                if (i < _monsterSet.Count)
                {
                    cardCandidateSet[i].Init(_monsterSet[i], biz);
                }
                else
                {
                    cardCandidateSet[i].Init(default(UGCMonster), biz);
                }
            }
            RefreshGuideButtonState();
        }


        public void AddListener()
        {
            btnLast.onClick.AddListener(BtnLast_OnClick);
            btnNext.onClick.AddListener(BtnNext_OnClick);
        }


        public void Dispose()
        {

            this.btnLast.onClick.RemoveAllListeners();
            this.btnNext.onClick.RemoveAllListeners();
        }


        /// <summary>
        /// There is no bounds check here. The arrow is only shown when a previous page exists (see
        /// RefreshGuideButtonState).
        /// </summary>
        private void BtnLast_OnClick()
        {
            biz.TrySwitchGroup(biz.currentMonsterGroundCount - 1);
        }

        private void BtnNext_OnClick()
        {
            biz.TrySwitchGroup(biz.currentMonsterGroundCount + 1);
        }


        /// <summary>
        /// Arrows show only where a neighbouring page exists. With a monsterGroupCount of 3, page 0
        /// shows only next and page 2 shows only last; with a count of 1, both are hidden.
        /// </summary>
        private void RefreshGuideButtonState()
        {
            btnNext.gameObject.SetActive((this.biz.currentMonsterGroundCount < this.biz.monsterGroupCount - 1));
            btnLast.gameObject.SetActive(this.biz.currentMonsterGroundCount > 0);
        }
    }


    //背景灯控制(背景图片与选中图片)
    private class PilotLamp
    {
        private GameObject parent;
        /// <summary>
        /// The Img_Bg child, visible while the lamp is not lit.
        /// </summary>
        private Image image01;
        private Image image02;

        public PilotLamp()
        {

        }

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            this.image01 = parent.GetChildControl<Image>("Img_Bg");
            this.image02 = parent.GetChildControl<Image>("Img_Selected");
        }

        /// <summary>
        /// Hides or shows the whole lamp object, which InitWinInfo uses for pages beyond the
        /// formation count.
        /// </summary>
        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Toggles the two images in opposite directions, so exactly one of the background and
        /// selected images is visible.
        /// </summary>
        public void Lighten(bool _light)
        {
            this.image01.gameObject.SetActive(!_light);
            this.image02.gameObject.SetActive(_light);
        }

    }


}
