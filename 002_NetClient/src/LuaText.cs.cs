/*
 * Runs a whole-second countdown on the Text component of the same GameObject, measuring elapsed
 * time from DateTime.Now rather than Unity's frame time. Either Init overload starts it, and when
 * it runs out the Lua or C# end callback fires once.
 */
using UnityEngine;
using UnityEngine.UI;
using LuaInterface;
using System;

public class LuaTextCountDownComponent : MonoBehaviour {
    private Text txt_time;

    private bool isStart = false;
    private float time;
    private float deltaTime;
    private LuaFunction luaEndEvent;
    private Action endCallBack;

    private DateTime oldDateTime;

    private bool alreadyBindController = false;

    void Awake() {
        oldDateTime = DateTime.Now;
    }

    /// <summary>
    /// Whole seconds are taken from the accumulated time and the fraction is kept, so 1.3 s removes
    /// 1 and leaves 0.3. Ending needs time below zero, so a start of 3 shows 3, 2, 1, 0 and ends on
    /// the next second.
    /// </summary>
    void Update() {
        if (isStart) {
            deltaTime += (float)TimeUtil.GetDeltaTimeInSeconds(DateTime.Now, oldDateTime);
            oldDateTime = DateTime.Now;
            if (deltaTime > 1f) {
                time -= (int)deltaTime;
                deltaTime -= (int)deltaTime;
                if (txt_time != null) {
                    txt_time.text = TimeUtil.ConvertSecondsToStringByActivity((int)time);
                }
                if (time < 0f) {
                    txt_time.text = TimeUtil.ConvertSecondsToStringByActivity(0);
                    if (luaEndEvent != null) {
                        luaEndEvent.Call();
                        luaEndEvent = null;
                    }
                    if (endCallBack != null) {
                        endCallBack();
                        endCallBack = null;
                    }
                    isStart = false;
                }
            }
            
        }
    }

    /// <summary>
    /// The Text lookup happens only on the first Init; resetting oldDateTime stops time passed
    /// before this call from counting.
    /// </summary>
    public void Init(float _time, LuaFunction _luaEndEvent) {
        if (!alreadyBindController) {
            BindController();
            alreadyBindController = true;
        }
        time = _time;
        oldDateTime = DateTime.Now;
        isStart = true;
        luaEndEvent = _luaEndEvent;
        txt_time.text = TimeUtil.ConvertSecondsToStringByActivity((int)time);
    }

    public void Init(float _time, Action _endCallBack) {
        if (!alreadyBindController) {
            BindController();
            alreadyBindController = true;
        }
        time = _time;
        oldDateTime = DateTime.Now;
        isStart = true;
        endCallBack = _endCallBack;
        txt_time.text = TimeUtil.ConvertSecondsToStringByActivity((int)time);
    }

    /// <summary>
    /// Stops ticking without calling either end callback.
    /// </summary>
    public void EndCountDown() {
        isStart = false;
    }

    private void BindController() {
        txt_time = gameObject.GetComponent<Text>();
    }
}
