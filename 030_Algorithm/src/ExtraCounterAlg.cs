/*
 * Extends the counter algorithm in three ways: it reads stored pulse records back as SampleData,
 * buffers and converts live blocks, and makes chunked passes over the stored data for delete,
 * resample and intercept. Live data first goes through ReceiveProcessData, which copies each block
 * into m_lststaticbuffer. CalCountData then turns each buffered block into one value per active
 * signal, and FireAllDataChangeEvent clears the buffer and notifies the signals; the buffer is
 * cleared only there. The file passes read the valid range from the shared index process and walk
 * it in chunks of 102400. Each chunk goes to a process method along with a sample range computed
 * from dbStart and dbEnd times a frequency.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.InteropServices;
using Channel;
using ObdeVio;

namespace Algorithm
{
    public partial class ExtraCounterAlg : CounterAlgorithm
    {
        /// <summary>
        /// Blocks received since the last FireAllDataChangeEvent, each kept with its block index
        /// and position.
        /// </summary>
        protected List<STATIC_DATA> m_lststaticbuffer;
        public ExtraCounterAlg()
            : base()
        {
            m_lststaticbuffer = new List<Algorithm.STATIC_DATA>();
            // Algorithm type 8, accepting the three counter signal types that CreateInstance can
            // build.
            m_AlgorithmType = 8;

            m_ExistSignalTypes.Add(52);   //脉冲方向
            m_ExistSignalTypes.Add(53);   //计数器速度
            m_ExistSignalTypes.Add(54);   //位移
        }

        /// <summary>
        /// Reads nCount instant records from the first signal's file and appends one SampleData per
        /// record actually read. It does nothing if there are no signals, if the first signal is
        /// not a counter, or if nothing is read.
        /// </summary>
        public void ReadExtraCountDataFromFile(int nBlockIndex, long nStart, int nCount, List<SampleData> lstData)
        {
            if (m_DesSignals.Count == 0)
            {
                return;
            }

            CounterSignal counter = m_DesSignals[0] as CounterSignal;
            if (counter == null)
            {
                return;
            }

            int nMachCellID = 0;
            int nActualCount;
            Byte[] data;
            nActualCount = counter.ReadBytesDataFromFile(nBlockIndex, nStart, nCount, out data);
            if (nActualCount == 0)
            {
                return;
            }
            nMachCellID = counter.GetCounterAttri().m_nNumber;

            // Each record is an 8-byte position field followed by m_nNumber PulsData items; with
            // m_nNumber 3, record n starts at n * (3 * PulsData size + 8).
            int nInstantSize = nMachCellID * Marshal.SizeOf(typeof(PulsData)) + 8;
            for (int n = 0; n < nActualCount; n++)
            {
                SampleData sampledata = new SampleData();
                if (m_bAssicateInstrChn)
                {
                    sampledata.m_nMessageID = 1;
                }
                else
                {
                    sampledata.m_nMessageID = 6;
                }

                sampledata.m_strMachineIP = m_strIP;
                sampledata.m_nChannelGroupID = m_nChannelGroupID;
                sampledata.m_nChannelStyle = 5;

                sampledata.m_nTotalBytesCount = nMachCellID * Marshal.SizeOf(typeof(PulsData));//单个数据长度
                sampledata.m_SampleData = new byte[sampledata.m_nTotalBytesCount];
                sampledata.m_nMachineID = m_nMachineID;

                // Continuous sampling stores a 64-bit position as two 32-bit halves, high half
                // first, so high 1 and low 5 give 4294967301. Otherwise only the second four bytes
                // are read, as a signed 32-bit position.
                if (m_SampleDataCollect.IsContinueSample())
                {
                    uint nHigh = BitConverter.ToUInt32(data, n * nInstantSize);
                    uint nLow = BitConverter.ToUInt32(data, n * nInstantSize + 4);
                    long lPosin = ((long)nHigh << 32) | nLow;
                    sampledata.SetStartPos(lPosin);
                }
                else
                {
                    int nStartPos = BitConverter.ToInt32(data, n * nInstantSize + 4);
                    sampledata.SetStartPos(nStartPos);
                }

                // The payload after the 8-byte position field is copied as the sample's data.
                Buffer.BlockCopy(data, n * nInstantSize + 8, sampledata.m_SampleData, 0, sampledata.m_nTotalBytesCount);

                lstData.Add(sampledata);
            }
        }

        /// <summary>
        /// Copies the bytes so that later reuse of the caller's buffer does not change the buffered
        /// block. Nothing is processed until CalCountData runs.
        /// </summary>
        public void ReceiveProcessData(int nBlockIndex, long nDataPos, Byte[] data, int nBytesCount)
        {
            STATIC_DATA staticdata = new STATIC_DATA();
            staticdata.nBlockIndex = nBlockIndex;
            staticdata.nPos = nDataPos;
            staticdata.data = new byte[nBytesCount];
            Buffer.BlockCopy(data, 0, staticdata.data, 0, nBytesCount);

            m_lststaticbuffer.Add(staticdata);
        }

        /// <summary>
        /// For each buffered block and each signal that is on, takes that signal's PulsData at its
        /// data index, converts it with GetCounterValue and saves it at save index m_SaveIndex + m.
        /// The buffer is not cleared here, so calling this twice before FireAllDataChangeEvent
        /// saves the same blocks again under new indexes.
        /// </summary>
        public void CalCountData()
        {
            if (m_lststaticbuffer.Count == 0)
            {
                return;
            }

            float fltData = 1;
            float fltPos;

            int nIstHeadSize = Marshal.SizeOf(typeof(PulsData));
            Byte[] byTmp = new Byte[nIstHeadSize];
            for (int m = 0; m < m_lststaticbuffer.Count; m++)
            {
                for (int n = 0; n < m_DesSignals.Count; n++)
                {
                    CounterSignal signal = m_DesSignals[n] as CounterSignal;
                    if (signal != null && signal.IsSignalStatusON())
                    {
                        int nDataIndex = signal.GetCounterAttri().m_nDataIndex;
                        float fltSpeedCoief = signal.GetCounterAttri().GetSpeedCoief();
                        float fltPosCoief = signal.GetCounterAttri().GetPosCoief();
                        float fltZero = signal.GetCounterAttri().m_fltZero;

                        // The position saved with each value is the block position divided by the
                        // signal's sample frequency.
                        fltPos = m_lststaticbuffer[m].nPos / signal.GetSampleFreq();
                        // With S as the PulsData size, a signal with data index 2 reads bytes 2*S
                        // up to 3*S - 1 of the block.
                        Buffer.BlockCopy(m_lststaticbuffer[m].data, nDataIndex * nIstHeadSize, byTmp, 0, nIstHeadSize);
                        PulsData data = (PulsData)ObjectBytesMutualConvert.BytesToObject(byTmp, 0, byTmp.Length, typeof(PulsData));
                        fltData = signal.GetCounterValue(data);
                        signal.SaveStatDataToBuffer(m_lststaticbuffer[m].nBlockIndex, m_SaveIndex + m, fltData, fltPos, null, false);
                    }
                }
            }
            // Advancing by the block count keeps indexes continuous across calls; for example, 4
            // blocks then 3 blocks use indexes 0-3 and then 4-6.
            m_SaveIndex += m_lststaticbuffer.Count;
        }

        /// <summary>
        /// Does nothing when the buffer is empty. Otherwise it clears the buffer before notifying,
        /// so the signals are notified once per call that had received data.
        /// </summary>
        public void FireAllDataChangeEvent()
        {
            if (m_lststaticbuffer.Count == 0)
            {
                return;
            }

            m_lststaticbuffer.Clear();

            for (int n = 0; n < m_DesSignals.Count; n++)
            {
                if (m_DesSignals[n].IsSignalStatusON())
                {
                    m_DesSignals[n].FireDataChangedEvent(false);
                }
            }
        }

        //删除数据
        public bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            ExtraCounterAlg tcma = m_AssicateAlgorithm as ExtraCounterAlg;
            if (tcma == null)
            {
                return false;
            }

            SourceDataOperator dataOperator = tcma.m_DataOperator;

            return WriteData(dataOperator, fltSampleFreq, dbStart, dbEnd, eventstring);
        }

        /// <summary>
        /// Reads the valid range from this algorithm's own file and passes it to ProcessWriteData
        /// in full chunks of 102400, then the remainder. For example, a valid range of 250000 gives
        /// two chunks and a final 45200. Each read starts right after the count actually read
        /// before it.
        /// </summary>
        private bool WriteData(SourceDataOperator dataOperator, float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            long nStartDataPos = 0;
            long nValidDataMaxPos = 0;
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out nStartDataPos, out nValidDataMaxPos))
            {
                return false;
            }

            m_DataOperator.GetDataByteSize();
            int DATAUNITLENGTH = 102400;
            long nUnitCount = nValidDataMaxPos / DATAUNITLENGTH;

            // The start sample is truncated and the end is rounded up; for example, frequency 1000
            // with 1.2345 and 2.0001 gives 1234 and 2001.
            long nStart = (long)(fltSampleFreq * dbStart);
            long nEnd = (long)(Math.Ceiling(fltSampleFreq * dbEnd));
            for (int n = 0; n < nUnitCount; n++)
            {
                Byte[] buffer;
                int nReadCount = m_DataOperator.ReadStaticData(0, nStartDataPos, DATAUNITLENGTH, out buffer);
                ProcessWriteData(dataOperator, nStart, nEnd, nReadCount, buffer);

                nStartDataPos = nStartDataPos + nReadCount;
            }

            int nDataUnitLeft = (int)(nValidDataMaxPos % (DATAUNITLENGTH));

            if (nDataUnitLeft != 0)
            {
                Byte[] buffer;
                int nReadCount = m_DataOperator.ReadStaticData(0, nStartDataPos, nDataUnitLeft, out buffer);
                ProcessWriteData(dataOperator, nStart, nEnd, nReadCount, buffer);
            }

            return true;
        }

        /// <summary>
        /// Rewrites this algorithm's own file through a temporary file with the same record layout,
        /// which gets a header with flag 1 and the processed data. On success the temporary file
        /// replaces the original, which is then reopened without being created. On failure the
        /// temporary file is removed and the original stays open.
        /// </summary>
        public bool DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            string strTarget = m_DataOperator.DataFilePath;
            if (!File.Exists(strTarget))
            {
                return false;
            }

            string strTemp = Utility.GetTempFilePath(strTarget);
            int nCount = GetCountOfSameSignalType();
            SourceDataOperator dataOperator = new SourceDataOperator();
            dataOperator.SetParam(m_SampleDataCollect, Marshal.SizeOf(typeof(PulsData)) * nCount, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            dataOperator.OpenFile(Path.GetDirectoryName(strTemp), Path.GetFileNameWithoutExtension(strTemp), m_FileSuffix, true, false, true);
            WriteFileHeader(dataOperator, 1);

            if (!WriteData(dataOperator, fltSampleFreq, dbStart, dbEnd, eventstring))
            {
                dataOperator.CloseFile();
                File.Delete(strTemp);
                return false;
            }

            // Both files are closed before the copy, so the original is not held open while it is
            // overwritten.
            m_DataOperator.CloseFile();
            dataOperator.CloseFile();
            File.Copy(strTemp, strTarget, true);
            File.Delete(strTemp);
            m_DataOperator.OpenFile(Path.GetDirectoryName(strTemp), Path.GetFileNameWithoutExtension(strTarget), m_FileSuffix, false, false, true);
            return true;
        }

        //删除数据
        public bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd, Action<string> eventstring)
        {
            if (lstStartEnd == null || lstStartEnd.Count == 0)
            {
                return false;
            }

            ExtraCounterAlg tcma = m_AssicateAlgorithm as ExtraCounterAlg;
            if (tcma == null)
            {
                return false;
            }

            long nStartDataPos = 0;
            long nValidDataMaxPos = 0;
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out nStartDataPos, out nValidDataMaxPos))
            {
                return false;
            }

            int DATAUNITLENGTH = 102400;
            long nUnitCount = nValidDataMaxPos / DATAUNITLENGTH;

            for (long n = 0; n < nUnitCount; n++)
            {
                Byte[] buffer;
                int nReadCount = m_DataOperator.ReadStaticData(0, nStartDataPos, DATAUNITLENGTH, out buffer);

                ProcessDeleteData(fltSampleFreq, lstStartEnd, nReadCount, buffer);

                nStartDataPos = nStartDataPos + nReadCount;
            }

            int nDataUnitLeft = (int)(nValidDataMaxPos % (DATAUNITLENGTH));

            if (nDataUnitLeft != 0)
            {
                Byte[] buffer;
                int nReadCount = m_DataOperator.ReadStaticData(0, nStartDataPos, nDataUnitLeft, out buffer);

                ProcessDeleteData(fltSampleFreq, lstStartEnd, nReadCount, buffer);
            }

            return true;
        }

        /// <summary>
        /// Passes each chunk to ProcessResampleData with the ratio of new to source frequency; for
        /// example, 500 over 1000 gives 0.5. Unlike WriteData, both ends of the range are truncated
        /// here.
        /// </summary>
        public bool ResampleData(float fltSourFreq, float fltReSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bAllInstant, bool bContinueSample, Action<string> eventstring)
        {            
            ExtraCounterAlg tcma = m_AssicateAlgorithm as ExtraCounterAlg;
            if (tcma == null)
            {
                return false;
            }

            long nStartDataPos = 0;
            long nValidDataMaxPos = 0;
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out nStartDataPos, out nValidDataMaxPos))
            {
                return false;
            }

            double dbRate = fltReSampleFreq / fltSourFreq;

            m_DataOperator.GetDataByteSize();
            int DATAUNITLENGTH = 102400;
            long nUnitCount = nValidDataMaxPos / DATAUNITLENGTH;

            long nStart = (long)(dbStart * fltSourFreq);
            long nEnd = (long)(dbEnd * fltSourFreq);
            for (int n = 0; n < nUnitCount; n++)
            {
                Byte[] buffer;
                int nReadCount = m_DataOperator.ReadStaticData(0, nStartDataPos, DATAUNITLENGTH, out buffer);
                ProcessResampleData(nStart, nEnd, dbRate, nReadCount, buffer);

                nStartDataPos = nStartDataPos + nReadCount;
            }

            int nDataUnitLeft = (int)(nValidDataMaxPos % (DATAUNITLENGTH));

            if (nDataUnitLeft != 0)
            {
                Byte[] buffer;
                int nReadCount = m_DataOperator.ReadStaticData(0, nStartDataPos, nDataUnitLeft, out buffer);
                ProcessResampleData(nStart, nEnd, dbRate, nReadCount, buffer);
            }

            return true;
        }

        /// <summary>
        /// Makes the same chunked pass as WriteData, with the associated ExtraCounterAlg's operator
        /// as the target for ProcessInterceptData. The index is read before the association is
        /// checked.
        /// </summary>
        public bool Intercept(float fltSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<string> eventstring)
        {
            long nStartDataPos = 0;
            long nValidDataMaxPos = 0;
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out nStartDataPos, out nValidDataMaxPos))
            {
                return false;
            }

            ExtraCounterAlg tcma = m_AssicateAlgorithm as ExtraCounterAlg;
            if (tcma == null)
            {
                return false;
            }
            SourceDataOperator dataOperator = tcma.m_DataOperator;

            m_DataOperator.GetDataByteSize();
            int DATAUNITLENGTH = 102400;
            long nUnitCount = nValidDataMaxPos / DATAUNITLENGTH;

            long nStart = (long)(fltSampleFreq * dbStart);
            long nEnd = (long)(Math.Ceiling(fltSampleFreq * dbEnd));
            for (int n = 0; n < nUnitCount; n++)
            {
                Byte[] buffer;
                int nReadCount = m_DataOperator.ReadStaticData(0, nStartDataPos, DATAUNITLENGTH, out buffer);

                ProcessInterceptData(dataOperator, nStart, nEnd, nReadCount, buffer);

                nStartDataPos = nStartDataPos + nReadCount;
            }

            int nDataUnitLeft = (int)(nValidDataMaxPos % (DATAUNITLENGTH));

            if (nDataUnitLeft != 0)
            {
                Byte[] buffer;
                int nReadCount = m_DataOperator.ReadStaticData(0, nStartDataPos, nDataUnitLeft, out buffer);
                ProcessInterceptData(dataOperator, nStart, nEnd, nReadCount, buffer);
            }

            return true;
        }
    }
}
