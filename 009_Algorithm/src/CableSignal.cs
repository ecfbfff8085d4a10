/*
 * Maps sample ranges of a cable signal onto overlapping analysis blocks and reads per-block
 * statistics from file. GetStartIndex and GetStatCount turn a sample start and length into a first
 * block index and a block count. ReadStatDataFromFile, CalXData and GetReadStatDataCount all use
 * that pair. GetXData then gives each block a time in seconds. Real-time signals skip this mapping
 * and use the base class.
 */
using System.Collections.Generic;
using ZalneBex;

namespace Algorithm
{
    public class CableSignal : Algorithm.Signal
    {
        public CableSignal()
        {
            m_SignalAttri = new CableSignalAttri();
            m_Header = new SignalHeader();
            m_SignalAttri.m_SignalType = 31;
            // The header takes its type from the attribute so both carry the same value.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            GetCableAttri().m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(2);
        }

        public CableSignalAttri GetCableAttri()
        {
            return (CableSignalAttri)m_SignalAttri;
        }

        public override int GetOverlap()
        {
            CableSignalAttri attri = (CableSignalAttri)this.GetAttri();
            return attri.m_nOverlap;
        }
        public override string GetXUnit()
        {
            return "s";
        }

        /// <summary>
        /// Gives the first block index for a sample position. For example, with block size 1024 and
        /// overlap 50, the step is 512, so iStart 3000 becomes (3000-1024)/512 = 3. Any iStart
        /// below 1024 gives 0.
        /// </summary>
        protected int GetStartIndex(long iStart)
        {
            int nBlockSize = m_SignalAttri.m_AnalysisBlockSize;
            if (iStart < nBlockSize)
            {
                iStart = 0;
            }
            else
            {
                iStart -= nBlockSize;
            }
            int nOverlap = GetOverlap();
            // Step in samples between the starts of consecutive blocks, found by taking the
            // overlap percentage off the block size.
            int nMove = nBlockSize * (100 - nOverlap) / 100;
            return (int)(iStart / nMove);
        }

        /// <summary>
        /// Counts the blocks covering nCount samples. With step 512, iStart 0 and nCount 2048, the
        /// result is 2048/512 = 4. Since (2048-1024)%512 is 0, no extra block is added.
        /// </summary>
        protected int GetStatCount(long iStart, long nCount)
        {
            int nBlockSize = m_SignalAttri.m_AnalysisBlockSize;
            int nOverlap = GetOverlap();
            int nMove = nBlockSize * (100 - nOverlap) / 100;
            int nStatCount = (int)(nCount / nMove);
            if (iStart + nCount > nBlockSize)
            {
                if ((iStart + nCount - nBlockSize) % nMove != 0)
                {
                    nStatCount++;
                }
            }
            // The result is never less than 2, even for a range of zero or one block.
            if (nStatCount <= 1)
            {
                nStatCount = 2;
            }

            return nStatCount;
        }

        public override long ReadStatDataFromFileEx(int nInstantIndex,long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, 
                                                    out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            ZalneBex.AlgoUtil.ReadStatDataFromFileHandler funReadDataFromFile = null;
            // For stored data, this class's own ReadStatDataFromFile is handed to AlgoUtil as the
            // reader, so reads go through the block mapping below.
            if (!this.m_SignalAttri.m_IsRealTime)
            {
                funReadDataFromFile = this.ReadStatDataFromFile;
            }
            else
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }
            iCount = AlgoUtil.ReadStatDataFromFileEx(funReadDataFromFile, m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            return iCount;
        }

        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData,
                                                     out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }
            // The sample range is turned into a block range before reading, because the file holds
            // one statistic per block.
            long nStartIndex = GetStartIndex(iStart);
            long nCount = GetStatCount(iStart, iCount);
            nCount = ZalneBex.AlgoUtil.ReadStatDataFromFile(m_DataOperator, GetCableAttri().m_nDataType, nStartIndex, nCount, out lstYData, out lstzdata);

            lstXData = null;
            // X values use the count returned by the reader, so they match the number of blocks
            // actually read.
            GetXData((int)nStartIndex, (int)nCount, ref lstXData);
            return nCount;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            long nStartIndex = GetStartIndex(iStart);
            long nStatCount = GetStatCount(iStart, nCount);
           return GetXData(nStartIndex,(int) nStatCount, ref lstXData);
        }

        /// <summary>
        /// Block k gets time (blockSize + k*step)/sampleFreq, the end of that block. For example,
        /// with block size 1024, step 512 and 1024 Hz, index 0 gives 1.0 s and index 1 gives 1.5 s.
        /// </summary>
        public int GetXData(long nIndex, int nReadCount, ref float[] lstXData)
        {
            int nBlockSize = m_SignalAttri.m_AnalysisBlockSize;
            int nOverlap = GetOverlap();
            int nMove = nBlockSize * (100 - nOverlap) / 100;
            double dbSampleUnit = 1.0f / GetSampleFreq();
            // A caller's array is reused when it is long enough, and entries past nReadCount are
            // left unchanged.
            if (lstXData == null)
            {
                lstXData = new float[nReadCount];
            }
            else if (lstXData.Length < nReadCount)
            {
                lstXData = new float[nReadCount];
            }

            for (int i = 0; i < nReadCount; i++)
            {
                lstXData[i] = (float)(m_SignalAttri.m_AnalysisBlockSize * dbSampleUnit + (nIndex + i) * nMove * dbSampleUnit);
            }

            return nReadCount;
        }

        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            // Returns a number of blocks, not samples, with the same minimum of 2.
            return GetStatCount(start, count);
        }
    }
}
