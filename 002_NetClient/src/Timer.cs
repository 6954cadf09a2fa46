/*
 * Holds timing state for one scheduled action, in one of three modes. Each Init overload accepts
 * only its own mode: DeltaTime for a per-frame call until a duration ends, FixedInterval for a
 * callback repeated a set number of times, and Once for a single delayed callback. OnTime fires
 * the interval callback and moves targetTime forward. UpdateCall drives the per-frame call, and
 * IsTriggerEnd reports completion for whichever mode was set.
 */
using System;
using UnityEngine;

[System.Obsolete("此类型废弃")]
public class Timer
{
    /// <summary>
    /// Shared by every instance, so ids start at 1 and increase across all timers.
    /// </summary>
    protected static long IdBase = 0;

    private long timerId = 0; // id 
    private float interval = 0; //计时间隔
    private float startTime = 0,endTime = 0; //记录开始计时的时间
    public  float targetTime = 0; //目标时间      
    private int triggeredCount = 0; //已触发的次数
    private int targetCount = 0; //目标触发次数
    private TimerTriggerType timerTriggerType;
    private Action onTime = null;
    private Action updateCall = null; //目标时间到达后还会不断执行的接口
    /// <summary>
    /// Counts runs of updateCall after IsTriggerEnd became true, which allows one final run.
    /// </summary>
    private int extraExecution = 0; //是否额外执行过一次

    private long dmo = 0;

    public Timer()
    {
        timerId = GenerateTimerId();
    }

    public static long GenerateTimerId()
    {
        return ++IdBase;
    }

    public long Id
    {
        get{ return timerId; }
    }

    public long Tag
    {
        get { return dmo; }
        set { dmo = value; }
    }
    public float Interval
    {
        get { return interval; }
    }
    public float StartTime
    {
        get{ return startTime; }
    }
    public float EndTime
    {
        get{ return endTime; }
        set { endTime = value; }
    }
    public float TargetTime
    {
        get { return targetTime; }
    }
    public int TriggeredCount
    {
        get { return triggeredCount; }
    }
    public bool IsTriggered
    {
        get{ return triggeredCount > 0; }
    }
    
    public int TargetCount
    {
        get{ return targetCount; }
    }
    
    /// <summary>
    /// Count-based modes end once triggeredCount reaches targetCount. A targetCount of 0 or less
    /// never ends. Every other mode ends when Time.time passes endTime.
    /// </summary>
    public bool IsTriggerEnd
    {
        get
        {
            if (timerTriggerType == TimerTriggerType.Once || timerTriggerType == TimerTriggerType.FixedInterval )
            {
                return targetCount > 0 && triggeredCount >= targetCount;
            }
            else
            {
                return Time.time > endTime;
            }
        }
    }    
    
    //@type:触发类型
    //@_call:按帧Call的语句
    //@_duration:持续时间
    public virtual void Init(TimerTriggerType _type, Action _call, float _duration)
    {
        // On a mismatched type, the call only logs and returns, leaving the timer's previous state
        // unchanged.
        if (_type != TimerTriggerType.DeltaTime)
        {
            CatDebugger.Log("这种初始化方式仅适用于TimerTriggerType为DeltaTime的情况！");
            return;
        }

        timerTriggerType = _type;
        updateCall = _call;

        startTime = Time.time;
        endTime = Time.time + _duration;
    }

    //@_type:触发类型
    //@_delayTime:触发间隔
    //@_onTime:委托
    //@_targetCount: 共定时多少次
    public virtual void Init(TimerTriggerType _type, float _delayTime, Action _onTime, int _targetCount)
    {
        if (_type != TimerTriggerType.FixedInterval)
        {
            CatDebugger.Log("这种初始化方式仅适用于TimerTriggerType为FixedInterval的情况！");
            return;
        }
        
        timerTriggerType = _type;

        startTime = Time.time;
        interval = _delayTime;
        onTime = _onTime;
        // For example, a start of 10 with an interval of 2 gives a first target of 12.
        targetTime = startTime + interval;
        targetCount = _targetCount;
        triggeredCount = 0;
    }

    //@_type:触发类型
    //@_delayTime:触发间隔
    //@_onTime:委托
    public virtual void Init(TimerTriggerType _type, float _delayTime, Action _onTime)
    {
        if (_type != TimerTriggerType.Once)
        {
            CatDebugger.Log("这种初始化方式仅适用于TimerTriggerType为Once的情况！");
            return;
        }

        timerTriggerType = _type;
        startTime = Time.time;
        interval = _delayTime;
        onTime = _onTime;
        // Treated as a single-shot count, so IsTriggerEnd becomes true after one OnTime.
        targetCount = 1;
        targetTime = startTime + interval;
    }
    

    // 触发
    public virtual void OnTime()
    {
        // A targetCount of 0 or less allows unlimited firing.
        if (targetCount <= 0 || triggeredCount < targetCount)
        {
            if (onTime != null)
            {
                // Nothing is counted and targetTime does not move when onTime is null.
                ++triggeredCount;

                onTime();

                // Moves forward from the previous target rather than from the current time. For
                // example, 12 becomes 14 with an interval of 2, even if this call came late.
                targetTime += interval;
            }
        }
    }

    /// <summary>
    /// The deltaTime argument is not read. Each call runs updateCall until IsTriggerEnd is true,
    /// then runs it exactly once more.
    /// </summary>
    public virtual void UpdateCall(float _deltaTime)
    {
        if(updateCall == null)
            return;

        if (!IsTriggerEnd)
        {
            updateCall();
        }            
        else if(extraExecution <= 0)
        {
            updateCall();
            extraExecution++;
        }
    }
}
