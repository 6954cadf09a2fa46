/*
 * Abstract base for an inventory-style item holding an id, a level, a fragment count, a score and
 * an active flag, all but the id exposed as UniRx ReactiveProperty values that observers can
 * subscribe to. Subclasses supply the level cap check, the score recomputation and the reference
 * data id. Fragment adds and reductions are validated, and level changes refresh the score.
 */
using UnityEngine;
using UniRx;

public abstract class UGCItem {

    protected int mItemId;
    public abstract bool CanAddItemLevel(int addLevel);
    protected abstract void RefreshItemScore();

    public abstract int GetRefDataId();

    public ReactiveProperty<int> mLevel = new ReactiveProperty<int>(0);
    public ReactiveProperty<int> mFragmentNum = new ReactiveProperty<int>(0);//碎片的数量
    public ReactiveProperty<int> mItemScore = new ReactiveProperty<int>(0);//物品的分数
    public ReactiveProperty<bool> mIsActive = new ReactiveProperty<bool>(false);//是否激活

    public UGCItem(int itemId , int level , int itemNum)
    {
        mItemId = itemId;
        mLevel.Value = level;
        mFragmentNum.Value = itemNum;
    }

    public int GetItemId()
    {
        return mItemId;
    }

    public bool IsActive()
    {
        return mIsActive.Value;
    }

    public int GetFragmentNum()
    {
        return mFragmentNum.Value;
    }

    public void AddFragment(int fragmentCount)
    {
        // The first non-negative add, even zero, activates the item and refreshes the score before
        // the count changes, so RefreshItemScore sees the old count.
        if (IsActive() == false && fragmentCount >= 0)
        {
            mIsActive.Value = true;
            RefreshItemScore();
        }
        mFragmentNum.Value += fragmentCount;
    }

    public bool CanReduceFragment(int fragmentCount)
    {
        // Allows reducing to exactly zero; a negative fragmentCount always passes and raises the count.
        if(mFragmentNum.Value < fragmentCount)
        {
            return false;
        }

        return true;
    }

    public void ReduceFragment(int fragmentCount)
    {
        if(CanReduceFragment(fragmentCount) == false)
        {
            // A rejected reduction only logs the totals and leaves the count unchanged.
            CatDebugger.LogError(string.Format("TotalNum = {0}, ReduceNum = {1}", mFragmentNum.Value, fragmentCount));
            return;
        }
        mFragmentNum.Value -= fragmentCount;
    }

    public int GetItemLevel()
    {
        return mLevel.Value;
    }

    public void SetItemLevel(int level)
    {
        // Unlike AddItemLevel, this skips CanAddItemLevel, though the score refreshes either way.
        mLevel.Value = level;
        RefreshItemScore();
    }

    public void AddItemLevel(int addLevel)
    {
        // An over-cap request logs an error and leaves level and score untouched.
        if(CanAddItemLevel(addLevel) == false)
        {
            CatDebugger.LogError(string.Format("等级超出上限"));
            return;
        }
        mLevel.Value += addLevel;
        CatDebugger.Log("升级后的ID" + mLevel.Value);
        RefreshItemScore();
    }
}
