/*
 * Reads a time window of samples from one or more captures (instants) in chunks. PrepareRead turns
 * the start and end times into a single sample span through InitInstantParam and returns the total
 * count to read. The caller then calls ReadSerialData repeatedly; each call reads up to
 * m_nDefaultReadCount samples through ReadFromFile and returns false once every instant is done.
 * The span list in m_SourceComputInfo is used up as it is read and is restored from
 * m_bakComputInfo for each next instant, so PrepareRead must run before any read. The Out variant
 * reads through ReadOutDataFromFile in place of the analog and other-type readers.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Algorithm;
using Channel;

namespace Project
{
    public class ReadInstantSampleData : ReadSampleData
    {
        /// <summary>
        /// Copy of the span list, taken before any read. ReadSerialData restores m_SourceComputInfo
        /// from it when moving to the next instant, because reading removes spans from the live
        /// list.
        /// </summary>
        protected Compute_INFO m_bakComputInfo;
        /// <summary>
        /// Instant currently being read. Reading stops once it reaches m_nMaxInstantIndex, which is
        /// exclusive.
        /// </summary>
        protected int m_nInstantIndex;
        protected int m_nMaxInstantIndex;
        
        /// <summary>
        /// Converts the time range in seconds to sample positions using the first group's sample
        /// frequency, clamps them into one sample block and sets the instant range. Example:
        /// frequency 1000, start 0.5 and end 1.0 give positions 500 to 1000, a count of 501. With a
        /// block size of 800 the count is cut to 800 - 500 = 300.
        /// </summary>
        protected void InitInstantParam(double dbStart, double dbEnd, int nInstantIndex, bool bAllInstant)
        {
            int nSampleBlockSize = m_lstGroup[0].GetSampleParam().m_nSampleBlockSize;
            float fSampleFreq = m_lstGroup[0].GetSampleParam().GetSampleFreq();
            long nSourceStartPos = (long)(fSampleFreq * dbStart);
            long nSourceEndPos = (long)(fSampleFreq * dbEnd);
            long nSourceCount = nSourceEndPos - nSourceStartPos + 1;
            
            // A start beyond the block falls back to the block's first sample rather than
            // producing an empty span.
            if (nSourceStartPos >= nSampleBlockSize)
            {
                nSourceStartPos = 0;
            }
            
            if (nSourceStartPos + nSourceCount > nSampleBlockSize)
            {
                nSourceCount = nSampleBlockSize - nSourceStartPos;
            }
            
            // Keeps at least one sample, for example when dbEnd is before dbStart and the count
            // comes out negative.
            if (nSourceCount <= 0)
            {
                nSourceCount = 1;
            }
            
            //Prepare to find the original number
            m_SourceComputInfo = new Compute_INFO();
            m_SourceComputInfo.lstExistDataInfo = new List<DATAPOS>();
            
            DATAPOS dPos = new DATAPOS();
            dPos.nTotalDataPos = nSourceStartPos;
            dPos.nPerDataCount = nSourceCount;
            
            m_SourceComputInfo.lstExistDataInfo.Add(dPos);

            // The backup is taken before any read, so every later instant starts from this same
            // span.
            m_bakComputInfo = m_SourceComputInfo.Clone();
            
            // With bAllInstant, instants 0 through nInstantIndex are read, so nInstantIndex 3
            // gives four instants; otherwise only nInstantIndex itself is read.
            if (bAllInstant)
            {
                m_nInstantIndex = 0;
                m_nMaxInstantIndex = nInstantIndex + 1;
            }
            else
            {
                m_nInstantIndex = nInstantIndex;
                m_nMaxInstantIndex = nInstantIndex + 1;
            }
            
            m_nExistReadCount = 0;
        
            // The total is one span length for each capture to be read. It is reset here and
            // then summed into m_nTotalNeedReadCount.
            m_nTotalNeedReadCount = 0;
            int nTempIndex = m_nInstantIndex;
            while (nTempIndex < m_nMaxInstantIndex)
            {
                // With the example span of 300 and four instants, the total is 1200.
                m_nTotalNeedReadCount += m_SourceComputInfo.lstExistDataInfo[0].nPerDataCount;
                
                nTempIndex++;
            }
        }
    }
    
    public class DHReadInstantSampleData : ReadInstantSampleData
    {
        
        /// <summary>
        /// Clears m_bInit first, so a call with an empty group list returns 0 and leaves
        /// ReadSerialData returning false. For non-team reads, a buffer sized for
        /// m_nDefaultReadCount is created here, and ReadFromFile later passes it to
        /// ReadAnalogDataFromFile.
        /// </summary>
        public virtual long PrepareRead(bool bTeam, List<ChannelGroup> lstGroup, double dbStart, double dbEnd, int nInstantIndex, bool bAllInstant)
        {
            
            
            m_bInit = false;
            
            if (lstGroup.Count == 0)
            {
                return 0;
            }
            
            m_bTeam = bTeam;
            m_lstGroup = lstGroup;
            
            //Data is initialized using lstGroup[0] as a reference
            m_bInit = true;
            
            InitInstantParam(dbStart, dbEnd, nInstantIndex, bAllInstant);
            
            if (!m_bTeam)
            {
                m_timeSampleData = m_TimeAnalysis.CreateAnalogSampleData(m_nDefaultReadCount, out m_lstTimeGroup, out m_nOneDataBytes);
            }
            return m_nTotalNeedReadCount;
        }
        
        /// <summary>
        /// Returns one chunk of at most m_nDefaultReadCount samples per call. It returns false when
        /// not prepared or once all instants are read. Example: a span of 300 with a default of 128
        /// yields chunks of 128, 128 and 44, then moves to the next instant.
        /// </summary>
        public override bool ReadSerialData(out List<SampleData> lstSampleData)
        {
            if (!m_bInit)
            {
                lstSampleData = new List<SampleData>();
                return false;
            }
            
            if (m_nInstantIndex >= m_nMaxInstantIndex)
            {
                lstSampleData = new List<SampleData>();
                return false;
            }
            
            if (m_SourceComputInfo.lstExistDataInfo.Count == 0)
            {
                lstSampleData = new List<SampleData>();
                return false;
            }
            
            long nDataPos = m_SourceComputInfo.lstExistDataInfo[0].nTotalDataPos;
            long nDataCount = m_SourceComputInfo.lstExistDataInfo[0].nPerDataCount;
            
            // A fresh or restored span starts reading at its own start position.
            if (m_SourceComputInfo.nReadPos < nDataPos)
            {
                m_SourceComputInfo.nReadPos = nDataPos;
            }
            
            if (m_SourceComputInfo.nReadPos > nDataPos + nDataCount)
            {
                lstSampleData = new List<SampleData>();
                return false;
            }
            
            int nReadCount = m_nDefaultReadCount;
            
            if (m_SourceComputInfo.nReadPos + nReadCount > nDataPos + nDataCount)
            {
                nReadCount = (int)(nDataPos + nDataCount - m_SourceComputInfo.nReadPos);
            }
            
            // ReadFromFile reads at nReadPos before it is advanced, so the advance must come after
            // this call.
            lstSampleData = ReadFromFile(nReadCount);
            m_SourceComputInfo.nReadPos += nReadCount;
            m_nExistReadCount += nReadCount;
            
            if (m_SourceComputInfo.nReadPos >= nDataPos + nDataCount)
            {
                m_SourceComputInfo.lstExistDataInfo.RemoveAt(0);
                
                // Once the only span is used up, the next instant starts over from the backup
                // span.
                if (m_SourceComputInfo.lstExistDataInfo.Count == 0)
                {
                    m_nInstantIndex++;
                    m_SourceComputInfo = m_bakComputInfo.Clone();
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// Reads analog data for the current instant and read position. It then appends other-type
        /// data for the same range when m_bNeedReadOtherTypeData is set. Team reads pass the group
        /// list; non-team reads use the buffer created in PrepareRead.
        /// </summary>
        protected override List<SampleData> ReadFromFile(int nReadCount)
        {
            List<SampleData> lstSampleData = new List<SampleData>();
            
            //Read sampling data
            if (m_bTeam)
            {
                lstSampleData = m_TimeAnalysis.ReadTeamAnalogDataFromFile(m_lstGroup, m_nInstantIndex, m_SourceComputInfo.nReadPos, nReadCount);
            }
            else
            {
                lstSampleData = m_TimeAnalysis.ReadAnalogDataFromFile(m_timeSampleData, m_lstTimeGroup, m_nOneDataBytes, m_nInstantIndex, m_SourceComputInfo.nReadPos, nReadCount);
            }
            
            
            if (m_bNeedReadOtherTypeData)
            {
                //Read other types of data
                if (m_bTeam)
                {
                    List<SampleData> lstOtherSampleData = m_TimeAnalysis.ReadTeamStaticDataFromFile(m_lstGroup, m_nInstantIndex, m_SourceComputInfo.nReadPos, nReadCount);
                    lstSampleData.AddRange(lstOtherSampleData);
                }
                else
                {
                    List<SampleData> lstOtherSampleData = m_TimeAnalysis.ReadOtherTypeDataFromeFile(m_nInstantIndex, m_SourceComputInfo.nReadPos, nReadCount);
                    lstSampleData.AddRange(lstOtherSampleData);
                }
            }
            
            return lstSampleData;
        }
    }
    
    //Read instantaneous data, complete 1 reading, leaving the time data count
    class OutReadInstantSampleData : DHReadInstantSampleData
    {
        
        /// <summary>
        /// Leaves m_bTeam unchanged and creates no analog buffer, since ReadFromFile here reads
        /// only through ReadOutDataFromFile.
        /// </summary>
        public override long PrepareRead(bool bTeam, List<ChannelGroup> lstGroup, double dbStart, double dbEnd, int nInstantIndex, bool bAllInstant)
        {
            
            m_bInit = false;
            
            if (lstGroup.Count == 0)
            {
                return 0;
            }
            
            m_lstGroup = lstGroup;
            
            m_bInit = true;
            
            InitInstantParam(dbStart, dbEnd, nInstantIndex, bAllInstant);
            
            return m_nTotalNeedReadCount;
        }
        
        protected override List<SampleData> ReadFromFile(int nReadCount)
        {
            return m_TimeAnalysis.ReadOutDataFromFile(m_lstGroup, m_nInstantIndex, m_SourceComputInfo.nReadPos, nReadCount);
        }
    }
}
