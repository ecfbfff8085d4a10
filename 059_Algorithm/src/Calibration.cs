/*
 * Fits a calibration that maps instrument readings back to standard values and rates how well the
 * fit holds. SetParam stores the journey type and cycle count, then clears the previous
 * coefficients and error figures through InitParam. CalCalibrationInfo then takes one of two
 * paths. When the mode is nonzero it hands the data to a Polynomial fit. Otherwise it runs
 * LeastSquare of readings against standard values, first averaging each point over cycles and
 * directions through GetCalibrationAverage in two-way mode. The linear fit is then inverted and
 * written into the shared coefficient array with a rank of 1.
 */
using System;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public class Calibration
    {
        #region 成员变量

        private float m_fltSlope;       // 校准斜率
        private float m_fltIntercept;   // 校准截距
        public float m_fltnonLinear;    // 非线性误差
        public float m_fltSluggish;     // 迟滞误差（和标准表比较）
        public float m_fltRecycle;      // 重复性误差（校准模式和测量模式下的迟滞）
        public float m_fltPrecision;    // 精度（三倍标准差+系统误差-%）
        public float m_fltStandardError;    // 校准标准差（mm/s）

        public float m_fltSystemError;      // 系统差（mm/s）

        /// <summary>
        /// Zero selects the inverted linear fit in CalCalibrationInfo; any other value selects the
        /// polynomial path.
        /// </summary>
        private int m_nMode;                    // 仪表工作模式
        /// <summary>
        /// Zero means one pass per point; any other value means forward and reverse passes that are
        /// averaged per point.
        /// </summary>
        private int m_nJourneyType;             // 单双程标志
        /// <summary>
        /// Used as an integer divisor in two-way mode, so it must be set nonzero through SetParam
        /// first; zero makes the integer division throw DivideByZeroException.
        /// </summary>
        private int m_nCycCount;                // 循环次数
        public int m_ranks;                     // 多项式校准的阶数
        /// <summary>
        /// Linear results share this array with the polynomial path: element 0 holds the intercept
        /// and element 1 the slope.
        /// </summary>
        public float[] m_fCoefficient = new float[20];              // 多项式系数

        /// <summary>
        /// Rebuilt on every CalCalibrationInfo call, then replaced by the object GetPoly returns.
        /// </summary>
        private Polynomial m_Ploynomial;        // 多项式拟合最小二乘法
        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitParam()
        {
            int nIndex;
            for (nIndex = 0; nIndex < 20; nIndex++)
                m_fCoefficient[nIndex] = 0;

            m_fCoefficient[0] = 0;
            m_fCoefficient[1] = 1;

            m_fltnonLinear = 0;

            m_fltSluggish = 0;
            m_fltRecycle = 0;
            m_fltPrecision = 0;
            m_fltSlope = 1;
            m_fltIntercept = 0;

            m_fltStandardError = 0;
            m_fltSystemError = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetParam(int nJourneyType, int nCycCount)
        {
            m_nJourneyType = nJourneyType;
            m_nCycCount = nCycCount;

            // Runs after the new settings are stored, so any earlier calibration result is
            // discarded.
            InitParam();
        }

        /// <summary>
        /// Readings act as y and standard values as x. Errors are divided by fDiff, the fitted span
        /// slope·(last standard − first standard), so they come out as fractions of that span.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CalCalibrationInfo(int nMode, int nDimension, int nCalbirateCount,
            float[] lstMeasureData, float[] lstStandData)
        {
            float fltSlope;
            float fltIntercept;
            float fDiff;
            double temp;
            int nIndex;

            m_nMode = nMode;
            m_Ploynomial = new Polynomial(nDimension);

            if (m_nMode != 0)
            {
                // Only the coefficients and rank come from the polynomial fit; error figures keep
                // earlier values and the final inversion is skipped.
                m_Ploynomial.SetData(lstMeasureData, lstStandData, nCalbirateCount);
                m_Ploynomial = m_Ploynomial.GetPoly();

                for (int i = 0; i < 20; i++)
                    m_fCoefficient[i] = (float)m_Ploynomial.m_coefficient[i];

                m_ranks = m_Ploynomial.m_ranks;
                return;
            }

            if (m_nJourneyType == 0)
            {
                LeastSquare(lstStandData, lstMeasureData, nCalbirateCount,
                    out fltSlope, out fltIntercept);

                m_fltSlope = fltSlope;
                m_fltIntercept = fltIntercept;

                //非线性误差
                fDiff = fltSlope * (lstStandData[nCalbirateCount - 1] - lstStandData[0]);
                // Largest absolute residual of the readings from the fitted line.
                double nonLinear = 0;

                for (int i = 0; i < nCalbirateCount; i++)
                {
                    temp = Math.Abs(lstMeasureData[i] - (lstStandData[i] * fltSlope + fltIntercept));
                    if (nonLinear < temp)
                        nonLinear = temp;
                }

                // A span below 1e-18 in magnitude, negative ones included, is replaced by +1e-18.
                if (Math.Abs(fDiff) < 1e-18)
                    fDiff = 1e-18f;    // 为了防止分母为0

                m_fltnonLinear = (float)(nonLinear / fDiff);
                m_fltSluggish = 0;
            }
            else
            {
                #region 计算精度
                // Points per direction: 20 readings over 2 cycles give nNumber 5, and only the
                // first nNumber standard values are used.
                int nNumber = nCalbirateCount / 2 / m_nCycCount;
                float[] fAfi = new float[nNumber];
                float[] fAxi = new float[nNumber];

                float[] fWci = new float[nNumber];
                float[] fWfi = new float[nNumber];

                float[] fData = new float[nNumber];

                GetCalibrationAverage(nCalbirateCount, lstMeasureData, fAxi, fAfi, fWci, fWfi);

                // Forward and reverse averages are merged so the line is fitted once per point.
                for (nIndex = 0; nIndex < nNumber; nIndex++)
                    fData[nIndex] = (fAxi[nIndex] + fAfi[nIndex]) / 2;

                LeastSquare(lstStandData, fData, nNumber, out fltSlope, out fltIntercept);

                m_fltSlope = fltSlope;
                m_fltIntercept = fltIntercept;

                fDiff = fltSlope * (lstStandData[nNumber - 1] - lstStandData[0]);
                double nonLinear = 0;
                double dSluggish = 0;

                for (nIndex = 0; nIndex < nNumber; nIndex++)
                {
                    temp = Math.Abs(fData[nIndex] - (lstStandData[nIndex] * fltSlope + fltIntercept));
                    if (nonLinear < temp)
                        nonLinear = temp;

                    // Hysteresis is the widest gap between forward and reverse averages at any one
                    // point.
                    temp = Math.Abs(fAxi[nIndex] - fAfi[nIndex]);
                    if (dSluggish < temp)
                        dSluggish = temp;
                }

                if (Math.Abs(fDiff) < 1e-18)
                    fDiff = 1e-18f;    // 为了防止分母为0

                m_fltnonLinear = (float)(nonLinear / fDiff);
                m_fltSluggish = (float)(dSluggish / fDiff);

                temp = 0;
                for (nIndex = 0; nIndex < nNumber; nIndex++)
                {
                    // Sums the cross-cycle ranges of both directions.
                    temp = temp + fWci[nIndex] + fWfi[nIndex];
                }

                // 2.33 for 5 cycles, 2.06 for 4, 1.69 for any other count.
                float fMaxCoef = GetMaxErrorCoef(m_nCycCount);

                // Mean range divided by the factor: ranges summing to 2.0 over 5 points with 4
                // cycles give 2.0/2/5/2.06 ≈ 0.097.
                m_fltStandardError = (float)(temp / 2 / nNumber / fMaxCoef);
                m_fltRecycle = 3 * m_fltStandardError / fDiff;

                float fltSystemError = 0;
                float fltError;

                for (nIndex = 0; nIndex < nNumber; nIndex++)
                {
                    // System error is the largest deviation of either direction's average from the
                    // fitted line.
                    temp = lstStandData[nIndex] * fltSlope + fltIntercept;

                    fltError = (float)Math.Abs(temp - fAxi[nIndex]);
                    if (fltError > fltSystemError)
                        fltSystemError = fltError;

                    fltError = (float)Math.Abs(temp - fAfi[nIndex]);
                    if (fltError > fltSystemError)
                        fltSystemError = fltError;
                }
                m_fltSystemError = fltSystemError;
                m_fltPrecision = (fltSystemError + 3 * m_fltStandardError) / fDiff;
                #endregion
            }

            // Guards the inversion below: a slope under 1e-8 in magnitude becomes ±1e-8 with its
            // sign kept, and exactly zero becomes −1e-8.
            if (Math.Abs(m_fltSlope) < 1e-8)
            {
                if (m_fltSlope > 0)         // 防止分母为零
                    fltSlope = 1e-8f;
                else
                    fltSlope = -1e-8f;

                m_fltSlope = fltSlope;
            }

            //斜率
            m_fltSlope = 1.0f / m_fltSlope;
            // Inverts reading = s·standard + b into standard = reading/s − b/s. fltSlope still
            // holds the fitted or clamped slope because m_fltSlope is already inverted. For
            // example, s = 2 and b = 1 give slope 0.5 and intercept −0.5.
            m_fltIntercept = -fltIntercept / fltSlope;

            m_fCoefficient[0] = m_fltIntercept;
            m_fCoefficient[1] = m_fltSlope;

            m_ranks = 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private float GetMaxErrorCoef(int nCycle)
        {
            float fltCoefficient;

            if (nCycle == 5)
                fltCoefficient = 2.33f;
            else if (nCycle == 4)
                fltCoefficient = 2.06f;
            else
                fltCoefficient = 1.69f;

            return fltCoefficient;
        }

        /// <summary>
        /// 计算校准平均值
        /// </summary>
        /// <param name="nCalibrationPoint">点总数</param>
        /// <param name="lstMeasureData">测量位置序列</param>
        /// <param name="pAci">正行程平均值</param>
        /// <param name="pAfi">反行程平均值</param>
        /// <param name="pWci">正行程极差</param>
        /// <param name="pWfi">反行程极差</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetCalibrationAverage(int nCalibrationPoint,
            float[] lstMeasureData, float[] pAci, float[] pAfi, float[] pWci, float[] pWfi)
        {
            int nCycle, nIndex, nPointIndex, nCycleCount;
            float fCycleVal;
            float fMin, fMax, fAverageVal;

            fMax = 0;
            fMin = 0;
            fAverageVal = 0;
            nCycleCount = m_nCycCount;
            fCycleVal = 0;

            // Each cycle fills one block of nPointIndex readings, forward points first and then
            // reverse points in reverse order. With 20 readings and 2 cycles, forward point 0 is
            // read at 0 and 10, and reverse point 0 at 9 and 19.
            nPointIndex = nCalibrationPoint / m_nCycCount;    //循环点测量点

            for (nIndex = 0; nIndex < nCalibrationPoint / 2 / m_nCycCount; nIndex++)
            {
                fAverageVal = 0;
                // Min and max start from cycle 0's reading, which the loop visits again, so the
                // range is the spread across cycles.
                fMax = lstMeasureData[nIndex];
                fMin = fMax;

                for (nCycle = 0; nCycle < nCycleCount; nCycle++)
                {
                    fCycleVal = lstMeasureData[nCycle * nPointIndex + nIndex];
                    fAverageVal += fCycleVal;

                    if (fCycleVal > fMax)
                        fMax = fCycleVal;

                    if (fCycleVal < fMin)
                        fMin = fCycleVal;
                }

                pAci[nIndex] = fAverageVal / nCycleCount;
                pWci[nIndex] = fMax - fMin;

                fAverageVal = 0;
                fMax = lstMeasureData[nPointIndex - nIndex - 1];
                fMin = fMax;

                for (nCycle = 1; nCycle <= nCycleCount; nCycle++)
                {
                    // nCycle runs from 1 to the count, so each index steps back nIndex + 1 from
                    // the end of a block.
                    fCycleVal = lstMeasureData[nCycle * nPointIndex - nIndex - 1];
                    fAverageVal += fCycleVal;

                    if (fCycleVal > fMax)
                        fMax = fCycleVal;

                    if (fCycleVal < fMin)
                        fMin = fCycleVal;
                }

                pAfi[nIndex] = fAverageVal / nCycleCount;
                pWfi[nIndex] = fMax - fMin;
            }
        }

        /// <summary>
        /// 最小二乘法
        /// </summary>
        /// <param name="x">自变量</param>
        /// <param name="y">因变量</param>
        /// <param name="nDataCount">数据个数</param>
        /// <param name="Slope">斜率</param>
        /// <param name="Intercept">截距</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LeastSquare(float[] x, float[] y, int nDataCount, out float Slope, out float Intercept)
        {
            // e becomes nΣx² − (Σx)², the slope denominator; when all x are equal it is zero and
            // double division gives infinity or NaN instead of throwing.
            double e = 0;
            double temp = 0;
            for (int i = 0; i < nDataCount; i++)
            {
                e += x[i] * x[i];
            }
            e *= nDataCount;

            double d = 0;

            for (int i = 0; i < nDataCount; i++)
                d += x[i];
            d *= d;

            e -= d;

            for (int i = 0; i < nDataCount; i++)
            {
                temp += x[i] * y[i];
            }
            temp *= nDataCount;

            double sum1 = 0, sum2 = 0;
            for (int i = 0; i < nDataCount; ++i)
            {
                sum1 += x[i];
                sum2 += y[i];
            }
            // temp is now nΣxy − ΣxΣy.
            temp = temp - sum1 * sum2;
            Slope = (float)(temp / e);

            sum1 = 0;
            sum2 = 0;

            for (int i = 0; i < nDataCount; ++i)
            {
                sum1 += x[i];
            }

            for (int i = 0; i < nDataCount; ++i)
            {
                sum2 += y[i];
            }

            // The line passes through the mean point. For x = 1,2,3 and y = 3,5,7, slope = (3·34 −
            // 6·15)/(3·14 − 36) = 2 and intercept = 5 − 2·2 = 1.
            sum1 /= nDataCount;
            sum2 /= nDataCount;

            Intercept = (float)(sum2 - sum1 * Slope);
        }
    }
}
