

/*
 * Takes the sweep chart's X range from X values computed for the visible sample slice, falling
 * back to 0..1. It then stores the first X value and publishes the range.
 */
namespace Display
{
	/// <summary>
	/// 求 扫频图 X轴 最值 SaoCustom
	/// </summary>
	public class CalXCoordMinMax_SaoCustom : CalXCoordMinMax
	{
		public override void CalCoordMinMax()
		{
			if ((null == m_Scale) || (null == m_LineCoordData))
			{
				return;
			}

			long nStartPos = m_LineCoordData.m_Position.ScreenStartPos;
			long nCount = m_LineCoordData.m_Position.ScreenDataCount;

			float[] fXData = null;
			// CalXData fills fXData for ScreenDataCount samples from ScreenStartPos, with the
			// count narrowed to int.
			m_OriginDataCondition.m_YAxisDataCondition.CalXData(nStartPos,(int)nCount,ref fXData);

			// Fewer than two values give no usable span, so the default 0 to 1 applies.
			if (fXData.Length > 1)
			{
				m_Scale.m_dbSingleMinX = fXData[0];
				m_Scale.m_dbSingleMaxX = fXData[fXData.Length - 1];
			}
			else
			{
                m_Scale.m_dbSingleMinX = 0;
                m_Scale.m_dbSingleMaxX = 1;
			}
			m_LineCoordData.m_dbXFirstData = m_LineCoordData.ProcessOffset(m_Scale.m_dbSingleMinX);
			SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);
			m_MiddleData.SetScaleDataXMinMax(m_Scale);
		}
	}
}
