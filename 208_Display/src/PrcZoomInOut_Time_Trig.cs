/*
 * Zooms the time axis of a triggered display by halving or doubling the visible time width. It
 * then rebuilds the axis range from the new start and end times through ResetChartMinMax. Both
 * methods return false when the data condition is missing or no change is possible.
 */
using Display;


namespace Display
{
	public class PrcZoomInOut_Time_Trig : ProcessZoomInOut
	{
		public override bool XCoordBlowUp()
		{
			if (m_OriginDataCondition != null)
			{
				long lfScreenDataCount = m_OriginDataCondition.m_Position.ScreenDataCount;
				// The minimum of 2 points is lowered to BlockMaxShowSize - 1 when the block allows
				// fewer.
				int nInterval = 2;//最少显示点数
				long lfMaxScreenDataCount = m_OriginDataCondition.m_Position.BlockMaxShowSize - 1;
				if (nInterval > lfMaxScreenDataCount)
				{
					nInterval = (int)lfMaxScreenDataCount;
				}
				if (lfScreenDataCount <= nInterval)//检查
				{
					return false;
				}
				
				double lfTime = m_OriginDataCondition.m_Position.ScreenTime;
				float fltSampleFreq = m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
				double lfTemp = nInterval / fltSampleFreq;
				// The start time is left alone, so zooming in keeps the left edge fixed. Example:
				// 0.01 s at 1000 Hz halves to 0.005 s, while the floor is 2 / 1000 = 0.002 s.
				lfTime = lfTime / 2;
				
				if (lfTime < lfTemp)
				{
					lfTime = lfTemp;
				}
				
				m_OriginDataCondition.m_Position.ScreenTime = lfTime;//设置显示的时间宽度
				ResetChartMinMax(m_OriginDataCondition.m_Position.ScreenStartTime, m_OriginDataCondition.m_Position.ScreenEndTime);//重新计算坐标轴
				return true;
			}
			
			return false;
		}

		public override bool XCoordCompress()
		{
			if (m_OriginDataCondition != null)
			{
				long lfMaxScreenDataCount = m_OriginDataCondition.m_Position.BlockMaxShowSize - 1;
				// Compressing stops once the window already holds the maximum point count.
				if (m_OriginDataCondition.m_Position.ScreenDataCount == lfMaxScreenDataCount)
				{
					return false;
				}
				double flTime = m_OriginDataCondition.m_Position.ScreenTime;
				double flHalfTime = flTime / 2;
				double flTimeArea = m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
				// This is the time span of the largest window, e.g. 9 points at 1000 Hz give 0.009
				// s.
				flTimeArea = lfMaxScreenDataCount / flTimeArea;
				// Widening keeps the centre: the start moves back by half the old width while the
				// width doubles, with the start clamped to 0.
				m_OriginDataCondition.m_Position.ScreenStartTime = m_OriginDataCondition.m_Position.ScreenStartTime - flHalfTime;
				if (m_OriginDataCondition.m_Position.ScreenStartTime < 0)
				{
					m_OriginDataCondition.m_Position.ScreenStartTime = 0; //重置基本信息 
				}
				double flTemp = flTime*2;
				// Start plus width must not exceed flTimeArea. For example, start 0.007 s with
				// width 0.004 s against a limit of 0.009 s cuts the width to 0.002 s.
				if ((m_OriginDataCondition.m_Position.ScreenStartTime + flTemp) > flTimeArea)	//是否起始页面超过时间
				{
					flTemp = flTimeArea - m_OriginDataCondition.m_Position.ScreenStartTime;
				}
				m_OriginDataCondition.m_Position.ScreenTime = flTemp;
				ResetChartMinMax(m_OriginDataCondition.m_Position.ScreenStartTime, m_OriginDataCondition.m_Position.ScreenEndTime);//重置坐标轴
				return true;
			}
			
			return false;
		}
	}
}
