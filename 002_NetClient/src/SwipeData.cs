using System.Collections.Generic;

/// <summary>
/// The result of one fight of an arena sweep: its place in the sweep (from 1), whether it was won
/// and the items it gave.
/// </summary>
public class SwipeData
{
    public int mOrder;

    public bool mIsWin;

    public List<AsyncArenaSwipeBonusData> mNormalBonusList;
}
