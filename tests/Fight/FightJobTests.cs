using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using NetClient;
using Tests.Config;
using Tests.Core;
using Tests.Modes;
using Xunit;

namespace Tests.Fight
{
    // The real-time modes' begin requests through the game's own models, logged in to the logic
    // server stand-in (ModesSession): the request goes out as the game sends it, the logic server
    // opens the fight on the fight server and sends EnterBattleFieldNotify, and the mode's model
    // hands it to NetBattleMgr, whose fight session binds and loads the fight's map.
    [Collection("Engine")]
    public class FightJobTests : IClassFixture<ShippedConfigData>
    {
        readonly ShippedConfigData data;

        public FightJobTests(ShippedConfigData _data)
        {
            data = _data;
        }

        static T Model<T>() where T : class
        {
            return Singleton<PersistentMgr>.Instance.GetInterface<T>();
        }

        // The game's frames for both sessions (CatGame's Update, which stays off here), until _done.
        static void Pump(Func<bool> _done)
        {
            DateTime end = DateTime.Now.AddSeconds(15);
            while (!_done() && DateTime.Now < end)
            {
                LogicSession.Instance.OnFrameUpdate();
                FightSession.Instance.OnFrameUpdate();
                UnityEngine.Engine.Tick();
                Thread.Sleep(2);
            }
            Assert.True(_done(), "timed out");
        }

        // NetBattleMgr's clearing also clears the fight's player data (PlayerMgr). The fighters'
        // models and the fight's level come from the project's asset folders (blank placeholders),
        // as the Player's debug config asset sets it.
        static void StartFight()
        {
            Singleton<PlayerMgr>.Instance.Init();
            DebugAsset.Use_localMobAssets = true;
            DebugAsset.Use_localEffectAssets = true;
            DebugAsset.Use_localLevelAssets = true;
            DebugAsset.Use_localDungeonStaticAssets = true;
            // The effects' pool root, as CatGame's start makes it (the ready reply's heroes play
            // their entry effect).
            CoDelegator.Coroutine(Singleton<LocalAssetMgr>.Instance.Init());
            Assert.True(UnityEngine.Engine.RunUntil(() => Singleton<LocalAssetMgr>.Instance.Inited, 100));
        }

