/*
 * Computes, for each FFT line, the ratio of the combined X/Y/Z response magnitude to the force
 * spectrum from four time blocks, and builds upper and lower threshold lines from a few frequency
 * points. SetParams must run first: it sizes every buffer to the FFT length, fills the four window
 * tables and configures the four averagers. Each CalcInertance call sends every channel through
 * the shared FFT object and one shared time buffer, averages it in its own RealAverage, then
 * divides line by line. BackBlock and ResetAvetimes act on all four averagers together, so the
 * channels stay in step. CalcThreshold is static and uses no instance state.
 */
using System;

namespace Algorithm
{
    public class HammerTest
    {
        int m_nfft;	    //FFT点数

        float m_fs;	//采样频率

        int m_nSpectrumType;        //谱类型

        int m_nMaxAverageCount;	    //平均次数

        /// <summary>
        /// Set by each CalcInertance call and cleared by GetAveCount when it reports the maximum
        /// count.
        /// </summary>
        bool m_bisUseCalcInertance; //是否使用了惯性算法
        FFT m_fft;		//FFT
        RealAverage m_Xave;	//惯性算法X平均
        RealAverage m_Yave;	//惯性算法Y平均
        RealAverage m_Zave;	//惯性算法Z平均
        RealAverage m_Fave;	//惯性算法F平均

        WIN_TYPE m_nXWintype;	//X窗类型
        WIN_TYPE m_nYWintype;     //Y窗类型
        WIN_TYPE m_nZWintype;	//Z窗类型
        WIN_TYPE m_nFWintype;			//F窗类型

        AVERAGE_TYPE m_nAvetype;	//平均方式

        float[] m_pXWincoef;		//X权系数
        float[] m_pYWincoef;		//Y权系数
        float[] m_pZWincoef;		//Z权系数
        float[] m_pFWincoef;		//F权系数

        float[] m_pXFFT;		//X频谱指针
        float[] m_pYFFT;		//Y频谱指针
        float[] m_pZFFT;		//Z频谱指针
        float[] m_pFFFT;		//F频谱指针
        /// <summary>
        /// One time buffer serves all four channels in CalcSpec, so the channel calculations run
        /// one after another and never overlap.
        /// </summary>
        float[] m_ptimetmp; //时域临时数据

        /// <summary>
        /// Returned by CalcInertance; the same array is overwritten on every call, so callers that
        /// keep a result must copy it.
        /// </summary>
        float[] m_pbuffer;	//结果指针
        public HammerTest()
        {
            // Every buffer stays null until SetParams runs, so CalcInertance cannot be used before
            // SetParams.
            m_nfft = 0;
            m_pXWincoef = null;
            m_pYWincoef = null;
            m_pZWincoef = null;
            m_pFWincoef = null;
            m_pXFFT = null;
            m_pZFFT = null;
            m_pYFFT = null;
            m_pFFFT = null;
            m_ptimetmp = null;
            m_pbuffer = null;

            m_fs = 1000;

            m_Xave = new RealAverage();
            m_Yave = new RealAverage();
            m_Zave = new RealAverage();
            m_Fave = new RealAverage();
            m_fft = new FFT();

            m_nXWintype = WIN_TYPE.WIN_TYPE_RECTANGLE;
            m_nYWintype = WIN_TYPE.WIN_TYPE_RECTANGLE;
            m_nZWintype = WIN_TYPE.WIN_TYPE_RECTANGLE;
            m_nFWintype = WIN_TYPE.WIN_TYPE_RECTANGLE;

            m_nAvetype = AVERAGE_TYPE.AVERAGE_MODE_NONE;

            m_nSpectrumType = 0;
        }


