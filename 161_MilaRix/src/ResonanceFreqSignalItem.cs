/*
 * Wraps one signal channel for resonance-frequency measurement by reading raw samples from the
 * signal's buffer into block storage and deriving values from them: a statistic of the first
 * completed block, a spectrum maximum, the raw block, an unaveraged FFT amplitude, or a
 * complex-averaged spectrum. SetCalibrateFreq must run first, because it sizes the FFT, the block
 * stores and the averager, and it sets the block size GetAveData copies by.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using Common;
using CalibrateSystem;

namespace MilaRix
{
    class ResonanceFreqSignalItem
    {
        //信号通道数据来源
        public Signal SourceSignal;
        private OverlapBlockData m_BlockData;
        private Algorithm.OverlapBlockData m_averagefftwrap;
        /// <summary>
        /// Keeps complex FFT results across GetAveData calls, so each call adds to the running
        /// average until SetCalibrateFreq resets it.
        /// </summary>
        private ComplexAverage m_CplxAverage;
        private Algorithm.CalStatInfo m_CalStatInfo;

        private FFTCal m_FFTCal;
        /// <summary>
        /// Zero until SetCalibrateFreq runs, and GetAveData sizes its output by it.
        /// </summary>
        private int m_BlockSize;
        public OverlapBlockData BlockData
        {
            get
            {
                return m_BlockData;
            }
        }


        public ResonanceFreqSignalItem(Signal sourceSignal)
        {
            SourceSignal = sourceSignal;
            m_BlockData = new OverlapBlockData();
            m_averagefftwrap = new OverlapBlockData();
            m_CalStatInfo = new CalStatInfo();
            m_CplxAverage = new ComplexAverage();
            m_FFTCal = new FFTCal();
        }

        public void SetCalibrateFreq(int blockSize, float freq)
        {
            //标定FFT参数
            m_FFTCal.SetParam(blockSize, SourceSignal.GetSampleFreq());
            m_BlockData.SetWrapInfo(blockSize,0,0);
            // Resetting here drops blocks gathered under an earlier block size, so old and new
            // lengths are never mixed.
            m_BlockData.ReSet();

            m_CplxAverage.SetAttribute(blockSize, (Algorithm.AVERAGE_TYPE)3, 0);
            m_CplxAverage.ResetAverage();
            m_averagefftwrap.SetWrapInfo(blockSize, 95, 10);
            m_BlockSize = blockSize;
            //平均指数 
            m_CplxAverage.SetExpValue(2);
            m_averagefftwrap.ReSet();
        }


        //从数据缓存区中获取数据
        public int FillData(DATAPOS dataPos, int nInstantIndex)
        {
            float[] arratmpData = null;
            float[] arratmpDatax = null;
            SourceSignal.ReadSerialDataFromBuffer(nInstantIndex, dataPos.nTotalDataPos, dataPos.nPerDataCount,
                ref arratmpData, ref arratmpDatax, false);
            // The returned count of completed blocks tells the caller whether the processing
            // methods below have a block to work on.
            int nCompleteNum = m_BlockData.FillData(
                        dataPos.nTotalDataPos,
                        arratmpData,
                        dataPos.nPerDataCount,
                        0);

            return nCompleteNum;
        }


        public float CalVirValue()
        {
            List<float[]> buff = m_BlockData.GetProcessBlockData();
            // With no completed block there is nothing to measure, so 0 is returned instead of
            // reading buff[0].
            if (buff.Count == 0)
            {
                return 0;
            }
            float[] pdata = buff[0];
            m_CalStatInfo.CalStat(0, pdata.Length - 1, pdata);
            return m_CalStatInfo.m_fltValueVir;
        }


        public float CalMageValue()
        {
            // The amplitudes come from the last CalFFT call, made by GetFFTData or GetAveData, and
            // an empty array gives 0.
            if (m_FFTCal.GetAmpData().Length == 0)
            {
                return 0;
            }
            float[] pdata = m_FFTCal.GetAmpData();

            m_CalStatInfo.CalStat(0, pdata.Length - 1, pdata);
            return m_CalStatInfo.m_fltValueMax;
        }

        /// <summary>
        /// 获取采样数据
        /// </summary>
        /// <returns></returns>
        public float[] GetData()
        {
            List<float[]> buff = m_BlockData.GetProcessBlockData();
            if (buff.Count == 0)
            {
                return null;
            }
            float[] pdata = buff[0];
            return pdata;
        }

        /// <summary>
        /// 不进行平均，实时进行FFT计算
        /// </summary>
        /// <returns></returns>
        public float[] GetFFTData()
        {
            // Runs on the first completed block with no averaging, and it also refreshes the
            // amplitudes that CalMageValue and GetXData read.
            m_FFTCal.CalFFT(GetData());
            return m_FFTCal.GetAmpData();
        }
        /// <summary>
        /// 获取平均后的FFT数据
        /// </summary>
        /// <param name="aTmpData"></param>
        /// <returns></returns>
        public float[] GetAveData(float[] aTmpData)
        {
            float[] ResDataArr = new float[m_BlockSize];
            // aTmpData needs at least m_BlockSize elements or Array.Copy throws; the copied values
            // are later overwritten by GetAmp.
            Array.Copy(aTmpData, ResDataArr, m_BlockSize);
            m_FFTCal.CalFFT(aTmpData);

            // The new complex spectrum is given to the averager before the average is read, so the
            // result already includes this block.
            m_CplxAverage.SetOrginalData(m_FFTCal.GetComplexData());
            m_CplxAverage.GetAverageData(m_FFTCal.GetComplexData());

            m_CplxAverage.GetAmp(ResDataArr);

            // Converts the averaged amplitudes in place, using the channel's sample frequency.
            Spectrum.CalSpectrum(0, ResDataArr, m_BlockSize, 0, SourceSignal.GetSampleFreq(), 1);

            return ResDataArr;
        }

        public float[] GetXData()
        {
            return m_FFTCal.GetXData();
        }

        public void ResetBlockData()
        {
            // Only the block storage is cleared, while the FFT settings and the running average
            // are kept.
            m_BlockData.ReSet();
        }
    }
}
