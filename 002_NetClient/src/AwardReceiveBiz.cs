using System.Collections.Generic;
using NetClient;

/// <summary>
/// What the reward window shows for one gain: the new heroes, shown one by one first, and the
/// rewards, one entry per equipment piece and per other item (hero cards carry their star level).
/// A title key may replace the window's default title. AfterCloseWindownEvent runs once when the
/// window has closed, so an opener can chain the next window; while it is set, escape does not
/// close the window.
/// </summary>
public class AwardReceiveBiz : CatBizBase
{
    public delegate void AfterCloseWindownHandler();

    public event AfterCloseWindownHandler AfterCloseWindownEvent;

    /// <summary>
    /// Language key of the window title; null or empty keeps the default title.
    /// </summary>
    public string title;

    public List<HeroInfo1> heroList;

    public List<Reward> AwardList = new List<Reward>();

    public AwardReceiveBiz(List<HeroInfo1> heroSet = null, List<EquipInfo1> equipSet = null, List<OtherItem2> itemSet = null, string title = null)
    {
        this.title = title;
        heroList = heroSet ?? new List<HeroInfo1>();

        if (equipSet != null)
        {
            for (int i = 0; i < equipSet.Count; ++i)
            {
                AwardList.Add(new Reward(equipSet[i]._item_id, 0, 1));
            }
        }

        if (itemSet != null)
        {
            for (int i = 0; i < itemSet.Count; ++i)
            {
                Reward reward = new Reward(itemSet[i]._item_id, 0, (int)itemSet[i]._quantity);
                if (RefUniformItem.GetRefdata(reward.ItemId).ItemType == ItemType.Card)
                {
                    // Card stars are stored in tenths: StarLv 35 shows 3 stars.
                    reward.StarLevel = RefCard.GetRefData(reward.ItemId).StarLv / 10;
                }
                AwardList.Add(reward);
            }
        }
    }

    /// <summary>
    /// The rewards with entries of the same item added up, in first-seen order; item 7 x2 and
    /// item 7 x3 give item 7 x5. AwardList itself is left as it is, so this may be called again.
    /// </summary>
    public List<Reward> GetPileUpAward()
    {
        List<Reward> pileUp = new List<Reward>();
        for (int i = 0; i < AwardList.Count; ++i)
        {
            Reward reward = AwardList[i];
            Reward same = pileUp.Find(x => x.ItemId == reward.ItemId);
            if (same != null)
            {
                same.Count += reward.Count;
            }
            else
            {
                pileUp.Add(new Reward(reward.ItemId, reward.StarLevel, reward.Count));
            }
        }
        return pileUp;
    }

    public bool HasAfterCloseWindowEvent()
    {
        return AfterCloseWindownEvent != null;
    }

    /// <summary>
    /// Called by the window once it has closed: runs the after-close handlers once.
    /// </summary>
    public void OnAfterClose()
    {
        AfterCloseWindownHandler handler = AfterCloseWindownEvent;
        AfterCloseWindownEvent = null;
        if (handler != null)
        {
            handler();
        }
    }
}
