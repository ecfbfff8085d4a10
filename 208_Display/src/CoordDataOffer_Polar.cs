/*
 * Builds polar plot data for the current screen window. It turns the screen start time and span
 * into sample counts using the Y-axis sample frequency and sets the drawing delta. When both data
 * types are 2 it loads statistics data and converts each angle and radius pair into X and Y in
 * place. Any exception is logged and the line data is reset.
 */
using System;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// 提供极坐标数据类
    /// </summary>
    public class CoordDataOffer_Polar : CoordDataOffer
    {
        /// <summary>
        /// 获得数据(子类中利用，且该类只在不连续数据时获得数据)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetCoordData()
        {
            // Without line data, the delta source, the data condition or the Y data source,
            // nothing is computed.
            if ((null == m_LineCoordData) || (null == m_CalDelta))
            {
                return;
            }
            if((null == m_OriginDataCondition) || (null == m_CalCoordDataY))
            {
                return;
            }
            double dbSampleFreq = m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
            // Times become sample indices by truncation; a start time of 2.5 s at 1000 Hz gives
            // position 2500.
            long lStartPos = (long)(m_OriginDataCondition.m_Position.ScreenStartTime * dbSampleFreq);
            m_OriginDataCondition.m_Position.ScreenStartPos = lStartPos;
            long lDataCount = (long)(m_OriginDataCondition.m_Position.ScreenTime * dbSampleFreq);
            // The screen data count is kept at least 1 even when the span rounds to zero.
            if (lDataCount <= 0)
            {
                lDataCount = 1;
            }
            m_OriginDataCondition.m_Position.ScreenDataCount = lDataCount;
            m_PelsPosition.m_bDirection = false;
            m_LineCoordData.m_dbDelta = m_CalDelta.GetDelta();
            // A failed load or conversion is logged and the line data is reset, so no partly
            // filled arrays are left.
            try
            {
                GetPolarCoordData();
            }
            catch (Exception exp)
            {
                ObdeVio.Utility.WriteLog("CoordDataOffer_Polar_Continue GetCoordData " + exp.Message + "\r\n"
                    + exp.StackTrace,ObdeVio.Utility.LogLevel.Error);
                m_LineCoordData.ResetData();
            }
        }
        
        /// <summary>
        /// 获得极坐标数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetPolarCoordData()
        {
            int iSignalTypeX, iSignalTypeY;
            iSignalTypeX = m_Condition.m_XDataType;
            iSignalTypeY = m_Condition.m_YDataType;
            // Only when both X and Y data types are 2 is data loaded; for other types the arrays
            // are not filled here.
            if (iSignalTypeX == 2 && iSignalTypeY == 2)
            {
                GetStatData();
            }
        }
        
        /// <summary>
        /// 获得统计数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetStatData()
        {
            int dataTypeX;
            long lDataCount;
            long lEnd=0;
            
            int iCount=0;
            // The range and data type come from the Y data source, and all four output arrays are
            // filled from it.
            m_CalCoordDataY.GetPosition(out dataTypeX, out lDataCount, out lEnd);
            m_CalCoordDataY.GetData(dataTypeX, lDataCount, lEnd, 
                out m_LineCoordData.m_aXLineCoordData, 
                out m_LineCoordData.m_aYLineCoordData,
                out m_LineCoordData.m_aZLineCoordData, 
                out m_LineCoordData.m_aTimeData);
            // The X array holds angles in radians and the Y array holds radii; the loop stops at
            // the shorter array.
            for (iCount = 0; iCount < m_LineCoordData.m_aXLineCoordData.Length
                && iCount < m_LineCoordData.m_aYLineCoordData.Length; iCount++)
            {
                float arfXH = (float)(m_LineCoordData.m_aYLineCoordData[iCount]
                    * System.Math.Cos(m_LineCoordData.m_aXLineCoordData[iCount]));
                float f = (float)(m_LineCoordData.m_aYLineCoordData[iCount]
                    * Math.Sin(m_LineCoordData.m_aXLineCoordData[iCount]));
                // Values are overwritten in place, so radius 2 at angle π/2 becomes X ≈ 0 and Y =
                // 2; the Z and time arrays are not changed.
                m_LineCoordData.m_aXLineCoordData[iCount] = arfXH;
                m_LineCoordData.m_aYLineCoordData[iCount] = f;
            }
        }
    }
}
