/*
 * Holds what a finished draw returned and how it was made, gold or diamond and single or ten. The
 * result screen uses it to ask whether a recommendation is needed and to repeat the same draw.
 * Both calls go through the LuckDrawBiz passed in, with a count of 10 when IsTens and 1 otherwise.
 */
using System.Collections.Generic;

public class LuckDrawResultBiz : CatBizBase
{
    LuckDrawModel model;
    LuckDrawBiz m_luckDrawBiz;
    public LuckDrawBiz luckDrawBiz
    {
        get { return m_luckDrawBiz; }
        private set { m_luckDrawBiz = value; }
    }

    private bool m_IsTens;
    public bool IsTens
    {
        get { return m_IsTens; }
        private set { m_IsTens = value; }
    }

    private bool m_IsGold;
    public bool IsGold
    {
        get { return m_IsGold; }
        private set { m_IsGold = value; }
    }

    private int m_diamondLuckDrawTimesCount;
    public int diamondLuckDrawTimesCount
    {
        set { m_diamondLuckDrawTimesCount = value; }
        get { return m_diamondLuckDrawTimesCount; }
    }

    public List<LuckDrawResultInfo> LuckDrawResultInfoSet = new List<LuckDrawResultInfo>();

    public LuckDrawResultBiz(LuckDrawBiz _luckDrawBiz, bool _isGold, bool _isTens, List<LuckDrawResultInfo> _resultList)
    {
        IsTens = _isTens;
        IsGold = _isGold;
        luckDrawBiz = _luckDrawBiz;
        LuckDrawResultInfoSet = _resultList;

        model = Singleton<PersistentMgr>.Instance.GetInterface<LuckDrawModel>();
        // Ten-draw count times 10 plus single draws; for example, 3 ten-draws and 4 singles give
        // 34. It is read once at construction and not updated by later draws.
        diamondLuckDrawTimesCount = model.GetLuckDrawData().diamondTenTimes * 10 + model.GetLuckDrawData().diamondOnceLuckDrawTotal; 
    }

    /// <summary>
    /// 判断是否需要显示推荐英雄界面
    /// </summary>
    /// <returns></returns>
    public bool TestLuckDraw()
    {
        bool _test = false;
        int GotLevel;
        // GotLevel is discarded; only the bool result is returned.
        _test = luckDrawBiz.TestLuckDraw(IsTens ? 10 : 1, (IsGold ? LuckDrawType.gold : LuckDrawType.diamond), out GotLevel);
        return _test;
    }

    public void LuckDrawAgain()
    {
        if (IsGold)
        {
            // The repeat uses the pool's current free flag, not the one in effect for the original
            // draw.
            luckDrawBiz.GoldLuckDraw(IsTens ? 10 : 1, luckDrawBiz.isGoldFree.Value);
        }
        else
        {
            luckDrawBiz.DiamondLuckDraw(IsTens ? 10 : 1, luckDrawBiz.isDiamondFree.Value);
        }
    }
}
