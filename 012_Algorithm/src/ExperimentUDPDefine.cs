namespace Algorithm
{
	/// <summary>
	/// Group and algorithm IDs are 0, matching CreateGroup(0) and CreateDHAlgorithm(0).
	/// </summary>
	public class ExperimentUDPDefine
	{
		/// <summary>
		/// 插件ID
		/// </summary>
		internal const string ANALYSIS_EXPERIMENTUDP = "0F890522-B885-478C-8B06-7EE8E94BD3B0";

		/// <summary>
		/// 算法组ID
		/// </summary>
		internal const int EXPERIMENTUDP_GROUP = 0;
		/// <summary>
		/// 算法ID
		/// </summary>
		internal const int EXPERIMENTUDP_ALGORITHM = 0;		
	}
}
