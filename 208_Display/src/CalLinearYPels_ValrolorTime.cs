/*
 * Maps Y-axis values to screen pixel rows in two linear ways, and both pass the result through
 * base ModifyYBoundary before returning. The time-based class converts the value and the scale's
 * m_dbSingleMinY and m_dbSingleMaxY with Algorithm.Signal.ConvertToValrolorTime, then interpolates
 * their ToBinary integers across the graph height. The other class uses a baseline row and a ratio
 * from m_Information, and also converts a pixel back to a value. In both classes a larger value
 * gives a smaller row number, because the offset is subtracted from the bottom or the baseline.
 */
using System;
using ObdeVio;

namespace Display
{
    /// <summary>
    /// 线性Y轴的屏幕坐标的计算
    /// </summary>
    public class CalLinearYPels_ValrolorTime : CalYPels
    {
        /// <summary>
        /// 计算Y数值的屏幕坐标
        /// </summary>
        /// <param name="dbYValue">Y轴数值</param>
        /// <returns>Y坐的屏幕坐标</returns>
        public override int GetYAxisScreenPosition(double dbYValue)
        {
            float yClient = this.GetYAxisScreenFltPosition(dbYValue);
            // The cast drops the fraction toward zero instead of rounding, so 12.9 becomes 12.
            return (int)yClient;
        }

        /// <summary>
        /// 计算Y数值的屏幕坐标
        /// </summary>
        /// <param name="dbYValue">Y轴数值</param>
        /// <returns>Y坐的屏幕坐标</returns>
        public override float GetYAxisScreenFltPosition(double dbYValue)
        {
            DateTime dbYdataAndTime = Algorithm.Signal.ConvertToValrolorTime(dbYValue);
            DateTime dbSimingleMinYAndTime = Algorithm.Signal.ConvertToValrolorTime(m_Scale.m_dbSingleMinY);
            DateTime dbSimingleMaxYAndTime = Algorithm.Signal.ConvertToValrolorTime(m_Scale.m_dbSingleMaxY);

            // The bounds and the value are compared as the Int64 results of ToBinary, so the
            // interpolation works on those integers and not on the raw doubles.
            Int64 dbSimingleMaxY = dbSimingleMaxYAndTime.ToBinary();
            Int64 dbSimingleMinY = dbSimingleMinYAndTime.ToBinary();
      
            Int64 dbValue = dbYdataAndTime.ToBinary();

            float yClient =0.0f;
            double rateY = dbSimingleMaxY - dbSimingleMinY;
            // When min and max convert to the same time, the span would be zero; the tiny
            // substitute keeps the division finite.
            if (Math.Abs(rateY) < 0.000000000000001)
            {
                rateY = 0.000000000000001;
            }
            // Worked example: bottom 400, height 300, min 0, max 1000, value 250 gives 400 -
            // 250*300/1000 = 325.
            yClient = (float)(m_LineArea.GetFGraphBottom() - (dbValue - dbSimingleMinY) * m_LineArea.GetGraphHeight() / rateY);

            base.ModifyYBoundary(ref yClient);
            return yClient;
        }
    }

    /// <summary>
    /// 线性Y轴的屏幕坐标的计算
    /// </summary>
    public class CalLinearYPels : CalYPels
    {
        /// <summary>
        /// 计算Y数值的屏幕坐标
        /// </summary>
        /// <param name="dbYValue">Y轴数值</param>
        /// <returns>Y坐的屏幕坐标</returns>
        public override int GetYAxisScreenPosition(double dbYValue)
        {
            // Worked example: baseline 200, ratio 2.5, value 40 gives 200 - 100 = 100, truncated
            // to int before the boundary adjustment.
            int yClient = (int)(m_Information.m_lGraphBaseLineY - dbYValue * m_Information.m_dbSingleRatioY);
            base.ModifyYBoundary(ref yClient);
            return yClient;
        }

        /// <summary>
        /// 计算Y数值的屏幕坐标
        /// </summary>
        /// <param name="dbYValue">Y轴数值</param>
        /// <returns>Y坐的屏幕坐标</returns>
        public override float GetYAxisScreenFltPosition(double dbYValue)
        {
            float yClient = (float)(m_Information.m_lGraphBaseLineY - dbYValue * m_Information.m_dbSingleRatioY);
            base.ModifyYBoundary(ref yClient);
            return yClient;
        }

        /// <summary>
        /// 计算屏幕坐标对应的Y数值
        /// </summary>
        /// <param name="nYPels">屏幕坐标</param>
        /// <param name="dbValue">Y轴数值</param>
        /// <returns>是否计算成功</returns>
        public override bool GetValueFromPels(int nYPels, out double dbValue)
        {
            // A ratio below 1e-20, including zero or a negative ratio, cannot be inverted, so the
            // method reports failure with a value of 0.
            if (m_Information.m_dbSingleRatioY < 1e-20)
            {
                dbValue = 0.0f;
                return false;
            }
            else
            {
                // This inverts the forward mapping: with baseline 200, ratio 2.5 and pixel 100,
                // the value is 40.
                dbValue = (m_Information.m_lGraphBaseLineY - nYPels) / m_Information.m_dbSingleRatioY;
                // Results outside the int range return false, but dbValue still holds the computed
                // number.
                if (dbValue < int.MinValue)
                {
                    return false;
                }
                else if (dbValue > int.MaxValue)
                {
                    return false;
                }
                return true;
            }
        }
    }

}
