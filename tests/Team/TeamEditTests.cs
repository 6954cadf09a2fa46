using System.Collections.Generic;
using System.Reflection;
using Tests.Config;
using Tests.Hero;
using Xunit;

namespace Tests.Team
{
    // Team editing before a stage: the owned heroes are offered, a chosen hero takes the first free
    // slot of three, the leftmost hero leads, and the team's power is the heroes' sum.
    [Collection("Engine")]
    public class TeamEditTests : IClassFixture<ShippedConfigData>
    {
        static readonly List<int> Heroes = new List<int> { 9121, 9122, 9123 };

        public TeamEditTests(ShippedConfigData data)
        {
            UnityEngine.Engine.Reset();
            UnityEngine.Engine.DataRoot = data.Root;
            global::Config.GetConfig().releaseRegion = ShippedConfigData.Region;
            Singleton<CatConfigDataMgr>.Instance.Init();
            foreach (int id in Heroes)
            {
                HeroTableRows.Add("RefActor", ("Id", id), ("Class", 1));
                HeroTableRows.Add("RefHeroStar", ("actorID", id), ("starLv", 10), ("needShard", 10), ("quality", 2));
            }
            HeroTableRows.Add("RefFunctionOpen", ("Id", (int)FuncId.MagicArray), ("TeamLevelNeed", 99));
            CatConfigDataBase<RefHeroStar>.GetAll();

            // The models the hero data and the team read, after the player's data they follow.
            Singleton<CharacterMgr>.Instance.Init();
            IPersistent[] models = { new HeroArrayModel(), new MainCityModel(), new UGCCultivateModel(), new ChapterModel() };
            foreach (IPersistent model in models)
            {
                typeof(PersistentMgr).GetMethod("Register", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Singleton<PersistentMgr>.Instance, new object[] { model });
            }
            foreach (IPersistent model in models)
            {
                model.Init();
            }
            GeneralDefine.HeroList = Heroes;
            HeroModule.BizHero.Initialize();
            // Two owned heroes with powers 30 and 20; the third stays locked.
            HeroModule.BizHero.ActiveHero(Heroes[0], 0, 1, 10);
            HeroModule.BizHero.ActiveHero(Heroes[1], 0, 1, 10);
            HeroModule.BizHero.UpdateHeroCombatPower(Heroes[0], 30);
            HeroModule.BizHero.UpdateHeroCombatPower(Heroes[1], 20);
        }

        [Fact]
        public void ChosenHeroesFillTheSlotsAndTheLeftmostLeads()
        {
            TeamEditBiz biz = new TeamEditBiz(true, EDungeonType.LevelChallenge, EDungeonTeamType.Attacker, TeamEditType.Dungeon);
            List<HeroModule.BoHeroInfoStruct> offered = biz.mCurShowHeroList.Value;
            Assert.Equal(new[] { Heroes[0], Heroes[1] }, offered.ConvertAll(x => x.id));
            Assert.Equal(GeneralDefine.HeroIdInvaild, biz.mMyCaptainId.Value);

            Assert.True(biz.SelectedHero(offered[1]));
            Assert.True(biz.SelectedHero(offered[0]));
            Assert.Equal(Heroes[1], biz.mHeroOrderList[0].mInHeroId.Value);
            Assert.Equal(Heroes[0], biz.mHeroOrderList[1].mInHeroId.Value);
            Assert.Equal(Heroes[1], biz.mMyCaptainId.Value);
            Assert.Equal(50, biz.mMyTeamCombatPower.Value);

            // The leader leaves: its slot empties and the next hero leads.
            Assert.True(biz.UnSelectedHero(Heroes[1]));
            Assert.Equal(-1, biz.mHeroOrderList[0].mInHeroId.Value);
            Assert.Equal(Heroes[0], biz.mMyCaptainId.Value);
            Assert.Equal(30, biz.mMyTeamCombatPower.Value);
        }

        // The team's models come from UIActorManager's cache of five, the oldest released first
        // out: a model released and shown again is in use, so new models after it evict the others.
        [Fact]
        public void AModelShownAgainAfterReleaseIsNotEvictedWhileShown()
        {
            for (int id = 9301; id <= 9304; id++)
            {
                HeroTableRows.Add("RefActor", ("Id", id), ("Class", 1));
            }
            UIActorManager actors = Singleton<UIActorManager>.Instance;
            actors.Initialize();
            DebugAsset.Use_localMobAssets = true;
            try
            {
                Actor shown = actors.Request(Heroes[0]);
                actors.Release(Heroes[1], actors.Request(Heroes[1]));
                actors.Release(Heroes[0], shown);
                Assert.Same(shown, actors.Request(Heroes[0]));

                for (int id = 9301; id <= 9304; id++)
                {
                    Assert.NotNull(actors.Request(id));
                }
                Assert.Same(shown, actors.Request(Heroes[0]));
            }
            finally
            {
                actors.UnInitialize();
                DebugAsset.Use_localMobAssets = false;
            }
        }
    }
}
