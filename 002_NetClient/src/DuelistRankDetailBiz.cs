/*
 * Fetches duelist rank info through the model that the persistent manager supplies. Only when that
 * request succeeds does it run the caller's callback and then open the rank window, passing this
 * object as the window's data; a failed request calls nothing.
 */
using System;
using System.Collections.Generic;

public class DuelistRankDetailBiz : CatBizBase, IRankDetailBiz
{
    public IDuelistRankModel Model;
    public List<int> ScoreRanks;

    private int _scoreRank;
    public int ScoreRank { get { return _scoreRank; } private set { _scoreRank = value; } }
    
    public DuelistRankDetailBiz()
    {
        Model = Singleton<PersistentMgr>.Instance.GetInterface<IDuelistRankModel>();
    }

    protected override void OnAfterReconnected()
    {
    }

    public void ReqRankDetail(Action _cb)
    {
        Model.ReqDuelistRankInfo((bool success) =>
        {
            if (success)
            {
                _cb();
                Singleton<UIWindowController>.Instance.OpenWindow(DuelistRankWin.WinName, this, null);
            }
        });
    }
}
