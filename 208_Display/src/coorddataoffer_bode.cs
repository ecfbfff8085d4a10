/*
 * Produces Bode-plot line data for the display. GetCoordData checks that the origin condition, Y
 * calculator, delta source and line container are present, then calls GetBodeCoordData. That
 * method asks the Y calculator for its current block, position and valid data span, sizes the read
 * window from screen time and sample rate, and fills the Y, X and time arrays of m_LineCoordData.
 * The clamped sample count and the sample time are written back into
 * m_OriginDataCondition.m_Position.
 */
using System;

namespace Display
{
    public class CoordDataOffer_Bode : CoordDataOffer_Stat
    {
        public override void GetCoordData()
        {
            if (null == m_OriginDataCondition)
                return;
            if (null == m_CalCoordDataY)
                return;
            if (null == m_CalDelta)
                return;
            if (null == m_LineCoordData)
                return;
            GetBodeCoordData();
        }

        private void GetBodeCoordData()
        {
            if (null == m_OriginDataCondition)
                return;
            if (null == m_CalCoordDataY)
                return;
            if (null == m_CalDelta)
                return;
            if (null == m_LineCoordData)
                return;
            try
            {
                int nDataBlockIndex;
                long lngPosition;
                long lngDomain;
                m_CalCoordDataY.GetPosition(out nDataBlockIndex, out lngPosition, out lngDomain);
                double CalFs = m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;

                // Window length is screen time times sample rate, truncated toward zero; for
                // example, 2 s at 1000 Hz gives 2000 samples, cut to lngDomain if that is 1500.
                long lngLength = (long)(m_OriginDataCondition.m_Position.ScreenTime * CalFs);
                if (lngLength > lngDomain)//波德图 取数据长度不能超过有效数据
                {
                    lngLength = lngDomain;
                }
                // A zero or negative screen time would give zero samples, so at least one sample
                // is requested.
                if (lngLength <= 0)
                    lngLength = 1;
                m_OriginDataCondition.m_Position.ScreenDataCount = lngLength;

                m_LineCoordData.m_dbDelta = m_CalDelta.GetDelta();
                m_PelsPosition.m_bDirection = false;
                m_CalCoordDataY.GetBodeData(nDataBlockIndex, lngPosition, lngLength,
                    ref m_LineCoordData.m_aYLineCoordData,
                    ref m_LineCoordData.m_aXLineCoordData,
                    ref m_LineCoordData.m_aTimeData);

                m_OriginDataCondition.m_Position.SampleTime = m_CalCoordDataY.GetSampleTime(
                    m_OriginDataCondition.m_Position.BlockIndex);
            }
            catch (Exception ex)
            {
                // Any failure clears the line data rather than leaving arrays from a partial read.
                m_LineCoordData.ResetData();
                ObdeVio.Utility.WriteLog("CoordDataOffer_Continue GetCoordData " + ex.Message + "\r\n" + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }


    }
}
