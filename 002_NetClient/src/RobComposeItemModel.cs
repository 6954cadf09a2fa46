/*
 * Describes one composable item from battle table data: the item to build, its quality, and the
 * fragments it needs. Each fragment is held as a Reward whose Count is updated from outside this
 * class. IsComplete changes only when CheckIsComplete runs, so counts must be updated before
 * calling it. CompareTo orders complete items first, then higher quality, then higher item id, so
 * a sort puts ready and rarer items at the top.
 */
using System;
using System.Collections.Generic;

public class RobComposeItemModel : IComparable
{
    #region private property

    private int itemID;
    private int composeID;
    private int itemQuality;
    private bool isComplete = false;
    private Reward itemReward;
    private List<Reward> fragmentList = new List<Reward>();

    #endregion

    #region constructor function

    /// <summary>
    /// Quality comes from the compose target's entry in the uniform item table, not from itemID.
    /// </summary>
    public RobComposeItemModel(RefRobFragmentData _data)
    {
        itemID = _data.id;
        composeID = _data.compoundItem;
        itemQuality = RefUniformItem.GetRefdata(composeID).Quality;
        itemReward = new Reward();
        itemReward.ItemId = _data.compoundItem;
        itemReward.Count = 1;

        for (int i = 0; i < _data.requireShardId.Count; i++)
        {
            Reward _reward = new Reward();
            _reward.ItemId = _data.requireShardId[i];
            fragmentList.Add(_reward);
        }
    }

    #endregion

    #region public method

    public int GetItemID
    {
        get { return itemID; }
    }

    public int GetComposeID
    {
        get { return composeID; }
    }

    public bool IsComplete
    {
        get { return isComplete; }
    }

    /// <summary>
    /// True only when every fragment count is at least 1, and an item with no fragments counts as
    /// complete. For example, counts [2, 0, 1] give false.
    /// </summary>
    public void CheckIsComplete()
    {
        isComplete = true;
        for (int i = 0; i < fragmentList.Count; i++)
        {
            Reward _reward = fragmentList[i];
            if (_reward.Count <= 0)
            {
                isComplete = false;
            }
        }
    }

    /// <summary>
    /// True when no fragment has a positive count; an empty fragment list also returns true.
    /// </summary>
    public bool CheckIsDel()
    {
        bool isDel = true;
        for (int i = 0; i < fragmentList.Count; i++)
        {
            Reward _reward = fragmentList[i];
            if (_reward.Count > 0)
            {
                isDel = false;
            }
        }
        return isDel;
    }

    public Reward GetItemReward
    {
        get { return itemReward; }
    }

    /// <summary>
    /// Returns the first fragment with a matching id, or null.
    /// </summary>
    public Reward GetFragmenRewardWithFragmentId(int fragmentId)
    {
        for (int i = 0; i < fragmentList.Count; i++)
        {
            Reward _reward = fragmentList[i];
            if (fragmentId == _reward.ItemId)
            {
                return _reward;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the position of the first matching fragment, or -1; GetFragmenReward needs a valid
    /// index.
    /// </summary>
    public int GetIndexWithFragmentId(int fragmentId)
    {
        for (int i = 0; i < fragmentList.Count; i++)
        {
            Reward _reward = fragmentList[i];
            if (fragmentId == _reward.ItemId)
            {
                return i;
            }
        }
        return -1;
    }

    public Reward GetFragmenReward(int index)
    {
        return fragmentList[index];
    }

    /// <summary>
    /// Returns true if any required fragment has this id.
    /// </summary>
    public bool GetRobFragmentModelWithFragmentId(int fragmentId)
    {
        for (int i = 0; i < fragmentList.Count; i++)
        {
            Reward _reward = fragmentList[i];
            if (fragmentId == _reward.ItemId)
            {
                return true;
            }
        }
        return false;
    }

    public List<Reward> GetFragmentList
    {
        get { return fragmentList; }
    }

    #endregion

    #region IComparable Members

    /// <summary>
    /// The cast throws if obj is another type. For example, a complete item of quality 3 sorts
    /// before an incomplete item of quality 5. Between two incomplete items of equal quality, id 12
    /// sorts before id 10. Equal on all three keys gives 0.
    /// </summary>
    public int CompareTo(object obj)
    {
        int result = 0;
        RobComposeItemModel other = (RobComposeItemModel) obj;
        if (this.isComplete && !other.isComplete)
        {
            result = -1;
        }
        else if (!this.isComplete && other.isComplete)
        {
            result = 1;
        }
        else if (this.itemQuality > other.itemQuality)
        {
            result = -1;
        }
        else if (this.itemQuality < other.itemQuality)
        {
            result = 1;
        }
        else if (this.itemID > other.itemID)
        {
            result = -1;
        }
        else if (this.itemID < other.itemID)
        {
            result = 1;
        }
        return result;
    }

    #endregion
}