        // After the session: the fight and the stage it was loading are dropped (the next test
        // loads its own: a load left running would keep StageMgr loading).
        static void EndFight()
        {
            Singleton<NetBattleMgr>.Instance.Clear();
            FightSession.Instance.Destroy();
            UnityEngine.Engine.Reset();
            typeof(Singleton<StageMgr>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            DebugAsset.Use_localMobAssets = false;
            DebugAsset.Use_localEffectAssets = false;
            DebugAsset.Use_localLevelAssets = false;
            DebugAsset.Use_localDungeonStaticAssets = false;
        }

        // The boss challenge room's leader begins its fight: the fight of the room's boss and
        // level is on the boss's map (RefbossRaid 101: map 3), entered as the boss challenge's
        // dungeon, and the day's fight is counted.
        [Fact]
        public void BossChallengeLeaderBeginsTheFightOnTheBossMap()
        {
            try
            {
                using (ModesSession session = new ModesSession(data))
                {
                    StartFight();
                    BossChallengeModel boss = Model<BossChallengeModel>();
                    bool done = false;
                    boss.RequestQueryBossChallengeInfo(ok => done = ok);
                    Pump(() => done);
                    done = false;
                    boss.RequestCreateRoom(1, 1, 1, ok => done = ok);
                    Pump(() => done);

                    DungeonStage.stageData = null;
                    bool? begun = null;
                    boss.RequestFight(ok => begun = ok);
                    Pump(() => DungeonStage.stageData != null);
                    Assert.True(begun);
                    Assert.Equal(3, DungeonStage.stageData.Id);
                    Assert.Equal(EDungeonType.BossInvade, Singleton<DungeonMgr>.Instance.EDungeonType);
                    NetPlayerInfo mine;
                    Assert.True(Singleton<NetBattleMgr>.Instance.MyNetPlayers(out mine));
                    Assert.Equal("Challenger", mine.Name);
                    Assert.Equal(1, session.Stored("Challenger").BossFightsToday);
                }
            }
            finally
            {
                EndFight();
            }
        }

        // The fight's heroes are preloaded once its stage is there: the world boss (its map's
        // hero, RefNetBattleSeting 16) stands preloaded in the loaded fight stage, not made in the
        // scene the player left (where no dungeon stage is, and which the stage load clears). The
        // fight's one player brings no heroes of its own.
        [Fact]
        public void TheFightsHeroesArePreloadedInTheFightsStage()
        {
            try
            {
                using (ModesSession session = new ModesSession(data))
                {
                    StartFight();
                    List<GameServer.FightPlayer> players = new List<GameServer.FightPlayer> { new GameServer.FightPlayer { Name = "Challenger", Camp = 1, Level = 20 } };
                    List<FSHero> boss = new List<FSHero> { new FSHero { _hero_id = 9001, _hp = 1000000, _hp_max = 1000000, _camp = 2 } };
                    GameServer.Fight fight = GameServer.Host.Fight.Open(EDungeonType.WorldBoss, (ushort)EDungeonType.WorldBoss, players, boss, null);
                    Model<WorldBossModel>().JoinFightQueue();
                    PlayerData.Push(InCodes.EnterBattleFieldNotify, new EnterBattleFieldNotify
                    {
                        _fight_server_addr = "127.0.0.1",
                        _fight_server_port = (ushort)session.Ports.Fight,
                        _fight_id = fight.Id,
                        _token = players[0].Token,
                        _player_id = players[0].PlayerId,
                    });

                    // NetBattleMgr's preloaded actors by hero id, until the fight's Load takes them.
                    var preloaded = (Dictionary<ushort, List<ActorInfo>>)typeof(NetBattleMgr).GetField("d_actorInfosPreLoad", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Singleton<NetBattleMgr>.Instance);
                    List<ActorInfo> bosses = null;
                    Pump(() => Singleton<StageMgr>.Instance.Stage is MultiDungeonStage && preloaded.TryGetValue(9001, out bosses) && bosses.Exists(a => a.Actor != null));
                }
            }
            finally
            {
                EndFight();
            }
        }

        // The player's hero runs on the fight's joystick: the leader is the hero this client plays
        // (NetHero's Master, NetBehaviorObj's Cpc), so its run and stop are reported to the fight
        // server (FSMove, FSStop) and reach the fight's other player as FSMoveNotify and
        // FSStopNotify.
        [Fact]
        public void TheJoysticksRunReachesTheOtherPlayerAsNotifies()
        {
            try
            {
                using (ModesSession session = new ModesSession(data))
                {
                    StartFight();
                    List<GameServer.FightPlayer> players = new List<GameServer.FightPlayer>();
                    foreach (string name in new[] { "Challenger", "Other" })
                    {
                        GameServer.FightPlayer player = new GameServer.FightPlayer { Name = name, Camp = 1, Level = 20 };
                        player.Heroes.Add(new FSHero3 { _hero_id = 111, _level = 1, _star = 10, _hp = 10000, _hp_max = 10000, _is_leader = true });
                        players.Add(player);
                    }
                    players[1].X = 4f;
                    List<FSHero> boss = new List<FSHero> { new FSHero { _hero_id = 9001, _hp = 1000000, _hp_max = 1000000, _camp = 2 } };
                    GameServer.Fight fight = GameServer.Host.Fight.Open(EDungeonType.WorldBoss, (ushort)EDungeonType.WorldBoss, players, boss, null);
                    using (FightEntryTests.OtherClient other = new FightEntryTests.OtherClient(session.Ports.Fight, players[1], fight.Id))
                    {
                        Model<WorldBossModel>().JoinFightQueue();
                        PlayerData.Push(InCodes.EnterBattleFieldNotify, new EnterBattleFieldNotify
                        {
                            _fight_server_addr = "127.0.0.1",
                            _fight_server_port = (ushort)session.Ports.Fight,
                            _fight_id = fight.Id,
                            _token = players[0].Token,
                            _player_id = players[0].PlayerId,
                        });
                        DungeonStage stage = null;
                        Pump(() => (stage = Singleton<StageMgr>.Instance.Stage as MultiDungeonStage) != null && stage.InputCtr != null && stage.InputCtr.MainPlayer != null);
                        UnityEngine.Vector3 start = stage.InputCtr.MainPlayer.Position;
                        // The joystick is switched on once the fight begins (after its count down).
                        Pump(() => stage._JoyStick.isActiveAndEnabled);

                        Assert.True(stage._JoyStick.Touch(new UnityEngine.Vector3(1f, 0f, 0f)));
                        DateTime held = DateTime.Now.AddSeconds(1);
                        Pump(() => DateTime.Now > held);
                        stage._JoyStick.Lift();
                        Pump(() => other.Got(InCodes.FSMoveNotify) && other.Got(InCodes.FSStopNotify));
                        Assert.True(stage.InputCtr.MainPlayer.Position.x > start.x);
                    }
                }
            }
            finally
            {
                EndFight();
            }
        }

        // A world boss fight on the fight server beside the fight's other player (whose client sees
        // the casts as FSCastSkillNotify), played by _play once the player's hero stands in it.
        void InWorldBossFight(Action<FightEntryTests.OtherClient> _play)
        {
            try
            {
                using (ModesSession session = new ModesSession(data))
                {
                    StartFight();
                    List<GameServer.FightPlayer> players = new List<GameServer.FightPlayer>();
                    foreach (string name in new[] { "Challenger", "Other" })
                    {
                        GameServer.FightPlayer player = new GameServer.FightPlayer { Name = name, Camp = 1, Level = 20 };
                        player.Heroes.Add(new FSHero3 { _hero_id = 111, _level = 1, _star = 10, _hp = 10000, _hp_max = 10000, _is_leader = true });
                        players.Add(player);
                    }
                    players[1].X = 4f;
                    List<FSHero> boss = new List<FSHero> { new FSHero { _hero_id = 9001, _hp = 1000000, _hp_max = 1000000, _camp = 2 } };
                    GameServer.Fight fight = GameServer.Host.Fight.Open(EDungeonType.WorldBoss, (ushort)EDungeonType.WorldBoss, players, boss, null);
                    using (FightEntryTests.OtherClient other = new FightEntryTests.OtherClient(session.Ports.Fight, players[1], fight.Id))
                    {
                        Model<WorldBossModel>().JoinFightQueue();
                        PlayerData.Push(InCodes.EnterBattleFieldNotify, new EnterBattleFieldNotify
                        {
                            _fight_server_addr = "127.0.0.1",
                            _fight_server_port = (ushort)session.Ports.Fight,
                            _fight_id = fight.Id,
                            _token = players[0].Token,
                            _player_id = players[0].PlayerId,
                        });
                        DungeonStage stage = null;
                        Pump(() => (stage = Singleton<StageMgr>.Instance.Stage as MultiDungeonStage) != null && stage.InputCtr != null && stage.InputCtr.MainPlayer != null);
                        Pump(() => stage._JoyStick.isActiveAndEnabled);
                        _play(other);
                    }
                }
            }
            finally
            {
                EndFight();
            }
        }

        // The skill buttons' casts end: after the first skill (FSCastSkill) has played, the common
        // attack button is taken too and its attack reaches the fight's other player as a second
        // FSCastSkillNotify (a skill being cast holds back the later casts until it ends).
        [Fact]
        public void AfterASkillTheCommonAttackIsCastToo()
        {
            InWorldBossFight(other =>
            {
                Assert.True(Singleton<BattleWinMgr>.Instance.DoCastSkill(1));
                Pump(() => other.Count(InCodes.FSCastSkillNotify) == 1);
                bool attacked = false;
                Pump(() => attacked || (attacked = Singleton<BattleWinMgr>.Instance.DoCommonAttack()));
                Pump(() => other.Count(InCodes.FSCastSkillNotify) == 2);
            });
        }

        // The fight window's first skill button, tapped: its skill (RefMobaSkill 11101, 8 s) is cast;
        // once its combo has ended the button counts the 8 s down and a tap casts nothing, and
        // after them a tap casts it again.
        [Fact]
        public void ASkillButtonWaitsOutItsCooldown()
        {
            InWorldBossFight(other =>
            {
                WorldBossBattleWin window = Singleton<UIWindowController>.Instance.GetWindow<WorldBossBattleWin>("WorldBossBattleWin");
                CooldownButton button = window.transform.Find("Go_HeroSkill").GetComponent<HeroSkillControl>().btnSkill01;
                Action tap = () => button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                tap();
                Pump(() => other.Count(InCodes.FSCastSkillNotify) == 1 && button.IsInCoolDown && !Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
                tap();
                float later = UnityEngine.Time.time + 1f;
                Pump(() => UnityEngine.Time.time > later);
                Assert.Equal(1, other.Count(InCodes.FSCastSkillNotify));
                Pump(() => !button.IsInCoolDown);
                Assert.True(UnityEngine.Time.time - later > 6f);
                tap();
                Pump(() => other.Count(InCodes.FSCastSkillNotify) == 2);
            });
        }

        // Free PvP (melee) with a full team: the scene's grade and the open hours come from the
        // config data, so the model lets the player challenge; the begin request queues the role
        // and, the wait over, the melee's map is entered.
        [Fact]
        public void MeleeIsOpenAndItsBeginEntersTheMeleeMap()
        {
            try
            {
                using (ModesSession session = new ModesSession(data, role =>
                {
                    role.Heroes.Add(new GameServer.PlayerStore.Hero { Id = 120 });
                    role.Heroes.Add(new GameServer.PlayerStore.Hero { Id = 129 });
                }))
                {
                    StartFight();
                    session.Settings.FightMatchSeconds = 1;
                    TangledWarfareModel melee = Model<TangledWarfareModel>();
                    bool done = false;
                    melee.Send_FreePvPQueryScene(ok => done = ok);
                    Pump(() => done);
                    melee.InitConfig();
                    Assert.Equal(1, melee.Ranking);
                    Assert.Equal("MeleeGrade_1", melee.RankTitle);
                    Assert.Equal(TangledWarfareModel.E_ChallengeStatu.Ok, melee.GetChallengeStatu());

                    DungeonStage.stageData = null;
                    InCodes? queued = null;
                    Model<MeleeBattleModel>().JoinFightQueue((s, r) => queued = r.InCode);
                    Pump(() => DungeonStage.stageData != null);
                    Assert.Equal(InCodes.OpOk, queued);
                    Assert.Equal(17, DungeonStage.stageData.Id);
                    Assert.Equal(EDungeonType.MeleeBattle, Singleton<DungeonMgr>.Instance.EDungeonType);
                }
            }
            finally
            {
                EndFight();
            }
        }

        // The duel costs the shipped vigour (VigorDuelistAttackCost 5): the duel window's cost label
        // shows it, and with 3 vigour its attack opens no team editor; with 30 it does.
        [Fact]
        public void TheDuelCostsItsVigour()
        {
            using (ModesSession session = new ModesSession(data, role => role.Vigour = 3))
            {
                bool opened = false;
                DuelistMainBiz.OpenDuelistMainWin(() => opened = true);
                Pump(() => opened && Singleton<UIWindowController>.Instance.IsWindowOpened("DuelistMainWin"));
                UnityEngine.Transform win = Singleton<UIWindowController>.Instance.GetWindowGameObject("DuelistMainWin").transform;
                Assert.Equal("5", win.Find("Go_DuelistMain/Btn_Attack/Txt_VigorCost").GetComponent<UnityEngine.UI.Text>().text);
                DuelistMainWin duel = win.GetComponent<DuelistMainWin>();
                duel.OnBtn_Click_Challenge();
                DateTime asked = DateTime.Now.AddSeconds(1);
                Pump(() => DateTime.Now > asked);
                Assert.False(Singleton<UIWindowController>.Instance.IsWindowOpened("TeamEditWin"));

                Singleton<CurrencyMgr>.Instance.Vigor.Value = 30;
                duel.OnBtn_Click_Challenge();
                Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("TeamEditWin"));
            }
        }

        // A duel on a server where no other role is stored: the server places one of its own
        // fighters, as the arena does, so the fight opens with an opponent.
        [Fact]
        public void ADuelAloneOnANewServerMeetsTheServersFighter()
        {
            try
            {
                using (ModesSession session = new ModesSession(data, role => role.Vigour = 30))
                {
                    StartFight();
                    session.Settings.FightMatchSeconds = 0;
                    Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Duelist;
                    DungeonStage.stageData = null;
                    Model<DuelistModel>().JoinFightQueue();
                    Pump(() => DungeonStage.stageData != null);
                    List<NetPlayerInfo> others;
                    Assert.True(Singleton<NetBattleMgr>.Instance.OtherNetPlayers(out others));
                    Assert.Single(others);
                }
            }
            finally
            {
                EndFight();
            }
        }

        // The guild war's fight stage names itself: its window's stage text is the fight's (plan
        // stage 2 of RefGuildWarStage), not the sign-up's.
        [Fact]
        public void TheGuildWarsFightStageShowsTheFightsText()
        {
            using (ModesSession session = new ModesSession(data, (store, role) =>
            {
                GameServer.PlayerStore.Guild hawks = store.NewGuild("Hawks", 1);
                hawks.Members.Add(new GameServer.PlayerStore.GuildMember { PlayerId = role.PlayerId, Job = 1 });
            }))
            {
                // The language text, as the start loads it.
                bool textRead = false;
                Singleton<RefDataMgr>.Instance.InitLanguage(true, false, () => textRead = true, null);
                Pump(() => textRead);
                session.Settings.GuildWarStage = 3;
                GuildCompetitionModel war = Model<GuildCompetitionModel>();
                bool? ok = null;
                war.QueryGuildFightInfo(x => ok = x);
                Pump(() => ok.HasValue);
                Assert.Equal(GuildStageType.FightInfo, war.StageType);
                Singleton<UIWindowController>.Instance.OpenWindow("GuildWarPrepareWin", new GuildCompetitionBattlePrepareBiz());
                Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("GuildWarPrepareWin"));
                UnityEngine.GameObject win = Singleton<UIWindowController>.Instance.GetWindowGameObject("GuildWarPrepareWin");
                Assert.StartsWith("Fight:", win.transform.Find("Go_Content/Go_Info/Go_RoundInfo/Txt_Static").GetComponent<UnityEngine.UI.Text>().text);
            }
        }

