using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests.Engine
{
    [Collection("Engine")]
    public class GameBehaviourTests
    {
        // The game's own scripts on the engine loop: CloudAnimation (Start, then Update each frame)
        // and HeartBeatScale (Awake, OnEnable/OnDisable, a coroutine started by name).
        [Fact]
        public void GameScriptsRunThroughAwakeStartUpdateAndACoroutine()
        {
            UnityEngine.Engine.Reset();

            // 30 units a second at 30 frames a second: one unit a frame, back to `left` past `right`.
            GameObject cloudObject = new GameObject("cloud");
            CloudAnimation cloud = cloudObject.AddComponent<CloudAnimation>();
            cloud.direction = cloudDirection.FromLeft;
            cloud.velocity = 30f;
            cloud.left = -1f;
            cloud.right = 2.5f;
            UnityEngine.Engine.Run(2);
            Assert.Equal(2f, cloudObject.transform.localPosition.x, 3);
            UnityEngine.Engine.Tick();
            Assert.Equal(-1f, cloudObject.transform.localPosition.x, 3);

            // The beat swells the scale and settles back on the scale Awake saw, after 0.5 s.
            GameObject heartObject = new GameObject("heart");
            heartObject.transform.localScale = new Vector3(2f, 2f, 2f);
            HeartBeatScale heart = heartObject.AddComponent<HeartBeatScale>();
            heart.Trigger(1.5f, 0.5f);
            UnityEngine.Engine.Run(7);
            Assert.True(heartObject.transform.localScale.x > 2.5f);
            UnityEngine.Engine.Run(10);
            Assert.Equal(2f, heartObject.transform.localScale.x, 3);

            // Deactivation stops the coroutine (OnDisable); OnEnable puts the saved scale back.
            heart.Trigger(1.5f, 0.5f);
            UnityEngine.Engine.Run(3);
            Assert.True(heartObject.transform.localScale.x > 2f);
            heartObject.SetActive(false);
            heartObject.SetActive(true);
            UnityEngine.Engine.Run(3);
            Assert.Equal(2f, heartObject.transform.localScale.x, 3);
        }

        // A world-map StageBuilding hears UI3DRemoveEvent while it lives; once destroyed (the map
        // unloading) it is off the message's handler list.
        [Fact]
        public void ADestroyedStageBuildingStopsHearingUI3DRemove()
        {
            UnityEngine.Engine.Reset();
            GameObject stageObject = new GameObject("stage");
            StageBuilding stage = stageObject.AddComponent<StageBuilding>();
            FieldInfo table = typeof(BaseMsgManager<WinMsgType, WinMsg>).GetField("broadcastTable", BindingFlags.NonPublic | BindingFlags.Instance);
            List<BroadcastCallBack> handlers = ((Dictionary<WinMsgType, List<BroadcastCallBack>>)table.GetValue(Singleton<WinMsg>.Instance))[WinMsgType.UI3DRemoveEvent];
            Assert.Contains(handlers, h => ReferenceEquals(h.Target, stage));
            Object.Destroy(stageObject);
            UnityEngine.Engine.Tick();
            Assert.DoesNotContain(handlers, h => ReferenceEquals(h.Target, stage));
        }
    }
}
