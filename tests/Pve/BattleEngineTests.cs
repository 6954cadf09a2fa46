using System.Collections.Generic;
using Tests.Config;
using UnityEngine;
using Xunit;

namespace Tests.Pve
{
    // What the campaign's fight needs of the engine stand-in, with the shipped battle assets: the
    // fighters' animator controller (a state machine from its data file) sends an attack's events to
    // the fighter's scripts and goes back to idle; a stage's trigger box (a prefab with its data
    // file) tells a character that walks into it.
    [Collection("Engine")]
    public class BattleEngineTests : IClassFixture<ShippedConfigData>
    {
        private readonly ShippedConfigData data;

        public BattleEngineTests(ShippedConfigData _data)
        {
            data = _data;
        }

        private class Fighter : MonoBehaviour
        {
            public readonly List<string> Calls = new List<string>();
            private void OnSkillStart(string _combo) { Calls.Add("start " + _combo); }
            private void OnSkillEvent(float _index) { Calls.Add("hit"); }
            private void OnSkillComplete(float _index) { Calls.Add("complete"); }
            private void OnTriggerEnter(Collider _other) { Calls.Add("enter " + _other.name); }
        }

        [Fact]
        public void AnAttackSendsItsEventsAndATriggerBoxMeetsTheHero()
        {
            UnityEngine.Engine.Reset();
            UnityEngine.Engine.DataRoot = data.Root;
            GameObject hero = new GameObject("hero", typeof(Animator), typeof(CharacterController));
            Fighter fighter = hero.AddComponent<Fighter>();
            Animator animator = hero.GetComponent<Animator>();
            animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Actor_0_Animator_Controller");
            UnityEngine.Engine.Tick();
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle_0"));

            // The attack (action 1001) plays once: its start, hit and end, then idle again.
            animator.SetInteger("BaseLayerAction", 1001);
            Assert.True(UnityEngine.Engine.RunUntil(() => fighter.Calls.Contains("complete"), 200));
            animator.SetInteger("BaseLayerAction", 0);
            Assert.True(UnityEngine.Engine.RunUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle"), 200));
            Assert.Equal(new[] { "start 1", "hit", "complete" }, fighter.Calls);

            // The stage's trigger box, 5 m ahead: nothing until the hero walks into it.
            fighter.Calls.Clear();
            GameObject box = Object.Instantiate(Resources.Load<GameObject>("MapTrigger_Box"));
            box.name = "trigger";
            box.transform.position = new Vector3(0, 0, 5);
            Assert.True(box.GetComponent<BoxCollider>().isTrigger);
            UnityEngine.Engine.Run(3);
            Assert.Empty(fighter.Calls);
            hero.GetComponent<CharacterController>().Move(new Vector3(0, 0, 5));
            UnityEngine.Engine.Run(2);
            Assert.Equal(new[] { "enter trigger" }, fighter.Calls);
        }

        // A fighter of the campaign as the stage makes one from its RefActor row (ActorInfo.CreateActor:
        // the actor on its model), in a group of the battle.
        private static ActorInfo AddFighter(BaseBattleManager _battle, int _id, Vector3 _position, int _group)
        {
            ActorInfo info = ActorInfo.CreateActor(_id, _id, true, false);
            info.Properties.Hp.Value = 1000;
            info.Actor.transform.position = _position;
            _battle.AddActor(info, _group, _group == 1 ? EFighterType.Attacker : EFighterType.Defencer);
            return info;
        }

        // The installed bundles' list, as the start reads it.
        private static System.Collections.IEnumerator ReadVersions(System.Action _done)
        {
            yield return CoDelegator.Coroutine(Singleton<RefAssetVersionMgr>.Instance.WaitInit());
            _done();
        }

        // Rage, from the shipped rows: each common attack of hero 111 (Attack_1, its hit HitEvent
        // 11100) that lands on the enemy ahead adds its hit phase's AddAnger (RefSkillPhase 100001:
        // 25) to the hero's rage; the cast of the first rage skill (11103) takes its
        // AngerRequirement (50) off again.
        [Fact]
        public void HitsFillTheHerosRageAndARageSkillSpendsIt()
        {
            Tests.Core.PlayerData.Start(data);
            EDungeonType savedType = Singleton<DungeonMgr>.Instance.EDungeonType;
            bool installed = DebugAsset.Use_InstalAssetBundle;
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.LevelChallenge;
            try
            {
                // The hit lists come from the installed bundles, the fighters' models from their data files.
                new GameObject("GameBase").AddComponent<GameBase>();
                DebugAsset.Use_InstalAssetBundle = true;
                DebugAsset.Use_localMobAssets = true;
                DebugAsset.Use_localLevelAssets = true;
                bool versionsRead = false;
                CoDelegator.Coroutine(ReadVersions(() => versionsRead = true));
                Assert.True(UnityEngine.Engine.RunUntil(() => versionsRead, 1000));
                BaseBattleManager battle = new GameObject("battle").AddComponent<SinglePlayerBattleManager>();
                new GameObject("dungeon").AddComponent<DungeonStage>().BattleMgr = battle;
                // The dungeon's team combo area, as DungeonStage places it (a hit asks its team skill manager).
                UnityEngine.Engine.AddPrefabRule("TeamComboArea=TeamSkillManager");
                Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("TeamComboArea"));
                ActorInfo hero = AddFighter(battle, 111, Vector3.zero, 1);
                AddFighter(battle, 5001, new Vector3(0, 0, 1.5f), 2);
                Animator animator = hero.Actor.Animator;
                for (int i = 1; i <= 3; i++)
                {
                    animator.SetInteger("BaseLayerAction", 1001);
                    Assert.True(UnityEngine.Engine.RunUntil(() => hero.Rage.Value == 25 * i, 200));
                    Assert.True(UnityEngine.Engine.RunUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle"), 200));
                }
                // The rage skill's start (SFXEventHelper's skill start, slot 21) casts it on the hero.
                hero.Actor.OnAttackAction(11103);
                Assert.Equal(25, hero.Rage.Value);
            }
            finally
            {
                Singleton<ActorGoFactory>.Instance.Destroy();
                Singleton<LocalAssetMgr>.Instance.ClearAssetCacheDic();
                DebugAsset.Use_InstalAssetBundle = installed;
                DebugAsset.Use_localMobAssets = false;
                DebugAsset.Use_localLevelAssets = false;
                Singleton<StageMgr>.Instance.UnRegistInst();
                Tests.Core.PlayerData.Stop();
                Singleton<DungeonMgr>.Instance.EDungeonType = savedType;
                UnityEngine.Engine.Reset();
            }
        }
    }
}
