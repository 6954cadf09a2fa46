using System;
using System.Collections.Generic;
using System.Reflection;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Modes
{
    // The challenge modes through the game's own models, logged in to the logic server stand-in:
    // each request goes out as the game sends it and the reply reaches the model (and the window it
    // opens), over the shipped config data.
    [Collection("Engine")]
    public class ModesJobTests : IClassFixture<ShippedConfigData>
    {
        readonly ShippedConfigData data;

        public ModesJobTests(ShippedConfigData _data)
        {
            data = _data;
        }

        static T Model<T>() where T : class
        {
            return Singleton<PersistentMgr>.Instance.GetInterface<T>();
        }

        // Three other roles hold the arena's ranks 1-3, the player takes rank 4: its list is the
        // three above it. A fight against rank 3 takes one of the day's fights (the opponent's team
        // with its heroes' stats); the reported win
        // swaps the two ranks, on the server and in the model; the record is kept on both sides.
        [Fact]
        public void ArenaFightWonOverABetterRankSwapsTheRanks()
        {
            using (ModesSession session = new ModesSession(data, "Ashe", "Bron", "Cato"))
            {
                AsyncArenaModel arena = (AsyncArenaModel)Model<IAsyncArenaData>();
                bool listed = false;
                arena.RequestOpponentList(ok => listed = ok);
                ModesSession.Pump(() => listed);
                Assert.Equal(4, arena.GetMyRank());
                List<OpponentInfo> opponents = arena.GetOpponentList();
                Assert.Equal(new[] { "Cato", "Bron", "Ashe" }, opponents.ConvertAll(o => o.name).ToArray());
                Assert.Equal(new[] { 3, 2, 1 }, opponents.ConvertAll(o => o.rank).ToArray());

                CharacterMgr.Instance.PvpRefreshNum.Value = 5;
                arena.SetChallengerRank(opponents[0]);
                arena.RequestChallengerInformation();
                ModesSession.Pump(() => arena.GetChallengerTeaminfo().OpponentName == "Cato");
                Assert.Equal(111, arena.GetChallengerTeaminfo().HeroList[0]);
                // The opponent's hero comes with the stats the client fights it with (its RefActor row).
                Assert.Equal(1500, arena.GetPVPFightDataList()[0]._hp_max);
                Assert.Equal(4, CharacterMgr.Instance.PvpRefreshNum.Value);

                arena.Send_GetResult(PVPCompleteType.AttackerWin, new List<PlayerBattleData>(), new List<FightDataCheatCheck>());
                ModesSession.Pump(() => arena.GetMyRank() == 3);
                Assert.Equal(4, arena.GetOldRank());
                Assert.Equal(3u, session.Stored("Challenger").ArenaRank);
                Assert.Equal(4u, session.Stored("Cato").ArenaRank);
                Assert.Single(session.Stored("Cato").ArenaRecords);
                Assert.Equal(1, session.Stored("Challenger").ArenaFightsToday);
            }
        }

        // The tower opens at floor 1; its fight begins (the stage is loaded) and the client's two
        // stars are kept: asked again, floor 1 holds 2 stars and floor 2 is the next to fight.
        [Fact]
        public void TowerFloorWonKeepsTheStarsTheClientComputed()
        {
            using (ModesSession session = new ModesSession(data))
            {
                TowerModel tower = (TowerModel)Model<ITowerModel>();
                bool done = false;
                tower.RequestTowerInfo(ok => done = ok);
                ModesSession.Pump(() => done);
                Assert.Equal(1, tower.GetFightTowerId());
                Assert.Equal(1, tower.GetResetCount());

                done = false;
                tower.TowerBeginFight(1, ok => done = ok);
                ModesSession.Pump(() => done);
                done = false;
                tower.TowerFightWin(2, ok => done = ok, new List<PlayerBattleData>(), new List<FightDataCheatCheck>());
                ModesSession.Pump(() => done);

                done = false;
                tower.RequestTowerInfo(ok => done = ok);
                ModesSession.Pump(() => done);
                Assert.Equal(2, tower.TotalStars);
                Assert.Equal(2, tower.GetTowerTierInfos()[1].star);
                Assert.Equal(2, tower.GetFightTowerId());
                Assert.Equal(2, session.Stored("Challenger").TowerBestStars[1]);
            }
        }

        // Two floors won with three stars each: the tower window's star reward list fills its rows
        // (the prefab's, with the shipped rewards: one a star, at least as many as the rows, the
        // list's rule) and the top row's reward, six stars, is taken.
        [Fact]
        public void TowerStarRewardListFillsItsRowsAndItsRewardIsTaken()
        {
            using (ModesSession session = new ModesSession(data, _role =>
            {
                _role.TowerStars[1] = 3;
                _role.TowerStars[2] = 3;
                _role.TowerBestStars[1] = 3;
                _role.TowerBestStars[2] = 3;
            }))
            {
                TowerBiz biz = new TowerBiz();
                bool done = false;
                Model<ITowerModel>().RequestTowerInfo(ok => done = ok);
                ModesSession.Pump(() => done);
                done = false;
                biz.TowerQueryStarRewards(ok => done = ok);
                ModesSession.Pump(() => done);
                Assert.Equal(6, biz.GetTotalStars());

                // The window's list as its prefab holds it (TowerWin's own opening is not needed).
                MethodInfo make = typeof(UIWindowController).GetMethod("InstantiateWin", BindingFlags.Instance | BindingFlags.NonPublic);
                UIBaseWindow win = (UIBaseWindow)make.Invoke(Singleton<UIWindowController>.Instance, new object[] { "TowerWin", false, false });
                UnityEngine.Transform list = win.transform.Find("Go_Bable/Front/Go_FullStarReward/Go_RewardList/Go_ScrollRect");
                win.gameObject.SetActive(true);
                list.gameObject.SetActive(true);
                list.GetComponent<TowerStarRewardScrollRect>().RefreshData(biz);
                UnityEngine.Transform rows = list.Find("content");
                Assert.Equal("1", rows.Find("Row5/Go_StarNum/Txt_Num").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal("6", rows.Find("Row0/Go_StarNum/Txt_Num").GetComponent<UnityEngine.UI.Text>().text);
                rows.Find("Row0/Btn_Receive").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                ModesSession.Pump(() => session.Stored("Challenger").TowerStarRewards.Contains(6));
            }
        }

        // The day's trials list every type with its runs; a trial won before (its best kills kept
        // by the server) is swept once: the type's runs left go down in the model and on the server.
        [Fact]
        public void TrialSweptCountsTheRunOfItsType()
        {
            using (ModesSession session = new ModesSession(data, _role => _role.TrialBest[101] = 12))
            {
                TrialModel trial = (TrialModel)Model<ITrialModel>();
                bool done = false;
                trial.RequestTrialDailyActivity(ok => done = ok);
                ModesSession.Pump(() => done);
                List<TrialClient> trials = trial.GetTrialClientList();
                Assert.Equal(6, trials.Count);
                Assert.All(trials, t => Assert.Equal(3, t._times));

                done = false;
                trial.RequestTrialQueryDifficultyInfo((byte)ETrialType.physOnly, ok => done = ok);
                ModesSession.Pump(() => done);
                Assert.Equal(12, trial.GetCurTrialdataList().Find(d => d.refData.id == 101).killNum);
                done = false;
                trial.SendTrialQuerySweep(101, 1, ok => done = ok);
                ModesSession.Pump(() => done);
                Assert.Equal(2, trial.GetTrialClientList().Find(t => t._type == 1)._times);
                Assert.Equal(1, session.Stored("Challenger").TrialRunsToday[1]);
            }
        }
    
        // A trial's fight (trial 101, its stage 401): the stage has the trial's path (three legs,
        // the last its gate) and the trial's monsters walk it, past the hero's start toward the
        // gate, where one that gets through leaves the field uncounted.
        [Fact]
        public void TheTrialsMonstersWalkTheTrialsPath()
        {
            using (ModesSession session = new ModesSession(data))
            {
                Singleton<PlayerMgr>.Instance.Init();
                DebugAsset.Use_localMobAssets = true;
                DebugAsset.Use_localEffectAssets = true;
                DebugAsset.Use_localLevelAssets = true;
                DebugAsset.Use_localDungeonStaticAssets = true;
                try
                {
                    // A new StageMgr, so that no stage load still running in it holds back the trial's.
                    typeof(Singleton<StageMgr>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    CoDelegator.Coroutine(Singleton<LocalAssetMgr>.Instance.Init());
                    Assert.True(UnityEngine.Engine.RunUntil(() => Singleton<LocalAssetMgr>.Instance.Inited, 100));
                    Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.Trial, EDungeonTeamType.Attacker)).InitAddHero(111, 0);
                    TrialModel trial = (TrialModel)Model<ITrialModel>();
                    trial.SetCurTrialId(101);
                    bool? begun = null;
                    trial.RequestTrialBeginFight(ok => begun = ok);
                    TrialDungeonStage stage = null;
                    Func<List<ActorInfo>> actors = () => stage.BattleMgr.GetAllActorList();
                    ModesSession.Pump(() => (stage = Singleton<StageMgr>.Instance.Stage as TrialDungeonStage) != null && stage.BattleMgr != null
                        && actors().Exists(a => a.Refdata.Id == 5003));
                    Assert.True(begun);
                    Assert.Equal(3, stage.MonsterNavigationPath.Count);
                    Assert.Equal(new UnityEngine.Vector3(0, 0, -14), stage.MonsterNavigationPath[2][0]);
                    ModesSession.Pump(() => actors().Exists(a => a.Refdata.Id == 5003 && a.Actor.AI.CurTrialIndex >= 1 && a.Position.z < 2));
                }
                finally
                {
                    UnityEngine.Engine.Reset();
                    typeof(Singleton<StageMgr>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    DebugAsset.Use_localMobAssets = false;
                    DebugAsset.Use_localEffectAssets = false;
                    DebugAsset.Use_localLevelAssets = false;
                    DebugAsset.Use_localDungeonStaticAssets = false;
                }
            }
        }

        // The raid window's way in asks for the player's shards first (a role starts with one of
        // the base treasure's: Dara, player 10001, holds shard 2513; the player, 10002, shard
        // 2511, and has 2512). Shard 2513's holder is Dara; the raids on her stop at the first won
        // one, which takes the shard; the set is then complete and composes into the treasure.
        [Fact]
        public void ShardRaidTakesTheShardFromItsHolderAndTheSetComposes()
        {
            using (ModesSession session = new ModesSession(data, _role => _role.Items[2512] = 1, "Dara"))
            {
                Assert.True(QuicklySkipProcessor.GotoRob());
                ModesSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("RobWin"));
                RobModel rob = Model<RobModel>();
                RobComposeItemModel compass = rob.GetRobFragmentModelWithItemId(2501);
                Assert.Equal(1, compass.GetFragmenRewardWithFragmentId(2511).Count);
                Assert.Equal(0, compass.GetFragmenRewardWithFragmentId(2513).Count);

                RobBiz biz = new RobBiz();
                biz.selCurrentFragmentID = 2513;
                bool listed = false;
                biz.GetOpponentListReq(2501, 2, 2513, false, ok => listed = ok);
                ModesSession.Pump(() => listed);
                Assert.Equal("Dara", biz.playerFragmentList[0].GetName);

                biz.RepeatRobReq(biz.playerFragmentList[0].GetHeroID, 2501, 2, 2513);
                ModesSession.Pump(() => biz.robingRecordModel != null);
                Assert.True(biz.robingRecordModel.GetRobSuccess);
                Assert.Equal(1, biz.robingRecordModel.GetStopCode);
                ModesSession.Pump(() => compass.IsComplete);
                Assert.Equal(1, Singleton<ItemManager>.Instance.GetItemNum(2513));
                Assert.Equal(0, session.Stored("Dara").Items[2513]);
                Assert.Single(session.Stored("Dara").RobbedRecords);

                ShardComposeOk composed = null;
                rob.ShardComposeReq(2501, ok => composed = ok);
                ModesSession.Pump(() => composed != null);
                Assert.Equal(2501, composed._gain._item_set[0]._item_id);
                Assert.Equal(1, Singleton<ItemManager>.Instance.GetItemNum(2501));
                Assert.Equal(0, Singleton<ItemManager>.Instance.GetItemNum(2511));
            }
        }

        // A non-base set of two shards (2500, sorted after the base treasure 2501) whose shards are
        // all spent by a compose is removed; the second spent shard still looks at that set, not
        // past the shortened list.
        [Fact]
        public void ComposeSpendingANonBaseSetRemovesOnlyThatSet()
        {
            Tests.Core.PlayerData.OpenConfig(data);
            Tests.Hero.HeroTableRows.Add("RefRobFragmentData", ("id", 2500), ("compoundItem", 2501), ("requireShardId", "2521;2522"));
            RobModel rob = new RobModel();
            ShardOwnerListOk owned = new ShardOwnerListOk();
            owned._shard.Add(new OtherItem { _item_id = 2521, _quantity = 0 });
            owned._shard.Add(new OtherItem { _item_id = 2522, _quantity = 0 });
            rob.initRobData(owned);
            Assert.Equal(1, rob.GetIndexInRobFragmentList(2500));

            Assert.True(rob.RemoveRobFragementModel(1, owned._shard));
            Assert.Equal(2501, Assert.Single(rob.GetRobFragmentList()).GetItemID);
        }

        // The boss challenge's first boss is open at level 1 (BossRaidId); a room made for it is
        // led by the player, shows in the room list of its boss and level range with its one
        // member, and the member's ready state is taken.
        [Fact]
        public void BossChallengeRoomIsMadeAndListed()
        {
            using (ModesSession session = new ModesSession(data))
            {
                BossChallengeModel boss = Model<BossChallengeModel>();
                bool done = false;
                boss.RequestQueryBossChallengeInfo(ok => done = ok);
                ModesSession.Pump(() => done);
                BossChallenge first;
                Assert.True(boss.TryGetBossChallenge(1, out first));
                Assert.True(first.active);
                Assert.Equal(1, first.level);

                done = false;
                boss.RequestCreateRoom(1, 1, 1, ok => done = ok);
                ModesSession.Pump(() => done);
                Assert.Equal(BossChallengeModel.Role.Leader, boss.role);
                BossChallengeTeammate me;
                Assert.True(boss.TryGetTeammate(1, out me));
                Assert.Equal("Challenger", me.name);

                done = false;
                boss.RequestQueryBossChallengeRooms(1, 1, ok => done = ok);
                ModesSession.Pump(() => done);
                BossChallengeRoom room = Assert.Single(boss.GetAllRoom());
                Assert.Equal(10001, room.createrId);
                Assert.Single(room.players);
                Assert.Equal(20, room.players[0].level);
            }
        }

        // A level-1 room is made in its narrow level range (2: levels 1-20), as the hall makes it;
        // a second player lists it from the hall's first range (levels 1-40), joins and gets
        // ready, and the leader's room window shows the member's name and ready mark in the second
        // slot.
        [Fact]
        public void ASecondPlayersJoinAndReadyShowOnTheLeadersRoom()
        {
            using (ModesSession session = new ModesSession(data, "Mate"))
            {
                BossChallengeModel boss = Model<BossChallengeModel>();
                bool done = false;
                boss.RequestQueryBossChallengeInfo(ok => done = ok);
                ModesSession.Pump(() => done);
                done = false;
                boss.RequestCreateRoom(1, 2, 1, ok => done = ok);
                ModesSession.Pump(() => done);
                Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeRoomWin", new BossChallengeRoomBiz());
                ModesSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("BossChallengeRoomWin"));

                using (Tests.Social.SocialSession.OtherPlayer mate = new Tests.Social.SocialSession.OtherPlayer(session.Ports.Logic, "mate"))
                {
                    mate.Request(OutCodes.Boss2QueryGameInfo, new Boss2QueryGameInfo());
                    Boss2QueryTeamListOk rooms = GameServer.LogicConnection.Unpack<Boss2QueryTeamListOk>(mate.Request(OutCodes.Boss2QueryTeamList, new Boss2QueryTeamList { _boss_id = 1, _range_id = 1 }));
                    Boss2TeamInfo room = Assert.Single(rooms._teams);
                    Assert.Equal((uint)InCodes.Boss2JoinTeamOk, mate.Request(OutCodes.Boss2JoinTeam, new Boss2JoinTeam { _leader_id = room._player_id }).Code);
                    Assert.Equal((uint)InCodes.OpOk, mate.Request(OutCodes.Boss2SetReadyState, new Boss2SetReadyState { _ready = true }).Code);

                    UnityEngine.Transform slot = Singleton<UIWindowController>.Instance.GetWindowGameObject("BossChallengeRoomWin").transform.Find("Go_BossChallengeRoomInfo/Go_TeamInfo/Go_HeroInfo1");
                    ModesSession.Pump(() => slot.Find("m_FirstHeroName").GetComponent<UnityEngine.UI.Text>().text == "Mate" && slot.Find("Go_Ready").gameObject.activeInHierarchy);
                }
            }
        }

        // The leader of a boss challenge room sets ready: the server takes it and the caller is
        // told so.
        [Fact]
        public void BossChallengeSetReadyAnswersItsCaller()
        {
            using (ModesSession session = new ModesSession(data))
            {
                BossChallengeModel boss = Model<BossChallengeModel>();
                bool done = false;
                boss.RequestQueryBossChallengeInfo(ok => done = ok);
                ModesSession.Pump(() => done);
                done = false;
                boss.RequestCreateRoom(1, 1, 1, ok => done = ok);
                ModesSession.Pump(() => done);

                done = false;
                boss.RequestSetReady(true, ok => done = ok);
                ModesSession.Pump(() => done);
            }
        }

        // A room offers reward 1; the leader turns rewarding off in the settings and saves: the
        // room's reward becomes none.
        [Fact]
        public void BossChallengeRewardTurnedOffIsSentAsNone()
        {
            using (ModesSession session = new ModesSession(data))
            {
                BossChallengeModel boss = Model<BossChallengeModel>();
                bool done = false;
                boss.RequestQueryBossChallengeInfo(ok => done = ok);
                ModesSession.Pump(() => done);
                done = false;
                boss.RequestCreateRoom(1, 1, 1, ok => done = ok);
                ModesSession.Pump(() => done);
                done = false;
                boss.RequestSetReward(1, ok => done = ok);
                ModesSession.Pump(() => done);
                Assert.Equal(1, boss.challengingRewardId);

                BossChallengeSettingBiz biz = new BossChallengeSettingBiz();
                biz.rewardAble = false;
                biz.RequestSetReward();
                ModesSession.Pump(() => boss.challengingRewardId == 0);
            }
        }
    }
}
