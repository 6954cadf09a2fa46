using System.Collections.Generic;

/// <summary>
/// Counts the notices the main city sends as its windows come up in order ("ExecuteTri" after
/// each activity window), so the triggers waiting on a notice can see how often it came.
/// </summary>
public class BasicTriggerManager : Singleton<BasicTriggerManager>
{
    private Dictionary<string, int> noticeCounts = new Dictionary<string, int>();

    public void HandleNotices(string _notice)
    {
        int count;
        noticeCounts.TryGetValue(_notice, out count);
        noticeCounts[_notice] = count + 1;
        CatDebugger.Log("BasicTriggerManager notice {0} ({1})", _notice, count + 1);
    }
}
