using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// UGC - 通用卡牌升级列表控制.
/// </summary>
public class UGCCardUpgradeScrollRect : InfiniteScrollRect
{
    /// <summary>
    /// 卡牌总听信组 - 这个列表包含了前X - 后X的信息
    /// X是ScrollView能一次展示的信息<br/>
    /// !!总数!!
    /// </summary>
    private List<CardInfoGroup> totalSet;
    /// <summary>
    /// The three lists below always partition totalSet in order: preSet, then currentSet, then
    /// rearSet.
    /// </summary>
    private UGCCardListBiz biz;
    
    /// <summary>
    /// 卡牌听信组 - X之前的信息 <br/>
    /// !!前面部分的显示信息!!
    /// </summary>
    private List<CardInfoGroup> preSet = new List<CardInfoGroup>();
    
    /// <summary>
    /// 卡牌听信组 - X之间的信息 <br/>
    /// !!当前view显示的信息!!
    /// </summary>
    private List<CardInfoGroup> currentSet = new List<CardInfoGroup>();
    
    /// <summary>
    /// 卡牌听信组 - X之后的信息 <br/>
    /// !!后面(尚未显示)!!
    /// </summary>
    private List<CardInfoGroup> rearSet = new List<CardInfoGroup>();
    
    /// <summary>
    /// Refreshs the content.
    /// </summary>
    /// <param name="_biz">Biz.</param>
    /// <param name="_cardInfoSet">Card info set.</param>
    public void RefreshContent ( UGCCardListBiz _biz, List<UGCCardListBiz.CardInfo> _cardInfoSet )
    {
        biz = _biz;
        // A null or empty list stops a previous fill still running, hides the content and returns.
        if ( null == _cardInfoSet || 0 == _cardInfoSet.Count )
        {
            StopCoroutine ( "Co_InitInfo" );
            content.gameObject.SetActive ( false );
            return;
        }
            
        // Stopping first keeps two fills from interleaving writes into the same three lists when
        // the content is refreshed again.
        StopCoroutine ( "Co_InitInfo" );
        StartCoroutine ( "Co_InitInfo", _cardInfoSet );
    }
    
    /// <summary>
    /// 下一页的情报資訊
    /// </summary>
    /// <returns>The next.</returns>
    public CardInfoGroup GetNext ()
    {
        // When rearSet is empty this empty group is returned with a null cardInfoList, and the
        // three lists are left unchanged.
        CardInfoGroup nextGroup = new CardInfoGroup ();
        if ( rearSet.Count > 0 )
        {
            nextGroup = rearSet[0];
            rearSet.RemoveAt ( 0 );
            
            // Shifting one group from rear to current and then one from current to pre keeps
            // currentSet the same size as the visible window.
            currentSet.Add ( nextGroup );
            preSet.Add ( currentSet[0] );
            currentSet.RemoveAt ( 0 );
        }
        
        // upable means more groups lie after the window and downable means groups lie before it.
        upable   = rearSet.Count > 0;
        downable = preSet.Count > 0;
        
        return nextGroup;
    }
    
    /// <summary>
    /// 前一页的情报資訊
    /// ※ Notice
    /// 如果當前首項為1時 返回0資料
    /// </summary>
    /// <returns>The last.</returns>
    public CardInfoGroup GetLast ()
    {
        // When preSet is empty this empty group is returned with a null cardInfoList.
        CardInfoGroup nextGroup = new CardInfoGroup ();
        if ( preSet.Count > 0 )
        {
            nextGroup = preSet[preSet.Count - 1];
            preSet.RemoveAt ( preSet.Count - 1 );
            
            // Mirror of GetNext: the group from preSet goes in at the front and the last visible
            // group moves to the front of rearSet.
            currentSet.Insert( 0, nextGroup );
            rearSet.Insert ( 0, currentSet[currentSet.Count - 1] );
            currentSet.RemoveAt ( currentSet.Count - 1 );
        }

        upable   = rearSet.Count > 0;
        downable = preSet.Count > 0;
        
        return nextGroup;
    }
    
