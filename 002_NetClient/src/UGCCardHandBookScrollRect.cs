/*
 * Shows card groups in a recycling scroll list, one group per row item, using a sliding window
 * over the full group list. RefreshContent stores the biz and hands the card list to InitCardInfo.
 * InitCardInfo groups the cards with AllocCardInfo, fills the visible items and sets the content
 * scroll bounds. The group list is kept in three windows: preSet holds groups scrolled off the
 * top, currentSet holds the groups shown by items, and rearSet holds groups still below. GetNext
 * and GetLast move one group across these windows as items recycle, and update the upable and
 * downable flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class UGCCardHandBookScrollRect : InfiniteScrollRect
{
    /// <summary>
    /// Row height for a group of at most five cards; groups with more cards use m_TwoRowHeight
    /// instead.
    /// </summary>
    [SerializeField]
    private float m_SingleRowHeight;
    [SerializeField]
    private float m_TwoRowHeight; 

    public float singleRowHeight
    {
        get { return m_SingleRowHeight; }
    }
    public float twoRowHeight
    {
        get { return m_TwoRowHeight; }
    }

    /// <summary>
    /// Every group built from the last refreshed card list; it is the source that the three windows
    /// are sliced from.
    /// </summary>
    private List<CardInfoGroup> totalSet;
    private UGCCardListBiz biz;

    /// <summary>
    /// Groups scrolled past above the visible items, oldest first; GetLast takes from its end.
    /// </summary>
    private List<CardInfoGroup> preSet = new List<CardInfoGroup>();
    private List<CardInfoGroup> currentSet = new List<CardInfoGroup>();
    private List<CardInfoGroup> rearSet = new List<CardInfoGroup>();

    /// <summary>
    /// The biz is stored before anything else because AllocCardInfo asks it for each group's
    /// collect condition.
    /// </summary>
    public void RefreshContent(UGCCardListBiz _biz, List<UGCCardListBiz.CardInfo> _cardInfoSet)
    {
        this.biz = _biz;

        // A null or empty list hides the content and returns before any grouping or window reset.
        if (_cardInfoSet == null || _cardInfoSet.Count == 0)
        {
            content.gameObject.SetActive(false);
            return;
        }

        InitCardInfo(_cardInfoSet);
    }

    /// <summary>
    /// Slides the window one group down and returns the group that entered at the bottom. The front
    /// group of currentSet moves to the end of preSet, so currentSet keeps its size. With no groups
    /// left below it returns null and moves nothing.
    /// </summary>
    public CardInfoGroup GetNext()
    {
        CardInfoGroup dataObj = null;

        if ( rearSet.Count > 0 )
        {
            dataObj = rearSet[0];

            rearSet.RemoveAt(0);
            currentSet.Add( dataObj );

            preSet.Add( currentSet[0] );
            currentSet.RemoveAt(0);
        }

        // Afterwards upable is true only while groups remain below, and downable only while groups
        // lie above.
        upable = rearSet.Count > 0;
        downable = preSet.Count > 0; 

        return dataObj;
    }

    /// <summary>
    /// Mirror of GetNext: the newest group in preSet moves to the front of currentSet, and the last
    /// group of currentSet moves to the front of rearSet. With preSet empty it returns null and
    /// changes nothing.
    /// </summary>
    public CardInfoGroup GetLast()
    {
        CardInfoGroup dataObj = null;

        if ( preSet.Count > 0 )
        {
            dataObj = preSet[preSet.Count-1];

            preSet.RemoveAt(preSet.Count-1);
            currentSet.Insert(0, dataObj);

            rearSet.Insert(0, currentSet[currentSet.Count-1]);
            currentSet.RemoveAt(currentSet.Count-1);
        }

        upable = rearSet.Count > 0;
        downable = preSet.Count > 0; 

        return dataObj;
    }

    /// <summary>
    /// StopCoroutine with a string stops coroutines on this component that were started under that
    /// name.
    /// </summary>
    public void HideContent()
    {
        StopCoroutine("Co_InitInfo");

        content.gameObject.SetActive(false);

        for (int i = 0; i < content.childCount; ++i)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The windows are cleared first, so each refresh starts again from the top of the list.
    /// </summary>
    void InitCardInfo(List<UGCCardListBiz.CardInfo> _cardInfoSet)
    {
        preSet.Clear();
        currentSet.Clear();
        rearSet.Clear();

        totalSet = AllocCardInfo(_cardInfoSet);

        BindChildren();

        content.gameObject.SetActive(true);

        // Example: with 8 items and 11 groups, currentSet gets groups 0–7 and rearSet gets groups
        // 8–10. With 5 groups, currentSet gets all 5, rearSet stays empty and items 5–7 are
        // hidden.
        int minCount = Mathf.Min(infiniteItemList.Count, totalSet.Count);

        currentSet.AddRange(totalSet.GetRange(0, minCount));

        if (totalSet.Count > infiniteItemList.Count)
        {
            rearSet.AddRange(totalSet.GetRange(infiniteItemList.Count, totalSet.Count - infiniteItemList.Count));
        }

        upable = rearSet.Count > 0;
        downable = preSet.Count > 0; 

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            UGCCardHandBookInfiniteItem item = infiniteItemList[i] as UGCCardHandBookInfiniteItem;
            if (i < currentSet.Count)
            {
                item.gameObject.SetActive(true);
                item.Init(currentSet[i]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        // The items must be positioned before contentMinY is read, because that value is taken
        // from the content's resulting position.
        ArrangePositionFromTop(); 

        contentMinY = content.localPosition.y;
        // The scroll range starts at the current position minus the viewport height, and each
        // group's row height is then added.
        contentMaxY = contentMinY - mRectTransform.rect.height;

        for (int i = 0; i < totalSet.Count; ++i)
        {
            // Example: for groups of 3, 7 and 4 cards with heights 200 and 380, a viewport of 600
            // gives contentMaxY = contentMinY - 600 + 200 + 380 + 200 = contentMinY + 180. Every
            // group has had Add called at least once, so cardInfoList is not null here.
            contentMaxY += totalSet[i].cardInfoList.Count <= 5 ? singleRowHeight : twoRowHeight;
        }
    }

    /// <summary>
    /// Buckets cards by the group type taken from their reference data at each card's id and level.
    /// Monsters and tiles can share one group if their group types match. The returned list comes
    /// from the dictionary's values.
    /// </summary>
    List<CardInfoGroup> AllocCardInfo(List<UGCCardListBiz.CardInfo> _cardList)
    {
        Dictionary<UGCCardGroupType, CardInfoGroup> groups = new Dictionary<UGCCardGroupType, CardInfoGroup>();

        for (int i = 0; i < _cardList.Count; i++)
        {
            UGCCardListBiz.CardInfo cardInfo = _cardList[i];
            switch (cardInfo.type)
            {
                case UGCCardListBiz.CardType.Monster:
                    RefMosterCard monsterCard = RefMosterCard.GetRefData(cardInfo.id, cardInfo.level);
                    CardInfoGroup monsterCardGroup;
                    if (!groups.TryGetValue(monsterCard.CardType, out monsterCardGroup))
                    {
                        // A group's collect condition is fetched from the biz once, when the first
                        // card of that type is met.
                        CardInfoGroup newGroup = new CardInfoGroup(monsterCard.CardType, biz.GetCardCollectCondition(monsterCard.CardType));
                        groups[monsterCard.CardType] = newGroup;
                        monsterCardGroup = newGroup;
                    }
                    monsterCardGroup.Add(cardInfo);
                    break;

                case UGCCardListBiz.CardType.Tile:
                    RefUGCTrap trapCard = RefUGCTrap.GetRefData(cardInfo.id, cardInfo.level);
                    CardInfoGroup trapCardGroup;
                    if (!groups.TryGetValue(trapCard.cardType, out trapCardGroup))
                    {
                        CardInfoGroup newGroup = new CardInfoGroup(trapCard.cardType, biz.GetCardCollectCondition(trapCard.cardType));
                        groups[trapCard.cardType] = newGroup;
                        trapCardGroup = newGroup;
                    }
                    trapCardGroup.Add(cardInfo);
                    break;
            }
        }
        return new List<CardInfoGroup>(groups.Values);
    }

    /// <summary>
    /// One row's data: the cards sharing a group type, together with the collect condition looked
    /// up for that type.
    /// </summary>
    public class CardInfoGroup
    {
        /// <summary>
        /// Null until the first Add, and created lazily there.
        /// </summary>
        public List<UGCCardListBiz.CardInfo> cardInfoList;
        public UGCCardGroupType groupType { get; private set; }
        public int condition { get; private set; }

        public CardInfoGroup(UGCCardGroupType _type, int _condition)
        {
            this.groupType = _type;
            this.condition = _condition;
        }

        public void Add( UGCCardListBiz.CardInfo _cardInfo )
        {
            cardInfoList = cardInfoList ?? new List<UGCCardListBiz.CardInfo>();
            cardInfoList.Add(_cardInfo);
        }
    }
}
