/*
 * Turns a gift's GainItemBatch into a flat reward list. Each equipment entry counts as quantity 1,
 * items keep their quantity, and hero entries are not read.
 */
using NetClient;
using System.Collections.Generic;

public class GuildGiftReward
{

    /// 礼包
    public GuildGift gift;

    /// 积分
    public int shardCount;

    /// 奖励列表
    public List<RewardStruct> rewards = new List<RewardStruct>();

    public GuildGiftReward(GuildGift _gift, int _shardCount, GainItemBatch _rewards)
    {
        gift = _gift;
        shardCount = _shardCount;
        for (int i = 0; i < _rewards._equip_set.Count; i++)
        {
            rewards.Add(new RewardStruct(_rewards._equip_set[i]._item_id, 1));
        }
        for (int i = 0; i < _rewards._item_set.Count; i++)
        {
            rewards.Add(new RewardStruct(_rewards._item_set[i]._item_id, (int)_rewards._item_set[i]._quantity));
        }
    }
}
