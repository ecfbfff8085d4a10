namespace Display
{
    /// <summary>
    /// 求频谱图 X轴 最值 
    /// </summary>
	public class CalXCoordMinMax_Oct : CalXCoordMinMax
	{
		/// <summary>
		/// 得到频谱图X轴坐标的最大最小值
		/// </summary>
		public override void CalCoordMinMax()
		{
            if ((null == m_Scale) || (null == m_LineCoordData))
			{
				return;
			}
            long nStartPos = m_LineCoordData.m_Position.ScreenStartPos;
            long nCount = m_LineCoordData.m_Position.ScreenDataCount;
           
            int nPointEachBlock = 0;
                // A positive Length means the line already holds its X values; otherwise they are
                // computed for the visible window.
                nPointEachBlock = m_LineCoordData.Length;

            float[] fXData = null;
            int nInvalidCount = 0;
            if (nPointEachBlock > 0)
            {
                fXData = m_LineCoordData.m_aXLineCoordData;
                nInvalidCount = m_LineCoordData.GetOctaveInvalidDataCount();
            }
            else
            {
                m_OriginDataCondition.m_YAxisDataCondition.CalXData(nStartPos, (int)nCount, ref fXData);
                nInvalidCount = LineCoordData.GetOctaveInvalidDataCount(fXData.Length, fXData);
                nPointEachBlock = fXData.Length;
            }

            // Invalid octave bands are dropped from the upper end, so the axis stops at the last
            // valid band.
            int nValidPoint = nPointEachBlock - nInvalidCount;
            // Clamp so a larger invalid count cannot make the count negative.
            if (nValidPoint < 0)
            {
                nValidPoint = 0;
            }

            // With no X values the previous min and max are kept.
            if (fXData.Length > 0)
            {
                m_Scale.m_dbSingleMinX = fXData[0];
                m_Scale.m_dbSingleMaxX = fXData[nValidPoint - 1];
            }
         
			m_LineCoordData.m_dbXFirstData = m_LineCoordData.ProcessOffset(m_Scale.m_dbSingleMinX);
			SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);
			m_MiddleData.SetScaleDataXMinMax(m_Scale);
		}
	}
}
