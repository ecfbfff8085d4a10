/*
 * Turns the complex spectrum held in the inherited FFT fields m_aplxData and m_nDataCount into a
 * power spectrum of squared magnitudes, written symmetrically into a caller-supplied array. Those
 * fields must already hold data, or GetAutoSptrum returns false.
 */
namespace Algorithm
{
    /// <summary>
    /// 自相关功率谱计算类
    /// </summary>
    public class AutoFFT : FFT
    {
        /// <summary>
        /// 自相关功率谱计算
        /// </summary>
        /// <param name="aAutoSptrum">
        /// 自相关功率谱计算返回的结果数组，长度为输入的长度
        /// </param>
        /// <returns>true表示计算功率谱成功</returns>
        public bool GetAutoSptrum(float[] aAutoSptrum)
        {
            if (m_nDataCount <= 0)
            {
                return false;
            }

            if (null == aAutoSptrum)
            {
                return false;
            }

            if (null == m_aplxData)
            {
                return false;
            }

            if (aAutoSptrum.Length < m_nDataCount)
            {
                return false;
            }

            // Bins 1 to (n-1)/2 get re²+im² and are mirrored to n-i; for n=6 this fills 1,2 and
            // copies them to 5,4.
            for (int i = 1; i < (m_nDataCount + 1) / 2; i++)
            {
                aAutoSptrum[i] = m_aplxData[i].re * m_aplxData[i].re + m_aplxData[i].im * m_aplxData[i].im;
                aAutoSptrum[m_nDataCount - i] = aAutoSptrum[i];
            }

            if (m_nDataCount % 2 == 0)
            {
                // For even n the middle bin has no mirror, and only its real part is squared.
                aAutoSptrum[m_nDataCount / 2] = m_aplxData[m_nDataCount / 2].re * m_aplxData[m_nDataCount / 2].re;
            }

            // Bin 0 copies bin 1 instead of using m_aplxData[0].
            aAutoSptrum[0] = aAutoSptrum[1];

            return true;
        }
    }
}
