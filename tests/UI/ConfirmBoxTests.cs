using System;
using System.Collections;
using System.Reflection;
using Tests.Config;
using Tests.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.UI
{
    // The game's confirm box, opened as GameMessage opens it: through the window controller (the
    // box's prefab loads from its bundle) and at once through ConfirmCancelWinProxy.
    [Collection("Engine")]
    public class ConfirmBoxTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        // Runs the window controller once a frame, as CatGame.Update does.
        private class WindowFrames : MonoBehaviour
        {
            private void Update()
            {
                Singleton<UIWindowController>.Instance.Update();
            }
        }

        // The installed bundles' versions (where the window prefabs' bundle is), as the start reads
        // them; windows come from their bundle.
        private readonly bool installedBundles = DebugAsset.Use_InstalAssetBundle;

        public ConfirmBoxTests(ShippedConfigData _data)
        {
            PlayerData.OpenConfig(_data);
            new GameObject("GameBase").AddComponent<GameBase>();
            typeof(Singleton<LocalAssetMgr>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            DebugAsset.Use_InstalAssetBundle = true;
            bool versionsRead = false;
            CoDelegator.Coroutine(ReadVersions(() => versionsRead = true));
            Assert.True(UnityEngine.Engine.RunUntil(() => versionsRead, 1000));
            UnityEngine.Engine.AddPrefabRule("Win_*=*Win");
            DebugAsset.Use_localUIAssets = false;
            Singleton<UIWindowController>.Instance.Init();
            new GameObject("CatGame").AddComponent<WindowFrames>();
        }

        private static IEnumerator ReadVersions(Action _done)
        {
            yield return CoDelegator.Coroutine(Singleton<RefAssetVersionMgr>.Instance.WaitInit());
            _done();
        }

        public void Dispose()
        {
            Singleton<UIWindowController>.Instance.ClearAll();
            DebugAsset.Use_InstalAssetBundle = installedBundles;
            UnityEngine.Engine.Reset();
        }

        // The box's first opening: a tap on its confirm button in the next frame answers it, and
        // the window controller's callback for the box's load, which comes after, leaves it closed.
        [Fact]
        public void OneTapAnswersTheBoxWhileItsFirstLoadEnds()
        {
            UIWindowController windows = Singleton<UIWindowController>.Instance;
            int ensured = 0;
            GameMessage.ConfirmCancelBox("Leave the guild?", "Cancel", "Confirm", () => { }, () => ensured++, "Guild");
            Assert.True(windows.IsWindowOpened("ConfirmCancelWin"));

            UnityEngine.Engine.Tick();
            GameObject box = windows.GetWindowGameObject("ConfirmCancelWin");
            box.transform.Find("Go_MessageBox/Go_ButtonGrid/Btn_Ensure").GetComponent<Button>().OnPointerClick(new PointerEventData(null));
            UnityEngine.Engine.Run(5);

            Assert.Equal(1, ensured);
            Assert.False(windows.IsWindowOpened("ConfirmCancelWin"));
        }

        // The back key on an open two-button box dismisses it as its cancel button does: the
        // caller's cancel callback runs and the box closes.
        [Fact]
        public void TheBackKeyCancelsTheBox()
        {
            UIWindowController windows = Singleton<UIWindowController>.Instance;
            int cancelled = 0;
            GameMessage.ConfirmCancelBox("Leave the guild?", "Cancel", "Confirm", () => cancelled++, () => { }, "Guild");
            UnityEngine.Engine.Run(5);
            Assert.True(windows.IsWindowOpened("ConfirmCancelWin"));

            UnityEngine.Engine.PressKey(KeyCode.Escape);
            UnityEngine.Engine.Run(5);

            Assert.Equal(1, cancelled);
            Assert.False(windows.IsWindowOpened("ConfirmCancelWin"));
        }
    }
}
