/*
 * Carries the local and opposing NetPlayerInfo, fixed at construction because both setters are
 * private, and sums team power for either side.
 */
using System.Collections.Generic;
using UnityEngine;
using NetClient;

public class DuelistLoadingBiz : CatBizBase
{
    public DuelistLoadingBiz(NetPlayerInfo _mySelf, NetPlayerInfo _opponent)
    {
        mySelf = _mySelf;
        opponent = _opponent;
    }

    private NetPlayerInfo _mySelf;
    public NetPlayerInfo mySelf
    {
        get { return _mySelf; }
        private set { _mySelf = value; }
    }

    private NetPlayerInfo _opponent;
    public NetPlayerInfo opponent
    {
        get { return _opponent; }
        private set { _opponent = value; }
    }

    /// <summary>
    /// Adds the Power of every hero on the chosen side, where true reads mySelf and false reads the
    /// opponent; an empty team gives 0.
    /// </summary>
    public int GetPower(bool _mySelf)
    {
        List<NetPlayerInfo.NetHeroInfo> team;
        if (_mySelf) { team = mySelf.GetAllHeroInfo(); }
        else { team = opponent.GetAllHeroInfo(); }

        int power = 0;
        for (int i = 0; i < team.Count; i++)
        {
            power += team[i].Power;
        }

        return power;
    }

}
