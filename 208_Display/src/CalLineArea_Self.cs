/*
 * Sizes one line's grid cell with the base layout, then places its plot area. After that it hides
 * the zoom controls everywhere except the chosen cells.
 */
namespace Display
{
	/// <summary>
	///  <quote 计算区域 /> 自适应，支持放大和缩小
	/// </summary>
	public class CalLineArea_Self : CalLineArea
	{
		public override void CalArea()
		{
			if (null == m_MiddleData)
			{
				return;
			}
			m_LineArea.m_SingleRect = CalSingleLineAllArea(m_MiddleData.m_nTotalLine, m_MiddleData.m_nVertical, m_LineArea.GetLineIndex());
			CalGraphArea();

			//
			int nShowColumn = m_LineArea.GetLineIndex() / m_MiddleData.m_nVertical;
			int nShowRow = m_LineArea.GetLineIndex() % m_MiddleData.m_nVertical;
			//
			int nZoomXIndex;
			// X zoom stays on the last line, or on the end of the last full grid row when the
			// final row is partial. Y zoom stays only on index 0.
			if (m_MiddleData.m_nTotalLine % m_MiddleData.m_nVertical == 0 || m_MiddleData.m_nTotalLine < m_MiddleData.m_nVertical)
			{
				nZoomXIndex = m_MiddleData.m_nTotalLine - 1;
			}
			else
			{
				nZoomXIndex = m_MiddleData.m_nTotalLine / m_MiddleData.m_nVertical * m_MiddleData.m_nVertical - 1;
			}
			if (m_LineArea.GetLineIndex() != nZoomXIndex)
			{
				m_PelsPosition.m_bShowZoomX = false;
			}
			//
			if (nShowColumn > 0 || nShowRow > 0)
			{
				m_PelsPosition.m_bShowZoomY = false;
			}
		}
	}
}
