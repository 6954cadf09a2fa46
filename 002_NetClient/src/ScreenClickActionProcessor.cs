/*
 * Runs a registered callback when a short left-button click lands anywhere except this object.
 * Update times every left-button press and decides on release. The pointer handlers mark presses
 * that hit this object. That mark is cleared only after the frame ends, so the release check in
 * Update still sees it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class ScreenClickActionProcessor : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    #region Variable

    // 单击判定时间
    private const float CLICK_DETERMINE_TIME = 0.2f;
    // 鼠标按下计时器
    private float timer;
    // 鼠标是否按下
    private bool isMouseDown;
    // 是否单机其他气泡
    private bool isClickOtherAura;

    private bool isClickThis = false;

    private System.Action callBack;
    #endregion;



    public void SetCallBack(System.Action _callBack)
    {
        callBack = _callBack;
    }

    public void Dispose()
    {
        callBack = null;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press on this object first reports the object to the UIRootTwoD singleton. It then
        // marks the press so the release in Update does not run the callback.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        isClickThis = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        StartCoroutine(Co_WaitForFrameEnd());
    }

    private void Update()
    {
        // 检测按下
        if (Input.GetMouseButtonDown(0))
        {
            timer = 0f;
            isMouseDown = true;
            isClickOtherAura = false;
        }

        if (isMouseDown)
        {
            timer += Time.deltaTime;
        }

        // 检测点击其他气泡
        if (Input.GetMouseButtonUp(0))
        {
            // Example: a press elsewhere released after 0.15 s leaves timer at 0.15, which is
            // below 0.2, so the callback runs. A 0.25 s hold, or a press on this object, does not
            // run it.
            if (timer < CLICK_DETERMINE_TIME && !isClickThis)
            {
                isClickOtherAura = true;
            }
    
            isMouseDown = false;
            if (isClickOtherAura)
            {
                ExcuteCallBack();
            }
               
        }
    }

    private void ExcuteCallBack()
    {
        if (callBack != null)
        {
            callBack();
        }
    }

    IEnumerator Co_WaitForFrameEnd()
    {
        yield return new WaitForEndOfFrame();
        //确保当前帧此对象不会被亮起
        isClickThis = false;
    }
}
