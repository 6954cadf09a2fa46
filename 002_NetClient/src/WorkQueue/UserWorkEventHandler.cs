/*
 * Handler signature taking a sender and WorkQueue<T>'s nested EnqueueEventArgs.
 */
namespace WorkQueue
{
    public delegate void UserWorkEventHandler<T>(object sender, WorkQueue<T>.EnqueueEventArgs e);
}
