/*
 * Lists three frame phases: Update, FixedUpdate and EndOfFrame.
 */
namespace UniRx
{
    public enum FrameCountType
    {
        Update,
        FixedUpdate,
        EndOfFrame
    }
}
