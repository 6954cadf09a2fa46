/*
 * Turns pointer down and up into click, long press and press end callbacks. OnPointerDown starts
 * tracking. On each fixed step, FixedUpdate checks whether the pointer moved more than 5 pixels
 * horizontally, which marks a drag. It also checks whether the pointer has been held past 0.3
 * seconds, which fires onPress once. OnPointerUp then fires onPressEnd if a press fired. Otherwise
 * it fires onClick when there was no drag, or at any time during a guide.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
///  自定义脚本响应UI事件，按下超过0.3s且未拖动时视为长按
/// </summary>
public class UIEventListener : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
    private const float M_EFFECTIVE_PRESS_TIME = 0.3f;
    public OnVoidDelegate onClick;
    public OnPressDelegate onPress;
    public OnVoidDelegate onPressEnd;
    private bool mIsPointerDown;
    private bool mHasPressed;
    private float mTimer;
    private float mStartPosX;
    private bool mIsDrag;
    private PointerEventData mEventData;

    public void OnPointerDown( PointerEventData eventData )
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        mTimer = 0f;
        mIsPointerDown = true;
        mStartPosX = Input.mousePosition.x;
        mIsDrag = false;
        mEventData = eventData;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        bool isPointerDown = mIsPointerDown;


        mIsPointerDown = false;
        mTimer = 0f;

        // A completed press never also counts as a click.
        if ( mHasPressed )
        {
            mHasPressed = false;
            if ( onPressEnd != null ) onPressEnd();
            return;
        }

        //如果在新手引导中，点击事件不需要计算拖拽距离
        if (Singleton<GameGuideManager>.Instance.InGuiding)
        {
            if (isPointerDown)
            {
                if (onClick != null) onClick();
                return;
            }
        }

        if ( isPointerDown && !mIsDrag )
        {
            if ( onClick != null ) onClick();
            return;
        }
    }

    private void HandlerPressAndClick()
    {
        if ( !mIsPointerDown ) return;

        float curPosX = Input.mousePosition.x;

        // Only horizontal movement counts. Once a drag is seen, it stays set until the next
        // pointer down.
        if ( Mathf.Abs(curPosX - mStartPosX) > 5f )
        {
            mIsDrag = true;
            mTimer = 0f;
        }

        if ( mIsDrag )
        {
            if ( mHasPressed && onPressEnd != null )
            {
                onPressEnd();
                mHasPressed = false;
            }
            return;
        }

        if ( mHasPressed ) return;

        // Inside FixedUpdate, deltaTime is the fixed step, so with a 0.02 s step the press fires
        // after about 16 steps.
        if ( mTimer > M_EFFECTIVE_PRESS_TIME )
        {
            mHasPressed = true;
            if ( onPress != null )
            {
                onPress(mEventData);
            }

            return;
        }

        mTimer += Time.deltaTime;
    }

    private void FixedUpdate()
    {
        HandlerPressAndClick();
    }
}
