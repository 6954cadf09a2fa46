/*
 * DownloadMgr runs DownLoadTask instances one at a time from allTask and records the highest
 * priority finished in g_loadedPriority. LaunchWait waits on the persisted default priority, which
 * has a floor of 2. WaitPrority queues a task when needed and then polls each frame until
 * g_loadedPriority reaches the requested level. The task's priority callback raises that level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownloadMgr : Singleton<DownloadMgr>
{
    const string DefaultPriority = "DefaultPriority";
    int g_loadedPriority = 0;

    List<DownLoadTask> allTask = new List<DownLoadTask>();
    DownLoadTask curTask = null;


    private void UpdateDefaultPriority(int value)
    {
        // Only raises the stored value; with 3 stored, 2 is ignored and 4 replaces it.
        int original = LocalSave.GetInt(DefaultPriority);
        if (value > original)
            LocalSave.SetInt(DefaultPriority, value);
    }

    private int GetDefaultPriority()
    {
        // A stored 0 or 1 becomes 2.
        return Mathf.Max(LocalSave.GetInt(DefaultPriority), 2);
    }

    public IEnumerator LaunchWait()
    {
        CatDebugger.Log(TimeUtil.GetNowTimeString() + " LaunchWait Start");
        yield return CoDelegator.Coroutine(WaitPrority(GetDefaultPriority()));

        CatDebugger.Log(TimeUtil.GetNowTimeString() + " LaunchWait End");
    }

    /// <summary>
    /// 等待 prority 优先级的所有资源下载完成并载入内存
    /// </summary>
    public IEnumerator WaitPrority(int _prority)
    {
        // Unless the running task already covers this priority, each call drops queued tasks and
        // stops the running one, so only this call's priority gets loaded.
        bool covered = curTask != null && curTask.prority >= _prority;
        if (!covered)
        {
            allTask.Clear();
            ClearCurTask();
        }

        if (!covered && _prority > g_loadedPriority)
        {
            AddTaskByPrority(_prority);
        }

        // Returns immediately when the priority is already loaded.
        if (_prority <= g_loadedPriority)
            yield break;

        // Polls once per frame; progress depends on a task calling OnCompletePrority.
        while (_prority > g_loadedPriority)
        {
            yield return null;
        }
    }

    void AddTaskByPrority(int prority)
    {
        // A queued task at this priority or higher makes a new task redundant.
        foreach (DownLoadTask task in allTask)
        {
            if (task.prority >= prority)
                return;
        }

        // The task calls OnCompletePrority from CheckProrityUpdate when all its bundles are
        // present.
        DownLoadTask newTask = new DownLoadTask(prority, OnCompleteProrityTask, OnCompletePrority);
        allTask.Add(newTask);

        ProcessNextTask();
    }

    void OnCompletePrority(int prority)
    {
        // Max keeps the loaded level from dropping if a lower priority reports later.
        g_loadedPriority = Mathf.Max(g_loadedPriority, prority);
        CatDebugger.LogWarning("LoadedProprity: " + g_loadedPriority);
    }

    void OnCompleteProrityTask(int prority)
    {
        g_loadedPriority = prority;
        curTask = null;
        ProcessNextTask();
    }

    // 开始下一个任务
    void ProcessNextTask()
    {
        // Only one task runs at a time; the rest wait in allTask.
        if (curTask != null)
            return;
        if (allTask.Count == 0)
            return;

        curTask = allTask[0];
        allTask.RemoveAt(0);
        // Starts with ignoreConsume false; retries after failure pass true.
        CoDelegator.Coroutine(curTask.DownloadAndLoad());
    }

    /// <summary>
    /// Resets the loaded level to 0, so later waits load every priority again.
    /// </summary>
    public void ClearMemory()
    {
        g_loadedPriority = 0;
        allTask.Clear();
        ClearCurTask();
    }

    public void ClearCurTask()
    {
        if (curTask != null)
        {
            curTask.Stop();
            curTask = null;
        }
    }

    public bool IsDownLoad()
    {
        if (curTask != null && curTask.IsNeedDownLoad())
        {
            return true;
        }

        return false;
    }
}
