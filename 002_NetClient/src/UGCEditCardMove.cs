/*
 * Drives the card copy that follows the mouse while a monster card is dragged from the list onto a
 * slot. Init parents the copy under the given canvas transform, places it, draws the card art and
 * makes it ignore raycasts. Each LateUpdate moves the copy to the mouse position. When the left
 * button is no longer held, the copy destroys itself, tells the biz the move has ended so the
 * hovered slot can act, and clears the alternative card.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class UGCEditCardMove : MonoBehaviour
{
    #region Memeber
    private RectTransform m_RectTransform = null;      // RectTransform
    private Camera m_Camera = null;

    private GameObject goCard = null;                           // Go_Card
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

    public Camera uiCamera
    {
        // m_Camera is refreshed from the 2D UI root whenever that root is valid; otherwise the
        // last value it held is returned.
        get
        {
            if (SingletonMonoBehaviour<UIRootTwoD>.IsValid())
            {
                m_Camera = SingletonMonoBehaviour<UIRootTwoD>.Instance.mCamera;
            }
            return m_Camera;
        }
    }

    public int CardId { get; private set; }
    #endregion

    #region Public Method
    public void Init(int _cardId, Transform _parent, Vector3 _position, UGCBattlePrepareBiz _biz)
    {
        CardId = _cardId;
        biz = _biz;
        itemBiz = this.biz.itemBiz;

        // The copy is parented to the canvas with a reset local transform before its world
        // position is set, so only the position differs from the parent.
        rectTransform.SetParentEx(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
        rectTransform.position = _position;
        DrawCardInfo(CardId);

        UGUITool.IgnoreRaycast(gameObject);
    }
    #endregion

    #region Private Method
    private void Awake()
    {
        goCard = transform.Find("Go_Card").gameObject;

        imgCard = UGUITool.GetChildControl<Image>(goCard, "Img_Icon");
        imgFrame = UGUITool.GetChildControl<Image>(goCard, "Img_CardFrame");
        txtLevel = UGUITool.GetChildControl<Text>(goCard, "Img_Levelbase/Txt_Level");
        txtCost = UGUITool.GetChildControl<Text>(goCard, "Img_RoundNumbase/Txt_RoundNum");
    }

    private void LateUpdate()
    {
        Vector3 worldPosition = Vector3.zero;
        if (uiCamera != null)
        {
            // The mouse point is projected 100 units in front of the UI camera; with no camera,
            // the copy stays at the world origin.
            worldPosition = uiCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100f));
        }
        rectTransform.position = worldPosition;
        // Zeroing local z keeps the copy on the canvas plane whatever depth the projection gave.
        rectTransform.localPosition = rectTransform.localPosition.SetZ(0f);

        if (!Input.GetMouseButton(0))
        {
            // Destroy takes effect at the end of the frame, so the calls below still run on this
            // instance.
            Destroy(gameObject);
            // The move-end broadcast must come before the alternative is cleared, because the
            // hovered slot reads AlterNativeCardId. Cleared first, a filled slot would recycle its
            // card instead of swapping.
            biz.BroadcastCardMoveEnd();
            biz.AppointAlternativeCard(0);
        }
    }

    /// <summary>
    /// 绘制卡片UI
    /// </summary>
    private void DrawCardInfo(int _cardId)
    {
        UGCItemCard cardInfo = itemBiz.GetCardById(_cardId);
        RefMosterCard cardRef = cardInfo.GetRefData();
        txtLevel.text = StringUtil.StringBuild("Lv.", cardRef.cardLv);
        txtCost.text = cardRef.cardRound.ToString();
        RefIcon.SetSprite(imgCard, cardRef.cardIcon);
        RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", cardRef.cardRare));
    }
    #endregion
}
