/*
 * Handles one card slot on the layout board. Init reads from the rank table whether the island
 * level unlocks this slot's index, then shows either the lock or the slot's card or empty state. A
 * click on the slot, or the release of a dragged card over it, runs the same decision: set the
 * alternative card into an empty slot, swap it with the slot's card, or recycle the slot's card
 * when no alternative is chosen. Pointer enter and exit record the hovered slot index in the biz
 * for the drag case. While an alternative card exists, every unlocked slot shakes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UGCEditCardContainer : MonoBehaviour, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler
{
    #region Member

    private RectTransform m_RectTransform = null;               // RectTransform
    private PingPongRotation m_PingPongRotation = null;         // PingPongRotation
    private bool isUnLocked = false;                            // 是否是解锁状态
    private GameObject goCard = null;                           // Go_Card
    private GameObject goNull = null;                           // Go_Null    
    private GameObject goLock = null;                           // Go_Lock
    private GameObject goEffectPoint = null;                    // Go_Effect

    private Image imgCard = null;                               // Img_Icon
    private Image imgFrame = null;                              // Img_CardFrame
    private Text txtLevel = null;                               // Txt_Level
    private Text txtCost = null;                                // Txt_RoundNum

    private UGCBattlePrepareBiz biz = null;
    private BoUGCItem itemBiz = null;
    #endregion


    #region Property

    public RectTransform rectTransform
    {
        get { return m_RectTransform ?? (m_RectTransform = transform as RectTransform); }
    }

    public PingPongRotation pingPongRotation
    {
        // The PingPongRotation component drives the shake and is cached on first use.
        get { return m_PingPongRotation ?? (m_PingPongRotation = GetComponent<PingPongRotation>()); }
    }

    public int CardId { get; private set; }

    public int Index { get; private set; }

    #endregion


    #region Public Method

    public void Init(int _index, int _cardId, UGCBattlePrepareBiz _biz)
    {
        Index = _index;
        CardId = _cardId;
        biz = _biz;
        itemBiz = _biz.itemBiz;

        int unlockLevel = RefFloatIslandRank.GetCardLocaltionUnLockLevel(Index);
        // Example: an island level of 2 against a required level of 3 leaves the slot locked. Its
        // card is then never drawn, and clicks only show the unlock tip.
        isUnLocked = biz.FloatIsLandLevel >= unlockLevel;
        SetShake(false);
        SwitchUnLockState(isUnLocked);
        if (isUnLocked)
        {
            DrawCardInfo(_cardId);
        }

        biz.UpdateAlternativeCardEvent -= OnAlternativeCardUpdate;
        biz.UpdateAlternativeCardEvent += OnAlternativeCardUpdate;

        biz.CardMoveEndEvent -= OnCardMoveEnd;
        biz.CardMoveEndEvent += OnCardMoveEnd;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Locked slots refuse every action and name the required island level in a tip; the level
        // is read again from the rank table each time.
        if (!isUnLocked)
        {
            int level = RefFloatIslandRank.GetCardLocaltionUnLockLevel(Index);
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("CardLocationTips"), level), 200f, 1f);
            return;
        }

        //备选为空 点击卡槽上有卡 回收(Idle)
        if (this.CardId <= 0 && biz.AlterNativeCardId > 0)
        {
            DoSetCard(biz.AlterNativeCardId);
        }
        else if (this.CardId > 0 && biz.AlterNativeCardId > 0)
        {
            DoSwitchCard(biz.AlterNativeCardId, this.CardId);
        }
        else if (this.CardId > 0 && biz.AlterNativeCardId <= 0)
        {
            DoReycleCard(this.CardId);
        }
    }

    public void SetShake(bool _shake)
    {
        pingPongRotation.enabled = _shake;
        if (_shake == false)
        {
            // Disabling the rotation component would leave the slot at whatever angle it had
            // reached, so the rotation is reset to upright.
            rectTransform.rotation = Quaternion.identity;
        }
    }

    private void DoSetCard(int _cardId)
    {
        int level = 0;
        // The local id, display and selection change only when the biz accepts the placement.
        if (biz.SetCard(_cardId, Index, out level))
        {
            CardId = _cardId;
            DrawCardInfo(CardId);
            biz.AppointAlternativeCard(0);
            Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectPoint, "E_UGCCardSetting_1", 1f, true, WindowType.Modal, 0);
        }
    }

    private void DoSwitchCard(int _newCardId, int _oldCardId)
    {
        //检查当前卡是否能被替换
        bool replacable = false;
        // The owner side checks replacement against the defence rules, and any other camp against
        // the attack rules; a refused swap only shows the layout limit tip.
        if (biz.CampAttr == UGCCampAttr.owner)
        {
            replacable = biz.ugcBiz.CheckDefCardReplacable(_oldCardId, _newCardId);
        }
        else
        {
            replacable = biz.ugcBiz.CheckAtkCardReplacable(_oldCardId, _newCardId);
        }

        if (replacable)
        {
            int level = 0;
            if (biz.SwitchCard(_newCardId, _oldCardId, Index, out level))
            {
                CardId = _newCardId;
                DrawCardInfo(CardId);
                biz.AppointAlternativeCard(0);
                Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectPoint, "E_UGCCardSetting_1", 1f, true, WindowType.Modal, 0);
            }
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("LayoutLimitTips"), 200f, 1f);
        }
    }

    private void DoReycleCard(int _cardId)
    {
        int level = 0;
        // A successful recycle sets CardId to 0, which makes DrawCardInfo show the empty state.
        if (biz.RecycleCard(_cardId, Index, out level))
        {
            CardId = 0;
            DrawCardInfo(CardId);
            biz.AppointAlternativeCard(0);
        }
    }
    #endregion


    #region Private Method

    private void Awake()
    {
        goCard = transform.Find("Go_Card").gameObject;
        goNull = transform.Find("Go_Null").gameObject;
        goLock = transform.Find("Go_Lock").gameObject;
        goEffectPoint = transform.Find("Go_Effect").gameObject;

        imgCard = UGUITool.GetChildControl<Image>(goCard, "Img_Icon");
        imgFrame = UGUITool.GetChildControl<Image>(goCard, "Img_CardFrame");
        txtLevel = UGUITool.GetChildControl<Text>(goCard, "Img_Levelbase/Txt_Level");
        txtCost = UGUITool.GetChildControl<Text>(goCard, "Img_RoundNumbase/Txt_RoundNum");
    }

    private void OnDisable()
    {
        // The placement effect started on this point is stopped whenever the slot is disabled.
        Singleton<SFXPlay>.Instance.Stop(goEffectPoint);
    }

    private void SwitchUnLockState(bool _unLock)
    {
        goLock.SetActive(!_unLock);
        goCard.SetActive(_unLock);
        // Unlocking turns on both the card and the empty views; DrawCardInfo then keeps only the
        // one that matches CardId.
        goNull.SetActive(_unLock);
    }

    /// <summary>
    /// 绘制卡片UI
    /// </summary>
    private void DrawCardInfo(int _cardId)
    {
        //设置空灵气
        if (_cardId <= 0)
        {
            goNull.SetActive(true);
            goCard.SetActive(false);
            return;
        }

        goNull.SetActive(false);
        goCard.SetActive(true);
        UGCItemCard cardInfo = itemBiz.GetCardById(_cardId);
        RefMosterCard cardRef = cardInfo.GetRefData();
        txtLevel.text = StringUtil.StringBuild("Lv.", cardRef.cardLv);
        txtCost.text = cardRef.cardRound.ToString();
        RefIcon.SetSprite(imgCard, cardRef.cardIcon);
        RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", cardRef.cardRare));
    }

    private void OnAlternativeCardUpdate()
    {
        //当前存在备选卡牌 解锁卡槽震动
        if (isUnLocked)
        {
            // Locked slots never shake, even while an alternative card is chosen.
            SetShake(biz.AlterNativeCardId != 0);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        biz.SlideEnterCardSlotIndex = Index;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving a slot resets the hovered index to 0, so a drag released outside every slot does
        // not match any slot with a non-zero index.
        biz.SlideEnterCardSlotIndex = 0;
    }

    private void OnCardMoveEnd()
    {
        // Every slot receives the move-end event, but only the slot whose Index matches the
        // hovered index acts, using the same decision table as a click.
        if (biz.SlideEnterCardSlotIndex == Index)
        {
            if (!isUnLocked)
                return;

            //备选为空 点击卡槽上有卡 回收(Idle)
            if (this.CardId <= 0 && biz.AlterNativeCardId > 0)
            {
                DoSetCard(biz.AlterNativeCardId);
            }
            else if (this.CardId > 0 && biz.AlterNativeCardId > 0)
            {
                DoSwitchCard(biz.AlterNativeCardId, this.CardId);
            }
            else if (this.CardId > 0 && biz.AlterNativeCardId <= 0)
            {
                DoReycleCard(this.CardId);
            }
        }
    }
    #endregion
}
