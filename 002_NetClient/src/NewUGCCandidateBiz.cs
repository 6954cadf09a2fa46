/*
 * Backs the candidate-hero window for one station point. The hero list comes from the edit map
 * behind the given map interface, and StationHero passes the bound position and callback to that
 * interface, closing the window only when it reports success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static HeroModule;

public class NewUGCCandidateBiz : CatBizBase
{
	private IUGCMapInterface mUGCMapData;

    private int mBindPosIndex;

    private System.Action<int> heroStationCallBack;

	public NewUGCCandidateBiz(IUGCMapInterface iUGCMapData, int barrackPosIndex,System.Action<int> _callBack)
	{
        mUGCMapData = iUGCMapData;
        mBindPosIndex = barrackPosIndex;
        heroStationCallBack = _callBack;
    }

    public List<BoHeroInList> GetCandidateHeroList()
    {
        UGCBaseEditMap ugcMap = mUGCMapData.GetUGCMapEditHandle();
        return ugcMap.GetCandidateHeroList();
    }

    public void StationHero(int heroId)
    {
        if (mUGCMapData.StationHero(mBindPosIndex, heroId, heroStationCallBack))
        {
            Singleton<UIWindowController>.Instance.CloseWindow("NewUGCCandidateWin", true);
        }
    }
}
