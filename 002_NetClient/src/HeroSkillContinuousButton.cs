/*
 * Repeats a callback while the pointer is held, firing faster the longer the hold lasts. Callbacks
 * are set by chaining AddListener, OnBegin and OnEnd, and each replaces any earlier one. Pointer
 * down starts the repeat and calls the begin callback; Update fires the press callback through
 * WatchAndTrigger at a shrinking interval; pointer up stops it and calls the end callback. The
 * interactable flag gates both down and up handling. Disabling the object stops the repeat without
 * calling the end callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Hero skill continuous button.武将技能连续按钮
/// </summary>
public class HeroSkillContinuousButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    #region ExposeField
    /// <summary>
    /// 触发间隔时间
    /// </summary>
    private float intervalTime = 1f;

    /// <summary>
    /// 交互
    /// </summary>
    [SerializeField]
    private bool m_Interactable = true;
    #endregion

    #region InnerField
    /// <summary>
    /// 开始触发
    /// </summary>
    private Action onBeginCallBack;

    /// <summary>
    /// 触发
    /// </summary>
    private Action onPressTrigger;

    /// <summary>
    /// 结束触发
    /// </summary>
    private Action onEndCallBack;

    /// <summary>
    /// 响应更新
    /// </summary>
    private bool responsive;

    /// <summary>
    /// 间隔时间
    /// </summary>
    private float intevalTimer;

    /// <summary>
    /// 按住时间
    /// </summary>
    private float timer;
    #endregion

    #region ExposeProperty
    public bool interactable
    {
        get
        {
            return m_Interactable;
        }
        set
        {
            m_Interactable = value;
        }
    }
    #endregion

    #region PublicMethod

    /// <summary>
    /// 添加事件
    /// </summary>
    /// <param name="_callBack">Call back.</param>
    public HeroSkillContinuousButton AddListener(Action _callBack)
    {
        // Replaces any earlier press callback rather than adding to it, and returns this for
        // chaining.
        this.onPressTrigger = _callBack;
        return this;
    }

    /// <summary>
    /// 移除事件
    /// </summary>
    public void RemoveListener()
    {
        this.onPressTrigger = null;
        this.onBeginCallBack = null;
        this.onEndCallBack = null;
        this.intevalTimer = 0f;
        this.timer = 0f;
        this.responsive = false;
    }

    /// <summary>
    /// 开始事件
    /// </summary>
    /// <returns>The begin.</returns>
    /// <param name="_callBack">Call back.</param>
    public HeroSkillContinuousButton OnBegin(Action _callBack)
    {
        this.onBeginCallBack = _callBack;
        return this;
    }

    /// <summary>
    /// 结束事件
    /// </summary>
    /// <returns>The end.</returns>
    /// <param name="_callBack">Call back.</param>
    public HeroSkillContinuousButton OnEnd(Action _callBack)
    {
        this.onEndCallBack = _callBack;
        return this;
    }
    #endregion

    #region PointerHandler

    /// <summary>
    /// 按下触发
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerDown(PointerEventData eventData)
    {
        // Every pointer down is reported, even when the button is not interactable.
        UIRootTwoD.Instance.SendUseInteractiveDataToPhp(this.gameObject);

        if (this.interactable)
        {
            // Starting the interval counter at the interval itself means the first Update after
            // the press already exceeds it. The press callback therefore fires on that first frame
            // rather than half a second later.
            this.intevalTimer = this.intervalTime = 0.5f;
            this.responsive = true;
            if (this.onBeginCallBack != null)
                this.onBeginCallBack();
            //播放触发音效
            FMODBankManager.GetInstances ().PlayOneShot("event:/ui/button/B_generic", Vector3.zero);
        }
    }

    /// <summary>
    /// 抬起结束
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (this.interactable)
        {
            this.intevalTimer = 0f;
            this.timer = 0f;
            this.responsive = false;

            if (this.onEndCallBack != null)
                this.onEndCallBack();
        }
    }
    #endregion

    #region PrivateMethod

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    private void OnDisable()
    {
        this.intevalTimer = 0f;
        this.timer = 0f;
        this.responsive = false;
    }

    private void Update()
    {
        if (this.responsive)
        {
            // The trigger check runs before the interval is updated, so each frame uses the
            // interval chosen on the frame before.
            WatchAndTrigger();

            this.timer += Time.deltaTime;
            // Hold time sets the interval: every 0.5 s up to 1.5 s held, every 0.35 s up to 2.5 s,
            // then every 0.2 s. Example: after 2 s held, callbacks come about 0.35 s apart.
            if (this.timer < 1.5f)
            {
                this.intervalTime = 0.5f;
            }
            else if (this.timer < 2.5f)
            {
                this.intervalTime = 0.35f;
            }
            else
            {
                this.intervalTime = 0.2f;
            }
        }
    }

    private void WatchAndTrigger()
    {
        intevalTimer += Time.deltaTime;
        // The counter resets to 0 rather than subtracting the interval, so time past the threshold
        // is dropped and the real spacing is slightly longer than intervalTime.
        if (intevalTimer > this.intervalTime)
        {
            intevalTimer = 0f;
            if (this.onPressTrigger != null)
                this.onPressTrigger();
        }
    }
    #endregion
}
