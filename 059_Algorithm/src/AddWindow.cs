using System;

namespace Algorithm
{
    /// <summary>
    /// 加窗：按WindowParam算出一个分析块长度的窗系数，再乘到数据上
    /// </summary>
    public class AddWindow
    {
        /// <summary>
        /// 窗系数，长度为分析块大小
        /// </summary>
        public float[] m_fltCoief;

        public void SetAttribute(WindowParam param, int blockSize, double sampleFreq)
        {
            m_fltCoief = new float[Math.Max(blockSize, 0)];
            WindowCoef.GetWindowCoef(m_fltCoief, param.m_nWinType, param.m_fltStartWinWidth, param.m_fltEndWinWidth, sampleFreq);
        }

        /// <summary>
        /// 数据前count个点乘以窗系数；未设置系数或count超出系数长度时返回false且不改数据
        /// </summary>
        public bool window(float[] data, int count)
        {
            if (m_fltCoief == null || data == null || count > m_fltCoief.Length || count > data.Length)
                return false;
            for (int i = 0; i < count; i++)
            {
                data[i] *= m_fltCoief[i];
            }
            return true;
        }
    }
}
