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
            GameObject box = (GameObject)Object.Instantiate(Resources.Load<GameObject>("MapTrigger_Box"));
            box.name = "trigger";
            box.transform.position = new Vector3(0, 0, 5);
            Assert.True(box.GetComponent<BoxCollider>().isTrigger);
            UnityEngine.Engine.Run(3);
            Assert.Empty(fighter.Calls);
            hero.GetComponent<CharacterController>().Move(new Vector3(0, 0, 5));
            UnityEngine.Engine.Run(2);
            Assert.Equal(new[] { "enter trigger" }, fighter.Calls);
        }
    }
}
