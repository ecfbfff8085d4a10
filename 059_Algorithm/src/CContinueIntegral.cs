/*
 * Integrates a sampled signal with the trapezoid rule, passing it through a Kaiser-window FIR
 * filter before integrating and again afterwards. Init must run first with a nonzero rate: it
 * configures the Kaiser designer, sizes the coefficient array and allocates two delay lines. Until
 * then, either ContinueIntegral overload returns 0. The scalar overload handles one sample per
 * call and the array overload handles a block in place. Each overload keeps its own running sum
 * and previous sample between calls, but both use the same delay lines.
 */
namespace Algorithm
{
    public class CContinueIntegral
    {
        public CContinueIntegral()
        {
            this.m_nFilterNum = 0;
            this.m_pFilterCoef = null;
            this.m_bFirstInput = true;
            this.m_bFirstInput1 = true;
            this.m_dSampleFreq = 0.0;
            this.m_pFilterTempBefore = null;
            this.m_pFilterTempBack = null;
            this.m_KaiserFilter = new CKaiserFilter();
        }

        /// <summary>
        /// Picks a preset cutoff of one hundredth of the rate (50 gives 0.5). The rate is truncated
        /// to an integer first, so 50.7 is treated as 50. Any rate not listed returns 0 and leaves
        /// the filter as it was.
        /// </summary>
        private int InitSpecial(double dSampleFreq)
        {
            int iSample = (int)dSampleFreq;
            switch (iSample)
            {
                case 10:
                    Init(10.0, 0.1, 0.0, 2, 40.0, 0.02);
                    break;
                case 0x14:
                    Init(20.0, 0.2, 0.0, 2, 40.0, 0.02);
                    break;
                case 50:
                    Init(50.0, 0.5, 0.0, 2, 40.0, 0.02);
                    break;
                case 0x64:
                    Init(100.0, 1.0, 0.0, 2, 40.0, 0.02);
                    break;
                case 200:
                    Init(200.0, 2.0, 0.0, 2, 40.0, 0.02);
                    break;
                default:
                    return 0;
            }
            return 1;
        }

        /// <summary>
        /// Resets all state, so any earlier run's history is discarded. Returns 0 if the rate is
        /// zero or the designer yields no taps. Otherwise it returns the tap count, which sizes the
        /// coefficients and both delay lines.
        /// </summary>
        public int Init(double dSampleFreq, double dFreq1, double dFreq2 = 0.0, int nBand = 2, double nAtten = 40.0, double tr = 0.02)
        {
            this.m_pFilterCoef = null;
            this.m_pFilterTempBefore = null;
            this.m_pFilterTempBack = null;
            this.m_bFirstInput = true;
            this.m_bFirstInput1 = true;
            this.m_nFilterNum = 0;
            this.m_dSampleFreq = dSampleFreq;
            if (this.m_dSampleFreq == 0.0)
            {
                return 0;
            }
            this.m_KaiserFilter.SetRate(dSampleFreq);
            this.m_KaiserFilter.SetFreq1(dFreq1);
            this.m_KaiserFilter.SetFreq2(dFreq2);
            this.m_KaiserFilter.SetBand(nBand);
            this.m_KaiserFilter.SetAtten(nAtten);
            this.m_KaiserFilter.SetTrBand(tr);
            this.m_nFilterNum = this.m_KaiserFilter.CalcOrderAndBeta();
            if (this.m_nFilterNum <= 0)
            {
                return 0;
            }
            this.m_pFilterCoef = new double[this.m_nFilterNum];
            this.m_KaiserFilter.Design(this.m_pFilterCoef, 1);
            this.m_pFilterTempBefore = new double[this.m_nFilterNum];
            this.m_pFilterTempBack = new double[this.m_nFilterNum];
            return this.m_nFilterNum;
        }

        public double[] Getfiltercoef()
        {
            return this.m_pFilterCoef;
        }

