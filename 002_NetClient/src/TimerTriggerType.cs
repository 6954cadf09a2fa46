/// <summary>
/// How a Timer fires: Once after a delay, FixedInterval every interval for a number of times,
/// DeltaTime every frame until its duration has passed.
/// </summary>
public enum TimerTriggerType
{
    Once = 0,
    FixedInterval = 1,
    DeltaTime = 2,
}
