/*
 * Removes listed frequencies from a sampled signal by flattening their spectral peaks.
 * SetParamToAlg must supply the list before MathCal runs. MathCal takes the FFT of each block,
 * puts the magnitudes around each peak bin and its mirror bin on a straight line while keeping
 * phase, then inverts with KKFFT and writes back the real part.
 */
using System;
using System.Collections.Generic;


namespace Algorithm
{
    class MathFreqDatasClear//频域消除
    {
        /// <summary>
        /// Frequencies in the same unit as sampleFreq, read again for every block.
        /// </summary>
        private List<float> m_ListFreqDatas; //消除点组成

        FFT m_FFT;
        KKFFT m_KKFFT;

        public MathFreqDatasClear()
        {
            m_FFT = new FFT();
            m_KKFFT = new KKFFT();
        }
        public void SetParamToAlg(List<float> lst)
        {
            this.m_ListFreqDatas = lst;
        }
        public bool MathCal(float sampleFreq, int datasLength, float[] sourceDatas, ref float[] resultDatas, int q = 2)
        {
            int num;
            resultDatas = new float[datasLength];
            // Block length is half the sample rate, e.g. 1000 Hz gives 500 samples.
            int FFTLength = (int)sampleFreq / 2; //fft变换长度

            if (datasLength < FFTLength)
                return false;

            num = datasLength / FFTLength;
            float[] d0 = new float[FFTLength];
            fcomplex[] d = new fcomplex[FFTLength];

            // One pass per whole block plus a last block aligned to the signal's end, which
            // overlaps the previous block to cover any remainder.
            for (int i = 0; i < num + 1; i++)
            {
                if (i < num)
                    Array.Copy(sourceDatas, i * FFTLength, d0, 0, FFTLength);
                else
                    Array.Copy(sourceDatas, datasLength - FFTLength, d0, 0, FFTLength);
                this.m_FFT.fft(d0.Length, d0);

                this.m_FFT.GetSpec(d);

                for (int id = 0; id < m_ListFreqDatas.Count; id++)
                {
                    // Rounded bin minus one, e.g. 50 Hz with 500 points at 1000 Hz gives 25, so m
                    // is 24. Below 2 the search would start before index 0, so the call fails.
                    int m = DoubleToInt(this.m_ListFreqDatas[id] * FFTLength / sampleFreq) - 1;
                    if (m < 2)
                        return false;

                    double fsF = CalComplexAbs(d[m - 2]);
                    int j = 0;
                    for (int k = m - 2; k <= m + 2; k++)
                    {
                        if (CalComplexAbs(d[k]) > fsF)
                        {
                            fsF = CalComplexAbs(d[k]);
                            j = k - (m - 2);
                        }
                    }

                    // p is the strongest of bins m-2..m+2, and n is its mirror bin in the
                    // conjugate half.
                    int p = m - 2 + j;
                    int n = FFTLength - p;
                    CalLinerInsert(p, q, d);
                    CalLinerInsert(n, q, d);
                }

                this.m_KKFFT.kkifft(d.Length, d);

                this.m_KKFFT.GetReal(d0);

                if (i < num)
                    Array.Copy(d0, 0, resultDatas, i * FFTLength, FFTLength);
                else
                    Array.Copy(d0, 0, resultDatas, datasLength - FFTLength, FFTLength);
            }

            return true;
        }
        //float转int类型
        private int DoubleToInt(double f)
        {
            // Rounds half away from zero: 2.5 gives 3, -2.5 gives -3, 2.46 gives 2.
            int j = 0;
            if (f > 0)
                j = (int)(f * 10.0 + 5) / 10;
            else if (f < 0)
                j = (int)(f * 10.0 - 5) / 10;
            return j;
        }

        //线性插值
        private void CalLinerInsert(int u, int q, fcomplex[] fdata)
        {
            // Bins whose window of q on either side falls outside the array are left unchanged.
            if (u - q < 0)
            {
                return;
            }

            if (u + q <= fdata.Length - 1)
            {
                double d1 = CalComplexAbs(fdata[u - q]);
                double d2 = CalComplexAbs(fdata[u + q]);
                int i = 2 * q + 1;
                // With q of 2, d is a quarter of the step from bin u-2 to u+2, so bins u-1, u and
                // u+1 get d1+d, d1+2d and d1+3d.
                double d = (d2 - d1) / (i - 1);
                for (int j = 1; j <= 2 * q - 1; j++)
                {
                    double mag = CalComplexAbs(fdata[u - q + j]);
                    // A zero bin has no phase to keep, so the target magnitude goes into its real
                    // part.
                    if (mag == 0)
                    {
                        fdata[u - q + j].re = (float)(d1 + j * d);
                        continue;
                    }
                    double scale = (d1 + j * d) / mag;
                    fdata[u - q + j].re = (float)(fdata[u - q + j].re * scale);
                    fdata[u - q + j].im = (float)(fdata[u - q + j].im * scale);
                }
            }
        }

        //复数求模
        private double CalComplexAbs(fcomplex fc)
        {
            return Math.Sqrt(fc.re * fc.re + fc.im * fc.im);
        }
    }
}
