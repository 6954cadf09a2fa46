// Stand-in for the LuaFramework template's LuaBehaviour as this game extends it (the template is not
// in the project): the component on a window whose logic lives in a Lua script of the window's name.
// Its lifecycle and the hooks the window controller calls (OnPreOpen/OnPreClose) call that script
// (Util.CallMethod: with no scripts in this build they return nothing and log it); the helpers its
// Lua script would call (clicks, timers, tweens, dates) work on the window for real. The template
// derives it from View; here it is a plain MonoBehaviour until the game's View (Base) compiles.
// LuaBehaviour.Game.cs holds the helpers that use the game's own classes.
using System;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LuaFramework
{
    public partial class LuaBehaviour : MonoBehaviour
    {
        readonly Dictionary<string, LuaFunction> buttons = new Dictionary<string, LuaFunction>();

        protected void Awake()
        {
            Util.CallMethod(name, "Awake", gameObject);
        }

        protected void Start()
        {
            Util.CallMethod(name, "Start");
        }

        public void OnPreOpen()
        {
            Util.CallMethod(name, "OnPreOpen");
        }

        public void OnPreClose()
        {
            Util.CallMethod(name, "OnPreClose");
        }

        /// <summary>Calls the Lua function name.fname after time seconds.</summary>
        public void InvokeTime(string name, string fname, float time)
        {
            StartCoroutine(CallLater(name, fname, time));
        }

        IEnumerator CallLater(string module, string func, float time)
        {
            yield return new WaitForSeconds(time);
            Util.CallMethod(module, func);
        }

        /// <summary>A click on go's Button calls func with go.</summary>
        public void AddClick(GameObject go, LuaFunction func)
        {
            if (go == null || func == null) return;
            Button button = go.GetComponent<Button>();
            if (button == null) return;
            buttons[go.name] = func;
            button.onClick.AddListener(delegate { func.Call(go); });
        }

        /// <summary>A change of go's Slider calls func with go and the new value.</summary>
        public void AddSliderClick(GameObject go, LuaFunction func)
        {
            if (go == null || func == null) return;
            Slider slider = go.GetComponent<Slider>();
            if (slider == null) return;
            buttons[go.name] = func;
            slider.onValueChanged.AddListener(delegate(float value) { func.Call(go, value); });
        }

        public void RemoveClick(GameObject go)
        {
            if (go == null) return;
            LuaFunction func;
            if (buttons.TryGetValue(go.name, out func))
            {
                func.Dispose();
                buttons.Remove(go.name);
            }
            Button button = go.GetComponent<Button>();
            if (button != null) button.onClick.RemoveAllListeners();
            Slider slider = go.GetComponent<Slider>();
            if (slider != null) slider.onValueChanged.RemoveAllListeners();
        }

        public void ClearClick()
        {
            foreach (KeyValuePair<string, LuaFunction> entry in buttons)
            {
                if (entry.Value != null) entry.Value.Dispose();
            }
            buttons.Clear();
        }

        /// <summary>
        /// Holding a finger on go calls func with go at once and then every interval seconds, num
        /// times in all (no limit when num is 0 or less); lifting it calls func2 with go.
        /// </summary>
        public void AddLongPressEvent(GameObject go, float interval, LuaFunction func, LuaFunction func2, int num)
        {
            if (go == null) return;
            LongPress press = go.GetComponent<LongPress>();
            if (press == null) press = go.AddComponent<LongPress>();
            press.interval = interval;
            press.onPress = func;
            press.onRelease = func2;
            press.maxCount = num;
        }

        /// <summary>The number of days in the month, as text.</summary>
        public string GetMonthDay(int year, int month)
        {
            return DateTime.DaysInMonth(year, month).ToString();
        }

        /// <summary>The days an activity runs from start_time to end_time (Unix seconds), a part day counting whole.</summary>
        public int GetActivityDays(int start_time, int end_time)
        {
            if (end_time <= start_time) return 0;
            return (int)Math.Ceiling((end_time - start_time) / 86400.0);
        }

        /// <summary>Moves fromGo to toGo's position, taking time seconds.</summary>
        public void TweenMoveToAction(GameObject fromGo, GameObject toGo, float time)
        {
            if (fromGo == null || toGo == null) return;
            iTween.MoveTo(fromGo, iTween.Hash("position", toGo.transform.position, "time", time));
        }

        protected void OnDestroy()
        {
            ClearClick();
        }

        /// <summary>The press-and-hold helper AddLongPressEvent puts on its object.</summary>
        class LongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
        {
            public float interval;
            public LuaFunction onPress;
            public LuaFunction onRelease;
            public int maxCount;

            bool pressed;
            int count;
            float nextTime;

            public void OnPointerDown(PointerEventData eventData)
            {
                pressed = true;
                count = 0;
                Fire();
            }

            public void OnPointerUp(PointerEventData eventData)
            {
                if (!pressed) return;
                pressed = false;
                if (onRelease != null) onRelease.Call(gameObject);
            }

            void Update()
            {
                if (pressed && Time.unscaledTime >= nextTime) Fire();
            }

            void Fire()
            {
                if (maxCount > 0 && count >= maxCount) return;
                count++;
                nextTime = Time.unscaledTime + interval;
                if (onPress != null) onPress.Call(gameObject);
            }
        }
    }
}