            // Guild war 5v5 in its fight stage (GuildWarStage 3), the player's guild and another
        // signed up this week: in the guild scene, the player takes the first slot of the first
        // squad; the squad's fight opens on the fight server's guild war path (its bind names the
        // guilds), the 5v5 map is entered, and at the fight's end the squad's result reaches the
        // guild war's model: against the other guild's member 2, not won; a squad that meets no
        // one 1, won, and the war's record is "1:0".
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void GuildWarSquadSlotOpensTheFiveVersusFiveFightAndItsResultComes(bool _rivalJoins)
        {
            int result = _rivalJoins ? 2 : 1;
            string resultWin = _rivalJoins ? "GuildWar5V5FailureWin" : "GuildWar5V5WinWin";
            try
            {
                using (ModesSession session = new ModesSession(data, (store, role) =>
                {
                    DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
                    long week = new DateTimeOffset(monday).ToUnixTimeSeconds();
                    GameServer.PlayerStore.Guild hawks = store.NewGuild("Hawks", 1);
                    hawks.Members.Add(new GameServer.PlayerStore.GuildMember { PlayerId = role.PlayerId, Job = 1 });
                    hawks.WarWeek = week;
                    GameServer.PlayerStore.Guild ravens = store.NewGuild("Ravens", 2);
                    ravens.Members.Add(new GameServer.PlayerStore.GuildMember { PlayerId = store.FindAccount("rival").Roles[0].PlayerId, Job = 1 });
                    ravens.WarWeek = week;
                }, "Rival"))
                {
                    StartFight();
                    session.Settings.GuildWarStage = 3;
                    session.Settings.FightMatchSeconds = 2;
                    session.Settings.FightSeconds = 1;
                    DungeonStage.stageData = null;
                    SingletonMonoBehaviour<CatGame>.Instance.EnterGuildStage();
                    Pump(() => DungeonStage.stageData != null && Singleton<StageMgr>.Instance.Stage is DungeonStage);
                    Assert.Equal(EDungeonType.Guild, Singleton<DungeonMgr>.Instance.EDungeonType);

                    GuildCompetitionModel war = Model<GuildCompetitionModel>();
                    bool? ok = null;
                    war.QueryGuildFightInfo(x => ok = x);
                    Pump(() => ok.HasValue);
                    Assert.Equal(GuildStageType.FightInfo, war.StageType);
                    ok = null;
                    war.QueryGuildFightTeamList(1, x => ok = x);
                    Pump(() => ok.HasValue);
                    Assert.True(ok);
                    // The other guild's member, on a client of its own, takes the first slot of
                    // its first squad: the squad's fight has a side each.
                    using (Tests.Social.SocialSession.OtherPlayer rival = new Tests.Social.SocialSession.OtherPlayer(session.Ports.Logic, "rival"))
                    {
                        if (_rivalJoins)
                        {
                            Assert.Equal((uint)InCodes.OpOk, rival.Request(OutCodes.GuildFightPrepareJoin, new GuildFightPrepareJoin { _squad_id = 1, _slot = 1 }).Code);
                        }
                        DungeonStage.stageData = null;
                        ok = null;
                        war.QueryGuildFightPrepareJoin(1, x => ok = x);
                        Pump(() => DungeonStage.stageData != null);
                        Assert.True(ok);
                        Assert.Equal(10, DungeonStage.stageData.Id);
                        Assert.Equal(EDungeonType.GuildWar5V5, Singleton<DungeonMgr>.Instance.EDungeonType);
                        NetPlayerInfo mine;
                        Assert.True(Singleton<NetBattleMgr>.Instance.MyNetPlayers(out mine));
                        Assert.Equal("Hawks", mine.GuildName);

                        // The fight's end: the player is ready and its hero is made on the 5v5 map;
                        // the fight runs its second, the fight server's finish notify starts the guild
                        // war's result show on the fight's stage (the other side's best player), which
                        // ends in the squad's failure window, and the logic server tells the squad's
                        // result to the guild war's model.
                        // While it runs, the fight's window shows the player's name and its hero's
                        // skill buttons.
                        bool heroMade = false;
                        string shownName = null;
                        bool skillsShown = false;
                        DateTime end = DateTime.Now.AddSeconds(20);
                        while (!(war.GuildResultList.Count > 0 && war.GuildResultList[0] == result && Singleton<UIWindowController>.Instance.IsWindowOpened(resultWin)) && DateTime.Now < end)
                        {
                            DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
                            heroMade |= stage != null && stage.InputCtr != null && stage.InputCtr.MainPlayer != null;
                            if (shownName == null && Singleton<UIWindowController>.Instance.IsWindowOpened("GuildWar5V5BattleWin"))
                            {
                                UnityEngine.GameObject win = Singleton<UIWindowController>.Instance.GetWindowGameObject("GuildWar5V5BattleWin");
                                shownName = win.transform.Find("Go_MyInfo/Txt_Name").GetComponent<UnityEngine.UI.Text>().text;
                                skillsShown = win.transform.Find("Go_HeroSkill").gameObject.activeInHierarchy;
                            }
                            LogicSession.Instance.OnFrameUpdate();
                            FightSession.Instance.OnFrameUpdate();
                            UnityEngine.Engine.Tick();
                            Thread.Sleep(2);
                        }
                        Assert.True(heroMade);
                        Assert.Equal(mine.Name, shownName);
                        Assert.True(skillsShown);
                        Assert.True(Singleton<UIWindowController>.Instance.IsWindowOpened(resultWin));
                        Assert.Equal(result, war.GuildResultList[0]);
                        ok = null;
                        war.QueryGuildFightRecordList(x => ok = x);
                        Pump(() => ok.HasValue);
                        Assert.Equal(_rivalJoins ? 0 : 1, Assert.Single(war.GuildFightRecordList).redresult);
                    }
                }
            }
            finally
            {
                EndFight();
            }
        }

