/*
 * Manages rotation-speed signals and the single data file they share, since every OriRotateSignal
 * it creates gets this algorithm's StaticPosProcess index and data operator. LinkSourceSignal
 * attaches a hardware source, creates the file when offline, and numbers the signals by channel
 * and cell. Saving goes through GetSaveDataAlgorithm, so records may land in another algorithm's
 * file. The sample, playback and stop handlers keep that algorithm's index cache and
 * duplicate-position check in step. A nonzero "RenneliaFilter" setting makes all destination
 * signals run at one eighth of the source frequency.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// Hardware algorithm for rotation-speed channels: it creates rennelia signals, links them to a
    /// source signal, and stores their samples in a ".rennelia" file made of a header followed by the
    /// data.
    /// </summary>
    public class RenneliaAlgorithm : DHHardwareAlgorithm
    {
        /// <summary>
        /// When set, SaveRenneliaData drops any sample whose position is not greater than m_nPos. This
        /// keeps a continued sampling run from rewriting positions that are already stored.
        /// </summary>
        protected bool m_bCheckPos;
        /// <summary>
        /// Highest stored position found by GetMaxPos when a kept, continuous run resumes, and 0
        /// otherwise.
        /// </summary>
        protected long m_nPos;
        /// <summary>
        /// Read from "RotateCountPerSec" in PrepareSample; the default is 10.
        /// </summary>
        protected int m_nRotatePerSec; // 转速
        /// <summary>
        /// Position index shared with every rennelia signal of this algorithm.
        /// </summary>
        protected StaticPosProcess m_DataIndexProcess = new StaticPosProcess();

        public RenneliaAlgorithm()
        {
            // The file name is a new GUID, so each new instance has its own file until a load or
            // clone copies a stored name over it.
            m_nRotatePerSec = 10;
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".rennelia";
        }

        public override void CloseFile()
        {
            base.CloseFile();
            // The algorithm's own data operator is closed after the base cleanup.
            m_DataOperator.CloseFile();
        }

        public string GetFilePath()
        {
            return m_DataOperator.DataFilePath;
        }

        public int GetFileHeadSize()
        {
            return m_DataOperator.GetFileHeadSize();
        }

        /// <summary>
        /// Creates a rennelia signal for a hardware channel and ties it to the source signal. By
        /// the time it returns, the signal is numbered and, when offline, has a newly created file.
        /// </summary>
        public OriRotateSignal LinkSourceSignal(Signal signal, Channel.ChannelGroup groupchannel,
            Channel.HardChannel channel, string strSerialNumber)
        {
            m_nInstrumentType = groupchannel.GetInstrumentType();
            m_nInterfaceType = groupchannel.GetInterfaceType();

            OriRotateSignal renneliaSignal = CreateRenneliaSignal();
            renneliaSignal.GetRenneliaAttri().m_IsRealTime = m_IsOnLineStatus;
            // Online signals keep the instrument's serial number; offline signals get a new GUID.
            if (m_IsOnLineStatus)
            {
                renneliaSignal.SetSerialNumber(strSerialNumber);
            }
            else
            {
                renneliaSignal.SetSerialNumber(Guid.NewGuid().ToString());
            }

            renneliaSignal.UpdateSignalAttri(channel, groupchannel, false);
            renneliaSignal.GetRenneliaAttri().m_IsInside = false;

            // 如果m_bAssicateInstrChn==true,关联信号可能已经改变;而要是m_bAssicateInstrChn==false,此处也要用到原始的GUID;
            CheckChangeSerialDataBuffer();
            // 如果是从文件读数据,这里的测试数据文件必须已经打开。
            // 但源信号可能已经存在了,此时就不用再添加了
            bool bExistSignal = false;
            // The source is compared by reference and added only once, so linking several channels
            // to one source keeps a single entry.
            for (int i = 0; i < SourceSignals.Count; i++)
            {
                if (SourceSignals[i] == signal)
                {
                    bExistSignal = true;
                    break;
                }
            }
            if (!bExistSignal)
            {
                AddSourceSignal(signal);
            }

            // With the filter on, every destination signal runs at one eighth of the source rate.
            // For example, 1000 Hz becomes 125 Hz.
            if (IsDownFreq())
            {
                float fSampleFreq = signal.GetSampleFreq();
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].SetSampleFreq(fSampleFreq / 8f);
                }
            }

            PrepareAlgModule();
            // 如果此时signal.IsStoreData()==false,则GetAlgSignalStatus()->0,就不会创建文件;
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }
            // Numbering runs last so that it includes the signal created above.
            InitSignalNumberDataIndex();

            return renneliaSignal;
        }

        protected virtual void CheckChangeSerialDataBuffer()
        {
            // 如果算法是另一个主算法所有,且那个主算法使用关联信息创建,则需要在这里,修改关联的dataBuffer;
        }

        protected virtual bool IsNeedJumpFile()
        {
            return false;
        }

        /// <summary>
        /// Gives each signal a 0-based number by sorting on the key (channel + 1) * (cell + 1). For
        /// example, keys 3, 1 and 2 receive numbers 2, 0 and 1. Equal keys, such as channel 1 cell
        /// 0 and channel 0 cell 1 (both 2), are numbered in DesSignals order.
        /// </summary>
        protected void InitSignalNumberDataIndex()
        {
            int nSignalCount = DesSignals.Count;

            List<int> lstNumber = new List<int>();
            for (int i = 0; i < DesSignals.Count; i++)
            {
                OriRotateSignal signal = DesSignals[i] as OriRotateSignal;
                int nChannelID = signal.GetRenneliaAttri().m_nChnID + 1;
                int nCellID = signal.GetRenneliaAttri().m_MacCellID + 1;
                int nChannelIndex = nChannelID * nCellID;

                lstNumber.Add(nChannelIndex);
            }

            lstNumber.Sort();
            List<OriRotateSignal> lstAssigned = new List<OriRotateSignal>();

            for (int i = 0; i < lstNumber.Count; i++)
            {
                int nChannelIndex = lstNumber[i];
                for (int j = 0; j < DesSignals.Count; j++)
                {
                    OriRotateSignal signal = DesSignals[j] as OriRotateSignal;
                    int nChannelID = signal.GetRenneliaAttri().m_nChnID + 1;
                    int nCellID = signal.GetRenneliaAttri().m_MacCellID + 1;

                    int nIndex = nCellID * nChannelID;
                    // lstAssigned stops a signal from being numbered twice when keys repeat.
                    if (nChannelIndex == nIndex && !lstAssigned.Contains(signal))
                    {
                        lstAssigned.Add(signal);
                        signal.SetNumberIndex(i, nSignalCount);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Online algorithms never open a file. Offline, each instant holds four bytes per
        /// destination signal, or four bytes when there are none. A new file gets a header written;
        /// an existing file has its header read back into the signals.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            int nBytesCountPerInstant = 1;
            if (DesSignals.Count != 0)
            {
                nBytesCountPerInstant = DesSignals.Count;
            }
            m_DataOperator.SetParam(m_SampleDataCollect, 4 * nBytesCountPerInstant, GetInstantBlockSize(), 
                   GetSampleFreq(),1, 0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, IsNeedJumpFile(), true);
            if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }
        }

        public bool IsStoreData()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Nothing is written when no destination signal stores data.
            if (!IsStoreData())
            {
                return;
            }
            WriteFileHeader(m_DataOperator, bCorectSaveFlag);
        }

        /// <summary>
        /// Writes the FileHeadInfo at offset 0 and the first destination signal's header directly
        /// after it; that one signal header stands for all signals.
        /// </summary>
        protected void WriteFileHeader(SourceDataOperator dataOperator, int bCorectSaveFlag)
        {
            if (null == dataOperator || (DesSignals.Count == 0))
            {
                return;
            }

            FileHeadInfo fileHeader = new FileHeadInfo();
            fileHeader.SetSignalHeaderSize(1,
                System.Runtime.InteropServices.Marshal.SizeOf(DesSignals[0].GetHeaderType()), bCorectSaveFlag);
            byte[] bytFileHeader = ObjectBytesMutualConvert.ObjectToBytes(fileHeader);
            dataOperator.WriteHeadData(0, bytFileHeader, 0, bytFileHeader.Length);

            byte[] bytExtraAttri = ObjectBytesMutualConvert.ObjectToBytes(DesSignals[0].GetHeader());
            dataOperator.WriteHeadData(bytFileHeader.Length, bytExtraAttri, 0, bytExtraAttri.Length);
        }

        /// <summary>
        /// Reads the FileHeadInfo. If its flag checks out, it reads one signal header at
        /// GetHeadInfoSize and gives it to every destination signal. A bad flag or a failed
        /// conversion leaves the signal headers unchanged.
        /// </summary>
        private void ReadFileHeader()
        {
            if ((null == m_DataOperator) || (DesSignals.Count == 0))
            {
                return;
            }

            if (!IsStoreData())
            {
                return;
            }

            FileHeadInfo fileHeader = new FileHeadInfo();

            int nHeaderLength = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] bytFileHeader = new byte[nHeaderLength];
            m_DataOperator.ReadHeadData(bytFileHeader, 0, bytFileHeader.Length);

            fileHeader = ObjectBytesMutualConvert.BytesToObject(bytFileHeader,
                0, bytFileHeader.Length, fileHeader.GetType()) as FileHeadInfo;
            if (null != fileHeader)
            {
                if (fileHeader.IsFlagCorrect())
                {
                    byte[] bytRenneliaHeader = new byte[fileHeader.GetSignalHeaderSize()];
                    m_DataOperator.ReadHeadData(bytRenneliaHeader, fileHeader.GetHeadInfoSize(), bytRenneliaHeader.Length);

                    SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bytRenneliaHeader, 0,
                        bytRenneliaHeader.Length, DesSignals[0].GetHeaderType());

                    for (int i = 0; i < DesSignals.Count; i++)
                    {
                        DesSignals[i].SetHeader(header);
                    }
                }
            }
        }

        /// <summary>
        /// Only the rennelia type is created; any other type returns null.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            switch (_type)
            {
                case (int)DHSignalType.SignalType_Rennelia:
                    signal = CreateRenneliaSignal();
                    break;
                default: break;
            }
            return signal;
        }
        /// <summary>
        /// Every rennelia signal shares this algorithm's index process and data operator, so they all
        /// read from the same file.
        /// </summary>
        protected OriRotateSignal CreateRenneliaSignal()
        {
            OriRotateSignal signal = new OriRotateSignal();
            InitSignal(signal);
            signal.SetDataIndex(m_DataIndexProcess);
            signal.SetDataOperator(m_DataOperator);
            AddDesSignal(signal);
            return signal;
        }

        /// <summary>
        /// Points every OriRotateSignal at this instance's index and operator; LoadDHAlgorithm and
        /// Clone call it as their last step.
        /// </summary>
        protected void InitAllRenneliaAlg()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                OriRotateSignal signal = DesSignals[i] as OriRotateSignal;
                if (signal != null)
                {
                    signal.SetDataIndex(m_DataIndexProcess);
                    signal.SetDataOperator(m_DataOperator);
                }
            }
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            base.SaveAlgorithm(node);
            node.AddChild("FileName", m_FileName);
            node.AddChild("FileSuffix", m_FileSuffix);
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The file name and suffix are restored before the base load runs.
            node.GetValue("FileName", ref m_FileName);
            node.GetValue("FileSuffix", ref m_FileSuffix);

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
            InitAllRenneliaAlg();
        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            RenneliaAlgorithm cloneAlg = (RenneliaAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            // The clone keeps the same file name and suffix and creates its file in strDirectory
            // with bCreate true.
            cloneAlg.m_FileName = m_FileName;
            cloneAlg.m_FileSuffix = m_FileSuffix;
            cloneAlg.CreateOrOpenFile(strDirectory, true);
            cloneAlg.InitAllRenneliaAlg();

            return cloneAlg;
        }

        /// <summary>
        /// Returns the first signal that matches both channel ID and cell ID, or null.
        /// </summary>
        public OriRotateSignal FindRenneliaSignal(int nChannelID, int nCellID)
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                OriRotateSignal renneliaSignal = m_DesSignals[i] as OriRotateSignal;
                if (renneliaSignal != null && renneliaSignal.GetRenneliaAttri().m_nChnID == nChannelID
                    && renneliaSignal.GetRenneliaAttri().m_MacCellID == nCellID)
                {
                    return renneliaSignal;
                }
            }
            return null;
        }

        /// <summary>
        /// Saves through the algorithm returned by GetSaveDataAlgorithm. Returns false when
        /// checking is on and the position is at or below m_nPos, or when there is no such rennelia
        /// algorithm. For example, with m_nPos 5000, position 5000 is dropped and 5001 is saved.
        /// </summary>
        public bool SaveRenneliaData(int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            if (m_bCheckPos && (m_nPos >= nDataPos))
            {
                return false;
            }
            RenneliaAlgorithm sameRenneliaAlg = GetSaveDataAlgorithm() as RenneliaAlgorithm;
            if (null == sameRenneliaAlg)
            {
                return false;
            }
            return sameRenneliaAlg.m_DataOperator.SaveStaticData(nBlockIndex, nDataPos, buffer, 0, nBytesCount);
        }

        /// <summary>
        /// Inserts a record at its position rather than appending. The position is narrowed to
        /// uint, and this instance's index cache is reset first.
        /// </summary>
        public bool SaveLostRenneliaData(int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            RenneliaAlgorithm sameRenneliaAlg = GetSaveDataAlgorithm() as RenneliaAlgorithm;
            if (null == sameRenneliaAlg)
            {
                return false;
            }
            m_DataIndexProcess.Reset();
            return sameRenneliaAlg.m_DataOperator.InsertStaticData(nBlockIndex, (uint)nDataPos, buffer, nBytesCount);
        }

        public override void StopSample()
        {
            RenneliaAlgorithm sameRenneliaAlg = GetSaveDataAlgorithm() as RenneliaAlgorithm;
            if (null != sameRenneliaAlg)
            {
                // The save file's length is adjusted and its index cache cleared before the base
                // stops sampling.
                sameRenneliaAlg.m_DataOperator.ModifyFileLength();
                sameRenneliaAlg.m_DataIndexProcess.Reset();
            }

            base.StopSample();
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            if (m_Query != null)
            {
                // Unparsable or negative values fall back to 10; zero is handled as noted below.
                string str = m_Query.GetDataValue("RotateCountPerSec");
                if (!int.TryParse(str, out m_nRotatePerSec))
                {
                    m_nRotatePerSec = 10;
                }
                if (m_nRotatePerSec == 0)
                {
                    m_nRotatePerSec = 100000000; // 1亿 代表脉冲数多得没法计算
                }
                else if (m_nRotatePerSec < 0)
                {
                    m_nRotatePerSec = 10;
                }
            }

            RenneliaAlgorithm sameRenneliaAlg = GetSaveDataAlgorithm() as RenneliaAlgorithm;
            // The duplicate check starts off and is turned on only for a kept, continuous run
            // where GetMaxPos succeeds.
            m_bCheckPos = false;
            m_nPos = 0;
            if (null != sameRenneliaAlg)
            {
                // The save algorithm's file is prepared for fast saving, using the byte count to
                // map, before any data arrives.
                sameRenneliaAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                if (sampleinfo.m_IsKeepSample && (sameRenneliaAlg.DesSignals.Count > 0))
                {
                    if (sameRenneliaAlg.DesSignals[0].IsContinueSampleMode())
                    {
                        m_bCheckPos = sameRenneliaAlg.m_DataIndexProcess.GetMaxPos(sameRenneliaAlg.m_DataOperator, out m_nPos);
                    }
                }
            }
        }

        /// <summary>
        /// Same duplicate-position setup as PrepareSample, but for playback; it does not read the
        /// rotate setting or open fast saving.
        /// </summary>
        public override void PrePareRebackData(bool bKeepSample)
        {
            m_bCheckPos = false;
            m_nPos = 0;

            RenneliaAlgorithm sameRenneliaAlg = GetSaveDataAlgorithm() as RenneliaAlgorithm;
            // As in PrepareSample, sameRenneliaAlg is checked for null here.
            if (bKeepSample && (null != sameRenneliaAlg) && (sameRenneliaAlg.DesSignals.Count > 0))
            {
                if (sameRenneliaAlg.DesSignals[0].IsContinueSampleMode())
                {
                    m_bCheckPos = sameRenneliaAlg.m_DataIndexProcess.GetMaxPos(sameRenneliaAlg.m_DataOperator, out m_nPos);
                }
            }
        }

        public override void RebackDataEnd()
        {
            RenneliaAlgorithm sameRenneliaAlg = GetSaveDataAlgorithm() as RenneliaAlgorithm;
            if (null != sameRenneliaAlg)
            {
                // The save algorithm's index cache is cleared before the base playback end runs.
                sameRenneliaAlg.m_DataIndexProcess.Reset();
            }

            base.RebackDataEnd();
        }

        /// <summary>
        /// Only the save algorithm's index cache is reset; the base method is not called here.
        /// </summary>
        public override void OneInstantSampleEnd()
        {
            RenneliaAlgorithm sameRenneliaAlg = GetSaveDataAlgorithm() as RenneliaAlgorithm;
            if (null != sameRenneliaAlg)
            {
                sameRenneliaAlg.m_DataIndexProcess.Reset();
            }
        }

        /// <summary>
        /// Without the filter the base handler runs. With the filter, only events from this
        /// algorithm's own source signals count, and the one-eighth rate is reapplied before the
        /// signal files are reset and validity is rechecked.
        /// </summary>
        protected override void processSampleFreqChangedEvent(object sender, SignalEventArgs arg)
        {
            bool bDownFreq = IsDownFreq();
            if (!bDownFreq)
            {
                base.processSampleFreqChangedEvent(sender, arg);
            }
            else
            {
                if (!IsExistSourceSignal(arg.datachangesignal))
                {
                    return;
                }
                float fSampleFreq = arg.datachangesignal.GetSampleFreq();
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].SetSampleFreq(fSampleFreq / 8f);
                }

                AllParamSignalFileReset();
                CheckAllSignalValid();
            }
        }

        /// <summary>
        /// Down-sampling is on only when "RenneliaFilter" parses to a nonzero integer. A missing value
        /// or one that does not parse counts as off.
        /// </summary>
        private bool IsDownFreq()
        {
            bool bDownFreq = false;
            if (m_Query != null)
            {
                string str = m_Query.GetDataValue("RenneliaFilter");
                int nFilter = 0;
                if (int.TryParse(str, out nFilter))
                {
                    bDownFreq = nFilter != 0;
                }
            }
            return bDownFreq;
        }

        /// <summary>
        /// The base estimate of bytes saved per second is zero; ExtraRenneliaAlg overrides it.
        /// </summary>
        public virtual int GetOneSecondNeedSaveBytes()
        {
            int nResult = 0;

            return nResult;
        }
    }
}
