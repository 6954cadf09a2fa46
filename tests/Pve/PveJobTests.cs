using System.Collections.Generic;
using System.Reflection;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Pve
{
    // The campaign's jobs through the game's own models, senders and windows, logged in to the
    // logic server stand-in (PveSession): chapter 1's normal stages 1001-1003 and its elite 1101
    // (cost 6 energy, 99 runs a day), as the shipped data has them.
    [Collection("Engine")]
    public class PveJobTests : IClassFixture<ShippedConfigData>
    {
        private readonly ShippedConfigData data;

        public PveJobTests(ShippedConfigData _data)
        {
            data = _data;
        }

        private static ChapterModel Chapters { get { return Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>(); } }

        private static int Energy { get { return Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy); } }

        // The snapshot's stars reach ChapterModel: stage 1001 three-starred opens 1002 only,
        // the elite stage stays shut; the stage window shows the stage's runs left and the
        // ten-sweep's cost for the ten runs it makes (60, not 6 x 99).
        [Fact]
        public void TheSnapshotsProgressOpensTheNextStageAndTheStageWindowShowsIt()
        {
            using (new PveSession(data, r => { r.StageStars[1001] = 7; }))
            {
                Assert.Equal(3, Chapters.GetChallengeStarData(1001));
                Assert.True(Chapters.CheckChallengeUnlockForChallengeId(1002));
                Assert.False(Chapters.CheckChallengeUnlockForChallengeId(1003));
                Assert.False(Chapters.CheckChallengeUnlockForChallengeId(1101));

                StageInfoMgr.Instance.Init(1001);
                Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");
                PveSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("StageInfoWin"));
                PveSession.Settle();
                Assert.Equal("99/99", PveSession.Text("StageInfoWin", "Go_StageInfo/Go_StageInfo/Go_Reward/Go_Times/Txt_Num"));
                Assert.Equal("6", PveSession.Text("StageInfoWin", "Go_StageInfo/Go_StageInfo/Go_Operate/Btn_Vanquish/Go_Cost/Txt_Num"));
                Assert.Equal("60", PveSession.Text("StageInfoWin", "Go_StageInfo/Go_StageInfo/Go_Operate/Btn_VanquishTen/Go_Cost/Txt_Num"));
            }
        }

        // A mistake: a start with 2 energy of the 6 the stage takes gives the game's tip and,
        // with no energy potion (RefGeneral EnergyPotionList) held, the offer to buy energy; a buy in it.
        [Fact]
        public void AStartWithoutTheEnergyOffersToBuyIt()
        {
            using (PveSession session = new PveSession(data, r => { r.Energy = 2; }))
            {
                // The shipped English text, as the start loads it (the box's buttons need theirs).
                foreach (Dictionary<string, string> row in D2TableMgr.LoadTableByText("language_EN", data.TextTable("language_EN"), 2, 3).Values)
                {
                    Singleton<RefDataMgr>.Instance.language[row["Key"]] = row["Content"];
                }
                StageInfoMgr.Instance.Init(1001);
                Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");
                PveSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("StageInfoWin"));
                PveSession.Settle();
                PveSession.Click("StageInfoWin", "Go_StageInfo/Btn_Start");
                PveSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("ConfirmCancelWin"));
                Assert.Equal("Not enough energy. Buy more?", PveSession.Text("ConfirmCancelWin", "Go_MessageBox/Txt_Content"));
                Assert.False(Singleton<UIWindowController>.Instance.IsWindowOpened("TeamEditWin"));

                // Confirmed: the purchase window (ItemPurchaseBiz over the convenient shop's good
                // 4001) shows the good (60 energy), its price (20 diamonds) and the buys left (5 of
                // 5); a buy raises the energy by 60 and takes the diamonds.
                PveSession.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
                PveSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("ResourcePurchaseWin"));
                PveSession.Settle();
                Assert.Equal("60", PveSession.Text("ResourcePurchaseWin", "Go_Purchase/Go_Purchase/Txt_Num"));
                Assert.Equal("20", PveSession.Text("ResourcePurchaseWin", "Go_Purchase/Go_BtnLayout/Go_Purchase/Go_Item/Txt_Num"));
                Assert.Contains(">5</color><color=#FFFFFF>/</color><color=#00FF42>5<", PveSession.Text("ResourcePurchaseWin", "Go_Purchase/Go_Limit/Txt_Num"));
                PveSession.Click("ResourcePurchaseWin", "Go_Purchase/Go_BtnLayout/Go_Purchase/Btn_Purchase");
                PveSession.Pump(() => Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) == 62);
                Assert.Equal(80u, session.StoredRole().Diamond);
            }
        }

        // The team picked for the campaign is saved (SetDungeonTeam), kept by the server and
        // handed back by the next login's snapshot, its first hero leading.
        [Fact]
        public void TheSavedCampaignTeamComesBackWithTheNextLogin()
        {
            using (PveSession session = new PveSession(data, r => { }))
            {
                int teamId = DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker);
                BattleTeamBiz team = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamId);
                team.InitAddHero(111, 0);
                bool? saved = null;
                Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker, ok => saved = ok);
                PveSession.Pump(() => saved != null);
                Assert.True(saved);
                Assert.Equal(new List<int> { 111 }, session.StoredRole().DungeonTeams[teamId]);

                team.HeroList.Clear();
                session.Login();
                team = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamId);
                Assert.Equal(new List<int> { 111 }, team.HeroList);
                Assert.Equal(111, team.CaptainId);
            }
        }

        // The fight's end as DungeonStage reports it (CustomPassResult4 after CustomPassFight,
        // three stars won): the server's CustomPassResult2Ok opens BattleSettlementWin with 3/3,
        // the stars and the next stage count at once, the energy is spent and the server keeps
        // the stars. The won stage gives its gold and team exp (RefChallenge 1001: 100 and 10): at
        // 95 of level 1's 100 (RefPlayerExp) the team reaches level 2 with 5 left over, and level 2's
        // grant (10 energy, 5 vigour) is added; a win with no level gained takes only its energy. It takes
        // one of the stage's runs at once: the stage window shows 98/99 in the same session, as the
        // server counts it for the next login. A lost fight keeps nothing.
        [Fact]
        public void AWonFightsStarsOpenTheNextStageAndSpendTheEnergy()
        {
            using (PveSession session = new PveSession(data, r => { r.Exp = 95; }))
            {
                Assert.Equal(60, Energy);
                CharacterMgr character = Singleton<CharacterMgr>.Instance;
                int gold = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);
                int vigour = Singleton<CurrencyMgr>.Instance.Vigor.Value;
                DungeonStage stage = new UnityEngine.GameObject("dungeon").AddComponent<DungeonStage>();
                DungeonStage.challenge = RefChallenge.GetRefdata(1001);
                Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.LevelChallenge;
                MethodInfo onResult = typeof(DungeonStage).GetMethod("OnResp_CustomPassResult", BindingFlags.Instance | BindingFlags.NonPublic);
                InCodes? answer = null;
                System.Action<ProtoSend, ProtoRecv> handler = (s, r) =>
                {
                    answer = r.InCode;
                    onResult.Invoke(stage, new object[] { s, r });
                };

                Stage_ProtoSender.Send_CustomPassFight(true, (s, r) => answer = r.InCode, 1001, null);
                PveSession.Pump(() => answer == InCodes.CustomPassFightOk);
                answer = null;
                Stage_ProtoSender.Send_CustomPassResult(true, handler, false, 0, new List<PlayerBattleData>(), new List<FightDataCheatCheck>());
                PveSession.Pump(() => answer != null);
                Assert.Equal(0, Chapters.GetChallengeStarData(1001));

                answer = null;
                Stage_ProtoSender.Send_CustomPassFight(true, (s, r) => answer = r.InCode, 1001, null);
                PveSession.Pump(() => answer == InCodes.CustomPassFightOk);
                answer = null;
                Stage_ProtoSender.Send_CustomPassResult(true, handler, true, 7, new List<PlayerBattleData>(), new List<FightDataCheatCheck>());
                PveSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("BattleSettlementWin") && Energy == 64 && character.TeamLevel.Value == 2);
                Assert.Equal(vigour + 5, Singleton<CurrencyMgr>.Instance.Vigor.Value);
                Assert.Equal(InCodes.CustomPassResult2Ok, answer);
                Assert.Equal("3/3", PveSession.Text("BattleSettlementWin", "Go_Star/Txt_StarNum"));
                Assert.Equal(3, Chapters.GetChallengeStarData(1001));
                Assert.True(Chapters.CheckChallengeUnlockForChallengeId(1002));
                Assert.Equal(7, session.StoredRole().StageStars[1001]);
                Assert.Equal(gold + 100, Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold));
                Assert.Equal(5, character.Exp.Value);
                Assert.Equal(1, Chapters.GetDailyChallengeTimes(1001));
                Assert.Equal(1, session.StoredRole().StageTimes[1001]);
                StageInfoMgr.Instance.Init(1001);
                Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");
                PveSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("StageInfoWin"));
                PveSession.Settle();
                Assert.Equal("98/99", PveSession.Text("StageInfoWin", "Go_StageInfo/Go_StageInfo/Go_Reward/Go_Times/Txt_Num"));

                // The last normal stage won opens the elite stage in the same session.
                foreach (int id in new[] { 1002, 1003 })
                {
                    DungeonStage.challenge = RefChallenge.GetRefdata(id);
                    answer = null;
                    Stage_ProtoSender.Send_CustomPassFight(true, (s, r) => answer = r.InCode, id, null);
                    PveSession.Pump(() => answer == InCodes.CustomPassFightOk);
                    answer = null;
                    Stage_ProtoSender.Send_CustomPassResult(true, handler, true, 7, new List<PlayerBattleData>(), new List<FightDataCheatCheck>());
                    PveSession.Pump(() => answer != null);
                }
                Assert.True(Chapters.CheckChapterIsUnlock(1, ChapterLevelType.Elite));
                Assert.True(Chapters.CheckChallengeUnlockForChallengeId(1101));
                PveSession.Pump(() => Energy == 52);
                Assert.Equal(vigour + 5, Singleton<CurrencyMgr>.Instance.Vigor.Value);
            }
        }

        // With all three normal stages three-starred the first star-total reward (3 stars:
        // 500 gold) and the chapter's normal chest (20 diamonds) are claimed once each.
        [Fact]
        public void TheStarRewardsAreClaimedOnce()
        {
            using (new PveSession(data, r => { r.StageStars[1001] = 7; r.StageStars[1002] = 7; r.StageStars[1003] = 7; }))
            {
                StageStarRewardBiz biz = new StageStarRewardBiz();
                bool? got = null;
                biz.SendGetStarReward(ok => got = ok);
                PveSession.Pump(() => got != null && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) == 1500);
                Assert.True(got);
                Assert.Equal(3, Chapters.GetStarRewardFlag());

                got = null;
                biz.SendGetChapterStarReward(1, ChapterLevelType.Normal, ok => got = ok);
                PveSession.Pump(() => got != null && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) == 120);
                Assert.True(got);
                Assert.True(Chapters.IsGetChapterReward(1, ChapterLevelType.Normal));

                got = null;
                biz.SendGetChapterStarReward(1, ChapterLevelType.Normal, ok => got = ok);
                PveSession.Pump(() => got != null);
                Assert.False(got);
            }
        }

        // A three-star stage swept ten times from its stage window: ten results in
        // StageRushResultWin, 60 energy spent (and level 2's 10 given: the ten runs' exp levels the team), ten of today's runs counted (and kept by the server
        // for the next login's snapshot).
        [Fact]
        public void ATenSweepSpendsTenRunsAndTheirEnergy()
        {
            using (PveSession session = new PveSession(data, r => { r.StageStars[1001] = 7; r.Energy = 80; }))
            {
                // The window's ten result rows with their reward panels: children of its prefab the
                // placeholder does not make, added before the window takes them (OnInitGUI) and
                // awake as a prefab's rows are.
                BindingFlags hidden = BindingFlags.Instance | BindingFlags.NonPublic;
                MethodInfo make = typeof(UIWindowController).GetMethod("InstantiateWin", hidden);
                UIBaseWindow win = (UIBaseWindow)make.Invoke(Singleton<UIWindowController>.Instance, new object[] { "StageRushResultWin", false, false });
                for (int i = 0; i < 10; i++)
                {
                    UnityEngine.GameObject row = win.transform.Find("Go_StageRushResult/Go_RushResult/Go_ScrollList/Go_RushResultList/Item" + i).gameObject;
                    if (row.GetComponent<VanquishReward>() == null)
                    {
                        row.AddComponent<VanquishReward>();
                    }
                }
                typeof(StageRushResultWin).GetMethod("OnInitGUI", hidden).Invoke(win, null);
                win.gameObject.SetActive(true);
                win.gameObject.SetActive(false);

                StageInfoMgr.Instance.Init(1001);
                Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");
                PveSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("StageInfoWin"));
                PveSession.Click("StageInfoWin", "Go_StageInfo/Go_Operate/Btn_VanquishTen");
                PveSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("StageRushResultWin") && Energy == 30);
                Assert.Equal(10, Chapters.GetDailyChallengeTimes(1001));
                Assert.Equal(10, StageInfoMgr.Instance.GetVanquishReward().Count);
                Assert.Equal(89, StageInfoMgr.Instance.vanquishTimes.Value);

                Chapters.SetDailyChallengeTimes(1001, 0);
                session.Login();
                Assert.Equal(10, Chapters.GetDailyChallengeTimes(1001));
            }
        }

        // A gameplay chapter (its island in World_Static) has no chapter line: taking it down
        // removes its stage parent all the same.
        [Fact]
        public void AGameplayChapterIsTakenDown()
        {
            using (new PveSession(data, r => { }))
            {
                Tests.Hero.HeroTableRows.Add("RefChapter", ("ChapterId", 90), ("ChapterType", "GamePlay"), ("IslandResourceName", "Island_90"), ("PrefabName", "Chapter_90"));
                UnityEngine.GameObject world = new UnityEngine.GameObject("World_Static");
                new UnityEngine.GameObject("Island_90").transform.SetParent(world.transform);
                UnityEngine.GameObject view = new UnityEngine.GameObject("ChapterView");
                UnityEngine.GameObject island = new UnityEngine.GameObject("Chapter");
                island.transform.SetParent(view.transform);
                WorldMapChapter chapter = island.AddComponent<WorldMapChapter>();
                chapter.BindChapterId(null, 90);
                Assert.NotNull(UnityEngine.GameObject.Find("Chapter_90"));

                chapter.DestroyChapter();
                UnityEngine.Engine.Tick();
                Assert.Null(UnityEngine.GameObject.Find("Chapter_90"));
                UnityEngine.Object.Destroy(view);
                UnityEngine.Object.Destroy(world);
            }
        }

        // A fog's unlock whose end callback starts the next unlock at once (as WorldMap allows
        // actionEnd to): the fog camera and splats stay on for the new animation.
        [Fact]
        public void AFogUnlockStartedAtTheEndOfAnotherKeepsTheFogCameraOn()
        {
            using (new PveSession(data, r => { }))
            {
                UnityEngine.GameObject world = new UnityEngine.GameObject("new_world_static");
                UnityEngine.GameObject splats = new UnityEngine.GameObject("FOW_SPLATS");
                splats.transform.SetParent(world.transform);
                new UnityEngine.GameObject("Fog_0").transform.SetParent(splats.transform);
                UnityEngine.GameObject fowCamera = new UnityEngine.GameObject("FOW_CAMERA");
                fowCamera.transform.SetParent(world.transform);
                UnityEngine.GameObject background = new UnityEngine.GameObject("BACKGROUND");
                background.transform.SetParent(world.transform);
                new UnityEngine.GameObject("quad_cloud_center").transform.SetParent(background.transform);
                UnityEngine.GameObject city = new UnityEngine.GameObject("City_Static");
                UnityEngine.GameObject airship = new UnityEngine.GameObject("Background_Airship");
                airship.transform.SetParent(city.transform);
                new UnityEngine.GameObject("Clouds").transform.SetParent(airship.transform);
                WorldMap map = new UnityEngine.GameObject("WorldMap").AddComponent<WorldMap>();
                map.IntoWorldMapEvent = () => { };
                MainStageAreaType area = MainStageAreaConverter.CurrentMainStageArea;
                MainStageAreaConverter.CurrentMainStageArea = MainStageAreaType.WorldMap;
                try
                {
                    map.SetAction(0, WorldMap.WorldMapActionState.Unlock);
                    map.actionEnd = () =>
                    {
                        map.actionEnd = null;
                        map.SetAction(0, WorldMap.WorldMapActionState.Unlock);
                    };
                    Assert.True(UnityEngine.Engine.RunUntil(() => map.actionEnd == null, 10));
                    Assert.True(fowCamera.activeSelf);
                    Assert.True(splats.activeSelf);
                }
                finally
                {
                    MainStageAreaConverter.CurrentMainStageArea = area;
                    UnityEngine.Object.Destroy(map.gameObject);
                    UnityEngine.Object.Destroy(world);
                    UnityEngine.Object.Destroy(city);
                }
            }
        }
    }
}
