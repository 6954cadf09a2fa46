using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UI
{
    // The UI helpers every window uses to find its controls and to block clicks while it animates.
    [Collection("Engine")]
    public class UGUIToolTests
    {
        public UGUIToolTests()
        {
            UnityEngine.Engine.Reset();
        }

        private class Disposable : IDisposable
        {
            private readonly List<string> log;
            private readonly string name;

            public Disposable(List<string> _log, string _name)
            {
                log = _log;
                name = _name;
            }

            public void Dispose()
            {
                log.Add(name);
            }
        }

        // A control is found by its path under the parent, from a GameObject or any component; an
        // empty path is the parent itself; a missing child gives null.
        [Fact]
        public void GetChildControlFindsTheControlByPath()
        {
            GameObject win = new GameObject("Win_Test", typeof(RectTransform));
            GameObject button = new GameObject("Btn_Close", typeof(RectTransform));
            button.transform.SetParent(new GameObject("Go_Content", typeof(RectTransform)).transform, false);
            button.transform.parent.SetParent(win.transform, false);
            Button close = button.AddComponent<Button>();
            Text label = win.AddComponent<Text>();

            Assert.Same(close, UGUITool.GetChildControl<Button>(win, "Go_Content/Btn_Close"));
            Assert.Same(close, win.transform.GetChildControl<Button>("Go_Content/Btn_Close"));
            Assert.Same(label, win.GetChildControl<Text>(string.Empty));
            Assert.Null(UGUITool.GetChildControl<Button>(win, "Go_Content/Btn_Ok"));
            Assert.Same(label, UGUITool.AddMissingComponent<Text>(win));
        }

        // A timed ignore lets clicks through again after its time, unless the object was blocked
        // again meanwhile; AcceptRaycast opens it at once.
        [Fact]
        public void TimedIgnoreRaycastEndsUnlessBlockedAgain()
        {
            GameObject a = new GameObject("Btn_A", typeof(RectTransform));
            GameObject b = new GameObject("Btn_B", typeof(RectTransform));

            UGUITool.IgnoreRaycast(a, 0.5f);
            UGUITool.IgnoreRaycast(b, 0.5f);
            UGUITool.IgnoreRaycast(b);
            Assert.False(a.GetComponent<CanvasGroup>().blocksRaycasts);
            UnityEngine.Engine.RunSeconds(0.4f);
            Assert.False(a.GetComponent<CanvasGroup>().blocksRaycasts);
            UnityEngine.Engine.RunSeconds(0.3f);

            Assert.True(a.GetComponent<CanvasGroup>().blocksRaycasts);
            Assert.False(b.GetComponent<CanvasGroup>().blocksRaycasts);
            b.AcceptRaycast();
            Assert.True(b.GetComponent<CanvasGroup>().blocksRaycasts);
        }

        // SwitchParent resets the child under its new parent; SetParentEx takes the given place;
        // subscriptions are disposed newest first and the list emptied.
        [Fact]
        public void ReparentingAndSubscriptionRelease()
        {
            Transform parent = new GameObject("Go_Layout").transform;
            parent.localScale = new Vector3(2, 2, 2);
            Transform child = new GameObject("Go_Item").transform;
            child.localPosition = new Vector3(5, 6, 7);
            child.localScale = new Vector3(3, 3, 3);

            UGUITool.SwitchParent(parent, child);
            Assert.Same(parent, child.parent);
            Assert.Equal(Vector3.zero, child.localPosition);
            Assert.Equal(Vector3.one, child.localScale);

            UGUITool.SetParentEx(null, child, new Vector3(1, 2, 3), Quaternion.identity, new Vector3(0.5f, 0.5f, 0.5f));
            Assert.Null(child.parent);
            Assert.Equal(new Vector3(1, 2, 3), child.localPosition);

            List<string> log = new List<string>();
            List<IDisposable> subscribe = new List<IDisposable> { new Disposable(log, "first"), null, new Disposable(log, "last") };
            UGUITool.DisposeSubscribeList(subscribe);
            UGUITool.DisposeSubscribeList(null);
            Assert.Equal(new[] { "last", "first" }, log);
            Assert.Empty(subscribe);
        }

        // A window's click and toggle streams give the control that changed; a disposed
        // subscription hears nothing more.
        [Fact]
        public void ControlEventStreamsEndWithTheirSubscription()
        {
            Button button = new GameObject("Btn_Day").AddComponent<Button>();
            Toggle toggle = new GameObject("Tog_Rune").AddComponent<Toggle>();
            List<object> heard = new List<object>();
            IDisposable clicks = ObservableExtensions.Subscribe(button.OnClickAsObservable2(), b => heard.Add(b));
            IDisposable changes = ObservableExtensions.Subscribe(toggle.OnValueChangedAsObservable2(), t => heard.Add(t));

            button.onClick.Invoke();
            toggle.isOn = !toggle.isOn;
            clicks.Dispose();
            changes.Dispose();
            button.onClick.Invoke();
            toggle.isOn = !toggle.isOn;

            Assert.Equal(new object[] { button, toggle }, heard);
        }
    }
}
