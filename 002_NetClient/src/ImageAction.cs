/*
 * Detects a press on a UI element that is held past a delay. Pointer down reports the interaction
 * and starts timing in Update. The start callback fires once the delay is exceeded. Pointer up,
 * which also runs on disable, resets the timing and fires the end callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ImageAction : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private float responseDelay = 0f;
    private bool isPress = false;
    private bool pressStarted = false;
    private float pressTimer = 0f;
    private UnityAction pressStartEvent = null;
    private UnityAction pressEndEvent = null;

    public void SetPressEvent(float _responseDelay, UnityAction _pressStart, UnityAction _pressEnd)
    {
        responseDelay = _responseDelay;
        pressStartEvent = _pressStart;
        pressEndEvent = _pressEnd;
    }

    // 清楚按压事件
    public void RemovePressEvent()
    {
        pressStartEvent = null;
        pressEndEvent = null;
    }

    void OnDisable()
    {
        // OnPointerUp never reads its event data, so passing null works. This makes sure the end
        // callback still fires when the object is disabled mid-press.
        OnPointerUp(null);
    }

    void Update()
    {
        if (isPress)
        {
            pressTimer += Time.deltaTime;
            // With a delay of 0.5, the start callback fires on the first frame where the summed
            // time passes 0.5, and pressStarted blocks any repeat until release.
            if (pressTimer > responseDelay && !pressStarted)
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

    #region Events
    public void OnPointerDown(PointerEventData eventData)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        isPress = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPress = false;
        pressStarted = false;
        pressTimer = 0;

        if (null != pressEndEvent)
        {
            pressEndEvent();
        }
    }
    #endregion
}
