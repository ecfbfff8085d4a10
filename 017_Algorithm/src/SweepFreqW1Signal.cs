/*
 * Holds one sweep-frequency response trace typed as sweepfreqw1, either built in memory or read
 * back from stored block data. A caller calls ClearData, then SetData once per bin; each bin keeps
 * the amplitude in re and its frequency in im, and GetYdata and GetXdata split those out. For
 * non-real-time signals, ReadBlockDataFromFile decodes block 0 into paired frequency and amplitude
 * arrays and drops points whose frequency is zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalveDor;
using DHCompute;

namespace Algorithm
{
   public class SweepFreqW1Signal : Signal
    {
       private fcomplex[] m_Data;

       /// <summary>
       /// The casts in the accessors below only hold because this constructor puts a SweepFreqAttri
       /// and a SweepFreqHeader in place.
       /// </summary>
       public SweepFreqW1Signal()
        {
            m_SignalAttri = new SweepFreqAttri();
            m_Header = new SweepFreqHeader();
            ((SweepFreqAttri)m_SignalAttri).m_SignalType = ERatioFrequencySignalType.sweepfreqw1;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            ((SweepFreqAttri)m_SignalAttri).m_IsInside = false;
            ((SweepFreqAttri)m_SignalAttri).m_IsStoreData = true;
        }

       public override int GetMaxScreenSize()
       {
           // The displayable point count is the block size divided by 2.56, plus one; for a block
           // of 1024 that gives 400 + 1 = 401.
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


       public override string  GetXUnit()
       {
           return "Hz";
       }

       public void ClearData()
        {
            // SetData, GetYdata and GetXdata all dereference m_Data, so this must run first; it
            // also resets every bin to zero.
            m_Data = new fcomplex[GetAnalysisBlockSize()];
        }

       public void SetData(int index, double data)
       {
            fcomplex temp = new fcomplex();
            temp.re = (float)data;
            // The frequency of the bin is index times sample rate over block size; with a 1000 Hz
            // rate and a 1000-point block, index 10 maps to 10 Hz.
            temp.im = index * GetSampleFreq() / GetAnalysisBlockSize();
            m_Data.SetValue(temp, index);
       }

       public fcomplex[] GetData()
       {
           return m_Data;
       }

       public float[] GetYdata()
       {
           // The result is sized from the current block size but filled only over m_Data's length.
           float[] m_YData = new float[GetAnalysisBlockSize()];
           for (int i = 0; i < m_Data.Length; i++ )
           {
               m_YData[i] = m_Data[i].re;
           }

           return m_YData;
       }

       public float[] GetXdata()
       {
           float[] m_XData = new float[GetAnalysisBlockSize()];
           for (int i = 0; i < m_Data.Length; i++)
           {
               m_XData[i] = m_Data[i].im;
           }
           return m_XData;
       }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // The requested index is discarded, so block 0 is always the one read.
            nBlockIndex = 0;

            if (m_SignalAttri.m_IsRealTime)
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);

            int nDataNum = m_SignalAttri.m_AnalysisBlockSize;

            float sampleFreq = GetSampleFreq();

            byte[] blockBuffer = null;
            int nState = m_DataOperator.ReadBlockData(nBlockIndex, out blockBuffer, 1);

            // The block must hold exactly nDataNum frequencies followed by nDataNum amplitudes, 4
            // bytes each. On failure, caller arrays are replaced only if they are null.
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
            // Points with a zero frequency are skipped; for X [0,5,10,0] with Y [a,b,c,d], the
            // output is X [5,10], Y [b,c] and the return value is 2.
            for (int i = 0; i < nDataNum; ++i)
            {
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
