using UnityEngine;
using Xunit;

namespace Tests.Engine
{
    // The engine stand-in keeps global state (objects, time, screen), so its tests run one at a time.
    [Collection("Engine")]
    public class RenderTests
    {
        private static void Near(float expected, float actual) => Assert.InRange(actual, expected - 1e-3f, expected + 1e-3f);

        private static Camera NewCamera(Vector3 position, Quaternion rotation)
        {
            GameObject go = new GameObject("Camera");
            go.transform.position = position;
            go.transform.rotation = rotation;
            return go.AddComponent<Camera>();
        }

        // HUD widgets are placed by projecting a world point with the scene camera and
        // unprojecting it with the UI camera (UI3DWidgetManager), and guide arrows by screen point.
        [Fact]
        public void PerspectiveCameraProjectsFromItsPose()
        {
            UnityEngine.Engine.Reset();
            Screen.width = 1280;
            Screen.height = 720;
            Camera cam = NewCamera(new Vector3(0f, 0f, -10f), Quaternion.identity);
            cam.fieldOfView = 90f;

            // 10 units away the view is 10 high and 10*16/9 wide on each side of the centre.
            Vector3 screen = cam.WorldToScreenPoint(new Vector3(10f * 16f / 9f / 2f, 5f, 0f));
            Near(960f, screen.x);
            Near(540f, screen.y);
            Near(10f, screen.z);

            // Turned to look along +x, its right is -z: world (10,0,-15) is 5 to the right at depth 10.
            cam.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Vector3 p = new Vector3(10f, 0f, -15f);
            Vector3 v = cam.WorldToViewportPoint(p);
            Near(0.5f + 5f / (10f * 16f / 9f) * 0.5f, v.x);
            Near(0.5f, v.y);
            Near(10f, v.z);
            Vector3 back = cam.ViewportToWorldPoint(v);
            Near(p.x, back.x);
            Near(p.y, back.y);
            Near(p.z, back.z);
        }

        [Fact]
        public void OrthographicCameraUnprojectsAndCastsStraightRays()
        {
            UnityEngine.Engine.Reset();
            Screen.width = 1280;
            Screen.height = 720;
            Camera ui = NewCamera(new Vector3(1f, 2f, 0f), Quaternion.identity);
            ui.orthographic = true;
            ui.orthographicSize = 5f;

            Vector3 corner = ui.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
            Near(1f + 5f * 16f / 9f, corner.x);
            Near(7f, corner.y);

            Ray ray = ui.ScreenPointToRay(new Vector3(0f, 360f, 0f));
            Near(1f - 5f * 16f / 9f, ray.origin.x);
            Near(2f, ray.origin.y);
            Near(1f, ray.direction.z);
        }

        // Hit, knock-down and lie states wait for the state's normalizedTime to pass 1.
        [Fact]
        public void AnimatorStateTimeRunsWithTheLoop()
        {
            UnityEngine.Engine.Reset();
            UnityEngine.Engine.FrameStep = 0.1f;
            try
            {
                Animator animator = new GameObject("Actor").AddComponent<Animator>();

                animator.Play("KnockDown", 0, 0f);
                UnityEngine.Engine.Run(5);
                AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
                Assert.True(info.IsName("KnockDown"));
                Assert.True(info.IsName("Base Layer.KnockDown"));
                Near(0.5f, info.normalizedTime);

                animator.speed = 2f;
                animator.Play("KnockDown");   // already playing: goes on
                UnityEngine.Engine.Run(5);
                Near(1.5f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);

                animator.Play(Animator.StringToHash("Idle"), 0, 0f);
                Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
                Assert.Equal(2081823275, Animator.StringToHash("Idle"));
            }
            finally
            {
                UnityEngine.Engine.FrameStep = 1f / 30f;
            }
        }

        // Chat splits lines by adding up the glyph widths the font reports.
        [Fact]
        public void FontGivesWidthsOfRequestedGlyphsOnly()
        {
            Font font = Resources.Load<Font>("ReplacementResources/Font/Cambriab");
            Assert.False(font.GetCharacterInfo('a', out CharacterInfo info, 20));

            font.RequestCharactersInTexture("a中", 20, FontStyle.Normal);
            Assert.True(font.GetCharacterInfo('a', out info, 20));
            Near(10f, info.width);
            Assert.True(font.GetCharacterInfo('中', out info, 20));
            Near(20f, info.width);
        }
    }
}
