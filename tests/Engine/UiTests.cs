using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Engine
{
    // The engine stand-in's UI part: a game scroll list, and the rules the game's windows rest on. Shares the engine's static world, so it runs in the "Engine" collection.
    [Collection("Engine")]
    public class UiTests
    {
        public UiTests()
        {
            UnityEngine.Engine.Reset();
        }

        private static PointerEventData Pointer(float x, float y)
        {
            return new PointerEventData(null) { position = new Vector2(x, y) };
        }

        // A scroll list on a placeholder prefab (its content a blank child): the content follows a
        // drag, the normalized position follows the content, and setting it moves the content. The
        // list is the game's ScrollRectEx, whose drag callbacks run in order; it is looked up by name
        // because LeftOut.props keeps it out of the build until the lead regenerates the list (until
        // then the engine's ScrollRect is dragged and the callbacks are not checked).
        [Fact]
        public void ScrollListFollowsADragAndRunsTheGameCallbacks()
        {
            Type gameList = typeof(NetClient.AccLogin).Assembly.GetType("ScrollRectEx");
            UnityEngine.Engine.AddPrefabRule("Sv_List=" + (gameList != null ? "ScrollRectEx" : "ScrollRect"));
            ScrollRect list = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Sv_List")).GetComponent<ScrollRect>();
            list.content.sizeDelta = new Vector2(100, 300);   // the view is 100 x 100
            List<string> calls = new List<string>();
            if (gameList != null)
            {
                dynamic ex = list;
                ex.RegisterDragBeginCallBack((Action)(() => calls.Add("begin")));
                ex.RegisterOnDragCallBack((Action)(() => calls.Add("drag")));
                ex.RegisterDragEndCallBack((Action)(() => calls.Add("end")));
            }
            List<Vector2> reported = new List<Vector2>();
            list.onValueChanged.AddListener(reported.Add);
            Assert.Equal(0.5f, list.verticalNormalizedPosition, 3);

            list.OnBeginDrag(Pointer(0, 0));
            list.OnDrag(Pointer(0, 50));
            list.OnEndDrag(Pointer(0, 50));
            UnityEngine.Engine.Tick();

            if (gameList != null) Assert.Equal(new[] { "begin", "drag", "end" }, calls);
            Assert.Equal(new Vector2(0, 50), list.content.anchoredPosition);
            Assert.Equal(0.25f, list.verticalNormalizedPosition, 3);
            Assert.Single(reported);

            list.verticalNormalizedPosition = 1f;   // the content's top edge at the view's top
            Assert.Equal(-100f, list.content.anchoredPosition.y, 3);
        }

        // A click invokes onClick only while the button is active and interactable.
        [Fact]
        public void ButtonClickNeedsAnActiveInteractableButton()
        {
            Button button = new GameObject("Btn_Ok").AddComponent<Button>();
            int clicks = 0;
            button.onClick.AddListener(() => clicks++);

            button.OnPointerClick(Pointer(0, 0));
            button.interactable = false;
            button.OnPointerClick(Pointer(0, 0));
            button.interactable = true;
            button.gameObject.SetActive(false);
            button.OnPointerClick(Pointer(0, 0));

            Assert.Equal(1, clicks);
        }

        // In a group, turning one toggle on turns the others off; the last one on stays on.
        [Fact]
        public void ToggleGroupKeepsExactlyOneOn()
        {
            ToggleGroup group = new GameObject("Go_Group").AddComponent<ToggleGroup>();
            Toggle a = new GameObject("Tog_A").AddComponent<Toggle>();
            Toggle b = new GameObject("Tog_B").AddComponent<Toggle>();
            a.group = group;
            b.group = group;
            List<string> changes = new List<string>();
            a.onValueChanged.AddListener(on => changes.Add("a" + on));
            b.onValueChanged.AddListener(on => changes.Add("b" + on));

            a.isOn = true;
            b.OnPointerClick(Pointer(0, 0));
            b.isOn = false;

            Assert.False(a.isOn);
            Assert.True(b.isOn);
            Assert.Equal(new[] { "aTrue", "aFalse", "bTrue", "bTrue" }, changes);
        }

        // The value is clamped to the range (and rounded with whole numbers); only a change is reported.
        [Fact]
        public void SliderClampsAndReportsChanges()
        {
            Slider slider = new GameObject("Sld").AddComponent<Slider>();
            List<float> values = new List<float>();
            slider.onValueChanged.AddListener(values.Add);
            slider.maxValue = 10;
            slider.wholeNumbers = true;

            slider.value = 3.6f;
            slider.value = 25;
            slider.value = 10;
            slider.maxValue = 5;

            Assert.Equal(new[] { 4f, 10f, 5f }, values);
            Assert.Equal(5f, slider.value);
        }
    }
}