        /// <summary>
        /// The running sum here lives in m_nBefInput and m_nBefAtoV, separate from the array
        /// overload's state.
        /// </summary>
        public int ContinueIntegral(ref double pDataInput)
        {
            double dInput;
            double m_nInput2;
            double dIntegral;
            if (this.m_dSampleFreq == 0.0)
            {
                return 0;
            }
            if (this.m_pFilterCoef == null)
            {
                return 0;
            }
            dInput = (double)pDataInput;
            // The first call clears both delay lines, so the filters start from silence.
            if (this.m_bFirstInput)
            {
                this.InitPreInputValue(0.0);
                this.m_bFirstInput = false;
            }
            double m_nOut = this.FilterDataBefore(dInput);
            // The first filtered sample only seeds the previous value. The caller gets 0 because
            // no interval has been integrated yet.
            if (this.m_bFirstInput1)
            {
                pDataInput = 0.0;
                this.m_nBefInput = m_nOut;
                this.m_nBefAtoV = 0.0;
                this.m_bFirstInput1 = false;
                return 1;
            }
            // Adds the trapezoid area (previous + current) / rate / 2. At 100 Hz with samples 1
            // and 3, the sum grows by 0.02.
            dIntegral = this.m_nBefAtoV + ((this.m_nBefInput + m_nOut) / this.m_dSampleFreq) / 2.0;
            this.m_nBefInput = m_nOut;
            this.m_nBefAtoV = dIntegral;
            m_nInput2 = this.FilterDataBack(dIntegral);
            pDataInput = (double)m_nInput2;
            this.m_bFirstInput = false;
            this.m_bFirstInput1 = false;
            return 1;
        }

        /// <summary>
        /// Filters, integrates and optionally post-filters the first nDataCount elements in place.
        /// The two coefficient parameters are not read.
        /// </summary>
        public int ContinueIntegral(float[] pDataInput, int nDataCount, float[] m_nIIRFilterCoefB = null, float[] m_nIIRFilterCoefA = null)
        {
            int nPos;
            double dInput;
            double m_nOut;
            double dIntegral;
            int nPos1;
            double m_nInput2;
            if (this.m_dSampleFreq == 0.0)
            {
                return 0;
            }
            if (this.m_pFilterCoef == null)
            {
                return 0;
            }
            for (nPos = 0; nPos < nDataCount; nPos++)
            {
                dInput = pDataInput[nPos];
                if (this.m_bFirstInput && nPos == 0)
                {
                    this.InitPreInputValue(0.0);
                    this.m_bFirstInput = false;
                }
                // Overwrites each input with its pre-filtered value, so the integration loops
                // below read filtered data.
                m_nOut = this.FilterDataBefore(dInput);
                pDataInput[nPos] = (float)m_nOut;
            }
            // On the first block, element 0 is read even when nDataCount is 0, so the array needs
            // at least one element. Element 0 becomes 0 and seeds the previous sample. The block
            // returns before the post-filter runs.
            if (this.m_bFirstInput1)
            {
                this.m_nBefInput1 = pDataInput[0];
                pDataInput[0] = 0;
                this.m_nBefAtoV1 = 0.0;
                for (nPos1 = 1; nPos1 < nDataCount; nPos1++)
                {
                    this.m_nBefInput2 = pDataInput[nPos1];
                    dIntegral = this.m_nBefAtoV1 + (double)((this.m_nBefInput1 + this.m_nBefInput2) / this.m_dSampleFreq / 2.0);
                    this.m_nBefInput1 = this.m_nBefInput2;
                    this.m_nBefAtoV1 = dIntegral;
                    pDataInput[nPos1] = (float)dIntegral;
                }
                this.m_bFirstInput1 = false;
                return 1;
            }
            // Later blocks continue from the previous sample and sum carried over in m_nBefInput1
            // and m_nBefAtoV1. This makes the output continuous across block boundaries.
            nPos1 = 0;
            while (nPos1 < nDataCount)
            {
                this.m_nBefInput2 = pDataInput[nPos1];
                dIntegral = this.m_nBefAtoV1 + (double)((this.m_nBefInput1 + this.m_nBefInput2) / this.m_dSampleFreq / 2.0);
                this.m_nBefInput1 = this.m_nBefInput2;
                this.m_nBefAtoV1 = dIntegral;
                pDataInput[nPos1] = (float)dIntegral;
                nPos1++;
            }
            // The post-filter runs only when SetIsFilter enabled it. The scalar overload applies
            // it unconditionally.
            if (m_isFilter)
            {
                for (int i = 0; i < nDataCount; i++)
                {
                    dInput = pDataInput[i];
                    m_nInput2 = this.FilterDataBack(dInput);
                    pDataInput[i] = (float)m_nInput2;
                }
            }
            this.m_bFirstInput = false;
            this.m_bFirstInput1 = false;
            return 1;
        }

