/*
 * Turns a bank of digital input/output channels into one signal per bit and stores the raw words
 * in a single data file. LinkSourceSignal creates the IOSignals, and the file is created or opened
 * only when the algorithm is offline. During sampling, ReceiveProcessData copies raw words into
 * m_lststaticbuffer. CalIOData then splits each word into bits for every active signal, and
 * FireAllDataChangeEvent empties that buffer and notifies the signals, so the two must run in that
 * order. PrepareSample resets the buffer and the save position, and StopSample finalises the file
 * and unbinds source signals.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

namespace Algorithm
{
    public class ExtraIOAlgorithm : DHHardwareAlgorithm
    {
        /// <summary>
        /// Shared by every IOSignal this algorithm creates: each one gets this same instance
        /// through SetDataIndex, and StopSample resets it on the saving algorithm.
        /// </summary>
        protected StaticPosProcess m_DataIndexProcess = new StaticPosProcess();
        /// <summary>
        /// Pending raw words, filled by ReceiveProcessData and drained by FireAllDataChangeEvent;
        /// PrepareSample also clears it.
        /// </summary>
        protected List<STATIC_DATA> m_lststaticbuffer;
        /// <summary>
        /// Highest data position accepted by SaveIOData since PrepareSample last reset it to 0.
        /// </summary>
        protected long m_LastSave = 0;

        public ExtraIOAlgorithm()
        {
            m_lststaticbuffer = new List<STATIC_DATA>();
            m_AlgorithmType = (int)ALG_TYPE.ALG_TYPE_EXTRAIO;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_EXTRAIO);
            // A fresh GUID gives each new instance its own file name;
            // LoadDHAlgorithmEx/LoadDHAlgorithm and Clone overwrite it with the stored name.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".io";

        }

        public string GetFilePath()
        {
            return m_DataOperator.DataFilePath;
        }

        public int GetFileHeadSize()
        {
            return m_DataOperator.GetFileHeadSize();
        }

        //For render thread security concern, the client should call this function in UI main thread
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            // Only the ExtraIO signal type is supported; any other type returns null and adds
            // nothing to the destination signals.
            switch (_type)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_EXTRAIO:
                    signal = CreateIOSignal();
                    break;
                default:
                    break;
            }
            return signal;
        }

        /// <summary>
        /// Every created signal shares this algorithm's index process and data operator and is
        /// registered as a destination signal, so it is found by the FindIOSignal lookups and the
        /// header code.
        /// </summary>
        protected IOSignal CreateIOSignal()
        {
            IOSignal pSig = new IOSignal();
            InitSignal(pSig);
            pSig.SetDataIndex(m_DataIndexProcess);
            pSig.SetDataOperator(m_DataOperator);
            AddDesSignal(pSig);
            return pSig;
        }

        public List<Signal> FindIOSignal()
        {
            List<Signal> lstSignal = new List<Signal>();
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                // Filters the destination signals by runtime type, so signals of other types are
                // skipped.
                IOSignal pSigStatic = m_DesSignals[i] as IOSignal;//only static signal
                if (pSigStatic != null)
                {
                    lstSignal.Add(pSigStatic);
                }
            }

            return lstSignal;
        }

        /// <summary>
        /// Returns the first IOSignal whose data index matches, or null; LoadDHAlgorithmEx relies
        /// on the null to ignore stored entries with no matching signal.
        /// </summary>
        private Signal FindIOSignal(int nIndex)
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                IOSignal pSigStatsic = m_DesSignals[i] as IOSignal;//only static signal
                if (pSigStatsic != null && pSigStatsic.GetDataIndex() == nIndex)
                {
                    return pSigStatsic;
                }
            }
            return null;
        }

        public void LinkSourceSignal(Channel.ChannelGroup group, Channel.HardChannel hardchannel, List<string> lstSerialNumber)
        {
            this.m_nInstrumentType = group.GetInstrumentType();
            this.m_nInterfaceType = group.GetInterfaceType();

            //已测参数信息
            Channel.IOChnParam param = hardchannel.m_MeasureInfo as Channel.IOChnParam;
            // Falls back to 16 channels when the hardware channel's measure info is missing or is
            // not an IOChnParam.
            int nCount = 16;
            if (param != null)
            {
                nCount = param.m_nIOCount;
            }
            for (int i = 0; i < nCount; i++)
            {
                IOSignal pSigSource = CreateIOSignal();
                pSigSource.GetIOAttri().m_IsRealTime = m_IsOnLineStatus;
                // Online, the serial numbers come from the caller, so lstSerialNumber must hold at
                // least nCount entries or indexing throws.
                if (m_IsOnLineStatus)
                {
                    pSigSource.SetSerialNumber(lstSerialNumber[i]);
                }
                else //离线分析模式，重新生成序列号
                {
                    pSigSource.SetSerialNumber(Guid.NewGuid().ToString());
                }
                // The loop index i is passed as the bit position, so signal i later reads bit i of
                // each raw word in CalIOData.
                pSigSource.UpdateIOChAttri(hardchannel, group, false, i);
                pSigSource.GetIOAttri().m_IsInside = false;
            }

            //生成算法模块
            PrepareAlgModule(false, true);
            // Only offline analysis opens a file here; online signals are bound to live sources in
            // PrepareSample instead.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus((int)ALG_RUNNING_STATUS.RUNNING_STATIC);
                CreateOrOpenFile(m_AlgDir, true);
            }
        }

        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus == true)
                return;
            // Each stored value is a 4-byte UInt32 word; the sample collection, block size and
            // frequency come from the current algorithm settings.
            m_DataOperator.SetParam(m_SampleDataCollect, sizeof(UInt32), GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);

            // A new file gets a fresh header, while an existing file has its header read back into
            // the signals.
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
            //判断是否需要存储数据，只要有一个通道数据需要存储，算法数据就需要保存
            for (int i = 0; i < DesSignals.Count; i++)
            {
                // Stops at the first signal that needs storing, so one storing channel is enough
                // for the whole file to be written.
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        //保存文件头
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Nothing is written when there are no signals or no signal needs storing, which
            // leaves the file without a header.
            if (m_DataOperator == null || DesSignals.Count == 0)
                return;
            if (!IsStoreData())
                return;
            //保存通道总信息
            FileHeadInfo headInfo = new FileHeadInfo();
            // The layout records one signal header whose size is the marshalled size of the first
            // signal's header type.
            headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(DesSignals[0].GetHeaderType()),bCorectSaveFlag);
            byte[] bytesHeadInfo = ObjectBytesMutualConvert.ObjectToBytes(headInfo);
            m_DataOperator.WriteHeadData(0, bytesHeadInfo, 0, bytesHeadInfo.Length);

            //保存所有通道参数信息
            byte[] bytesAllInfo = ObjectBytesMutualConvert.ObjectToBytes(DesSignals[0].GetHeader());
            m_DataOperator.WriteHeadData(bytesHeadInfo.Length, bytesAllInfo, 0, bytesAllInfo.Length);
        }

        private void ReadFileHeader()
        {
            if (m_DataOperator == null || DesSignals.Count == 0)
                return;
            if (!IsStoreData())
                return;
            //读取通道总信息
            FileHeadInfo headInfo = new FileHeadInfo();
            // The fixed block at the start of the file is read at the marshalled size of
            // FileHeadInfo, which matches what SaveFileHeader wrote.
            int nFixedLen = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] bytesHeadInfo = new byte[nFixedLen];
            m_DataOperator.ReadHeadData(bytesHeadInfo, 0, bytesHeadInfo.Length);
            headInfo = ObjectBytesMutualConvert.BytesToObject(bytesHeadInfo, 0, bytesHeadInfo.Length, headInfo.GetType()) as FileHeadInfo;

            // A missing or wrongly flagged head block leaves the signals' current headers
            // unchanged.
            if (headInfo != null && headInfo.IsFlagCorrect())
            {
                //读取所有通道参数信息
                byte[] bytesAllInfo = new byte[headInfo.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(bytesAllInfo, headInfo.GetHeadInfoSize(), bytesAllInfo.Length);
                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bytesAllInfo, 0, bytesAllInfo.Length, DesSignals[0].GetHeaderType());
                for (int i = 0; i < DesSignals.Count; i++)
                {
                    // Each signal gets its own clone, so later per-signal changes don't affect the
                    // others.
                    DesSignals[i].SetHeader(header.Clone());
                }
            }
        }

        //保存IO数据到文件
        public bool SaveIOData(int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            // The data is written through the saving algorithm's data operator, which may be a
            // different instance from this one.
            ExtraIOAlgorithm pAlgSave = GetSaveDataAlgorithm(true) as ExtraIOAlgorithm;
            if (pAlgSave == null)
                return false;
            // Positions older than the last one accepted are rejected. For example, after saving
            // position 100, a call with 90 returns false and a call with 100 is accepted. The
            // check uses this instance's m_LastSave, not the saving algorithm's.
            if (nDataPos < m_LastSave)
                return false;
            m_LastSave = nDataPos;
            return pAlgSave.m_DataOperator.SaveStaticData(nBlockIndex, nDataPos, buffer, 0, nBytesCount);
        }

        public void ReceiveProcessData(int nBlockIndex, long nDataPos, byte[] data, int nBytesCount)
        {
            STATIC_DATA staticdata = new STATIC_DATA();
            staticdata.nBlockIndex = nBlockIndex;
            staticdata.nPos = nDataPos;
            // The bytes are copied because the caller's buffer may be reused after this call
            // returns.
            staticdata.data = new byte[nBytesCount];
            Buffer.BlockCopy(data, 0, staticdata.data, 0, nBytesCount);
            m_lststaticbuffer.Add(staticdata);
        }

        public void ReadIODataFromFile(int nBlockIndex, long nStart, int nCount, List<SampleData> lstData)
        {
            if (this.DesSignals.Count == 0)
            {
                return;
            }

            IOSignal signal_1 = DesSignals[0] as IOSignal;
            if (signal_1 == null)
            {
                return;
            }

            byte[] buffer = null;
            // The file is read through the first signal, because all IOSignals share one data
            // operator and one file.
            int nValidCount = signal_1.ReadBytesDataFromFile(nBlockIndex, nStart, nCount, out buffer);
            if (nValidCount == 0)
            {
                return;
            }

            // Each record is 12 bytes: two 4-byte words of position or trigger information, then
            // one 4-byte sample word.
            int nUnitSize = sizeof(long) + sizeof(UInt32);
            for (int i = 0; i < nValidCount; i++)
            {
                SampleData data = new SampleData();
                if (m_bAssicateInstrChn)
                {
                    data.m_nMessageID = (int)WM_DHCHN_MSGID.WM_INSTR_SAMPLE;
                }
                else
                {
                    data.m_nMessageID = (int)WM_DHCHN_MSGID.WM_ALG_SAMPLE;
                }
                data.m_strMachineIP = m_strIP;
                data.m_nChannelGroupID = m_nChannelGroupID;
                data.m_nChannelStyle = 8;
                // Each SampleData carries exactly one 4-byte raw word.
                data.m_nTotalBytesCount = sizeof(UInt32);
                data.m_SampleData = new byte[data.m_nTotalBytesCount];

                data.m_nMachineID = m_nMachineID;
                data.m_nMacChnID = m_nChannelID;
                data.m_nTrigBlockIndex = nBlockIndex;
                if (this.m_SampleDataCollect.IsContinueSample())
                {
                    // In continuous sampling the first word is the high half and the second word
                    // is the low half of a 64-bit position. For example, high 1 and low 5 give (1
                    // << 32) | 5 = 4294967301. The low half is unsigned, so the OR does not
                    // sign-extend.
                    UInt32 nPosHigh = BitConverter.ToUInt32(buffer, i * nUnitSize);
                    UInt32 nPosLow = BitConverter.ToUInt32(buffer, i * nUnitSize + sizeof(UInt32));
                    long nPos = ((long)nPosHigh << 32) | nPosLow;
                    data.SetStartPos(nPos);
                }
                else
                {
                    // In triggered sampling only the second word is used, as a signed trigger
                    // index, and the first word is ignored.
                    int nTrigIndex = BitConverter.ToInt32(buffer, i * nUnitSize + sizeof(UInt32));
                    data.SetStartPos(nTrigIndex);
                }
                // The sample word starts 8 bytes into the record, after both position words.
                Buffer.BlockCopy(buffer, i * nUnitSize + 2 * sizeof(UInt32), data.m_SampleData, 0, data.m_nTotalBytesCount);
                lstData.Add(data);
            }
        }

        public void CalIOData()
        {
            //数字量                        
            if (m_lststaticbuffer.Count == 0)
            {
                return;
            }

            float fValue = 0;
            float fTimePos = 0.0f;
            for (int j = 0; j < m_lststaticbuffer.Count; j++)
            {
                int nRawValue = (int)ObjectBytesMutualConvert.BytesToObject(m_lststaticbuffer[j].data, 0, m_lststaticbuffer[j].data.Length, typeof(int));
                int nValue = BitConverter.ToInt32(m_lststaticbuffer[j].data, 0);
                // Renders the word as 32 binary digits, most significant bit first. Negative
                // values also come out as exactly 32 digits in two's complement.
                string strValue = Convert.ToString(nValue, 2).PadLeft(32, '0');

                for (int i = 0; i < DesSignals.Count; i++)
                {
                    IOSignal pStaticSig = DesSignals[i] as IOSignal;//only static signal
                    if (pStaticSig == null)
                        continue;
                    // Signals that are switched off are skipped, so they receive no new value for
                    // this word.
                    if (!pStaticSig.IsSignalStatusON())
                        continue;
                    int nDataIndex = pStaticSig.GetDataIndex();
                    fTimePos = (m_lststaticbuffer[j].nPos) / pStaticSig.GetSampleFreq();                   
                    // Bit n sits at character 31 - n, and subtracting 48 (the code of '0') gives 0
                    // or 1. For example, the word 5 gives "...0101", so index 0 reads '1' → 1 and
                    // index 1 reads '0' → 0. A data index outside 0–31 throws.
                    fValue = strValue[31 - nDataIndex] - 48;
                    pStaticSig.SetNewIOData(fValue);
                    // Each decoded bit is buffered with its block index and time position so the
                    // signal can store it as state data.
                    pStaticSig.SaveStatDataToBuffer(m_lststaticbuffer[j].nBlockIndex, 0, fValue, fTimePos, null, false);//存储状态量                    
                }
            }
        }

        /// <summary>
        /// The buffer is cleared before the events fire, so CalIOData must already have run;
        /// otherwise the buffered words are dropped undecoded. An empty buffer fires no events.
        /// </summary>
        public void FireAllDataChangeEvent()
        {
            if (m_lststaticbuffer.Count == 0)
            {
                return;
            }
            else
            {
                m_lststaticbuffer.Clear();
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].FireDataChangedEvent(false);
                }
            }
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            base.SaveAlgorithm(node);
            ObdeVio.ExtFun.AddChild(node, "FileName", m_FileName);
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The stored name and suffix replace the random values from the constructor, and they
            // are set before the base load runs.
            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        public void InitAllSignal()
        {
            // Re-points each IOSignal at this instance's index process and data operator, which
            // matters after Clone, where the signals must use the clone's file.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                IOSignal pStaticSig = DesSignals[i] as IOSignal;//only static signal
                if (pStaticSig != null)
                {
                    pStaticSig.SetDataIndex(m_DataIndexProcess);
                    pStaticSig.SetDataOperator(m_DataOperator);
                }
            }
        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            ExtraIOAlgorithm pNewAlg = (ExtraIOAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            // The clone keeps the same file name and suffix but creates its file anew in
            // strDirectory, and only then re-links its signals.
            pNewAlg.m_FileName = this.m_FileName;
            pNewAlg.m_FileSuffix = this.m_FileSuffix;
            pNewAlg.CreateOrOpenFile(strDirectory, true);
            pNewAlg.InitAllSignal();
            return pNewAlg;
        }

        public override void CloseFile()
        {
            base.CloseFile();
            m_DataOperator.CloseFile();
        }

        public override void LoadDHAlgorithmEx(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode desSignalNode = null;
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                desSignalNode = node.ChildNodes[i];
                switch (desSignalNode.Name)
                {
                    case "DesSignal":
                        {
                            // Entries without both the SignalType and SignalName attributes are
                            // skipped.
                            XmlNode signalTypenode = desSignalNode.Attributes["SignalType"];
                            XmlNode signalNamenode = desSignalNode.Attributes["SignalName"];
                            if (signalTypenode != null && signalNamenode != null)
                            {
                                int nSignalType = ObdeVio.ExtFun.ToInt(signalTypenode.InnerText);
                                XmlNode nodeChannelStyle = desSignalNode.SelectSingleNode("ChannelStyle");
                                XmlNode nodeGroupChannelID = desSignalNode.SelectSingleNode("GroupChannelID");
                                XmlNode nodeMacIP = desSignalNode.SelectSingleNode(XML_MACHINEIP);
                                XmlNode nodeChnID = desSignalNode.SelectSingleNode(XML_CHANNELID);
                                XmlNode nodeCellID = desSignalNode.SelectSingleNode("MacCellID");
                                XmlNode nodeDetail = desSignalNode.SelectSingleNode("Tag");
                                XmlNode nodeColor = desSignalNode.SelectSingleNode("Color");
                                // ChannelStyle, GroupChannelID, machine IP, channel ID, MacCellID,
                                // Color and DataIndex are all required. Tag, the scale values,
                                // AutoGetScale and ModalParam are optional.
                                XmlNode nodeDataIndex = desSignalNode.SelectSingleNode("DataIndex");
                                XmlNode nodeMaxScaleValue = desSignalNode.SelectSingleNode("MaxScaleValue");
                                XmlNode nodeMinScaleValue = desSignalNode.SelectSingleNode("MinScaleValue");
                                XmlNode nodeAutoGetScale = desSignalNode.SelectSingleNode("AutoGetScale");
                                XmlNode nodeModalParam = desSignalNode.SelectSingleNode("ModalParam");
                                // When no ModalParam node exists, a default ModalParam is still
                                // applied to the matched signal.
                                ModalParam modalParam = new ModalParam();
                                if (nodeModalParam != null)
                                {
                                    modalParam.Load(nodeModalParam);
                                }
                                if (nodeChannelStyle != null && nodeGroupChannelID != null && nodeMacIP != null
                                    && nodeChnID != null && nodeCellID != null && nodeColor != null
                                    && nodeDataIndex != null)
                                {
                                    // The channel key is built from the stored values but is not
                                    // passed to any call in this method.
                                    Channel.Channel_Key key = new Channel.Channel_Key();
                                    key.m_strIP = nodeMacIP.InnerText;
                                    key.m_nCellID = ObdeVio.ExtFun.ToInt(nodeCellID.InnerText);
                                    key.m_nChannelID = ObdeVio.ExtFun.ToInt(nodeChnID.InnerText);
                                    key.m_nChannelStyle = ObdeVio.ExtFun.ToInt(nodeChannelStyle.InnerText);
                                    key.m_nChannelGroupID = ObdeVio.ExtFun.ToInt(nodeGroupChannelID.InnerText);
                                    int nDataIndex = ObdeVio.ExtFun.ToInt(nodeDataIndex.InnerText);

                                    // Stored settings are matched to existing signals by data
                                    // index, not by name. Entries with no matching signal are
                                    // ignored, and no new signals are created here.
                                    Signal pSignal = FindIOSignal(nDataIndex);
                                    if (pSignal != null)
                                    {
                                        pSignal.ChangeSignalName(signalNamenode.InnerText);
                                        pSignal.SetColor(ObdeVio.ExtFun.ToInt(nodeColor.InnerText));
                                        if (nodeDetail != null)
                                        {
                                            pSignal.SetSignalDetail(nodeDetail.InnerText);
                                        }
                                        // The scale range is applied only when both the maximum
                                        // and the minimum are present.
                                        if (nodeMaxScaleValue != null && nodeMinScaleValue != null)
                                        {
                                            pSignal.ChangeMaxMinValue(ObdeVio.ExtFun.ToFloat(nodeMaxScaleValue.InnerText), ObdeVio.ExtFun.ToFloat(nodeMinScaleValue.InnerText));
                                        }
                                        if (nodeAutoGetScale != null)
                                        {
                                            pSignal.SetAutoGetScale(ObdeVio.ExtFun.ToBool(nodeAutoGetScale.InnerText));
                                        }
                                        pSignal.SetModalParam(modalParam);
                                    }
                                }
                            }
                        }
                        break;

                    // Source signal entries are skipped; only destination signal settings are
                    // restored here.
                    case "SourceSignal":
                        break;

                    default:
                        break;
                }
            }
        }

        public override void StopSample()
        {
            // The file length is adjusted and the shared index process is reset on the saving
            // algorithm before the source bindings are dropped and the base stop runs.
            ExtraIOAlgorithm pAlgSave = GetSaveDataAlgorithm(true) as ExtraIOAlgorithm;
            if (pAlgSave != null)
            {
                pAlgSave.m_DataOperator.ModifyFileLength();
                pAlgSave.m_DataIndexProcess.Reset();
            }
            UnRegisterIOSourceSignal();
            base.StopSample();
        }

        //the client must call this function in main thread which support to display
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            // Clears words left from a previous run and lets SaveIOData accept positions from 0
            // again.
            m_lststaticbuffer.Clear();
            m_LastSave = 0;
            ExtraIOAlgorithm pAlgSave = GetSaveDataAlgorithm(true) as ExtraIOAlgorithm;
            if (pAlgSave != null)
            {
                // The fast save path is opened on the saving algorithm with the mapping size from
                // the sample info.
                pAlgSave.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            RegisterIOSourceSignal(sampleinfo.m_WriteIO);
        }

        public override int GetFileOperatorCount()
        {
            // All signals share one data operator, so only one file is reported.
            return 1;
        }

        private void RegisterIOSourceSignal(IWriteIO writeIO)
        {
            // Source binding applies only online; offline signals read from the file instead.
            if (!m_IsOnLineStatus)
            {
                return;
            }

            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                IOBaseSignal ioSignal = DesSignals[i] as IOBaseSignal;
                if (ioSignal != null)
                {
                    IOChnAttri attr = ioSignal.GetIOAttri();
                    // Each IO signal finds its live source by the type and serial number stored in
                    // its attributes. The result is passed on even if no source was found.
                    Signal srcSignal = m_OnlineSignalQuery.FindSignal(attr.m_SourceSignalType, attr.m_SourceSerialNumber);
                    ioSignal.SetBindSignal(new List<Signal>() { srcSignal }, writeIO);
                    // Each signal is prepared right after its binding is set.
                    ioSignal.PrepareSample();                    
                }
            }
        }

        private void UnRegisterIOSourceSignal()
        {
            // Mirrors RegisterIOSourceSignal: offline there are no bindings to remove.
            if (!m_IsOnLineStatus)
            {
                return;
            }

            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                IOBaseSignal ioSignal = DesSignals[i] as IOBaseSignal;
                if (ioSignal != null)
                {
                    ioSignal.RemoveBindSignal();
                }
            }
        }
    }
}
