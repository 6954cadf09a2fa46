using System;
using UnityEngine;
using Xunit;

namespace Tests.Battle
{
    [Collection("Engine")]
    public class ItemDropTests : IDisposable
    {
        static readonly string[] Keys = { "DropItemDropTime", "DropItemHeight", "DropItemDisplayDuration" };

        public ItemDropTests()
        {
            UnityEngine.Engine.Reset();
            SetGeneral("DropItemDropTime", "0.5");
            SetGeneral("DropItemHeight", "0");
            SetGeneral("DropItemDisplayDuration", "100");
        }

        public void Dispose()
        {
            foreach (string key in Keys) Singleton<RefDataMgr>.Instance.general.Remove(key);
            UnityEngine.Engine.Reset();
        }

        static void SetGeneral(string key, string value)
        {
            Singleton<RefDataMgr>.Instance.general[key] = new RefGeneral { Key = key, Value = value };
        }

        static GameObject Drop(Vector3 start, Vector3 spot)
        {
            GameObject coin = new GameObject("coin");
            coin.AddComponent<ItemDropController>().Initialize(1, 1, start, spot);
            return coin;
        }

        // A monster's drop flies from where it fell on an arc and comes to rest at the height of the
        // ground under its spot, which the game finds by casting a ray down onto the ground layer's
        // colliders; a spot with no ground under it keeps its own height.
        [Fact]
        public void ADroppedItemComesToRestOnTheGroundUnderItsSpot()
        {
            // A floor slab whose top is at y = 2 under the first spot only.
            GameObject floor = new GameObject("floor");
            floor.layer = Layer.Ground;
            floor.transform.position = new Vector3(3f, 1.5f, 0f);
            floor.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 4f);

            GameObject onFloor = Drop(new Vector3(-3f, 10f, 0f), new Vector3(3f, 0f, 0f));
            GameObject offFloor = Drop(new Vector3(-3f, 10f, 30f), new Vector3(3f, 0f, 30f));

            UnityEngine.Engine.RunSeconds(3f);
            float restOn = onFloor.transform.position.y;
            float restOff = offFloor.transform.position.y;
            UnityEngine.Engine.RunSeconds(1f);

            // Each stops on the first frame below its landing height and then stays.
            Assert.InRange(restOn, 1.2f, 2f);
            Assert.InRange(restOff, -0.8f, 0f);
            Assert.Equal(restOn, onFloor.transform.position.y);
            Assert.Equal(restOff, offFloor.transform.position.y);
        }
    }
}
