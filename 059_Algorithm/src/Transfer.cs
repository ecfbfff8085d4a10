/*
 * Estimates a frequency-response function and a coherence-type measure from an input spectrum, an
 * output spectrum and a cross spectrum. The spectra come either from raw time signals, via the
 * CorSptrum helper, in SetOrigSingal, or are copied in directly by SetSptrumSingal. Both paths
 * size the shared buffers through AllocBuffer. GetTRF and GetCommonCohe then read those buffers,
 * so one of the two setters must run first.
 */
namespace Algorithm
{
    public class Transfer
    {
        /// <summary>
        /// Reallocates only when the size changes; repeating the same n reuses the arrays, and n of
        /// zero or less keeps the old buffers and count.
        /// </summary>
        private void AllocBuffer(int n)
        {
            if (n > 0 && n != m_nDataCount)
            {
                m_nDataCount = n;
                m_aAutoSptrumInput = new float[n];
                m_aAutoSptrumOutput = new float[n];
                m_aCorSptrum = new fcomplex[n];
            }
        }

        /// <summary>
        /// Computes one bin from the cross value G and the two auto values Gxx and Gyy. Each
        /// divisor is floored at 1E-20 to avoid division by zero. Example with G=(3,4), Gxx=5,
        /// Gyy=10: norm=25, H1=(0.6,0.8), H2 scale 0.4 gives (1.2,1.6), and H3 gives (0.9,1.2).
        /// </summary>
        private void CalcTRF(int nTrfType, int i, ref float HRe, ref float HIm)
        {
            if (m_aCorSptrum == null || m_aAutoSptrumInput == null || m_aAutoSptrumOutput == null)
            {
                HRe = 0f;
                HIm = 0f;
                return;
            }
            double re = m_aCorSptrum[i].re;
            double im = m_aCorSptrum[i].im;
            double norm = re * re + im * im;
            if (norm < 1E-20)
            {
                norm = 1E-20;
            }
            double gxx;
            double gyy;
            double scale;
            switch (nTrfType)
            {
                case TRF_MODE_H1:
                    gxx = m_aAutoSptrumInput[i];
                    if (gxx < 1E-20)
                    {
                        gxx = 1E-20;
                    }
                    // H1 is G divided by the real input auto value.
                    scale = 1.0 / gxx;
                    HRe = (float)(re * scale);
                    HIm = (float)(im * scale);
                    break;
                case TRF_MODE_H2:
                    gyy = m_aAutoSptrumOutput[i];
                    if (gyy < 1E-20)
                    {
                        gyy = 1E-20;
                    }
                    // Multiplying G by Gyy/|G|² equals Gyy divided by the conjugate of G.
                    scale = gyy / norm;
                    HRe = (float)(re * scale);
                    HIm = (float)(im * scale);
                    break;
                case TRF_MODE_REC_H1:
                    gxx = m_aAutoSptrumInput[i];
                    if (gxx < 1E-20)
                    {
                        gxx = 1E-20;
                    }
                    // Equals Gxx divided by G, the reciprocal of H1, hence the negated imaginary
                    // part.
                    scale = gxx / norm;
                    HRe = (float)(re * scale);
                    HIm = (float)(-im * scale);
                    break;
                case TRF_MODE_REC_H2:
                    gyy = m_aAutoSptrumOutput[i];
                    if (gyy < 1E-20)
                    {
                        gyy = 1E-20;
                    }
                    // Equals conj(G)/Gyy, the reciprocal of the H2 estimate.
                    scale = 1.0 / gyy;
                    HRe = (float)(re * scale);
                    HIm = (float)(-im * scale);
                    break;
                case TRF_MODE_H3:
                case TRF_MODE_H4:
                    gxx = m_aAutoSptrumInput[i];
                    if (gxx < 1E-20)
                    {
                        gxx = 1E-20;
                    }
                    scale = 1.0 / gxx;
                    double h1Re = re * scale;
                    double h1Im = im * scale;
                    gyy = m_aAutoSptrumOutput[i];
                    scale = gyy / norm;
                    double h2Re = re * scale;
                    double h2Im = im * scale;
                    if (nTrfType == TRF_MODE_H3)
                    {
                        // H3 is the arithmetic mean of the H1 and H2 estimates.
                        HRe = (float)((h1Re + h2Re) / 2.0);
                        HIm = (float)((h1Im + h2Im) / 2.0);
                    }
                    break;
            }
        }

