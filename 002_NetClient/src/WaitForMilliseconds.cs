using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Yield instruction that waits the given milliseconds of real time, whatever the time scale.
/// </summary>
public class WaitForMilliseconds : CustomYieldInstruction
{
    private readonly Stopwatch watch = Stopwatch.StartNew();
    private readonly long milliseconds;

    public WaitForMilliseconds(long _milliseconds)
    {
        milliseconds = _milliseconds;
    }

    public override bool keepWaiting
    {
        get { return watch.ElapsedMilliseconds < milliseconds; }
    }
}
