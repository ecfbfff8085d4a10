/*
 * Produces line data for statistics (torque) views. It converts the screen start time and screen
 * span into a sample start position and sample count using the Y-axis sample rate, and stores both
 * in m_Position. It then picks a read mode: in plain mode it fills the Y/X arrays and records how
 * many points came back; in jump mode it fills m_aLineCoordJumpData instead and empties the Y/X
 * arrays. Failures reset the line data and log the error.
 */
using System;

namespace Display
{
    public class CoordDataOffer_Stat_Torque : CoordDataOffer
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
            try
            {
                double CalFs = m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;

                // The cast truncates, so a start time of 1.5 s at 200 Hz gives position 300.
                long lngScreenStartPos = (long)(m_OriginDataCondition.m_Position.ScreenStartTime * CalFs);
                m_OriginDataCondition.m_Position.ScreenStartPos = lngScreenStartPos;

                long lngLength = (long)(m_OriginDataCondition.m_Position.ScreenTime * CalFs);
                // The length is forced to at least one sample when screen time times rate is zero
                // or below.
                if (lngLength <= 0)
                    lngLength = 1;
                int nBlockIndex = m_OriginDataCondition.m_Position.BlockIndex;
                m_OriginDataCondition.m_Position.ScreenDataCount = lngLength;
                int nType = 0;
                // The returned flag chooses jump-data mode (true) or plain point data (false).
                m_PelsPosition.m_bDirection = m_OriginDataCondition.m_YAxisDataCondition.ProcessGetStatDataType(m_OriginDataCondition.m_Position.ScreenStartTime, m_OriginDataCondition.m_Position.ScreenEndTime, out nType);
                if (m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIME_RELATIVELY)//相对时间从小偏置开始算
                    m_PelsPosition.m_bDirection = false;
                m_LineCoordData.m_dbDelta = m_CalDelta.GetDelta();
                if (m_PelsPosition.m_bDirection == false)
                {
                    long lngCount = m_CalCoordDataY.GetData(nBlockIndex, lngScreenStartPos, lngLength, ref m_LineCoordData.m_aYLineCoordData, ref m_LineCoordData.m_aXLineCoordData, true, false);
                    m_LineCoordData.m_nDataCount = (int)lngCount;
                }
                else
                {
                    m_LineCoordData.m_bDataCount = false;
                    m_CalCoordDataY.GetJumpData(nBlockIndex, lngScreenStartPos, lngLength, out m_LineCoordData.m_aLineCoordJumpData);
                    // The Y/X arrays are set to empty rather than left holding the previous read's
                    // points.
                    m_LineCoordData.m_aYLineCoordData = new float[0];
                    m_LineCoordData.m_aXLineCoordData = new float[0];
                }
                m_OriginDataCondition.m_Position.SampleTime = m_CalCoordDataY.GetSampleTime(nBlockIndex);
            }
            catch (Exception ex)
            {
                m_LineCoordData.ResetData();
                ObdeVio.Utility.WriteLog("CoordDataOffer_Continue GetCoordData " + ex.Message + "\r\n" + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }
    }
}
