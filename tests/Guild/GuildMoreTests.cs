using System;
using System.Linq;
using NetClient;
using Tests.Config;
using Tests.Modes;
using Xunit;

namespace Tests.Guild
{
    // More guild jobs through the game's own models and bizes: the player ("Challenger") in a
    // guild the server's data holds before the login, its leader or member "Rival".
    [Collection("Engine")]
    public class GuildMoreTests : IClassFixture<ShippedConfigData>
    {
        readonly ShippedConfigData data;

        public GuildMoreTests(ShippedConfigData _data)
        {
            data = _data;
        }

        static T Model<T>() where T : class
        {
            return Singleton<PersistentMgr>.Instance.GetInterface<T>();
        }

        static bool Ask(Action<Action<bool>> _request)
        {
            bool? ok = null;
            _request(x => ok = x);
            ModesSession.Pump(() => ok.HasValue);
            return ok.Value;
        }

        // A guild of the player (job _job) and Rival (the other job), Rival last seen long ago.
        static GameServer.PlayerStore.Guild Lions(GameServer.PlayerStore _store, GameServer.PlayerStore.Role _player, int _job)
        {
            GameServer.PlayerStore.Guild lions = _store.NewGuild("Lions", 1);
            lions.Members.Add(new GameServer.PlayerStore.GuildMember { PlayerId = _player.PlayerId, Job = _job });
            lions.Members.Add(new GameServer.PlayerStore.GuildMember { PlayerId = _store.FindAccount("rival").Roles[0].PlayerId, Job = _job == 1 ? 4 : 1 });
            return lions;
        }

        // While the leader is in the world the member's impeachment is refused; the leader
        // gone (away longer than guildLeaderOfflineTime), the member takes the lead and the leader
        // becomes a normal member, as the open window's rows hear (by name) and the next guild
        // info shows.
        [Fact]
        public void AMemberImpeachesTheLeaderOnlyWhenTheLeaderIsAway()
        {
            using (ModesSession session = new ModesSession(data, (store, role) => Lions(store, role, 4), "Rival"))
            {
                GuildModel guild = Model<GuildModel>();
                int me = Singleton<CharacterMgr>.Instance.PlayerId.Value;
                Assert.True(Ask(guild.RequestQueryGuildInfo));
                int rival = guild.GetAllGuildMember().First(id => id != me);
                using (new Tests.Social.SocialSession.OtherPlayer(session.Ports.Logic, "rival"))
                {
                    Assert.False(Ask(new GuildBaseInfoBiz().RequestGuildAccuseLeader));
                }
                System.Collections.Generic.List<object> heard = new System.Collections.Generic.List<object>();
                BroadcastCallBack hear = _names => heard.AddRange(_names);
                WinMsg.RegisterMsg(WinMsgType.GuildMemberChange, hear);
                // The server sees the leader's connection close.
                DateTime until = DateTime.Now.AddSeconds(5);
                bool ok;
                while (!(ok = Ask(new GuildBaseInfoBiz().RequestGuildAccuseLeader)) && DateTime.Now < until)
                {
                    System.Threading.Thread.Sleep(50);
                }
                Assert.True(ok);
                Assert.Equal(new object[] { guild.GetGuildMemberData(rival).PlayerName, Singleton<CharacterMgr>.Instance.TeamName.Value }, heard);
                WinMsg.UnregisterMsg(WinMsgType.GuildMemberChange, hear);
                Assert.True(Ask(guild.RequestQueryGuildInfo));
                Assert.Equal(GuildJob.President, guild.GetGuildMemberData(me).Job);
                Assert.Equal(GuildJob.Normal, guild.GetGuildMemberData(rival).Job);
            }
        }

        // The war's fights the server ran are its records ("red:blue" by the side that won,
        // the fight stage's round), and the guilds signed up this week stand by the fights they won.
        [Fact]
        public void TheWarListsItsFightsAndTheGuildsByWins()
        {
            using (new ModesSession(data, (store, role) =>
            {
                DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
                GameServer.PlayerStore.Guild lions = Lions(store, role, 1);
                lions.WarWeek = new DateTimeOffset(monday).ToUnixTimeSeconds();
                GameServer.PlayerStore.Guild ravens = store.NewGuild("Ravens", 2);
                ravens.Members.Add(lions.Members[1]);
                lions.Members.RemoveAt(1);
                ravens.WarWeek = lions.WarWeek;
                store.GuildWarRecords.Add(new GameServer.PlayerStore.GuildWarRecord { Id = 1, Stage = 2, RedId = lions.Id, BlueId = ravens.Id, RedName = "Lions", BlueName = "Ravens", BlueWon = true });
            }, "Rival"))
            {
                GuildCompetitionModel war = Model<GuildCompetitionModel>();
                Assert.True(Ask(war.QueryGuildFightRecordList));
                GuildFightRecord record = Assert.Single(war.GuildFightRecordList);
                Assert.Equal(new object[] { "Lions", "Ravens", 0, 1, 2 }, new object[] { record.redname, record.bluename, record.redresult, record.blueresult, record.stage });
                Assert.True(Ask(war.QueryGuildFightRankList));
                Assert.Equal(new[] { "Ravens:1", "Lions:0" }, war.GetCompetitionAgainstList().Select(g => g.guildName + ":" + g.score));
            }
        }

