namespace Project
{
	public partial class Conditioning
	{
		/// <summary>
		/// 构造时置为最初始状态（类型 0），名称与目录为空
		/// </summary>
		private void Perform()
		{
			m_nType = 0;
			m_strConditionName = "";
			m_strConditionDir = "";
		}
	}
}