        public bool GetTRF(int nType, fcomplex[] aHtrf)
        {
            if (aHtrf.Length < m_nDataCount)
            {
                return false;
            }
            // Only the first half of the bins is written, for example 512 entries when the count
            // is 1024; the rest of aHtrf is left untouched.
            int half = m_nDataCount / 2;
            float re = 0f;
            float im = 0f;
            for (int i = 0; i < half; i++)
            {
                CalcTRF(nType, i, ref re, ref im);
                aHtrf[i].re = re;
                aHtrf[i].im = im;
            }
            return true;
        }

        public bool SetOrigSingal(int n, float[] aSingalInput, float[] aSingalOutput)
        {
            if (n <= 0)
            {
                return false;
            }
            // Buffers are sized before the helper fills them. A failure at any later step returns
            // false, and buffers filled by earlier steps keep their new data.
            AllocBuffer(n);
            if (!m_CorSptrum.SetOrigSingal(n, aSingalInput, aSingalOutput))
            {
                return false;
            }
            if (!m_CorSptrum.GetCorSptrum(m_aCorSptrum))
            {
                return false;
            }
            if (!m_CorSptrum.GetInputAutoSpectrum(m_aAutoSptrumInput))
            {
                return false;
            }
            if (!m_CorSptrum.GetOutputAutoSpectrum(m_aAutoSptrumOutput))
            {
                return false;
            }
            return true;
        }

        public bool SetSptrumSingal(int n, float[] aAutoSptrumInput, float[] aAutoSptrumOutput, fcomplex[] aCorSptrum)
        {
            if (n < 0)
            {
                return false;
            }
            if (aAutoSptrumOutput == null || aAutoSptrumInput == null || aCorSptrum == null)
            {
                return false;
            }
            AllocBuffer(n);
            // Array.Copy throws if a source holds fewer than n elements. With n of zero, nothing
            // is copied and the old size stays.
            System.Array.Copy(aAutoSptrumInput, m_aAutoSptrumInput, n);
            System.Array.Copy(aAutoSptrumOutput, m_aAutoSptrumOutput, n);
            System.Array.Copy(aCorSptrum, m_aCorSptrum, n);
            return true;
        }

        public bool GetCommonCohe(float[] aCommonCohe)
        {
            if (m_nDataCount <= 0)
            {
                return false;
            }
            if (m_aAutoSptrumInput == null || m_aCorSptrum == null || m_aAutoSptrumOutput == null)
            {
                return false;
            }
            double crossPower = 0.0;
            double autoProduct = 0.0;
            for (int i = 0; i < m_nDataCount; i++)
            {
                // The ratio is the square root of |G|²/(Gxx·Gyy). For example, |G|²=25, Gxx=5 and
                // Gyy=10 give about 0.707.
                crossPower = m_aCorSptrum[i].re * m_aCorSptrum[i].re + m_aCorSptrum[i].im * m_aCorSptrum[i].im;
                autoProduct = m_aAutoSptrumInput[i] * m_aAutoSptrumOutput[i];
                // When the auto product is near zero, the bin is set to 1 rather than dividing.
                if (autoProduct < 1E-15)
                {
                    aCommonCohe[i] = 1f;
                }
                else
                {
                    aCommonCohe[i] = (float)System.Math.Sqrt(crossPower / autoProduct);
                }
                // Any value above 1, including the near-zero case set just above, is replaced with
                // 0.99.
                if (aCommonCohe[i] > 1f)
                {
                    aCommonCohe[i] = 0.99f;
                }
            }
            return true;
        }

        public const int TRF_MODE_H1 = 0;
        public const int TRF_MODE_H2 = 1;
        public const int TRF_MODE_REC_H1 = 2;
        public const int TRF_MODE_REC_H2 = 3;
        public const int TRF_MODE_H3 = 4;
        public const int TRF_MODE_H4 = 5;
        private float[] m_aAutoSptrumInput;
        private float[] m_aAutoSptrumOutput;
        private fcomplex[] m_aCorSptrum;
        private int m_nDataCount;
        private CorSptrum m_CorSptrum;
    }
}