    /// <summary>
    /// Hides the content.
    /// </summary>
    public void HideContent ()
    {
        StopCoroutine ( "Co_InitInfo" );
        content.gameObject.SetActive ( false );
        // Every item is switched off so that none still shows stale cards when the content is
        // shown again.
        for ( int i = 0; i < content.childCount; ++i )
            content.GetChild ( i ).gameObject.SetActive ( false );
    }
    
    /// <summary>
    /// Inits the info.
    /// </summary>
    /// <returns>The info.</returns>
    /// <param name="_cardInfoSet">Card info set.</param>
    private IEnumerator Co_InitInfo ( List<UGCCardListBiz.CardInfo> _cardInfoSet )
    {
        /// 清除原本的情報資訊
        preSet.Clear ();
        currentSet.Clear ();
        rearSet.Clear ();
        
        /// 將整個切割成每頁5個的Group情報结构
        totalSet = AllocCardInfo ( _cardInfoSet, 5 );
        content.gameObject.SetActive ( true );
        
        // Waits one frame after activation before arranging positions.
        yield return null;
        
        ArrangePositionFromTop ();
        
        // The window holds at most one group per pooled item; with 12 cards there are 3 groups,
        // and with 5 items all 3 are shown.
        int t_count = Mathf.Min ( infiniteItemList.Count, totalSet.Count );
        currentSet.AddRange ( totalSet.GetRange ( 0, t_count ) );
        
        /// 剩余的 Group 放入后段
        if ( totalSet.Count > infiniteItemList.Count )
            rearSet.AddRange ( totalSet.GetRange ( infiniteItemList.Count, totalSet.Count - infiniteItemList.Count ) );
        
        upable   = rearSet.Count > 0;
        downable = preSet.Count > 0;
        
        for ( int i = 0; i < infiniteItemList.Count; ++i )
        {
            UGCCardUpgradeInfiniteItem t_iItem = infiniteItemList[ i ] as UGCCardUpgradeInfiniteItem;
            if ( i < currentSet.Count )
            {
                t_iItem.gameObject.SetActive ( true );
                t_iItem.Init ( biz );
                t_iItem.SetContent ( currentSet[i].cardInfoList );
                // One item is filled per frame, which spreads the setup cost across frames.
                yield return null;
            }
            else
                t_iItem.gameObject.SetActive ( false );
        }
        
        // The scroll range is one item height per group less the viewport height, clamped at zero;
        // 10 groups of height 100 in a 600 tall view give a range of 400.
        float t_height = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + UnityEngine.Mathf.Clamp ( t_height * totalSet.Count - mRectTransform.rect.height, 0, float.MaxValue );
    }
    
    /// <summary>
    /// 要将所有信息依序分配至每个页面中.
    /// </summary>
    /// <returns>The info set.</returns>
    /// <param name="_cardList">Card list.</param>
    /// <param name="_quota">Quota.</param>
    private List<CardInfoGroup> AllocCardInfo ( List<UGCCardListBiz.CardInfo> _cardList, int _quota )
    {
        List<CardInfoGroup> t_set = new List<CardInfoGroup> ();
        int t_count = _cardList.Count;
        
        for ( int i = 0; i < t_count; ++i )
        {
            // Cards are split in order into groups of _quota; 12 cards with a quota of 5 give
            // groups of 5, 5 and 2. An empty list gives no groups.
            int t_index = i % _quota;
            if ( 0 == t_index )
            {
                CardInfoGroup group = new CardInfoGroup ();
                t_set.Add ( group );
            }
            
            t_set[ t_set.Count - 1 ].Add ( _cardList[i] );
        }
        
        return t_set;
    }
    
    /// <summary>
    /// 怪物卡牌资讯组.
    /// </summary>
    public class CardInfoGroup
    {
        /// <summary>
        /// The card info list.
        /// </summary>
        public List<UGCCardListBiz.CardInfo> cardInfoList;
        
        /// <summary>
        /// Add the specified _cardInfo.
        /// </summary>
        /// <param name="_cardInfo">Card info.</param>
        public void Add ( UGCCardListBiz.CardInfo _cardInfo )
        {
            // The list is created on the first Add, so a group that was never filled keeps a null
            // list.
            cardInfoList = cardInfoList ?? new List<UGCCardListBiz.CardInfo> ();
            cardInfoList.Add ( _cardInfo );
        }
    }
}
