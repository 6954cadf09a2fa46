/*
 * A recycled row of card-upgrade controllers. It fills its controllers with one group's cards
 * whenever the scroll rect moves it from one end to the other. Init must supply the biz before
 * SetContent, because each active controller is initialised with it.
 */
using System.Collections.Generic;

public class UGCCardUpgradeInfiniteItem : InfiniteItem
{
    /// <summary>
    /// Found among all descendants, including inactive ones, so hidden controllers can be shown
    /// again later.
    /// </summary>
    UGCCardUpradeController[] cardControllerSet;
    bool isAlreadyBindController = false; 
    UGCCardListBiz biz;

    UGCCardUpgradeScrollRect cardUpgradeScrollRect
    {
        get { return scrollRect as UGCCardUpgradeScrollRect; }
    }

    public void Init( UGCCardListBiz _biz)
    {
        this.biz = _biz;
    }

    public void SetContent(List<UGCCardListBiz.CardInfo> _cardInfoSet)
    {
        if( !isAlreadyBindController )
            BindController();

        // The first N controllers show the N cards, and any extra controllers are hidden; cards
        // beyond the controller count are not shown.
        for (int i = 0; i < cardControllerSet.Length; i++)
        {
            if( i < _cardInfoSet.Count )
            {
                cardControllerSet[i].gameObject.SetActive(true);
                cardControllerSet[i].Init(this.biz, _cardInfoSet[i]);
            }
            else
            {
                cardControllerSet[i].gameObject.SetActive(false);
            }
        }
    }

    void BindController()
    {
        cardControllerSet = GetComponentsInChildren<UGCCardUpradeController>(true);
        isAlreadyBindController = false;
    }

    /// <summary>
    /// The base class moves the item first; the row is then refilled with the group the scroll rect
    /// hands out next.
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        UGCCardUpgradeScrollRect.CardInfoGroup data = cardUpgradeScrollRect.GetNext();
        SetContent(data.cardInfoList);
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        UGCCardUpgradeScrollRect.CardInfoGroup data = cardUpgradeScrollRect.GetLast();
        SetContent(data.cardInfoList);
    }
}
