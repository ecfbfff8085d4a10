/*
 * Cuts one channel of a Signal into analysis blocks and computes a statistic and an FFT on a ready
 * block. SetCalibrateFreq sizes the blocks to the frequency under test, FillData then feeds
 * samples into the block buffer, and Cal runs the statistics and the FFT on the first ready block.
 * CalAmp and CalPhase return spectra from the most recent Cal, and GetFreqIndex searches that
 * spectrum's frequency axis, so Cal has to come before those calls.
 */
using System;
using System.Collections.Generic;
using Algorithm;

namespace CalibrateSystem
{
    public class SignalItem
    {
        public Signal SourceSignal;
        private OverlapBlockData m_BlockData;
        private int _AnalysisBlockSize;
        private CalStatInfo m_CalStatInfo;

        private FFTCal m_FFTCal;



        public OverlapBlockData BlockData
        {
            get
            {
                return m_BlockData;
            }
        }

        public int AnalysisBlockSize
        {
            get { return _AnalysisBlockSize; }
        }

        public SignalItem(Signal sourceSignal)
        {
            this.SourceSignal = sourceSignal;
            m_BlockData = new OverlapBlockData();

            m_CalStatInfo = new CalStatInfo();

            m_FFTCal = new FFTCal();

            // Default size, used until SetCalibrateFreq sets one.
            _AnalysisBlockSize = 1024;
        }

        public void ResetBlockData()
        {
            m_BlockData.ReSet();
        }

        public void SetCalibrateFreq(float freq)
        {
            float sampleFreq = SourceSignal.GetSampleFreq();
            // Four periods of the test frequency, truncated: a sample rate of 51200 and a
            // frequency of 160 give 4 * 51200 / 160 = 1280 samples.
            int blockSize = (int)(4f * sampleFreq / freq);
            _AnalysisBlockSize = blockSize;
            m_BlockData.SetWrapInfo(blockSize, 0, 0);

            // Buffered data from the previous block size is dropped, so blocks start fresh at the
            // new size.
            m_BlockData.ReSet();
            m_FFTCal.SetParam(blockSize, sampleFreq);
        }

        public int FillData(DATAPOS dataPos,int nInstantIndex)
        {
            float[] rightArr = null;
            float[] leftArr = null;
            SourceSignal.ReadSerialDataFromBuffer(nInstantIndex, dataPos.nTotalDataPos, dataPos.nPerDataCount, ref rightArr,ref leftArr, false);
            // Only the first array read is passed on to the block buffer; the second is not used.
            int fTmpPos = m_BlockData.FillData(dataPos.nTotalDataPos, rightArr, dataPos.nPerDataCount, 0);
            return fTmpPos;
        }

        public float Cal(out float[] data)
        {
            data = new float[0];
            List<float[]> newBlocks = m_BlockData.GetProcessBlockData();
            if (newBlocks.Count == 0)
            {
                return 0.0f;
            }

            float[] temp = newBlocks[0];
            data = new float[temp.Length];
            // data is a separate copy of the block, and only the first ready block is processed.
            Array.Copy(temp, 0, data, 0, data.Length);
            m_CalStatInfo.CalStat(0, temp.Length - 1, temp);

            m_FFTCal.CalFFT(temp);

            return m_CalStatInfo.m_fltValueVir;
        }

        public float[] CalAmp()
        {
            List<float[]> newBlocks = m_BlockData.GetProcessBlockData();
            if (newBlocks.Count == 0)
            {
                return new float[0];
            }

            float[] temp = newBlocks[0];

            // Returns the amplitude from the last CalFFT; the block check only decides whether an
            // empty array comes back instead.
            float[] d1 = m_FFTCal.GetAmpData();

            return d1;
        }

        public float[] CalPhase()
        {
            List<float[]> newBlocks = m_BlockData.GetProcessBlockData();
            if (newBlocks.Count == 0)
            {
                return new float[0];
            }

            float[] temp = newBlocks[0];

            return m_FFTCal.GetPhaseData();
        }

        public int GetFreqIndex(float freq)
        {
            int freqIndex = 0;
            float[] freqArr = m_FFTCal.GetXData();
            if (freqArr != null && freqArr.Length > 0)
            {
                float tmpValue = Math.Abs(freqArr[0] - freq);
                freqIndex = 0;
                // Linear search for the closest bin; ties keep the lower index, so bins 0, 40 and
                // 80 with freq 60 give index 1. Returns 0 when there is no spectrum.
                for (int i = 1; i < freqArr.Length; i++)
                {
                    float tmpAbs = Math.Abs(freqArr[i] - freq);
                    if (tmpAbs < tmpValue)
                    {
                        tmpValue = tmpAbs;
                        freqIndex = i;
                    }
                }
            }
            return freqIndex;
        }
    }
}
