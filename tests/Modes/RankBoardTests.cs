using System;
using System.Collections.Generic;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Modes
{
    // The rank window's boards and the melee's daily tasks through the game's own models
    // (GeneralRankModel, RedemptionMode), logged in to the logic server stand-in.
    [Collection("Engine")]
    public class RankBoardTests : IClassFixture<ShippedConfigData>
    {
        readonly ShippedConfigData data;

        public RankBoardTests(ShippedConfigData _data)
        {
            data = _data;
        }

        static List<string> Names(List<GeneralRankInfo> _rows)
        {
            return _rows.ConvertAll(r => r.name);
        }

        // Ashe (level 25, hero 120 besides 111) passed tower floor 2 and won 2 stars with a melee
        // score of 50; the player (level 20) won 3 stars with a score of 80 and passed floor 1.
        // Each board lists both by its own measure, with the player's place; a row's check loads
        // that role's heroes; the cross-server board's second page is empty (its end).
        [Fact]
        public void BoardsListTheRolesByTheirMeasureAndARowShowsItsHeroes()
        {
            using (ModesSession session = new ModesSession(data, (store, me) =>
            {
                GameServer.PlayerStore.Role ashe = store.FindAccount("ashe").Roles[0];
                ashe.Level = 25;
                ashe.Heroes.Add(new GameServer.PlayerStore.Hero { Id = 120, Level = 7 });
                ashe.StageStars[101] = 3;
                ashe.TowerBestStars[1] = 3;
                ashe.TowerBestStars[2] = 1;
                ashe.FreePvPScore = 50;
                me.StageStars[101] = 7;
                me.TowerBestStars[1] = 2;
                me.FreePvPScore = 80;
            }, "Ashe"))
            {
                IGeneralRank rank = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
                Func<Action<Action<bool>>, List<GeneralRankInfo>, List<GeneralRankInfo>> load = (query, rows) =>
                {
                    bool? loaded = null;
                    query(ok => loaded = ok);
                    ModesSession.Pump(() => loaded != null);
                    Assert.True(loaded);
                    return rows;
                };
                List<GeneralRankInfo> stars = load(rank.QueryCustomPass, rank.GetCustomPass());
                Assert.Equal(new[] { "Challenger", "Ashe" }, Names(stars));
                Assert.Equal(new[] { 3, 2 }, stars.ConvertAll(r => r.layer));
                Assert.Equal(1, rank.GetmyRank());
                Assert.Equal(new[] { "Ashe", "Challenger" }, Names(load(rank.QueryClimbingtower, rank.GetClimbingtower())));
                Assert.Equal(2, rank.GetmyRank());
                Assert.Equal(1, rank.GetmyScore());
                Assert.Equal(new[] { "Ashe", "Challenger" }, Names(load(rank.QueryLevelRank, rank.GetLevelRankList())));
                Assert.Equal(new[] { "Ashe", "Challenger" }, Names(load(rank.QueryBossRank, rank.GetBossRank())));
                List<GeneralRankInfo> melee = load(rank.QueryMeleeRank, rank.GetMeleeRankList());
                Assert.Equal(new[] { "Challenger", "Ashe" }, Names(melee));
                Assert.Equal(111, melee[1].icon);

                bool? shown = null;
                rank.ShowTeamInfo(melee[1], ok => shown = ok);
                ModesSession.Pump(() => shown != null);
                Assert.True(shown);
                Assert.Equal(new[] { 111, 120 }, rank.GetTeamInfo().ConvertAll(h => h.heroID));
                Assert.Equal(7, rank.GetTeamInfo()[1].level);

                Assert.Equal(new[] { "Challenger", "Ashe" }, Names(load(cb => rank.QueryGetCrossMeleeRank(0, cb), rank.GetCrossMeleeRankList())));
                bool? more = null;
                rank.QueryGetCrossMeleeRank(1, ok => more = ok);
                ModesSession.Pump(() => more != null);
                Assert.False(more);
                Assert.Equal(2, rank.GetCrossMeleeRankList().Count);
            }
        }

        // With one melee fight today, the first task (1 fight) is met and the second (3) is not:
        // the second's claim is refused (the client only logs it: its claim goes first, so the
        // first's answer comes after it), the first's gives its gold once and leaves the list.
        [Fact]
        public void AMetMeleeTaskIsClaimedOnceAndAnUnmetOneIsRefused()
        {
            using (ModesSession session = new ModesSession(data, me =>
            {
                me.ModesDay = DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay;
                me.MeleeFightsToday = 1;
            }))
            {
                RedemptionMode tasks = Singleton<PersistentMgr>.Instance.GetInterface<RedemptionMode>();
                bool listed = false;
                tasks.QueryFreePvPQueryDailyTask(ok => listed = ok);
                ModesSession.Pump(() => listed);
                Assert.Equal(1, tasks.GetFreePvPDailyTaskDic()[1].progress);
                Assert.Equal(1, tasks.GetFreePvPDailyTaskDic()[2].progress);

                bool claimed = false;
                tasks.QueryFreePvPDailyTaskRewards(2, ok => claimed = ok);
                tasks.QueryFreePvPDailyTaskRewards(1, ok => claimed = ok);
                ModesSession.Pump(() => claimed && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) == 1000);
                Assert.Equal(1000u, tasks.GetFreePvPDailyTaskRewardsItemBatch()._item_set[0]._quantity);
                Assert.Equal(new[] { 1 }, session.Stored("Challenger").MeleeTasksGot);

                listed = false;
                tasks.QueryFreePvPQueryDailyTask(ok => listed = ok);
                ModesSession.Pump(() => listed);
                Assert.Equal(new[] { 2 }, new List<int>(tasks.GetFreePvPDailyTaskDic().Keys));
            }
        }
    }
}
