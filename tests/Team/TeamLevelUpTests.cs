using NetClient;
using Tests.Config;
using Tests.Core;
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
    }
}
