/*
 * Converts dB trace samples to linear values. Each sample x becomes 10^(x/20), multiplied by the
 * norm value from m_MiddleData and by a factor that is 2 for the three noise spectrum types and
 * for leakage power, and 1 otherwise.
 */
namespace Display
{
    using System;

    /// <summary>
    /// 得到dB单位下的实际数据
    /// </summary>
    public class GetRealCoordData_DB : GetRealCoordData
    { 
        #region 成员函数
        /// <summary>
        /// 比较点（得到实际轨迹数据）
        /// </summary>
        /// <param name="nStart">比较开始点</param>
        /// <param name="nEnd">比较结束点</param>
        /// <param name="Data">轨迹数据</param>
        /// <param name="OriginData">修正后数据</param>
        public override void GetOriginData(long nStart, long nEnd, float[] Data, float[] OriginData)
        {
            double dbNormValue;
            float fltFactor;
            int i;
            long nIndex;

            // Without a condition or middle data, the method returns and leaves OriginData
            // untouched.
            if (m_Condition == null || m_MiddleData == null)
            {
                return;
            }

            dbNormValue = m_MiddleData.m_dbNormValue;
            // A norm value below 1e-15, which includes zero and any negative value, is replaced by
            // 1.
            if (dbNormValue < 1e-15)
            {
                dbNormValue = 1;
            }

            fltFactor = 1;
            if (m_Condition.m_SpectrumType==SPECTRUM_TYPE.SPECTRUM_TYPE_C_NOISE || 
                m_Condition.m_SpectrumType==SPECTRUM_TYPE.SPECTRUM_TYPE_P_NOISE ||
                m_Condition.m_SpectrumType==SPECTRUM_TYPE.SPECTRUM_TYPE_D_NOISE 
                )
            {
                fltFactor = 2;
            }
            else
            {
                if (m_Condition.m_SpectrumType==SPECTRUM_TYPE.SPECTRUM_TYPE_LEAKAGE_POWER)
                {
                    fltFactor = 2;
                }
            }

            for (nIndex = nStart, i=0; nIndex<=nEnd; nIndex++, i++)
            {
                // Example: 20 dB with a norm of 1 and a factor of 2 gives 10 × 1 × 2 = 20.
                // OriginData must hold nEnd - nStart + 1 elements.
                OriginData[i] = (float)(Math.Pow(10.0, Data[nIndex]/20) * dbNormValue * fltFactor);
            }
        }
        #endregion       
    }
}
