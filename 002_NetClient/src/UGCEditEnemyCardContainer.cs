/*
 * Shows one slot of the opponent's card lineup on a battle-prepare screen. Init stores the slot
 * index and card id, then compares the opponent map level from the biz with the unlock level for
 * that index. A locked slot shows only the lock overlay. An unlocked slot shows either the card or
 * the empty view. Awake must run first, because it finds the child objects that Init and
 * DrawCardInfo switch on and off. Clicking a locked slot shows a tip with the level it needs;
 * clicking an unlocked slot does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UGCEditEnemyCardContainer : MonoBehaviour, IPointerClickHandler
{
    RectTransform m_RectTransform;
    public RectTransform rectTransform
    {
        get
        {
            // The cast is cached on first use. If the transform is not a RectTransform, the cast
            // gives null and is tried again on every access.
            return m_RectTransform ?? (m_RectTransform = transform as RectTransform);
        }
    }
    public int CardId { get; private set; }
    public int Index { get; private set; }
    bool isUnLocked;

    GameObject goCard;
    GameObject goNull;
    GameObject goLock;
    Image imgCard;
    Image imgFrame;
    Text txtLevel;
    Text txtCost;
    
    UGCBattlePrepareBiz biz;
    BoUGCItem itemBiz;

    public void Init(int _index, int _cardId, UGCBattlePrepareBiz _biz)
    {
        Index = _index;
        CardId = _cardId;
        biz = _biz;
        itemBiz = _biz.opponentItemBiz;
        int unlocklevel = RefFloatIslandRank.GetCardLocaltionUnLockLevel(Index);

        // The level check is inclusive. With an unlock level of 5, map level 5 unlocks the slot
        // and map level 4 keeps it locked.
        isUnLocked = biz.OpponentMapLevel >= unlocklevel;
        // When the slot is unlocked, both the card and empty views are turned on here;
        // DrawCardInfo then hides whichever one does not apply.
        SwitchUnLockState(isUnLocked);

        if (isUnLocked)
        {
            DrawCardInfo(_cardId);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isUnLocked)
        {

            int unlocklevel = RefFloatIslandRank.GetCardLocaltionUnLockLevel(Index);
            // The localized template is filled with the unlock level as its first format argument.
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("CardLocationTips"), unlocklevel), 200);


            return;

        }
    }

    void Awake()
    {
        goCard = transform.Find("Go_Card").gameObject;
        goNull = transform.Find("Go_Null").gameObject;
        goLock = transform.Find("Go_Lock").gameObject;
        imgCard = UGUITool.GetChildControl<Image>(goCard, "Img_Icon");
        imgFrame = UGUITool.GetChildControl<Image>(goCard, "Img_CardFrame");
        txtLevel = UGUITool.GetChildControl<Text>(goCard, "Img_Levelbase/Txt_Level");
        txtCost = UGUITool.GetChildControl<Text>(goCard, "Img_RoundNumbase/Txt_RoundNum");
    }

    void SwitchUnLockState(bool _unLock)
    {
        goLock.SetActive(!_unLock);
        goCard.SetActive(_unLock);
        goNull.SetActive(_unLock);
    }

    void DrawCardInfo(int _cardId)
    {
        // An id of zero or below means the slot holds no card, so only the empty view is shown.
        if (_cardId <= 0)
        {
            goNull.SetActive(true);
            goCard.SetActive(false);
        }
        else
        {
            goNull.SetActive(false);
            goCard.SetActive(true);
            
            UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            RefMosterCard refData;

            // After the guide is finished, the reference data comes from the opponent item biz's
            // card object; before that, it is read straight from the table by id.
            if (model.IsGuideFinished)
            {
                UGCItemCard itemCard = itemBiz.GetCardById(_cardId);
                refData = itemCard.GetRefData();
            }
            else
            {
                refData = RefMosterCard.GetRefData(_cardId);
            }

            txtLevel.text = StringUtil.StringBuild("Lv.", refData.cardLv);
            txtCost.text = refData.cardRound.ToString();
            RefIcon.SetSprite(imgCard, refData.cardIcon);
            RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", refData.cardRare));
        }
    }
}
