/*
 * Wraps the Algorithm FFT for one block size and sample rate. SetParam must run first, because it
 * configures the rectangular window and allocates the frequency axis and the phase and amplitude
 * buffers that the getters fill. CalFFT then runs DC removal, windowing and the transform on one
 * block and copies the complex spectrum into aSpec. GetPhaseData and GetAmpData read from the same
 * FFT object, so they reflect the last successful CalFFT.
 */
namespace CalibrateSystem
{
    /// <summary>
    /// FFT计算类
    /// </summary>
    public class FFTCal
    {
        private Algorithm.FFT m_FFT = null;

        private Algorithm.AddWindow m_AddWindow = null;

        private Algorithm.WindowParam m_WindowParam = null;

        private Algorithm.fcomplex[] aSpec = null;

        /// <summary>
        /// x值
        /// </summary>
        private float[] m_XData = null;

        /// <summary>
        /// 相位值
        /// </summary>
        private float[] m_PhaseData = null;

        /// <summary>
        /// 幅值
        /// </summary>
        private float[] m_AmpData = null;

        private int m_AnalysisBlockSize = 0;

        private float m_SampleFreq = 0.0f;

        /// <summary>
        /// A nonzero value enables DC removal in CalFFT and is passed to GetSeparateCount, and
        /// SetGeZhiCount then receives true; zero turns DC removal off and passes false.
        /// </summary>
        private float m_fltGeZhi = 0.1f;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FFTCal()
        {
            this.m_FFT = new Algorithm.FFT();
            this.m_AddWindow = new Algorithm.AddWindow();
            this.m_WindowParam = new Algorithm.WindowParam();
            this.m_WindowParam.m_nWinType = Algorithm.WIN_TYPE.WIN_TYPE_RECTANGLE;
            this.aSpec = new Algorithm.fcomplex[0];
            // An empty m_XData lets CheckXData compare lengths on the first SetParam.
            this.m_XData = new float[0];
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public void SetParam(int analysisBlockSize, float fltSampleFreq)
        {
            this.m_AnalysisBlockSize = analysisBlockSize;
            this.m_SampleFreq = fltSampleFreq;
            this.m_AddWindow.SetAttribute(this.m_WindowParam, analysisBlockSize, fltSampleFreq);
            this.CheckXData();
        }

        private void CheckXData()
        {
            if (m_XData.Length != this.m_AnalysisBlockSize)
            {
                m_XData = new float[this.m_AnalysisBlockSize];
            }

            // Bin spacing is sample rate over block size; 1000 Hz with 500 points gives 0, 2, 4 …
            // Hz.
            float delta = this.m_SampleFreq / this.m_AnalysisBlockSize;
            for (int i = 0; i < m_XData.Length; i++)
            {
                m_XData[i] = i * delta;
            }

            // The phase and amplitude arrays are replaced on every SetParam, so arrays returned by
            // earlier getter calls stop being updated.
            m_PhaseData = new float[m_AnalysisBlockSize];
            m_AmpData = new float[m_AnalysisBlockSize];
        }

        /// <summary>
        /// 获取X数据
        /// </summary>
        public float[] GetXData()
        {
            return m_XData;
        }

        /// <summary>
        /// 获取相位
        /// </summary>
        public float[] GetPhaseData()
        {
            this.m_FFT.GetPhase(this.m_PhaseData);

            return m_PhaseData;
        }

        /// <summary>
        /// 获取幅值
        /// </summary>
        public float[] GetAmpData()
        {
            this.m_FFT.GetAmple(this.m_AmpData);
            // The magnitudes from the FFT are then passed to CalSpectrum together with the block
            // size, sample rate and window type before being returned.
            Algorithm.Spectrum.CalSpectrum(0, m_AmpData, this.m_AnalysisBlockSize, 0, this.m_SampleFreq, (int)this.m_WindowParam.m_nWinType);

            return m_AmpData;
        }

        /// <summary>
        /// 获取复数数据
        /// </summary>
        public Algorithm.fcomplex[] GetComplexData()
        {
            return this.aSpec;
        }

        /// <summary>
        /// 计算FFT
        /// </summary>
        public bool CalFFT(float[] yData)
        {
            if (yData == null)
            {
                return false;
            }

            // aSpec only grows; a shorter block leaves the values from an earlier, longer block
            // past its length.
            if (this.aSpec == null || this.aSpec.Length < yData.Length)
            {
                this.aSpec = new Algorithm.fcomplex[yData.Length];
            }

            if (this.m_fltGeZhi != 0)
            {
                if (!Algorithm.CommonFunc.MoveDC(yData, yData.Length))
                {
                    return false;
                }
            }

            // Each step returns false on failure before GetSpec, so aSpec keeps the previous
            // spectrum.
            if (!this.m_AddWindow.window(yData, yData.Length))
            {
                return false;
            }

            if (!this.m_FFT.fft(yData.Length, yData))
            {
                return false;
            }

            int nGeZhiCount = Algorithm.FFT.GetSeparateCount(this.m_SampleFreq, this.m_AnalysisBlockSize, this.m_fltGeZhi);
            this.m_FFT.SetGeZhiCount(nGeZhiCount, this.m_fltGeZhi != 0);

            this.m_FFT.GetSpec(this.aSpec);

            return true;
        }
    }
}
