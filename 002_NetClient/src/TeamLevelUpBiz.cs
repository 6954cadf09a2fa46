/*
 * Turns a team level-up result into reward data. The constructor keeps the hero list as given and
 * flattens equipment and other items into AwardList, one Reward per source entry. GetPileUpAward
 * then builds a separate list in which entries with the same ItemId are merged, so callers can
 * show combined totals while AwardList stays per entry.
 */
using System.Collections.Generic;
using NetClient;
using UnityEngine;


public class TeamLevelUpBiz:CatBizBase
{
    /// <summary>
    /// Left null when the constructor receives a null hero list.
    /// </summary>
    public List<HeroInfo1> heroList;//武将列表
    public List<Reward> AwardList = new List<Reward>();

    public TeamLevelUpBiz(List<HeroInfo1> _heroInfo, List<EquipInfo1> _equipInfo, List<OtherItem2> _itemSet)
    {
        if(_heroInfo != null)
        {
            heroList = _heroInfo;
        }

        Reward reward = null;
        if(_equipInfo != null)
        {
            // Each piece of equipment becomes its own entry with a count of 1, so two copies of
            // one item give two entries here.
            for(int i = 0; i < _equipInfo.Count; ++i)
            {
                reward = new Reward();
                reward.ItemId = _equipInfo[i]._item_id;
                reward.Count = 1;
                AwardList.Add(reward);
            }
        }

        RefUniformItem refUniformItem = null;
        for (int i = 0; i < _itemSet.Count; ++i)
        {
            reward = new Reward();
            reward.ItemId = _itemSet[i]._item_id;
            reward.Count = (int)_itemSet[i]._quantity;
            refUniformItem = RefUniformItem.GetRefdata(reward.ItemId);
            // Only card items get a StarLevel; every other item keeps the Reward default.
            if(refUniformItem.ItemType == ItemType.Card)
            {
                RefCard refCard = RefCard.GetRefData(reward.ItemId);
                // Integer division drops the remainder, so a StarLv of 35 gives a StarLevel of 3.
                reward.StarLevel = refCard.StarLv / 10;
            }

            AwardList.Add(reward);
        }
    }

    /// <summary>
    /// Merges entries by ItemId in first-seen order, summing counts. For example, (A,1),(B,2),(A,3)
    /// becomes (A,4),(B,2). The first entry's StarLevel is kept and later duplicates' StarLevel is
    /// ignored.
    /// </summary>
    public List<Reward> GetPileUpAward()
    {
        List<Reward> newAwardList = new List<Reward>();
        int rewardID = 0;
        int rewardCount = 0;
        Reward dealReward = null;
        for(int i =0; i < AwardList.Count;++i)
        {
            rewardID = AwardList[i].ItemId;
            rewardCount = AwardList[i].Count;
            
            dealReward = null;
            // Linear search, so merging costs grow quadratically with the number of entries.
            for (int j = 0; j < newAwardList.Count; ++j)
            {
                if (newAwardList[j].ItemId == rewardID)
                {
                    dealReward = newAwardList[j];
                    break;
                }
            }

            if(dealReward != null)
            {
                dealReward.Count += rewardCount;
            }
            else
            {
                // A copy is added, so merges leave the entry in AwardList as it is.
                newAwardList.Add(new Reward(rewardID, AwardList[i].StarLevel, rewardCount));
            }
        }

        
        return newAwardList;
    }
}
