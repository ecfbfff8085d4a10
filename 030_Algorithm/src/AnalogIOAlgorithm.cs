/*
 * Turns a hardware digital I/O channel into one output signal per I/O line and feeds each line's
 * 0/1 samples to its signal. LinkSourceSignal builds the line signals from the channel's
 * parameters and, when offline, creates a ".io" data file. In acquisition, UpdateDataSource pulls
 * each processed block, and DealData extracts one bit per signal, keeps the latest value, buffers
 * the samples and hands an interleaved byte copy to the save algorithm. PrepareSample and
 * StopSample bracket sampling: they open and finalise fast saving and, online only, bind and
 * release each line's source signals. File headers and XML load/save keep names, scales and
 * headers across sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.InteropServices;
using ObdeVio;

using Channel;


using System.Windows.Forms;

namespace Algorithm
{
    /// <summary>
    /// Every destination signal is expected to be an I/O signal; DealData casts each one to
    /// IOBaseSignal, and the file header logic treats the first signal's header as shared by all.
    /// </summary>
    public class AnalogIOAlgorithm : DHHardwareAlgorithm
    {
        /// <summary>
        /// Read once in the constructor and used only by RegisterIOSourceSignal to choose how
        /// source signals are looked up.
        /// </summary>
        private bool m_bIsGratingSystem;

        #region "构造函数"
        public AnalogIOAlgorithm()
        {
            m_AlgorithmType = 19;
            m_ExistSignalTypes.Add(SignalConst.CST_Signal_AnalogIO);
            // A random GUID gives each new instance its own data file name; Clone and
            // LoadDHAlgorithm overwrite it with a stored name.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".io";
            //判断是否光栅测试系统
            CommonIniFile cf = new CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            // A missing key reads as 0, so the grating mode is on only when the hardware config
            // explicitly holds 1.
            m_bIsGratingSystem = (cf.ReadInt("SystemParameter", "IsGratingSystem", 0) == 1);
        }

        #endregion


        #region "虚函数"

        /// <summary>
        /// Only the analog I/O signal type is built; any other type code returns null, and the
        /// caller must handle that.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            switch (_type)
            {
                case SignalConst.CST_Signal_AnalogIO:
                    signal = CreateIOSignal(); break;
            }
            return signal;
        }

        /// <summary>
        /// The new signal is registered in the destination list as well as returned, so each call
        /// adds one output to this algorithm.
        /// </summary>
        protected AnalogIOSignal CreateIOSignal()
        {
            AnalogIOSignal tempsignal = new AnalogIOSignal();
            InitSignal(tempsignal);

            // Giving the signal the shared data operator lets it read back data from the same file
            // that this algorithm writes.
            tempsignal.SetDataOperator(this.m_DataOperator);

            AddDesSignal(tempsignal);

            return tempsignal;
        }

        /// <summary>
        /// Returns the analog I/O outputs in destination-list order; other signal types in the list
        /// are skipped.
        /// </summary>
        public List<Signal> FindIOSignal()
        {
            List<Signal> lstSignal = new List<Signal>();
            for (int i = 0; i < m_DesSignals.Count; i++)
            { 
                if(m_DesSignals[i] is AnalogIOSignal)
                {
                    lstSignal.Add((AnalogIOSignal)m_DesSignals[i]);
                }
            }

            return lstSignal;
        }

        /// <summary>
        /// Matches on the data index rather than the list position, so XML entries map to the right
        /// line even if the list order differs; the first match wins and null means no line has
        /// that index.
        /// </summary>
        private Signal FindIOSignal(int nIndex)
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i] is AnalogIOSignal)
                {
                    if (((AnalogIOSignal)m_DesSignals[i]).GetDataIndex() == nIndex)
                    {
                        return (AnalogIOSignal)m_DesSignals[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the algorithm from scratch for one hardware channel: DelAlgorithm discards the
        /// earlier link before new signals are created.
        /// </summary>
        public void LinkSourceSignal(Signal signal, ChannelGroup group, HardChannel hardchannel, List<string> lstSerialNumber)
        {
            DelAlgorithm();
            this.m_nInstrumentType = group.GetInstrumentType();
            this.m_nInterfaceType = group.GetInterfaceType();
            Channel.IOChnParam pParam = hardchannel.m_MeasureInfo as Channel.IOChnParam;
            // 16 lines is the fallback when the channel's measure info is not an IOChnParam;
            // otherwise the channel's own I/O count decides how many signals are made.
            int Count = 16;
            if (pParam != null)
            {
                Count = pParam.m_nIOCount;
            }

            AddSourceSignal(signal);

            for (int i = 0; i < Count; i++)
            {
                AnalogIOSignal tempsignal = CreateIOSignal();
                tempsignal.GetIOAttri().m_IsRealTime = this.m_IsOnLineStatus;

                // Online, the caller supplies one serial number per line, taken by position;
                // offline, each line gets a fresh GUID, since no live signal needs matching.
                if (m_IsOnLineStatus)
                {
                    tempsignal.SetSerialNumber(lstSerialNumber[i]);
                }
                else
                {
                    tempsignal.SetSerialNumber(Guid.NewGuid().ToString());
                }

                // Each signal is passed its loop index i, so line signals are created in index
                // order 0 to Count-1.
                tempsignal.UpdateIOChAttri(hardchannel, group, false, i);
                tempsignal.GetIOAttri().m_IsInside = false;
            }

            PrepareAlgModule(false, true);

            // The data file is created only offline, after all signals exist, because
            // CreateOrOpenFile sizes the file by DesSignals.Count.
            if (!m_IsOnLineStatus)
            {
                this.SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }
        }

        /// <summary>
        /// Runs for every data-changed event, but only continues when the event comes from this
        /// algorithm's source, there are outputs, and an output status is on.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (!IsExistSourceSignal(args.datachangesignal))
                return;

            if (DesSignals.Count == 0)
            {
                return;
            }


            if (!IsExistStatusOn())
            {
                return;
            }

            List<DATAPOS> lstpospair;
            float[] buffer = null;
            int nTrigIndex = 0;
            bool bIsStop = false;

            // On success, buffer holds the block's segments back to back and lstpospair gives each
            // segment's file position and sample count.
            bool bSucess = m_ProcessData.GetProcessData(args.datachangesignal, ref buffer, 0, out nTrigIndex, out lstpospair, out bIsStop, false);
            if (!bSucess)
            {
                return;
            }
            // The end of the last segment marks how far this trigger block now reaches; for
            // segments (0,100) and (100,50) this is 150.
            long lPerBlockTotal = lstpospair[lstpospair.Count - 1].nTotalDataPos + lstpospair[lstpospair.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(nTrigIndex, lPerBlockTotal);   
            long nDataPos = 0;
            int nPerDataCount = 0;
            int offset = 0;
            // offset walks through buffer so each segment is decoded from its own slice: the first
            // segment starts at 0, the next at the first segment's count.
            for (int i = 0; i < lstpospair.Count; i++)
            {
                nDataPos = lstpospair[i].nTotalDataPos;
                nPerDataCount = (int)lstpospair[i].nPerDataCount;
                lPerBlockTotal = nDataPos + nPerDataCount;
                DealData(nTrigIndex, nDataPos, nPerDataCount, buffer, offset);
                offset += nPerDataCount;
            }

            // Listeners are notified once, after all segments are decoded, rather than per
            // segment.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].FireDataChangedEvent(false);
            }
        }

        /// <summary>
        /// Splits each raw sample into one bit per line: signal i takes bit GetDataIndex(), so with
        /// data index 3 a raw value of 13 (binary 1101) gives (13 &amp; 8) &gt;&gt; 3 = 1.
        /// </summary>
        protected void DealData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, float[] buffer, int offset)
        {
            int nChnCount = base.DesSignals.Count;
            // buffer2 is laid out sample by sample with all lines interleaved (line i of sample j
            // at i + j * nChnCount), the layout the save algorithm's file expects; buffer3 is one
            // line's samples at a time.
            byte[] buffer2 = new byte[nPerChnCount * nChnCount];
            float[] buffer3 = new float[nPerChnCount];
            for (int i = 0; i < nChnCount; i++)
            {
                IOBaseSignal signal = DesSignals[i] as IOBaseSignal;
                int dataindex = signal.GetDataIndex();
                int mask = 1 << dataindex;
                if (dataindex == 0)
                {
                    mask = 1;
                }
                for (int j = 0; j < nPerChnCount; j++)
                {
                    uint temp = (uint)buffer[j + offset];
                    buffer2[i + j * nChnCount] = (byte)(((temp & mask) >> dataindex));
                    buffer3[j] = buffer2[i + j * nChnCount];
                }
                // The last sample of the segment becomes the line's current value, then the whole
                // segment goes into the signal's serial buffer.
                signal.SetNewIOData(buffer3[buffer3.Length-1]);
                signal.SaveSerialDataToBuffer(nTrigBlockIndex, nDataPos, nPerChnCount, buffer3, 0, false);
            }

            // Without a save algorithm the bits stay in the signals' buffers only and nothing is
            // written, and the online count is also left unchanged.
            AnalogIOAlgorithm savealg = GetSaveDataAlgorithm(false) as AnalogIOAlgorithm;
            if (savealg == null)
            {
                buffer2 = null;
                buffer3 = null;
                return;
            }
            savealg.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer2, 0);
            buffer2 = null;
            buffer3 = null;

            // Online, the sample count advances to the end of this segment, e.g. position 100 with
            // 50 samples sets 150.
            if (m_IsOnLineStatus)
            {
                SetCount(nDataPos + nPerChnCount);
            }
        }

        /// <summary>
        /// Online runs keep no file, so nothing is opened; offline, parameters are set before
        /// opening so the file is laid out for one trigger block and DesSignals.Count channels.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            this.m_DataOperator.SetParam(this.m_SampleDataCollect, 1, GetInstantBlockSize(),
                                            GetSampleFreq(), DesSignals.Count, 0);

            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);

            // A new file gets a header written; an existing file has its header read back into the
            // signals.
            if (bCreate)
            {
                SaveFileHeader(SignalConst.CST_Null);
            }
            else
            {
                ReadFileHeader();
            }
        }

        /// <summary>
        /// True as soon as any output stores data; the header routines use this to skip files
        /// nobody will read.
        /// </summary>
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

        /// <summary>
        /// Writes the FileHeadInfo at offset 0 and the first signal's header immediately after it;
        /// one header stands for every line.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null || DesSignals.Count == 0)
            {
                return;
            }
            
            if (!IsStoreData())
            {
                return;
            }
            FileHeadInfo info = new FileHeadInfo();
            // Records that one signal header follows and its marshalled size, so ReadFileHeader
            // knows how many bytes to read back.
            info.SetSignalHeaderSize(1, Marshal.SizeOf(DesSignals[0].GetHeaderType()), bCorectSaveFlag);
            
            byte[] pReturn = ObjectBytesMutualConvert.ObjectToBytes(info);
            m_DataOperator.WriteHeadData(0, pReturn, 0, pReturn.Length);

            byte[] bufferHeader = ObjectBytesMutualConvert.ObjectToBytes(DesSignals[0].GetHeader());
            m_DataOperator.WriteHeadData(pReturn.Length, bufferHeader, 0, bufferHeader.Length);
        }

        /// <summary>
        /// Mirror of SaveFileHeader: reads the fixed-size FileHeadInfo, checks its flag, then reads
        /// the single signal header at the offset the info gives.
        /// </summary>
        private void ReadFileHeader()
        {
            if (m_DataOperator == null || DesSignals.Count == 0)
            {
                return;
            }
            
            if (!IsStoreData())
            {
                return;
            }

            FileHeadInfo info = new FileHeadInfo();
            int iHeaderSize = Marshal.SizeOf(typeof(FileHeadInfo));

            byte[] pData = new byte[iHeaderSize];
            m_DataOperator.ReadHeadData(pData, 0, pData.Length);
            info = ObjectBytesMutualConvert.BytesToObject(pData, 0, pData.Length, info.GetType()) as FileHeadInfo;

            if (info != null && info.IsFlagCorrect())
            {
                byte[] pHeaderData = new byte[info.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(pHeaderData, info.GetHeadInfoSize(), pHeaderData.Length);

                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(pHeaderData, 0, 
                                        pHeaderData.Length, DesSignals[0].GetHeaderType());
                for (int i = 0; i < DesSignals.Count; i++)
                {
                    // Each signal gets its own clone, so later edits to one line's header do not
                    // leak into the others.
                    DesSignals[i].SetHeader(header.Clone());
                }
            }
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            base.SaveAlgorithm(node);
            ExtFun.AddChild(node, "FileName", m_FileName);
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
        }

        /// <summary>
        /// The stored file name and suffix are read before the base loader runs, replacing the
        /// constructor's random name.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            ExtFun.GetValue(node, "FileName", ref m_FileName);
            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        /// <summary>
        /// Hands the current data operator to every analog I/O output, as Clone needs after it gets
        /// a new file.
        /// </summary>
        public void InitAllSignal()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                AnalogIOSignal lcd = DesSignals[i] as AnalogIOSignal;
                if (lcd != null)
                {
                    lcd.SetDataOperator(m_DataOperator);
                }
            }
        }
        /// <summary>
        /// The clone keeps the original file name and suffix but creates a new file in
        /// strDirectory, then wires its signals to that new operator.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            AnalogIOAlgorithm alg = (AnalogIOAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            alg.m_FileName = m_FileName;
            alg.m_FileSuffix = this.m_FileSuffix;
            alg.CreateOrOpenFile(strDirectory, true);
            alg.InitAllSignal();
            return alg;
        }
        /// <summary>
        /// Applies the display settings stored for each output, matched by DataIndex to an existing
        /// signal; entries missing any required node, or whose index matches no line, are skipped.
        /// </summary>
        public override void LoadDHAlgorithmEx(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode childnode = null;
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                childnode = node.ChildNodes[i];
                switch (childnode.Name)
                {
                    case "DesSignal":
                        {
                            XmlNode nodeSignalType = childnode.Attributes["SignalType"];
                            XmlNode nodeHeaderType = childnode.Attributes["SignalName"];
                            if (nodeSignalType != null && nodeHeaderType != null)
                            {
                                int nType = nodeSignalType.InnerText.ToInt();

                                XmlNode nodeStyle = childnode.SelectSingleNode("ChannelStyle");
                                XmlNode nodeGroupID = childnode.SelectSingleNode("GroupChannelID");
                                XmlNode nodeMachineIP = childnode.SelectSingleNode(XML_MACHINEIP);
                                XmlNode nodeChannelID = childnode.SelectSingleNode(XML_CHANNELID);
                                XmlNode nodeCellID = childnode.SelectSingleNode("MacCellID");
                                XmlNode nodeTag = childnode.SelectSingleNode("Tag");
                                XmlNode nodeColor = childnode.SelectSingleNode("Color");
                                XmlNode nodeIndex = childnode.SelectSingleNode("DataIndex");
                                XmlNode nodeMaxScaleValue = childnode.SelectSingleNode("MaxScaleValue");
                                XmlNode nodeMinScaleValue = childnode.SelectSingleNode("MinScaleValue");
                                XmlNode nodeAutoGetScale = childnode.SelectSingleNode("AutoGetScale");
                                XmlNode pModalParamNode = childnode.SelectSingleNode("ModalParam");
                                // An absent ModalParam node still results in a default ModalParam
                                // being set on the matched signal.
                                ModalParam modalparam = new ModalParam();
                                if (pModalParamNode != null)
                                {
                                    modalparam.Load(pModalParamNode);
                                }

                                if (nodeStyle != null && nodeGroupID != null && nodeMachineIP != null &&
                                    nodeChannelID != null && nodeCellID != null && nodeColor != null && nodeIndex != null)
                                {
                                    Channel.Channel_Key key = new Channel.Channel_Key();
                                    key.m_strIP = nodeMachineIP.InnerText;
                                    key.m_nCellID = nodeCellID.InnerText.ToInt();
                                    key.m_nChannelID = nodeChannelID.InnerText.ToInt();
                                    key.m_nChannelStyle = nodeStyle.InnerText.ToInt();
                                    key.m_nChannelGroupID = nodeGroupID.InnerText.ToInt();
                                    int nIndex = nodeIndex.InnerText.ToInt();
                                    Signal signal = FindIOSignal(nIndex);
                                    if (signal != null)
                                    {
                                        signal.ChangeSignalName(nodeHeaderType.InnerText);
                                        signal.SetColor(nodeColor.InnerText.ToInt());

                                        if (nodeTag != null)
                                        {
                                            signal.SetSignalDetail(nodeTag.InnerText);
                                        }
                                        // The scale is changed only when both scale nodes are
                                        // present, like the tag and auto-scale nodes.
                                        if (nodeMaxScaleValue != null && nodeMinScaleValue != null)
                                        {
                                            signal.ChangeMaxMinValue(nodeMaxScaleValue.InnerText.ToFloat(), nodeMinScaleValue.InnerText.ToFloat());
                                        }
                                        if (nodeAutoGetScale != null)
                                        {
                                            signal.SetAutoGetScale(nodeAutoGetScale.InnerText.ToBool());
                                        }
                                        signal.SetModalParam(modalparam);
                                    }
                                }
                            }

                        }
                        break;
                    case "SourceSignal":
                        {
                            // Source signals are not restored here; they come from
                            // LinkSourceSignal or the base loader.
                            continue;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The saved file is trimmed to the length actually written before the base stop runs, then
        /// live bindings are released.
        /// </summary>
        public override void StopSample()
        {
            AnalogIOAlgorithm savealg = GetSaveDataAlgorithm(true) as AnalogIOAlgorithm;
            if (savealg != null)
            {
                savealg.m_DataOperator.ModifyFileLength();
            }

            base.StopSample();
            UnRegisterIOSourceSignal();
        }

        /// <summary>
        /// Fast saving maps the byte count given in the sample info; source binding comes last,
        /// after the base preparation.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            AnalogIOAlgorithm savealg = GetSaveDataAlgorithm(true) as AnalogIOAlgorithm;
            if (savealg != null)
            {
                savealg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            RegisterIOSourceSignal(sampleinfo.m_WriteIO);
        }

        /// <summary>
        /// One data operator, and so one file, serves all lines of this algorithm.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 1;
        }

        /// <summary>
        /// Only online runs bind sources; offline the lines replay data from file.
        /// </summary>
        private void RegisterIOSourceSignal(IWriteIO writeIO)
        {
            if (!m_IsOnLineStatus)
            {
                return;
            }
            for (int i = 0; i < DesSignals.Count; i++)
            {
                IOBaseSignal iosignal = DesSignals[i] as IOBaseSignal;
                if (iosignal != null)
                {
                    List<Signal> lstSignal = new List<Signal>();
                    // In the normal case each line binds to the single signal matching its stored
                    // source type and serial number; in a grating system each line binds to the
                    // whole set of signals found for the listed types.
                    if (!m_bIsGratingSystem)
                    {
                        IOChnAttri attri = iosignal.GetIOAttri();
                        Signal findsignal = m_OnlineSignalQuery.FindSignal(attri.m_SourceSignalType, attri.m_SourceSerialNumber);
                        lstSignal.Add(findsignal);
                    }
                    else
                    {
                        List<int> signaltype = new List<int>() { 1,
                                                        SignalConst.CST_Signal_AnalogIO };
                        m_OnlineSignalQuery.FindSignal(signaltype, ref lstSignal, true, false);
                    }

                    // The bound sources and the writer are set before PrepareSample so the signal
                    // is ready when sampling begins.
                    iosignal.SetBindSignal(lstSignal, writeIO);
                    iosignal.PrepareSample();
                }
            }
        }

        private void UnRegisterIOSourceSignal()
        {
            if (!m_IsOnLineStatus)
            {
                return;
            }
            for (int i = 0; i < DesSignals.Count; i++)
            {
                IOBaseSignal iosignal = DesSignals[i] as IOBaseSignal;
                if (iosignal != null)
                {
                    iosignal.RemoveBindSignal();
                }
            }
        }

        #endregion
    }
}
