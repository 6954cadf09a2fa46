using System;
using System.Collections.Generic;

/// <summary>
/// Runs work once per frame however often it is asked for: Excute queues an action, and an action
/// queued several times in a frame runs once, at the end of the frame, in the order first asked.
/// </summary>
public class MergeExcuteMgr : SingletonMonoBehaviour<MergeExcuteMgr>
{
    private List<Action> pendingList = new List<Action>();

    public void Excute(Action _action)
    {
        if (_action != null && !pendingList.Contains(_action))
        {
            pendingList.Add(_action);
        }
    }

    void LateUpdate()
    {
        if (pendingList.Count == 0)
        {
            return;
        }
        // Work queued while these run waits for the next frame.
        List<Action> running = pendingList;
        pendingList = new List<Action>();
        for (int i = 0; i < running.Count; i++)
        {
            running[i]();
        }
    }
}
