/*
 * Test singleton that makes random hero training values from RefHeroTrain limits looked up by hero
 * level. RandomHeroTrainAccumulateValue must run first: it fills the growth values and caches each
 * hero's info by hero id. RequstHeroTrain then uses that cached info to roll a new result.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroTrainTestSingleton : Singleton<HeroTrainTestSingleton>
{
    public const int HEROTRAIN_DISPARK_LEVEL = 30;

    /// <summary>
    /// Keyed by hero id; a later roll for the same hero replaces the earlier entry.
    /// </summary>
    public Dictionary<int, HeroTrainResultData> heroTrainDataDict = new Dictionary<int, HeroTrainResultData>();
    private Dictionary<int, NetClient.HeroInfo> heroInfoDict = new Dictionary<int, NetClient.HeroInfo>();

    private int trainStone = 10000; // 打锤石头测试数据

    public int TrainStone
    {
        get { return trainStone; }
        set { trainStone = value; }
    }

    /// <summary>
    /// [在训练面板加载后调用][进来先随机一次][只显示成长值]
    /// </summary>
    public void RandomHeroTrainAccumulateValue( List<NetClient.HeroInfo> _heroSet)
    {
        RefHeroTrain refHeroTrain = null;
        HeroTrainResultData heroTrainResultData;
        for (int i = 0; i < _heroSet.Count; i++)
        {
            // Heroes whose level has no RefHeroTrain row are skipped, so they get no entry in
            // either dictionary.
            refHeroTrain = RefHeroTrain.GetDataByActorLevel(_heroSet[i]._level);
            if (refHeroTrain == null)
            {
                continue;
            }
            // The integer Random.Range excludes its upper bound, so each value falls from 0 to
            // limit minus 1; for example, HpLimit 100 gives 0 to 99.
            heroTrainResultData.MaxHp = UnityEngine.Random.Range(0, refHeroTrain.HpLimit);
            heroTrainResultData.PhyAtt = UnityEngine.Random.Range(0, refHeroTrain.PhyAtLimit);
            heroTrainResultData.PhyDef = UnityEngine.Random.Range(0, refHeroTrain.PhyDfLimit);
            heroTrainResultData.MagicAtt = UnityEngine.Random.Range(0, refHeroTrain.MagAtLimit);
            heroTrainResultData.MagicDef = UnityEngine.Random.Range(0, refHeroTrain.MagDfLimit);
            heroTrainDataDict[_heroSet[i]._hero_id] = heroTrainResultData;
            heroInfoDict[_heroSet[i]._hero_id] = _heroSet[i];
        }
    }

    /// <summary>
    /// [在训练界面Ok请求时调用][显示实际属性+成长值]
    /// </summary>
    public HeroTrainResultData RequstHeroTrain(int _heroId)
    {
        HeroTrainResultData heroTrainResultData;
        // The indexer throws KeyNotFoundException when RandomHeroTrainAccumulateValue has not
        // cached this hero first.
        NetClient.HeroInfo heroInfo = heroInfoDict[_heroId];
        RefHeroTrain refHeroTrain = RefHeroTrain.GetDataByActorLevel(heroInfo._level);

        // The lower bound is minus half the limit, truncated: for HpLimit 100 the range is -50 to
        // 99, and for 101 it is -50 to 100. A result can therefore lower a stat. The result is
        // returned and not stored in heroTrainDataDict.
        heroTrainResultData.MaxHp = UnityEngine.Random.Range(-(int)(refHeroTrain.HpLimit * 0.5), refHeroTrain.HpLimit);
        heroTrainResultData.PhyAtt = UnityEngine.Random.Range(-(int)(refHeroTrain.PhyAtLimit * 0.5), refHeroTrain.PhyAtLimit);
        heroTrainResultData.PhyDef = UnityEngine.Random.Range(-(int)(refHeroTrain.PhyDfLimit * 0.5), refHeroTrain.PhyDfLimit);
        heroTrainResultData.MagicAtt = UnityEngine.Random.Range(-(int)(refHeroTrain.MagAtLimit * 0.5), refHeroTrain.MagAtLimit);
        heroTrainResultData.MagicDef = UnityEngine.Random.Range(-(int)(refHeroTrain.MagDfLimit * 0.5), refHeroTrain.MagDfLimit);

        return heroTrainResultData;
    }
   
    public bool AffirmHeroTrainResult()
    {      

        return true;
    }
}
