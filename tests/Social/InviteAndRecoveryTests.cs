using System;
using System.Collections.Generic;
using NetClient;
using Tests.Config;
using Tests.Core;
using Xunit;

namespace Tests.Social
{
    // The friends' invitations, resource recovery and daily share, through the game's models
    // and windows logged in to the logic server stand-in (SocialSession: the game plays Anna).
    [Collection("Engine")]
    public class InviteAndRecoveryTests : IClassFixture<ShippedConfigData>
    {
        private readonly ShippedConfigData data;

        public InviteAndRecoveryTests(ShippedConfigData _data)
        {
            data = _data;
        }

        // Anna's own code gets the game's tip; Bob enters it (once: again, the "already" result),
        // and Anna's invitee list shows him, her first task's tier is claimable and gives its diamonds.
        [Fact]
        public void InviteCodeEnteredByAnotherFillsTheListsAndATaskRewardIsTaken()
        {
            using (SocialSession s = new SocialSession(data))
            {
                List<string> tips = new List<string>();
                GameMessage.GeneralTipEvent += tips.Add;
                FriendInviteeListBiz biz = new FriendInviteeListBiz();
                biz.OpenFriendInviteCode();
                SocialSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("FriendInviteCodeWin"));
                biz.InputFriendInviteCode(biz.inviteCode);
                SocialSession.Pump(() => tips.Contains("This is your own code."));

                using (SocialSession.OtherPlayer bob = new SocialSession.OtherPlayer(s.Ports.Logic, "bob"))
                {
                    ConfirmInvitation confirm = new ConfirmInvitation { _code = biz.inviteCode };
                    ConfirmInvitationOk ok = GameServer.LogicConnection.Unpack<ConfirmInvitationOk>(bob.Request(OutCodes.ConfirmInvitation, confirm));
                    Assert.Equal(0, ok._result);
                    Assert.Equal("Anna", ok._name);
                    Assert.Equal(1, GameServer.LogicConnection.Unpack<ConfirmInvitationOk>(bob.Request(OutCodes.ConfirmInvitation, confirm))._result);
                }

                bool? listed = null;
                biz.RequestFriendInviteMissionList(done => listed = done);
                SocialSession.Pump(() => listed != null);
                Assert.Equal("Bob", biz.friendInviteeInfoList[0].name);

                FriendModel friends = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
                bool? tasks = null;
                friends.QueryFriendInvateMissionListCallBack(done => tasks = done);
                SocialSession.Pump(() => tasks != null);
                Assert.Equal(1, friends.friendInvateMissionList[0].gainState);
                Assert.Equal(0, friends.friendInvateMissionList[1].gainState);
                GainItemBatch rewards = null;
                friends.GetInvitationRewardCallBack((id, batch) => rewards = batch, 1);
                SocialSession.Pump(() => rewards != null && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) == 120);
                Assert.Equal(0, friends.friendInvateMissionList[0].gainState);
                GameMessage.GeneralTipEvent -= tips.Add;
            }
        }

        // Yesterday Anna fought 2 of her 5 arena fights and did 1 of the 3 daily quests (the counts
        // the stand-in keeps for that day); the recovery window lists each kind's share left: the
        // arena recovered for gold, the daily quests for diamonds, the rest at once for diamonds
        // at the one-key discount.
        [Fact]
        public void YesterdaysUnusedAllowanceIsRecoveredForGoldAndDiamonds()
        {
            DayCounts.StartClearOfMidnight();
            long today = DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay;
            using (SocialSession s = new SocialSession(data, (anna, bob) =>
            {
                anna.CreateTime -= 2 * 86400;
                anna.ModesDay = today - 1;
                anna.ArenaFightsToday = 2;
                anna.ResBackDay = today - 1;
                anna.QuestCounts[(int)QuestServerCountType.MLDailyQuest] = 1;
            }))
            {
                RedemptionMode mode = Singleton<PersistentMgr>.Instance.GetInterface<RedemptionMode>();
                bool? queried = null;
                mode.ResourceBackQuery(ok => queried = ok);
                SocialSession.Pump(() => queried != null);
                Assert.Equal(0.6f, mode.GetRedemptionList()[(int)RetrieveType.Arena], 3);
                RedemptionBiz biz = new RedemptionBiz();
                Singleton<UIWindowController>.Instance.OpenWindow("RedemptionWin", biz);
                // gold: daily 667, trials, tower, boss 1000 each, arena 600, times 0.8
                SocialSession.Pump(() => biz.OneKeyAllGold == 3414);

                bool? gold = null;
                biz.ResourceBackRewards(1, (int)RetrieveType.Arena, ok => gold = ok);
                SocialSession.Pump(() => gold != null && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) == 400);
                bool? diamonds = null;
                biz.ResourceBackRewards(2, (int)RetrieveType.DailyTask, ok => diamonds = ok);
                SocialSession.Pump(() => diamonds != null && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) == 87);
                bool? all = null;
                biz.ResourceBackRewardsOneKey(2, ok => all = ok);
                SocialSession.Pump(() => all != null && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) == 39);
                Assert.Empty(biz.GetRedemptionList());
                // exp books: 2 for the arena, 3 for the daily quests, 4 each for the other three
                Assert.Equal(5 + 17, s.ServerRole("Anna").Items[101]);
            }
        }

        // The share quest's Go reports the share; the server's count completes the daily quest.
        [Fact]
        public void DailyShareIsCountedByTheServer()
        {
            DayCounts.StartClearOfMidnight();
            using (SocialSession s = new SocialSession(data))
            {
                QuestMsgProcessor quests = new QuestMsgProcessor();
                Assert.False(quests.GetQuestProgress(2003).IsCompleted());
                Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>().RequestShareComplete();
                SocialSession.Pump(() => quests.GetQuestProgress(2003).IsCompleted());
                Assert.Equal(1u, s.ServerRole("Anna").QuestCounts[(int)QuestServerCountType.DailyCommunityShare]);
            }
        }
    }
}
