/*
 * Links presenters to a parent via RegisterParent and exposes initialization hooks.
 */
namespace UniRx
{
    public interface IPresenter
    {
        IPresenter Parent { get; }

        void RegisterParent(IPresenter parent);

        void InitializeCore();

        void StartCapturePhase();

        void Awake();
    }
}
