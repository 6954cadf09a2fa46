/*
 * Queues NetMsgItem objects in FIFO order; put, empty and get each lock the queue instance so they
 * can be used across threads.
 */
using System.Collections.Generic;
namespace NetClient
{
	public class NetMsgQueue
	{
		private Queue<NetMsgItem> _msgQueue = new Queue<NetMsgItem>();

		public NetMsgQueue ()
		{
		}

		public void clear ()
		{
			_msgQueue.Clear ();
		}

		public void put (NetMsgItem msg)
		{
			lock (this) {
				_msgQueue.Enqueue (msg);
			}
		}

		public bool empty ()
		{
			lock (this) {
				return _msgQueue.Count == 0;
			}
		}

		public NetMsgItem get ()
		{
			lock (this) {
				// Throws if the queue is empty, so call empty first.
				return _msgQueue.Dequeue ();
			}
		}
	}
}