        // The leader buys the day's 10 skill badges with 100 of the guild's fund (10 a
        // badge); the fund and the badges come as notifies, which the open guild window hears,
        // the guild info counts the day's exchanges, so none is left, and the server refuses one
        // more.
        [Fact]
        public void TheLeaderBuysSkillBadgesWithTheFundUpToTheDaysLimit()
        {
            using (new ModesSession(data, (store, role) => Lions(store, role, 1).Fund = 100, "Rival"))
            {
                GuildModel guild = Model<GuildModel>();
                Assert.True(Ask(guild.RequestQueryGuildInfo));
                GuildBaseInfoBiz biz = new GuildBaseInfoBiz();
                biz.InitUpgradeWin();
                Assert.Equal(10, biz.curmaxExchangeNum);
                Assert.Equal(100, biz.CalculateTotalPrice());
                int heard = 0;
                BroadcastCallBack hear = _ => heard++;
                WinMsg.RegisterMsg(WinMsgType.GuildMoneyChange, hear);
                WinMsg.RegisterMsg(WinMsgType.GuildSkillBadgeChange, hear);
                Assert.True(Ask(biz.GuildSkillMedalExchange));
                ModesSession.Pump(() => guild.GetGuildBaseData().GuildFund == 0 && guild.GetGuildBaseData().SkillMedal == 10 && heard == 2);
                WinMsg.UnregisterMsg(WinMsgType.GuildMoneyChange, hear);
                WinMsg.UnregisterMsg(WinMsgType.GuildSkillBadgeChange, hear);
                Assert.Equal(2, heard);
                Assert.True(Ask(guild.RequestQueryGuildInfo));
                Assert.Equal(10, Model<GuildCultivateModel>().DayGuildSkillExchange);
                biz.InitUpgradeWin();
                Assert.Equal(0, biz.curmaxExchangeNum);
                InCodes? answer = null;
                ProtoSender.Send_GuildSkillMedalExchange(1, (s, r) => answer = r.InCode);
                ModesSession.Pump(() => answer.HasValue);
                Assert.Equal(InCodes.OpNg, answer.Value);
            }
        }

        // The leader's prayer chest gives each member a gift (its red point); with the one
        // it had, two are listed. Opening one gives RefGuildGift 1's reward (100 gold) and a
        // fragment to the guild's chest; opening all fills the chest (10 fragments), which opens
        // and gives a new gift.
        [Fact]
        public void APrayerChestGivesGiftsThatOpenOneAndAll()
        {
            using (new ModesSession(data, (store, role) =>
            {
                GameServer.PlayerStore.Guild lions = Lions(store, role, 1);
                lions.ChestShard = 8;
                lions.Members[0].Gifts.Add(new GameServer.PlayerStore.GuildGiftEntry { FromType = 1, FromValue = lions.Members[1].PlayerId, PlayerName = "Rival" });
                role.Gold = 1000;
            }, "Rival"))
            {
                GuildModel guild = Model<GuildModel>();
                GuildCultivateModel chest = Model<GuildCultivateModel>();
                Assert.True(Ask(guild.RequestQueryGuildInfo));
                Assert.True(Ask(_cb => guild.GuildToBless(1, _cb)));
                Assert.True(Ask(guild.QueryGuildBlessAward));
                ModesSession.Pump(() => chest.guildChestRedpoint);
                Assert.True(Ask(chest.RequestQueryChestInfo));
                GuildChestBiz biz = new GuildChestBiz();
                Assert.Equal(2, biz.guildGiftCount);
                int gold = Singleton<CurrencyMgr>.Instance.GoldCount.Value;
                Assert.True(Ask(_cb => biz.RequestOpenGift(biz.giftList[0], _cb)));
                ModesSession.Pump(() => Singleton<CurrencyMgr>.Instance.GoldCount.Value == gold + 100);
                Assert.Equal(9, biz.giftBox.shard);
                Assert.True(Ask(biz.RequestOpenAllGift));
                ModesSession.Pump(() => Singleton<CurrencyMgr>.Instance.GoldCount.Value == gold + 200);
                Assert.Equal(0, biz.giftBox.shard);
                Assert.Equal(2, biz.guildChest.exp);
                Assert.Equal(1, biz.guildGiftCount);
            }
        }
    }
}
