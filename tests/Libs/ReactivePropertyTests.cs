using NetClient;
using Tests.Config;
using Tests.Core;
using Tests.Hero;
using Xunit;

namespace Tests.Libs
{
    [Collection("Engine")]
    public class ReactivePropertyTests : IClassFixture<ShippedConfigData>
    {
        public ReactivePropertyTests(ShippedConfigData _data)
        {
            PlayerData.OpenConfig(_data);
        }

        // The currency manager subscribes to the team level: on subscribing it hears the current
        // level, and a level-up the server sends (kept by CharacterMgr) raises the energy and
        // vigour caps to that level's row. Once it lets go (UnInit), changes reach it no more.
        [Fact]
        public void CurrencyCapsFollowTheTeamLevel()
        {
            HeroTableRows.Add("RefPlayerExp", ("Level", 1), ("energyMax", 60), ("VigourMax", 20));
            HeroTableRows.Add("RefPlayerExp", ("Level", 2), ("energyMax", 62), ("VigourMax", 21));
            Singleton<CharacterMgr>.Instance.Init();
            Singleton<CharacterMgr>.Instance.TeamLevel.Value = 1;
            CurrencyMgr currency = Singleton<CurrencyMgr>.Instance;

            currency.Init();
            Assert.Equal(60, currency.EnergyUpperLimit.Value);
            PlayerData.Push(InCodes.UpdateTeamLevelNotify, new UpdateTeamLevelNotify { _level = 2 });
            Assert.Equal(62, currency.EnergyUpperLimit.Value);
            Assert.Equal(21, currency.VigorUpperLimit.Value);

            currency.UnInit();
            PlayerData.Push(InCodes.UpdateTeamLevelNotify, new UpdateTeamLevelNotify { _level = 1 });
            Assert.Equal(1, Singleton<CharacterMgr>.Instance.TeamLevel.Value);
            Assert.Equal(62, currency.EnergyUpperLimit.Value);
        }
    }
}
