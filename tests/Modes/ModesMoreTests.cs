using System.Collections.Generic;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Modes
{
    // Boss attempts bought, the boss room's chat, raid protection and the campaign's bonus drop,
    // through the game's own models and windows, logged in to the logic server stand-in.
    [Collection("Engine")]
    public class ModesMoreTests : IClassFixture<ShippedConfigData>
    {
        readonly ShippedConfigData data;

        public ModesMoreTests(ShippedConfigData _data)
        {
            data = _data;
        }

        static T Model<T>() where T : class
        {
            return Singleton<PersistentMgr>.Instance.GetInterface<T>();
        }

        static int Diamonds()
        {
            return Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
        }

        // The hall's 3 daily attempts; one bought (RefGeneral bossRewardTimesCost[0]: 50 diamonds)
        // makes 4, which the server's game info then answers too; VIP 0 buys one a day
        // (RefVip bossPurchaseTimes), so a second buy is refused.
        [Fact]
        public void ABoughtBossAttemptCountsAndTheVipLimitHolds()
        {
            using (ModesSession session = new ModesSession(data, _role => _role.Diamond = 100))
            {
                BossChallengeModel boss = Model<BossChallengeModel>();
                bool done = false;
                boss.RequestQueryBossChallengeInfo(ok => done = ok);
                ModesSession.Pump(() => done);
                Assert.Equal(3, boss.bossChallengeRemindTimes);

                bool? bought = null;
                boss.RequestBuyChallengeTimes(ok => bought = ok);
                ModesSession.Pump(() => bought != null && Diamonds() == 50);
                Assert.True(bought);
                Assert.Equal(4, boss.bossChallengeRemindTimes);

                bought = null;
                boss.RequestBuyChallengeTimes(ok => bought = ok);
                ModesSession.Pump(() => bought != null);
                Assert.False(bought);

                done = false;
                boss.RequestQueryBossChallengeInfo(ok => done = ok);
                ModesSession.Pump(() => done);
                Assert.Equal(4, boss.bossChallengeRemindTimes);
                Assert.Equal(1, boss.bossChallengeBuyTimes);
                Assert.Equal(50u, session.Stored("Challenger").Diamond);
            }
        }

        // The leader's line in the room reaches the member once (the leader's channel keeps its
        // own line); the member's line reaches the leader's room channel.
        [Fact]
        public void ALineSaidInTheBossRoomReachesTheOtherMember()
        {
            using (ModesSession session = new ModesSession(data, "Mate"))
            {
                BossChallengeModel boss = Model<BossChallengeModel>();
                ChatModel chat = Model<ChatModel>();
                chat.CleanRoomChat();
                bool done = false;
                boss.RequestQueryBossChallengeInfo(ok => done = ok);
                ModesSession.Pump(() => done);
                done = false;
                boss.RequestCreateRoom(1, 2, 1, ok => done = ok);
                ModesSession.Pump(() => done);

                using (Tests.Social.SocialSession.OtherPlayer mate = new Tests.Social.SocialSession.OtherPlayer(session.Ports.Logic, "mate"))
                {
                    Assert.Equal((uint)InCodes.Boss2JoinTeamOk, mate.Request(OutCodes.Boss2JoinTeam, new Boss2JoinTeam { _leader_id = 10002 }).Code);
                    BossChallengeTeammate joined = null;
                    ModesSession.Pump(() => boss.TryGetTeammateByPlayerId(10001, out joined));

                    bool? said = null;
                    chat.RoomAddChat(new ChatData("Ready when you are", ChatType.RoomChat), ok => said = ok);
                    ModesSession.Pump(() => said != null);
                    Assert.True(said);
                    Boss2TeamSayNotify heard = GameServer.LogicConnection.Unpack<Boss2TeamSayNotify>(mate.Notify(InCodes.Boss2TeamSayNotify));
                    Assert.Equal("Ready when you are", heard._content);
                    Assert.Equal(10002u, heard._player_id);

                    Assert.Equal((uint)InCodes.OpOk, mate.Request(OutCodes.Boss2TeamSay, new Boss2TeamSay { _content = "Go" }).Code);
                    ModesSession.Pump(() => chat.GetRoomChannel().Count == 2);
                    Assert.Equal("Go", chat.GetRoomChannel()[1].ChatContent);
                    Assert.Equal("Mate", chat.GetRoomChannel()[1].PlayerName);
                }
                chat.CleanRoomChat();
            }
        }

        // The raid window's protection: the first token, held, is used up (no diamonds); used
        // again without one it costs its price (RefRobProtection 231: 1 hour, 20 diamonds) and adds
        // its hour. Dara then finds no holder of the player's shard 2511 to raid.
        [Fact]
        public void ProtectionUsesATokenOrDiamondsAndHidesTheRoleFromRaids()
        {
            using (ModesSession session = new ModesSession(data, _role => { _role.Items[231] = 1; _role.Diamond = 100; }, "Dara"))
            {
                try
                {
                    Assert.True(QuicklySkipProcessor.GotoRob());
                    ModesSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("RobWin"));
                    UnityEngine.GameObject rob = Singleton<UIWindowController>.Instance.GetWindowGameObject("RobWin");
                    rob.transform.Find("Go_Rob/Btn_Warfree").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    ModesSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("RobAvoidWarWin"));
                    UnityEngine.UI.Button use = Singleton<UIWindowController>.Instance.GetWindowGameObject("RobAvoidWarWin").transform
                        .Find("Go_RobWarFree/Go_WarFreeType/Item0/Btn_Use").GetComponent<UnityEngine.UI.Button>();

                    use.onClick.Invoke();
                    ModesSession.Pump(() => RobBiz.avoidWarTime > 0 && Singleton<ItemManager>.Instance.GetItemNum(231) == 0);
                    Assert.InRange(RobBiz.avoidWarTime, 3590f, 3600f);
                    Assert.Equal(100, Diamonds());

                    use.onClick.Invoke();
                    ModesSession.Pump(() => RobBiz.avoidWarTime > 3600 && Diamonds() == 80);
                    Assert.InRange(RobBiz.avoidWarTime, 7190f, 7200f);

                    using (Tests.Social.SocialSession.OtherPlayer dara = new Tests.Social.SocialSession.OtherPlayer(session.Ports.Logic, "dara"))
                    {
                        GameServer.Packet list = dara.Request(OutCodes.ShardOpponentList, new ShardOpponentList { _hallows_id = 2501, _shard_id = 2511 });
                        Assert.Equal((uint)InCodes.OpNg2, list.Code);
                    }
                }
                finally
                {
                    RobBiz.avoidWarTime = 0;
                }
            }
        }

        // A breakable box broken in stage 1002's fight asks its bonus drop: the stage's random drop
        // (RefChallenge pseudorandomId: the small exp book 101) goes to the bag; a fight has one.
        [Fact]
        public void ABrokenBoxGivesTheStagesRandomDropOnceAFight()
        {
            using (ModesSession session = new ModesSession(data))
            {
                int books = Singleton<ItemManager>.Instance.GetItemNum(101);
                InCodes? answer = null;
                Stage_ProtoSender.Send_CustomPassFight(true, (s, r) => answer = r.InCode, 1002, null);
                ModesSession.Pump(() => answer == InCodes.CustomPassFightOk);

                CustomPassExtraDropOk drop = null;
                Stage_ProtoSender.Send_CustomPassExtraDrop(1002, (s, r) => { drop = new CustomPassExtraDropOk(); r.UnPack(drop); });
                ModesSession.Pump(() => drop != null && Singleton<ItemManager>.Instance.GetItemNum(101) == books + 1);
                OtherItem2 book = Assert.Single(drop._drop);
                Assert.Equal(101, book._item_id);

                answer = null;
                Stage_ProtoSender.Send_CustomPassExtraDrop(1002, (s, r) => answer = r.InCode);
                ModesSession.Pump(() => answer != null);
                Assert.Equal(InCodes.OpNg, answer);
            }
        }

        // The boss hall's building on the world map, once destroyed (the map left or reloaded),
        // no longer shows the boss mode's red dot when the dot's message comes.
        [Fact]
        public void ADestroyedGamePlayBuildingNoLongerHearsTheRedDot()
        {
            using (new ModesSession(data))
            {
                UnityEngine.GameObject parent = new UnityEngine.GameObject("GamePlay_Boss");
                new UnityEngine.GameObject("NamePoint").transform.SetParent(parent.transform);
                new UnityEngine.GameObject("RedPoint").transform.SetParent(parent.transform);
                GamePlayBuild build = parent.AddComponent<GamePlayBuild>();
                build.Init(new RefWorldBuilds { itemType = WorldBuildITemType.Boss, buildGoName = "GamePlay_Boss" }, parent);
                UnityEngine.GameObject dot = new UnityEngine.GameObject("dot");
                UnityEngine.GameObject.Find("GamePlay_Boss_redBubble").GetComponent<GamePlayRedBubble>().redPoint = dot.AddComponent<UnityEngine.UI.Image>();
                dot.SetActive(false);

                UnityEngine.Object.Destroy(parent);
                UnityEngine.Engine.Tick();
                WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint, (int)PlayModeType.boss, true);
                Assert.False(dot.activeSelf);
            }
        }
    }
}