        protected void InitPreInputValue(double dPrevalue)
        {
            int i;
            // Zeroes both delay lines. The two loops must cover every tap, otherwise stale history
            // from an earlier run would leak into the output.
            for (i = this.m_nFilterNum - 1; i >= 0; --i)
            {
                this.m_pFilterTempBefore[i] = 0.0;
            }
            for (i = this.m_nFilterNum - 1; i >= 0; --i)
            {
                this.m_pFilterTempBack[i] = 0.0;
            }
        }

        protected double FilterDataBefore(double dInput)
        {
            double dOutput;
            int i;
            dOutput = 0.0;
            // Shifts the history one slot toward the end before storing the newest sample at index
            // 0. Reversing this order would overwrite a sample before it is copied.
            for (i = this.m_nFilterNum - 1; i > 0; --i)
            {
                this.m_pFilterTempBefore[i] = this.m_pFilterTempBefore[i - 1];
            }
            this.m_pFilterTempBefore[0] = dInput;
            for (i = 0; i < this.m_nFilterNum; i++)
            {
                // The newest sample pairs with the last coefficient. With 3 taps, the output is
                // x[n]*c2 + x[n-1]*c1 + x[n-2]*c0.
                dOutput += this.m_pFilterTempBefore[i] * this.m_pFilterCoef[this.m_nFilterNum - i - 1];
            }
            return dOutput;
        }

        /// <summary>
        /// Same convolution as FilterDataBefore, but with its own history buffer so the pre- and
        /// post-filter stages never mix samples.
        /// </summary>
        protected double FilterDataBack(double dInput)
        {
            double dOutput;
            int i;
            dOutput = 0.0;
            for (i = this.m_nFilterNum - 1; i > 0; --i)
            {
                this.m_pFilterTempBack[i] = this.m_pFilterTempBack[i - 1];
            }
            this.m_pFilterTempBack[0] = dInput;
            for (i = 0; i < this.m_nFilterNum; i++)
            {
                dOutput += this.m_pFilterTempBack[i] * this.m_pFilterCoef[this.m_nFilterNum - i - 1];
            }
            return dOutput;
        }

        /// <summary>
        /// Affects only the array overload's post-filter step.
        /// </summary>
        public void SetIsFilter(bool isFilter)
        {
            this.m_isFilter = isFilter;
        }

        /// <summary>
        /// Number of FIR taps from the last successful Init, or 0.
        /// </summary>
        private int m_nFilterNum;
        private double[] m_pFilterCoef;
        private CKaiserFilter m_KaiserFilter;
        /// <summary>
        /// Set until the first sample is seen, which triggers clearing of the delay lines.
        /// </summary>
        private bool m_bFirstInput;
        /// <summary>
        /// Set until the integrator has a previous sample to pair with.
        /// </summary>
        private bool m_bFirstInput1;
        private double m_dSampleFreq;
        /// <summary>
        /// Previous filtered sample and running integral for the scalar overload.
        /// </summary>
        private double m_nBefInput;
        private double m_nBefAtoV;
        /// <summary>
        /// Previous sample, current sample and running integral for the array overload.
        /// </summary>
        private double m_nBefInput1;
        private double m_nBefInput2;
        private double m_nBefAtoV1;
        private double[] m_pFilterTempBefore;
        private double[] m_pFilterTempBack;
        private bool m_isFilter;
    }
}
