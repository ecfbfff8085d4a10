/*
 * Holds one swept-frequency signal and serves its values as Y and X arrays, either from points set
 * in memory or from a block in the sweep data file. ClearData allocates the buffer that SetData
 * fills and that GetData, GetYdata and GetXdata read, so it has to be called first. For file
 * reads, the block is chosen by m_nDataIndex. Points whose X is zero are filtered out, so the
 * arrays returned can be shorter than the block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TalveDor;
using ZalneBex;

namespace Algorithm
{
    public class SweepFreqVSignal : Signal
    {
        /// <summary>
        /// Value in re, frequency in im, one entry per bin; null until ClearData runs.
        /// </summary>
        private fcomplex[] m_Data;
        /// <summary>
        /// 本信号在扫频数据文件中的序号(同 SweepFreqAlgorithm.SaveDataToFile)
        /// </summary>
        protected int m_nDataIndex = 3;
        public SweepFreqVSignal()
            : base()
        {
            m_SignalAttri = new SweepFreqAttri();
            m_Header = new SweepFreqHeader();
            m_SignalAttri.m_SignalType = 154;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public override int GetMaxScreenSize()
        {
            // The result is the block size divided by 2.56, truncated, plus one; 512 gives 201.
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }

        public override int GetBlockDataIndex(int nInstantIndex, double nPos)
        {
            // Always block 0, since file reads also replace the block index with 0.
            return 0;
        }

        public SweepFreqAttri GetSweepFreqAttri()
        {
            return m_SignalAttri as SweepFreqAttri;
        }

        public SweepFreqHeader GetSweepFreqHeader()
        {
            return m_Header as SweepFreqHeader;
        }

        public override string GetXUnit()
        {
            return "Hz";
        }

        public void ClearData()
        {
            // Replaces any earlier points with zeroed entries of block-size length.
            m_Data = new fcomplex[GetAnalysisBlockSize()];
        }

        public void SetData(int index, double data)
        {
            fcomplex val = new fcomplex();
            val.re = (float)data;
            // im is the bin frequency index × sample frequency / block size; index 10 with 2000
            // and 200 gives 100. SetData throws if ClearData has not run or the index is past the
            // end.
            val.im = index * GetSampleFreq() / GetAnalysisBlockSize();
            m_Data.SetValue(val, index);
        }

        public fcomplex[] GetData()
        {
            return m_Data;
        }

        public float[] GetYdata()
        {
            float[] fY = null;

            // Sized by block size while the loop runs over m_Data, so any unfilled tail stays 0.
            fY = new float[GetAnalysisBlockSize()];
            for (int i = 0; i < m_Data.Length; i++)
            {
                fY[i] = m_Data[i].re;
            }
            return fY;
        }

        public float[] GetXdata()
        {
            float[] fX = null;
            int i;

            fX = new float[GetAnalysisBlockSize()];
            for (i = 0; i < m_Data.Length; i++)
            {
                fX[i] = m_Data[i].im;
            }
            return fX;
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Every call works on block 0, whatever index the caller passes.
            nBlockIndex = 0;
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }

            int nBlockSize = m_SignalAttri.m_AnalysisBlockSize;
            GetSampleFreq();
            byte[] buff = null;
            // The P signal passes a fixed 4 in this position.
            int nRetCount = m_DataOperator.ReadBlockData(nBlockIndex, out buff, m_nDataIndex);
            // Anything but exactly 2 × block size floats of 4 bytes each is rejected. Null outputs
            // become empty arrays and 0 is returned.
            if (nRetCount == 0 || buff.Length != nBlockSize * 4 * 2)
            {
                if (lstYData == null)
                {
                    lstYData = new float[0];
                }
                if (lstXData == null)
                {
                    lstXData = new float[0];

                }
                return 0;
            }
            float[] source = new float[nBlockSize * 2];
            Buffer.BlockCopy(buff, 0, source, 0, nBlockSize * 2 * 4);
            int nFilterCount = 0;

            List<float> lstXList = new List<float>();
            List<float> lstYList = new List<float>();
            // X values come from the first half and Y values from the second half, paired by
            // offset j. Zero X entries are skipped, so floats [5,0,7, p,q,r] with block size 3
            // give X [5,7], Y [p,r], and a count of 2.
            for (int j = 0; j < nBlockSize; j++)
            {
                if (Math.Abs(source[j]) == 0.0f)
                {
                    continue;
                }
                lstXList.Add(source[j]);
                lstYList.Add(source[j + nBlockSize]);
                nFilterCount++;
            }

            lstXData = lstXList.ToArray();
            lstYData = lstYList.ToArray();

            return nFilterCount;
        }

        public override long CalXData(long start, long count, ref float[] lstXData)
        {
            // X values are produced by the shared helper from this signal's attributes.
            return AlgoUtil.CalXData(m_SignalAttri, start, count, ref lstXData, null);
        }
    }
}