        public void SetParams(int nFFT, float fs, 
        WIN_TYPE nXWintype, 
        WIN_TYPE  nYWintype, 
        WIN_TYPE nZWintype,
        WIN_TYPE nFWintype,
        AVERAGE_TYPE nAvetype, 
            float fexpvalue, int nMaxAverageCount, int nSpectrumType, double fPara1 = 0, double fPara2 = 0.99, float fltExp = -3)
        {
            m_nfft = nFFT;

            m_fs = fs;

            m_nXWintype = nXWintype;
            m_nYWintype = nYWintype;
            m_nZWintype = nZWintype;
            m_nFWintype = nFWintype;

            m_nAvetype = nAvetype;

            m_nSpectrumType = nSpectrumType;

            // CreateBuffer reuses an array that already has the FFT length and zeroes it, so
            // calling SetParams again with the same nFFT allocates nothing.
            CreateBuffer(ref m_pbuffer);
            CreateBuffer(ref m_pXWincoef);
            // fPara1, fPara2 and fltExp are passed unchanged to all four windows; only the window
            // type differs between channels.
            WindowCoef.GetWindowCoef(m_pXWincoef, nXWintype, fPara1, fPara2, fs, fltExp, true);

            CreateBuffer(ref m_pYWincoef);
            CreateBuffer(ref m_pZWincoef);

            WindowCoef.GetWindowCoef(m_pYWincoef, nYWintype, fPara1, fPara2, fs, fltExp, true);
            WindowCoef.GetWindowCoef(m_pZWincoef, nZWintype, fPara1, fPara2, fs, fltExp, true);


            CreateBuffer(ref m_pFWincoef);
            CreateBuffer(ref m_pXFFT);
            CreateBuffer(ref m_pYFFT);
            CreateBuffer(ref m_pZFFT);

            CreateBuffer(ref m_pFFFT);

            CreateBuffer(ref m_ptimetmp);

            WindowCoef.GetWindowCoef(m_pFWincoef, nFWintype, fPara1, fPara2, fs, fltExp, true);


            // All four averagers get the same mode, maximum count and exponent, so their counts
            // advance together and the X count can stand for all of them.
            m_Xave.SetAttribute(m_nfft, nAvetype, nMaxAverageCount, fexpvalue);
            m_Yave.SetAttribute(m_nfft, nAvetype, nMaxAverageCount, fexpvalue);
            m_Zave.SetAttribute(m_nfft, nAvetype, nMaxAverageCount, fexpvalue);
            m_Fave.SetAttribute(m_nfft, nAvetype, nMaxAverageCount, fexpvalue);

            m_nMaxAverageCount = nMaxAverageCount;

            // Clears accumulated averages so that blocks taken under the old settings are not
            // mixed with new ones.
            ResetAvetimes();

        }


        /// <summary>
        /// 创建或清空缓冲区
        /// </summary>
        /// <param name="buffer"></param>
        protected void CreateBuffer(ref float[] buffer)
        {
            // A missing array or one of the wrong length is replaced by a new zeroed array of
            // m_nfft floats; otherwise the existing array is cleared in place.
            if (buffer == null || buffer.Length != m_nfft)
            {
                buffer = new float[m_nfft];
               
            }else
                Array.Clear(buffer, 0, buffer.Length);
        }


        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="pXdata"></param>
        /// <param name="pYdata"></param>
        /// <param name="pZdata"></param>
        /// <param name="pFdata"></param>
        /// <returns></returns>
        public float[] CalcInertance(float[] pXdata, float[] pYdata, float[] pZdata, float[] pFdata)
        {
            // Every channel is required; if any input is null the call returns null before any
            // averager is touched.
            if ((pXdata == null) || (pFdata == null) || (pYdata == null) || (pZdata == null))
            {
                return null;
            }

            if (pXdata != null)
            {
                CalcSpec(m_Xave, (int)m_nXWintype, m_pXWincoef, pXdata, m_pXFFT);
            }

            if (pFdata != null)
            {
                // The force channel passes bisforce as true, so its DC component is kept and only
                // the window is applied.
                CalcSpec(m_Fave, (int)m_nFWintype, m_pFWincoef, pFdata, m_pFFFT, true);
            }

            if (pYdata != null)
            {
                CalcSpec(m_Yave, (int)m_nYWintype, m_pYWincoef, pYdata, m_pYFFT);
            }

            if (pZdata != null)
            {
                CalcSpec(m_Zave, (int)m_nZWintype, m_pZWincoef, pZdata, m_pZFFT);
            }
            m_bisUseCalcInertance = true;
            // When the X averager reads zero after this block, all four averagers are reset
            // together; the flag set above lets GetAveCount report the maximum count for this
            // block.
            if (m_Xave.GetAverageCount() == 0)
                ResetAvetimes();
            return CalcInertance();
        }


