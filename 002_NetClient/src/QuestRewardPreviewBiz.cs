/*
 * Holds a reward list for a preview and returns a new list on each call, so adding or removing
 * entries there leaves the stored one as it was.
 */
using System.Collections.Generic;

public class QuestRewardPreviewBiz:CatBizBase
{
    List<Reward> rewardList;

    public QuestRewardPreviewBiz(List<Reward> _rewardList)
    {
        rewardList = _rewardList;
    }

    public List<Reward> GetRewardList()
    {
        return new List<Reward>(rewardList);
    }
}
