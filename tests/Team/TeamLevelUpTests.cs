using System.Collections.Generic;
using System.Reflection;
using NetClient;
using Tests.Config;
using Tests.Core;
using Tests.Hero;
using Xunit;

namespace Tests.Team
{
    [Collection("Engine")]
    public class TeamLevelUpTests : IClassFixture<ShippedConfigData>
    {
        public TeamLevelUpTests(ShippedConfigData _data)
        {
            PlayerData.OpenConfig(_data);
        }

        // The level-up notice, as the logic stand-in sends it before the level's own notice: a
        // higher level keeps its reward for the level-up window the result windows open; a notice
        // of the level the team has opens none.
        [Fact]
        public void ARisenLevelsNoticeSetsTheLevelUpWindowToOpen()
        {
            CharacterMgr character = Singleton<CharacterMgr>.Instance;
            character.Init();
            character.TeamLevel.Value = 1;
            character.hasNewTeamLevelBehavior = false;

            PlayerData.Push(InCodes.UpdateTeamLevelUpRewardNotify, new UpdateTeamLevelUpRewardNotify { _level = 2 });
            PlayerData.Push(InCodes.UpdateTeamLevelNotify, new UpdateTeamLevelNotify { _level = 2 });
            Assert.True(character.hasNewTeamLevelBehavior);
            Assert.Equal(2, character.TeamLevel.Value);

            character.hasNewTeamLevelBehavior = false;
            PlayerData.Push(InCodes.UpdateTeamLevelUpRewardNotify, new UpdateTeamLevelUpRewardNotify { _level = 2 });
            Assert.False(character.hasNewTeamLevelBehavior);
            character.UnInit();
        }

        // Two entries of the same item add up to one of 3 in the piled-up list, the same each
        // time it is asked for, and the level-up's own list keeps its 1 and 2.
        [Fact]
        public void PilingUpTheRewardsLeavesTheLevelUpsListAsItIs()
        {
            var items = new System.Collections.Generic.List<OtherItem2>
            {
                new OtherItem2 { _item_id = 2511, _quantity = 1 },
                new OtherItem2 { _item_id = 2511, _quantity = 2 },
            };
            using (TeamLevelUpBiz biz = new TeamLevelUpBiz(null, null, items))
            {
                Assert.Equal(3, Assert.Single(biz.GetPileUpAward()).Count);
                Assert.Equal(3, Assert.Single(biz.GetPileUpAward()).Count);
                Assert.Equal(new[] { 1, 2 }, biz.AwardList.ConvertAll(r => r.Count).ToArray());
            }
        }

        // The secretary's reminders in the order SecretaryRemindModel sorts them at the given team
        // level, with two weight columns: the second from team level 10.
        static List<SecretaryRemindEvent> SortedReminders(int _teamLevel, params SecretaryRemindEvent[] _events)
        {
            GeneralDefine general = Singleton<GeneralDefine>.Instance;
            List<int> thresholds = general.secretaryRemindSortIndexLevelRequirement;
            general.secretaryRemindSortIndexLevelRequirement = new List<int> { 1, 10 };
            CharacterMgr character = Singleton<CharacterMgr>.Instance;
            character.Init();
            character.TeamLevel.Value = _teamLevel;
            object[] args = { new List<SecretaryRemindEvent>(_events) };
            typeof(SecretaryRemindModel).GetMethod("SortsecretaryRemindEvent", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new SecretaryRemindModel(), args);
            character.UnInit();
            general.secretaryRemindSortIndexLevelRequirement = thresholds;
            return (List<SecretaryRemindEvent>)args[0];
        }

        // At team level 10 and above the reminders are sorted by the second weight column, highest
        // first: reminder 901 (10, then 30) comes before 902 (20, then 5); below 10 by the first.
        [Fact]
        public void TheTeamLevelPicksTheRemindersWeightColumn()
        {
            HeroTableRows.Add("RefSecretaryRemind", ("id", 901), ("weight", "10;30"));
            HeroTableRows.Add("RefSecretaryRemind", ("id", 902), ("weight", "20;5"));
            SecretaryRemindEvent a = (SecretaryRemindEvent)901, b = (SecretaryRemindEvent)902;
            Assert.Equal(new[] { a, b }, SortedReminders(10, b, a));
            Assert.Equal(new[] { a, b }, SortedReminders(15, b, a));
            Assert.Equal(new[] { b, a }, SortedReminders(9, a, b));
        }

        // Two reminders of the same weight compare equal: the sort leaves them in the order they
        // came in.
        [Fact]
        public void RemindersOfEqualWeightKeepTheirOrder()
        {
            HeroTableRows.Add("RefSecretaryRemind", ("id", 903), ("weight", "40;40"));
            HeroTableRows.Add("RefSecretaryRemind", ("id", 904), ("weight", "40;40"));
            SecretaryRemindEvent a = (SecretaryRemindEvent)903, b = (SecretaryRemindEvent)904;
            Assert.Equal(new[] { a, b }, SortedReminders(1, a, b));
        }
    }
}
