using System;
using NetClient;
using Tests.Config;
using Tests.Modes;
using Xunit;

namespace Tests.Guild
{
    // The guild war's squad slots through the game's own model and the slot window's biz.
    [Collection("Engine")]
    public class GuildWarSquadTests : IClassFixture<ShippedConfigData>
    {
        readonly ShippedConfigData data;

        public GuildWarSquadTests(ShippedConfigData _data)
        {
            data = _data;
        }

        // In the war's fight stage the leader ("Challenger") kicks the member Rival from squad 1's
        // slot 2 (the kick sends Rival's id): the exit notice empties that slot in the leader's
        // slot list and lowers the squad's count.
        [Fact]
        public void TheLeadersKickEmptiesTheMembersSlot()
        {
            // Set inside the setup callback, which runs while the session is built, so the asserts
            // below can compare against Rival's player id.
            uint rivalId = 0;
            using (ModesSession session = new ModesSession(data, (store, role) =>
            {
                // Unix seconds of this week's Monday at local midnight: DayOfWeek counts Sunday as
                // 0, so (d + 6) % 7 is the days since Monday; a Wednesday gives (3 + 6) % 7 = 2
                // and a Sunday gives 6.
                long week = new DateTimeOffset(DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7))).ToUnixTimeSeconds();
                rivalId = store.FindAccount("rival").Roles[0].PlayerId;
                GameServer.PlayerStore.Guild hawks = store.NewGuild("Hawks", 1);
                hawks.Members.Add(new GameServer.PlayerStore.GuildMember { PlayerId = role.PlayerId, Job = 1 });
                hawks.Members.Add(new GameServer.PlayerStore.GuildMember { PlayerId = rivalId, Job = 4 });
                hawks.WarWeek = week;
                GameServer.PlayerStore.Guild ravens = store.NewGuild("Ravens", 2);
                ravens.Members.Add(new GameServer.PlayerStore.GuildMember { PlayerId = store.FindAccount("raven").Roles[0].PlayerId, Job = 1 });
                ravens.WarWeek = week;
            }, "Rival", "Raven"))
            {
                session.Settings.GuildWarStage = 3;
                session.Settings.FightMatchSeconds = 600;
                GuildCompetitionModel war = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
                // ok is reset to null before each call so that Pump waits for that call's own
                // callback and not for an earlier result.
                bool? ok = null;
                war.QueryGuildFightInfo(x => ok = x);
                ModesSession.Pump(() => ok.HasValue);
                ok = null;
                // Squad 1's team list is loaded before the biz is made and before Rival joins.
                war.QueryGuildFightTeamList(1, x => ok = x);
                ModesSession.Pump(() => ok.HasValue);
                GuildCompetitionCandidateBiz biz = new GuildCompetitionCandidateBiz();
                using (Tests.Social.SocialSession.OtherPlayer rival = new Tests.Social.SocialSession.OtherPlayer(session.Ports.Logic, "rival"))
                {
                    // Rival joins squad 1's slot 2 from his own client; index 1 in the zero-based
                    // slot list below is that slot.
                    Assert.Equal((uint)InCodes.OpOk, rival.Request(OutCodes.GuildFightPrepareJoin, new GuildFightPrepareJoin { _squad_id = 1, _slot = 2 }).Code);
                    // The join reaches this client only as a server notice, so the test pumps
                    // until it shows instead of asserting at once.
                    ModesSession.Pump(() => biz.GetGuildSlotInfoList()[1].player_id == (int)rivalId);
                    Assert.Equal(1, biz.GetSlotNum());
                    Assert.Equal(1, war.SelfResult.count[0]);

                    ok = null;
                    // The kick passes the id read from that slot, which the wait above proved is
                    // Rival's.
                    biz.QueryGuildFightPrepareExit(biz.GetGuildSlotInfoList()[1].player_id, x => ok = x);
                    ModesSession.Pump(() => ok.HasValue);
                    Assert.True(ok);
                    // Pumps again because the exit notice clears the slot, not the kick's own
                    // answer.
                    ModesSession.Pump(() => biz.GetGuildSlotInfoList()[1].player_id == 0);
                    Assert.Equal(0, biz.GetSlotNum());
                    Assert.Equal(0, war.SelfResult.count[0]);
                }
            }
        }
    }
}
