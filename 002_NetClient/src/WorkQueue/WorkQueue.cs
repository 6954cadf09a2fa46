using System;
using System.Collections.Generic;
using System.Threading;

namespace WorkQueue
{
    /// <summary>
    /// Runs queued items on worker threads by raising UserWork for each. With WorkSequential the
    /// items are done one after another in queue order on one worker; without it each item starts
    /// on its own pool thread as soon as it is queued. IsEmpty and InWorking let a caller poll
    /// until everything is done.
    /// </summary>
    public class WorkQueue<T>
    {
        /// <summary>
        /// The item handed to a UserWork handler.
        /// </summary>
        public class EnqueueEventArgs : EventArgs
        {
            private readonly T item;

            public EnqueueEventArgs(T _item)
            {
                item = _item;
            }

            public T Item
            {
                get { return item; }
            }
        }

        public event UserWorkEventHandler<T> UserWork;

        public bool WorkSequential;

        private readonly object lockObj = new object();
        private readonly Queue<T> queue = new Queue<T>();
        private int working;
        private bool sequentialWorkerRunning;

        public void EnqueueItem(T _item)
        {
            lock (lockObj)
            {
                if (!WorkSequential)
                {
                    working++;
                    ThreadPool.QueueUserWorkItem(delegate { DoWork(_item); });
                    return;
                }
                queue.Enqueue(_item);
                if (sequentialWorkerRunning)
                {
                    return;
                }
                sequentialWorkerRunning = true;
            }
            ThreadPool.QueueUserWorkItem(delegate { RunSequential(); });
        }

        /// <summary>
        /// No item is waiting in the queue (items being worked on do not count).
        /// </summary>
        public bool IsEmpty()
        {
            lock (lockObj)
            {
                return queue.Count == 0;
            }
        }

        /// <summary>
        /// An item is being worked on.
        /// </summary>
        public bool InWorking()
        {
            lock (lockObj)
            {
                return working > 0;
            }
        }

        private void RunSequential()
        {
            while (true)
            {
                T item;
                lock (lockObj)
                {
                    if (queue.Count == 0)
                    {
                        sequentialWorkerRunning = false;
                        return;
                    }
                    item = queue.Dequeue();
                    working++;
                }
                DoWork(item);
            }
        }

        /// <summary>
        /// A handler that throws loses only its own item; the error is logged and work goes on.
        /// </summary>
        private void DoWork(T _item)
        {
            try
            {
                UserWorkEventHandler<T> handler = UserWork;
                if (handler != null)
                {
                    handler(this, new EnqueueEventArgs(_item));
                }
            }
            catch (Exception e)
            {
                CatDebugger.LogException(e);
            }
            finally
            {
                lock (lockObj)
                {
                    working--;
                }
            }
        }
    }
}
