using System.Windows;

namespace Algorithm
{
	/// <summary>
	/// 触发持续性请求
	/// </summary>
	public class TrigPersisInfo
	{
		/// <summary>
		/// 是否触发成功
		/// </summary>
		public bool IsTrig { get; set; }

		/// <summary>
		/// 是否触发时大于阀值
		/// </summary>
		public bool IsTrigValueBig { get; set; }

		/// <summary>
		/// 上一次是否触发时大于阀值
		/// </summary>
		public bool LastTrigValueBig { get; set; }

		// 持续触发计数
		public int HasPersistentCount { get; set; }

		/// <summary>
		/// The number of consecutive hits required is held separately from the running tally; Reset
		/// leaves it unchanged.
		/// </summary>
		public int PersistentCount { get; set; }

		public TrigPersisInfo()
		{
			// The constructor shares Reset, so a new instance starts untriggered with a zero
			// count.
			Reset();
		}

		public void Reset()
		{
			// Reset leaves the threshold direction flags untouched.
			IsTrig = false;
			HasPersistentCount = 0;
		}
	}
}
