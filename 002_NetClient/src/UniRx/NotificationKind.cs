/*
 * Three notification kinds matching the observer callbacks: OnNext, OnError and OnCompleted.
 */
namespace UniRx
{
    public enum NotificationKind
    {
        OnNext,
        OnError,
        OnCompleted,
    }
}
