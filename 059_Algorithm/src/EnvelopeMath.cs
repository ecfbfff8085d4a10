/*
 * Produces an envelope from raw samples. It band-pass filters a block with a Blackman-windowed FIR
 * built from the configured low and high frequencies, rectifies the output, and keeps the peak of
 * each segment. SetParam must run first, because it stores the configuration and derives the block
 * size and validity flag that CalcEnvelopeWave reads. CalcEnvelopeWave then chains BlackmanN for
 * the tap count, BandPassBlackman for the coefficients and Filter for the convolution.
 */
using System;
using System.Linq;



namespace Algorithm
{
    public class EnvelopeMath
    {
        float m_SampleFreq; // 采样频率
        float m_FreqWidth;  // 谱线宽度
        int m_LineCount;    // 谱线条数
        float m_DownFreq;   // 低频值
        float m_UpFreq;     // 高频值
        int m_BlockSize;    // 数据块的大小
        /// <summary>
        /// Set only by SetParam; while false, CalcEnvelopeWave returns an empty array and 0.
        /// </summary>
        bool m_bCorrect;

        public void SetParam(float sampleFreq, int freqWidth, int lineCount,
                    float upFreq, float downFreq)
        {
            m_SampleFreq = sampleFreq;
            m_FreqWidth = freqWidth;
            m_LineCount = lineCount;
            m_DownFreq = downFreq;
            m_UpFreq = upFreq;
            // Runs after the assignments because CalSrcDataCount reads the stored line count,
            // sample rate and width. A result of 0 from it marks the parameters invalid.
            m_BlockSize = CalSrcDataCount(); // 重新计算要处理的原始数据个数
            if (m_LineCount < 1 || m_FreqWidth <= 0 ||
                m_DownFreq < 0 || m_UpFreq <= 0 || m_BlockSize <= 0)
                m_bCorrect = false;
            else
                m_bCorrect = true;
        }


        /// <summary>
        /// 计算需要变换的原始数据个数
        /// </summary>
        /// <returns></returns>
        public int CalSrcDataCount()
        {
            // 确保能使用STFT分辨率算法
            if (m_LineCount < 1 || m_FreqWidth <= 0)
                return 1;
            // For example, 400 lines at 2560 Hz with width 10 give 400*2560/10 = 102400 samples.
            // At 5120 Hz the result is 204800.
            int nCount = (int)(m_LineCount * m_SampleFreq / m_FreqWidth);

            // 数据块大小限制，超过则视为无效
            int nFixedCount = 200 * 1000;
            // Oversized blocks such as 204800 become 0, which SetParam then rejects.
            if (nCount > nFixedCount)
                nCount = 0;
            return nCount;
        }


