/*
 * Computes vibration values from nine channels, three each for the X, Y and Z axes. Each channel's
 * signal goes through its own OctaveRMSCal to get one-third-octave band RMS values. These are
 * weighted per band and combined into one value per channel, then one per axis, and finally one
 * overall value. The SetParam overload that takes the sample rate must run before CalData, because
 * it sets up the nine calculators through Reset and CalData rejects rates below 230.4.
 * GetShakeFeeling maps a result to a colour index.
 */
using System;

namespace Algorithm
{
    public class CarOctave
    {
        private AVERAGE_TYPE m_AverageType;
        private float m_SampleFreq;
        private int m_FFTBlockSize;
        private int m_nOctaveNum;
        private float[] m_Freq;
        private float[] m_FreqStart;
        private float[] m_FreqEnd;
        /// <summary>
        /// Band weights, nine rows of m_nOctaveNum values, read by CalData; all zero until
        /// SetParam(float[][]) copies a table in, which makes every result zero.
        /// </summary>
        private float[][] m_weight;
        private float[] m_wk;  //根据舒适度设定的三轴加权系数
        private float[] m_wd;  //根据舒适度设定的三轴加权系数
        private float[] m_wc;  //根据舒适度设定的三轴加权系数
        /// <summary>
        /// One factor per channel, ordered as three X, then three Y, then three Z entries; CalData
        /// scales channel i*3+j by entry i*3+j, and an unset array leaves all axis values zero.
        /// </summary>
        private float[] m_wxyz;  //总的三轴加权系数
        /// <summary>
        /// One band-RMS calculator per channel, kept across CalData calls and re-initialised only
        /// by Reset.
        /// </summary>
        private OctaveRMSCal[] m_ai;  //三轴

        public CarOctave()
        {
            // The 23 one-third-octave bands of ISO 2631-1, 0.5 Hz to 80 Hz (the default weight
            // tables' bands), with band edges a twentieth of a decade either side of the exact
            // centres 10^(n/10).
            m_Freq = new float[] { 0.5f, 0.63f, 0.8f, 1f, 1.25f, 1.6f, 2f, 2.5f, 3.15f, 4f, 5f, 6.3f, 8f, 10f, 12.5f, 16f, 20f, 25f, 31.5f, 40f, 50f, 63f, 80f };
            m_nOctaveNum = m_Freq.Length;
            m_FreqStart = new float[m_nOctaveNum];
            m_FreqEnd = new float[m_nOctaveNum];
            for (int i = 0; i < m_nOctaveNum; i++)
            {
                // For i = 0 the band runs from about 0.447 Hz to 0.562 Hz around 0.5 Hz, and each
                // band's upper edge equals the next band's lower edge, so the bands are
                // contiguous.
                m_FreqStart[i] = (float)Math.Pow(10, (i - 3.5) / 10);
                m_FreqEnd[i] = (float)Math.Pow(10, (i - 2.5) / 10);
            }
            // Init is not called here, so the calculators are only set up once SetParam(float,
            // AVERAGE_TYPE, int) runs Reset.
            m_weight = new float[9][];
            m_wxyz = new float[9];
            m_ai = new OctaveRMSCal[9];
            for (int i = 0; i < 9; i++)
            {
                m_weight[i] = new float[m_nOctaveNum];
                m_ai[i] = new OctaveRMSCal();
            }
        }

