using System;
using System.Reflection;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.UGC
{
    // The world map's resource islands through the game's models (WorldMapModel, UGCWarModel,
    // UGCCultivateModel), the requests reaching the logic server stand-in, which lists them from
    // the shipped RefUGCResIslands rows and keeps the ones a role takes.
    [Collection("Engine")]
    public class UgcResIslandTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        private readonly UgcCity city;

        public UgcResIslandTests(ShippedConfigData _data)
        {
            city = new UgcCity(_data);
            city.Settings.StartPetroleum = 100;
        }

        public void Dispose()
        {
            city.Dispose();
        }

        // The gold island (RefUGCResIslands 201, in island slot 5) is the system's; a raid on it
        // won makes it the role's (UgcUpdateResIslandNotify); a hero is stationed on it; an hour
        // later its produce (600 gold an hour) is there to collect (UgcResourceGainableNotify)
        // and the float island's collection gives it.
        [Fact]
        public void AResourceIslandIsTakenStationedAndCollected()
        {
            city.CreateRole("miner", "Mina");
            city.Enter("miner");
            bool? ok = null;
            city.Model<UGCCultivateModel>().RequestQueryCultivateAndFormInfo(_ok => ok = _ok);
            UgcCity.Pump(() => ok != null);
            WorldMapModel map = city.Model<WorldMapModel>();
            bool listed = false;
            map.RequestUgcResIslandInfo((_send, _recv) =>
            {
                map.UgcResIslandInfoResponse(_send, _recv);
                listed = true;
            });
            UgcCity.Pump(() => listed);
            WorldMapModel.UGCIsland island;
            Assert.True(map.TryGetUGCIslandInfo(5, out island));
            Assert.Equal(UgcResIslandTypes.Gold, ((WorldMapModel.UgcResIslandInfo)island).resourceType);
            Assert.Equal(WorldMapModel.IslandBelongType.Npc, island.belongType);

            bool? attacking = null;
            city.Model<UGCWarModel>().RequestAttackResIsland(5, _ok => attacking = _ok);
            UgcCity.Pump(() => attacking != null);
            Assert.True(attacking);
            // The raid's end as the UGC battle reports it when the island's headquarters falls: its
            // battle manager, on the raid's stage (the attacked island's defence map), sends the
            // island's win and opens the victory window with the server's answer. The stage's UGC
            // config and the window come from the project's asset folders, as the Player's debug
            // config asset sets it.
            UGCModuleDungeon.viewMode = UGCModuleDungeon.ViewMode.Fight;
            UGCModuleDungeon.currentAttackBaseId = 5;
            DebugAsset.Use_localDungeonStaticAssets = true;
            DebugAsset.Use_localUIAssets = true;
            UnityEngine.Engine.AddPrefabRule("Win_*=*Win");
            UIWindowController windows = Singleton<UIWindowController>.Instance;
            windows.Init();
            UGCModuleDungeon raid = new UnityEngine.GameObject("Stage").AddComponent<UGCModuleDungeon>();
            try
            {
                raid.mapInfo = UnityEngine.ScriptableObject.CreateInstance<UGCBuildingMapInfo>();
                raid.mapInfo.Initialize();
                UGCModuleBattleManager battle = raid.gameObject.AddComponent<UGCModuleBattleManager>();
                typeof(UGCModuleBattleManager).GetMethod("UgcAttackResIslandWin", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(battle, new object[] { 5 });
                UgcCity.Pump(() =>
                {
                    UnityEngine.Engine.Tick();
                    return windows.IsWindowOpened("UGCBattleVictoryWin");
                });
            }
            finally
            {
                windows.ClearAll();
                UnityEngine.Object.DestroyImmediate(raid.gameObject);
                DebugAsset.Use_localDungeonStaticAssets = false;
                DebugAsset.Use_localUIAssets = false;
            }
            UgcCity.Pump(() => map.TryGetUGCIslandInfo(5, out island) && island.belongType == WorldMapModel.IslandBelongType.Myself);

            bool? stationed = null;
            city.Model<UGCWarModel>().ReqeustStationHero(5, new UGCStationHero(16, 111), _ok => stationed = _ok);
            UgcCity.Pump(() => stationed != null);
            Assert.True(stationed);
            Assert.Equal(111, ((WorldMapModel.UgcResIslandInfo)island).heroId);

            city.ChangeStored("miner", _role => _role.ResIslands[0].TakenAt -= 3600);
            city.Enter("miner");
            UGCCultivateModel cultivate = city.Model<UGCCultivateModel>();
            UgcCity.Pump(() => cultivate.resourceReceivable);
            int gold = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);
            UgcGetResIslandProduceOk produce = null;
            cultivate.RequestCollectResource((_ok, _produce) => produce = _produce);
            UgcCity.Pump(() => produce != null);
            Assert.InRange((int)produce._gold, 600, 610);
            UgcCity.Pump(() => Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) == gold + (int)produce._gold);

            // Its exploitation over (two hours after it was taken), the island leaves the role and
            // the produce left in it waits in its record, collected once (UgcGetRecordResource).
            city.ChangeStored("miner", _role =>
            {
                _role.ResIslands[0].TakenAt -= 3600;
                _role.ResIslands[0].ExploitEnd = _role.ResIslands[0].TakenAt + 7200;
            });
            city.Enter("miner");
            UGCWarModel war = city.Model<UGCWarModel>();
            bool? records = null;
            war.RequestQueryFightRecords(_ok => records = _ok);
            UgcCity.Pump(() => records != null);
            UGCRecord record;
            Assert.True(war.TryGetRecord(war.GetRecordList()[0], out record));
            UGCResIslandExpireRecord expired = Assert.IsType<UGCResIslandExpireRecord>(record);
            Assert.Equal(1200 - (int)produce._gold, expired.resourceValue);
            bool? got = null;
            war.RequestGetRecordResource(expired.sn, _ok => got = _ok);
            UgcCity.Pump(() => got != null);
            Assert.True(got);
            Assert.True(expired.got);
        }

        // The report list's biz, let go as its window closes, no longer hears the shared model's
        // reward event, so a later collection reaches no row of a closed list.
        [Fact]
        public void AClosedReportListHearsNoMoreRewards()
        {
            UGCWarModel war = city.Model<UGCWarModel>();
            UGCRecordListBiz biz = new UGCRecordListBiz();
            int heard = 0;
            biz.RecordRewardReceiveEvent += _id => heard++;
            biz.Dispose();

            FieldInfo field = typeof(UGCWarModel).GetField("RecordRewardReceiveEvent", BindingFlags.Instance | BindingFlags.NonPublic);
            UGCWarModel.UGCWarModelHandler2 received = (UGCWarModel.UGCWarModelHandler2)field.GetValue(war);
            if (received != null)
            {
                received(7);
            }

            Assert.Equal(0, heard);
        }
    }
}
