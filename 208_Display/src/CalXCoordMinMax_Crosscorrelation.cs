/*
 * Works out the visible X range from sample indices. Index 0 of a block maps to
 * -(BlockSize-1)·delta, and the window starts at ScreenStartPos and spans ScreenDataCount steps of
 * delta. Both ends are then rounded to the number of decimal places in delta's text form before
 * the range is applied.
 */
namespace Display
{
    using System;
    using System.Linq;
    using ObdeVio;
    public class CalXCoordMinMax_Crosscorrelation : CalXCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            if (m_Scale == null || m_LineCoordData == null)
            {
                return;
            }
            long nScreenDataCount = m_LineCoordData.m_Position.ScreenDataCount;
            long m_nScreenStartPos = m_LineCoordData.m_Position.ScreenStartPos;
            // With BlockSize 4 and delta 0.5, start is -1.5, so a screen start of 2 and a count of
            // 3 give min -0.5 and max 0.5.
            double start = -(m_LineCoordData.m_Position.BlockSize-1) * m_LineCoordData.m_dbDelta;
            m_Scale.m_dbSingleMinX = start + m_nScreenStartPos * m_LineCoordData.m_dbDelta;
            m_Scale.m_dbSingleMaxX = m_Scale.m_dbSingleMinX + (nScreenDataCount-1) * m_LineCoordData.m_dbDelta;
            string value = m_LineCoordData.m_dbDelta.ToString();
            // PlaceCount is the number of characters after the '.', so delta 0.25 rounds both ends
            // to 2 places, and a delta printed without '.' leaves them unrounded.
            if (value.Contains('.'))
            {
                int PlaceCount = value.Length - value.IndexOf('.') - 1;//小数点个数
                m_Scale.m_dbSingleMinX = m_Scale.m_dbSingleMinX.Round(PlaceCount);
                m_Scale.m_dbSingleMaxX = m_Scale.m_dbSingleMaxX.Round(PlaceCount);
            }
            SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);
            m_MiddleData.SetScaleDataXMinMax(m_Scale);
        }
    }
}
