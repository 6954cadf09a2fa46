/*
 * Queries the recommended guild list one page at a time and reports through a bool callback.
 */
using System;


public interface IGuildApplyJoin
{
    void GuildQueryRecommendList(int _pageIndex, Action<bool> _callBack);
}
