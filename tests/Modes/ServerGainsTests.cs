using System;
using System.Collections.Generic;
using NetClient;
using Tests.Config;
using Tests.Shop;
using Xunit;

namespace Tests.Modes
{
    // What the modes, the guild prayer and the gold draw spend and give, through the game's own
    // models logged in to the logic server stand-in, against what the windows show from the
    // shipped config data.
    [Collection("Engine")]
    public class ServerGainsTests : IClassFixture<ShippedConfigData>
    {
        readonly ShippedConfigData data;

        public ServerGainsTests(ShippedConfigData _data)
        {
            data = _data;
        }

        static T Model<T>() where T : class
        {
            return Singleton<PersistentMgr>.Instance.GetInterface<T>();
        }

        static int Gold { get { return Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold); } }

        // A new role alone on its server: the arena window fills its three opponent slots, the
        // server's own fighters at ranks 1-3 above the role's 4; a fight won over rank 3 takes it.
        [Fact]
        public void ANewRoleAloneOnItsServerHasThreeOpponentsAndAWinMovesItsRank()
        {
            using (ModesSession session = new ModesSession(data))
            {
                AsyncArenaModel arena = (AsyncArenaModel)Model<IAsyncArenaData>();
                bool listed = false;
                arena.RequestOpponentList(ok => listed = ok);
                ModesSession.Pump(() => listed);
                Assert.Equal(4, arena.GetMyRank());
                List<OpponentInfo> opponents = arena.GetOpponentList();
                Assert.Equal(new[] { 3, 2, 1 }, opponents.ConvertAll(o => o.rank).ToArray());
                UnityEngine.Transform win = Singleton<UIWindowController>.Instance.GetWindowGameObject("AsyncArenaWin").transform;
                Assert.Equal("1", win.Find("Go_Content/Go_TargetInfo/OpponentInfoRect/Go_OpponentInfoRoot/Go_Target_Win_AsyncArena_2/Go_Rank/Txt_RankNum")
                    .GetComponent<UnityEngine.UI.Text>().text);

                CharacterMgr.Instance.PvpRefreshNum.Value = 5;
                arena.SetChallengerRank(opponents[0]);
                arena.RequestChallengerInformation();
                ModesSession.Pump(() => arena.GetChallengerTeaminfo().OpponentName == opponents[0].name);
                arena.Send_GetResult(PVPCompleteType.AttackerWin, new List<PlayerBattleData>(), new List<FightDataCheatCheck>());
                ModesSession.Pump(() => arena.GetMyRank() == 3);
                Assert.Equal(3u, session.Stored("Challenger").ArenaRank);
            }
        }

        // Floor 1 won with two stars gives what the tower window lists for it (RefTower 1: the
        // first pass's 500 gold, the first and second stars' 100 and 200); the one-star reward
        // taken gives its 100 gold (RefTowerStarReward 1).
        [Fact]
        public void AWonFloorAndATakenStarRewardGiveTheirGold()
        {
            using (ModesSession session = new ModesSession(data))
            {
                TowerModel tower = (TowerModel)Model<ITowerModel>();
                bool done = false;
                tower.RequestTowerInfo(ok => done = ok);
                ModesSession.Pump(() => done);
                done = false;
                tower.TowerBeginFight(1, ok => done = ok);
                ModesSession.Pump(() => done);
                tower.TowerFightWin(2, ok => { }, new List<PlayerBattleData>(), new List<FightDataCheatCheck>());
                ModesSession.Pump(() => Gold == 800);

                tower.TowerQueryGainStarReward(1, ok => { });
                ModesSession.Pump(() => Gold == 900);
                Assert.Equal(900u, session.Stored("Challenger").Gold);
            }
        }

        // A duel's begin spends the vigour the duel window shows (RefGeneral VigorDuelistAttackCost 5).
        [Fact]
        public void TheDuelsBeginSpendsItsVigour()
        {
            using (ModesSession session = new ModesSession(data))
            {
                Assert.Equal(30, Singleton<CurrencyMgr>.Instance.Vigor.Value);
                Model<IDuelistModel>().JoinFightQueue();
                ModesSession.Pump(() => Singleton<CurrencyMgr>.Instance.Vigor.Value == 25);
                Assert.Equal(25u, session.Stored("Challenger").Vigour);
            }
        }

        // A prayer of the first kind costs what the prayer window shows (RefGeneral
        // GuildPrayCostQuantity: 100 gold) and gives its tooltip's guild medals (RefGuildGoddess 1:
        // 10). Two of the guild's members prayed today already: this third prayer opens the
        // chests of RefGuildLevel 1's prayRequirement 1 and 3, not the one of 5.
        [Fact]
        public void APrayerCostsAndGivesWhatItsWindowShowsAndTheChestsOpenAtTheirCounts()
        {
            using (ModesSession session = new ModesSession(data, (_store, _role) =>
            {
                _role.Gold = 1000;
                GameServer.PlayerStore.Guild guild = _store.NewGuild("Owls", 1);
                guild.Members.Add(new GameServer.PlayerStore.GuildMember { PlayerId = _role.PlayerId, Job = 1 });
                guild.BlessDay = GameServer.PlayerStore.Today();
                guild.BlessTimes = 2;
            }))
            {
                GuildModel guild = Model<GuildModel>();
                bool? ok = null;
                guild.RequestQueryGuildInfo(x => ok = x);
                ModesSession.Pump(() => ok.HasValue);
                ok = null;
                guild.GuildQueryBlessInfo(x => ok = x);
                ModesSession.Pump(() => ok.HasValue);
                ok = null;
                guild.GuildToBless(1, x => ok = x);
                ModesSession.Pump(() => ok == true && Gold == 900 && Singleton<CurrencyMgr>.Instance.GuildMedal.Value == 10);
                Assert.Equal(3, guild.GuildBless.BlessTimes);

                for (int chest = 1; chest <= 3; chest++)
                {
                    ok = null;
                    guild.QueryGuildBlessAward(x => ok = x);
                    ModesSession.Pump(() => ok.HasValue);
                    Assert.Equal(chest < 3, ok.Value);
                }
                Assert.Equal(2, guild.GuildBless.BlessAwardProgress);
            }
        }

        // A paid gold ten-draw spends what its button shows (LuckDrawBiz's gold cost: ten summon
        // scrolls), on the server and in the backpack.
        [Fact]
        public void AGoldTenDrawSpendsWhatItsButtonShows()
        {
            using (new ShopSession(data, r => { r.Items[3001] = 12; r.GoldFreeAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 200; }))
            {
                LuckDrawBiz biz = new LuckDrawBiz(Model<LuckDrawModel>().GetLuckDrawData());
                LuckDrawBiz.LuckDrawCost cost = biz.CalculateGoldLuckDrawCost(10);
                Assert.Equal(3001, cost.id);
                Assert.True(biz.GoldLuckDraw(10, false));
                ShopSession.Pump(() => !biz.isServerQuiring);
                Assert.Equal(12 - cost.num, Singleton<ItemManager>.Instance.GetItemNum(3001));
            }
        }
    }
}
