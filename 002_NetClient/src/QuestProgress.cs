/*
 * Tracks a current count against a target; the quest counts as completed once the count reaches
 * the total.
 */
using NetClient;

public struct QuestProgress
{
    public int Current;
    public int Total;

    public QuestProgress(int _current, int _total)
    {
        Current = _current;
        Total = _total;
    }

    /// <summary>
    /// A Total of zero or less counts as completed even when Current is 0.
    /// </summary>
    public bool IsCompleted()
    {
        return Current >= Total;
    }
}