        /// <summary>
        /// 获取平均次数
        /// </summary>
        /// <returns></returns>
        public int GetAveCount()
        {
            // A nonzero X count is returned directly; a zero count right after CalcInertance is
            // reported once as m_nMaxAverageCount, and later calls return zero.
            if (m_Xave.GetAverageCount() != 0)
                return m_Xave.GetAverageCount();
            if (m_bisUseCalcInertance == true)
            {
                m_bisUseCalcInertance = false;
                return m_nMaxAverageCount;
            }
            return m_Xave.GetAverageCount();
        }



        /// <summary>
        /// 计算频谱
        /// </summary>
        /// <param name="ave"></param>
        /// <param name="nwintype"></param>
        /// <param name="pWincoef"></param>
        /// <param name="pdata"></param>
        /// <param name="pFFT"></param>
        private void CalcSpec(RealAverage ave, int nwintype, float[] pWincoef, float[] pdata, float[] pFFT, bool bisforce = false)
        {
            // Only the first m_nfft samples are used; a shorter input makes Array.Copy throw.
            Array.Copy(pdata,0, m_ptimetmp, 0, m_nfft);

            if (!bisforce)
            {
                CommonFunc.MoveDC(m_ptimetmp, m_nfft);
            }
            CommonFunc.AddWin(m_ptimetmp, pWincoef, m_nfft);
            m_fft.fft(m_nfft, m_ptimetmp);
            m_fft.GetAmple(pFFT);
            // The raw amplitude goes into the averager, the averaged result is written back over
            // pFFT, and that array is then converted in place to the chosen spectrum type.
            ave.SetOrginalData(pFFT);
            ave.GetAverageData(pFFT);
            Spectrum.CalSpectrum(m_nSpectrumType, pFFT, m_nfft, 0, m_fs, nwintype);
        }


        /// <summary>
        /// 计算惯性性
        /// </summary>
        /// <returns></returns>
        private float[] CalcInertance()
        {
            double f;
            // The buffer is cleared first so that lines skipped below hold zero rather than the
            // previous call's result.
            for (int i = 0; i < m_nfft;i++)
            m_pbuffer[i] = 0;
            for (int i = 0; i < m_nfft; i++)
            {
                // Sum of squared amplitudes; for example X=3, Y=4, Z=0 gives 25, and with F=2 the
                // line becomes sqrt(25)/2 = 2.5.
                f = m_pXFFT[i] * m_pXFFT[i] + m_pYFFT[i]
                    * m_pYFFT[i] + m_pZFFT[i] * m_pZFFT[i];

                // A force amplitude below 1e-20 leaves the line at zero instead of dividing by a
                // near-zero value.
                if (m_pFFFT[i] < 1e-20)
                {
                    continue;
                }
                m_pbuffer[i] = (float)Math.Sqrt(f) / m_pFFFT[i];
            }

            return m_pbuffer;
        }

        /// <summary>
        /// 后退一块
        /// </summary>
        public void BackBlock()
        {
            // Steps every averager back together, so the four channels keep the same block count.
            m_Xave.RebackData();
            m_Yave.RebackData();
            m_Zave.RebackData();
            m_Fave.RebackData();
        }

        /// <summary>
        /// 重设平均次数
        /// </summary>
        public void ResetAvetimes()
        {
            m_Xave.ResetAverage();
            m_Yave.ResetAverage();
            m_Zave.ResetAverage();
            m_Fave.ResetAverage();
        }