        // A skill button whose cooldown is stopped (as the fight window does for a ready skill,
        // RefreshSkillCD) takes taps again: it is no longer counting down and is interactable.
        [Fact]
        public void AStoppedCooldownLeavesTheSkillButtonTappable()
        {
            InWorldBossFight(other =>
            {
                WorldBossBattleWin window = Singleton<UIWindowController>.Instance.GetWindow<WorldBossBattleWin>("WorldBossBattleWin");
                CooldownButton button = window.transform.Find("Go_HeroSkill").GetComponent<HeroSkillControl>().btnSkill01;
                button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Pump(() => button.IsInCoolDown && !button.interactable);
                button.StopCoolDown();
                Assert.False(button.IsInCoolDown);
                Assert.True(button.interactable);
            });
        }

        // A session kept open past midnight: the melee's shipped hours (every day, all day) hold
        // on the next day too, though the config was read the day before.
        [Fact]
        public void MeleeStaysOpenOnTheDayAfterItsConfigWasRead()
        {
            DateTime kept = TimeUtil.serverTime;
            try
            {
                using (ModesSession session = new ModesSession(data))
                {
                    TangledWarfareModel melee = Model<TangledWarfareModel>();
                    melee.InitConfig();
                    Assert.Equal(TangledWarfareModel.E_ChallengeStatu.Ok, melee.GetChallengeStatu());
                    TimeUtil.serverTime = TimeUtil.serverTime.AddDays(1);
                    Assert.Equal(TangledWarfareModel.E_ChallengeStatu.Ok, melee.GetChallengeStatu());
                }
            }
            finally
            {
                TimeUtil.serverTime = kept;
            }
        }

