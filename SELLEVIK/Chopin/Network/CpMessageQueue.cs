/*
 * A first-in first-out queue of byte buffers in which every call takes the same lock, so calls
 * from different threads never interleave.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin.Network
{
	/// <summary>
	/// 送受信バッファのキュー。通信スレッドとメインスレッドから使うため、各操作はロックする。
	/// </summary>
	public class CpMessageQueue
	{
		private readonly Queue<byte[]> queue_ = new Queue<byte[]>();

		public void Enqueue(byte[] buffer)
		{
			lock (queue_) { queue_.Enqueue(buffer); }
		}

		/// <summary>
		/// Returns false and a null buffer when the queue is empty, instead of throwing.
		/// </summary>
		public bool Dequeue(out byte[] buffer)
		{
			lock (queue_) { return queue_.TryDequeue(out buffer); }
		}

		public bool Peek(out byte[] buffer)
		{
			lock (queue_) { return queue_.TryPeek(out buffer); }
		}

		public void Clear()
		{
			lock (queue_) { queue_.Clear(); }
		}
	}
}
