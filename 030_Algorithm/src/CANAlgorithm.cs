/*
 * Represents one CAN message on a hardware channel. Its fields hold the message's ID, type, DLC
 * and message type, which are filled from a CANMessageParam or from XML. When the message type is
 * 0, one CANSignal is created per signal parameter. Received static frames that match the ID and
 * type are buffered, then decoded into per-signal Y values against X times. When the message type
 * is not 0, no signals are decoded; instead PrepareSample starts a CANOutProcess fed by online
 * signals found through the stored parameters. The data index process and data operator are shared
 * by the algorithm and all its signals, so InitSetDataPos and SetDataOperator must run before
 * signals read or save data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using ObdeVio;
namespace Algorithm
{
    /// <summary>
    /// One CAN message's algorithm; every destination signal takes its CAN ID and type from this
    /// object's fields.
    /// </summary>
    public class CANAlgorithm : DHHardwareAlgorithm
    {
        /// <summary>
        /// XML element names shared by LoadDHAlgorithm and SaveAlgorithm, so saved files load back
        /// into the same fields.
        /// </summary>
        protected const string XML_MESSAGE_NAME = "MessageName";
        protected const string XML_CANID = "CanID";
        protected const string XML_CAN_TYPE = "CanType";
        protected const string XML_DATA_COUNT = "DataCount";
        protected const string XML_MSGTYPE = "MsgType";
        //可能同一个块有多个频率记录，所以，该数组是列表
        protected List<STATIC_CAN_DATA> m_lststaticbuffer;
        protected string m_strMessageName;
        /// <summary>
        /// Compared with GetCanMsgID of every incoming frame; when loaded from XML, a text that
        /// does not parse leaves it 0.
        /// </summary>
        protected UInt32 m_nCanID;
        protected int m_nCanType;
        /// <summary>
        /// 0 means signals are decoded from received frames; any other value skips decoding and
        /// instead uses m_CANParam and m_CANOut.
        /// </summary>
        protected int m_nMsgType;
        protected int m_nDataCount;//数据Count
        protected StaticPosProcess m_DataIndexProcess;
        protected CANOutProcess m_CANOut;
        /// <summary>
        /// Set only by LinkSourceSignal for a non-zero message type; PrepareSample starts output
        /// only when this is not null.
        /// </summary>
        protected Channel.CANMessageParam m_CANParam;
        protected Channel.Channel_Key m_CANChn;
        //最新静止数据索引
        protected int m_nSaveIndex;
        /// <summary>
        /// Overridden in PrepareSample by the "NewCANProtocol" query value and passed to
        /// CANOutProcess.
        /// </summary>
        protected bool m_bNewCANPackage = true;//是否使用新的协议(有错误信息时也填充8个字节)
        public CANAlgorithm()
        {
            // Default DLC of 8 until UpdateCANInfo or XML loading replaces it.
            m_nDataCount = 8;
            m_lststaticbuffer = new List<STATIC_CAN_DATA>();
            m_AlgorithmType = (int)Channel.Alg_Type.CAN_TYPE;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_CAN);
        }
        /// <summary>
        /// 创建信号
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public override Signal CreateSignal(int _type)
        {
            // Any type other than SIGNAL_TYPE_CAN yields null.
            Signal st = null;
            switch (_type)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_CAN:
                    st = CreateCANSignal();
                    break;
            }
            return st;
        }
        /// <summary>
        /// 是否需要存储数据
        /// </summary>
        /// <returns></returns>
        public bool IsStoreData()
        {
            // True as soon as one destination signal stores data; an empty signal list gives
            // false.
            for (int i = 0; i < DesSignals.Count; ++i)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }
        public UInt32 GetCANID()
        {
            return m_nCanID;
        }
        /// <summary>
        /// 创建CAN信号
        /// </summary>
        /// <returns></returns>
        private CANSignal CreateCANSignal()
        {
            // The new signal gets the current shared index process and data operator; later
            // replacements reach it only through InitSetDataPos and SetDataOperator.
            CANSignal sts = new CANSignal();
            sts.m_strMessageName = m_strMessageName;
            InitSignal(sts);
            //其他参数设置
            sts.SetDataIndex(m_DataIndexProcess);
            sts.SetDataOperator(m_DataOperator);
            AddDesSignal(sts);
            return sts;
        }
        private string GetSignalName(Channel.HardChannel channel)
        {
            string strName = m_AlgorithmQuery.GetSignalTypeName(SIGNAL_TYPE.SIGNAL_TYPE_CAN);
            // Machine and channel IDs are shown 1-based: machine 0, channel 2 gives "1-3",
            // appended to the type name when that name is not empty.
            string strchnname = (channel.m_nMachineID + 1).ToString() + "-" + (channel.m_nMacChnID + 1).ToString();
            if(strName != "")
            {
                strName += strchnname;
            }
            else
            {
                strName = strchnname;
            }
            return strName;
        }
        /// <summary>
        /// 根据起始位置查找对应信号
        /// </summary>
        /// <param name="startpos"></param>
        /// <returns></returns>
        private CANSignal FindCANSignal(int startpos)
        {
            // Returns the first CAN signal whose start position matches, or null; if two signals
            // share a start position, only the first is ever found.
            CANSignal sts = null;
            for(int i=0;i<m_DesSignals.Count;++i)
            {
                CANSignal st = m_DesSignals[i] as CANSignal;
                if(st != null && st.GetCANAttri().m_nStartPos == startpos)
                {
                    sts = st;
                    break;
                }
            }
            return sts;
        }
        /// <summary>
        /// 获取CAN信号
        /// </summary>
        /// <returns></returns>
        public List<Signal> FindCANSignal()
        {
            List<Signal> lstSignal = new List<Signal>();
            for (int i = 0; i < m_DesSignals.Count; ++i)
            {
                CANSignal st = m_DesSignals[i] as CANSignal;
                if(st != null)
                {
                    lstSignal.Add(st);
                }
            }
            return lstSignal;
        }
        /// <summary>
        /// 给信号设置存储数据索引
        /// </summary>
        /// <param name="nDataIndex"></param>
        /// <returns></returns>
        public int SetDataIndex(int nDataIndex)
        {
            // Numbers CAN signals consecutively and returns the next free index so calls can be
            // chained: starting at 5 with three signals gives 5, 6, 7 and returns 8. A non-zero
            // message type returns the input unchanged.
            if (m_nMsgType == 0)
            {
                for (int i = 0; i < m_DesSignals.Count; ++i)
                {
                    CANSignal st = m_DesSignals[i] as CANSignal;
                    if (st != null)
                    {
                        st.GetCANAttri().m_nDataIndex = nDataIndex;
                        nDataIndex++;
                    }
                }
            }
            return nDataIndex;
        }
        /// <summary>
        /// 关联源信号
        /// </summary>
        /// <param name="groupchannel"></param>
        /// <returns></returns>
        public List<Signal> LinkSourceSignal(Channel.ChannelGroup groupchannel, Channel.HardChannel hardchannel,
            Channel.CANMessageParam messageParam, string strSerialNumber)
        {
            // Message fields must be set by UpdateCANInfo before signals are created, because
            // UpdateCANSignal copies m_nCanID and m_nCanType into each signal.
            m_nInstrumentType = groupchannel.GetInstrumentType();
            m_nInterfaceType = groupchannel.GetInterfaceType();
            UpdateCANInfo(messageParam);
            if (messageParam.m_nMsgType == 0)
            {
                for (int i = 0; i < messageParam.m_SignalParam.Count; ++i)
                {
                    CANSignal st = CreateCANSignal();
                    st.GetCANAttri().m_IsRealTime = m_IsOnLineStatus;//标识该信号是否在线
                    st.GetCANAttri().m_nDataIndex = i;//数据索引,加载时需要重新设置
                    if (m_IsOnLineStatus)
                    {
                        //起始地址唯一
                        st.SetSerialNumber(strSerialNumber + m_nCanID.ToString() + "_" + i.ToString());
                    }
                    else
                    {
                        // Offline signals get a fresh GUID each time, so their serial numbers do
                        // not repeat across calls.
                        st.SetSerialNumber(Guid.NewGuid().ToString());
                    }
                    UpdateCANSignal(st, groupchannel, hardchannel, messageParam.m_SignalParam[i]);
                }
            }
            else
            {
                // Kept for PrepareSample, which looks up the output signals from these parameters
                // and channel key.
                m_CANParam = messageParam.Clone();
                m_CANChn = new Channel.Channel_Key(hardchannel);
            }
            PrepareAlgModule(false, true);
            // Offline data is already complete, so status is set to finished and the algorithm's
            // file is opened right away.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus((int)Signal.AlgSignalStatus.SAMPLE_FINISH);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return DesSignals;
        }
        public bool IsSameParam(Channel.CANMessageParam canParam)
        {
            // Only message type 0 can match, and signals are compared by position, so the same
            // parameters in another order give false.
            if(m_nMsgType != canParam.m_nMsgType)
            {
                return false;
            }
            if(canParam.m_nMsgType != 0)
            {
                return false;
            }
            if(canParam.m_SignalParam.Count != m_DesSignals.Count)
            {
                return false;
            }
            for(int i=0;i<canParam.m_SignalParam.Count;++i)
            {
                // Safe to index by i because the counts were checked equal above.
                CANSignal sign = m_DesSignals[i] as CANSignal;
                if(sign == null)
                {
                    return false;
                }
                if(!sign.IsSameSignalParam(canParam.m_SignalParam[i]))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 更新信号信息
        /// </summary>
        /// <param name="messageParam"></param>
        private void UpdateCANInfo(Channel.CANMessageParam messageParam)
        {
            m_strMessageName = messageParam.m_cMessage;
            m_nCanID = messageParam.m_nMsgID;
            m_nCanType = messageParam.m_nType;
            m_nDataCount = messageParam.m_nDLC;
            m_nMsgType = messageParam.m_nMsgType;
        }
        /// <summary>
        /// 更新信号参数
        /// </summary>
        /// <param name="param"></param>
        public void UpdateSignalParam(Channel.ChannelGroup groupchannel, Channel.HardChannel hardchannel,
            Channel.CANMessageParam param)
        {
            // Signals are matched by start position, not by order; parameters without a matching
            // signal are ignored, and no signals are added or removed.
            UpdateCANInfo(param);
            for (int i = 0; i < param.m_SignalParam.Count; ++i)
            {
                int spos = param.m_SignalParam[i].m_nStartPos;
                CANSignal st = FindCANSignal(spos);
                if (st != null)
                {
                    UpdateCANSignal(st, groupchannel, hardchannel, param.m_SignalParam[i]);
                }
            }
        }
        /// <summary>
        /// 更新信号
        /// </summary>
        /// <param name="signal"></param>
        private void UpdateCANSignal(CANSignal signal, Channel.ChannelGroup groupchannel, Channel.HardChannel channel, Channel.CANSignalParam param)
        {
            // The parameter is attached through m_TmpParam only for the UpdateSignalAttri call and
            // then reset to null.
            signal.GetCANAttri().m_nCanID = m_nCanID;
            signal.GetCANAttri().m_nCanType = m_nCanType;
            signal.m_TmpParam = param;
            signal.UpdateSignalAttri(channel, groupchannel, false);
            signal.m_TmpParam = null;
        }
        /// <summary>
        /// 计算CAN数据
        /// </summary>
        public void CalCANData()
        {
            // Nothing to do without buffered frames or for a non-decoding message type.
            if(m_lststaticbuffer.Count == 0 || m_nMsgType != 0)
            {
                return;
            }
            for(int i=0;i<DesSignals.Count;++i)
            {
                CANSignal st = DesSignals[i] as CANSignal;
                if(st != null)
                {
                    float[] fXAxis = new float[m_lststaticbuffer.Count];
                    float[] fYAxis = new float[m_lststaticbuffer.Count];
                    for(int j=0;j<m_lststaticbuffer.Count;++j)
                    {
                        // X is frame position divided by the signal's sample frequency; a frame at
                        // position 2000 with frequency 1000 gives 2.
                        fXAxis[j] = m_lststaticbuffer[j].nPos / st.GetSampleFreq();
                        fYAxis[j] = st.ProcessCANData(m_lststaticbuffer[j].data);
                    }
                    // Every signal writes the same batch at the same offset m_nSaveIndex, so the
                    // rows of all signals stay aligned.
                    st.SaveStatDataToBuffer(0, m_nSaveIndex, m_lststaticbuffer.Count, fYAxis, fXAxis, null, false);
                }
            }
            // Advanced once after all signals, by the batch size.
            m_nSaveIndex += m_lststaticbuffer.Count;
        }
        /// <summary>
        /// 接收通道处理静止数据
        /// </summary>
        /// <param name="cans"></param>
        public void ReceiveProcessData(STATIC_CAN_DATA[] cans)
        {
            if(m_nMsgType != 0)
            {
                return;
            }
            int index = 0;
            for(int i=0;i<cans.Length;++i)
            {
                // Frames of another CAN type or message ID belong to other messages and are
                // skipped.
                if(m_nCanType != cans[i].data.nType || cans[i].data.GetCanMsgID() != m_nCanID)
                {
                    continue;
                }
                m_lststaticbuffer.Add(cans[i]);
                ++index;
            }
        }
        /// <summary>
        /// 外部提供文件名称和文件后缀
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strSuffix"></param>
        public void SetFileNameSuffix(String strName, String strSuffix)
        {
            m_FileName = strName;
            m_FileSuffix = strSuffix;
        }
        public void FireAllDataChangeEvent()
        {
            if(m_nMsgType != 0)
            {
                return;
            }
            if(m_DesSignals.Count == 0)
            {
                return;
            }
            // Buffered frames are dropped before the change events fire.
            m_lststaticbuffer.Clear();
            for(int i=0;i<m_DesSignals.Count;++i)
            {
                m_DesSignals[i].FireDataChangedEvent(false);
            }
        }
        #region 写XML
        //加载算法
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The CAN fields are read before the base load runs.
            ExtFun.GetValue(node, "FileName", ref m_FileName);
            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ExtFun.GetValue(node, XML_MESSAGE_NAME, ref m_strMessageName);
            String strValue = "";
            ExtFun.GetValue(node, XML_CANID, ref strValue);
            // The ID is stored as text, so it is parsed here; a parse failure sets it to 0.
            UInt32.TryParse(strValue, out m_nCanID);
            ExtFun.GetValue(node, XML_CAN_TYPE, ref m_nCanType);
            ExtFun.GetValue(node, XML_DATA_COUNT, ref m_nDataCount);
            ExtFun.GetValue(node, XML_MSGTYPE, ref m_nMsgType);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        public override void SaveAlgorithm(XmlElement node)
        {
            // The base element is written first, then the CAN fields under the names that
            // LoadDHAlgorithm reads.
            base.SaveAlgorithm(node);
            ExtFun.AddChild(node, "FileName", m_FileName);
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ExtFun.AddChild(node, XML_MESSAGE_NAME, m_strMessageName);
            ExtFun.AddChild(node, XML_CANID, m_nCanID);
            ExtFun.AddChild(node, XML_CAN_TYPE, m_nCanType);
            ExtFun.AddChild(node, XML_DATA_COUNT, m_nDataCount);
            ExtFun.AddChild(node, XML_MSGTYPE, m_nMsgType);
        }
        /// <summary>
        /// 另存为带参数
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        public override DHAlgorithm Clone(
            Group cloneParentGroup, 
            PassParam passparam,
            String strDirectory ,
            bool bNew )
        {
            // The cast relies on base.Clone creating a CANAlgorithm. Only the message fields are
            // copied here; buffered frames, m_CANParam and m_CANOut are not.
            CANAlgorithm clonealg = (CANAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            clonealg.m_nCanID = m_nCanID;
            clonealg.m_nCanType = m_nCanType;
            clonealg.m_nDataCount = m_nDataCount;
            clonealg.m_nMsgType = m_nMsgType;
            clonealg.m_strMessageName = m_strMessageName;
            return clonealg;
        }
        #endregion
        /// <summary>
        /// 初始化存储索引
        /// </summary>
        /// <param name="lst"></param>
        public void InitSetDataPos(StaticPosProcess lst)
        {
            // The same process object is stored here and handed to every CAN signal, so all of
            // them share one index state.
            m_DataIndexProcess = lst;
            for(int i=0;i<DesSignals.Count;++i)
            {
                CANSignal s = DesSignals[i] as CANSignal;
                if(s != null)
                {
                    s.SetDataIndex(m_DataIndexProcess);
                }
            }
        }
        public void SetDataOperator(SourceDataOperator dataoperator)
        {
            m_DataOperator = dataoperator;
            for(int i=0;i<DesSignals.Count;++i)
            {
                CANSignal s = DesSignals[i] as CANSignal;
                if(s != null)
                {
                    s.SetDataOperator(m_DataOperator);
                }
            }
        }
        public override void CloseFile()
        {
            base.CloseFile();
            // Requires m_DataOperator to be set by SetDataOperator first.
            m_DataOperator.CloseFile();
        }
        /// <summary>
        /// 从文件读取CAN数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="nStart"></param>
        /// <param name="nCount"></param>
        /// <param name="lstData"></param>
        public void ReadCANDataFromFile(int nBlockIndex, long nStart, int nCount, List<SampleData> lstData)
        {
            if(DesSignals.Count == 0)
            {
                return;
            }
            // Raw frame bytes are read through the first destination signal only.
            CANSignal st = DesSignals[0] as CANSignal;
            if(st == null)
            {
                return;
            }
            byte[] btData; 
            int nReadCount = st.ReadBytesDataFromFile(nBlockIndex, nStart, nCount, out btData);
            if(nReadCount == 0)
            {
                return;
            }
            // Each stored record is an 8-byte position followed by one Can_Data structure; the
            // output record keeps the same layout.
            int nTmpCanSize = Marshal.SizeOf(typeof(Can_Data)) + 8;
            for(int i=0;i<nReadCount;++i)
            {
                SampleData data = new SampleData();
                //动态时为ChannelData,否则为鼠标静止时间查看
                if (m_bAssicateInstrChn)
                {
                    // Depends on whether this algorithm is tied to an instrument channel.
                    data.m_nMessageID = (int)MessageID.MSG_SAMPLE_DATA_FOR_STREAM;
                }
                else
                {
                    data.m_nMessageID = (int)MessageID.CHK_MOUSE_FOR_SAMPLE_DATA;
                }
                data.m_strMachineIP = m_strIP;
                data.m_nChannelGroupID = m_nChannelGroupID;
                data.m_nMacChnID = GetChannelID();
                data.m_nChannelStyle = (int)Channel.ChannelStyle.CHL_CAN_STYLE;
                data.m_nTotalBytesCount = Marshal.SizeOf(typeof(Can_Data)) + 8;
                data.m_SampleData = new byte[data.m_nTotalBytesCount];
                data.SetPerChnCount(1);
                if (m_SampleDataCollect.IsContinueSample())
                {
                    // In continuous sampling, the first 4 bytes are the high half and the next 4
                    // the low half. For example, high 1 and low 5 give 4294967301. The low half is
                    // unsigned, so the OR does not sign-extend.
                    UInt32 highPos = BitConverter.ToUInt32(btData, i * nTmpCanSize);
                    UInt32 lowPos = BitConverter.ToUInt32(btData, i * nTmpCanSize + 4);
                    Int64 nTmpPos = (((Int64)highPos) << 32) | lowPos;
                    data.SetStartPos(nTmpPos);
                    byte[] btTmpPos = BitConverter.GetBytes(nTmpPos);
                    // BitConverter uses machine byte order, so the position is written back in the
                    // same order it was read.
                    Buffer.BlockCopy(btTmpPos, 0, data.m_SampleData, 0, 8);
                    Buffer.BlockCopy(btData, i * nTmpCanSize + 8, data.m_SampleData, 8, Marshal.SizeOf(typeof(Can_Data)));
                }
                else
                {
                    // Otherwise only the second 4-byte word is used, as a signed 32-bit position.
                    // It is widened to 8 bytes so the output layout matches the continuous case.
                    Int32 ntmp = BitConverter.ToInt32(btData, i * nTmpCanSize + 4);
                    data.SetStartPos(ntmp);
                    Int64 nTmpPos = ntmp;
                    byte[] btTmpPos = BitConverter.GetBytes(nTmpPos);
                    Buffer.BlockCopy(btTmpPos, 0, data.m_SampleData, 0, 8);
                    Buffer.BlockCopy(btData, i * nTmpCanSize + 8, data.m_SampleData, 8, Marshal.SizeOf(typeof(Can_Data)));
                }
                lstData.Add(data);
            }
        }
        /// <summary>
        /// 删除CANSignal
        /// </summary>
        /// <param name="signal"></param>
        public void DelCANSignal(Signal signal)
        {
            base.DelDesSignal(signal);
        }
        /// <summary>
        /// 准备正式开始采样
        /// </summary>
        /// <param name="sampleinfo"></param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            m_nSaveIndex = 0;
            // A value of 1 turns the new package format on and any other integer turns it off; a
            // missing or non-numeric value keeps the current setting.
            string strPro = m_Query.GetDataValue("NewCANProtocol");
            if(!string.IsNullOrEmpty(strPro))
            {
                int nPro = 1;
                if(int.TryParse(strPro,out nPro))
                {
                    m_bNewCANPackage = (nPro == 1);
                }
            }
            strPro = m_Query.GetDataValue("CAN_MESSAGE_ID_BIGGER");
            // Starts false on every call, so it is on only when the query returns exactly 1.
            bool bIDSuffix = false;
            if(!string.IsNullOrEmpty(strPro))
            {
                Int32 nBigger = 0;
                if(Int32.TryParse(strPro,out nBigger))
                {
                    bIDSuffix = (nBigger == 1);
                }
            }
            m_lststaticbuffer.Clear();
            // Output runs only for a non-zero message type, online, with stored parameters; the
            // previous process's buffer is released before it is replaced.
            if(m_nMsgType != 0 && m_IsOnLineStatus && m_CANParam != null)
            {
                if(m_CANOut != null)
                {
                    m_CANOut.ReleaseBuffer();
                }
                m_CANOut = new CANOutProcess();
                m_CANOut.SetNewCANPackage(m_bNewCANPackage, bIDSuffix);
                List<Signal> lst = new List<Signal>();
                for(int i=0;i<m_CANParam.m_SignalParam.Count;++i)
                {
                    // Lookups follow the order of m_SignalParam, so the list given to Start lines
                    // up with the parameters by index.
                    Signal st = m_OnlineSignalQuery.FindSignal(m_CANParam.m_SignalParam[i].m_nSignalType,
                        m_CANParam.m_SignalParam[i].m_SignalSerial);
                    lst.Add(st);
                }
                m_CANOut.Start(lst, m_CANParam, m_CANChn, m_bAssicateInstrChn);
            }
        }
        public override void StopSample()
        {
            // Output stops first; then the save-data algorithm's file length is adjusted and its
            // index process reset, and the base stop runs last.
            CANAlgorithm alg = GetSaveDataAlgorithm(true) as CANAlgorithm;
            if(m_CANOut != null)
            {
                m_CANOut.Stop();
            }
            if (alg != null)
            {
                alg.m_DataOperator.ModifyFileLength();
                alg.m_DataIndexProcess.Reset();
            }
            base.StopSample();
        }

        #region 
        /// <summary>
        /// 获取参数值，CAN单独处理
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="paramobj"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool GetParamValue(String paramName, Object paramobj, out Object value)
        {
            // Only "TreeAlgorithmName" is answered, with the message name and true; every other
            // name returns false with a null value, and the base class is not asked.
            value = null;
            bool filterType = false;
            switch (paramName)
            {
                case "TreeAlgorithmName"://Name
                    filterType = true;
                    value = m_strMessageName;
                    break;
            }
            return filterType;
        }
        #endregion
        public override void LoadDHAlgorithmEx(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            
        }
    }
    /// <summary>
    /// CAN数据事件
    /// </summary>
    public class CANDataArgs : EventArgs
    {
        public byte[] Data { get; set; }
        public int BytesCount { get; set; }
        
        public CANDataArgs()
        {
            
        }

        /// <summary>
        /// Stores the given array reference and count as they are.
        /// </summary>
        public CANDataArgs(byte[] Data, int BytesCount)
        {
            this.Data = Data;
            this.BytesCount = BytesCount;
        }
    }

    /// <summary>
    /// Plain data passed between processing steps; it has no behavior of its own.
    /// </summary>
    public struct DataProcessInfo
    {
        public bool bSingleChn;//单通道模式
        public int nSaveType;              /*保存类型，NORMAL_SAVE_TYPE，正常存储， SEGMENT_SAVE_TYPE分段存储*/
        public int nChannelCount;          /*通道数*/
        public int nInstantIndex;       /*立即状态起始索引, = -1， 说明没有数据，-2说明接收到第一个立即数据，但未确定对应的上升沿，其它，说明对应上升沿索引*/
        public long nDataPos;           /*数据起始存储位置*/
        public int  nPerChnCount;       /*每块通道数*/
        public byte[] buffer;              /*原始数据存储地址*/
        public int nSourceOffset;          /*数据缓冲偏移*/
        public int nRepairOffset;          /*补偿数据偏移*/
        public int nRepairSaveType;        /*补偿数据存储类型，NORMAL_SAVE_TYPE，正常存储， SEGMENT_SAVE_TYPE分段存储*/
        public int nRepairChnnelCount;     /*补偿数据通道数*/
        public float[] lstTmpBuffer;     /*用于保存动态分段时分段通道数*/
        public TimeSignal repair;           /*补偿通道*/
        public SourceDataOperator dataoperator;/*数据操作者对象*/
        public bool bNeedProcessSampleRate;/*需要计算采集率*/
    }

    /// <summary>
    /// CAN静止数据解析
    /// </summary>
    public struct STATIC_DATA
    {
        /// <summary>
        /// 原来数据块索引
        /// </summary>
        public int nBlockIndex;
        /// <summary>
        /// 数据在该块中的位置
        /// </summary>
        public Int64 nPos;
        /// <summary>
        /// Raw bytes of the frame at nPos in block nBlockIndex.
        /// </summary>
        public byte[] data;
    }
}
