/*
 * Holds the players of a 5v5 guild war loading screen. The constructor copies the list, takes the
 * group of the main player as the blue side, and records whether all players share one SgId.
 * ForEachPiList then reports each player with a flag for belonging to that group.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using AR;
/// <summary>
/// 上阵
/// </summary>
public class LoadingForGuildWar5v5Biz : CatBizBase
{
    /// <summary>
    /// Stays -1 when no player is marked MainPlayer; if several are marked, the last one wins.
    /// </summary>
    int blueGroup = -1;
    private List<NetPlayerInfo> nPiList = new List<NetPlayerInfo>();
    private bool sameServer = true;
    public LoadingForGuildWar5v5Biz(List<NetPlayerInfo> _list)
    {
        if (_list != null)
        {
            int firstSgId = -1;
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].MainPlayer)
                {
                    blueGroup = _list[i].GroupId;
                }
                nPiList.Add(_list[i]);
                if (firstSgId == -1)
                {
                    firstSgId = (int)_list[i].SgId;
                }
                else if (firstSgId != (int)_list[i].SgId)
                {
                    sameServer = false;
                }
            }
        }
    }

    public bool SameServer
    {
        get
        {
            return sameServer;
        }
    }

    public void ForEachPiList(Action<bool , NetPlayerInfo> _cb)
    {
        for(int i = 0; i < nPiList.Count; i++)
        {
            // The bool is true for players in the main player's group.
            _cb(nPiList[i].GroupId == blueGroup , nPiList[i]);
        }
    }

}
