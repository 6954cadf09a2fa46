/*
 * A single Report method that pushes progress values of type T.
 */
namespace UniRx
{
    public interface IProgress<T>
    {
        void Report(T value);
    }
}
