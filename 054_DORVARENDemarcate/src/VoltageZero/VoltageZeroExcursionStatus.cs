/*
 * Hands out a list of intervals one at a time in their original order until none are left.
 */
using System.Collections.Generic;

namespace DORVAREN.Demarcate.VoltageZero {
	internal sealed class VoltageZeroExcursionStatus {
		private Queue<int> m_intervals = new Queue<int>();

		public VoltageZeroExcursionStatus(List<int> intervals) {
			// The list is copied, so later changes to the caller's list do not affect the queue.
			m_intervals.Clear();
			foreach (int interval in intervals) {
				m_intervals.Enqueue(interval);
			}
		}

		public bool Completed {
			get {
				// Completed becomes true once every queued interval has been read; an empty list
				// is completed from the start.
				if (m_intervals.Count >= 1) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Queue.Dequeue throws InvalidOperationException when the queue is empty, so check
		/// Completed first. For example, [3, 5] yields 3 and then 5, after which Completed is true.
		/// </summary>
		public int Read() {
			return m_intervals.Dequeue();
		}
	}
}
