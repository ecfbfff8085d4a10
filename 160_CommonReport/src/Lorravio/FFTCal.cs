/*
 * Runs windowing, FFT and spectrum steps over one block of float samples, passing the same yData
 * array to each step in turn. SetParam must come first, since CalFFT uses the sample rate and
 * block size that SetParam stores.
 */
namespace CommonReport.Lorravio
{
    using Algorithm;

    internal class FFTCal
    {

        #region 變量

        private Algorithm.FFT m_FFT;
        private Algorithm.AddWindow m_AddWindow;
        private Algorithm.WindowParam m_WindowParam;

        /// <summary>
        /// Starts empty and is reallocated only when a longer block arrives.
        /// </summary>
        private fcomplex[] aSpec;

        private int m_AnalysisBlockSize;
        private float m_SampleFreq;

        #endregion

        public FFTCal()
        {
            this.m_FFT = new FFT();
            this.m_AddWindow = new AddWindow();
            this.m_WindowParam = new WindowParam();

            this.aSpec = new fcomplex[0];
        }

        public void SetParam(int analysisBlockSize, float fltSampleFreq)
        {
            m_AnalysisBlockSize = analysisBlockSize;
            m_SampleFreq = fltSampleFreq;

            // Uses the default WindowParam; its m_nWinType also goes to CalSpectrum.
            this.m_AddWindow.SetAttribute(this.m_WindowParam, analysisBlockSize, fltSampleFreq);

        }

        /// <summary>
        /// Returns false on null input or when windowing or the FFT reports failure, skipping later
        /// steps.
        /// </summary>
        public bool CalFFT(float[] yData)
        {
            if (yData == null)
            {
                return false;
            }

            if (this.aSpec == null || this.aSpec.Length < yData.Length)
            {
                this.aSpec = new fcomplex[yData.Length];
            }

            if (this.m_AddWindow.window(yData, yData.Length) == false)
            {
                return false;
            }

            if (this.m_FFT.fft(yData.Length, yData) == false)
            {
                return false;
            }

            // Derived from the SetParam values, not from yData.Length.
            int geZhiLength = Algorithm.FFT.GetSeparateCount(m_SampleFreq, m_AnalysisBlockSize, 0);

            this.m_FFT.SetGeZhiCount(geZhiLength, false);
            this.m_FFT.GetSpec(this.aSpec);
            this.m_FFT.GetAmple(yData);

            Algorithm.Spectrum.CalSpectrum(0, yData, m_AnalysisBlockSize, 0, m_SampleFreq, (int)this.m_WindowParam.m_nWinType);

            return true;
        }
    }
}