        // The hero's cooldown reduction rises (by 2000, 20%) while both moba skill buttons count down
        // (RefMobaSkill 11101 and 11102, 8 s, started 1.5 s apart): each button rescales its own
        // countdown and shifts its own skill alone, so each skill is ready when its button says.
        [Fact]
        public void ACooldownChangeShiftsEachSkillByItsOwnButtonOnly()
        {
            InWorldBossFight(other =>
            {
                WorldBossBattleWin window = Singleton<UIWindowController>.Instance.GetWindow<WorldBossBattleWin>("WorldBossBattleWin");
                HeroSkillControl control = window.transform.Find("Go_HeroSkill").GetComponent<HeroSkillControl>();
                ActorInfo hero = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData;
                CooldownButton[] buttons = { control.btnSkill01, control.btnSkill02 };
                int[] skillIds = { 11101, 11102 };
                for (int i = 0; i < 2; i++)
                {
                    hero.SkillMgr.GetMobaSkillInfo(skillIds[i]).SetMobaSkillCD(UnityEngine.Time.time);
                    Pump(() => buttons[i].IsInCoolDown);
                    float later = UnityEngine.Time.time + 1.5f;
                    Pump(() => UnityEngine.Time.time > later);
                }
                hero.Properties.Set(ActorPropertyType.CoolDown, hero.Properties.CoolDown + 2000);
                float changed = UnityEngine.Time.time + 0.2f;
                Pump(() => UnityEngine.Time.time > changed);
                for (int i = 0; i < 2; i++)
                {
                    float shown = float.Parse(buttons[i].gameObject.GetChildControl<UnityEngine.UI.Text>("Txt_CD").text, System.Globalization.CultureInfo.InvariantCulture);
                    Assert.InRange(hero.SkillMgr.GetMobaSkillInfo(skillIds[i]).GetResidueCD(UnityEngine.Time.time), shown - 0.15f, shown + 0.15f);
                }
            });
        }

