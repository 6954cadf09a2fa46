using System;
using System.Collections.Generic;

/// <summary>
/// A list of callbacks called together, like an event that can be counted and cleared. Add keeps
/// a delegate out when an equal one is already listed, unless _checkRepeat is false; Call runs
/// the list from the last added to the first, so a callback may remove itself or others while
/// it runs. The generic forms pass their arguments to every callback.
/// </summary>
public class ActionCallBack
{
    protected List<Action> actionList = new List<Action>();

    public int Count
    {
        get { return actionList.Count; }
    }

    public bool Add(Action _action, bool _checkRepeat = true)
    {
        if (_action == null || (_checkRepeat && actionList.Contains(_action)))
        {
            return false;
        }
        actionList.Add(_action);
        return true;
    }

    /// <summary>
    /// Removes the first equal delegate. A new lambda equals an earlier one only when it is the
    /// same method on the same target.
    /// </summary>
    public void Del(Action _action)
    {
        actionList.Remove(_action);
    }

    public void Clear()
    {
        actionList.Clear();
    }

    public void Call()
    {
        for (int i = actionList.Count - 1; i >= 0; --i)
        {
            if (i < actionList.Count)
            {
                actionList[i]();
            }
        }
    }
}

public class ActionCallBack<T>
{
    protected List<Action<T>> actionList = new List<Action<T>>();

    public int Count
    {
        get { return actionList.Count; }
    }

    public bool Add(Action<T> _action, bool _checkRepeat = true)
    {
        if (_action == null || (_checkRepeat && actionList.Contains(_action)))
        {
            return false;
        }
        actionList.Add(_action);
        return true;
    }

    public void Del(Action<T> _action)
    {
        actionList.Remove(_action);
    }

    public void Clear()
    {
        actionList.Clear();
    }

    public void Call(T _arg)
    {
        for (int i = actionList.Count - 1; i >= 0; --i)
        {
            if (i < actionList.Count)
            {
                actionList[i](_arg);
            }
        }
    }
}

public class ActionCallBack<T1, T2>
{
    protected List<Action<T1, T2>> actionList = new List<Action<T1, T2>>();

    public int Count
    {
        get { return actionList.Count; }
    }

    public bool Add(Action<T1, T2> _action)
    {
        if (_action == null || actionList.Contains(_action))
        {
            return false;
        }
        actionList.Add(_action);
        return true;
    }

    public void Del(Action<T1, T2> _action)
    {
        actionList.Remove(_action);
    }

    public void Clear()
    {
        actionList.Clear();
    }

    public void Call(T1 _arg1, T2 _arg2)
    {
        for (int i = actionList.Count - 1; i >= 0; --i)
        {
            if (i < actionList.Count)
            {
                actionList[i](_arg1, _arg2);
            }
        }
    }
}

public class ActionCallBack<T1, T2, T3>
{
    protected List<Action<T1, T2, T3>> actionList = new List<Action<T1, T2, T3>>();

    public int Count
    {
        get { return actionList.Count; }
    }

    public void Call(T1 _arg1, T2 _arg2, T3 _arg3)
    {
        for (int i = actionList.Count - 1; i >= 0; --i)
        {
            if (i < actionList.Count)
            {
                actionList[i](_arg1, _arg2, _arg3);
            }
        }
    }
}
