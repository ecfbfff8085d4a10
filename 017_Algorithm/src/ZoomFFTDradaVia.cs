/*
 * Converts a complex spectrum of fcomplex values into full-length arrays of magnitude, real part,
 * imaginary part or phase in degrees. Each method reads only bins 0 through m_nDataCount/2 of the
 * input and builds the upper half by mirroring, as for the spectrum of a real signal. Bin 0 and,
 * for even lengths, the middle bin are handled outside the loop. The methods share no state and
 * can be called in any order.
 */
using Algorithm;
using System;
namespace Algorithm
{
    public   class ZoomFFTDradaVia
{
    /// <summary>
    /// Returns the magnitude sqrt(re²+im²) for each bin. It makes no argument checks, so the caller
    /// must pass an output array of at least m_nDataCount elements.
    /// </summary>
    public static bool GetAmple(
        // 输入：FFT数据长度
        int m_nDataCount,
        // 输入：FFT数据数组
        fcomplex[] m_aplxData,
        // 输出：幅值数组
        float[] aAmple)
        {
            aAmple[0] = Math.Abs(m_aplxData[0].re);
            // The loop covers bins from 1 up to just below the midpoint: for 8 points a runs 1 to
            // 3 and fills 7 to 5, leaving bin 4 to the even-length branch; for 7 points a runs 1
            // to 3 and fills 6 to 4.
            for (var a = 1; a < (m_nDataCount + 1) / 2; a++)
            {
                aAmple[a] = (float)Math.Sqrt(m_aplxData[a].re * m_aplxData[a].re +
                    m_aplxData[a].im * m_aplxData[a].im);
                aAmple[m_nDataCount - a] = aAmple[a];
                
            }
            // Only even lengths have a lone middle bin; like bin 0, it takes the absolute real
            // part alone.
            if (m_nDataCount % 2 == 0)
            {
                aAmple[m_nDataCount / 2] = Math.Abs(m_aplxData[m_nDataCount / 2].re);
            }
            return true;
            
        }

        /// <summary>
        /// Copies real parts, with the upper half equal to the lower. Returns false without writing
        /// if either array is null, the length is not positive or the output is shorter than the
        /// length.
        /// </summary>
        public static bool GetReal(
           // 输入：FFT数据长度
           int m_nDataCount,
           // 输入：FFT数据数组
           fcomplex[] m_aplxData,
           // 实部信号数组
           float[] aReal)
        {
            if (m_aplxData == null)
            {
                return false;
            }
            if (m_nDataCount <= 0)
            {
                return false;
            }
            if (aReal == null)
            {
                return false;
            }
            if (aReal.Length < m_nDataCount)
            {
                return false;
            }
            aReal[0] = m_aplxData[0].re;
            for (int a = 1; a < (m_nDataCount + 1) / 2; a++)
            {
                aReal[a] = m_aplxData[a].re;
                aReal[m_nDataCount - a] = m_aplxData[a].re;
                
            }
            if (m_nDataCount % 2 == 0)
            {
                aReal[m_nDataCount / 2] = m_aplxData[m_nDataCount / 2].re;
            }
            return true;
        }

        public static bool GetImag(
           // 输入：FFT数据长度
           int m_nDataCount,
           // 输入：FFT数据数组
           fcomplex[] m_aplxData,
           // 虚部信号数组
           float[] aImag)
        {
            if (m_aplxData == null)
            {
                return false;
            }
            if (m_nDataCount <= 0)
            {
                return false;
            }
            if (aImag == null)
            {
                return false;
            }
            if (aImag.Length < m_nDataCount)
            {
                return false;
            }
            // Bin 0 and the even-length middle bin get a zero imaginary part rather than a value
            // read from the input.
            aImag[0] = 0;
            for (int a = 1; a < (m_nDataCount + 1) / 2; a++)
            {
                aImag[a] = m_aplxData[a].im;
                
                // Upper half gets the negated value of bin a, matching conjugate symmetry.
                aImag[m_nDataCount - a] = -aImag[a];
                
            }
            if (m_nDataCount % 2 == 0)
            {
                aImag[m_nDataCount / 2] = 0;
            }
            return true;
        }

        /// <summary>
        /// 根据实部与虚部求相位
        /// </summary>
        /// <param name="m_nDataCount">数据长度</param>
        /// <param name="m_aplxData">实部与虚部数据</param>
        /// <param name="aPhase">相位数组</param>
        public static bool GetPhase(
           // 输入：FFT数据长度
           int m_nDataCount,
           // 输入：FFT数据数组
           fcomplex[] m_aplxData,
           // 相位数组
           float[] aPhase)
        {
            if (m_aplxData == null)
            {
                return false;
            }
            if (m_nDataCount <= 0)
            {
                return false;
            }
            if (aPhase == null)
            {
                return false;
            }
            if (aPhase.Length < m_nDataCount)
            {
                return false;
            }
            // Bin 0 and the middle bin are given zero phase, and each mirrored bin gets the
            // negated angle.
            aPhase[0] = 0;
            for (int a = 1; a < (m_nDataCount + 1) / 2; a++)
            {
                // Atan2 yields radians from -π to π. For re 0 and im 1 this is π/2, which the
                // final loop turns into 90, while bin n-a becomes -90.
                aPhase[a] = (float)Math.Atan2(m_aplxData[a].im, m_aplxData[a].re);
                aPhase[m_nDataCount - a] = -aPhase[a];
                
            }
            if (m_nDataCount % 2 == 0)
            {
                aPhase[m_nDataCount / 2] = 0;
            }
            // The conversion runs over the whole of aPhase, so any elements past m_nDataCount are
            // scaled as well.
            for (int a = 0; a < aPhase.Length; a++)
            {
                aPhase[a] *= (float)(180.0 / Math.PI);
                
            }
            return true;
        }
}

}
