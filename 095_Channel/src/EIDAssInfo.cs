/*
 * Holds one parameter's ID, value and looked-up name; InitParam fills every field and returns
 * whether the name lookup found the ID.
 */
using System.Runtime.CompilerServices;
namespace Channel
{
	/// <summary>
	/// 交换调整通道名
	/// </summary>
	public class EIDAssInfo
	{
		public bool bUse;
		public int nParamID;
		public string strParamName;
		public string strParamValue;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool InitParam(int id, string value)
		{
			bool bFound = IniCfgQuery.GetParamName(id, out strParamName);
			// bUse is set even when the lookup fails.
			bUse = true;
			nParamID = id;
			strParamValue = value;
			return bFound;
		}
	}
}
