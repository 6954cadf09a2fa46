/*
 * Carries the daily challenge info list handed to ShortCutWin, whose rows search it by _type_id
 * during Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShortCutWinBiz : CatBizBase
{
    public List<NetClient.DailyPlayChallengeInfo> _challenge_info = new List<NetClient.DailyPlayChallengeInfo>();

    public ShortCutWinBiz(List<NetClient.DailyPlayChallengeInfo> __challenge_info)
    {
        // Stored as given, replacing the empty default list.
        _challenge_info = __challenge_info;
    }
}
