/*
 * Lays out and pages a recycled list of hero rows, where each row holds up to two hero ids.
 * RefreshContent splits the incoming ids into pairs: heroes that are active or have enough shards
 * come first, the rest after. A coroutine then stacks the row items from the top of the content,
 * fills the visible ones and computes the scroll range. The pairs live in three lists that form a
 * sliding window (preList above, currentList visible, rearList below); GetNextTwoHero and
 * GetLastTwoHero shift one pair across it and refresh upable and downable. arrangeEnd becomes true
 * only when the coroutine finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroListScrollRect : InfiniteScrollRect {
    #region EnumAndStruct

    public enum HeroActivedState
    {
        None,
        Activable,
        Actved,
        Unactiveable
    }

    /// <summary>
    /// Data for one row: two hero ids, where 0 marks an empty slot, and MoreHeroSign, which makes
    /// the row taller and shows the extra marker.
    /// </summary>
    public struct HeroIdSet
    {
        public int HeroId01;
        public int HeroId02;
        public bool MoreHeroSign;

        public HeroIdSet (int _hero01, int _hero02, bool _moreSign)
        {
            this.HeroId01 = _hero01;
            this.HeroId02 = _hero02;
            this.MoreHeroSign = _moreSign;
        }
    }
    #endregion

    #region ExposeField

    /// <summary>
    /// 武将子项最小高度
    /// </summary>
    public float childMinHeight;

    /// <summary>
    /// 武将子项正常高度
    /// </summary>
    public float childPreferHeight;
    #endregion

    #region InnerField

    //前临时列表
    private List<HeroIdSet> preList = new List<HeroIdSet>();

    //当前列表
    private List<HeroIdSet> currentList = new List<HeroIdSet>();

    //后临时列表
    private List<HeroIdSet> rearList = new List<HeroIdSet>();

    /// <summary>
    /// 武将列表
    /// </summary>
    private List<HeroIdSet> heroList;

    /// <summary>
    /// 已进行布局操作
    /// </summary>
    private bool bhu;
    #endregion

    #region ExposeProperty
    /// <summary>
    /// 滚动结束
    /// </summary>
    public bool arrangeEnd { get { return this.bhu; } private set { this.bhu = value; } }
    #endregion

    #region PublicMethod
    /// <summary>
    /// Does nothing for a null or empty list. Otherwise it clears the three window lists before
    /// starting the coroutine, because Co_InitHeroInfo appends to them rather than replacing them.
    /// </summary>
    public void RefreshContent(List<int> _heroList)
    {
        if (_heroList == null || _heroList.Count < 1)
            return;

        arrangeEnd = false;

        if (TryAllocateHeroId(_heroList, out this.heroList))
        {
            this.preList.Clear();
            this.currentList.Clear();
            this.rearList.Clear();
            this.StartCoroutine(Co_InitHeroInfo());
        }
    }

    /// <summary>
    /// 隐藏滚动列表
    /// </summary>
    public void HideContent()
    {
        this.content.gameObject.SetActive(false);
        for (int i = 0, max = this.content.childCount; i < max; i++)
        {
            this.content.GetChild(i).gameObject.SetActive(false);
        }

        arrangeEnd = false;
    }

    /// <summary>
    /// 获取下一两个武将
    /// </summary>
    /// <returns>The next two hero.</returns>
    public HeroIdSet GetNextTwoHero()
    {
        // Moves the first pair of rearList to the end of currentList, and the first pair of
        // currentList to the end of preList. The window slides down one row and currentList keeps
        // its size. With rearList empty nothing moves and the default set (0, 0, false) is
        // returned, which the calling row treats as hide.
        HeroIdSet _set = new HeroIdSet();
        if (this.rearList.Count > 0)
        {
            _set = this.rearList[0];
            this.rearList.RemoveAt(0);
            this.currentList.Add(_set);
            this.preList.Add(this.currentList[0]);
            this.currentList.RemoveAt(0);
        }

        this.upable = this.rearList.Count > 0;
        this.downable = this.preList.Count > 0;
        return _set;
    }

    /// <summary>
    /// 获取上一两个武将
    /// </summary>
    /// <returns>The last two hero.</returns>
    public HeroIdSet GetLastTwoHero()
    {
        // Mirror of GetNextTwoHero: the last pair of preList is inserted at the front of
        // currentList, and currentList's last pair moves to the front of rearList.
        HeroIdSet _set = new HeroIdSet();
        if (this.preList.Count > 0)
        {
            _set = this.preList[this.preList.Count - 1];
            this.preList.RemoveAt(this.preList.Count - 1);
            this.currentList.Insert(0, _set);
            this.rearList.Insert(0, this.currentList[this.currentList.Count - 1]);
            this.currentList.RemoveAt(this.currentList.Count - 1);
        }

        this.upable = this.rearList.Count > 0;
        this.downable = this.preList.Count > 0;
        return _set;
    }
    #endregion

    #region PrivateMethod

    /// <summary>
    /// 分配武将ID组合
    /// </summary>
    /// <param name="_heroList">Hero list.</param>
    /// <param name="_heroSetList">Hero set list.</param>
    private bool TryAllocateHeroId(List<int> _heroList, out List<HeroIdSet> _heroSetList)
    {
        if (_heroList == null || _heroList.Count == 0)
        {
            _heroSetList = null;
            return false;
        }

        // Example: ids 5, 7, 9, where 5 and 7 are active and 9 is not. This gives _idList01 = [5,
        // 7] and _idList02 = [9], padded to [9, 0], and the result is (5, 7, false) then (9, 0,
        // true).
        _heroSetList = new List<HeroIdSet>();
        List<int> _idList01 = new List<int>();
        List<int> _idList02 = new List<int>();

        HeroActivedState _state;
        for (int i = 0; i < _heroList.Count; i++)
        {
            _state = GetHeroActivedState(_heroList[i]);
            // Heroes already active or with enough shards to activate go into the first group;
            // every other id, including 0, goes into the second.
            if (_state == HeroActivedState.Activable || _state == HeroActivedState.Actved)
            {
                _idList01.Add(_heroList[i]);
            }
            else
            {
                _idList02.Add(_heroList[i]);
            }
        }

        #region NeedAdd0
        // Padding each group to an even count with 0 lets the pairing loops read i + 1 without
        // running past the end, and keeps the two groups from sharing a row.
        if (_idList01.Count % 2 == 1)
            _idList01.Add(0);

        if (_idList02.Count % 2 == 1)
            _idList02.Add(0);
        #endregion

        for (int i = 0; i < _idList01.Count; i++)
        {
            if (i % 2 == 0)
            {
                _heroSetList.Add(new HeroIdSet(_idList01[i], _idList01[i + 1], false));
            }
        }

        // Only the first pair of the second group gets MoreHeroSign, so the taller row with the
        // marker sits where the second group begins.
        for (int i = 0; i < _idList02.Count; i++)
        {
            if (i % 2 == 0)
                _heroSetList.Add(new HeroIdSet(_idList02[i], _idList02[i + 1], i == 0));
        }
        return true;
    }

    /// <summary>
    /// 初始化助战卡ID
    /// </summary>
    private IEnumerator Co_InitHeroInfo()
    {
        // Zeroes velocity and waits one frame before touching the layout.
        this.velocity = 0f;

        yield return null;

        // Item components are gathered from the content's children only on the first run; later
        // refreshes reuse the same list.
        if (this.infiniteItemList == null)
        {
            this.infiniteItemList = new List<InfiniteItem>();
            InfiniteItem _infiniteItem = null;
            for (int i = 0, max = content.childCount; i < max; i++)
            {
                _infiniteItem = this.content.GetChild(i).GetComponent<InfiniteItem>();
                if (_infiniteItem != null)
                    this.infiniteItemList.Add(_infiniteItem);
            }
        }

        for (int i = 0, count = this.infiniteItemList.Count; i < count; i++)
        {
            this.infiniteItemList[i].gameObject.SetActive(false);
            this.infiniteItemList[i].gameObject.name = "Hero_InfiniteItem_0" + (i + 1);
        }

        //第一个可视子项最大数
        int _fullCount = Mathf.Min(this.infiniteItemList.Count, this.heroList.Count);
        // The first pairs go to the visible items and the remainder goes into rearList. Example: 4
        // items and 10 pairs put pairs 0 to 3 in currentList and pairs 4 to 9 in rearList.
        this.currentList.AddRange(this.heroList.GetRange(0, _fullCount));

        if (this.heroList.Count > this.infiniteItemList.Count)
        {
            //下一个可视子项最大数
            this.rearList.AddRange(this.heroList.GetRange(this.infiniteItemList.Count, this.heroList.Count - this.infiniteItemList.Count));
        }

        this.upable = this.rearList.Count > 0;
        this.downable = this.preList.Count > 0;

        this.content.gameObject.SetActive(true);
        // Centred pivots and anchors make the content match the viewport's size and sit at its
        // centre, so the positions below can be worked out from half the content height.
        this.mRectTransform.pivot = this.mRectTransform.anchorMin = this.mRectTransform.anchorMax = Vector2.one * 0.5f;
        this.content.pivot = this.content.anchorMin = this.content.anchorMax = Vector2.one * 0.5f;

        this.content.sizeDelta = this.mRectTransform.sizeDelta;
        this.content.anchoredPosition = Vector2.zero;

        Vector2 _itemTop = new Vector2(0f, this.content.rect.height * 0.5f);
        RectTransform _rect = this.infiniteItemList[0].mRect;
        Vector2 _anchoredPosition = Vector2.zero;
        // Places the first item's top edge at the content's top. Example: content height 800, item
        // height 100 and pivot y 0.5 give 400 - 100 * 0.5 = 350.
        _anchoredPosition = _itemTop - new Vector2(0f, _rect.rect.height * (1 - _rect.pivot.y));
        if (_anchoredPosition != _rect.anchoredPosition)
            _rect.anchoredPosition = _anchoredPosition;

        HeroListInfiniteItem infinite = null;
        for (int i = 0, count = this.infiniteItemList.Count; i < count; i++)
        {
            infinite = this.infiniteItemList[i] as HeroListInfiniteItem;

            if (i >= 1)
            {
                float _pivotY = _rect.pivot.y;
                // Each later item hangs under the previous one: the previous y, minus the part of
                // the previous item below its pivot, minus the part of this item above its pivot.
                // Continuing the example, 350 - 50 - 50 = 250.
                _anchoredPosition = _rect.anchoredPosition - new Vector2(0f, _rect.rect.height * _pivotY) - new Vector2(0f, this.infiniteItemList[i].mRect.rect.height * (1f - this.infiniteItemList[i].mRect.pivot.y));
                if (_anchoredPosition != this.infiniteItemList[i].mRect.anchoredPosition)
                    this.infiniteItemList[i].mRect.anchoredPosition = _anchoredPosition;
                _rect = this.infiniteItemList[i].mRect;
            }

            if (i < this.currentList.Count)
            {
                infinite.gameObject.SetActive(true);
                infinite.Init(this.currentList[i]);
                // Waits a frame after each filled row, so rows are initialized across several
                // frames and arrangeEnd stays false until the loop ends.
                yield return null;
            }
            else
            {
                infinite.gameObject.SetActive(false);
            }
        }

        // The scroll range starts at the current content y and grows by each row's height, minus
        // the viewport height, and never drops below the start. Example: start 0, nine rows of
        // 100, one row of 140 and a viewport of 600 give 1040 - 600 = 440.
        this.contentMinY = this.contentMaxY = this.content.localPosition.y;
        for (int i = 0; i < this.heroList.Count; i++)
        {
            this.contentMaxY += this.heroList[i].MoreHeroSign ? this.childPreferHeight : this.childMinHeight;
        }
        this.contentMaxY = Mathf.Clamp(this.contentMaxY - this.mRectTransform.rect.height, this.contentMinY, float.MaxValue);

        this.arrangeEnd = true;
    }

    /// <summary>
    /// 获取武将状态
    /// </summary>
    /// <returns>The hero activable.</returns>
    /// <param name="_heroId">Hero identifier.</param>
    private HeroActivedState GetHeroActivedState(int _heroId)
    {
        // Id 0 is a padding slot and maps to None.
        if (_heroId == 0)
            return HeroActivedState.None;

        if (HeroModule.BizHero.IsHeroActived(_heroId))
        {
            return HeroActivedState.Actved;
        }
        else
        {
            // An inactive hero counts as Activable once its owned shard count reaches the
            // needShard value that RefHeroStar holds for that id.
            bool _active = HeroModule.BizHero.GetBoHeroShardCount(_heroId) >= RefHeroStar.GetRefData(_heroId).needShard;
            return _active ? HeroActivedState.Activable : HeroActivedState.Unactiveable;
        }
    }

    #endregion
}
