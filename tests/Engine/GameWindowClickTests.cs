using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Engine
{
    [Collection("Engine")]
    public class GameWindowClickTests : IDisposable
    {
        private readonly Tests.Core.CoreDataRoot root = new Tests.Core.CoreDataRoot();

        public GameWindowClickTests()
        {
            UnityEngine.Engine.Reset();
            UnityEngine.Engine.AddPrefabRule("Win_*=*Win");
            DebugAsset.Use_localUIAssets = true;   // windows come from the UI prefabs, not bundles
            Singleton<UIWindowController>.Instance.Init();
        }

        public void Dispose()
        {
            Singleton<UIWindowController>.Instance.ClearAll();
            UnityEngine.Engine.Reset();
            root.Dispose();
        }

        // The deploy guide opens on its placeholder prefab; a click on its close button reaches the
        // window's own handler, which closes it through the window controller.
        [Fact]
        public void TheCloseButtonOfAnOpenWindowClosesIt()
        {
            UIWindowController windows = Singleton<UIWindowController>.Instance;
            windows.OpenWindow("UGCGuideDeployWin");
            UGCGuideDeployWin window = windows.GetWindow<UGCGuideDeployWin>("UGCGuideDeployWin");
            Assert.True(window.gameObject.activeSelf);
            Assert.True(windows.IsWindowOpened("UGCGuideDeployWin"));

            Button close = window.transform.Find("Go_UGCGuideDeploy/Btn_Close").GetComponent<Button>();
            close.OnPointerClick(new PointerEventData(null));

            Assert.False(windows.IsWindowOpened("UGCGuideDeployWin"));
            Assert.False(window.gameObject.activeSelf);
        }
    }
}
