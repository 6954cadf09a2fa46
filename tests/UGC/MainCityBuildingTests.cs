using System;
using System.Collections.Generic;
using System.Threading;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.UGC
{
    // The main city's buildings through the game's MainCityModel and BuildingUpgradeBiz, the
    // requests reaching the logic server stand-in, which keeps the buildings and hands them back in
    // the EnterWorld snapshot (_bldgs_info and the timers of _timer_set).
    [Collection("Engine")]
    public class MainCityBuildingTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        private readonly UgcCity city;

        public MainCityBuildingTests(ShippedConfigData _data)
        {
            city = new UgcCity(_data);
            city.Settings.StartLevel = 10;
        }

        public void Dispose()
        {
            city.Dispose();
        }

        private BuildingData Hall
        {
            get { return city.Model<MainCityModel>().GetBuildingData(BuildingType.AdministrationHall); }
        }

        private void Unlock(int _id)
        {
            bool unlocked = false;
            city.Model<MainCityModel>().RequestBuildingUnLock((ushort)_id, () => unlocked = true);
            UgcCity.Pump(() => unlocked);
        }

        // A new role has the Hero Hall the first draw needs and the rest unbuilt; the hall it
        // unlocks is level 1 at once and again in the next login's snapshot.
        [Fact]
        public void AnUnlockedBuildingComesBackInTheSnapshot()
        {
            city.CreateRole("mason", "Mason");
            city.Enter("mason");
            MainCityModel model = city.Model<MainCityModel>();
            Assert.Equal(1, model.GetBuildingData(BuildingType.HeroHall).level.Value);
            Assert.Equal(0, Hall.level.Value);

            Unlock(1);
            Assert.Equal(1, Hall.level.Value);

            Hall.level.Value = 0;
            city.Enter("mason");
            Assert.Equal(1, Hall.level.Value);
        }

        // The upgrade takes the level's gold and crystal, starts the countdown of the level's
        // TimeCost and the scaffold (BuildingStartUpgrade, which BuildingController listens to);
        // the server's timer brings the countdown back at the next login; the fast finish for
        // diamonds (4 for ten minutes) raises the level; then the next level's gold is short.
        [Fact]
        public void AnUpgradeCountsDownAndFinishesForDiamonds()
        {
            city.CreateRole("mason", "Mason");
            city.Enter("mason");
            Unlock(1);
            List<int> started = new List<int>();
            BroadcastCallBack onStart = _objs => started.Add((int)_objs[0]);
            MsgSender.RegisterMsg(SendType.BuildingStartUpgrade, onStart);
            try
            {
                BuildingUpgradeBiz biz = new BuildingUpgradeBiz(Hall);
                int error;
                Assert.True(biz.CheckUpgradable(out error));
                bool upgraded = false;
                biz.RequestUpGrade(() => upgraded = true);
                UgcCity.Pump(() => upgraded && Singleton<CurrencyMgr>.Instance.GoldCount.Value == 500);
                Assert.Equal(300, Singleton<CurrencyMgr>.Instance.CrystalCount.Value);
                Assert.True(Hall.isUpgrading.Value);
                Assert.Equal(600, Hall.upGradeRemainTime.Value);
                Assert.Equal(new List<int> { 1 }, started);

                Hall.upGradeRemainTime.Value = 0;
                city.Enter("mason");
                Assert.Equal(1, Hall.level.Value);
                Assert.InRange(Hall.upGradeRemainTime.Value, 590, 600);

                bool finished = false;
                biz.RequestFastUpGrade(1, () => finished = true);
                UgcCity.Pump(() => finished && Singleton<CurrencyMgr>.Instance.DiamondCount.Value == 96);
                Assert.Equal(2, Hall.level.Value);
                Assert.False(Hall.isUpgrading.Value);

                Assert.False(biz.CheckUpgradable(out error));
                Assert.Equal(3, error);
            }
            finally
            {
                MsgSender.UnregisterMsg(SendType.BuildingStartUpgrade, onStart);
            }
        }

        // BuildingTimer counts the upgrade down by the wall clock once a second and raises the
        // level when it ends, telling the windows (BuildingUpgradeComplete).
        [Fact]
        public void TheCountdownsEndRaisesTheLevel()
        {
            Hall.level.Value = 1;
            Hall.upGradeRemainTime.Value = 1;
            List<int> completed = new List<int>();
            BroadcastCallBack onComplete = _objs => completed.Add((int)_objs[0]);
            MsgSender.RegisterMsg(SendType.BuildingUpgradeComplete, onComplete);
            try
            {
                Singleton<BuildingTimer>.Instance.Init();
                Thread.Sleep(1300);
                UnityEngine.Engine.RunSeconds(1.1f);
                Assert.Equal(2, Hall.level.Value);
                Assert.Equal(0, Hall.upGradeRemainTime.Value);
                Assert.Equal(new List<int> { 1 }, completed);
            }
            finally
            {
                Singleton<BuildingTimer>.Instance.UnInit();
                MsgSender.UnregisterMsg(SendType.BuildingUpgradeComplete, onComplete);
            }
        }

        // Four ticks of about 1.3 s each take about 5.2 s off a 10 s upgrade: 5 whole seconds,
        // the fractions carried over rather than dropped at each tick.
        [Fact]
        public void TheCountdownKeepsPaceWithTheWallClock()
        {
            Hall.level.Value = 1;
            Hall.upGradeRemainTime.Value = 10;
            Singleton<BuildingTimer>.Instance.Init();
            try
            {
                for (int i = 0; i < 4; i++)
                {
                    Thread.Sleep(1300);
                    UnityEngine.Engine.RunSeconds(1.1f);
                }
                Assert.Equal(5, Hall.upGradeRemainTime.Value);
            }
            finally
            {
                Singleton<BuildingTimer>.Instance.UnInit();
            }
        }

        // Heroes stationed for the short mode stay the mode's four hours; the server keeps them,
        // so the next login's snapshot shows the station running with its hero; once its time is
        // over the snapshot shows it settled and the reward empties the building.
        [Fact]
        public void AStationRunsAndItsRewardEmptiesTheBuilding()
        {
            city.CreateRole("mason", "Mason");
            city.Enter("mason");
            Unlock(1);
            bool? stationed = null;
            city.Model<MainCityModel>().RequestBuildingStation(1, 111, 0, 0, 0, StationType.Short, _ok => stationed = _ok);
            UgcCity.Pump(() => stationed != null);
            Assert.True(stationed);
            Assert.Equal(BuildingStationState.Stationing, Hall.stationState);
            Assert.Equal(4 * 3600, Hall.stationReduceTime);

            Hall.stationReduceTime = 0;
            Hall.hero01 = 0;
            city.Enter("mason");
            Assert.Equal(BuildingStationState.Stationing, Hall.stationState);
            Assert.InRange(Hall.stationReduceTime, 4 * 3600 - 10, 4 * 3600);
            Assert.Equal(111, Hall.hero01);

            city.ChangeStored("mason", _role => _role.Buildings.Find(b => b.Id == 1).StationEnd = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1);
            city.Enter("mason");
            Assert.Equal(BuildingStationState.HadSettled, Hall.stationState);
            bool? rewarded = null;
            city.Model<MainCityModel>().RequestGetStationReward(1, _ok => rewarded = _ok);
            UgcCity.Pump(() => rewarded != null);
            Assert.True(rewarded);
            Assert.Equal(BuildingStationState.Vacant, Hall.stationState);
        }

        // A station that ended before the login: BuildingTimer's countdown end takes the
        // snapshot's settled station to its reward; the reward is what the station window
        // promises: the hall's gold for one hero (RefProductBuildingRank 1001: 100, the short
        // mode's fix 1) and the hero's shards, 1 to 2 for one hero in the short mode
        // (RefBuildingRandomRewardConfig 100).
        [Fact]
        public void AStationEndedBeforeTheLoginGivesThePromisedReward()
        {
            city.CreateRole("mason", "Mason");
            city.Enter("mason");
            Unlock(1);
            bool? stationed = null;
            city.Model<MainCityModel>().RequestBuildingStation(1, 111, 0, 0, 0, StationType.Short, _ok => stationed = _ok);
            UgcCity.Pump(() => stationed != null);
            city.ChangeStored("mason", _role => _role.Buildings.Find(b => b.Id == 1).StationEnd = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1);
            city.Enter("mason");
            Assert.Equal(BuildingStationState.HadSettled, Hall.stationState);
            Singleton<BuildingTimer>.Instance.Init();
            try
            {
                Thread.Sleep(1100);
                UnityEngine.Engine.RunSeconds(1.1f);
                Assert.Equal(BuildingStationState.Award, Hall.stationState);
            }
            finally
            {
                Singleton<BuildingTimer>.Instance.UnInit();
            }

            int gold = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);
            int shards = Singleton<ItemManager>.Instance.GetItemNum(1911);
            bool? rewarded = null;
            city.Model<MainCityModel>().RequestGetStationReward(1, _ok => rewarded = _ok);
            UgcCity.Pump(() => rewarded != null && Singleton<ItemManager>.Instance.GetItemNum(1911) != shards);
            Assert.True(rewarded);
            Assert.Equal(gold + 100, Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold));
            Assert.InRange(Singleton<ItemManager>.Instance.GetItemNum(1911) - shards, 1, 2);
        }
    }
}
