/*
 * Computes one total from a channel range by delegating to a calculator picked from the spectrum
 * type, then rescales it or converts it to decibels. Init must run before Cal, because m_Cal is
 * only created through Init and CreateModule. Init rebuilds the calculator only when none exists
 * or a setting has changed. Cal keeps its last result in m_fltTotalValue.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 计算总值
    /// </summary>
    public class CalTotalValue
    {
        /// <summary>
        /// 是否以指定频谱计算总值
        /// </summary>
        protected bool m_bUseSpectrumType;

        /// <summary>
        /// 频谱类型
        /// </summary>
        protected int m_nSpectrumType;

        /// <summary>
        /// 窗类型
        /// </summary>
        protected int m_nWinType;

        /// <summary>
        /// 总值计算模块
        /// </summary>
        protected TotalValue m_Cal;

        /// <summary>
        /// 总值
        /// </summary>
        public float m_fltTotalValue;

        /// <summary>
        /// 计算总值
        /// </summary>
        /// <param name="nStart">起始通道</param>
        /// <param name="nEnd">结束通道</param>
        /// <param name="lstData">数据</param>
        /// <returns>总值</returns>
        public float Cal(int nStart, int nEnd, float[] lstData, bool bDB = false, double dbNormValue = 2e-5, double dbDelta = 1)
        {
            m_fltTotalValue = m_Cal.Cal(nStart, nEnd, lstData);

            // The spectrum type is applied here even when m_bUseSpectrumType is false, because
            // Init stores the type in either case.
            if (m_nSpectrumType == 4 || m_nSpectrumType == 5)
            {
                m_fltTotalValue *= (float)dbDelta;
            }

            // Types 2 to 7 are never converted to decibels, even with bDB set; types 0, 1,
            // negative types and types above 7 can be.
            bool bCanDB = m_nSpectrumType < 2 || m_nSpectrumType > 7;
            if (bDB && bCanDB)
            {
                // A reference at or near zero is replaced by 1.0, so the result becomes 20·log10
                // of the raw total.
                if (dbNormValue < 1e-20)
                {
                    dbNormValue = 1.0;
                }

                // Clamping to the reference keeps the logarithm defined for zero or negative
                // totals and makes 0 dB the lowest possible result.
                if (m_fltTotalValue < dbNormValue)
                    m_fltTotalValue = (float)(dbNormValue);

                // Example: a total of 2e-4 with the default reference 2e-5 gives 20·log10(10) = 20
                // dB.
                m_fltTotalValue = (float)(20.0 * Math.Log10(m_fltTotalValue / dbNormValue));
            }
            return m_fltTotalValue;
        }

        #region 初始化

        /// <summary>
        /// 创建模块
        /// </summary>
        protected void CreateModule()
        {
            if (!m_bUseSpectrumType)
            {
                m_Cal = new TotalValue_Octave_EU();
            }
            else
            {
                switch (m_nSpectrumType)
                {
                    case 0:
                    case 1:
                    case 6:
                    case 7:
                        m_Cal = new TotalValue_EU();
                        break;
                    case 2:
                    case 3:
                        m_Cal = new TotalValue_EUEU();
                        break;
                    case 4:
                    case 5:
                        m_Cal = new TotalValue_EUEUhz();
                        break;
                    default:
                        m_Cal = new TotalValue();
                        break;
                }
            }
            // The window type is copied onto whichever calculator was just created, including the
            // one built when the spectrum type is not used.
            m_Cal.m_nWinType = m_nWinType;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="bUseSpectrum">是否以指定频谱计算总值</param>
        /// <param name="nSpectrumType">频谱类型</param>
        /// <param name="nWinType">窗类型</param>
        public void Init(bool bUseSpectrum, int nSpectrumType = 0, int nWinType = 0)
        {
            if (m_Cal == null ||
                nSpectrumType != m_nSpectrumType ||
                bUseSpectrum != m_bUseSpectrumType ||
                nWinType != m_nWinType)
            {
                // The stored total is cleared so a value computed under the old settings is not
                // read after the switch.
                m_fltTotalValue = 0;
                m_bUseSpectrumType = bUseSpectrum;
                m_nSpectrumType = nSpectrumType;
                m_nWinType = nWinType;
                CreateModule();
            }
        }

        #endregion
    }
}
