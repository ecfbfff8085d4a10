/*
 * Pairs an integer display value with the Signal it refers to.
 */
using ObdeVio;

namespace Algorithm
{
	/// <summary>
	/// 界面显示的信号通道
	/// </summary>
	public class SignalChannel
	{
		public int DisplayName { get; set; }

		public Signal TargetSignal { get; set; }
	}
}
