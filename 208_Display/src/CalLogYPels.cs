/*
 * Maps values on a logarithmic Y axis to screen rows and back. Both directions raise the axis
 * minimum to a floor decade of 10 to the power m_nSinglePrecisionLogY, measure upward from the
 * graph bottom given by m_LineArea, and use m_dbSingleRatioY as pixels per decade, so
 * GetValueFromPels undoes the mapping of GetYAxisScreenPosition.
 */
using System;
using System.Windows.Forms; 

using DisplayCommon;

namespace Display
{
    /// <summary>
    /// 对数Y轴计算.
    /// </summary>
    public class CalLogYPels : CalYPels
    {
        /// <summary>
        /// 获取DB坐标屏幕坐标.
        /// </summary>
        /// <param name="dbYValue">dbY坐标值.</param>
        /// <returns>屏幕位置.</returns>
        public override int GetYAxisScreenPosition(double dbYValue)
        {
            // Without the line area or the scale information there is no geometry, so row 0 is
            // returned.
            if (m_LineArea == null || m_Information == null)
            {
                return 0;
            }

            int nCalYPels = 0;
            double dbCurrentMinY = m_Scale.m_dbSingleMinY;
            double fltDisp = m_Information.m_dbSingleRatioY;
            double dbCurrentValue = dbYValue;
            const double TEN = 10.0;
            double dbMinDecade = 0;
            // Values below the floor decade have no usable logarithm here, so both the axis
            // minimum and the input are raised to it; with precision -3, a value of 0.0001 is
            // drawn at 0.001.
            dbMinDecade = Math.Pow(TEN, m_Information.m_nSinglePrecisionLogY);

            if (dbCurrentMinY < dbMinDecade)
            {
                dbCurrentMinY = dbMinDecade;
            }
            if (dbCurrentValue < dbMinDecade)
            {
                dbCurrentValue = dbMinDecade;
            }
            int ly = m_LineArea.GetFGraphBottom();
            nCalYPels = GetLogScreenPosition(ly, dbCurrentValue, (float)fltDisp, dbCurrentMinY);
            // The row is passed by reference to ModifyYBoundary before it is returned.
            ModifyYBoundary(ref nCalYPels);
            return nCalYPels;
        }

        /// <summary>
        /// 数值转换为屏幕坐标.
        /// </summary>
        /// <param name="nStartPos">屏幕坐标原点.</param>
        /// <param name="dbValue">需要转换的数值.</param>
        /// <param name="fltDisp">比例信息.</param>
        /// <param name="dbMin">最小值.</param>
        /// <returns>屏幕坐标.</returns>
        private int GetLogScreenPosition(long nStartPos, double dbValue, double fltDisp, double dbMin)
        {
            const double TEN = 10.0;
            double dbMinDecade = Math.Pow(TEN, m_Information.m_nSinglePrecisionLogY);
            if (dbMin == 0)
            {
                dbMin = dbMinDecade;
            }
            if (dbValue < dbMinDecade)
            {
                dbValue = dbMin;
            }

            // Screen rows grow downward, so the number of decades above the minimum is subtracted
            // from the start row: bottom 400, 100 pixels per decade, minimum 1 and value 100 give
            // 400 - 100 * 2 = 200.
            return (int)(nStartPos - fltDisp * Math.Log10(dbValue / dbMin));
        }

        /// <summary>
        /// 根据像素位置，获取坐标值.
        /// </summary>
        /// <param name="nYPels">像素位置.</param>
        /// <param name="dbValue">坐标值.</param>
        /// <returns>true：成功；false：失败.</returns>
        public override bool GetValueFromPels(int nYPels, out double dbValue)
        {
            const double TEN = 10.0;
            // A ratio near zero would make the division below blow up, so the call fails and the
            // value is set to 0.
            if (m_Information.m_dbSingleRatioY < 1e-20)
            {
                dbValue = 0;
                return false;
            }
            float dbMinDecade = (float)Math.Pow(TEN, m_Information.m_nSinglePrecisionLogY);
            double dbCurrentMinY = m_Scale.m_dbSingleMinY;
            if (dbCurrentMinY < dbMinDecade)
            {
                dbCurrentMinY = dbMinDecade;
            }
            int ly = m_LineArea.GetFGraphBottom();
            // This reverses the log mapping: row 200 with bottom 400, ratio 100 and minimum 1
            // gives 10^((400 - 200) / 100) * 1 = 100.
            dbValue = Math.Pow(TEN, (ly - nYPels) / m_Information.m_dbSingleRatioY) * dbCurrentMinY;
            return true;
        }
    }
}
