/*
 * Four count-change states: Increment, Decrement, Empty and Max.
 */
namespace UniRx
{
    public enum CountChangedStatus
    {
        Increment,
        Decrement,
        Empty,
        Max
    }
}
