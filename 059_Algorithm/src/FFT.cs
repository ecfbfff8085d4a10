/*
 * Runs a real-input FFT through a native rfftw plan and keeps the result as a full,
 * conjugate-mirrored array of complex bins. Callers read that array back as real, imaginary,
 * amplitude, phase or raw spectrum. fft and SetfComplexData both go through AllocBuffer, which
 * rebuilds buffers and plan only when the point count changes. SetCalFFTPlan instead borrows
 * arrays and a plan from the caller. Each getter returns false without writing when no spectrum is
 * held or the target array is shorter than the point count.
 */
using System;
using System.Runtime.InteropServices;


namespace Algorithm
{
    public class FFT
    {
        protected int m_nDataCount;	    //输入数据的点数
        /// <summary>
        /// True when buffers and plan were handed in through SetCalFFTPlan; Releasefftw then drops
        /// the references but does not destroy that plan.
        /// </summary>
        protected bool m_bUseExtern;

        protected double[] m_aRealInput;	//实数，输入数据
        /// <summary>
        /// Receives rfftw_one's packed output: real parts of bins 0 to n/2 at their own index, and
        /// the imaginary part of bin i at index n-i.
        /// </summary>
        protected double[] m_aRealOutput;	//复数，FFT运算结果
        protected fcomplex[] m_aplxData;  //傅里叶变换结果
        protected IntPtr m_pplan;
        /// <summary>
        /// DLL上公开的作快速傅里叶变换的函数简单介绍
        /// </summary>
        /// <param name="handle">调用 rfftw_create_plan函数得到的m_pplan指针 </param>
        /// <param name="RealInput">待做 FFT的源数据数组</param>
        /// <param name="RealOutput">FFT运算结果数组</param>
        [DllImport("RFFTW2dll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static void rfftw_one(IntPtr handle, double[] RealInput, double[] RealOutput);

        /// <summary>
        /// 创建m_pplan的方法
        /// </summary>
        /// <param name="nDataCount">输入数据个数</param>
        /// <param name="direction">FFTW_FORWARD or FFTW_BACKWARD</param>
        /// <param name="nFLag">binary parameters</param>
        /// <returns></returns>
        [DllImport("RFFTW2dll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr rfftw_create_plan(int nDataCount, int direction, int nFLag);

        /// <summary>
        /// 释放m_pplan的方法
        /// </summary>
        /// <param name="handle"></param>
        [DllImport("RFFTW2dll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static void rfftw_destroy_plan(IntPtr handle);

        /// <summary>
        /// 傅里叶变换的方法，运行完后以复数数组的形式存储了快速傅里叶变换的结果
        /// </summary>
        /// <param name="nDataCount"></param>
        /// <param name="xr"></param>
        /// <returns></returns>
        public bool fft(int nDataCount, float[] xr)
        {
            int i;
            double N;

            // A zero count leaves empty buffers and returns false below; xr must hold at least
            // nDataCount values or the copy loop throws.
            AllocBuffer(nDataCount);
            if (m_nDataCount <= 0)
                return false;
            if (m_aplxData == null)
                return false;
            if (m_aRealOutput == null)
                return false;
            if (m_aRealInput == null)
                return false;

            for (i = 0; i < m_nDataCount; i++)
            {
                m_aRealInput[i] = xr[i];
            }

            rfftw_one(m_pplan, m_aRealInput, m_aRealOutput);

            // Dividing by n/2 makes a sinusoid's amplitude appear directly in its bin: for n = 8
            // and cos(2πt/8), bin 1 comes out 4 and becomes 1. Bin 0 is divided the same way, so a
            // constant 1 gives 2, twice the mean.
            N = m_nDataCount / 2.0;
            for (i = 0; i < m_nDataCount; i++)
            {
                m_aRealOutput[i] /= N;
            }

            m_aplxData[0].re = (float)m_aRealOutput[0];
            m_aplxData[0].im = 0;

            // For even n the Nyquist bin n/2 is purely real and has no imaginary slot in the
            // packed output.
            if (m_nDataCount % 2 == 0)
            {
                m_aplxData[m_nDataCount / 2].re =
                    (float)m_aRealOutput[m_nDataCount / 2];
                m_aplxData[m_nDataCount / 2].im = 0;
            }

            // Bins 1 to (n+1)/2-1 are filled from the packed output and mirrored as conjugates
            // into n-i; for n = 8 that pairs i = 1..3 with 7..5.
            for (i = 1; i < (m_nDataCount + 1) / 2; i++)
            {
                m_aplxData[i].re = (float)m_aRealOutput[i];
                m_aplxData[i].im = (float)m_aRealOutput[m_nDataCount - i];
                m_aplxData[m_nDataCount - i].re = (float)m_aRealOutput[i];
                m_aplxData[m_nDataCount - i].im =
                    (float)(-m_aRealOutput[m_nDataCount - i]);
            }

            return true;
        }

        public void SetfComplexData(int nDataCount, fcomplex[] aData)
        {
            AllocBuffer(nDataCount);
            // Loads a spectrum directly, so the getters and SetGeZhiCount work without fft; an
            // aData shorter than nDataCount makes Array.Copy throw.
            Array.Copy(aData, m_aplxData, nDataCount);
        }

        public bool GetReal(float[] aReal)
        {
            int i;
            if (m_aplxData == null)
                return false;

            if (m_nDataCount <= 0)
                return false;

            if (aReal == null)
                return false;

            if (aReal.Length < m_nDataCount)
                return false;
            // Only the lower half of the spectrum is read and then mirrored, so values stored
            // above n/2 are ignored.
            aReal[0] = m_aplxData[0].re;
            for (i = 1; i < (m_nDataCount + 1) / 2; i++)
            {
                aReal[i] = m_aplxData[i].re;
                aReal[m_nDataCount - i] = m_aplxData[i].re;
            }

            if (m_nDataCount % 2 == 0)
                aReal[m_nDataCount / 2] = m_aplxData[m_nDataCount / 2].re;

            return true;
        }

        public bool GetImag(float[] aImag)
        {
            int i;
            if (m_aplxData == null)
                return false;

            if (m_nDataCount <= 0)
                return false;

            if (aImag == null)
                return false;

            if (aImag.Length < m_nDataCount)
                return false;

            aImag[0] = 0;
            for (i = 1; i < (m_nDataCount + 1) / 2; i++)
            {
                aImag[i] = m_aplxData[i].im;
                // After fft, m_aplxData[n-i].im holds the negated value, so this puts bin i's
                // imaginary part, with the same sign, into the upper half.
                aImag[m_nDataCount - i] = -m_aplxData[m_nDataCount - i].im;
            }
            if (m_nDataCount % 2 == 0)
                aImag[m_nDataCount / 2] = 0;

            return true;
        }

        public bool GetAmple(float[] aAmple)
        {
            int i;
            if (m_aplxData == null)
                return false;

            if (m_nDataCount <= 0)
                return false;

            if (aAmple == null)
                return false;
            if (aAmple.Length < m_nDataCount)
                return false;
            // DC and the even-n Nyquist bin are real, so they take the absolute real part; other
            // bins take the complex modulus and copy it to their mirror.
            aAmple[0] = Math.Abs(m_aplxData[0].re);
            for (i = 1; i < (m_nDataCount + 1) / 2; i++)
            {
                aAmple[i] =
                    (float)
                    Math.Sqrt(m_aplxData[i].re * m_aplxData[i].re +
                    m_aplxData[i].im * m_aplxData[i].im);
                aAmple[m_nDataCount - i] = aAmple[i];
            }

            if (m_nDataCount % 2 == 0)
                aAmple[m_nDataCount / 2] =
                    Math.Abs(m_aplxData[m_nDataCount / 2].re);
            return true;
        }

        public bool GetPhase(float[] aPhase)
        {
            int i, j;
            if (m_aplxData == null)
                return false;

            if (m_nDataCount <= 0)
                return false;

            if (aPhase == null)
                return false;

            if (aPhase.Length < m_nDataCount)
                return false;

            aPhase[0] = 0.0f;
            for (i = 1; i < (m_nDataCount + 1) / 2; i++)
            {
                aPhase[i] = (float)Math.Atan2
            (m_aplxData[i].im, m_aplxData[i].re);
                aPhase[m_nDataCount - i] = -aPhase[i];
            }

            if (m_nDataCount % 2 == 0)
                aPhase[m_nDataCount / 2] = 0;
            j = 0;
            // Converts every element of aPhase to degrees, including any past the point count.
            for (i = 0; i < aPhase.Length; i++)
            {
                aPhase[j] *= (float)(180 / Math.PI);
                j++;
            }

            return true;
        }

        /// <summary>
        /// 隔直：将频谱的前nCount个分量置零
        /// </summary>
        /// <param name="nCount">要置零的分量个数</param>
        /// <param name="bNeedGeZhi">为false时先将直流分量减半</param>
        public void SetGeZhiCount(int nCount, bool bNeedGeZhi)
        {
            int i;

            if (m_aplxData == null)
                return;

            // Clamping keeps the zeroing loop inside the array; a count of zero or less zeroes
            // nothing.
            if (nCount > m_aplxData.Length)
            {
                nCount = m_aplxData.Length;
            }

            // Halving bin 0 turns fft's doubled DC value back into the mean; this survives only
            // when nCount is 0, since otherwise bin 0 is zeroed next.
            if (!bNeedGeZhi && m_aplxData.Length > 0)
            {
                m_aplxData[0].im /= 2;
                m_aplxData[0].re /= 2;
            }

            // Only low indices are cleared and their mirrors at n-i are kept, though GetReal,
            // GetAmple and GetPhase rebuild the upper half from the lower one.
            for (i = 0; i < nCount; i++)
            {
                m_aplxData[i].im = 0;
                m_aplxData[i].re = 0;
            }
        }

        public bool GetSpec(fcomplex[] aSpec)
        {
            if (m_aplxData == null)
                return false;

            if (m_nDataCount <= 0)
                return false;

            if (aSpec == null)
                return false;

            if (aSpec.Length < m_nDataCount)
                return false;
            Array.Copy(m_aplxData, aSpec, m_nDataCount);
            return true;
        }

        public void SetCalFFTPlan(int nDataCount,
            double[] pRealInput, double[] pRealOutput,
            fcomplex[] pplxData, IntPtr Ptr)
        {
            // An owned plan is destroyed before being replaced; a previously borrowed one is
            // simply overwritten.
            if (!m_bUseExtern)
                Releasefftw();

            // The borrowed arrays are used as given, so they must hold at least nDataCount
            // elements and the plan must match that count.
            m_bUseExtern = true;
            m_aRealInput = pRealInput;
            m_aRealOutput = pRealOutput;
            m_aplxData = pplxData;
            m_pplan = Ptr;
            m_nDataCount = nDataCount;
        }

        public void Releasefftw()
        {
            if (!m_bUseExtern && m_pplan != IntPtr.Zero)
            {
                rfftw_destroy_plan(m_pplan);
                m_pplan = IntPtr.Zero;
            }

            m_nDataCount = 0;
            m_bUseExtern = false;
            m_aplxData = null;
            m_aRealInput = null;
            m_aRealOutput = null;
        }

        public static int GetSeparateCount(
                   float fltSampleFreq,
                   int nAnalysisBlockSize,
                   float SeparateValue)
        {
            int i, nCount;
            double dFs, dFa;
            int nBand;

            // Counts spectral lines from bin 0 whose frequency lies strictly below SeparateValue,
            // within a band of blockSize/2.56+1 lines. Example: fs 1024, block 1024, value 10
            // gives 1 Hz spacing and a 401-line band; the loop stops at i = 10 and returns 10.
            // Values near zero or above fs/2.56 return 0.
            if (SeparateValue <= 1e-06)
                return 0;
            if (SeparateValue > fltSampleFreq / 2.56f)
                return 0;

            nCount = 0;
            dFs = fltSampleFreq / nAnalysisBlockSize;
            dFa = SeparateValue;
            nBand = (int)(nAnalysisBlockSize / 2.56f) + 1;

            for (i = 0; i < nBand; i++)
            {
                if (i * dFs > dFa)
                    break;
                if (Math.Abs(i * dFs - dFa) < 1e-10)
                    break;
                nCount = i + 1;
            }

            return nCount;
        }

        /// <summary>
        /// 被调用的时候会同时申请这三个浮点型指针类型的变量的空间
        /// </summary>
        /// <param name="nDataCount"></param>
        private void AllocBuffer(int nDataCount)
        {
            // Buffers and plan, borrowed ones included, are reused when the count is unchanged;
            // any other count releases the old set and builds owned buffers and a new plan.
            if (nDataCount == m_nDataCount && m_aplxData != null)
                return;

            Releasefftw();
            m_bUseExtern = false;
            m_aplxData = new fcomplex[nDataCount];
            m_aRealInput = new double[nDataCount];
            m_aRealOutput = new double[nDataCount];
            m_nDataCount = nDataCount;
            m_pplan = rfftw_create_plan(m_nDataCount,
                -1, 0);
        }
    }


}
