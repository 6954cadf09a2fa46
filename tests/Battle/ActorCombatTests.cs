using System;
using System.Collections.Generic;
using System.Reflection;
using Tests.Config;
using UnityEngine;
using Xunit;

namespace Tests.Battle
{
    // Mobs in a single-player dungeon: the stage's battle manager holds them by group.
    [Collection("Engine")]
    public class ActorCombatTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        private readonly BaseBattleManager battle;
        private readonly EDungeonType savedType;
        private int nextInstId;

        public ActorCombatTests(ShippedConfigData _data)
        {
            // The player's models too: a hero's ActorInfo reads its star souls.
            Tests.Core.PlayerData.Start(_data);
            savedType = Singleton<DungeonMgr>.Instance.EDungeonType;
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.LevelChallenge;
            battle = new GameObject("battle").AddComponent<SinglePlayerBattleManager>();
            new GameObject("dungeon").AddComponent<DungeonStage>().BattleMgr = battle;
        }

        public void Dispose()
        {
            Tests.Core.PlayerData.Stop();
            Singleton<StageMgr>.Instance.UnRegistInst();
            Singleton<DungeonMgr>.Instance.EDungeonType = savedType;
            UnityEngine.Engine.Reset();
        }

        // A table row as the reader leaves it: lists empty, texts empty.
        private static T Row<T>(T _row)
        {
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(_row) == null)
                {
                    field.SetValue(_row, Activator.CreateInstance(field.FieldType));
                }
                else if (field.FieldType == typeof(string) && field.GetValue(_row) == null)
                {
                    field.SetValue(_row, string.Empty);
                }
            }
            return _row;
        }

        // A ranged mob made as ActorInfo.Create makes one on its model (a Mob with its present
        // info and animator), with the given health, joined to a group of the battle.
        private ActorInfo AddMob(string _name, Vector3 _position, int _hp, int _group)
        {
            GameObject go = new GameObject(_name, typeof(ActorPresentInfo), typeof(Animator));
            Mob mob = go.AddComponent<Mob>();
            mob.InstId = ++nextInstId;
            RefActor row = Row(new RefActor { Id = 1001, ActorType = EActorType.Mob, armsType = ArmsType.LandRange });
            mob.Exhibition(false, row);
            ConstructorInfo ctor = typeof(ActorInfo).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(RefActor), typeof(Actor) }, null);
            ActorInfo info = (ActorInfo)ctor.Invoke(new object[] { row, mob });
            info.Properties.Hp.Value = _hp;
            go.transform.position = _position;
            battle.AddActor(info, _group, _group == 1 ? EFighterType.Attacker : EFighterType.Defencer);
            return info;
        }

        // An AI branch "alive and an enemy in alert range 10 -> chase, else rest": with two
        // enemies in range the condition picks the weaker as the target and the chase runs; with
        // both dead (the one left alive out of range) and no target, the rest runs.
        [Fact]
        public void TheAiTargetsTheWeakerEnemyInRange()
        {
            ActorInfo self = AddMob("self", Vector3.zero, 100, 1);
            ActorInfo weak = AddMob("weak", new Vector3(3, 0, 0), 20, 2);
            ActorInfo strong = AddMob("strong", new Vector3(0, 0, 4), 80, 2);
            AddMob("far", new Vector3(30, 0, 0), 5, 2);
            AIAction_Idle chase = new AIAction_Idle("chase");
            AIAction_Idle rest = new AIAction_Idle("rest");
            AIAction_BranchNode ai = AIAction_BranchNode.Create("mob",
                AICondition_SetNode.Create("see enemy", new AICondition_Alive(), new AICondition_CheckEnenyHpMin(10f)), chase, rest);

            Assert.True(ai.ExecuteAction(self));
            Assert.Same(chase, self.Actor.AI.CurActionNode);
            Assert.Same(weak.Actor, self.Actor.TargetActor);

            weak.Properties.Hp.Value = 0;
            strong.Properties.Hp.Value = 0;
            self.Actor.TargetActor = null;
            ai.ExecuteAction(self);
            Assert.Same(rest, self.Actor.AI.CurActionNode);
        }

        // A normal physical attack (a skill phase of 100% physical damage) takes from the target's
        // HP its attacker's PhysAtk less half its own PhysDef, but never less than a tenth of the
        // attack.
        [Fact]
        public void AnAttackTakesHpByAttackAndDefence()
        {
            DungeonStage.stageData = Row(new StageData());
            ActorInfo attacker = AddMob("attacker", Vector3.zero, 100, 1);
            ActorInfo target = AddMob("target", new Vector3(2, 0, 0), 80, 2);
            attacker.Properties.Set(ActorPropertyType.PhysAtk, 40);
            RefSkillPhase phase = Row(new RefSkillPhase { DamageType = DamageType.PhysDmg, PhysDmgPercent_f = 10000, AttackType = AttackType.Normal });

            void Hit()
            {
                AttackInfo hit = AttackInfo.Spawn();
                hit.casterActor = attacker.Actor;
                hit.casterActorInfo = attacker;
                hit.skillInfo = Row(new RefSkill());
                hit.skillPhaseInfo = phase;
                hit.hitData = new HitData { effectTargetType = HitEffectTargetType.Enemy };
                target.DealAttacked(hit);
            }

            target.Properties.Set(ActorPropertyType.PhysDef, 20);
            Hit();
            Assert.Equal(50, target.Properties.Hp.Value);
            target.Properties.Set(ActorPropertyType.PhysDef, 200);
            Hit();
            Assert.Equal(46, target.Properties.Hp.Value);
        }

        // A hero of the shipped data (111) and a mob before it in a campaign fight: the hero's first
        // rage skill and its first moba skill, cast, each play their state of the battle animator
        // (Skill_1, Skill_11) and their hit (the skill's HitEvent row) takes from the mob's HP.
        [Fact]
        public void ARageSkillAndAMobaSkillHitTheEnemy()
        {
            // Models, animator, hits, life bars and the team combo area from the project's asset
            // folders (the Player's debug config has the first).
            DebugAsset.Use_localMobAssets = DebugAsset.Use_localRefdataAssets = DebugAsset.Use_localUIAssets = DebugAsset.Use_localLevelAssets = true;
            try
            {
                DungeonStage.stageData = Row(new StageData());
                UnityEngine.Engine.PrefabListFile = System.IO.Path.Combine(AppContext.BaseDirectory, "prefabs.txt");
                UnityEngine.Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("TeamComboArea"));
                ActorInfo hero = ActorInfo.CreateActor(1, 111, true, false);
                hero.Properties.Hp.Value = 1000;
                hero.Properties.Set(ActorPropertyType.PhysAtk, 100);
                battle.AddActor(hero, 1, EFighterType.Attacker);
                ActorInfo mob = ActorInfo.CreateActor(2, 5001, true, false);
                mob.Actor.Position = new Vector3(0, 0, 1.5f);
                mob.Properties.Hp.Value = 1000;
                battle.AddActor(mob, 2, EFighterType.Defencer);

                void Cast(int _skillId, string _state)
                {
                    int hp = mob.Properties.Hp.Value;
                    bool played = false;
                    Assert.True(UnityEngine.Engine.RunUntil(() => hero.Actor.IsNormal, 100));
                    Assert.True(hero.Actor.Attack(_skillId));
                    Assert.True(UnityEngine.Engine.RunUntil(() => (played |= hero.Actor.Animator.GetCurrentAnimatorStateInfo(0).IsName(_state)) && mob.Properties.Hp.Value < hp, 100));
                }
                Cast(hero.Refdata.RageSkill_1_Ids[0], "Skill_1");
                Cast(hero.Refdata.mobaSkillIds[0], "Skill_11");
            }
            finally
            {
                UnityEngine.Engine.PrefabListFile = null;
                DebugAsset.Use_localMobAssets = DebugAsset.Use_localRefdataAssets = DebugAsset.Use_localUIAssets = DebugAsset.Use_localLevelAssets = false;
            }
        }

        // A lone enemy in alert range is the weakest one there: the condition takes it as the
        // target.
        [Fact]
        public void TheAiTargetsTheOnlyEnemyInRange()
        {
            ActorInfo self = AddMob("self", Vector3.zero, 100, 1);
            ActorInfo enemy = AddMob("enemy", new Vector3(3, 0, 0), 50, 2);

            Assert.True(new AICondition_CheckEnenyHpMin(10f).CheckCondition(self.Actor));
            Assert.Same(enemy.Actor, self.Actor.TargetActor);
        }

        // A "break if true" sequence stops at its first action that succeeds and succeeds itself.
        [Fact]
        public void ABreakIfTrueSequenceSucceedsWithItsFirstAction()
        {
            ActorInfo self = AddMob("self", Vector3.zero, 100, 1);
            AIAction_Idle first = new AIAction_Idle("first");
            AIAction_Idle second = new AIAction_Idle("second");
            AIAction_SequenceNode ai = AIAction_SequenceNode.Create("mob", EAIActionSequenceType.BREAK_IF_TRUE, first, second);

            Assert.True(ai.ExecuteAction(self));
            Assert.Same(first, self.Actor.AI.CurActionNode);
        }

        // In an arena fight, a mob whose target has died and that sees no other enemy in range
        // drops the dead target.
        [Fact]
        public void TheSearchDropsADeadTargetWithNoEnemyLeft()
        {
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.AsyncBattle;
            ActorInfo self = AddMob("self", Vector3.zero, 100, 1);
            ActorInfo enemy = AddMob("enemy", new Vector3(3, 0, 0), 50, 2);
            self.Actor.TargetActor = enemy.Actor;
            enemy.Properties.Hp.Value = 0;

            Assert.False(new AIAction_SearchOneEnemyByDistance(10f).ExecuteAction(self));
            Assert.Null(self.Actor.TargetActor);
        }

        // A bullet with no hit limit (maxHitCount 0), of a skill and a phase of the shipped data,
        // strikes the enemy it sits on and flies on: the hit does not end it.
        [Fact]
        public void ABulletWithNoHitLimitFliesOnAfterItsFirstHit()
        {
            DebugAsset.Use_localLevelAssets = true;
            try
            {
                DungeonStage.stageData = Row(new StageData());
                UnityEngine.Engine.PrefabListFile = System.IO.Path.Combine(AppContext.BaseDirectory, "prefabs.txt");
                UnityEngine.Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("TeamComboArea"));
                ActorInfo attacker = AddMob("attacker", Vector3.zero, 100, 1);
                AddMob("target", new Vector3(2, 0, 0), 80, 2);
                HitData hitData = new HitData { effectTargetType = HitEffectTargetType.All, maxHitCount = 0, Radius = 1f, Duration = 10f, SkillPhaseId = 100001 };
                BulletNormal bullet = new BulletNormal();
                bullet.Initialize(attacker.Actor, 11000, ScriptableObject.CreateInstance<HitEvent>(), hitData, 0, 0, new Vector3(2, 0, 0), Vector3.forward, null, Quaternion.identity);

                bullet.Update(0.1f);
                Assert.False(bullet.IsNeedDestory);
            }
            finally
            {
                UnityEngine.Engine.PrefabListFile = null;
                DebugAsset.Use_localLevelAssets = false;
            }
        }

        // A common mob's AI (MobAI) runs while the stage's boss lives: with no boss down it finds
        // the nearest enemy (an async battle's mobs search the whole map) and takes it as its
        // target.
        [Fact]
        public void AMobsAiFindsAnEnemyWhileTheBossLives()
        {
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.AsyncBattle;
            ActorInfo self = AddMob("self", Vector3.zero, 100, 1);
            ActorInfo enemy = AddMob("enemy", new Vector3(3, 0, 0), 50, 2);
            MobAI ai = self.Actor.gameObject.AddComponent<MobAI>();
            ai.InitAICtrl();

            ai.AiCtrl.ExecuteAction(self);
            Assert.Same(enemy.Actor, self.Actor.TargetActor);
        }

        // The leader is switched from hero 111 to hero 120 as SetCaptainActor does: only the new
        // leader is left marked captain.
        [Fact]
        public void ASwitchedLeaderLeavesOnlyTheNewOneCaptain()
        {
            DebugAsset.Use_localMobAssets = true;
            try
            {
                UnityEngine.Engine.PrefabListFile = System.IO.Path.Combine(AppContext.BaseDirectory, "prefabs.txt");
                ActorInfo first = ActorInfo.CreateActor(++nextInstId, 111, true, false);
                ActorInfo second = ActorInfo.CreateActor(++nextInstId, 120, true, false);
                PlayerInfo team = new PlayerInfo(1, "leader");
                team.AddTeamHero(new TeamMateInfo(first));
                team.AddTeamHero(new TeamMateInfo(second));
                team.SetLeaderHero(first.InstId);

                team.SetLeaderHero(second.InstId);
                Assert.False(first.IsCaptain.Value);
                Assert.True(second.IsCaptain.Value);
            }
            finally
            {
                UnityEngine.Engine.PrefabListFile = null;
                DebugAsset.Use_localMobAssets = false;
            }
        }

        // A defence tower hit again while its parts still shake (a trap's hit shakes it,
        // RandomShake): once the shaking is over, its part is back where it rested.
        [Fact]
        public void ATowerHitTwiceInARowComesBackToRest()
        {
            GameObject go = new GameObject("tower", typeof(ActorPresentInfo), typeof(Animator));
            Turret tower = go.AddComponent<Turret>();
            Transform part = new GameObject("part").transform;
            part.SetParent(go.transform);
            part.localPosition = new Vector3(1f, 2f, 3f);
            tower.shakeParts = new[] { part };

            tower.RandomShake();
            UnityEngine.Engine.Tick();
            tower.RandomShake();
            UnityEngine.Engine.RunSeconds(0.5f);
            Assert.Equal(new Vector3(1f, 2f, 3f), part.localPosition);
        }

        // A chant trap that has swept the stage once, then goes (its effect destroyed): the
        // stage's powder kegs stay listed for the next trap to blow up.
        [Fact]
        public void AGoneTrapLeavesTheStagesPowderKegsListed()
        {
            ActorInfo caster = AddMob("caster", Vector3.zero, 100, 1);
            battle.powderKegList.Add(new GameObject("keg").AddComponent<PowderKeg>());
            GameObject effect = new GameObject("trap");
            TrapChantController trap = effect.AddComponent<TrapChantController>();
            trap.shooter = caster.Actor;
            trap.Init(0, 0, new HitData { Duration = -1f }, false, 0);
            UnityEngine.Engine.Tick();
            UnityEngine.Object.Destroy(effect);
            UnityEngine.Engine.Tick();
            Assert.Single(battle.powderKegList);
        }

        // A mob with a poison that has run its course (its pile emptied, as the timer leaves it) and
        // a burn still running: the removing DoT (id 777) takes the burn off.
        [Fact]
        public void TheRemovingDotTakesTheRunningDotNotASpentOne()
        {
            Tests.Hero.HeroTableRows.Add("RefDotType", ("Type", (int)DotType.Poison), ("Times", 1), ("OverLaps", 1));
            Tests.Hero.HeroTableRows.Add("RefDotType", ("Type", (int)DotType.Burn), ("Times", 1), ("OverLaps", 1));
            Tests.Hero.HeroTableRows.Add("RefDotInfo", ("Id", 901), ("Type", "Poison"));
            Tests.Hero.HeroTableRows.Add("RefDotInfo", ("Id", 902), ("Type", "Burn"));
            ActorInfo caster = AddMob("caster", Vector3.zero, 100, 1);
            ActorInfo target = AddMob("target", new Vector3(2, 0, 0), 100, 2);
            target.DotMgr.Add(901, caster, -1);
            target.DotMgr.GetDotPile(DotType.Poison).Remove();
            target.DotMgr.Add(902, caster, -1);

            target.DotMgr.Add(777, caster, -1);
            Assert.Null(target.DotMgr.GetDotPile(DotType.Burn));
        }

        // A mob with a fifth off its cooldowns (CoolDown 2000) has its 10 s skill reset, as the
        // novice stage resets the hero's skill, then casts it: the skill is ready again 8 s later.
        [Fact]
        public void AResetSkillKeepsItsOwnersCooldownReduction()
        {
            Tests.Hero.HeroTableRows.Add("RefSkill", ("Id", 99001), ("SkillCD", 10000), ("CumulativeTimes", 1));
            ActorInfo mob = AddMob("mob", Vector3.zero, 100, 1);
            mob.Properties.Set(ActorPropertyType.CoolDown, 2000);
            ActorSkillInfo skill = ActorSkillInfo.Create(99001, mob);

            skill.Reset();
            skill.SetSkillCDTime(100f);
            Assert.True(skill.CheckSkillCanUse(109f));
        }

        // A skill's hit area in an online fight (a duel) whose time is up: its update, called here
        // directly so that a throw would show, puts it away and goes no further.
        [Fact]
        public void AnOnlineHitAreaWhoseTimeIsUpPutsItselfAway()
        {
            ActorInfo caster = AddMob("caster", Vector3.zero, 100, 1);
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Duelist;
            UnityEngine.Engine.RunSeconds(0.1f);
            CollideController area = new GameObject("area").AddComponent<CollideController>();
            area.shooter = caster.Actor;
            area.Init(0, new HitData { Duration = -1f, Tag = "1" });

            typeof(CollideController).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(area, null);
            Assert.False(area.gameObject.activeSelf);
        }

        // A shot of a hit event set to ignore wind walls (HitEvent.IsIgnoreWindWall) meets an
        // enemy's wind wall: it flies on through it, whatever kind of shot it is.
        [Theory]
        [InlineData(typeof(BulletNormal))]
        [InlineData(typeof(BulletBoomerang))]
        [InlineData(typeof(BulletFollow))]
        [InlineData(typeof(BulletWaveFollow))]
        public void AShotThatIgnoresWindWallsFliesThroughOne(Type _kind)
        {
            DebugAsset.Use_localLevelAssets = true;
            try
            {
                DungeonStage.stageData = Row(new StageData());
                UnityEngine.Engine.PrefabListFile = System.IO.Path.Combine(AppContext.BaseDirectory, "prefabs.txt");
                UnityEngine.Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("TeamComboArea"));
                ActorInfo attacker = AddMob("attacker", Vector3.zero, 100, 1);
                GameObject wall = new GameObject("wall", typeof(BoxCollider));
                wall.layer = Layer.PlayerLayer;
                wall.transform.position = new Vector3(5, 0, 0);
                wall.AddComponent<WindWallController>().Init(attacker.Actor, 0, new HitData());
                wall.GetComponent<BoxCollider>().enabled = true;
                HitEvent hitEvent = ScriptableObject.CreateInstance<HitEvent>();
                hitEvent.IsIgnoreWindWall = true;
                HitData hitData = new HitData { effectTargetType = HitEffectTargetType.All, Radius = 1f, Duration = 10f };
                BulletObject bullet = (BulletObject)Activator.CreateInstance(_kind);
                bullet.Initialize(attacker.Actor, 11000, hitEvent, hitData, 0, 0, new Vector3(5, 0, 0), Vector3.forward, null, Quaternion.identity);

                bullet.Update(0.1f);
                Assert.False(bullet.IsNeedDestory);
            }
            finally
            {
                UnityEngine.Engine.PrefabListFile = null;
                DebugAsset.Use_localLevelAssets = false;
            }
        }

        // A skill's hit area in an online fight (a duel), over an enemy for two of its hit
        // intervals: each interval's report names the enemy once, not again with the earlier hits.
        [Fact]
        public void AnOnlineHitAreaReportsEachIntervalsHitsOnce()
        {
            ActorInfo caster = AddMob("caster", Vector3.zero, 100, 1);
            AddMob("enemy", new Vector3(10, 0, 0), 100, 2);
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Duelist;
            List<int> reported = new List<int>();
            caster.Actor.OnSkillHit = (_skillId, _hitId, _hitDataIdx, _targets) => reported.Add(_targets.Count);
            GameObject go = new GameObject("area");
            go.transform.position = new Vector3(10, 0, 0);
            GameObject sphere = new GameObject("sphere", typeof(SphereCollider));
            sphere.transform.SetParent(go.transform);
            CollideController area = go.AddComponent<CollideController>();
            area.shooter = caster.Actor;
            area.Init(0, new HitData { Duration = 10f, Tag = "1", effectTargetType = HitEffectTargetType.Enemy, ColliderHit_Interval = 0.5f });

            UnityEngine.Engine.RunSeconds(1.6f);
            Assert.True(reported.Count >= 2);
            Assert.All(reported, _count => Assert.Equal(1, _count));
        }

        // A combo's ghost (the skill's ghost event): the body's pose is baked into a new mesh for
        // a ghost that lives 0.5 s; once the ghost's life is over its mesh is gone too, so the
        // ghosts of long combos leave no meshes behind.
        [Fact]
        public void AComboGhostsBakedMeshGoesWhenTheGhostsLifeIsOver()
        {
            bool kept = DebugAsset.Use_localDungeonStaticAssets;
            DebugAsset.Use_localDungeonStaticAssets = true;
            try
            {
                ComboTrail trail = new GameObject("trail").AddComponent<ComboTrail>();
                trail.Body = new GameObject("body").AddComponent<SkinnedMeshRenderer>();
                trail.GenerateGhost(0.5f);
                Mesh mesh = UnityEngine.Object.FindObjectOfType<ComboTrailGhost>().meshFilter.sharedMesh;
                Assert.True(mesh != null);

                UnityEngine.Engine.RunSeconds(1f);
                Assert.True(mesh == null);
            }
            finally
            {
                DebugAsset.Use_localDungeonStaticAssets = kept;
                ComboTrailGhostMgr.ClearAll();
            }
        }
    }
}
