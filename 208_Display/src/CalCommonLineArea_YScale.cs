namespace Display
{
	/// <summary>
	///  <quote 计算区域 /> 在一个区域上绘画多条线 a
	/// </summary>
	public class CalCommonLineArea_YScale : CalLineArea
	{
		/// <summary>
		/// Every line shares the client rectangle; the Y scale layout is sized for all m_nTotalLine
		/// lines.
		/// </summary>
		public override void CalArea()
		{
			m_LineArea.m_SingleRect = m_LineArea.m_rtClientRect;
			base.CalGraphArea_YScale(m_MiddleData.m_nTotalLine);
		}
	}
}
