/*
 * Holds one swept-frequency signal and exposes it as separate Y and X float arrays. The data comes
 * either from values set in memory or from a block read from the data file. ClearData must run
 * before SetData, because it creates the array that SetData fills; GetData, GetYdata and GetXdata
 * then read that same array. ReadBlockDataFromFile is a separate path: in real-time mode it defers
 * to the base class, and otherwise it decodes the stored block itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TalveDor;
using ZalneBex;

namespace Algorithm
{
    public class SweepFreqPSignal : Signal
    {
        /// <summary>
        /// Each entry keeps the value passed to SetData in re and its bin frequency in im; it stays
        /// null until ClearData runs.
        /// </summary>
        private fcomplex[] m_Data;
        public SweepFreqPSignal()
            : base()
        {


            m_SignalAttri = new SweepFreqAttri();
            m_Header = new SweepFreqHeader();
            m_SignalAttri.m_SignalType = 155;
            // The header copies the type code from the attributes so the two always agree.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public override int GetMaxScreenSize()
        {
            // For a block size of 1024, 1024 / 2.56 gives 400, so 401 is returned.
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }

        public override int GetBlockDataIndex(int nInstantIndex, double nPos)
        {
            // Every position maps to block 0, matching ReadBlockDataFromFile, which reads block 0
            // whatever index it is given.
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
            m_Data = new fcomplex[GetAnalysisBlockSize()];
        }

        public void SetData(int index, double data)
        {
            fcomplex val = new fcomplex();
            val.re = (float)data;
            // For sample frequency 1000 and block size 100, index 5 gets 50. The index must lie
            // within the array ClearData created.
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
            int i;

            // The result has block-size length; any entries beyond m_Data's length stay 0.
            fY = new float[GetAnalysisBlockSize()];
            for (i = 0; i < m_Data.Length; i++)
            {
                fY[i] = m_Data[i].re;
            }
            return fY;
        }

        public float[] GetXdata()
        {
            float[] fX=null;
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
            // The requested index is overwritten, so both the real-time and file paths read block
            // 0.
            nBlockIndex = 0;
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            int nBlockSize = m_SignalAttri.m_AnalysisBlockSize;
            GetSampleFreq();

            byte[] buff = null;
            int nRetCount = m_DataOperator.ReadBlockData(nBlockIndex, out buff, 4);
            // A valid block holds exactly 2 × block size four-byte floats. Otherwise null outputs
            // become empty arrays, non-null ones are left as they were, and 0 is returned.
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
            // The first half of the floats is the X series and the second half the Y series, and
            // points whose X is zero are dropped. With block size 4 and floats
            // [0,10,20,0,a,b,c,d], X becomes [10,20], Y becomes [b,c], and 2 is returned.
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
            return AlgoUtil.CalXData(m_SignalAttri, start, count, ref lstXData, null);
        }
    }
}
