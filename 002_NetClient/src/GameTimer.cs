/*
 * Runs per-frame callbacks and keeps a clock that ticks once per second, from one Unity component.
 * A singleton component passes each frame's delta time to GameTimerActionCallBack. That class
 * keeps main-city and dungeon callbacks in separate lists, picked by the active stage at the time
 * of adding, so dungeon callbacks can be cleared on their own. Start seeds hour, minute and second
 * from UTC, then advances them each second and sends second, minute, hour and day messages as each
 * unit rolls over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameTimerActionCallBack
{
    protected List<Action<float>> maincity_actionsList = new List<Action<float>>();
    protected List<Action<float>> dungeon_actionsList = new List<Action<float>>();
    public int Count
    {
        get { return maincity_actionsList.Count + dungeon_actionsList.Count; }
    }

    /// <summary>
    /// The list is chosen from the stage active at the moment of the call, not when the callback
    /// later runs. A callback already in the chosen list is rejected and false is returned. A
    /// callback already in the other list is still added.
    /// </summary>
    public bool Add(Action<float> action)
    {
        DungeonStage dungeon = StageMgr.Instance.Stage as DungeonStage;
        if (dungeon != null)
        {
            if (!dungeon_actionsList.Contains(action))
            {
                dungeon_actionsList.Add(action);
                return true;
            }
        }
        else
        {
            if (!maincity_actionsList.Contains(action))
            {
                maincity_actionsList.Add(action);
                return true;
            }
        }
       
        return false;
    }

    /// <summary>
    /// Checks both lists, because the caller does not know which stage the callback was added
    /// under.
    /// </summary>
    public void Del(Action<float> _action)
    {
        if (maincity_actionsList.Contains(_action))
        {
            maincity_actionsList.Remove(_action);
        }
        if (dungeon_actionsList.Contains(_action))
        {
            dungeon_actionsList.Remove(_action);
        }
    }
    public void ClearAll()
    {
        maincity_actionsList.Clear();
        dungeon_actionsList.Clear();
    }
    public void ClearDungeonAction()
    {
        dungeon_actionsList.Clear();
    }

    /// <summary>
    /// Runs main-city callbacks first, then dungeon callbacks, each list from its last entry to its
    /// first. The count is read once, and each index is rechecked against the current size. Because
    /// of this, a callback that removes itself or others during the call does not push the index
    /// out of range.
    /// </summary>
    public void Call(float f)
    {
        int len = maincity_actionsList.Count;
        for (int i = len - 1; i >= 0; --i)
        {
            if (maincity_actionsList.Count > i)
            {
                Action<float> a = maincity_actionsList[i];
                // Delegates with no target object, such as static methods, are skipped here.
                if ((a.Target != null))
                {
                    a(f);
                }
            }
        }
        len = dungeon_actionsList.Count;
        for (int i = len - 1; i >= 0; --i)
        {
            if (dungeon_actionsList.Count > i)
            {
                Action<float> a = dungeon_actionsList[i];
                if ((a.Target != null))
                {
                    a(f);
                }
            }
        }
    }

    /// <summary>
    /// Writes each callback's target type and method name to the Unity log. It returns only the
    /// default type-name string.
    /// </summary>
    public override string ToString()
    {
        int len = maincity_actionsList.Count;
        for (int i = len - 1; i >= 0; --i)
        {
            Action<float> a = maincity_actionsList[i];
            Debug.Log(string.Format("Target : {0}", a.Target.GetType().ToString()));
            Debug.Log(string.Format(" |-- Action : {0}", a.Method.Name));
        }
        len = dungeon_actionsList.Count;
        for (int i = len - 1; i >= 0; --i)
        {
            Action<float> a = dungeon_actionsList[i];
            Debug.Log(string.Format("Target : {0}", a.Target.GetType().ToString()));
            Debug.Log(string.Format(" |-- Action : {0}", a.Method.Name));
        }
        return base.ToString();
    }
}

public class GameTimer : MonoBehaviour {
    
    private static GameTimer _instance;
    /// <summary>
    /// Only creates the component on the GameBase object when that singleton is valid. Otherwise it
    /// can return null until Awake has run somewhere.
    /// </summary>
    public static GameTimer Instance
    {
        get 
        {
            if (null == _instance
                && SingletonMonoBehaviour<GameBase>.IsValid())
            {
                _instance = GameBase.Instance.gameObject.AddMissingComponent<GameTimer>();
            }
            return _instance; 
        }
    }

    public float recordTime = 0.0f;

    // 精确到秒的时间
    public int timerBaseSecond = 0;//基准值(保证app以秒为单位的精确计算)
    public int timerBaseMinute = 0;
    public int timerBaseHour = 0;

    public GameTimerActionCallBack UpdateCallBack = new GameTimerActionCallBack();

    public float onTimerInterval = 0.1f;

    //------------------------Function---------------------------/
    //用当前时间给秒相关的变量赋初值
    public void InitUpdateTimer(DateTime dt)
    {
        timerBaseSecond = dt.Second;
        timerBaseMinute = dt.Minute;
        timerBaseHour = dt.Hour;
    }
    /// <summary>
    /// Sends the second message before incrementing, then carries upward. For example, at 23:59:59
    /// the seconds reach 60 and reset, which sends Minute. The minutes reach 60 and reset, which
    /// sends Hour. The hours reach 24 and reset, which sends Day.
    /// </summary>
    protected void UpdateTimerInSecond()
    {
        OnTimeMsg.SendMsg(OnTimeMsgType.Second, OnTimeMsgType.Second);
        if (++timerBaseSecond == 60)
        {
            timerBaseSecond = 0;
            OnTimeMsg.SendMsg(OnTimeMsgType.Minute, OnTimeMsgType.Minute);
            if (++timerBaseMinute == 60)
            {
                timerBaseMinute = 0;
                OnTimeMsg.SendMsg(OnTimeMsgType.Hour, OnTimeMsgType.Hour);
                if (++timerBaseHour == 24)
                {
                    timerBaseHour = 0;
                    OnTimeMsg.SendMsg(OnTimeMsgType.Day, OnTimeMsgType.Day);
                }
            }
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        InitUpdateTimer(System.DateTime.UtcNow);
        // The method is called by name every 1 second, and the first call comes immediately
        // because the delay is 0.
        InvokeRepeating("UpdateTimerInSecond", 0, 1f);
    }

    void Update()
    {
        // Skips the call on frames where neither list holds a callback.
        if (UpdateCallBack.Count > 0)
        {
            UpdateCallBack.Call(Time.deltaTime);
        }
    }

    /// <summary>
    /// Drops every dungeon-list callback while main-city callbacks keep running.
    /// </summary>
    public void ClearDungeonStageCallback()
    {
        UpdateCallBack.ClearDungeonAction();
    }
}
