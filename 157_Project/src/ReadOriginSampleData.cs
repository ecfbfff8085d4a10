/*
 * Reads a continuous time window of samples, always from instant 0, in chunks of at most
 * m_nDefaultReadCount. PrepareRead converts the start and end times to sample positions with the
 * first group's frequency and builds a list of spans. ReadSerialData walks that list front to
 * back, removes each span once it is read, and returns false when none remain.
 * DHReadContinueSampleData gets its spans from m_SampleDataCollect.GetExistDataInfo and reads
 * analog data plus optional other-type data. OutReadSerialSampleData builds one span clamped to
 * the out-data total and reads it through ReadOutDataFromFile.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Algorithm;
using Channel;

namespace Project
{
    //Returns sampled and other data in time sequence, that is, sampling data at each time, and other types of data present at the same time will be returned once
    public class DHReadContinueSampleData : ReadSampleData
    {
        public virtual long PrepareRead(bool bTeam, List<ChannelGroup> lstGroup, double dbStart, double dbEnd)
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
            
            
            // Example: frequency 2000, start 1.0 and end 1.5 give positions 2000 to 3000, a
            // requested count of 1001.
            float fSampleFreq = lstGroup[0].GetSampleParam().GetSampleFreq();
            long nSourceStartPos = (long)(fSampleFreq * dbStart);
            long nSourceEndPos = (long)(fSampleFreq * dbEnd);
            long nSourceCount = nSourceEndPos - nSourceStartPos + 1;
            
            //Prepare to find the original number
            m_SourceComputInfo = new Compute_INFO();
            
            // The span list comes from GetExistDataInfo, and the total below is the sum of the
            // reported span lengths, not nSourceCount.
            m_SampleDataCollect.GetExistDataInfo(lstGroup[0].GetSampleParam().GetSampleFreq(), nSourceStartPos, nSourceCount, out m_SourceComputInfo.lstExistDataInfo);
            m_nExistReadCount = 0;
            m_nTotalNeedReadCount = 0;
            
            for (int k = 0; k < m_SourceComputInfo.lstExistDataInfo.Count; k++)
            {
                m_nTotalNeedReadCount += m_SourceComputInfo.lstExistDataInfo[k].nPerDataCount;
            }
            
            if (!m_bTeam)
            {
                // The non-team buffer is created once here and reused by every ReadFromFile call.
                m_timeSampleData = m_TimeAnalysis.CreateAnalogSampleData(m_nDefaultReadCount, out m_lstTimeGroup, out m_nOneDataBytes);
            }
            
            return m_nTotalNeedReadCount;
        }
        
        /// <summary>
        /// Unlike the instant reader, nothing is restored from a backup. Each span is read once,
        /// and after the last one is removed every call returns false. Example: a span of 1001 with
        /// a default of 500 yields 500, 500 and 1.
        /// </summary>
        public override bool ReadSerialData(out List<SampleData> lstSampleData)
        {
            if (!m_bInit)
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
            
            // Moves the read position to the start of each new span, skipping any gap between
            // spans.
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
            
            // ReadFromFile reads at the current nReadPos, so the position is advanced only after
            // the read.
            lstSampleData = ReadFromFile(nReadCount);
            m_SourceComputInfo.nReadPos += nReadCount;
            m_nExistReadCount += nReadCount;
            
            if (m_SourceComputInfo.nReadPos >= nDataPos + nDataCount)
            {
                // Removing the finished span makes the next span the front one for the following
                // call.
                m_SourceComputInfo.lstExistDataInfo.RemoveAt(0);
            }
            
            return true;
        }
        
        /// <summary>
        /// Does the same reading as the instant reader, but the instant index is fixed at 0.
        /// </summary>
        protected override List<SampleData> ReadFromFile(int nReadCount)
        {
            List<SampleData> lstSampleData = new List<SampleData>();
            
            //Read sampling data
            if (m_bTeam)
            {
                lstSampleData = m_TimeAnalysis.ReadTeamAnalogDataFromFile(m_lstGroup, 0, m_SourceComputInfo.nReadPos, nReadCount);
            }
            else
            {
                lstSampleData = m_TimeAnalysis.ReadAnalogDataFromFile(m_timeSampleData, m_lstTimeGroup, m_nOneDataBytes, 0, m_SourceComputInfo.nReadPos, nReadCount);
            }
            
            if (m_bNeedReadOtherTypeData)
            {
                //Read other types of data
                if (m_bTeam)
                {
                    List<SampleData> lstOtherSampleData = m_TimeAnalysis.ReadTeamStaticDataFromFile(m_lstGroup, 0, m_SourceComputInfo.nReadPos, nReadCount);
                    lstSampleData.AddRange(lstOtherSampleData);
                }
                else
                {
                    List<SampleData> lstOtherSampleData = m_TimeAnalysis.ReadOtherTypeDataFromeFile(0, m_SourceComputInfo.nReadPos, nReadCount);
                    lstSampleData.AddRange(lstOtherSampleData);
                }
            }
            
            return lstSampleData;
        }
    }
    
    //Read serial data, not an instantaneous
    class OutReadSerialSampleData : DHReadContinueSampleData
    {
        
        /// <summary>
        /// Does not set m_bTeam, creates no analog buffer and consults no existing-data list.
        /// Instead it clamps the range to the out-data total. Example: a total of 800 with
        /// positions 500 to 1000 gives 800 - 500 = 300 samples.
        /// </summary>
        public override long PrepareRead(bool bTeam, List<ChannelGroup> lstGroup, double dbStart, double dbEnd)
        {
            
            m_bInit = false;
            
            if (lstGroup.Count == 0)
            {
                return 0;
            }
            
            m_lstGroup = lstGroup;
            
            //Data is initialized using lstGroup[0] as a reference
            m_bInit = true;
            
            
            float fSampleFreq = lstGroup[0].GetSampleParam().GetSampleFreq();
            long nSourceStartPos = (long)(fSampleFreq * dbStart);
            long nSourceEndPos = (long)(fSampleFreq * dbEnd);
            long nSourceCount = nSourceEndPos - nSourceStartPos + 1;
            
            long nTotalDataCount = m_TimeAnalysis.GetOutDataTotalDataCount(lstGroup[0]);
            
            // A start past the end of the data restarts at position 0.
            if (nSourceStartPos >= nTotalDataCount)
            {
                nSourceStartPos = 0;
            }
            
            if (nSourceStartPos + nSourceCount > nTotalDataCount)
            {
                nSourceCount = nTotalDataCount - nSourceStartPos;
            }
            
            // At least one sample is requested, even when dbEnd precedes dbStart.
            if (nSourceCount <= 0)
            {
                nSourceCount = 1;
            }
            
            m_SourceComputInfo = new Compute_INFO();
            m_SourceComputInfo.lstExistDataInfo = new List<DATAPOS>();
            
            DATAPOS dPos = new DATAPOS();
            dPos.nTotalDataPos = nSourceStartPos;
            dPos.nPerDataCount = nSourceCount;
            m_SourceComputInfo.lstExistDataInfo.Add(dPos);
            
            m_nExistReadCount = 0;
            // With a single span, the total to read equals that span's length.
            m_nTotalNeedReadCount = nSourceCount;
            
            return m_nTotalNeedReadCount;
        }
        
        protected override List<SampleData> ReadFromFile(int nReadCount)
        {
            return m_TimeAnalysis.ReadOutDataFromFile(m_lstGroup, 0, m_SourceComputInfo.nReadPos, nReadCount);
        }
    }
}
