using UnityEngine;
using Xunit;

namespace Tests.UGC
{
    [Collection("Engine")]
    public class OrbitFollowCameraCtrlTests
    {
        static OrbitFollowCameraCtrl MakeCamera(Transform _target)
        {
            OrbitFollowCameraCtrl ctrl = new GameObject("OrbitCameraCtrl").AddComponent<OrbitFollowCameraCtrl>();
            ctrl.offset = new Vector3(0f, 1f, 0f);
            ctrl.destCameraRotUp = 30f;
            ctrl.destCameraRotSide = 90f;
            ctrl.destDistance = 8f;
            ctrl.SetTraceTarget(_target);
            return ctrl;
        }

        // Apply puts the camera on its target at once: the root on the target plus offset, turned
        // by pitch and yaw, the camera destDistance behind it.
        [Fact]
        public void ApplyJumpsToTargetAnglesAndDistance()
        {
            UnityEngine.Engine.Reset();
            GameObject target = new GameObject("hero");
            target.transform.position = new Vector3(10f, 0f, 5f);
            OrbitFollowCameraCtrl ctrl = MakeCamera(target.transform);

            ctrl.Apply();

            Assert.Same(ctrl, OrbitFollowCameraCtrl.Instance);
            Assert.Equal(new Vector3(10f, 1f, 5f), ctrl.GetLookAtPoint());
            Assert.True((ctrl.transform.position - new Vector3(10f, 1f, 5f)).magnitude < 0.001f);
            Assert.Equal(-8f, ctrl.smoothFollow.localPosition.z, 3);
            Vector3 expected = new Vector3(10f, 1f, 5f) + Quaternion.Euler(30f, 90f, 0f) * new Vector3(0f, 0f, -8f);
            Assert.True((ctrl.cam.transform.position - expected).magnitude < 0.01f);
        }

        // ChangeMoveTime holds only until the camera has caught up: a zero time snaps to the target
        // once, the next move eases with the normal damping again.
        [Fact]
        public void ChangedMoveTimeLastsUntilTheTargetIsReached()
        {
            UnityEngine.Engine.Reset();
            GameObject target = new GameObject("hero");
            OrbitFollowCameraCtrl ctrl = MakeCamera(target.transform);
            ctrl.moveDampingDuration = 1f;
            ctrl.Apply();

            ctrl.ChangeMoveTime(0f);
            target.transform.position = new Vector3(6f, 0f, 0f);
            UnityEngine.Engine.Tick();
            Assert.True((ctrl.transform.position - new Vector3(6f, 1f, 0f)).magnitude < 0.01f);

            target.transform.position = new Vector3(12f, 0f, 0f);
            UnityEngine.Engine.Tick();
            Assert.True(ctrl.transform.position.x < 11f);
        }

        // Losing the target keeps the camera on the last point it followed.
        [Fact]
        public void NullTargetKeepsTheLastPoint()
        {
            UnityEngine.Engine.Reset();
            GameObject target = new GameObject("hero");
            target.transform.position = new Vector3(3f, 0f, 4f);
            OrbitFollowCameraCtrl ctrl = MakeCamera(target.transform);
            ctrl.Apply();

            ctrl.SetTraceTarget(null, true);
            target.transform.position = new Vector3(50f, 0f, 50f);
            UnityEngine.Engine.Run(60);

            Assert.Equal(new Vector3(3f, 0f, 4f), ctrl.backupTargetPos);
            Assert.True((ctrl.transform.position - new Vector3(3f, 1f, 4f)).magnitude < 0.01f);
        }
    }
}
