using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 吸声系数(传递函数法, ISO 10534-2)的传递函数与校准因子：H12 由 HvHelper 的单输入传递函数算得，
    /// 校准因子 Hc = (H12(I) * H12(II))^(1/2)，I 为传声器原位置(m_PreSignal1/2)，II 为互换后(m_AfterSignal1/2)
    /// </summary>
    public class HcInfoHelper
    {
        private SoundCoefficientParam m_Param;
        private HvHelper m_HvHelper = new HvHelper();

        public HcInfoHelper(SoundCoefficientParam param)
        {
            m_Param = param;
        }

        /// <summary>
        /// 两传声器之间的传递函数 H12
        /// </summary>
        public void InitH12(Signal signal1, Signal signal2)
        {
            List<Signal> sources = new List<Signal>();
            if (signal1 != null) sources.Add(signal1);
            if (signal2 != null) sources.Add(signal2);
            m_HvHelper.SetParam(m_Param.m_AnalysisBlockSize, sources, m_Param.m_WinType, m_Param.m_WinType, m_Param.m_AvgType, m_Param.m_TransType);
        }

        /// <summary>
        /// 按组的传递函数类型(m_TransType)计算
        /// </summary>
        public void InitHvHelper(Signal signal1, Signal signal2)
        {
            InitH12(signal1, signal2);
        }

        /// <summary>
        /// 一块数据的传递函数(实部、虚部交替)，多块依次传入时按组的平均方式累计
        /// </summary>
        public void CalNowInfo(float[] data1, float[] data2, ref float[] hSignal)
        {
            m_HvHelper.DealHVData(data1, data2, ref hSignal);
        }

        /// <summary>
        /// 校准因子 Hc 及其频率；缺少任一组校准信号时两者为 null
        /// </summary>
        public void CalHcInfo(ref fcomplex[] hcYdata, ref float[] hcFre)
        {
            if (m_Param.m_PreSignal1 == null || m_Param.m_PreSignal2 == null
                || m_Param.m_AfterSignal1 == null || m_Param.m_AfterSignal2 == null)
            {
                hcYdata = null;
                hcFre = null;
                return;
            }

            float[] h1 = null;
            InitH12(m_Param.m_PreSignal1, m_Param.m_PreSignal2);
            m_HvHelper.DealHVData(m_Param.m_PreSignal1, m_Param.m_PreSignal2, ref h1);
            float[] h2 = null;
            InitH12(m_Param.m_AfterSignal1, m_Param.m_AfterSignal2);
            m_HvHelper.DealHVData(m_Param.m_AfterSignal1, m_Param.m_AfterSignal2, ref h2);

            int count = Math.Min(h1.Length, h2.Length) / 2;
            fcomplex[] c1 = ComplexMag.GetComplex(h1, h1.Length / 2);
            fcomplex[] c2 = ComplexMag.GetComplex(h2, h2.Length / 2);
            hcYdata = new fcomplex[count];
            hcFre = new float[count];
            float df = m_Param.m_PreSignal1.GetSampleFreq() / m_Param.m_AnalysisBlockSize;
            for (int i = 0; i < count; i++)
            {
                hcYdata[i] = ComplexCal.Sqrt(ComplexCal.Multiply(c1[i], c2[i]));
                hcFre[i] = i * df;
            }
        }
    }
}
