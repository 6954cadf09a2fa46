using System;
using Tests.Config;
using UnityEngine;
using Xunit;

namespace Tests.UGC
{
    // The castle's trap cards in a raid: the raid's battle manager builds a trap from the shipped
    // rows (RefUGCTrap, its fighter in RefActor, the fighter's team skill, hit and skill phase) as
    // it builds the keeper's traps.
    [Collection("Engine")]
    public class UgcTrapTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        private readonly EDungeonType savedType;

        public UgcTrapTests(ShippedConfigData _data)
        {
            Tests.Core.PlayerData.Start(_data);
            savedType = Singleton<DungeonMgr>.Instance.EDungeonType;
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
            // Models, animator, hits, the raid's configs and the team combo area from the project's
            // asset folders, as the Player has them.
            DebugAsset.Use_localMobAssets = DebugAsset.Use_localRefdataAssets = DebugAsset.Use_localUIAssets = DebugAsset.Use_localLevelAssets = DebugAsset.Use_localDungeonStaticAssets = true;
            UnityEngine.Engine.PrefabListFile = System.IO.Path.Combine(AppContext.BaseDirectory, "prefabs.txt");
            DungeonStage.stageData = new StageData();
            UnityEngine.Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("TeamComboArea"));
        }

        public void Dispose()
        {
            UnityEngine.Engine.PrefabListFile = null;
            DebugAsset.Use_localMobAssets = DebugAsset.Use_localRefdataAssets = DebugAsset.Use_localUIAssets = DebugAsset.Use_localLevelAssets = DebugAsset.Use_localDungeonStaticAssets = false;
            Singleton<PlayerMgr>.Instance.PlayerInfo = null;
            Tests.Core.PlayerData.Stop();
            Singleton<StageMgr>.Instance.UnRegistInst();
            Singleton<DungeonMgr>.Instance.EDungeonType = savedType;
            UnityEngine.Engine.Reset();
        }

        // The spike trap (card 1, level 1) on the third cell of the raiders' path and a raider of
        // monster card 11 walking it: a cell before the trap it is left alone, on the trap's cell
        // it loses HP.
        [Fact]
        public void ASpikeTrapHurtsARaiderThatPassesIt()
        {
            UGCModuleBattleManager battle = RaidOnAPath();
            UGCModuleDungeon stage = battle.GetComponent<UGCModuleDungeon>();
            // (As a trap no castle's army flag takes: the stage has no castle here.)
            NewUGCTrap trap = battle.CreateTrap(new UGCBuildingMapInfo.UGCBuildingBase { id = 1, level = 1, type = UGC_BUILDING_TYPE.TRAP, mapPosition = new Vector2(4, 2) }, EFighterType.Defencer, true);
            Assert.IsType<NewUGCTrapInterval>(trap);

            // The raider.
            ActorInfo raider = ActorInfo.CreateActor(stage.GenerateActorInstId(), RefMosterCard.GetRefData(11, 1).actorId, true, false);
            raider.InitBattleProperties(-1, -1, -1, -1, false);
            battle.AddActor(raider, (int)EFighterType.Attacker, EFighterType.Attacker);
            int hp = raider.Properties.Hp.Value;

            raider.Position = trap.Position - new Vector3(UGCModuleDungeon.TILE_SIZE, 0, 0);
            UnityEngine.Engine.RunUntil(() => { trap.Update(); return false; }, 90);
            Assert.Equal(hp, raider.Properties.Hp.Value);

            raider.Position = trap.Position + new Vector3(1, 0, 0);
            Assert.True(UnityEngine.Engine.RunUntil(() => { trap.Update(); return raider.Properties.Hp.Value < hp; }, 90));
        }

        // The barrier (card 2, its row's trigger Barrier and the turret group) on the path: a wall
        // with a blood bar, which a raider's blow lowers.
        [Fact]
        public void ABarrierOnThePathTakesTheRaidersBlows()
        {
            NewUGCTrap barrier = RaidOnAPath().CreateTrap(new UGCBuildingMapInfo.UGCBuildingBase { id = 2, level = 1, type = UGC_BUILDING_TYPE.BARRIER, mapPosition = new Vector2(4, 2) }, EFighterType.Defencer, true);
            Assert.IsType<NewUGCTrapBarrier>(barrier);
            int hp = barrier.GetActor().ActorData.Properties.Hp.Value;

            barrier.Hurt(100);
            Assert.Equal(hp - 100, barrier.GetActor().ActorData.Properties.Hp.Value);
        }

        // A scene buff for the hero's team (target allies) that heals a fifth of MaxHp within 5 m,
        // taken by the raid's hero standing on it: a teammate 2 m away is healed, one 40 m away is
        // not.
        [Fact]
        public void ATeamSceneBuffHealsOnlyTheTeamWithinItsReach()
        {
            Tests.Hero.HeroTableRows.Add("RefSceneBuff", ("Id", 9001), ("healPer", 2000), ("castRadius", 30000), ("target", "allies"), ("effectRadius", 50000));
            UGCModuleBattleManager battle = RaidOnAPath();
            UGCModuleDungeon stage = battle.GetComponent<UGCModuleDungeon>();
            ActorInfo hero = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData;
            battle.AddActor(hero, (int)EFighterType.Attacker, EFighterType.Attacker);
            hero.Properties.Hp.Value = 1000;
            ActorInfo near = ActorInfo.CreateActor(stage.GenerateActorInstId(), 120, true, false);
            ActorInfo far = ActorInfo.CreateActor(stage.GenerateActorInstId(), 120, true, false);
            foreach (ActorInfo mate in new[] { near, far })
            {
                battle.AddActor(mate, (int)EFighterType.Attacker, EFighterType.Attacker);
                mate.Properties.Set(ActorPropertyType.MaxHp, 1000);
                mate.Properties.Hp.Value = 100;
            }
            near.Position = hero.Position + new Vector3(2, 0, 0);
            far.Position = hero.Position + new Vector3(40, 0, 0);

            NewUGCSceneBuff buff = new NewUGCSceneBuff(hero.Position, 9001);
            Assert.True(UnityEngine.Engine.RunUntil(() => { buff.Update(); return buff.isCastFinished; }, 200));
            Assert.True(near.Properties.Hp.Value > 100);
            Assert.Equal(100, far.Properties.Hp.Value);

            // The stage's own scene buff object keeps to the same reach.
            near.Properties.Hp.Value = 100;
            new GameObject("HUDRoot").AddComponent<HUDRoot>().canvas01 = new GameObject("HUD").AddComponent<Canvas>();
            RefSceneBuff.CreateSceneBuff(9001, hero.Position);
            Assert.True(UnityEngine.Engine.RunUntil(() => near.Properties.Hp.Value > 100, 200));
            Assert.Equal(100, far.Properties.Hp.Value);
        }

        // The raid's battle window shows the tip the stage sends (UGCShowMessage) while it is open;
        // once closed it shows it no more.
        [Fact]
        public void AClosedBattleWindowShowsNoMoreTips()
        {
            UGCModuleBattleManager battle = RaidOnAPath();
            UIWindowController windows = Singleton<UIWindowController>.Instance;
            windows.Init();
            Singleton<BattleWinMgr>.Instance.Init();
            try
            {
                UIBaseWindow win = windows.OpenWindowSync("UGCBattleWin", new UGCBattleWinBiz(battle.GetComponent<UGCModuleDungeon>(), battle));
                GameObject tip = win.transform.Find("Go_BattleTip").gameObject;
                MsgSender.SendMsg(SendType.UGCShowMessage, "open");
                Assert.True(tip.activeSelf);

                windows.CloseWindow("UGCBattleWin", false);
                tip.SetActive(false);
                MsgSender.SendMsg(SendType.UGCShowMessage, "closed");
                Assert.False(tip.activeSelf);
            }
            finally
            {
                windows.ClearAll();
                Singleton<BattleWinMgr>.Instance.UnInit();
            }
        }

        // A raid's stage whose raiders' path runs along column 4 over five rows, and the raid's hero.
        private static UGCModuleBattleManager RaidOnAPath()
        {
            UGCModuleDungeon stage = new GameObject("Stage").AddComponent<UGCModuleDungeon>();
            stage.mapInfo = ScriptableObject.CreateInstance<UGCBuildingMapInfo>();
            stage.mapInfo.Initialize();
            for (int row = 0; row < 5; row++)
            {
                stage.mapInfo.walkableList.Add(new Vector2(4, row));
            }
            UGCModuleBattleManager battle = stage.gameObject.AddComponent<UGCModuleBattleManager>();
            stage.BattleMgr = battle;
            // The raid's hero (its leader, the battle's main hero).
            ActorInfo hero = ActorInfo.CreateActor(stage.GenerateActorInstId(), 111, true, false);
            Singleton<PlayerMgr>.Instance.PlayerInfo = new PlayerInfo(1, "raider");
            Singleton<PlayerMgr>.Instance.PlayerInfo.AddTeamHero(new TeamMateInfo(hero));
            Singleton<PlayerMgr>.Instance.PlayerInfo.SetLeaderHero(hero.InstId);
            return battle;
        }
    }
}