        /// <summary>
        /// 重置各项参数
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < 9; i++)
            {
                // All nine calculators get the same stored rate, block size and averaging type;
                // Reset on its own repeats the last settings, or zeros if SetParam was never
                // called.
                m_ai[i].Init(m_SampleFreq, m_FFTBlockSize, m_AverageType);
            }
        }

        /// <summary>
        /// 设置采样频率、平均类型和Fft大小
        /// </summary>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="averageType">平均类型</param>
        /// <param name="fftBlockSize">fft块大小</param>
        public void SetParam(float sampleFreq, AVERAGE_TYPE averageType, int fftBlockSize)
        {
            m_SampleFreq = sampleFreq;
            m_AverageType = averageType;
            m_FFTBlockSize = fftBlockSize;
            Reset();
        }

        /// <summary>
        /// 设置滤波系数
        /// </summary>
        /// <param name="octaveWeight">9个轴的滤波系数</param>
        /// <returns>false表明设置失败，否则设置成功</returns>
        public bool SetParam(float[][] octaveWeight)
        {
            // Anything but nine rows is rejected; on success each row's values overwrite the
            // matching m_weight row entry by entry.
            if (octaveWeight.GetLength(0) != 9)
                return false;

            for (int i = 0; i < octaveWeight.GetLength(0); i++)
            {
                if (octaveWeight[0].GetLength(0) != m_nOctaveNum)
                    return false;
                for (int j = 0; j < octaveWeight[0].GetLength(0); j++)
                {
                    m_weight[i][j] = octaveWeight[i][j];
                }
            }

            return true;
        }

        /// <summary>
        /// 设置加权时在X、Y、Z方向上的人体容忍度
        /// </summary>
        /// <param name="xyzWeight">9个轴的加权系数，X３个、Y３个，Z３个</param>
        /// <returns>true表明设置成功，false设置失败</returns>
        public bool SetParam(float[] xyzWeight)
        {
            if (xyzWeight.Length != 9)
                return false;
            // The values are copied, so later changes to the caller's array do not change results.
            Array.Copy(xyzWeight, 0, m_wxyz, 0, xyzWeight.Length);
            return true;
        }

        /// <summary>
        /// 1/3倍频程的x坐标数据.
        /// 
        /// float[]  xdata = new float[m_nOctaveNum+1]; 最后一个数据为-20000，已用作判断终止.
        /// </summary>
        /// <param name="xdata">输出参数，输出x数据 </param>
        /// <returns>xdata数据的大小</returns>
        public int GetXValue(out float[] xdata)
        {
            xdata = new float[m_nOctaveNum + 1];
            for (int i = 0; i < m_nOctaveNum; i++)
            {
                xdata[i] = m_Freq[i];
            }

            // This sentinel follows the 23 centres so that callers can scan until they reach it;
            // the returned count of 24 includes it.
            xdata[m_nOctaveNum] = -20000;

            return m_nOctaveNum + 1;
        }

        /// <summary>
        /// 获取默认y加权系数
        /// </summary>
        /// <param name="type">y轴加权系数类型</param>
        /// <param name="w">y的每个倍频程的加权系数数组</param>
        /// <returns>加权系数组的长度 =0失败 </returns>
        public int GetDefaultWeightValue(int type, out float[] w)
        {
            int nLen = 0;
            float[] wdUppy_4 = new float[] { 0.418f, 0.459f, 0.477f, 0.482f, 0.484f, 0.494f, 0.531f, 0.631f, 0.804f, 0.967f, 1.039f, 1.054f, 
            1.036f, 0.988f, 0.902f, 0.768f, 0.636f, 0.513f, 0.405f, 0.314f, 0.246f, 0.186f, 0.132f };

            float[] wdUppz_4 = new float[] { 0.843f, 0.929f, 0.972f, 0.991f, 1.000f, 1.007f, 1.012f, 1.017f, 1.022f, 1.024f, 1.013f, 0.974f,
            0.891f, 0.766f, 0.647f, 0.512f, 0.409f, 0.325f, 0.256f, 0.199f, 0.156f, 0.118f, 0.0844f };

            float[] wdUppz_2 = new float[] { 0.853f, 0.944f, 0.992f, 1.011f, 1.008f, 0.968f, 0.890f, 0.776f, 0.642f, 0.512f, 0.409f, 0.323f, 
            0.253f, 0.212f, 0.161f, 0.125f, 0.100f, 0.080f, 0.0632f, 0.0494f, 0.0388f, 0.0295f, 0.0211f };

            // Each table has 23 entries in m_Freq order; types 0, 1 and 2 pick the three curves,
            // and any other type gives null with length 0.
            switch (type)
            {
                case 0:
                    w = wdUppz_2;
                    nLen = w.Length;
                    break;
                case 1:
                    w = wdUppy_4;
                    nLen = w.Length;
                    break;
                case 2:
                    w = wdUppz_4;
                    nLen = w.Length;
                    break;
                default:
                    w = null;
                    break;
            }

            return nLen;
        }

        /// <summary>
        /// 进行加权计算，调用9个倍频程算法得到每个轴的倍频程RMS
        /// </summary>
        /// <param name="sourceData">大小为9的数组,按照9个轴来填</param>
        /// <param name="desData">输出参数,与sourceData同,每个轴最后一个数据为该轴的加权值</param>
        /// <param name="av">输出参数,大小为3，记录计算出来的xyz三轴的加权值</param>
        /// <param name="asum">输出参数，总的振动强度</param>
        /// <returns>计算成功返回true,否则返回false</returns>
        public bool CalData(float[][] sourceData, out float[][] desData, out float[] av, out float asum)
        {
            //加权
            float a;
            float[] b;
            desData = null;
            av = null;
            asum = 0;

            // m_SampleFreq is zero until SetParam sets it, so earlier calls fail here; on failure
            // desData and av stay null and asum stays zero.
            if (m_SampleFreq < 230.4)
            {
                return false;
            }

            if (sourceData.GetLength(0) != 9)
            {
                return false;
            }

            a = 0;

            desData = new float[9][];

            b = new float[9];
            av = new float[3];

            for (int i = 0; i < 9; i++)
            {
                // Band j is scaled by the channel's weight j and the bands are combined as a
                // root-sum-square: with weights of 1 and band RMS values 3 and 4 (others zero),
                // b[i] = 5.
                m_ai[i].CalOctaveRMS(m_FreqStart, m_FreqEnd, sourceData[i], out desData[i]);
                b[i] = 0;
                for (int j = 0; j < m_nOctaveNum; j++)
                {
                    a = m_weight[i][j] * desData[i][j];
                    b[i] += a * a;
                }
                b[i] = (float)Math.Sqrt(b[i]);
            }

            asum = 0;
            // Channels i*3 to i*3+2 form axis i. Squares are added to asum before av[i] takes its
            // square root, so asum is the root-sum-square of all nine scaled channel values; for
            // example, av values 3 and 4 give an asum of 5.
            for (int i = 0; i < 3; i++)
            {
                av[i] = 0;
                for (int j = 0; j < 3; j++)
                {
                    a = m_wxyz[i * 3 + j] * b[i * 3 + j];
                    a *= a;
                    av[i] += a;
                }

                asum = asum + av[i];
                av[i] = (float)Math.Sqrt(av[i]);
            }
            asum = (float)Math.Sqrt(asum);

            for (int i = 0; i < 9; i++)
            {
                // Each channel's output row receives its combined value b[i] in the slot after the
                // last band.
                desData[i][m_nOctaveNum] = b[i];
            }

            return true;
        }

        /// <summary>
        /// 根据振动值获取颜色索引
        /// </summary>
        /// <param name="dbValue">Awz</param>
        /// <returns>uColor</returns>
        public static int GetShakeFeeling(double dbValue)
        {
            int colorIndex = 0;
            // The thresholds alternate between < and <=, so boundary values land differently: 0.63
            // gives 38479, both 0.8 and 1.0 give 38481, and anything above 2.5 gives 38486.
            if (dbValue < 0.315)
            {
                colorIndex = 38477;
            }
            else if (dbValue < 0.5)
            {
                colorIndex = 38478;
            }
            else if (dbValue <= 0.63)
            {
                colorIndex = 38479;
            }
            else if (dbValue < 0.8)
            {
                colorIndex = 38480;
            }
            else if (dbValue <= 1)
            {
                colorIndex = 38481;
            }
            else if (dbValue < 1.25)
            {
                colorIndex = 38482;
            }
            else if (dbValue <= 1.6)
            {
                colorIndex = 38483;
            }
            else if (dbValue < 2)
            {
                colorIndex = 38484;
            }
            else if (dbValue <= 2.5)
            {
                colorIndex = 38485;
            }
            else
            {
                colorIndex = 38486;
            }

            return colorIndex;
        }

    };
}
