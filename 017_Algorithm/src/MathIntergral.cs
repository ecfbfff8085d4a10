/*
 * Takes a complex spectrum stored as interleaved real and imaginary floats, zeroes a band of bins,
 * and writes the result back in the same interleaved layout. It then integrates or differentiates
 * in the frequency domain by dividing or multiplying each bin by its angular frequency.
 * CalIntergral does the work, and FillComplex only unpacks the input pairs into fcomplex values.
 * Bins 1 to nDataCount/2 are treated as positive frequencies and bin nDataCount - i as the
 * matching negative frequency, so nDataCount must equal the number of complex bins.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public class MathIntergral
    {
        /// <summary>
        /// 积分运算
        /// </summary>
        /// <param name="nDataCount">源数据长度</param>
        /// <param name="pdSrcData">源数据</param>
        /// <param name="nDifferentialTime">控制作用 
        /// 1  先进行高通滤波，再进行1阶积分运算
        /// 2  先进行高通滤波，再进行2阶积分运算
        /// -1  先进行低通滤波，再进行1阶导数运算
        /// -2  先进行低通滤波，再进行2阶导数运算
        /// 其他  不进行运算，输出为零
        /// </param>
        /// <param name="dSampleFreq">采样频率</param>
        /// <param name="dCutoffFreq">截止频率</param>
        /// <param name="df">频率分辨率</param>
        /// <param name="pdFFTResult">输出变量</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CalIntergral(int nDataCount, float[] pdSrcData, 
            int nDifferentialTime, float dSampleFreq, float dCutoffFreq, 
            float df, ref float[] pdFFTResult)
        {
            int i;
            fcomplex[] Z;
            //自动判定输入数据的合法性
            if (pdSrcData == null)
            {
                return false;
            }
            if (pdSrcData.Length == 0)
            {
                return false;
            }            
            // Only null or empty input returns false. The caller must make pdSrcData hold
            // 2*nDataCount floats and pdFFTResult at least as many, because neither length is
            // checked.
            Z = FillComplex(pdSrcData);           

            int nCutoff;
            //转化为FFT长度点数
            if (nDifferentialTime > 0)
            {
                // Converts the cutoff from Hz to a bin index, rounding up and adding one so the
                // bin holding the cutoff is removed too. For example, fs=1000, N=1024, fc=10 gives
                // 10.24, the ceiling is 11, plus 1 is 12, so bins 0-11 and their mirrors are
                // zeroed.
                dCutoffFreq = (int)(Math.Ceiling((double)(dCutoffFreq / dSampleFreq * nDataCount)) + 1);
            }
            else if (nDifferentialTime < 0)
            {
                // For differentiation the index rounds down. The same numbers give bin 10, so bins
                // 10 through 1014 are zeroed and only 0-9 and 1015-1023 remain.
                dCutoffFreq = (int)Math.Floor((double)(dCutoffFreq / dSampleFreq * nDataCount));
            }
            // When nDifferentialTime is 0 the value is still in Hz here, but it is never used
            // afterwards.
            dCutoffFreq = Math.Min(dCutoffFreq, nDataCount + 1);
            dCutoffFreq = Math.Max(dCutoffFreq, 0f);
            if (nDifferentialTime > 0)
            {
                //高通滤波
                for (i = 0; i < dCutoffFreq; i++)
                {
                    Z[i].re = 0.0f;
                    Z[i].im = 0.0f;
                    // The modulo maps bin 0 to itself, so DC is cleared once; every other index
                    // reaches its mirrored negative-frequency bin.
                    Z[(nDataCount - i) % nDataCount].re = 0.0f;
                    Z[(nDataCount - i) % nDataCount].im = 0.0f;
                }
            }
            else if (nDifferentialTime < 0)
            {
                //低通滤波
                nCutoff = (int)dCutoffFreq;
                for (i = nCutoff; i < nDataCount / 2 + 1; i++)
                {
                    Z[i].re = 0.0f;
                    Z[i].im = 0.0f;
                    Z[(nDataCount - i) % nDataCount].re = 0.0f;
                    Z[(nDataCount - i) % nDataCount].im = 0.0f;
                }
            }

            double g;
            fcomplex[] Zd;
            Zd = new fcomplex[nDataCount];

            int DifferentialTime;
            float s0,s1;
            
            // Bin i has angular frequency i·g, so df must match the real bin spacing for the
            // scaling to be correct.
            g = 2*Math.PI * df;  //欧米伽
            DifferentialTime = nDifferentialTime;
            switch (DifferentialTime)
            {
                // Zd starts all zero, so order 0 or any unlisted value gives an all-zero output
                // while still returning true. Bin 0 is never written, so DC is always zero in the
                // result.
                case 0:
                    break;
                case 1:         //1阶积分
                    // Dividing by jω gives re = im/ω and im = -re/ω, and the mirrored bins use -ω,
                    // which flips both signs. For even nDataCount the last pass has i equal to
                    // nDataCount - i, so the second assignment wins at the Nyquist bin.
                    for (i = 1; i < nDataCount / 2+1; i++)
                    {
                        s1 = (float)(Z[i].im / (i * g));
                        s0 = - (float)(Z[i].re / (i * g));
                        Zd[i].re = s1;
                        Zd[i].im = s0;                       
                        
                        s1 = - (float)(Z[nDataCount - i].im / (i * g));
                        s0 = (float)(Z[nDataCount - i].re / (i * g));
                        Zd[nDataCount - i].re = s1;
                        Zd[nDataCount - i].im = s0;
                    }
                    break;
                case 2:        //2阶积分
                    // Dividing by (jω)², which is -ω², negates and scales both parts the same way
                    // in both halves.
                    for (i = 1; i < nDataCount / 2+1; i++)
                    {
                        s1 = - (float)(Z[i].re / ((i * g) * (i * g)));
                        s0 = - (float)(Z[i].im / ((i * g) * (i * g)));
                        Zd[i].re = s1;
                        Zd[i].im = s0;

                        s1 = - (float)(Z[nDataCount - i].re / ((i  * g) * (i * g)));
                        s0 = - (float)(Z[nDataCount - i].im / ((i  * g) * (i * g)));
                        Zd[nDataCount - i].re = s1;
                        Zd[nDataCount - i].im = s0;
                    }
                    break;
                case -1:        //1阶导数
                    // Multiplying by jω gives re = -im·ω and im = re·ω, with both signs flipped
                    // for the mirrored bins.
                    for (i = 1; i < nDataCount / 2+1; i++)
                    {
                        s1 = - (float)(Z[i].im * (i * g));
                        s0 = (float)(Z[i].re * (i  * g));
                        Zd[i].re = s1;
                        Zd[i].im = s0;                        

                        s1 = (float)(Z[nDataCount - i].im * (i * g));
                        s0 = - (float)(Z[nDataCount - i].re * (i * g));
                        Zd[nDataCount - i].re = s1;
                        Zd[nDataCount - i].im = s0;
                    }
                    break;
                case -2:        //2阶导数
                    // Multiplying by (jω)² negates both parts and scales them by ω².
                    for (i = 1; i < nDataCount / 2+1; i++)
                    {                        
                        s1 = - (float)(Z[i].re * ((i  * g) * (i  * g)));
                        s0 = - (float)(Z[i].im * ((i  * g) * (i  * g)));
                        Zd[i].re = s1;
                        Zd[i].im = s0; 
                        
                        s1 = - (float)(Z[nDataCount - i].re * ((i * g) * (i * g)));
                        s0 = - (float)(Z[nDataCount - i].im * ((i * g) * (i * g)));
                        Zd[nDataCount - i].re = s1;
                        Zd[nDataCount - i].im = s0;
                    }
                    break;
            }
            // pdFFTResult is filled in place and is not reallocated.
            for (i = 0; i < nDataCount; i++)
            {
                pdFFTResult[2 * i] = Zd[i].re;
                pdFFTResult[2 * i + 1] = Zd[i].im;
            }
            return true;
        }

        /// <summary>
        /// Pairs consecutive floats into complex values; a trailing odd float is dropped by the
        /// integer division.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static fcomplex[] FillComplex(float[] fltData)
        {
            fcomplex[] fltResult;
            int  i;
            fltResult = new fcomplex[(fltData.Length / 2)];
            for (i = 0; i < fltResult.Length; i++)
            {
                fltResult[i].re = fltData[2 * i];
                fltResult[i].im = fltData[2 * i + 1];
            }
            return fltResult;
        }
    }
}
