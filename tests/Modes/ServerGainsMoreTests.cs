using System.Collections.Generic;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Modes
{
    // What the arena's fight spends and the tower's sweep gives, through the game's own models
    // logged in to the logic server stand-in, against what the windows show from the shipped
    // config data.
    [Collection("Engine")]
    public class ServerGainsMoreTests : IClassFixture<ShippedConfigData>
    {
        readonly ShippedConfigData data;

        public ServerGainsMoreTests(ShippedConfigData _data)
        {
            data = _data;
        }

        static T Model<T>() where T : class
        {
            return Singleton<PersistentMgr>.Instance.GetInterface<T>();
        }

        static int Gold { get { return Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold); } }

        // An arena fight's begin spends the vigour the opponent's slot shows (RefGeneral
        // SyncArenaChallengeCost 2).
        [Fact]
        public void AnArenaFightsBeginSpendsItsVigour()
        {
            using (ModesSession session = new ModesSession(data))
            {
                AsyncArenaModel arena = (AsyncArenaModel)Model<IAsyncArenaData>();
                bool listed = false;
                arena.RequestOpponentList(ok => listed = ok);
                ModesSession.Pump(() => listed);
                Assert.Equal(30, Singleton<CurrencyMgr>.Instance.Vigor.Value);

                CharacterMgr.Instance.PvpRefreshNum.Value = 5;
                OpponentInfo opponent = arena.GetOpponentList()[0];
                arena.SetChallengerRank(opponent);
                arena.RequestChallengerInformation();
                ModesSession.Pump(() => arena.GetChallengerTeaminfo().OpponentName == opponent.name);
                ModesSession.Pump(() => Singleton<CurrencyMgr>.Instance.Vigor.Value == 28);
                Assert.Equal(28u, session.Stored("Challenger").Vigour);
            }
        }

        // Floor 1 won with two stars (500 first-pass gold, 100 and 200 of its stars), the tower
        // reset and swept: the sweep passes floor 1 again with its two best stars and gives their
        // 100 and 200 gold (RefTower 1), in the result window's list and in the gold.
        [Fact]
        public void ASweptFloorGivesItsBestStarsRewards()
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
                // Each request waits for its own answer: the tower's requests share one callback.
                done = false;
                tower.TowerFightWin(2, ok => done = ok, new List<PlayerBattleData>(), new List<FightDataCheatCheck>());
                ModesSession.Pump(() => done && Gold == 800);
                done = false;
                tower.TowerRequireReset(ok => done = ok);
                ModesSession.Pump(() => done);

                done = false;
                tower.TowerRequireSweep(ok => done = ok);
                ModesSession.Pump(() => done && Gold == 1100);
                List<TowerResulInfo> swept = tower.GetTowerResulInfoList();
                Assert.Single(swept);
                Assert.Equal(new uint[] { 100, 200 }, swept[0].item._item_set.FindAll(i => i._item_id == (ushort)ItemType.Gold).ConvertAll(i => i._quantity).ToArray());
                Assert.Equal(1100u, session.Stored("Challenger").Gold);
            }
        }
    }
}
