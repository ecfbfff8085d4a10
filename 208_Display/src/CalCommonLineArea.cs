namespace Display
{
	/// <summary>
	///  <quote 计算区域 /> 在一个区域上绘画多条线 a
	/// </summary>
	public class CalCommonLineArea : CalLineArea
	{
		/// <summary>
		/// The whole client rectangle is the single area, so every line is drawn into the same plot
		/// rectangle.
		/// </summary>
		public override void CalArea()
		{
			m_LineArea.m_SingleRect = m_LineArea.m_rtClientRect;
			CalGraphArea();
		}
	}
}