        /// <summary>
        /// 计算阈值
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="nfft"></param>
        /// <param name="pfreq"></param>
        /// <param name="pup"></param>
        /// <param name="pdn"></param>
        public static void CalcThreshold(float fs, int nfft, float[] pfreq, float[] pup, float[] pdn,
           out float[] pUpline, out float[] pDnline)
        {
            // Both outputs stay null on bad input; otherwise the input arrays are sorted in place
            // and two threshold lines are produced, one value per FFT line.
            int count = 0;	//函数点数
            int length = 0;	//频率总长度
            float tmp;		//临时变量
            int i, j;		//中间
            pUpline = null;
            pDnline = null;
            if ((pfreq == null) || (pup == null) )
            {
                return;
            }
            
            // At least two points are needed, and all three arrays must have the same length.
            if ((pdn == null) || (pfreq.Length < 2) || (pdn.Length != pfreq.Length) || (pfreq.Length != pup.Length))
            {
                return;
            }

            count = pfreq.Length;
            //排序
            float tmpup, tmpdn;
            for (i = 0; i < count; i++)
            {
                // A frequency above fs/2.56 ends the call with both outputs null, possibly after
                // the inputs have been partly reordered.
                if (pfreq[i] > fs / 2.56f)
                    return;
                // Exchange sort by frequency; the matching up and down values are swapped with it,
                // so each point keeps its own thresholds.
                for (j = i + 1; j < count; j++)
                {
                    if (pfreq[i] < pfreq[j])
                    {
                        continue;
                    }
                    tmp = pfreq[i];
                    tmpup = pup[i];
                    tmpdn = pdn[i];

                    pfreq[i] = pfreq[j];
                    pup[i] = pup[j];
                    pdn[i] = pdn[j];

                    pfreq[j] = tmp;
                    pup[j] = tmpup;
                    pdn[j] = tmpdn;
                }
            }

            float deltafreq = fs / nfft;
            int[] poff = new int[count];
            //计算每个频率指向的点数
            for (i = 0; i < count; i++)
            {
                poff[i] = (int)(pfreq[i] / deltafreq);
            }
            //去掉相同频率点的多余点
            for (i = 0; i < count; i++)
            {
                // A line equal to the one before it is pushed up by one, so neighbouring points do
                // not share a line.
                if (i > 0)
                {
                    if (poff[i] == poff[i - 1])
                    {
                        poff[i]++;
                    }
                }
            }
            // Number of lines up to fs/2.56, plus line zero; nfft=1024 gives 102400/256+1 = 401.
            length = nfft * 100 / 256 + 1;
            pUpline = new float[length];
            pDnline = new float[length];

            //将小于最小频率点的阈值全部赋值为最小频率点处的阈值
            for (j = 0; j <= poff[0]; j++)
            {
                // Lines from zero up to the first point take the first point's thresholds
                // unchanged.
                pUpline[j] = pup[0];
                pDnline[j] = pdn[0];
            }

            //将大于最大频率点的阈值全部赋值为最大频率点处的阈值
            for (j = poff[count - 1] + 1; j < length; j++)
            {
                // Lines after the last point keep the last point's thresholds.
                pUpline[j] = pup[count - 1];
                pDnline[j] = pdn[count - 1];
            }

            //将拟合出的阈值点
            for (i = 0; i < count - 1; i++)
            {
                // Each segment is linearly interpolated between its two points on line indices,
                // ending at the next point's value unless that point lies past the last line.
                float upslop = (pup[i + 1] - pup[i]) / (poff[i + 1] - poff[i]);
                float dnslop = (pdn[i + 1] - pdn[i]) / (poff[i + 1] - poff[i]);
                for (j = poff[i] + 1; j <= poff[i + 1] && j < length; j++)
                {
                    pUpline[j] = pup[i] + upslop * (j - poff[i]);
                    pDnline[j] = pdn[i] + dnslop * (j - poff[i]);
                }
            }
        }
    }
}
