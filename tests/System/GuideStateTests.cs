using System;
using NetClient;
using Tests.Config;
using Tests.Guild;
using Xunit;

namespace Tests.SystemArea
{
    // The novice guide's state through GameGuideManager and LoginMgr.OnPlayerInfo against the logic
    // server stand-in (the guild tests' world: a role entering the world, a new login each time).
    [Collection("Engine")]
    public class GuideStateTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        readonly GuildWorld world;

        public GuideStateTests(ShippedConfigData _data)
        {
            Singleton<GameGuideManager>.Instance.UnInit();
            world = new GuildWorld(_data);
        }

        public void Dispose()
        {
            Singleton<GameGuideManager>.Instance.UnInit();
            world.Dispose();
        }

        // A new role's guide state is stamped at its first EnterWorld; a guide step saved
        // (SetGuideData) comes back with the next login's snapshot, and the guide picked next is
        // the one after it.
        [Fact]
        public void ASavedGuideStepComesBackAtTheNextLoginAndTheNextGuideIsPicked()
        {
            GameGuideManager guide = Singleton<GameGuideManager>.Instance;
            world.Enter("guided");
            Assert.Equal(4, guide.GetVersion());
            Assert.False(guide.IsGuideStepFinished(GuideType.FightToLevel1));
            guide.SavePoint(GuideType.FightToLevel1);
            // The server answers in order: this reply comes after the save's.
            GuildWorld.Ask(GuildWorld.Model<GuildModel>().RequestQueryGuildInfo);

            guide.UnInit();
            world.Enter("guided");
            Assert.Equal(4, guide.GetVersion());
            Assert.True(guide.IsGuideStepFinished(GuideType.FightToLevel1));
            guide.Update(true, true);
            Assert.Equal(GuideType.FuWen, guide.NextFuncGuideStep);
        }
    }
}
