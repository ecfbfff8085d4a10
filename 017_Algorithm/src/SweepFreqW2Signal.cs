/*
 * Holds one sweep-frequency response trace typed as sweepfreqw2, with the same in-memory and
 * stored-block handling as the W1 variant. ClearData sizes the bin array, and SetData then stores
 * each amplitude in re and the bin's frequency in im, which GetYdata and GetXdata read back. For
 * stored data, ReadBlockDataFromFile reads block 0 with selector 2, splits the float buffer into
 * frequency and amplitude halves, and keeps only points whose frequency is nonzero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalveDor;
using DHCompute;

namespace Algorithm
{
    public class SweepFreqW2Signal : Signal
    {
        private fcomplex[] m_Data;

        /// <summary>
        /// GetSweepFreqAttri and GetSweepFreqHeader cast without checks, relying on the types set
        /// here.
        /// </summary>
        public SweepFreqW2Signal()
        {
            m_SignalAttri = new SweepFreqAttri();
            m_Header = new SweepFreqHeader();
            ((SweepFreqAttri)m_SignalAttri).m_SignalType = ERatioFrequencySignalType.sweepfreqw2;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            ((SweepFreqAttri)m_SignalAttri).m_IsInside = false;
            ((SweepFreqAttri)m_SignalAttri).m_IsStoreData = true;
        }

        public override int GetMaxScreenSize()
        {
            // The block size is divided by 2.56 and then one is added; a 2048-point block yields
            // 800 + 1 = 801 points.
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }

        public override int GetBlockDataIndex(int nInstantIndex, double nPos)
        {
            return 0;
        }
        public SweepFreqAttri GetSweepFreqAttri()
        {
            return (SweepFreqAttri)m_SignalAttri;
        }

        public SweepFreqHeader GetSweepFreqHeader()
        {
            return (SweepFreqHeader)m_Header;
        }


        public override string GetXUnit()
        {
            return "Hz";
        }

        public void ClearData()
        {
            // This call must come before SetData or the getters, because they read m_Data without
            // a null check.
            m_Data = new fcomplex[GetAnalysisBlockSize()];
        }

        public void SetData(int index, double data)
        {
            fcomplex temp = new fcomplex();
            temp.re = (float)data;
            // Here im stores a frequency, not an imaginary part: with a 2000 Hz rate and a
            // 500-point block, index 3 maps to 12 Hz.
            temp.im = index * GetSampleFreq() / GetAnalysisBlockSize();
            m_Data.SetValue(temp, index);
        }

        public fcomplex[] GetData()
        {
            return m_Data;
        }

        public float[] GetYdata()
        {
            float[] m_YData = new float[GetAnalysisBlockSize()];
            for (int i = 0; i < m_Data.Length; i++)
            {
                m_YData[i] = m_Data[i].re;
            }
            return m_YData;
        }

        public float[] GetXdata()
        {
            // Output length follows GetAnalysisBlockSize, while the copy loop follows
            // m_Data.Length.
            float[] m_XData = new float[GetAnalysisBlockSize()];
            for (int i = 0; i < m_Data.Length; i++)
            {
                m_XData[i] = m_Data[i].im;
            }
            return m_XData;
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Whatever index the caller passes, only block 0 is read.
            nBlockIndex = 0;

            if (m_SignalAttri.m_IsRealTime)
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);

            int nDataNum = m_SignalAttri.m_AnalysisBlockSize;

            float sampleFreq = GetSampleFreq();

            byte[] blockBuffer = null;
            // The selector value 2 is the only difference in the read from the W1 variant, which
            // passes 1.
            int nState = m_DataOperator.ReadBlockData(nBlockIndex, out blockBuffer, 2);

            // The accepted size is nDataNum * 8 bytes: the frequency half, then the amplitude
            // half. A failed read leaves non-null caller arrays as they were and returns 0.
            if (nState == 0 || blockBuffer.Length != (nDataNum * 4) * 2)
            {
                if (null == lstYData)
                    lstYData = new float[0];

                if (null == lstXData)
                    lstXData = new float[0];

                return 0;
            }

            float[] data = new float[nDataNum * 2];

            Buffer.BlockCopy(blockBuffer, 0, data, 0, (nDataNum * 4) * 2);

            List<float> XData = new List<float>();
            List<float> YData = new List<float>();

            int dataNum = 0;
            for (int i = 0; i < nDataNum; ++i)
            {
                // A zero frequency marks an empty slot, so the pair is dropped; the amplitude is
                // taken from the same offset in the second half of the buffer.
                if (Math.Abs(data[i]) == 0.0f)
                {
                    continue;
                }
                XData.Add(data[i]);
                YData.Add(data[i + nDataNum]);
                ++dataNum;
            }

            lstXData = XData.ToArray();
            lstYData = YData.ToArray();
            return dataNum;

        }

        public override long CalXData(long start, long count, ref float[] lstXData)
        {
            return ZalneBex.AlgoUtil.CalXData(m_SignalAttri, start, count, ref lstXData, null);
        }
    }
}
