/*
 * Handles one monster card or global skill card in the battle preparation list. Init binds the
 * card to an id, a type and the shared preparation biz, draws its art and subscribes to the biz
 * events that report which card or skill is the chosen alternative. Clicking toggles this card as
 * that alternative, which raises it and shows its info button. Any other card becoming selected
 * makes this one drop back. Pressing and then sliding upward out of the card spawns a draggable
 * copy that the slot containers react to when it is released. LateUpdate eases the card toward its
 * target position every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UGCEditCard : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerExitHandler
{
    #region Member

    /// <summary>
    /// How far, in anchored-position units, the card rises above its resting place when selected.
    /// </summary>
    [SerializeField]
    private float m_PopupHeight = 0f;                           // 弹出高度
    private RectTransform m_RectTransform = null;               // RectTransform
    private CanvasScaler m_CanvasScaler = null;                 // CanvasScaler
    private GameObject goCard = null;                           // Go_Card
    private GameObject goInfoButton = null;                     // Go_Info
    private GameObject goCost = null;                           // Go_CostBase

    private Image imgCard = null;                               // Img_Icon
    private Image imgFrame = null;                              // Img_CardFrame
    private Text txtLevel = null;                               // Txt_Level
    private Text txtCost = null;                                // Txt_RoundNum
    private Button btnInfo = null;                              // Btn_Info

    /// <summary>
    /// Resting anchored position, captured once in Awake; Popup and Retraction both measure from
    /// it.
    /// </summary>
    private Vector2 originalPosition;                           // 原始位置
    private Vector2 targetPosition;                             // 目标位置

    private Vector2 dragStartPosition;                          // 触碰截屏坐标 Down
    private Vector2 dragEndPosition;                            // 触碰截屏坐标 Up

    /// <summary>
    /// True only between a left press on this card and the next exit or click, so an exit that
    /// follows a press elsewhere is ignored.
    /// </summary>
    private bool hasDown = false;                               // 是否从当前卡面开始触发

    private UGCBattlePrepareBiz biz = null;
    private BoUGCItem itemBiz = null;
    #endregion


    #region Property

    public RectTransform rectTransform
    {
        // The rect transform is looked up on first use and cached.
        get { return m_RectTransform ?? (m_RectTransform = transform as RectTransform); }
    }

    public CanvasScaler canvasScaler
    {
        // The nearest CanvasScaler in the parents is cached on first use; its transform becomes
        // the parent of dragged copies.
        get { return m_CanvasScaler ?? (m_CanvasScaler = GetComponentInParent<CanvasScaler>()); }
    }

    public UGCCardInfoBiz.UGCCardType candidateType { get; private set; }

    public int id { get; private set; }

    #endregion


    #region Public Method

    public void Init(int _id, UGCCardInfoBiz.UGCCardType _type, UGCBattlePrepareBiz _biz)
    {
        id = _id;
        candidateType = _type;
        biz = _biz;
        itemBiz = biz.itemBiz;

        // Drawing happens before the events are subscribed, and uses itemBiz, so biz must be
        // assigned first.
        DrawCardInfo(candidateType, id);

        // Snapping to the resting position stops a re-initialised card from easing in from
        // wherever it last was.
        rectTransform.anchoredPosition = originalPosition;
        Retraction();

        // Removing each handler before adding it keeps a single subscription when Init is called
        // again on the same card, since removing a handler that was never added does nothing.
        biz.UpdateAlternativeCardEvent -= OnAlternativeCardUpdate;
        biz.UpdateAlternativeCardEvent += OnAlternativeCardUpdate;

        biz.UpdateAlternativeSkillEvent -= OnAlternativeSkillUpdate;
        biz.UpdateAlternativeSkillEvent += OnAlternativeSkillUpdate;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        hasDown = true;

        //拖拽起始点
        dragStartPosition = Vector2.zero;
        // The press point is converted into this card's local rectangle space, so the later slide
        // test compares both ends in the same units.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out dragStartPosition);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        if (!hasDown)
            return;

        dragEndPosition = Vector2.zero;
        // The end point is taken when the pointer leaves the card, not when it is released, so the
        // copy appears as soon as the finger exits upward.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out dragEndPosition);

        //检查是否向上滑动
        if (CheckUpSlide(dragStartPosition, dragEndPosition))
        {
            CopyCard(id, candidateType);
        }

        hasDown = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicking the card that is already the alternative clears the choice by appointing 0;
        // clicking any other card raises it and appoints its id. Other cards drop back through
        // their own event handlers.
        switch (candidateType)
        {
            case UGCCardInfoBiz.UGCCardType.MonsterCard:
                if (biz.AlterNativeCardId == id)
                {
                    // 回收按钮
                    Retraction();
                    biz.AppointAlternativeCard(0);
                }
                else
                {
                    // 弹出按钮
                    Popup();
                    biz.AppointAlternativeCard(id);
                }
                break;
            case UGCCardInfoBiz.UGCCardType.GlobalSkill:
                if (biz.AlterNativeSkillId == id)
                {
                    // 回收按钮
                    Retraction();
                    biz.AppointAlternativeSkill(0);
                }
                else
                {
                    // 弹出按钮
                    Popup();
                    biz.AppointAlternativeSkill(id);
                }
                break;
            default:
                break;
        }

        // A completed click ends the press, so a later exit cannot also spawn a copy.
        hasDown = false;
    }

    #endregion


    #region Private Method

    private void Awake()
    {
        // The anchored position at Awake becomes both the resting and the initial target position,
        // so LateUpdate does nothing until Popup changes the target.
        targetPosition = originalPosition = rectTransform.anchoredPosition;

        goCard = transform.Find("Go_Card").gameObject;
        goInfoButton = transform.Find("Go_Info").gameObject;
        goCost = transform.Find("Go_Card/Img_RoundNumbase").gameObject;

        imgCard = UGUITool.GetChildControl<Image>(goCard, "Img_Icon");
        imgFrame = UGUITool.GetChildControl<Image>(goCard, "Img_CardFrame");
        txtLevel = UGUITool.GetChildControl<Text>(goCard, "Img_Levelbase/Txt_Level");
        txtCost = UGUITool.GetChildControl<Text>(goCard, "Img_RoundNumbase/Txt_RoundNum");

        btnInfo = UGUITool.GetChildControl<Button>(gameObject, "Go_Info/Btn_Info");
        // The info button opens the detail window for whatever id and type the card holds when it
        // is clicked.
        btnInfo.onClick.AddListener(BtnInfo_OnClick);
    }

    private void LateUpdate()
    {
        // Unity's Vector2 inequality allows a tiny tolerance, so the easing stops once the card is
        // close enough to the target.
        if (targetPosition != rectTransform.anchoredPosition)
        {
            Vector2 velocity = Vector2.zero;
            // Velocity restarts at zero every frame with a 0.05 second smoothing time, so each
            // frame covers a fraction of the remaining gap and the motion slows as the card
            // approaches.
            Vector2 smoothResult = Vector2.SmoothDamp(rectTransform.anchoredPosition, targetPosition, ref velocity, 0.05f);
            rectTransform.anchoredPosition = smoothResult;
        }
    }

    /// <summary>
    /// 点击i按钮回调
    /// </summary>
    private void BtnInfo_OnClick()
    {
        UGCCardInfoBiz cardInfoBiz = new UGCCardInfoBiz(candidateType, id);
        Singleton<UIWindowController>.Instance.OpenWindow("UGCCardInfoWin", cardInfoBiz);
    }

    /// <summary>
    /// 绘制怪物卡/遗物卡UI
    /// </summary>
    private void DrawCardInfo(UGCCardInfoBiz.UGCCardType _type, int _id)
    {
        // Only monster cards show the round cost badge; global skills have no cost field.
        goCost.SetActive(_type == UGCCardInfoBiz.UGCCardType.MonsterCard);

        switch (_type)
        {
            case UGCCardInfoBiz.UGCCardType.MonsterCard:
                {
                    UGCItemCard cardInfo = itemBiz.GetCardById(_id);
                    RefMosterCard cardRef = cardInfo.GetRefData();
                    txtLevel.text = StringUtil.StringBuild("Lv.", cardRef.cardLv);
                    txtCost.text = cardRef.cardRound.ToString();
                    RefIcon.SetSprite(imgCard, cardRef.cardIcon);
                    // The frame sprite name is the shared prefix with the rarity value appended,
                    // so each rarity level picks its own frame.
                    RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", cardRef.cardRare));
                }
                break;
            case UGCCardInfoBiz.UGCCardType.GlobalSkill:
                {
                    UGCItemGlobalSkill cardInfo = itemBiz.GetGlobalSkillById(_id);
                    RefUGCGlobalSkill cardRef = cardInfo.GetRefData();
                    txtLevel.text = StringUtil.StringBuild("Lv.", cardRef.skillLv);
                    RefIcon.SetSprite(imgCard, cardRef.Icon);
                    RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", cardRef.skillRare));
                }
                break;
            default:
                break;
        }
    }

    private void CopyCard(int _id, UGCCardInfoBiz.UGCCardType _type)
    {
        GameObject go = null;
        switch (_type)
        {
            case UGCCardInfoBiz.UGCCardType.MonsterCard:
                {
                    // The drag copy is parented to the canvas scaler's transform at this card's
                    // world position, so it starts exactly over the card and can move anywhere on
                    // that canvas.
                    go = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCCardPattern", false, true));
                    UGCEditCardMove cardItem = go.GetComponent<UGCEditCardMove>();
                    cardItem.Init(_id, canvasScaler.transform, rectTransform.position, biz);
                    //设置编辑区下标到0 否则换位置和即将替换的卡互换会依次将其他内存中的卡槽置空
                    biz.SlideEnterCardSlotIndex = 0;
                    // Appointing the dragged id makes the slot containers see it as the
                    // alternative when the copy is released over one of them.
                    biz.AppointAlternativeCard(_id);
                }
                break;
            case UGCCardInfoBiz.UGCCardType.GlobalSkill:
                {
                    go = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCSkillPattern", false, true));
                    UGCEditSkillMove cardItem = go.GetComponent<UGCEditSkillMove>();
                    cardItem.Init(_id, canvasScaler.transform, rectTransform.position, biz);
                    // The skill path resets its slot index for the same reason as the card path
                    // above.
                    biz.SlideEnterSkillSlotIndex = 0;
                    biz.AppointAlternativeSkill(_id);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 弹出按钮
    /// </summary>
    private void Popup()
    {
        // Popup and Retraction only move the target; LateUpdate performs the actual movement.
        targetPosition = originalPosition + new Vector2(0, m_PopupHeight);
        goInfoButton.SetActive(true);
    }

    /// <summary>
    /// 回收按钮
    /// </summary>
    private void Retraction()
    {
        targetPosition = originalPosition;
        goInfoButton.SetActive(false);
    }

    /// <summary>
    /// 检查向上滑动
    /// </summary>
    private bool CheckUpSlide(Vector2 _startPosition, Vector2 _endPosition)
    {
        bool result = false;
        Vector2 direct = _endPosition - _startPosition;
        // Vector2.Angle is unsigned, in the range 0 to 180. Example: start (0,0) and end (10,40)
        // gives a rise of 40, more than 30, and an angle of about 14 degrees, so it counts; end
        // (50,20) gives a rise of only 20, so it does not.
        float angle = Vector2.Angle(direct, Vector2.up);
        //滑动距离大于30个单位 并且两点向量的锐角小于90°
        result = _endPosition.y - _startPosition.y > 30f && Mathf.Abs(angle) < 90f;
        return result;
    }

    private void OnAlternativeSkillUpdate()
    {
        // Only non-selected cards drop back; the selected card keeps its raised position.
        if (biz.AlterNativeSkillId != id)
        {
            Retraction();
        }
    }

    private void OnAlternativeCardUpdate()
    {
        if (biz.AlterNativeCardId != id)
        {
            Retraction();
        }
    }

    #endregion
}
