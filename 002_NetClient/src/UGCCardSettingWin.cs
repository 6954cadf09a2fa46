/*
 * Drives a window for arranging up to 12 cards in three rows of four (headquarters, barracks01,
 * barracks02) and, in attack mode, two global skills. OnInitGUI binds the nested panel helpers to
 * the scene hierarchy once, and AddSubscribe fills them from UGCBiz each time the window opens,
 * then subscribes to replacements in the business collections so later edits redraw single slots.
 * The three card rows rotate through three on-screen positions when the roll processor reports an
 * up or down move. Only the middle position accepts drags. The animation itself is ticked from
 * Update through each panel's UpdateCallBack.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Collections.Generic;

public class UGCCardSettingWin : UIBaseWindow
{
    /// <summary>
    /// Wraps one row of four card slots and animates it between the window's three row positions.
    /// BindController must run before any other member, because every method reads the transform,
    /// graphics or card arrays it fills.
    /// </summary>
    public class CardListPanel
    {
        /// <summary>
        /// The numeric value is the row number: it picks the four-slot block in the card id list
        /// and, times 4, the offset of the row's 1-based slot numbers.
        /// </summary>
        public enum AreaType
        {
            Headquarters = 0,
            Barracks01,
            Barracks02,
        }

        /// <summary>
        /// Length in seconds of one roll animation; fadeTimer counts down from this value to zero.
        /// </summary>
        private const float FadeDuration = 0.5f;

        private GameObject parent = null;
        private MaskableGraphic[] graphicSet = null;
        /// <summary>
        /// Authored alpha of each graphic, captured once, so that panel alpha acts as a multiplier
        /// and never loses the prefab's own transparency.
        /// </summary>
        private float[] alphaSet = null;
        private CardInfoPanel[] cardSet = null;

        /// <summary>
        /// When set, the current fade shrinks the row toward half size mid-way and back, as a hop.
        /// </summary>
        private bool isJump = false;

        /// <summary>
        /// Seconds left in the running fade; zero or below means no animation is active and
        /// UpdateCallBack does nothing.
        /// </summary>
        private float fadeTimer = 0;
        private Vector3 startPosition = Vector3.zero;
        private float startAlpha = 1f;
        private float startScale = 1f;

        /// <summary>
        /// These targets are shared with SetPositionScaleAlpha, which compares against them to skip
        /// redundant writes. They start at scale 1 and alpha 1, so on a fresh panel a call with
        /// scale 1 and alpha 1 changes nothing.
        /// </summary>
        private Vector3 endPosition = Vector3.zero;
        private float endAlpha = 1f;
        private float endScale = 1f;

        /// <summary>
        /// Display position of the row: 1 and 3 are the small faded side positions, 2 is the
        /// full-size editable one. The roll handlers rotate this value.
        /// </summary>
        public int index { get; set; }

        public AreaType areaType { get; set; }

        public CardListPanel(AreaType _areaType)
        {
            areaType = _areaType;
        }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            // Passing true includes inactive children, so graphics hidden now still fade correctly
            // once shown.
            graphicSet = parent.GetComponentsInChildren<MaskableGraphic>(true);
            alphaSet = new float[graphicSet.Length];
            for (int i = 0; i < graphicSet.Length; ++i)
            {
                alphaSet[i] = graphicSet[i].color.a;
            }

            // Each row holds four slots, found under children named from "Go_Card_0" plus the loop
            // index.
            cardSet = new CardInfoPanel[4];
            for (int i = 0; i < cardSet.Length; ++i)
            {
                // Slot numbers are 1-based across all rows: Headquarters gets 1 to 4, Barracks01 5
                // to 8, Barracks02 9 to 12. For example, the third card of Barracks01 is 1*4 + 3 =
                // 7.
                cardSet[i] = new CardInfoPanel((int)areaType * 4 + (i + 1));
                cardSet[i].BindController(parent.transform.Find(StringUtil.StringBuild("Go_Card_0", i)).gameObject);
            }
        }

        /// <summary>
        /// Applies position, scale and alpha immediately, with no animation. Position is compared
        /// with the transform's current position, and scale and alpha with the last recorded
        /// targets. Repeated calls with the same values, as AddSubscribe makes once per slot, are
        /// cheap.
        /// </summary>
        public void SetPositionScaleAlpha(Vector3 _position, float _scale, float _alpha)
        {
            if (parent.transform.localPosition != _position)
            {
                parent.transform.localPosition = _position;
                endPosition = _position;
            }
            // A 0.0001 tolerance avoids rewriting every graphic for float noise.
            if (Mathf.Abs(endScale - _scale) > (float)0.0001)
            {
                parent.transform.localScale = Vector3.one * _scale;
                endScale = _scale;
            }
            if (Mathf.Abs(endAlpha - _alpha) > (float)0.0001)
            {
                endAlpha = _alpha;
                for (int i = 0; i < graphicSet.Length; ++i)
                {
                    // For example, a graphic authored at alpha 0.8 in a row set to 0.4 ends at
                    // 0.32.
                    graphicSet[i].color = graphicSet[i].color.SetAlpha(_alpha * alphaSet[i]);
                }
            }
        }

        /// <summary>
        /// _index is the slot position in the 12-entry list; modulo 4 picks the card within this
        /// row, so list index 6 maps to the row's third card.
        /// </summary>
        public void SetUnLockState(bool _isUnLock, int _index)
        {
            cardSet[_index % 4].SetUnLockState(_isUnLock);
        }

        /// <summary>
        /// A positive id shows the card content and may play the replace effect. Zero or negative,
        /// such as the -1 padding from AddSubscribe, leaves the slot showing its add button. Both
        /// paths still initialise and refresh the card controller with the given id.
        /// </summary>
        public void InitCardInfo(int _cardId, int _index, UGCItemCtrlState _state, UGCBiz _biz, BoUGCItem _boUGCItem, bool _playEffect)
        {
            if (_cardId > 0)
            {
                cardSet[_index % 4].SetContentState(true);
                cardSet[_index % 4].InitCardInfo(_index, _biz, _boUGCItem);
                cardSet[_index % 4].RefreshContent(_state, _cardId);
                if (_playEffect)
                    cardSet[_index % 4].PlayEffectReplaceEffect(WindowType.Modal);
            }
            else
            {
                cardSet[_index % 4].SetContentState(false);
                cardSet[_index % 4].InitCardInfo(_index, _biz, _boUGCItem);
                cardSet[_index % 4].RefreshContent(_state, _cardId);
            }
        }

        /// <summary>
        /// Sets the interaction mode of all four cards. The roll handlers use this so that only the
        /// row at position 2 is a drag target.
        /// </summary>
        public void SetCardsCtrlState(UGCItemCtrlState _state)
        {
            for (int i = 0; i < cardSet.Length; ++i)
            {
                cardSet[i].SetCardCtrlState(_state);
            }
        }

        /// <summary>
        /// Only records start and end values and arms the timer. The movement happens over the next
        /// frames in UpdateCallBack, so the window's Update must keep running.
        /// </summary>
        public void FadeTo(Vector3 _startPos, Vector3 _endPos, float _startScale, float _endScale, float _startAlpha, float _endAlpha, bool _isJump)
        {
            startPosition = _startPos;
            endPosition = _endPos;
            startAlpha = _startAlpha;
            endAlpha = _endAlpha;
            startScale = _startScale;
            endScale = _endScale;
            fadeTimer = FadeDuration;
            isJump = _isJump;
        }

        /// <summary>
        /// Resets each slot to its empty look: lock overlay hidden and add button shown. Card
        /// content objects are left as they are.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < cardSet.Length; ++i)
            {
                cardSet[i].SetContentState(false);
            }
        }

        /// <summary>
        /// Sibling index 0 makes this row draw first, so it renders behind the other rows while it
        /// hops across them.
        /// </summary>
        public void SetSiblingIndex(int _index)
        {
            parent.transform.SetSiblingIndex(_index);
        }

        /// <summary>
        /// Interpolates with progress t = (FadeDuration - fadeTimer) / FadeDuration, clamped to
        /// 0..1. The final frame, where the timer has gone negative, therefore lands exactly on the
        /// end values.
        /// </summary>
        public void UpdateCallBack()
        {
            if (fadeTimer > 0)
            {
                // Position is skipped when start and end match, so a row that holds its place is
                // not rewritten.
                fadeTimer -= Time.deltaTime;
                if (startPosition != endPosition)
                    parent.transform.localPosition = Vector3.Lerp(startPosition, endPosition, Mathf.Clamp01((FadeDuration - fadeTimer) / FadeDuration));
                // Jump factor is 1 - 0.5*sin(t*pi): 1 at both ends and 0.5 at the midpoint. For
                // example, a side row at scale 0.7 shrinks to 0.35 half-way through the hop.
                float floatScale = isJump ? (1f - 0.5f * Mathf.Sin((FadeDuration - fadeTimer) / FadeDuration * Mathf.PI)) : 1f;
                parent.transform.localScale = floatScale * Vector3.one * Mathf.Lerp(startScale, endScale, Mathf.Clamp01((FadeDuration - fadeTimer) / FadeDuration));
                // Alpha is rewritten only when it actually changes during the fade, which saves a
                // pass over all graphics.
                if (Mathf.Abs(startAlpha - endAlpha) > (float)0.0001)
                {
                    float alphaLerp = Mathf.Lerp(startAlpha, endAlpha, Mathf.Clamp01((FadeDuration - fadeTimer) / FadeDuration));
                    for (int i = 0; i < graphicSet.Length; ++i)
                        graphicSet[i].color = graphicSet[i].color.SetAlpha(alphaLerp * alphaSet[i]);
                }
            }
        }
    }

    /// <summary>
    /// One card slot: a lock overlay, an add button, the card content control and an anchor for the
    /// replace effect. index is the 1-based slot number assigned by CardListPanel.
    /// </summary>
    public class CardInfoPanel
    {
        private GameObject goUnLock = null;
        private Button btnUnLock = null;
        private GameObject goAdd = null;
        private GameObject goEffectPoint = null;

        private GameObject goContent = null;
        private CardInfoCtrl cardCtrl = null;

        /// <summary>
        /// Remembered so the lock overlay's click handler knows whether to show the unlock-level
        /// tip.
        /// </summary>
        private bool isUnLocked = false;

        public int index { get; private set; }

        public CardInfoPanel(int _index)
        {
            index = _index;
        }

        public void BindController(GameObject _parent)
        {
            goEffectPoint = _parent.transform.Find("Img_Floor").gameObject;
            goAdd = _parent.transform.Find("Btn_SkillAdd").gameObject;
            goContent = _parent.transform.Find("CardInfoCtrl").gameObject;
            goUnLock = _parent.transform.Find("Go_UnLock").gameObject;
            btnUnLock = goUnLock.GetComponent<Button>();
            cardCtrl = UGUITool.GetChildControl<CardInfoCtrl>(_parent, "CardInfoCtrl");

            // The listener is added once at bind time and stays for the panel's life.
            btnUnLock.onClick.AddListener(BtnUnLock_OnClick);
        }

        /// <summary>
        /// A locked slot shows the overlay and hides content; an unlocked slot hides the overlay
        /// and shows content. The add button is active in both cases. In AddSubscribe this is
        /// called before InitCardInfo, because InitCardInfo's SetContentState also hides the
        /// overlay.
        /// </summary>
        public void SetUnLockState(bool _isUnLocked)
        {
            isUnLocked = _isUnLocked;
            if (_isUnLocked)
            {
                goUnLock.SetActiveEx(false);
                goAdd.SetActive(true);
                goContent.SetActive(true);
            }
            else
            {
                goUnLock.SetActiveEx(true);
                goAdd.SetActive(true);
                goContent.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the lock overlay and shows the add button only while the slot is empty.
        /// </summary>
        public void SetContentState(bool _hasContent)
        {
            goUnLock.SetActiveEx(false);
            goAdd.SetActive(!_hasContent);
        }

        public void InitCardInfo(int _index, UGCBiz _biz, BoUGCItem _boUGCItem)
        {
            cardCtrl.InitCtrl(_index, _biz, _boUGCItem);
        }

        public void RefreshContent(UGCItemCtrlState _state, int _cardId)
        {
            cardCtrl.RefreshCardInfo(_state, _cardId);
        }

        /// <summary>
        /// Writes the controller's state field directly, without refreshing the card's content.
        /// </summary>
        public void SetCardCtrlState(UGCItemCtrlState _state)
        {
            cardCtrl.mCtrlState = _state;
        }

        public void PlayEffectReplaceEffect(WindowType _windowType)
        {
            SFXPlay.Instance.PlayUIEffect(goEffectPoint, "E_UGCCardSetting_1", 1.0f, true, _windowType);
        }

        /// <summary>
        /// Clicks on an unlocked slot are ignored here.
        /// </summary>
        private void BtnUnLock_OnClick()
        {
            if (!isUnLocked)
            {
                // The lookup uses the 1-based slot number, for example 7 for the third Barracks01
                // slot.
                int level = RefFloatIslandRank.GetCardLocaltionUnLockLevel(index);
                GameMessage.TipsMessage(string.Format(GameMessage.GetLang("CardLocationTips"), level), 200f);
            }
        }
    }

    /// <summary>
    /// One global skill slot, used only in attack mode. Its content and add-button toggling mirrors
    /// CardInfoPanel, without a lock state.
    /// </summary>
    public class GlobalSkillInfoPanel
    {
        private GameObject parent = null;
        private GameObject goEffectPoint = null;
        private GameObject goAdd = null;
        private GameObject goContent = null;
        private UGCSkillItemCtrl skillCtrl = null;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            goEffectPoint = _parent.transform.Find("Img_Floor").gameObject;
            goAdd = _parent.transform.Find("Btn_SkillAdd").gameObject;
            goContent = _parent.transform.Find("SkillItem").gameObject;
            skillCtrl = UGUITool.GetChildControl<UGCSkillItemCtrl>(_parent, "SkillItem");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Exactly one of the add button and the skill item is visible.
        /// </summary>
        public void SwitchState(bool _hasContent)
        {
            goAdd.SetActive(!_hasContent);
            goContent.SetActive(_hasContent);
        }

        public void RefreshContent(UGCItemCtrlState _state, int _skillId, UGCBiz _biz, BoUGCItem _boUGCItem)
        {
            skillCtrl.InitCtrl(_state, _skillId, _biz, _boUGCItem);
        }

        public void PlayEffectReplaceEffect(WindowType _windowType)
        {
            SFXPlay.Instance.PlayUIEffect(goEffectPoint, "E_UGCCardSetting_1", 1.0f, true, _windowType);
        }
    }

    #region 静态数据

    /// <summary>
    /// Passed to the roll processor after every roll, once all three rows have been retargeted.
    /// </summary>
    private const float AlphaAlternate = 0.5f;

    /// <summary>
    /// The slot list is padded to this count so every row always receives four entries.
    /// </summary>
    private const int MaxCardNum = 12;

    #endregion

    private Button btnReturn;

    private UGCCardSettingRollProcessor rollProcessor = null;

    private GameObject goCardInfoListRoot = null;

    private GameObject goSkillListRoot = null;

    private Text txtAreaType = null;

    private List<CardListPanel> cardListPanelList = null;

    private GlobalSkillInfoPanel[] globalSkillInfoPanelSet = null;

    private UGCCardArrangementCtrl cardArrangeCtrl;

    private UGCItemTooltipCtrl tooltipCtrl = null;

    private GameObject goSkillTips;

    /// <summary>
    /// Captured from the authored positions of Go_CardList0, 1 and 2; display positions 1, 2 and 3
    /// map to these in order.
    /// </summary>
    private Vector3 containerPosition01 = Vector3.zero;
    private Vector3 containerPosition02 = Vector3.zero;
    private Vector3 containerPosition03 = Vector3.zero;

    private Text txtCardCost = null;

    private UGCBiz ugcBiz = null;

    //-------------------------------------------------

    public UGCCardSettingWin()
    {

    }
    /// <summary>
    /// Binds all child controls once. The lists built here are reused across every open and close
    /// of the window.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        var goWin = transform.Find("Go_Win").gameObject;
        btnReturn = UGUITool.GetChildControl<Button>(goWin, "Go_Return/Return_Bg/Btn_Return");

        var goCardEditWin = goWin.transform.Find("Go_CardEdit/Go_EditWin/Go_CardGrid").gameObject;
        goCardInfoListRoot = goCardEditWin.transform.Find("Go_Grid").gameObject;
        rollProcessor = goCardEditWin.GetComponent<UGCCardSettingRollProcessor>();
        txtAreaType = UGUITool.GetChildControl<Text>(goWin, "Go_CardEdit/Go_EditWin/Go_BaseSetting/Txt_BaseSetting");
        // These lookups must run before the rows are bound or animated, since every roll targets
        // these three positions.
        containerPosition01 = goCardInfoListRoot.transform.Find("Go_CardList0").localPosition;
        containerPosition02 = goCardInfoListRoot.transform.Find("Go_CardList1").localPosition;
        containerPosition03 = goCardInfoListRoot.transform.Find("Go_CardList2").localPosition;

        // List order is display order, not row order: entry 0 is Barracks02 at position 1, entry 1
        // is Headquarters in the front position 2, and entry 2 is Barracks01 at position 3.
        cardListPanelList = new List<CardListPanel>()
        {
            new CardListPanel(CardListPanel.AreaType.Barracks02),
            new CardListPanel(CardListPanel.AreaType.Headquarters),
            new CardListPanel(CardListPanel.AreaType.Barracks01),
        };

        cardListPanelList[0].BindController(goCardInfoListRoot.transform.Find("Go_CardList0").gameObject);
        cardListPanelList[1].BindController(goCardInfoListRoot.transform.Find("Go_CardList1").gameObject);
        cardListPanelList[2].BindController(goCardInfoListRoot.transform.Find("Go_CardList2").gameObject);
        // Starting indices match the list order above; AddSubscribe resets them to the same values
        // on each open.
        cardListPanelList[0].index = 1;
        cardListPanelList[1].index = 2;
        cardListPanelList[2].index = 3;

        goSkillListRoot = goWin.transform.Find("Go_CardEdit/Go_EditWin/Go_SkillInfo/Go_SkillGrid").gameObject;
        // Two skill slots, bound to children named from "Go_Skill_0" plus the index.
        globalSkillInfoPanelSet = new GlobalSkillInfoPanel[2];
        for (int i = 0; i < globalSkillInfoPanelSet.Length; ++i)
        {
            globalSkillInfoPanelSet[i] = new GlobalSkillInfoPanel();
            globalSkillInfoPanelSet[i].BindController(goSkillListRoot.transform.Find(StringUtil.StringBuild("Go_Skill_0", i)).gameObject);
        }


        cardArrangeCtrl = UGUITool.GetChildControl<UGCCardArrangementCtrl>(goWin, "Go_CardArrangement");
        cardArrangeCtrl.OnInitGUI();

        tooltipCtrl = UGUITool.GetChildControl<UGCItemTooltipCtrl>(goWin, "Go_CardToolTip");
        tooltipCtrl.OnInitGUI();

        goSkillTips = goWin.transform.Find("Go_CardEdit/Go_EditWin/Go_SkillInfo/Txt_Tips").gameObject;
        txtCardCost = UGUITool.GetChildControl<Text>(goWin, "Go_Tip/Txt_Limit");
    }

    /// <summary>
    /// Stops the close-up camera manager from taking input while this window is up, if that manager
    /// exists. OnPreClose gives input back.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        if (SingletonMonoBehaviour<UGCCloseUpCameraMgr>.IsValid())
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = false;
        cardArrangeCtrl.PreOpen();
    }

    /// <summary>
    /// Listeners are attached here and fully removed in OnPreClose, so reopening does not stack
    /// duplicate handlers.
    /// </summary>
    protected override void OnAfterOpen()
    {
        btnReturn.onClick.AddListener(BtnReturn_OnClick);
        rollProcessor.RegMoveUpAction(OnRollUp);
        rollProcessor.RegMoveDownAction(OnRollDown);
        base.OnAfterOpen();
    }

    /// <summary>
    /// Mirrors OnPreOpen and OnAfterOpen: roll actions and the return button listener are released,
    /// and camera input is restored.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        rollProcessor.UnRegAction();
        btnReturn.onClick.RemoveAllListeners();
        if (SingletonMonoBehaviour<UGCCloseUpCameraMgr>.IsValid())
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
        cardArrangeCtrl.PreClose();
    }

    /// <summary>
    /// Clears the selected item and edit id on the shared business object, then resets all slot
    /// visuals.
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        ugcBiz.SetCurSelectedUGCItem(null);
        ugcBiz.SetCurEditId(null);
        ClearList();
    }

    /// <summary>
    /// Runs on each open. It chooses the defence or attack card list by mode, lays the 12 slots
    /// into their rows and resets the rows to their starting positions. It then sets up skill
    /// slots, subscribes to changes and shows the current cost.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // ugcBiz is the window's business object and is used by every later handler.
        ugcBiz = windowBiz as UGCBiz;
        List<int> cardIds;
        if (ugcBiz.GetCurMode() == UGCCardSettingMode.UGCCardSettingDef)
        {
            cardIds = ugcBiz.GetInUsedCardIds();
        }
        else
        {
            cardIds = ugcBiz.GetAtkInUsedCardIds();
        }
        // Pads with -1 up to 12 entries. Those entries count as empty slots, because InitCardInfo
        // treats ids of zero or below as no content.
        if (cardIds.Count < MaxCardNum)
        {
            int _temp = MaxCardNum - cardIds.Count;
            for (int i = 0; i < _temp; ++i)
            {
                cardIds.Add(-1);
            }
        }

        BoUGCItem item = ugcBiz.GetBoUGCItem();

        // 是否可解锁
        var mainCityData = PersistentMgr.Instance.GetInterface<IMainCityData>();
        int floatIslandLevel = mainCityData.GetBuildingData(BuildingType.FloatIsland).Level.Value;
        // Unlock is decided by count: with 6 unlocked locations, list indices 0 to 5 are unlocked
        // and 6 to 11 locked.
        List<int> unLockedLocation = RefFloatIslandRank.GetAllUnLockedCardLocaltion(floatIslandLevel);
        for (int i = 0; i < cardIds.Count; ++i)
        {
            // row selects the row (0 headquarters, 1 barracks01, 2 barracks02). For example, i = 9
            // gives row 2, which is cardListPanelList[0].
            int row = i / 4;
            int modPos = i % 4;
            bool isUnLocked = (i < unLockedLocation.Count);
            switch (row)
            {
                // headquarters
                case 0:
                    // Locked slots only get their lock state; their card info is not initialised.
                    cardListPanelList[1].SetUnLockState(isUnLocked, i);
                    if (isUnLocked)
                        cardListPanelList[1].InitCardInfo(cardIds[i], i, UGCItemCtrlState.DragTarget, ugcBiz, item, false);
                    // Each row is snapped to its starting place without animation: headquarters in
                    // front at full size, the other two at 0.7 scale and 0.4 alpha.
                    cardListPanelList[1].SetPositionScaleAlpha(containerPosition02, 1f, 1f);
                    break;
                // barracks01
                case 1:
                    cardListPanelList[2].SetUnLockState(isUnLocked, i);
                    if (isUnLocked)
                        cardListPanelList[2].InitCardInfo(cardIds[i], i, UGCItemCtrlState.DragTarget, ugcBiz, item, false);
                    cardListPanelList[2].SetPositionScaleAlpha(containerPosition03, 0.7f, 0.4f);
                    break;
                // barracks02
                case 2:
                    cardListPanelList[0].SetUnLockState(isUnLocked, i);
                    if (isUnLocked)
                        cardListPanelList[0].InitCardInfo(cardIds[i], i, UGCItemCtrlState.DragTarget, ugcBiz, item, false);
                    cardListPanelList[0].SetPositionScaleAlpha(containerPosition01, 0.7f, 0.4f);
                    break;
            }
        }
        // Indices are reset after the snap so a rotation left from an earlier open does not desync
        // index from the actual positions.
        cardListPanelList[0].index = 1;
        cardListPanelList[1].index = 2;
        cardListPanelList[2].index = 3;
        // The side rows are view-only; only the front headquarters row, whose cards were
        // initialised as drag targets, accepts drops.
        cardListPanelList[2].SetCardsCtrlState(UGCItemCtrlState.View);
        cardListPanelList[0].SetCardsCtrlState(UGCItemCtrlState.View);
        // The title matches the front row, which is headquarters at open.
        txtAreaType.text = GameMessage.GetLang("SetHQ");

        // Attack mode fills skill slots in order from the in-use list and leaves the rest empty.
        // Defence mode hides both slots and shows the tips text instead.
        if (ugcBiz.GetCurMode() == UGCCardSettingMode.UGCCardSettingAtk)
        {
            goSkillTips.SetActive(false);
            List<int> skillIds = ugcBiz.GetAtkInUsedSkillList();
            for (int i = 0; i < globalSkillInfoPanelSet.Length; ++i)
            {
                globalSkillInfoPanelSet[i].SetActive(true);
                if (i < skillIds.Count)
                {
                    globalSkillInfoPanelSet[i].SwitchState(true);
                    globalSkillInfoPanelSet[i].RefreshContent(UGCItemCtrlState.DragTarget, skillIds[i], ugcBiz, item);
                }
                else
                {
                    globalSkillInfoPanelSet[i].SwitchState(false);
                }
            }
        }
        else
        {
            goSkillTips.SetActive(true);
            for (int i = 0; i < globalSkillInfoPanelSet.Length; ++i)
            {
                globalSkillInfoPanelSet[i].SetActive(false);
            }
        }

        // Initialised after the slots are laid out, using the same business object.
        cardArrangeCtrl.InitCtrl(ugcBiz);

        // Subscriptions follow the mode: card replacements only for the active list, and skill
        // replacements only in attack mode. The selection subscription drives the tooltip in both
        // modes.
        if (ugcBiz.GetCurMode() == UGCCardSettingMode.UGCCardSettingDef)
        {
            subscribe.Add(ugcBiz.mDefInUsedCardIds.ObserveReplace().Subscribe(OnUsedDefCardReplace));
            subscribe.Add(ugcBiz.mCurSelectedUGCItem.Subscribe(x => OnCurSelectedUGCItemChange(x)));
        }
        else
        {
            subscribe.Add(ugcBiz.mAtkInUsedCardIds.ObserveReplace().Subscribe(OnUsedAtkCardReplace));
            subscribe.Add(ugcBiz.mCurSelectedUGCItem.Subscribe(x => OnCurSelectedUGCItemChange(x)));
            subscribe.Add(ugcBiz.mAtkInUsedSkillIds.ObserveReplace().Subscribe(OnAtkInUsedSkillIdReplace));
        }

        // Both refreshes write the same text, so only the cost of the current mode is shown at
        // open.
        if (ugcBiz.GetCurMode() == UGCCardSettingMode.UGCCardSettingDef)
            RefreshDefCardCost();
        else
            RefreshAtkCardCost();
    }

    /// <summary>
    /// Closes this window first. Outside the main stage it then reopens the editor or opponent view
    /// that matches the mode. If the defence form has pending changes it saves them to the server,
    /// and on completion notifies listeners of the card change only when still in the main stage in
    /// defence mode.
    /// </summary>
    private void BtnReturn_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("UGCCardSettingWin", true);

        // In the main stage, no follow-up window is opened.
        if (StageMgr.Instance.Stage is MainStage)
        {
            // nothing to do
        }
        else if (ugcBiz.GetCurMode() == UGCCardSettingMode.UGCCardSettingDef)
            Singleton<UIWindowController>.Instance.OpenWindow("UGCPlayerEditWin", ugcBiz);
        else
            Singleton<UIWindowController>.Instance.OpenWindow("UGCViewOpponentWin", ugcBiz);
        if (ugcBiz.IsDefFormDirty())
            ugcBiz.SaveDefenderFormToServer(() =>
                {
                    if (StageMgr.Instance.Stage is MainStage &&
                        ugcBiz.GetCurMode() == UGCCardSettingMode.UGCCardSettingDef)
                        MsgSender.SendMsg(SendType.UGCCardDataChanged);
                });
    }

    /// <summary>
    /// Handles one replaced entry in the attack card list. Index / 4 gives the row: 0 is
    /// headquarters (list entry 1), 1 is barracks01 (entry 2), 2 is barracks02 (entry 0). For
    /// example, index 5 goes to barracks01's second card.
    /// </summary>
    private void OnUsedAtkCardReplace(CollectionReplaceEvent<int> val)
    {
        BoUGCItem boItem = ugcBiz.GetBoUGCItem();
        CardListPanel cardPanel = null;
        int _index = val.Index / 4;
        switch (_index)
        {
            // x1x
            case 0:
                cardPanel = cardListPanelList[1];
                break;
            // x2x
            case 1:
                cardPanel = cardListPanelList[2];
                break;
            // x0x
            case 2:
                cardPanel = cardListPanelList[0];
                break;
        }
        // The replace effect plays only when a real card lands; clearing a slot redraws it
        // silently.
        if (val.NewValue > 0)
        {
            cardPanel.InitCardInfo(val.NewValue, val.Index, UGCItemCtrlState.DragTarget, ugcBiz, boItem, true);
        }
        else
        {
            cardPanel.InitCardInfo(val.NewValue, val.Index, UGCItemCtrlState.DragTarget, ugcBiz, boItem, false);
        }
        // The cost label is recomputed after every change so it tracks the list total.
        RefreshAtkCardCost();
    }

    /// <summary>
    /// Same slot mapping and redraw as the attack handler, applied to the defence list and the
    /// defence cost total.
    /// </summary>
    private void OnUsedDefCardReplace(CollectionReplaceEvent<int> val)
    {
        BoUGCItem boItem = ugcBiz.GetBoUGCItem();
        CardListPanel cardPanel = null;
        int _index = val.Index / 4;
        switch (_index)
        {
            // x1x
            case 0:
                cardPanel = cardListPanelList[1];
                break;
            // x2x
            case 1:
                cardPanel = cardListPanelList[2];
                break;
            // x0x
            case 2:
                cardPanel = cardListPanelList[0];
                break;
        }
        if (val.NewValue > 0)
        {
            cardPanel.InitCardInfo(val.NewValue, val.Index, UGCItemCtrlState.DragTarget, ugcBiz, boItem, true);
        }
        else
        {
            cardPanel.InitCardInfo(val.NewValue, val.Index, UGCItemCtrlState.DragTarget, ugcBiz, boItem, false);
        }
        RefreshDefCardCost();
    }

    /// <summary>
    /// val.Index is used directly as the skill slot, so it must be 0 or 1. The slot is always
    /// switched to content and plays the effect, whatever the new id.
    /// </summary>
    private void OnAtkInUsedSkillIdReplace(CollectionReplaceEvent<int> val)
    {
        BoUGCItem boItem = ugcBiz.GetBoUGCItem();
        globalSkillInfoPanelSet[val.Index].SwitchState(true);
        globalSkillInfoPanelSet[val.Index].RefreshContent(UGCItemCtrlState.DragTarget, val.NewValue, ugcBiz, boItem);
        globalSkillInfoPanelSet[val.Index].PlayEffectReplaceEffect(winInfo.windowType);
    }

    /// <summary>
    /// A null selection hides the tooltip; any other item shows it and rebuilds it for that item.
    /// </summary>
    private void OnCurSelectedUGCItemChange(UGCItem item)
    {
        if (null == item)
        {
            tooltipCtrl.gameObject.SetActive(false);
        }
        else
        {
            tooltipCtrl.gameObject.SetActive(true);
            tooltipCtrl.InitCtrl(item);
        }
    }

    /// <summary>
    /// Called after close so the next open starts from empty slot visuals before AddSubscribe
    /// refills them.
    /// </summary>
    private void ClearList()
    {
        for (int i = 0; i < cardListPanelList.Count; ++i)
        {
            cardListPanelList[i].Dispose();
        }
        for (int i = 0; i < globalSkillInfoPanelSet.Length; ++i)
        {
            globalSkillInfoPanelSet[i].SwitchState(false);
        }
    }

    /// <summary>
    /// Shows the defence card total against the limit, for example a total of 35 and a limit of 60
    /// builds the text from 35, "/" and 60.
    /// </summary>
    private void RefreshDefCardCost()
    {
        int cardCost = 0;
        int costLimit = 0;
        cardCost = ugcBiz.GetDefCardTotalCost();
        var mainCityData = PersistentMgr.Instance.GetInterface<IMainCityData>();
        int floatIslandLevel = mainCityData.GetBuildingData(BuildingType.FloatIsland).Level.Value;
        // The limit is the first entry of the cost-limit data for the current floating island
        // level.
        costLimit = RefFloatIslandRank.GetRefData(floatIslandLevel).cardCostLimit[0];
        txtCardCost.text = StringUtil.StringBuild(cardCost, "/", costLimit);
    }

    /// <summary>
    /// Same as RefreshDefCardCost, but with the attack card total.
    /// </summary>
    private void RefreshAtkCardCost()
    {
        int cardCost = 0;
        int costLimit = 0;
        cardCost = ugcBiz.GetAtkCardTotalCost();
        var mainCityData = PersistentMgr.Instance.GetInterface<IMainCityData>();
        int floatIslandLevel = mainCityData.GetBuildingData(BuildingType.FloatIsland).Level.Value;
        costLimit = RefFloatIslandRank.GetRefData(floatIslandLevel).cardCostLimit[0];
        txtCardCost.text = StringUtil.StringBuild(cardCost, "/", costLimit);
    }

    /// <summary>
    /// Rotates every row one step: position 1 hops to 3, 2 slides to 1, and 3 slides into the front
    /// position 2. Each case sets the new index at once, and the switch reads each row's index only
    /// once, so no row is moved twice in one call.
    /// </summary>
    private void OnRollUp()
    {
        CardListPanel cardPanel = null;
        for (int i = 0; i < cardListPanelList.Count; ++i)
        {
            cardPanel = cardListPanelList[i];
            switch (cardPanel.index)
            {
                // 1 → 3
                case 1:
                    // Start and end scale and alpha are equal here, so only the position changes
                    // and the jump factor gives the hop. SetSiblingIndex(0) then keeps the row
                    // behind the others.
                    cardPanel.FadeTo(containerPosition01, containerPosition03, 0.7f, 0.7f, 0.4f, 0.4f, true);
                    cardPanel.index = 3;
                    cardPanel.SetCardsCtrlState(UGCItemCtrlState.View);
                    cardPanel.SetSiblingIndex(0);
                    break;
                // 2 → 1
                case 2:
                    cardPanel.FadeTo(containerPosition02, containerPosition01, 1f, 0.7f, 1f, 0.4f, false);
                    cardPanel.index = 1;
                    cardPanel.SetCardsCtrlState(UGCItemCtrlState.View);
                    break;
                // 3 → 2
                case 3:
                    // The row arriving at position 2 grows to full size and opacity, becomes the
                    // drag target and sets the title to its area.
                    cardPanel.FadeTo(containerPosition03, containerPosition02, 0.7f, 1f, 0.4f, 1f, false);
                    cardPanel.index = 2;
                    cardPanel.SetCardsCtrlState(UGCItemCtrlState.DragTarget);
                    switch (cardPanel.areaType)
                    {
                        case CardListPanel.AreaType.Headquarters:
                            txtAreaType.text = GameMessage.GetLang("SetHQ");
                            break;
                        case CardListPanel.AreaType.Barracks01:
                            txtAreaType.text = GameMessage.GetLang("SetCampA");
                            break;
                        case CardListPanel.AreaType.Barracks02:
                            txtAreaType.text = GameMessage.GetLang("SetCampB");
                            break;
                    }

                    break;
            }
        }
        // Called once after all three rows have been retargeted.
        rollProcessor.SetUnInteractable(AlphaAlternate);
    }

    /// <summary>
    /// Reverse rotation: 1 slides to the front position 2, 2 slides to 3, and 3 hops back to 1. The
    /// front row again gets drag targeting and the area title.
    /// </summary>
    private void OnRollDown()
    {
        CardListPanel cardPanel = null;
        for (int i = 0; i < cardListPanelList.Count; ++i)
        {
            cardPanel = cardListPanelList[i];
            switch (cardPanel.index)
            {
                // 1 → 2
                case 1:
                    cardPanel.FadeTo(containerPosition01, containerPosition02, 0.7f, 1f, 0.4f, 1f, false);
                    cardPanel.index = 2;
                    cardPanel.SetCardsCtrlState(UGCItemCtrlState.DragTarget);
                    switch (cardPanel.areaType)
                    {
                        case CardListPanel.AreaType.Headquarters:
                            txtAreaType.text = GameMessage.GetLang("SetHQ");
                            break;
                        case CardListPanel.AreaType.Barracks01:
                            txtAreaType.text = GameMessage.GetLang("SetCampA");
                            break;
                        case CardListPanel.AreaType.Barracks02:
                            txtAreaType.text = GameMessage.GetLang("SetCampB");
                            break;
                    }
                    break;
                // 2 → 3
                case 2:
                    cardPanel.FadeTo(containerPosition02, containerPosition03, 1f, 0.7f, 1f, 0.4f, false);
                    cardPanel.index = 3;
                    cardPanel.SetCardsCtrlState(UGCItemCtrlState.View);
                    break;
                // 3 → 1
                case 3:
                    // Like the up-roll hop from 1 to 3, this row crosses the others, so it is sent
                    // to the back of the draw order.
                    cardPanel.FadeTo(containerPosition03, containerPosition01, 0.7f, 0.7f, 0.4f, 0.4f, true);
                    cardPanel.index = 1;
                    cardPanel.SetCardsCtrlState(UGCItemCtrlState.View);
                    cardPanel.SetSiblingIndex(0);
                    break;
            }
        }
        rollProcessor.SetUnInteractable(AlphaAlternate);
    }

    /// <summary>
    /// Ticks every row's fade each frame; without it, FadeTo would set targets but no row would
    /// ever move.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        for (int i = 0; i < cardListPanelList.Count; ++i)
        {
            cardListPanelList[i].UpdateCallBack();
        }
    }
}
