using System;
using System.Collections.Generic;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Social
{
    // The social jobs as the main city runs them, through the game's models and windows logged in
    // to the logic server stand-in (SocialSession): quests, achievements, friends, chat, mail, the
    // power ranking and the online rewards.
    [Collection("Engine")]
    public class SocialJobTests : IClassFixture<ShippedConfigData>
    {
        private readonly ShippedConfigData data;

        public SocialJobTests(ShippedConfigData _data)
        {
            data = _data;
        }

        private static List<string> Tips()
        {
            List<string> tips = new List<string>();
            GameMessage.GeneralTipEvent += tips.Add;
            return tips;
        }

        // The snapshot's server counts reach the quests (a first stage passed): the guide's quest
        // (MainWin's intro) is complete, its claim gives the reward and the intro moves on to the
        // next quest (the second stage), and the server keeps the claimed id.
        [Fact]
        public void GuideQuestCompletedByTheServersCountIsClaimedAndTheIntroMovesOn()
        {
            using (SocialSession s = new SocialSession(data, (anna, bob) => anna.QuestCounts[(int)QuestServerCountType.MLNormalStage] = 1001))
            {
                QuestMsgProcessor quests = new QuestMsgProcessor();
                bool? loaded = null;
                quests.RequestMainLineQuest(ok => loaded = ok);
                SocialSession.Pump(() => loaded != null);
                Assert.Equal(1001, quests.GetQuestGuideId());
                Assert.True(quests.GetQuestProgress(1001).IsCompleted());

                bool? claimed = null;
                quests.GetGuideQuestAward(ok => claimed = ok);
                SocialSession.Pump(() => claimed != null && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) == 1100);
                Assert.True(claimed);
                Assert.Equal(1002, quests.GetQuestGuideId());
                Assert.True(Singleton<UIWindowController>.Instance.IsWindowOpened("AwardReceiveWin"));
                Assert.Equal(1001u, s.ServerRole("Anna").MainLine[(int)QuestContent.MLNormalStage]);
            }
        }

        // The overview shows the next point chest (AchievementWin's chest from the shipped rows);
        // the login achievement is claimed, its points reach the chest, and the chest's claim names
        // the next one.
        [Fact]
        public void LoginAchievementsPointsOpenThePointChest()
        {
            using (SocialSession s = new SocialSession(data))
            {
                AchievementBiz biz = new AchievementBiz();
                Singleton<UIWindowController>.Instance.OpenWindow("AchievementWin", biz);
                UnityEngine.UI.Text chest = null;
                SocialSession.Pump(() =>
                {
                    UnityEngine.GameObject win = UnityEngine.GameObject.Find("AchievementWin");
                    chest = win == null ? null : win.transform.Find("Go_Achievement/Go_AchievementOverView/Go_AchievementPandect/Go_Name/Txt_Name")?.GetComponent<UnityEngine.UI.Text>();
                    return chest != null && chest.text == "Bronze chest";
                });
                Assert.Equal(10, biz.NextAchievementAwardPoint);

                bool? listed = null;
                biz.GetAchievementByPart(QuestCategory.explore, (ok, part) => listed = ok);
                SocialSession.Pump(() => listed != null);
                Assert.Equal(new List<int> { 4001 }, biz.GetAchievementListByPart(QuestCategory.explore));
                bool? claimed = null;
                biz.GetReward(4001, ok => claimed = ok);
                SocialSession.Pump(() => claimed != null);
                Assert.Equal(10, biz.CurrentAchievementPoint);
                Assert.True(biz.CanGetAchievementPointReward());

                bool? opened = null;
                biz.GetAchievementPointReward(ok => opened = ok);
                SocialSession.Pump(() => opened != null);
                Assert.Equal(30, biz.NextAchievementAwardPoint);
                Assert.False(biz.CanGetAchievementPointReward());
                SocialSession.Pump(() => Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) == 120);
                Assert.Equal(new List<uint> { 4001 }, s.ServerRole("Anna").AchievementsDone);
            }
        }

        // An empty name finds nobody (the game's tip); the other player is found by name and asked,
        // accepts on his side, shows in the friend list, and is deleted again.
        [Fact]
        public void FriendFoundByNameAcceptsOnHisSideAndIsDeleted()
        {
            using (SocialSession s = new SocialSession(data))
            {
                List<string> tips = Tips();
                FriendModel friends = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
                bool? found = null;
                friends.QueryUserByName(string.Empty, ok => found = ok);
                SocialSession.Pump(() => found != null);
                Assert.False(found);
                Assert.Contains("No player has this name.", tips);

                found = null;
                friends.QueryUserByName("Bob", ok => found = ok);
                SocialSession.Pump(() => found != null);
                Assert.Equal("Bob", friends.SearchList[0].Name);
                bool? asked = null;
                friends.AddFriend(friends.SearchList[0].PlayerId, ok => asked = ok);
                SocialSession.Pump(() => asked != null);
                Assert.Contains("Friend request sent.", tips);
                Assert.Empty(friends.SearchList);

                using (SocialSession.OtherPlayer bob = new SocialSession.OtherPlayer(s.Ports.Logic, "bob"))
                {
                    FriendGetAllReqOk requests = GameServer.LogicConnection.Unpack<FriendGetAllReqOk>(bob.Request(OutCodes.FriendGetAllReq, new FriendGetAllReq()));
                    Assert.Equal("Anna", requests._req[0]._name);
                    FriendOpReturn accepted = GameServer.LogicConnection.Unpack<FriendOpReturn>(bob.Request(OutCodes.FriendMangerAdd, new FriendMangerAdd { _sid = s.AnnaId, _result = true }));
                    Assert.Equal(0, accepted._ng_id);

                    bool? listed = null;
                    friends.QueryFriendList(ok => listed = ok);
                    SocialSession.Pump(() => listed != null);
                    Assert.Equal("Bob", friends.FriendList[0].Name);
                    Assert.Equal(0, friends.FriendList[0].LastOnlineTime);
                }

                bool? deleted = null;
                friends.DeleteFriend((int)s.BobId, ok => deleted = ok);
                SocialSession.Pump(() => deleted != null);
                Assert.Empty(friends.FriendList);
                Assert.Empty(s.ServerRole("Bob").Friends);
                GameMessage.GeneralTipEvent -= tips.Add;
            }
        }

        // A world line shows for the sender and reaches the other player in the world; his line
        // reaches the game's world channel (ChatWorldNotify), until he is on the blacklist.
        [Fact]
        public void WorldLinesGoBothWaysUntilTheSenderIsBlacklisted()
        {
            using (SocialSession s = new SocialSession(data))
            using (SocialSession.OtherPlayer bob = new SocialSession.OtherPlayer(s.Ports.Logic, "bob"))
            {
                ChatModel chat = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();
                bool? read = null;
                chat.ChatReadWorldChannel(ok => read = ok);
                SocialSession.Pump(() => read != null);
                bool? sent = null;
                chat.ChatSendWorldChannel(new ChatData("Hello Bob", ChatType.WorldChat), ok => sent = ok);
                SocialSession.Pump(() => sent != null);
                Assert.Equal("Hello Bob", chat.GetWorldChannel()[0].ChatContent);
                ChatWorldNotify heard = GameServer.LogicConnection.Unpack<ChatWorldNotify>(bob.Notify(InCodes.ChatWorldNotify));
                Assert.Equal("Anna", heard._data._sname);
                Assert.Equal("Hello Bob", heard._data._content);

                Assert.Equal((uint)InCodes.OpOk, bob.Request(OutCodes.ChatSendWorld, new ChatSendWorld { _content = "Hi Anna" }).Code);
                SocialSession.Pump(() => chat.GetWorldChannel().Count == 2);
                Assert.Equal("Bob", chat.GetWorldChannel()[1].PlayerName);
                Assert.Equal("Hi Anna", chat.GetWorldChannel()[1].ChatContent);

                bool? blocked = null;
                Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>().AddToBlackList((int)s.BobId, ok => blocked = ok);
                SocialSession.Pump(() => blocked != null);
                bob.Request(OutCodes.ChatSendWorld, new ChatSendWorld { _content = "Hello?" });
                DateTime heardBy = DateTime.Now.AddSeconds(1);
                SocialSession.Pump(() => DateTime.Now > heardBy);
                Assert.Equal(2, chat.GetWorldChannel().Count);
            }
        }

        // The welcome mail a new role gets is listed with its time and found by its id; taking its
        // item deletes it, and the item reaches the backpack through the item notify.
        [Fact]
        public void WelcomeMailsItemIsTakenIntoTheBackpack()
        {
            // The mail is given at the role's first entry, its time in whole seconds.
            DateTime entered = DateTime.Now.AddSeconds(-1);
            using (SocialSession s = new SocialSession(data))
            {
                MailModel mail = Singleton<PersistentMgr>.Instance.GetInterface<MailModel>();
                mail.InitMailBoxData();
                SocialSession.Pump(() => mail.GetAllMailBoxData().Count == 1);
                MailData welcome = mail.GetAllMailBoxData()[0];
                Assert.Equal("0,MailWelcomeTitle", welcome.Headline);
                Assert.InRange(welcome.SendTime, entered, DateTime.Now);
                Assert.Same(welcome, mail.GetMailBoxData(welcome.Mail_Id));
                Assert.True(Singleton<UIWindowController>.Instance.IsWindowOpened("MailBoxWin") || Singleton<UIWindowController>.Instance.GetWindow<MailBoxWin>("MailBoxWin") != null);

                mail.GetRewAward(welcome.Mail_Id);
                SocialSession.Pump(() => mail.GetAllMailBoxData().Count == 0 && Singleton<ItemManager>.Instance.GetItemNum(5001) == 1);
                Assert.Empty(s.ServerRole("Anna").Mails);
            }
        }

        // The power ranking lists the server's roles with the player's own place.
        [Fact]
        public void PowerRankingListsTheRolesWithTheOwnPlace()
        {
            using (SocialSession s = new SocialSession(data, (anna, bob) => bob.Level = 5))
            {
                IGeneralRank rank = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
                bool? loaded = null;
                rank.QueryPowerrank(ok => loaded = ok);
                SocialSession.Pump(() => loaded != null);
                Assert.True(loaded);
                List<GeneralRankInfo> rows = rank.GetPowerrank();
                Assert.Equal(new[] { "Bob", "Anna" }, rows.ConvertAll(r => r.name).ToArray());
                Assert.Equal(2, rank.GetmyRank());
            }
        }

        // The online time and the rewards taken come from the server at login (no fresh start):
        // with 70 seconds online before, the first reward is due and taken, and the server keeps it.
        [Fact]
        public void OnlineRewardsStateComesFromTheServerAndTheDueRewardIsTaken()
        {
            using (SocialSession s = new SocialSession(data, (anna, bob) => { anna.OnlineSeconds = 70; anna.OnlineRewards = 2; }))
            {
                CharacterMgr character = Singleton<CharacterMgr>.Instance;
                SocialSession.Pump(() => character.OnlineRewardsSwitch.Value);
                Assert.Equal(70, character.OnlineActivitySeconds);
                // The running session counts by the server's clock, asked as the role entered the world.
                Assert.True(Math.Abs((TimeUtil.GetCurrentTimeByClient() - DateTime.Now).TotalMinutes) < 1);
                Assert.True(character.GetOnlineActivityTotalTime() >= RefActivityOnline.GetRefData(1).totalTime);
                Assert.False(character.GetOnlineActivityRewardsState(1));
                Assert.True(character.GetOnlineActivityRewardsState(2));

                bool? taken = null;
                Singleton<ItemManager>.Instance.RequestOnlineRewards(1, ok => taken = ok);
                SocialSession.Pump(() => taken != null && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) == 2000);
                Assert.True(character.GetOnlineActivityRewardsState(1));
                Assert.Equal(3u, s.ServerRole("Anna").OnlineRewards);
            }
        }

        // Blocking a player before the blacklist was ever asked for: the block is confirmed, and the
        // blacklist asked for afterwards holds him.
        [Fact]
        public void BlockBeforeTheBlacklistIsAskedIsConfirmedAndListed()
        {
            using (SocialSession s = new SocialSession(data))
            {
                FriendModel friends = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
                bool? blocked = null;
                friends.AddToBlackList((int)s.BobId, ok => blocked = ok);
                SocialSession.Pump(() => blocked != null);
                Assert.True(blocked);

                bool? listed = null;
                friends.QueryBlackList(ok => listed = ok);
                SocialSession.Pump(() => listed != null);
                Assert.Contains((int)s.BobId, friends.BlackListIDList);
            }
        }
    }
}
