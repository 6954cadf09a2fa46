/// <summary>
/// 关底战斗 战斗胜利 的业务类
/// </summary>

using UnityEngine;
using System.Collections.Generic;

public class BIFightVictoryBiz : CatBizBase {

    private EDungeonType dungeonType;
    /// <summary>
    /// 改副本类型
    /// </summary>
    public EDungeonType DungeonType{
        get{
            return dungeonType;
        }
    }

    private BIFightResult fightResult;
    /// <summary>
    /// 战斗胜利的结算
    /// </summary>
    public BIFightResult FightResult{
        get{
            return fightResult;
        }
    }

    /// <summary>
    /// 构造函数
    /// </summary>    
    public BIFightVictoryBiz(BIFightResult _result, EDungeonType _type){
        fightResult = _result;
        dungeonType = _type;
    }

    /// <summary>
    /// 查询奖励列表
    /// </summary>
    /// <returns>元素类型:Reward</returns>
    public List<Reward> QueryRewardList(){
        List<Reward> returnVal = new List<Reward>();
        int itemId = 0;
        int count = 0;
        Reward reward = null;
        // 遍历额外的装备
        for(int i = 0; i < fightResult.Rewards._equip_set.Count; i++){
            itemId = fightResult.Rewards._equip_set[i]._item_id;
            count = 1;
            reward = new Reward();
            reward.ItemId = itemId;
            reward.Count = count;
            returnVal.Add(reward);
        }
        // 遍历额外的道具
        for(int i = 0; i < fightResult.Rewards._item_set.Count; i++){
            itemId = fightResult.Rewards._item_set[i]._item_id;
            // The quantity is cast to int, so a value beyond int range wraps.
            count = (int)fightResult.Rewards._item_set[i]._quantity;
            reward = new Reward();
            reward.ItemId = itemId;
            reward.Count = count;
            returnVal.Add(reward);
        }
        return returnVal;
    }

    /// <summary>
    /// 查询战斗伤害记录列表
    /// </summary>
    /// <returns>元素类型:HeroBattleRecorder</returns>
    public List<HeroBattleRecorder> QueryBattleRecord(){
        List<HeroBattleRecorder> returnVal = new List<HeroBattleRecorder>();
        List<PlayerBattleRecorder> source = new List<PlayerBattleRecorder>(fightResult.BattleRecorder);
        // One record object is reused across the loop, so every entry added refers to the same
        // instance and holds the last hero's values.
        HeroBattleRecorder tempRecord = new HeroBattleRecorder();
        for(int i = 0; i < source.Count; i++){
            // Each hero list is indexed by HeroId's position, so every per-hero list must be at
            // least as long as HeroId.
            for(int j = 0; j < source[i].HeroId.Count; j++){
                tempRecord.playerName = source[i].Name;
                tempRecord.heroId = source[i].HeroId[j];
                tempRecord.heroHurt = source[i].HeroHurt[j];
                tempRecord.heroLevel = source[i].heroLevel[j];
                tempRecord.heroStarLevel = source[i].heroStarLevel[j];
                tempRecord.heroRankLevel = source[i].heroRankLevel[j];
                tempRecord.heroBreakLevel = source[i].heroBreakLevel[j];
                returnVal.Add(tempRecord);
            }
        }
        // Sorts by damage, highest first; List.Sort is not stable, so equal damage keeps no set
        // order.
        returnVal.Sort((HeroBattleRecorder a, HeroBattleRecorder b)=>{
            if(a.heroHurt > b.heroHurt){
                return -1;
            }else if(a.heroHurt == b.heroHurt){
                return 0;
            }else{
                return 1;
            }
        });
        return returnVal;
    }
}
