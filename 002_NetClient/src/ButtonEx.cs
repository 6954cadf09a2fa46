/*
 * Extends the UI button with press-start, repeated-press and press-end events, polled each frame
 * from the button's pressed state. Update uses firstPress as a not-held flag: the first held frame
 * fires onPressStart, and later held frames go through OnPressEvent. OnPressEvent repeats onPress
 * after an initial delay and then at a set interval. Release, or disabling while held, fires
 * onPressEnd and resets the timers.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 增强的button，主要增加了按下，长按事件
/// </summary>
public class ButtonEx : Button
{
    private ButtonClickedEvent m_OnPress = new ButtonClickedEvent();

    /// <summary>
    /// 按下按钮
    /// </summary>
    public ButtonClickedEvent onPress
    {
        get { return m_OnPress; }
        set { m_OnPress = value; }
    }

    private ButtonClickedEvent m_OnPressStart = new ButtonClickedEvent();

    /// <summary>
    /// 按下按钮开始
    /// </summary>
    public ButtonClickedEvent onPressStart
    {
        get { return m_OnPressStart; }
        set { m_OnPressStart = value; }
    }

    private ButtonClickedEvent m_OnPressEnd = new ButtonClickedEvent();

    /// <summary>
    /// 按下按钮结束
    /// </summary>
    public ButtonClickedEvent onPressEnd
    {
        get { return m_OnPressEnd; }
        set { m_OnPressEnd = value; }
    }

    protected ButtonEx() : base() { }

    /// <summary>
    /// Minimum gap between repeated onPress calls. It is set in Awake.
    /// </summary>
    private float intervalOnPressEvent;   // 响应按下事件间隔时间
    /// <summary>
    /// Seconds a press must be held before the first onPress.
    /// </summary>
    private float timeStartOnPressEvent = 0.2f;

    private float lastOnPressEventTime = float.MinValue;    // 上一次响应按下事件的时间
    private float lastOnPressingTime = float.MinValue;

    private Image icon;

    protected override void Awake()
    {
        base.Awake();

        icon = GetComponent<Image>();
        // The interval is read through RefGeneral under this key, with 0.35 passed alongside it.
        intervalOnPressEvent = RefGeneral.GetFloatValue("LongPressComboAttackTime", 0.35f);
    }

    bool firstPress;
    protected void Update()
    {
        bool b = this.IsPressed();
        if (b)
        {
            if (firstPress)
            {
                firstPress = false;
                // The start time recorded here delays onPress. This frame fires only onPressStart.
                this.lastOnPressEventTime = Time.time;
                onPressStart.Invoke();
            }
            else
            {
                OnPressEvent();
            }
        }
        else
        {
            // firstPress being false means a press was under way, so onPressEnd fires once, on the
            // frame of release.
            if (!firstPress)
            {
                firstPress = true;
                this.lastOnPressEventTime = -1.0f;
                this.lastOnPressingTime = -1.0f;
                onPressEnd.Invoke();
            }
        }
    }

    public void SetIcon(string _key)
    {
        RefIcon.SetSprite(icon, _key);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Re-enabling treats the button as released, so the next press fires onPressStart.
        firstPress = true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // A press still held when the button is disabled is ended here, so listeners get
        // onPressEnd.
        if (!firstPress)
        {
            firstPress = true;
            this.lastOnPressEventTime = -1.0f;
            this.lastOnPressingTime = -1.0f;
            onPressEnd.Invoke();
        }
    }

    private void OnPressEvent()
    {
        float currTime = Time.time;

        // Example with the default interval, pressed at 1.0: onPress first fires on the first
        // frame after 1.2, because lastOnPressingTime is far in the past. It then fires again on
        // the first frame more than 0.35 after that.
        if (currTime - lastOnPressEventTime > timeStartOnPressEvent && currTime - lastOnPressingTime > intervalOnPressEvent)
        {
            onPress.Invoke();

            lastOnPressingTime = currTime;
        }
    }
}
