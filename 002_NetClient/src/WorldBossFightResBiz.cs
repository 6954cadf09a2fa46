/*
 * Holds the finish-fight notify for the result screens and lazily turns its per-hero stats into a
 * cached PlayerBattleData list of hero id and damage narrowed to int. Clear drops both, so
 * GetAllPlayerBattleData must run before Clear.
 */
using LitJson;
using System.Collections.Generic;

public class WorldBossFightResBiz : CatBizBase
{
    NetClient.FSWorldBossFinishFightNotify data;
    List<PlayerBattleData> heroBattleDatas;

    public WorldBossFightResBiz(NetClient.FSWorldBossFinishFightNotify _data)
	{
        data = _data;
	}

    public NetClient.FSWorldBossFinishFightNotify Data
    {
        get { return data; }
    }

	public void Clear()
	{
        data = null;
        heroBattleDatas = null;
    }

    public List<PlayerBattleData> GetAllPlayerBattleData()
    {
        // Built on the first call and returned unchanged afterwards.
        if(heroBattleDatas == null)
        {
            heroBattleDatas = new List<PlayerBattleData>();
            for (int i = 0; i < data._hero_stats.Count; i++)
            {
                PlayerBattleData _tmp = new PlayerBattleData();
                _tmp.ActorId = data._hero_stats[i]._hero_id;
                _tmp.Damage = (int)data._hero_stats[i]._hurt;
                heroBattleDatas.Add(_tmp);
            }
        }
        return heroBattleDatas;
    }
}
