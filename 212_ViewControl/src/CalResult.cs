/*
 * Holds per-run flags and running values for the weapon calculation, and wraps an integral filter
 * that sums voltage times current over successive chunks. ResetIntegral must come before the first
 * Integral call of each pass.
 */
using Algorithm;

namespace ViewControl
{
    public class CalResult
    {
        public bool m_bCalStart;
        public bool m_bCalEnd;


        public bool m_bCalMax;
        public bool m_bCalGun;

        public bool m_bCalAll;

        public double m_fltSlope;
        public double m_fltMaxPressure;

        public float m_fltE1;
        public float m_fltE2;

        /// <summary>
        /// Shared by every Integral call, so a pass split into several chunks continues one running
        /// integral until ResetIntegral is called again.
        /// </summary>
        IntegralDiffFilter m_aFilter = new IntegralDiffFilter();
        public CalResult()
        {
            Reset();
        }

        public void Reset()
        {
            m_bCalStart  = false;
            m_bCalEnd  = false;

            m_bCalMax  = false;
            m_bCalGun  = false;
            m_bCalAll = false;

            // This is the most negative double, so any real bottom-pressure sample compared
            // against it replaces it.
            m_fltMaxPressure = double.MinValue;

            ResetIntegral(0);
        }

        public void ResetIntegral(double rate)
        {
            m_aFilter.SetRate(rate);
            m_aFilter.CalCoef(1);
            m_aFilter.SetIsUserFilter(false);
            m_aFilter.Reset();
        }

        public void Integral(double[] lstVoltagedata, double[] lstCurrentdata, bool isE1)
        {
            int cnt = lstVoltagedata.Length;
            float[] fdata = new float[cnt];

            for (int i = 0; i < cnt; i++)
            {
                fdata[i] = (float)(lstVoltagedata[i] * lstCurrentdata[i]);
            }
            m_aFilter.ContinueIntegral(fdata, fdata.Length, 0);

            if (isE1)
            {
                // Empty input throws here, since index Length - 1 is -1.
                m_fltE1 = fdata[fdata.Length - 1];
            }
            else
            {
                m_fltE2 = fdata[fdata.Length - 1];
            }
        }
    }
}
