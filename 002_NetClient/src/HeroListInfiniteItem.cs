/*
 * Fills one row of the hero scroll list with up to two heroes and sizes the row. The row gets its
 * hero pair from HeroListScrollRect. Init applies a pair that it is given. DoFirstToLast and
 * DoLastToFirst pull the next or previous pair from the scroll rect's sliding window, and hide the
 * row when that pair is empty. The child hero widgets are collected on the first Init and reused
 * after that.
 */
using UnityEngine;

/// <summary>
/// 武将浮动列表项
/// </summary>
public class HeroListInfiniteItem : InfiniteItem {

    private HeroListItem[] heroListItemArray;

    private bool alreadyGetControl;

    private RectTransform m_Content;

    private RectTransform m_MoreheroSign;

    #region LateInitialize

    /// <summary>
    /// Casts the base scrollRect field, so this yields null when the assigned scroll rect is not a
    /// HeroListScrollRect.
    /// </summary>
    private HeroListScrollRect heroListScrollRect { get { return this.scrollRect as HeroListScrollRect; } }

    #endregion
    #region ExposeProperty

    public RectTransform mContent
    {
        get
        {
            // Finds the child by name on the first read and caches it; later reads reuse the
            // cached reference.
            return m_Content ?? (m_Content = mRect.Find("Content") as RectTransform);
        }
    }

    public RectTransform moreHeroSign
    {
        get
        {
            return m_MoreheroSign ?? (m_MoreheroSign = mRect.Find("Go_morehero") as RectTransform);
        }
    }
    #endregion

    #region PublicMethod

    /// <summary>
    /// Row height follows the pair's MoreHeroSign flag: childPreferHeight when it is set,
    /// childMinHeight otherwise. These are the same per-set heights HeroListScrollRect adds up for
    /// its scroll range. A hero slot is shown only for an id above zero, so a pair padded with 0
    /// shows a single hero.
    /// </summary>
    public void Init(HeroListScrollRect.HeroIdSet _heroSet)
    {

        //未获取控件
        if (!alreadyGetControl)
        {
            GetControl();
        }

        //更多武将占位符展示
        moreHeroSign.gameObject.SetActive(_heroSet.MoreHeroSign);

        //浮动项高度
        mRect.sizeDelta = new Vector2(mRect.sizeDelta.x, _heroSet.MoreHeroSign ? heroListScrollRect.childPreferHeight : heroListScrollRect.childMinHeight);
        //武将1
        if (_heroSet.HeroId01 > 0)
        {
            this.heroListItemArray[0].Initialize(_heroSet.HeroId01);
            this.heroListItemArray[0].gameObject.SetActive(true);
        }
        else
        {
            this.heroListItemArray[0].gameObject.SetActive(false);
        }

        //武将2
        if (_heroSet.HeroId02 > 0)
        {
            this.heroListItemArray[1].Initialize(_heroSet.HeroId02);
            this.heroListItemArray[1].gameObject.SetActive(true);
        }
        else
        {
            this.heroListItemArray[1].gameObject.SetActive(false);
        }

    }
    #endregion

    #region PrivateMethod

    public override void DoFirstToLast()
    {
        HeroListScrollRect.HeroIdSet _set = this.heroListScrollRect.GetNextTwoHero();
        // GetNextTwoHero returns an all-zero pair when nothing is left behind the window, so the
        // row is hidden instead of initialized.
        if (_set.HeroId01 == 0 && _set.HeroId02 == 0)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);
        Init(_set);
    }

    public override void DoLastToFirst()
    {
        HeroListScrollRect.HeroIdSet _set = this.heroListScrollRect.GetLastTwoHero();
        if (_set.HeroId01 == 0 && _set.HeroId02 == 0)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);
        Init(_set);
    }

    private void GetControl()
    {
        // Passing true includes inactive children, so slots hidden by an earlier Init are still
        // found; slots 0 and 1 follow hierarchy order.
        this.heroListItemArray = mContent.GetComponentsInChildren<HeroListItem>(true);
        this.alreadyGetControl = true;
    }

    #endregion
}
