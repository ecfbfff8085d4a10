/*
 * Wraps one Signal with an overlap block buffer, a statistics calculator and an FFT calculator.
 * SetCalibrateFreq sizes the blocks and the FFT from the sample rate and the calibration
 * frequency, and clears the buffer. FillData then reads samples from the signal into that buffer.
 * CalVirValue runs statistics and the FFT on the first ready block, and CalAmp, CalPhase and
 * GetXData read the results of that FFT.
 */
using System.Collections.Generic;
using CalibrateSystem;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// 实现了信号与数据块
    /// </summary>
    class SignalItem
    {
        public Signal SourceSignal;
        public OverlapBlockData BlockData { get { return m_BlockData; } }
        private OverlapBlockData m_BlockData;
        private FFTCal m_FFTCal;
        private CalStatInfo m_CalStatInfo;

        public SignalItem(Signal sourceSignal)
        {
            this.SourceSignal = sourceSignal;
            m_BlockData = new OverlapBlockData();
            m_CalStatInfo = new CalStatInfo();
            this.m_FFTCal = new FFTCal();
        }

        public void SetCalibrateFreq(float freq)
        {
            const float flattopNBW = 4f;//归一化带宽
            // The frequency resolution becomes freq/4. For example, 10000 Hz sampling with freq 50
            // Hz gives 4*10000/50 = 800 samples, and any fraction is truncated by the int cast.
            int fftSize = (int)(flattopNBW * SourceSignal.GetSampleFreq() / freq);

            m_BlockData.SetWrapInfo(fftSize, 0, 0);

            m_BlockData.ReSet();
            m_FFTCal.SetParam(fftSize, SourceSignal.GetSampleFreq());
        }

        public int FillData(DATAPOS dataPos, int nInstantIndex)
        {
            float[] pData = null;
            float[] pTime = null;

            // Reads nPerDataCount samples of this signal into pData, starting at nTotalDataPos for
            // the given instant.
            SourceSignal.ReadSerialDataFromBuffer(nInstantIndex,
                dataPos.nTotalDataPos, dataPos.nPerDataCount,
                ref pData, ref pTime, false);

            //填充数据
            int nProcessDataCount = m_BlockData.FillData(dataPos.nTotalDataPos,
                pData, dataPos.nPerDataCount, 0);
            return nProcessDataCount;
        }


        public float CalVirValue()
        {
            //计算虚拟值
            List<float[]> bufferBlocks = m_BlockData.GetProcessBlockData();

            // With no ready block the virtual value is 0, and the FFT results keep whatever they
            // held before.
            if (bufferBlocks.Count == 0)
            {
                return 0;
            }

            float[] bufData = bufferBlocks[0];
            m_CalStatInfo.CalStat(0, bufData.Length - 1,bufData);

            m_FFTCal.CalFFT(bufData);

            return m_CalStatInfo.m_fltValueVir;
        }

        /// <summary>
        /// 得到需要处理的数据
        /// </summary>
        /// <returns></returns>
        public float[] GetData()
        {
            List<float[]> bufferBlocks = m_BlockData.GetProcessBlockData();

            if (bufferBlocks.Count == 0)
            {
                return null;
            }

            float[] bufData = bufferBlocks[0];

            return bufData;
        }

        public float[] CalAmp()
        {
            List<float[]> bufferBlocks = m_BlockData.GetProcessBlockData();

            if (bufferBlocks.Count == 0)
            {
                return new float[0];
            }

            float[] bufData = bufferBlocks[0];

            // Returns amplitudes from the last FFT run in CalVirValue, not ones computed from this
            // block. An empty array comes back when no block is ready.
            return m_FFTCal.GetAmpData();
        }

        public float[] CalPhase()
        {
            List<float[]> bufferBlocks = m_BlockData.GetProcessBlockData();

            if (bufferBlocks.Count == 0)
            {
                return new float[0];
            }

            float[] bufData = bufferBlocks[0];

            // As in CalAmp, the phases come from the last FFT run in CalVirValue.
            return m_FFTCal.GetPhaseData();
        }

        public float[] GetXData()
        {
            return m_FFTCal.GetXData();
        }

        public void ResetBlockData()
        {
            m_BlockData.ReSet();
        }
    }
}
