/*
 * Builds the data for the boss invasion info screen. It makes one progress entry per boss id
 * listed in the general setting "BossRaidId", in that listed order. Each entry is the matching
 * server entry, or a locked level-0 placeholder when there is none. It also copies the kill
 * counters from BossInvadeModel and turns the model's lucky heroes into display records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static HeroModule;

public class BossInvadeInfoBiz : CatBizBase
{
    private BossInvadeModel model;

    public int BossKillTimes;
    public int BossCanKillTimes;
    public List<BIProgress> biDataList = new List<BIProgress>();


    public BossInvadeInfoBiz(List<BIProgress> _list)
    {
        // Ids are separated by ';' and each must parse as an integer. Server entries for bosses
        // not in this setting are dropped. Example: setting "3;1" with server data for boss 1 only
        // gives [placeholder 3, server entry 1].
        string[] idList = RefGeneral.GetStringValue("BossRaidId", string.Empty).Split(';');
        for (int i = 0; i < idList.Length; i++)
        {
            bool isIn = false;
            for (int j = 0; j < _list.Count; j++)
            {
                if (int.Parse(idList[i]) == _list[j].BossId)
                {
                    biDataList.Add(_list[j]);
                    isIn = true;
                    break;
                }
            }

            if (!isIn)
            {
                var _data = new BIProgress();
                _data.BossId = int.Parse(idList[i]);
                _data.BossLevel = 0;
                _data.Available = false;
                biDataList.Add(_data);
            }
        }

        model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();

        this.BossKillTimes = this.model.bossRewardTimes;
        // Daily base chances from config plus purchased extra chances. Example: 3 base and 2
        // bought gives 5.
        this.BossCanKillTimes = RefGeneral.GetIntValue("BossDailyKillChance", 0) + this.model.bossBuyTimes;
    }

    //第四页幸运英雄
    public List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> QueryLuckyHeroInfoList()
    {
        var arrayList = new List<BossInvadeLuckyHeroBiz.LuckyHeroInfo>();
        var infoList = model.LuckyHeroList;
        for (int i = 0; i < infoList.Count; i++)
        {
            var hero = infoList[i];
            var heroInfo = BizHero.GetBoHeroData(hero.heroId);
            arrayList.Add(new BossInvadeLuckyHeroBiz.LuckyHeroInfo(heroInfo, infoList[i].attackFix));
        }
        return arrayList;
    }

    public bool CheckRedPoint()
    {
        // A red point is shown when the rank award flag is positive.
        return Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>().bossRankAwardFlag > 0;
    }
}
