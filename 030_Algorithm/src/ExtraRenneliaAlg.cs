/*
 * Handles rotation-speed data stored as multi-value records, where each instant has a position and
 * one float per channel. During sampling the calls run in a fixed order. ReadProcessData is not
 * involved: ReceiveProcessData copies each record into m_lststaticbuffer, CalRenneliaData turns
 * the buffered records into per-signal values with times, and FireAllDataChangeEvent then empties
 * the buffer and notifies the active signals. Delete, intercept and resample operations read the
 * stored records in chunks of 102400 and pass each chunk to a matching Process helper. Most of
 * these operations also need an associated ExtraRenneliaAlg and return false without one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObdeVio;

namespace Algorithm
{
    public partial class ExtraRenneliaAlg : RenneliaAlgorithm
    {
        /// <summary>
        /// Buffers received samples until CalRenneliaData converts them and FireAllDataChangeEvent
        /// clears them.
        /// </summary>
        protected List<STATIC_DATA> m_lststaticbuffer; // 这个开始是正确时间管理,后期变成了相对和绝对时间相结合的管理

        public ExtraRenneliaAlg()
            : base()
        {
            m_lststaticbuffer = new List<STATIC_DATA>();
            m_AlgorithmType = (int)DHAlgorithmType.AlgType_ExtraRennelia;
            m_ExistSignalTypes.Add((int)DHSignalType.SignalType_Rennelia);
        }
        /// <summary>
        /// Reads nCount stored records of block nBlockIndex through the first destination signal
        /// and appends one SampleData per record to lstData. Nothing is added when there are no
        /// destination signals, when the first signal is not an OriRotateSignal, or when the read
        /// returns zero records.
        /// </summary>
        public void ReadExtraRenneliaDataFromFile(int nBlockIndex, long nStart, int nCount, List<SampleData> lstData)
        {
            if (DesSignals.Count == 0)
            {
                return;
            }
            OriRotateSignal signal = DesSignals[0] as OriRotateSignal;
            if (signal == null)
            {
                return;
            }

            byte[] bytData;
            int nActualCount = signal.ReadBytesDataFromFile(nBlockIndex, nStart, nCount, out bytData);
            if (nActualCount == 0)
            {
                return;
            }

            // Each record is an 8-byte position followed by one float per channel. For example, 3
            // channels give 3 * 4 + 8 = 20 bytes, so record i starts at byte i * 20.
            int nChannelCount = signal.GetRenneliaAttri().m_nNumber;
            int nPerLength = nChannelCount * sizeof(float) + 8;
            for (int i = 0; i < nActualCount; i++)
            {
                SampleData data = new SampleData();
                // The message ID depends only on whether the algorithm is associated with an
                // instrument channel.
                if (m_bAssicateInstrChn)
                {
                    data.m_nMessageID = 1;
                }
                else
                {
                    data.m_nMessageID = 6;
                }
                data.m_strMachineIP = m_strIP;
                data.m_nChannelGroupID = m_nChannelGroupID;
                data.m_nTrigBlockIndex = nBlockIndex;
                data.m_nChannelStyle = (int)Channel.CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE;
                // Only the float payload goes into the sample, so its size leaves out the 8-byte
                // position.
                data.m_nTotalBytesCount = nChannelCount * sizeof(float);
                data.m_SampleData = new byte[data.m_nTotalBytesCount];

                data.m_nMachineID = m_nMachineID;
                // In continuous sampling the position is 64-bit: the high word is in bytes 0-3 and
                // the low word in bytes 4-7. For example, high 1 and low 5 give 4294967301.
                if (m_SampleDataCollect.IsContinueSample())
                {
                    uint nHigh = BitConverter.ToUInt32(bytData, i * nPerLength);
                    uint nLow = BitConverter.ToUInt32(bytData, i * nPerLength + sizeof(uint));
                    Int64 nTotalPos = ((Int64)nHigh << 32) | nLow;
                    data.SetStartPos(nTotalPos);
                }
                else
                {
                    int nPos = BitConverter.ToInt32(bytData, i * nPerLength + 4);
                    data.SetStartPos(nPos);
                }
                // The payload starts right after the 8-byte position of record i.
                Buffer.BlockCopy(bytData, i * nPerLength + 8, data.m_SampleData, 0, data.m_nTotalBytesCount);

                lstData.Add(data);
            }
        }

        /// <summary>
        /// Deletes a time range through the associated algorithm's data operator. Returns false
        /// when there is no associated ExtraRenneliaAlg.
        /// </summary>
        public bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            ExtraRenneliaAlg sameAlg = m_AssicateAlgorithm as ExtraRenneliaAlg;
            if (sameAlg == null)
            {
                return false;
            }
            return DeleteData(sameAlg.m_DataOperator, fltSampleFreq, dbStart, dbEnd, eventstring);
        }
        /// <summary>
        /// Reads this algorithm's own data file in chunks and hands each chunk, with the sample
        /// range, to ProcessWriteData, which gets dataOperator as its target. Returns false only
        /// when the total index cannot be read.
        /// </summary>
        private bool DeleteData(SourceDataOperator dataOperator, float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            long nPos = 0;
            long nTotal = 0;
            // nPos is the first record position and nTotal the record count taken from the index.
            // Each read starts at nPos, which then advances by the count actually read.
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out nPos, out nTotal))
            {
                return false;
            }
            // Seconds become sample indices: the start is truncated and the end rounded up, so
            // partial samples at both ends are included. For example, at 1000 Hz, 1.2345 s to
            // 2.0001 s gives 1234 to 2001.
            Int64 nStart = (Int64)(fltSampleFreq * dbStart);
            Int64 nEnd = (Int64)Math.Ceiling(fltSampleFreq * dbEnd);

            int nRawCount = m_DataOperator.GetDataByteSize();// 一次读取的号数
            // Full chunks of 102400 records are read first and the remainder afterwards. For
            // example, nTotal 250000 gives two full reads and then one of 45200.
            int nCount = 102400;
            Int64 nNumber = nTotal / nCount;
            for (int i = 0; i < nNumber; i++)
            {
                byte[] buffer;
                int nActualLen = m_DataOperator.ReadStaticData(0, nPos, nCount, out buffer);
                ProcessWriteData(dataOperator, nStart, nEnd, nActualLen, buffer);
                nPos += nActualLen;
            }

            // The remainder read starts where the last full chunk ended; when nTotal is below
            // 102400 it is the only read.
            int nLen = (int)(nTotal % nCount);
            if (nLen != 0)
            {
                byte[] buffer;
                int nActualLen = m_DataOperator.ReadStaticData(0, nPos, nLen, out buffer);
                ProcessWriteData(dataOperator, nStart, nEnd, nActualLen, buffer);
            }

            return true;
        }

        /// <summary>
        /// Writes the records through DeleteData into a temporary file that has a fresh header,
        /// then copies that file over the original. Returns false when the data file does not exist
        /// or the pass fails.
        /// </summary>
        public bool DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            string strDataFile = m_DataOperator.DataFilePath;
            if (!File.Exists(strDataFile))
            {
                return false;
            }
            // Four bytes per destination signal per instant, with one slot when there are no
            // signals, the same sizing as CreateOrOpenFile.
            int nBytesCountPerInstant = 1;
            if (DesSignals.Count != 0)
            {
                nBytesCountPerInstant = DesSignals.Count;
            }

            string strTempFile = Utility.GetTempFilePath(strDataFile);
            SourceDataOperator dataOperator = new SourceDataOperator();
            dataOperator.SetParam(m_SampleDataCollect, 4 * nBytesCountPerInstant, GetInstantBlockSize(),
                GetSampleFreq(),1,0);
            dataOperator.OpenFile(Path.GetDirectoryName(strTempFile), Path.GetFileNameWithoutExtension(strTempFile),
                m_FileSuffix, true, IsNeedJumpFile(), true);
            WriteFileHeader(dataOperator, 1);

            // On failure only the temporary file is closed and deleted; the original stays open
            // and untouched.
            if (!DeleteData(dataOperator, fltSampleFreq, dbStart, dbEnd, eventstring))
            {
                dataOperator.CloseFile();
                File.Delete(strTempFile);
                return false;
            }
            // Both files are closed before the copy, because the original is overwritten and the
            // temporary file is deleted.
            m_DataOperator.CloseFile();
            dataOperator.CloseFile();

            File.Copy(strTempFile, strDataFile, true);
            File.Delete(strTempFile);

            // The data file is reopened with bCreate false, so later reads see the rewritten
            // records.
            m_DataOperator.OpenFile(Path.GetDirectoryName(strTempFile),
                Path.GetFileNameWithoutExtension(strDataFile), m_FileSuffix, false, IsNeedJumpFile(), true);
            return true;
        }

        /// <summary>
        /// Passes every chunk, together with the whole list of ranges, to ProcessDeleteData.
        /// Returns false for a null or empty list, when there is no associated ExtraRenneliaAlg, or
        /// when the index cannot be read.
        /// </summary>
        public bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd, Action<string> eventstring)
        {
            if ((lstStartEnd == null) || (lstStartEnd.Count == 0))
            {
                return false;
            }
            ExtraRenneliaAlg sameAlg = m_AssicateAlgorithm as ExtraRenneliaAlg;
            if (sameAlg == null)
            {
                return false;
            }

            long nPos = 0;
            long nTotal = 0;
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out nPos, out nTotal))
            {
                return false;
            }
            int nRawCount = m_DataOperator.GetDataByteSize();// 一次读取的号数
            int nCount = 102400;
            Int64 nNumber = nTotal / nCount;
            for (int i = 0; i < nNumber; i++)
            {
                byte[] buffer;
                int nActualLen = m_DataOperator.ReadStaticData(0, nPos, nCount, out buffer);
                ProcessDeleteData(fltSampleFreq, lstStartEnd, nActualLen, buffer);
                nPos += nActualLen;
            }

            int nLen = (int)(nTotal % nCount);
            if (nLen != 0)
            {
                byte[] buffer;
                int nActualLen = m_DataOperator.ReadStaticData(0, nPos, nLen, out buffer);
                ProcessDeleteData(fltSampleFreq, lstStartEnd, nActualLen, buffer);
            }

            return true;
        }

        /// <summary>
        /// sameAlg is null-checked here, as in the delete and resample paths.
        /// </summary>
        public bool Intercept(float fltSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<string> eventstring)
        {
            // 如果是集合数据,则这个索引为0
            long nPos = 0;
            long nTotal = 0;
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out nPos, out nTotal))
            {
                return false;
            }

            // ProcessInterceptData receives the associated algorithm's data operator for every
            // chunk.
            ExtraRenneliaAlg sameAlg = m_AssicateAlgorithm as ExtraRenneliaAlg;
            if (sameAlg == null)
            {
                return false;
            }
            SourceDataOperator sameOperator = sameAlg.m_DataOperator;

            int nRawCount = m_DataOperator.GetDataByteSize();// 一次读取的号数
            int nCount = 102400;
            long nReadCount = nTotal / nCount;
            // Same conversion as DeleteData: truncated start and rounded-up end.
            Int64 nStart = (Int64)(fltSampleFreq * dbStart);
            Int64 nEnd = (Int64)Math.Ceiling(fltSampleFreq * dbEnd);
            for (int i = 0; i < nReadCount; i++)
            {
                byte[] buffer;
                int nActualLen = m_DataOperator.ReadStaticData(0, nPos, nCount, out buffer);
                ProcessInterceptData(sameOperator, nStart, nEnd, nActualLen, buffer);
                nPos += nActualLen;
            }
            int nLen = (int)(nTotal % nCount);
            if (nLen != 0)
            {
                byte[] buffer;
                int nActualLen = m_DataOperator.ReadStaticData(0, nPos, nLen, out buffer);
                ProcessInterceptData(sameOperator, nStart, nEnd, nActualLen, buffer);
            }

            return true;
        }

        /// <summary>
        /// Passes chunks to ProcessResampleData with the range in source-frequency samples and the
        /// frequency ratio.
        /// </summary>
        public bool ResampleData(float fltSourFreq, float fltReSampleFreq,
            int nInstantIndex, double dbStart, double dbEnd, bool bAllInstant, bool bContinueSample, Action<string> eventstring)
        {
            ExtraRenneliaAlg sameAlg = m_AssicateAlgorithm as ExtraRenneliaAlg;
            if (sameAlg == null)
            {
                return false;
            }
            long nPos = 0; // 如果是集合数据,则这个索引为0
            long nTotal = 0;
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out nPos, out nTotal))
            {
                return false;
            }
            // Ratio of the new frequency to the old one. For example, resampling 1000 Hz to 250 Hz
            // gives 0.25.
            double dbRatio = fltReSampleFreq / fltSourFreq;
            int nRawCount = m_DataOperator.GetDataByteSize();// 一次读取的号数
            int nCount = 102400;
            long nReadCount = nTotal / nCount;
            long nStart = (long)(dbStart * fltSourFreq); // 此时应以原来的采样频率来计算;nStart为包含的点 > nStart
            // Unlike DeleteData and Intercept, the end is truncated as well. For example, 2.0005 s
            // at 1000 Hz gives 2000.
            long nEnd = (long)(dbEnd * fltSourFreq);

            for (int i = 0; i < nReadCount; i++)
            {
                byte[] buffer;
                int nActualLen = m_DataOperator.ReadStaticData(0, nPos, nCount, out buffer);
                ProcessResampleData(nStart, nEnd, dbRatio, nActualLen, buffer);
                nPos += nActualLen;
            }
            int nLen = (int)(nTotal % nCount);
            if (nLen != 0)
            {
                byte[] buffer;
                int nActualLen = m_DataOperator.ReadStaticData(0, nPos, nLen, out buffer);
                ProcessResampleData(nStart, nEnd, dbRatio, nActualLen, buffer);
            }

            return true;
        }

        public void ReceiveProcessData(int nBlockIndex, long nDataPos, byte[] data, int nBytesCount)
        {
            // STATIC_DATA is filled field by field without new, so it is a value type and the list
            // holds copies.
            STATIC_DATA tmpData;
            tmpData.nBlockIndex = nBlockIndex;
            tmpData.nPos = nDataPos;
            // The bytes are copied, so the caller may reuse data after this call returns.
            tmpData.data = new byte[nBytesCount];
            Buffer.BlockCopy(data, 0, tmpData.data, 0, nBytesCount);
            m_lststaticbuffer.Add(tmpData);
        }

        /// <summary>
        /// For every active OriRotateSignal, takes that signal's float out of each buffered record,
        /// converts it with CalData and stores it with its time. The buffer is left for
        /// FireAllDataChangeEvent to clear.
        /// </summary>
        public void CalRenneliaData()
        {
            if (m_lststaticbuffer.Count == 0)
            {
                return;
            }
            for (int i = 0; i < DesSignals.Count; i++)
            {
                OriRotateSignal signal = DesSignals[i] as OriRotateSignal;
                if ((signal != null) && signal.IsSignalStatusON())
                {
                    // m_nDataIndex selects this signal's float within the record payload, at byte
                    // offset index * 4.
                    int nIndex = signal.GetRenneliaAttri().m_nDataIndex;
                    for (int j = 0; j < m_lststaticbuffer.Count; j++)
                    {
                        // Time in seconds from the sample position. For example, position 2500 at
                        // 100 Hz gives 25 s.
                        float fltPos = m_lststaticbuffer[j].nPos / signal.GetSampleFreq();
                        float fltValue = BitConverter.ToSingle(m_lststaticbuffer[j].data, nIndex * 4);
                        fltValue = signal.CalData(fltValue);
                        signal.SaveStatDataToBuffer(m_lststaticbuffer[j].nBlockIndex, 0, fltValue, fltPos);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the buffer, then raises a data-changed event on each active signal. No event
        /// fires when nothing was buffered since the last call.
        /// </summary>
        public void FireAllDataChangeEvent()
        {
            if (m_lststaticbuffer.Count != 0)
            {
                m_lststaticbuffer.Clear();
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    if (m_DesSignals[i].IsSignalStatusON())
                    {
                        m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            // Records buffered during an earlier run are dropped before the new run.
            m_lststaticbuffer.Clear();
        }

        /// <summary>
        /// Estimated bytes saved per second: 12 bytes per signal per sample, with the frequency
        /// capped at 100 Hz. For example, 500 Hz and 3 signals give 100 * 12 * 3 = 3600.
        /// </summary>
        public override int GetOneSecondNeedSaveBytes()
        {
            int nResult = 0;
            float fltSampleFreq = GetSampleFreq();
            if (fltSampleFreq > 100)
            {
                fltSampleFreq = 100;
            }
            nResult = (int)(fltSampleFreq * 12 * DesSignals.Count);
            return nResult;
        }
    }
}