        /// <summary>
        /// 计算其包络波形
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="desData"></param>
        /// <returns>谱线长度</returns>
        public int CalcEnvelopeWave(float[] sourceData, out float[] desData)
        {
            if (!m_bCorrect)
            {
                desData = new float[0];
                return 0;
            }
            // 若数据不够一个变换块， 则返回
            if (sourceData.Length < m_BlockSize)
            {
                desData = new float[0];
                return 0;
            }

            double dWl = 2 * System.Math.PI * m_DownFreq / m_SampleFreq;//计算下截至频率的弧度值

            double dWh = 2 * System.Math.PI * m_UpFreq / m_SampleFreq;//计算上截至频率的弧度值

            // Stop-band edges sit at half the low cutoff and double the high cutoff, which sets
            // both transition bands.
            double dWn = 0.5 * dWl;

            double dWn1 = 2.0 * dWh;
            // 计算窗函数的大小
            int wndLen0 = BlackmanN(dWl, dWh, dWn, dWn1);

            // 根据下部频率和高频频率确定滤波器系数
            double dWc1 = (dWl + dWn) / 2.0;

            // Each cutoff lies midway through its transition band. For example, fs=1000 and
            // down=100 give dWl≈0.628, dWn≈0.314 and dWc1≈0.471.
            double dWc2 = (dWh + dWn1) / 2.0;

            double[] h;
            BandPassBlackman(dWc1, dWc2, wndLen0, out h);

            double[] dblFiltedData;
            Filter(sourceData, h, out dblFiltedData);
            // Rectification covers only the first m_BlockSize samples, the span that the segment
            // peaks below read.
            for (int j = 0; j < m_BlockSize; j++)
            {
                dblFiltedData[j] = System.Math.Abs(dblFiltedData[j]);
            }

            // With width 10 and fs 2560, each segment is 100 samples and 400 lines give 1024
            // outputs; 1024*100 = 102400 matches the block size.
            double filterdFreq = 2.56 * m_FreqWidth;
            double blockCount = m_SampleFreq / (filterdFreq);
            int lineCount = (int)System.Math.Ceiling(m_LineCount * 2.56);

            desData = new float[lineCount];
            for (int i = 0; i < lineCount; i++)
            {
                desData[i] = (float)dblFiltedData[(int)(i * blockCount)];
                // The last segment is clipped to the samples left in the block. The double is
                // truncated, so a fractional segment length drops its remainder.
                int nCount = (int)System.Math.Min(blockCount, (m_BlockSize - i * blockCount));
                for (int j = 1; j < nCount; j++)
                {
                    desData[i] = (float)(System.Math.Max(desData[i], dblFiltedData[(int)(i * blockCount + j)]));
                }
            }
            for (int i = 0; i < lineCount; i++)
            {
                desData[i] /= 1.1f;
            }

            return lineCount;
        }
        /// <summary>
        /// The transition width is the narrower band, or only the upper band when the lower is near
        /// zero. A width of 0.5 gives ceil(69.12)+1 = 71 taps.
        /// </summary>
        int BlackmanN(double wpl, double wph, double wsl, double wsh)
        {
            double dblBt = wpl - wsl;
            double dblGs = wsh - wph;
            double dblWidth = 0;
            if (dblBt < 0.000001)
                dblWidth = dblGs;
            else
                dblWidth = System.Math.Min(dblBt, dblGs);
            int retN = (int)System.Math.Ceiling(34.55751918948772 / dblWidth) + 1;
            return retN;
        }

        /// <summary>
        /// 求带通滤波器的脉冲响应
        /// </summary>
        void BandPassBlackman(double wcl, double wch, int N, out double[] h)
        {
            h = new double[N];
            double[] dbBlackManWnd = new double[N];
            for (int i = 0; i < N; i++)
            {
                // The window divides by N-1, so it needs at least two taps.
                dbBlackManWnd[i] = 0.42 - 0.5 * System.Math.Cos(2 * System.Math.PI * i / (N - 1))
                                + 0.08 * System.Math.Cos(4 * System.Math.PI * i / (N - 1));
            }
            for (int i = 0; i < N; i++)
            {
                // dn is zero only at the centre of an odd N, where the formula gives 0/0; the next
                // branch overwrites that tap with its limit.
                double dn = i - (N - 1) / 2.0;
                h[i] = (System.Math.Sin(wch * dn) - System.Math.Sin(wcl * dn)) /
                    (System.Math.PI * dn);
                h[i] = h[i] * dbBlackManWnd[i];
            }
            if (N % 2 == 1)
                h[(N - 1) / 2] = (wch - wcl) / System.Math.PI;
            // Mirrors the first half onto the second so the taps are exactly symmetric.
            for (int i = 0; i < N / 2; i++)
            {
                h[N - 1 - i] = h[i];
            }

        }

        /// <summary>
        /// 滤波器对信号进行滤波
        /// </summary>
        /// <param name="fltWaveData"></param>
        /// <param name="h"></param>
        /// <param name="fltFilteredData"></param>
        void Filter(float[] fltWaveData, double[] h, out double[] fltFilteredData)
        {
            int i, j;
            double smpFilterData;

            // The output has the input's length, so later indexing up to the block size stays in
            // range.
            fltFilteredData = new double[fltWaveData.Length];

            for (i = 0; i < fltWaveData.Length; i++)
            {
                smpFilterData = 0;
                // Each output sample sums h[j] times the input at i+h.Length-1-j, skipping
                // indices past the end, so the last h.Length-1 outputs sum fewer taps.
                int ii = i + h.Length - 1;
                for (j = 0; j < h.Length; j++)
                {
                    int iii = ii - j;
                    if (iii < 0 || iii >= fltWaveData.Length)
                        continue;
                    smpFilterData += h[j] * fltWaveData[ii - j];
                }
                fltFilteredData[i] = smpFilterData;
            }
        }
    }
}