        // Another player's leader set up from a move state (as the ready reply brings it) with the
        // direction 90, in degrees as the client sends FSMove and FSMoveNotify carries it: the hero
        // faces +X and its move order heads +X too.
        [Fact]
        public void AMoveStatesHeroFacesTheWayItMoves()
        {
            InWorldBossFight(other =>
            {
                NetHero hero = null;
                Singleton<NetBattleMgr>.Instance.ForEachAllNetHero(h => { if (!h.IsMainPlayer && h.IsLeader) hero = h; return hero == null; });
                Assert.NotNull(hero);
                UnityEngine.Vector3 at = hero.ActorInfo.Actor.Position;
                hero.Clear();
                hero.Init(hero.ActorInfo, null, new FSMoveState { _hero_inst_id = hero.InstId, _x = at.x, _z = at.z, _rot = 90f, _dir = 90f, _speed = 3f }, null
                    , true, false, hero.GroupId, false, 0, null, 0f, null, false, 0, 0, 0, hero.DragBackSn);
                object behavior = typeof(NetHero).GetField("n_netBehaviorObj", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hero);
                NetMoveCmd move = (NetMoveCmd)typeof(NetBehaviorObj).GetField("n_moveCmd", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(behavior);
                Assert.Equal(1f, move.DirV2.x, 3);
                UnityEngine.Vector3 facing = hero.ActorInfo.Actor.Direction;
                Assert.Equal(1f, facing.x, 3);
                Assert.Equal(0f, facing.z, 3);
            });
        }
    }
}
