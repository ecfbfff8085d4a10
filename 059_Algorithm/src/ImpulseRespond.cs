namespace Algorithm
{
    //线性相位FIR滤波器
    public class ImpulseRespond
    {
        /// <summary>
        /// Length the scratch buffers were last sized for; they are reallocated only when a
        /// different positive length is requested.
        /// </summary>
        int m_nDataCount;
        double[] m_aReal;
        double[] m_aImg;
        KKFFT m_fftw;
        public ImpulseRespond()
        {
            m_fftw = new KKFFT();
            m_nDataCount = 0;
        }
        //分配缓存，输出存储块
        void AllocBuffer(int n)
        {
            if (n != m_nDataCount)
            {
                if (n > 0)
                {
                    m_aReal = new double[n];
                    m_aImg = new double[n];
                }
                else
                {
                    return;
                }
            }
            m_nDataCount = n;
        }
        ////对称复数序列离散傅立叶反变换，，返回实数序列
        public bool GetImpulseRespond(int n, fcomplex[] aH, float[] aRespond)
        {
            AllocBuffer(n);
            int nc = n / 2;
            for (int i = 0; i < nc; i++)
            {
                // Dividing by n here scales the inverse FFT; the mirrored second half makes the
                // spectrum conjugate-symmetric, so the result is real. For odd n the middle bin is
                // set to zero after the loop.
                m_aReal[i] = aH[i].re / n;
                m_aImg[i] = aH[i].im / n;

                m_aReal[n - i - 1] = m_aReal[i];
                m_aImg[n - i - 1] = -m_aImg[i];
            }
            if (n % 2 == 1)
            {
                m_aReal[nc] = 0;
                m_aImg[nc] = 0;
            }

            // Works in place on the scratch buffers, which are reused between calls.
            m_fftw.kkifft(n, m_aReal, m_aImg);
            return m_fftw.GetReal(aRespond);
        }
    }
}
