using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests.Battle
{
    [Collection("Engine")]
    public class TargetPickTests : IDisposable
    {
        // The actors stand in a dungeon (the stage registers itself as the current one), on the game's
        // frame timer.
        public TargetPickTests()
        {
            UnityEngine.Engine.Reset();
            new GameObject("timer").AddComponent<GameTimer>();
            new GameObject("dungeon").AddComponent<DungeonStage>();
        }

        public void Dispose()
        {
            Singleton<StageMgr>.Instance.UnRegistInst();
            UnityEngine.Engine.Reset();
        }

        // An actor as the game builds one for the battle: an Actor on its object and the ActorInfo
        // that holds its data (made from a table row), alive with the given health.
        static ActorInfo MakeActor(string name, Vector3 position, int hp)
        {
            GameObject go = new GameObject(name);
            Actor actor = go.AddComponent<Actor>();
            // A row as the table reader leaves it: every list column empty.
            RefActor row = new RefActor { Id = 1001, ActorType = EActorType.Mob };
            foreach (FieldInfo field in typeof(RefActor).GetFields())
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(row) == null)
                {
                    field.SetValue(row, Activator.CreateInstance(field.FieldType));
                }
            }
            ConstructorInfo ctor = typeof(ActorInfo).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(RefActor), typeof(Actor) }, null);
            ActorInfo info = (ActorInfo)ctor.Invoke(new object[] { row, actor });
            info.Properties.Hp.Value = hp;
            go.transform.position = position;
            return info;
        }

        // When its target is gone, an AI picks the nearest living enemy: the dead one lying nearer
        // is passed over, and with no distance given any range counts.
        [Fact]
        public void TheAiPicksTheNearestLivingEnemy()
        {
            ActorInfo deadNear = MakeActor("dead", new Vector3(1f, 0f, 0f), 0);
            ActorInfo far = MakeActor("far", new Vector3(40f, 0f, 0f), 50);
            ActorInfo near = MakeActor("near", new Vector3(0f, 0f, 6f), 50);

            List<ActorInfo> enemies = new List<ActorInfo> { far, deadNear, near };
            Assert.Same(near, BaseBattleManager.GetActorByMinDistanceHit(enemies, Vector3.zero));

            near.Properties.Hp.Value = 0;
            Assert.Same(far, BaseBattleManager.GetActorByMinDistanceHit(enemies, Vector3.zero));
        }
    }
}
