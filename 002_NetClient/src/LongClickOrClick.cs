/*
 * Tells a short click apart from a long press on a UI element. Pointer down reports the
 * interaction and starts timing in Update. If the hold passes the delay, the press-start callback
 * fires once; otherwise the release fires the click callback. Every release and every disable
 * resets the timing and fires the press-end callback, whether or not a long press started.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LongClickOrClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private float responseDelay = 0f;
    private bool isPress = false;
    private bool pressStarted = false;
    private bool clicked = false;
    private float pressTimer = 0f;
    private UnityAction pressStartEvent = null;
    private UnityAction pressEndEvent = null;
    private UnityAction clickEndEvent = null;

    /// <summary>
    /// 设置长按或者短按事件
    /// </summary>
    /// <param name="_responseDelay">响应时间</param>
    /// <param name="_click">短按事件代理</param>
    /// <param name="_pressStart">长按开始事件代理</param>
    /// <param name="_pressEnd">长按中断结束事件代理</param>
    public void SetPressEvent(float _responseDelay, UnityAction _click, UnityAction _pressStart, UnityAction _pressEnd)
    {
        responseDelay = _responseDelay;
        pressStartEvent = _pressStart;
        pressEndEvent = _pressEnd;
        clickEndEvent = _click;
    }

    void Update()
    {
        if (isPress)
        {
            pressTimer += Time.deltaTime;
            // With a delay of 1.0, holding past 1.0 second fires the start callback once.
            // pressStarted then blocks repeats and stops the release from counting as a click.
            if (pressTimer > responseDelay && !pressStarted && !clicked)
            {
                if (null != pressStartEvent)
                {
                    pressStartEvent();
                }

                // next behaviour
                pressStarted = true;
            }
        }
    }

    /// <summary>
    /// Disabling mid-press resets the timing and fires only the press-end callback, never the
    /// click.
    /// </summary>
    void OnDisable()
    {
        isPress = false;
        pressStarted = false;
        pressTimer = 0;
        if (null != pressEndEvent)
        {
            pressEndEvent();
        }
    }

    #region Events
    public void OnPointerDown(PointerEventData eventData)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        isPress = true;
        // Clearing clicked lets this new press become a long press again.
        clicked = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A release before the delay counts as a click. clicked is set only when a click callback
        // exists.
        if (!pressStarted && null != clickEndEvent)
        {
            clickEndEvent();
            clicked = true;
        }
        isPress = false;
        pressStarted = false;
        pressTimer = 0;
        if (null != pressEndEvent)
        {
            pressEndEvent();
        }
    }
    #endregion

    //清空所有事件
    public void RemoveAllEvent()
    {
        pressStartEvent = null;
        pressEndEvent = null;
        clickEndEvent = null;
    }

}
