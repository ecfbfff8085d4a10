/*
 * Manages one CAN channel group whose samples live in a single binary file of fixed-size records,
 * each an 8-byte position prefix followed by a Can_Data payload. The group creates one
 * SourceDataOperator and one StaticPosProcess and hands both to every CANAlgorithm it creates or
 * clones, so the group and its algorithms work on the same file. Incoming blocks are either stored
 * through the group returned by GetSaveDataGroup or unpacked and pushed to every algorithm.
 * Intercept, range delete and resample stream the stored records in chunks, keep or drop each
 * record by its position, rewrite that position, and append the kept records to another operator,
 * usually the associated group's. CreateOrOpenFile does nothing while the group is online;
 * otherwise it writes the header when it creates a file and reads it back when it opens one.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Xml;
using Channel;
using ObdeVio;
using System.IO;
using System.Text;

namespace Algorithm
{
    public class CANGroup : HardWareGroup
    {
        /// <summary>
        /// Position index helper shared with every algorithm through InitSetDataPos, and used here
        /// to find read ranges (GetDataIndex, ReadTotalDataIndex) and the largest stored position
        /// (GetMaxPos).
        /// </summary>
        protected StaticPosProcess m_DataIndexProcess = new StaticPosProcess();
        /// <summary>
        /// XML keys under which LoadGroup and SaveGroup persist the file name, suffix and channel
        /// ID; both methods must use the same keys for a saved group to reload.
        /// </summary>
        protected const string XML_FILENAME = "FileName";
        protected const string XML_FILESUFFIX = "FileSuffix";
        protected const string XML_CHNID = "ChnID";

        private string				m_strFileName;
        private string				m_strFileSuffix;
        /// <summary>
        /// Operator for this group's data file; CreateCANAlgorithm and Clone pass this same
        /// instance to each algorithm.
        /// </summary>
        protected SourceDataOperator	m_DataOperator;
        protected List<STATIC_DATA>		m_lststaticbuffer;
        private CANHeader			m_Header;
        protected int               m_nChannelID;
        /// <summary>
        /// When true, SaveCANData refuses blocks whose position does not pass m_nPos; set by
        /// PrepareSample and PrePareRebackData only when samples are to be kept.
        /// </summary>
        protected bool				m_bCheckPos = false;
        /// <summary>
        /// Largest stored position reported by GetMaxPos; meaningful only while m_bCheckPos is
        /// true.
        /// </summary>
        protected long				m_nPos = 0;


        /// <summary>
        /// Starts each new group with a fresh GUID file name and the ".can" suffix, so two groups
        /// do not share a file unless LoadGroup or Clone later assigns a stored name.
        /// </summary>
        public CANGroup()
            : base()
        {
            m_lststaticbuffer = new List<STATIC_DATA>();
            m_strFileName = Guid.NewGuid().ToString();
            m_strFileSuffix = ".can";

            m_GroupType = (int)DataConvert.DHAlgorithmType.CAN;

            m_DataOperator = new SourceDataOperator();
            // Reserves 4096 bytes at the start of the file for the header that WriteFileHeader
            // fills.
            m_DataOperator.SetFileHeadSize(4096);
            //创建文件头
            m_Header = new CANHeader();
            m_Header.m_SignalType = 32;
        }

        public string GetFilePath()
        {
            return m_DataOperator.DataFilePath;
        }

        public int GetFileHeadSize()
        {
            return m_DataOperator.GetFileHeadSize();
        }

        public int GetChannelID()
        {
            return m_nChannelID;
        }

        /// <summary>
        /// Builds an algorithm only for AnalysisType.CANAlgorithm, with machine and channel IDs of
        /// 0; any other type returns null.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm alg = null;
            switch ((AnalysisType)t)
            {
                case AnalysisType.CANAlgorithm:
                    alg = CreateCANAlgorithm(0, 0);
                    break;
                default:
                    break;
            }
            return alg;
        }

        /// <summary>
        /// Runs the base initialisation first, then creates a new data file, because the create
        /// flag passed is true.
        /// </summary>
        public override void InitHardGroup(ChannelGroup channelgroup)
        {
            base.InitHardGroup(channelgroup);

            // The create flag is true here, so an existing file with the same name is opened in
            // create mode and gets a new header.
            CreateOrOpenFile(channelgroup, m_GroupDir, true);
        }

        /// <summary>
        /// Reports the total record count stored in the file; the result is always true, so callers
        /// cannot detect a failed read from the return value.
        /// </summary>
        public bool GetMaxDataCountBaseFile(out long nTotalDataCount)
        {
            nTotalDataCount = m_DataOperator.ReadStatTotalDataCount();

            return true;
        }

        public void SetTotalDataCount(long nCount)
        {
            m_DataOperator.SetTotalDataCount(nCount);
        }

        /// <summary>
        /// Public entry point; the channel group argument is not used, and the online check is
        /// repeated in the private overload.
        /// </summary>
        public void CreateOrOpenFile(ChannelGroup groupchannel, string strDirectory, bool bCreate)
        {
            if (m_IsOnLine)
                return;

            CreateOrOpenFile(strDirectory, bCreate);
        }

        /// <summary>
        /// Always records the hardware channel ID, recreates the header if it is missing, and
        /// refills it from the hardware and group settings only when flag is true.
        /// </summary>
        public void UpdateSignalHeader(HardChannel hardchannel, ChannelGroup groupchannel, bool flag)
        {
            this.m_nChannelID = hardchannel.m_nChannelID;
            if (m_Header == null)
            {
                m_Header = new CANHeader();
                m_Header.m_SignalType = 32;
            }
            if (flag)
            {
                m_Header.InitHardHeader(hardchannel, groupchannel.GetDataType(),groupchannel.GetClientSN());
            }
        }

        /// <summary>
        /// Closes whatever file the operator had open before configuring and opening the one named
        /// by m_strFileName, so a second call reopens instead of leaking a handle.
        /// </summary>
        private void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            //如果是实时数据，则不必打开文件，当开始存储时在打开
            if (m_IsOnLine)
                return;

            m_DataOperator.CloseFile();
            
            // The record size passed is sizeof(Can_Data), without the 8-byte position prefix that
            // the record loops in this class add when they step through raw buffers.
            m_DataOperator.SetParam(m_SampleDataCollect, Marshal.SizeOf(typeof(Can_Data)), 1024, 1000f, 1, 0);
            m_DataOperator.OpenFile(strDirectory, m_strFileName, m_strFileSuffix, bCreate, false, true);

            // A newly created file gets this group's header; an existing file has its stored
            // header read and pushed to the algorithms.
            if (bCreate)
                SaveFileHeader(0, m_Header);
            else
                ReadFileHeader();
        }

        /// <summary>
        /// Returns true as soon as any algorithm wants its data stored; an empty algorithm list
        /// gives false, which also makes header writing and reading no-ops.
        /// </summary>
        public bool IsStoreData()
        {
            for(int i=0;i<m_Algorithms.Count;i++)
            {
                CANAlgorithm alg = m_Algorithms[i] as CANAlgorithm;
                if(alg.IsStoreData())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the header only when storage is wanted and the group is offline; bCorectSaveFlag
        /// is passed on unchanged to FileHeadInfo.SetSignalHeaderSize.
        /// </summary>
        private void SaveFileHeader(int bCorectSaveFlag, CANHeader header)
        {
            if (m_DataOperator == null)
                return;

            if (!IsStoreData())
                return;

            //如果是实时数据
            if (IsOnLine())
                return;

            WriteFileHeader(m_DataOperator, bCorectSaveFlag, header);
        }

        /// <summary>
        /// Lays out the header as a serialized FileHeadInfo at offset 0, followed immediately by
        /// the serialized CANHeader; ReadFileHeader expects this order and these offsets.
        /// </summary>
        private void WriteFileHeader(SourceDataOperator dataOperator, int bCorectSaveFlag, CANHeader header)
        {
            if (dataOperator == null)
                return;

            FileHeadInfo fileheadinfo = new FileHeadInfo();
            // Records one signal header of sizeof(CANHeader) bytes, so a reader knows how many
            // bytes follow the FileHeadInfo.
            fileheadinfo.SetSignalHeaderSize(1, Marshal.SizeOf(typeof(CANHeader)), bCorectSaveFlag);
            byte[] fileHeadBuffers = ObjectBytesMutualConvert.ObjectToBytes(fileheadinfo);

            // Writes go through the dataOperator argument, so the target is the file that operator
            // has open.
            dataOperator.WriteHeadData(0, fileHeadBuffers, 0, fileHeadBuffers.Length);

            byte[] signalHeaderBuffers = ObjectBytesMutualConvert.ObjectToBytes(header);
            // The CANHeader starts right after the FileHeadInfo bytes, at offset
            // fileHeadBuffers.Length.
            dataOperator.WriteHeadData(fileHeadBuffers.Length, signalHeaderBuffers, 0, signalHeaderBuffers.Length);
        }

        /// <summary>
        /// Reads the FileHeadInfo from the start of the file, and only when its flag checks out
        /// reads the signal header it describes and hands it to every algorithm.
        /// </summary>
        private void ReadFileHeader()
        {
            if (m_DataOperator == null)
                return;

            if (!IsStoreData())
                return;

            //如果是实时数据
            if (IsOnLine())
                return;

            FileHeadInfo fileheadinfo = new FileHeadInfo();

            // Reads exactly sizeof(FileHeadInfo) bytes, matching what WriteFileHeader serialized
            // at offset 0.
            int nheadsize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] fileheaddata = new byte[nheadsize];

            m_DataOperator.ReadHeadData(fileheaddata, 0, fileheaddata.Length);

            fileheadinfo = ObjectBytesMutualConvert.BytesToObject(fileheaddata, 0, fileheaddata.Length, fileheadinfo.GetType()) as FileHeadInfo;
            // A null result or a failing flag check leaves the algorithms' headers unchanged.
            if (fileheadinfo != null && fileheadinfo.IsFlagCorrect())
            {
                byte[] signalHeaderDatas = new byte[fileheadinfo.GetSignalHeaderSize()];
                // The signal header is read at the offset and length the file header reports, not
                // at fixed values.
                m_DataOperator.ReadHeadData(signalHeaderDatas, fileheadinfo.GetHeadInfoSize(), signalHeaderDatas.Length);

                // The bytes are deserialized as a CANHeader and passed to the algorithms as a
                // SignalHeader.
                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(signalHeaderDatas, 0, signalHeaderDatas.Length, typeof(CANHeader));
                for (int i = 0; i < m_Algorithms.Count; i++)
                {
                    DHAlgorithm alg = m_Algorithms[i];
                    alg.SetHeader(header);
                }
            }
        }

        /// <summary>
        /// Creates a CANAlgorithm, gives it this group's file name, suffix, operator and index
        /// helper, and registers it; every algorithm made here therefore shares the group's single
        /// file.
        /// </summary>
        public CANAlgorithm CreateCANAlgorithm(int nMachineID, int nChannelID)
        {
            CANAlgorithm newCANAlg = new CANAlgorithm();

            //初始化算法
            InitialAlgorithm(newCANAlg);

            newCANAlg.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);
            newCANAlg.SetFileNameSuffix(m_strFileName, m_strFileSuffix);
            newCANAlg.SetDataOperator(m_DataOperator);
            newCANAlg.InitSetDataPos(m_DataIndexProcess);
           
            AddAlgorithm(newCANAlg);

            return newCANAlg;
        }

        /// <summary>
        /// Stores a block of nPerChnCount records through the group selected by
        /// GetSaveDataGroup(true). Each record is sizeof(Can_Data)+8 bytes: an Int64 position, then
        /// the payload. If sizeof(Can_Data) were 16, record 2 would have its position at offset 48
        /// and its payload at 56..71.
        /// </summary>
        public bool SaveCANData(int nBlockIndex, long nDataPos, int nPerChnCount, byte[] buffer, int nBytesCount)
        {
            // With sample protection on, a block at or before the largest stored position is
            // refused; for example, with m_nPos 5000, nDataPos 5000 returns false and 5001 is
            // stored.
            if (m_bCheckPos)
            {
                if (m_nPos >= nDataPos)
                    return false;
            }

            // The target may be a different CANGroup, so its operator is used below rather than
            // this group's.
            CANGroup group = GetSaveDataGroup(true) as CANGroup;
            if (group == null)
                return false;

            int nAlgDataCount = Marshal.SizeOf(typeof(Can_Data)) + 8;
            for (int i = 0; i < nPerChnCount; i++)
            {
                // The position is read as a single Int64 from the first 8 bytes of the record.
                long data_pos = BitConverter.ToInt64(buffer, i * nAlgDataCount);

                // Only the payload bytes are passed, with the position supplied separately.
                group.m_DataOperator.SaveStaticData(nBlockIndex, data_pos, buffer, i * nAlgDataCount + 8, nAlgDataCount - 8);
            }

            return true;
        }

        public override int GetFileOperatorCount()
        {
            return 1;
        }

        /// <summary>
        /// Returns the first algorithm whose CAN ID equals msgID, or null; algorithms that are not
        /// CANAlgorithm are skipped.
        /// </summary>
        public CANAlgorithm FindCANAlgorithm(uint msgID)
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                CANAlgorithm alg = m_Algorithms[i] as CANAlgorithm;
                if (alg == null)
                    continue;

                if (alg.GetCANID() == msgID)
                    return alg;
            }

            return null;
        }

        /// <summary>
        /// Returns a new list holding only the CANAlgorithm entries, in their registration order.
        /// </summary>
        public List<CANAlgorithm> FindCANAlgorithm()
        {
            List<CANAlgorithm> algList = new List<CANAlgorithm>();

            foreach (DHAlgorithm alg in m_Algorithms)
            {
                CANAlgorithm canalg = alg as CANAlgorithm;

                if (canalg != null)
                    algList.Add(canalg);
            }

            return algList;
        }

        /// <summary>
        /// Assigns consecutive data indexes in the order of the message parameters. SetDataIndex
        /// receives the running index and returns the next free one, so each message's range
        /// follows the previous one. A message with no matching algorithm is skipped without
        /// advancing the index.
        /// </summary>
        public void ResetCanSignalIndex(CANChnParam param)
        {
            int nTmpIndex = 0;
            for (int i = 0; i < param.m_MessageParam.Count; i++)
            {
                uint canid = param.m_MessageParam[i].m_nMsgID;

                CANAlgorithm alg = FindCANAlgorithm(canid);
                if (alg == null)
                    continue;

                nTmpIndex = alg.SetDataIndex(nTmpIndex);
            }
        }

        /// <summary>
        /// Unpacks nPerChnCount records of sizeof(Can_Data)+8 bytes each into STATIC_CAN_DATA
        /// entries (block index, Int64 position, deserialized payload) and gives the same array to
        /// every CAN algorithm.
        /// </summary>
        public void PickupCANData(int nBlockIndex, long nDataPos, int nPerChnCount, byte[] data, int nBytesCount)
        {
            int nAlgDataCount = Marshal.SizeOf(typeof(Can_Data)) + 8;
            STATIC_CAN_DATA[] datas = new STATIC_CAN_DATA[nPerChnCount];
            for (int i = 0; i < nPerChnCount; i++)
            {
                datas[i] = new STATIC_CAN_DATA();
                datas[i].nBlockIndex = nBlockIndex;
                long nPos = BitConverter.ToInt64(data, i * nAlgDataCount);
                datas[i].nPos = nPos;
                datas[i].data = (Can_Data)ObjectBytesMutualConvert.BytesToObject(data, i * nAlgDataCount + 8, nAlgDataCount - 8, typeof(Can_Data));
            }

            List<CANAlgorithm> vecalg = FindCANAlgorithm();
            foreach (CANAlgorithm alg in vecalg)
            {
                alg.ReceiveProcessData(datas);
            }

        }

        /// <summary>
        /// Runs each CAN algorithm's calculation step once, in registration order.
        /// </summary>
        public override void CalProcessData()
        {
            List<CANAlgorithm> vecalg = FindCANAlgorithm();
            foreach (CANAlgorithm alg in vecalg)
            {
                alg.CalCANData();
            }
        }

        /// <summary>
        /// The read is issued once, through the first CAN algorithm in the list, as soon as any
        /// algorithm has a destination signal; if none has one, lstData is left untouched.
        /// </summary>
        public void ReadCANDataFromFile(int nBlockIndex, long nStart, int nCount, List<SampleData> lstData)
        {
            List<CANAlgorithm> vecalg = FindCANAlgorithm();
            if (vecalg.Count > 0)
            {
                foreach (CANAlgorithm alg in vecalg)
                {
                    if (alg.DesSignals.Count > 0)
                    {
                        vecalg[0].ReadCANDataFromFile(nBlockIndex, nStart, nCount, lstData);
                        break;
                    }
                }
            }
        }

        public override void FireAllAlgDataChangeEvent()
        {
            List<CANAlgorithm> vecalg = FindCANAlgorithm();
            foreach (CANAlgorithm alg in vecalg)
            {
                alg.FireAllDataChangeEvent();
            }
        }

        /// <summary>
        /// Copies the base group, deep-clones the header and keeps the same file name, then creates
        /// that file under strDirectory. The clone's algorithms are pointed at the clone's own
        /// operator and index helper, so they read and write the new file.
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            //复制基类
            CANGroup maingroup = (CANGroup)base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);

            //复制副对象
            maingroup.m_Header = (CANHeader)m_Header.Clone();

            maingroup.m_strFileName = this.m_strFileName;
            maingroup.m_strFileSuffix = this.m_strFileSuffix;
            maingroup.m_nChannelID = m_nChannelID;

            //根据此名字打开文件
            maingroup.CreateOrOpenFile(strDirectory, true);

            //遍历组上的每个算法，对其做必要的设置
            for (int i = 0; i < maingroup.Algorithms.Count; i++)
            {
                CANAlgorithm alg = maingroup.Algorithms[i] as CANAlgorithm;
                if (alg == null)
                    continue;

                //设置数据请求操作
                alg.SetDataOperator(maingroup.m_DataOperator);
                //初始化数据索引
                alg.InitSetDataPos(maingroup.m_DataIndexProcess);
            }

            return maingroup;
        }

        /// <summary>
        /// Closes this group's data file before the base class closes its own files.
        /// </summary>
        public override void CloseAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }

            base.CloseAllFile();
        }

        protected override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
        }

        /// <summary>
        /// The file name, suffix and channel ID must be read before CreateOrOpenFile, because that
        /// call opens the file by this name; a node missing a key leaves the constructor's GUID
        /// name or the previous value in place.
        /// </summary>
        public override void LoadGroup(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            ExtFun.GetValue(node, XML_FILENAME, ref m_strFileName);
            ExtFun.GetValue(node, XML_FILESUFFIX, ref m_strFileSuffix);
            ExtFun.GetValue(node, XML_CHNID, ref m_nChannelID);

            base.LoadGroup(node, strDirectory, bNew, bOnLine);

            //初始化文件
            CreateOrOpenFile(strDirectory, bNew);
        }

        public override void SaveGroup(XmlElement node)
        {
            ExtFun.AddChild(node, XML_FILENAME, m_strFileName);
            ExtFun.AddChild(node, XML_FILESUFFIX, m_strFileSuffix);
            ExtFun.AddChild(node, XML_CHNID, m_nChannelID);

            base.SaveGroup(node);
        }

        /// <summary>
        /// Removes every CAN algorithm whose CAN ID is absent from canParam's message list. Matches
        /// are collected first and deleted after the scan, because deleting inside the loop would
        /// shift m_Algorithms while it is being indexed.
        /// </summary>
        public void DeleteNotExistCANIDAlg(CANChnParam canParam)
        {
            List<CANAlgorithm> vecDel = new List<CANAlgorithm>();
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                CANAlgorithm alg = m_Algorithms[i] as CANAlgorithm;
                if (alg == null)
                    continue;
                bool bFind = false;
                for (int j = 0; j < canParam.m_MessageParam.Count; j++)
                {
                    uint canid = canParam.m_MessageParam[j].m_nMsgID;
                    if (canid == alg.GetCANID())
                    {
                        bFind = true;
                        break;
                    }
                }

                if (!bFind)
                {
                    vecDel.Add(alg);
                }
            }

            for (int i = 0; i < vecDel.Count; i++)
            {
                DeleteAlgorithm(vecDel[i]);
            }
        }

        /// <summary>
        /// Prepares fast saving on the group that will receive the data, mapping
        /// sampleinfo.m_NumberOfBytesToMap bytes. When samples are to be kept, it loads that
        /// group's largest stored position so SaveCANData can refuse overlapping blocks.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            //判断是否转存的数据是当前组
            CANGroup Maingroup = GetSaveDataGroup(true) as CANGroup;
            // Reset first, so protection stays off when there is no target group or samples are
            // not kept.
            m_bCheckPos = false;
            if (Maingroup != null)
            {
                Maingroup.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);

                if (sampleinfo.m_IsKeepSample) //保护采样点
                {
                    m_bCheckPos = Maingroup.m_DataIndexProcess.GetMaxPos(Maingroup.m_DataOperator, out m_nPos);
                }
            }
        }

        /// <summary>
        /// Turns protection off and clears m_nPos, then turns it back on from the target group's
        /// largest stored position only when bKeepSample is set and a target exists.
        /// </summary>
        public override void PrePareRebackData(bool bKeepSample)
        {
            base.PrePareRebackData(bKeepSample);

            m_bCheckPos = false;
            m_nPos = 0;
            CANGroup Maingroup = GetSaveDataGroup(true) as CANGroup;
            if (bKeepSample && Maingroup != null)
            {
                m_bCheckPos = Maingroup.m_DataIndexProcess.GetMaxPos(Maingroup.m_DataOperator, out m_nPos);
            }
        }

        /// <summary>
        /// Rebases the positions of nReadCount records by subtracting nStart, then writes the
        /// buffer to desOperator. In continuous sampling the 8-byte prefix is a high 32-bit word at
        /// offset 0 and a low word at offset 4; otherwise only the 32-bit index at offset 4 is
        /// rebased.
        /// </summary>
        private void ProcessIntercept(SourceDataOperator desOperator, long nStart, int nReadCount, byte[] aData)
        {
            int nAlgDataCount = Marshal.SizeOf(typeof(Can_Data)) + 8;
            if (m_SampleDataCollect.IsContinueSample())
            {
                for (int j = 0; j < nReadCount; j++)
                {
                    UInt32 nTimeIndex = BitConverter.ToUInt32(aData, j * nAlgDataCount);
                    UInt32 nTimeIndex2 = BitConverter.ToUInt32(aData, j * nAlgDataCount + 4);
                    // Example: high 0 and low 1500 with nStart 1000 give 500, written back as high
                    // 0 and low 500.
                    long data_pos = ((long)nTimeIndex << 32) | nTimeIndex2;

                    long data_pos_Temp = data_pos - nStart;
                    UInt32 nTimeIndex_Temp = (UInt32)(data_pos_Temp >> 32);
                    UInt32 nTimeIndex2_Temp = (UInt32)(data_pos_Temp & 0xFFFFFFFF);

                    byte[] sztemp;
                    sztemp = BitConverter.GetBytes(nTimeIndex_Temp);
                    int nTempNum;
                    for (nTempNum = 0; nTempNum < 4; nTempNum++)
                    {
                        aData[j * nAlgDataCount + nTempNum] = sztemp[nTempNum];
                    }

                    sztemp = BitConverter.GetBytes(nTimeIndex2_Temp);
                    for (int i = 0; i < 4; i++)
                    {
                        aData[j * nAlgDataCount + 4 + i] = sztemp[i];
                    }
                }

                // The whole buffer returned by the read is written, with byte length aData.Length.
                desOperator.SaveStaticData(aData, aData.Length);
            }
            else
            {
                for (int j = 0; j < nReadCount; j++)
                {
                    uint indexTemp = BitConverter.ToUInt32(aData, j * nAlgDataCount + 4);
                    // The subtraction is done in long and then cast to uint, so an index below
                    // nStart wraps rather than going negative.
                    uint index = (uint)(indexTemp - nStart);

                    byte[] sztemp = BitConverter.GetBytes(index);
                    for (int i = 0; i < 4; i++)
                    {
                        aData[j * nAlgDataCount + 4 + i] = sztemp[i];
                    }
                }

                desOperator.SaveStaticData(aData, aData.Length);
            }           
        }

        /// <summary>
        /// Copies the records for the time span [dbStart, dbEnd] into the associated CAN group's
        /// file, rebased so the span starts at position 0. This fails when there is no associated
        /// CAN group, no algorithm, or no index range; the copy happens only when bInner is true.
        /// </summary>
        public override bool Intercept(int nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<string> eventstring)
        {
            CANGroup assoGroup = m_AssociateGroup as CANGroup;
            if (assoGroup == null)
                return false;

            if (m_Algorithms.Count == 0)
                return false;

            float fltFreq = GetSampleFreq();
            // With a frequency of 1000 Hz, dbStart 2.5 and dbEnd 3.2 give start 2500, end 3200
            // (the end is rounded up) and 701 requested positions. A frequency of 0 makes both 0
            // and the count 1.
            long nStartIndex = (long)(fltFreq * dbStart);
            long nEndIndex = (long)Math.Ceiling(fltFreq * dbEnd);
            int nTotalCount = (int)(nEndIndex - nStartIndex + 1);

            SourceDataOperator desOperator = assoGroup.m_DataOperator;
            SourceDataOperator dataOperator = this.m_DataOperator;
            long nReadStartPoint;
            long nReadCount;


            // Converts the position range into a record offset and record count within the given
            // instant's stored data.
            if(!m_DataIndexProcess.GetDataIndex(dataOperator, 
                nInstantIndex, 
                nStartIndex, 
                nTotalCount, 
                out nReadStartPoint, 
                out nReadCount))
                return false;

            if (bInner)
            {
                // Reads at most 110592 records per pass; for example, 250000 records give two full
                // passes and a final read of 28816.
                int nPerCountMaxSize = 1024 * 108;
                long nReadPointTemp = nReadStartPoint;
                int nAlgDataCount = Marshal.SizeOf(typeof(Can_Data));
                long nCycleTimes = nReadCount / nPerCountMaxSize;

                for (long i = 0; i < nCycleTimes; i++)
                {
                    byte[] aData;
                    int nReadPerCount = dataOperator.ReadStaticData(nInstantIndex, nReadPointTemp, nPerCountMaxSize, out aData);

                    ProcessIntercept(desOperator, nStartIndex, nReadPerCount, aData);
                    // The next read starts after the records actually returned, not after the
                    // requested chunk size.
                    nReadPointTemp += nReadPerCount;
                }

                int nLast = (int)(nReadCount % nPerCountMaxSize);
                if (nLast != 0)
                {
                    byte[] aData;
                    int nReadPerCount = dataOperator.ReadStaticData(nInstantIndex, nReadPointTemp, nLast, out aData);
                    ProcessIntercept(desOperator, nStartIndex, nReadPerCount, aData);
                }
            }

            return true;
        }
        
        /// <summary>
        /// Uses the sample frequency of the first algorithm that has a destination signal; returns
        /// 0 when none has one.
        /// </summary>
        private float GetSampleFreq()
        {
            float fltFreq = 0f;
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                if (alg.DesSignals.Count > 0)
                {
                    fltFreq = alg.DesSignals[0].GetSampleFreq();
                    break;
                }
            }

            return fltFreq;
        }

        /// <summary>
        /// Writes this group's records, minus those in the time range, into the associated CAN
        /// group's file; fails when there is no associated CAN group or no algorithm.
        /// </summary>
        public override bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd,Action<string> eventstring)
        {
            CANGroup assoGroup = m_AssociateGroup as CANGroup;
            if (assoGroup == null)
                return false;

            if (m_Algorithms.Count == 0)
                return false;

            SourceDataOperator desOperator = assoGroup.m_DataOperator;

            return WriteData(desOperator, fltSampleFreq, dbStart, dbEnd, eventstring);
        }

        /// <summary>
        /// Removes a time range from this group's own file: the kept records go to a temporary
        /// file, which then replaces the original. Returns false when the file does not exist or
        /// the write fails; in the failure case the temporary file is deleted.
        /// </summary>
        public override bool  DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            string strOwnFile = m_DataOperator.DataFilePath;
            if (!File.Exists(strOwnFile))
                return false;

            string strTempFile = Utility.GetTempFilePath(strOwnFile);

            SourceDataOperator desOperator = new SourceDataOperator();
            // The temporary operator gets the same record parameters as the main file, and its
            // header is written with correct flag 1 before any records are written.
            desOperator.SetParam(m_SampleDataCollect, Marshal.SizeOf(typeof(Can_Data)), 1024, 1000f, 1, 0);
            desOperator.OpenFile(Path.GetDirectoryName(strTempFile), Path.GetFileNameWithoutExtension(strTempFile), m_strFileSuffix, true, false, true);
            WriteFileHeader(desOperator, 1, m_Header);
           
            if (!WriteData(desOperator, fltSampleFreq, dbStart, dbEnd, eventstring))
            {
                desOperator.CloseFile();
                File.Delete(strTempFile);
                return false;
            }
            // The group's own file is closed before File.Copy overwrites it, and reopened
            // afterwards without the create flag.
            m_DataOperator.CloseFile();
            desOperator.CloseFile();

            File.Copy(strTempFile, strOwnFile, true);
            File.Delete(strTempFile);            
            m_DataOperator.OpenFile(Path.GetDirectoryName(strTempFile), Path.GetFileNameWithoutExtension(strOwnFile), m_strFileSuffix, false, false, true);

            return true;

        }


        /// <summary>
        /// Streams every stored record of this group in chunks of 102400, passes each chunk to
        /// ProcessWriteData and sends the result to dataOperator. The range is computed like
        /// Intercept's: start truncated, end rounded up.
        /// </summary>
        private bool WriteData(SourceDataOperator dataOperator, float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            long nStartPoint = 0;
            long nCount = 0;
            // Gets the offset and count of all stored records; failure here aborts before anything
            // is written.
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out nStartPoint, out nCount))
                return false;

            int nAlgDataCount = Marshal.SizeOf(typeof(Can_Data));
            int nPerCountMaxSize = 1024 * 100;
            long nReadPoint = nStartPoint;

            long nStart = (long)(fltSampleFreq * dbStart);
            long nEnd = (long)Math.Ceiling(fltSampleFreq * dbEnd);

            //总轮次
            long nCycleTimes = nCount / nPerCountMaxSize;
            for (long i = 0; i < nCycleTimes; i++)
            {
                byte[] ContentinuityData;
                int nReadPerCount = m_DataOperator.ReadStaticData(0, nReadPoint, nPerCountMaxSize, out ContentinuityData);
                ProcessWriteData(dataOperator, nStart, nEnd, nReadPerCount, ContentinuityData);

                nReadPoint = nReadPoint + nReadPerCount;
            }

            int nLast = (int)(nCount % nPerCountMaxSize);//最后留余都数,nLast肯定小于nPerCountMaxSize
            if (nLast != 0)
            {
                byte[] ContentinuityData;
                int nReadPerCount = m_DataOperator.ReadStaticData(0, nReadPoint, nLast, out ContentinuityData);
                ProcessWriteData(dataOperator, nStart, nEnd, nReadPerCount, ContentinuityData);
            }

            return true;
        }

        /// <summary>
        /// Drops records positioned in (nStart, nEnd], keeps earlier ones unchanged, and moves
        /// later ones back by nEnd-nStart. Example: nStart 2000 and nEnd 3000 keep 1500, drop 2500,
        /// and turn 3500 into 2500. Only the kept bytes, index of them, are saved.
        /// </summary>
        private void ProcessWriteData(SourceDataOperator dataOperator, long nStart, long nEnd, int nReadCount, byte[] aData)
        {
            byte[] aTemp = new byte[aData.Length];
            long nInterval = nEnd - nStart;
            int index = 0;

            int nAlgDataCount = Marshal.SizeOf(typeof(Can_Data)) + 8;
            bool bWrite = false;
            if (m_SampleDataCollect.IsContinueSample())
            {
                for (int i = 0; i < nReadCount; i++)
                {
                    UInt32 nTimeIndex = BitConverter.ToUInt32(aData, i * nAlgDataCount);
                    UInt32 nTimeIndex2 = BitConverter.ToUInt32(aData, i * nAlgDataCount + 4);
                    long data_pos = ((long)nTimeIndex << 32) | nTimeIndex2;
                    bWrite = false;
                    // A record exactly at nStart is kept; one exactly at nEnd is removed.
                    if (data_pos <= nStart)
                    {
                        bWrite = true;
                    }
                    else if (data_pos > nEnd)
                    {
                        bWrite = true;
                        data_pos = data_pos - nInterval;
                        // The shifted position is written back as high word at offset 0 and low
                        // word at offset 4, the same layout it was read from.
                        Array.Copy(BitConverter.GetBytes((UInt32)(data_pos >> 32)), 0, aData, i * nAlgDataCount + 0, 4);
                        Array.Copy(BitConverter.GetBytes((UInt32)(data_pos & 0xFFFFFFFF)), 0, aData, i * nAlgDataCount + 4, 4);
                    }

                    if (bWrite)
                    {
                        for (int j = 0; j < nAlgDataCount; j++)
                        {
                            aTemp[index] = aData[i * nAlgDataCount + j];
                            index++;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < nReadCount; i++)
                {
                    UInt32 indexTemp = BitConverter.ToUInt32(aData, i * nAlgDataCount + 4);
                    bWrite = false;
                    if (indexTemp <= nStart)
                    {
                        bWrite = true;
                    }
                    else if (indexTemp > nEnd)
                    {
                        bWrite = true;
                        // The non-continuous index lives only in the 4 bytes at offset 4, and the
                        // shift is applied to that 32-bit value.
                        indexTemp = (uint)(indexTemp - nInterval);
                        Array.Copy(BitConverter.GetBytes(indexTemp), 0, aData, i * nAlgDataCount + 4, 4);
                    }

                    if (bWrite)
                    {
                        for (int j = 0; j < nAlgDataCount; j++)
                        {
                            aTemp[index] = aData[i * nAlgDataCount + j];
                            index++;
                        }
                    }
                }
            }

            dataOperator.SaveStaticData(aTemp, index);            
            aTemp = null;
        }

        /// <summary>
        /// Like the single-range DeleteData, but removes several ranges, each converted to
        /// positions by its own Start_End. Fails on a null or empty list, a missing associated CAN
        /// group, no algorithms, or a failed index read.
        /// </summary>
        public override bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd, Action<string> eventstring)
        {
            if (lstStartEnd == null || lstStartEnd.Count == 0)
                return false;

            CANGroup assoGroup = m_AssociateGroup as CANGroup;
            if (assoGroup == null)
                return false;

            if (m_Algorithms.Count == 0)
                return false;

            SourceDataOperator desOperator = assoGroup.m_DataOperator;
            SourceDataOperator dataOperator = this.m_DataOperator;

            long nStartPoint = 0;
            long nCount = 0;
            if (!m_DataIndexProcess.ReadTotalDataIndex(dataOperator, out nStartPoint, out nCount))
                return false;

            int nAlgDataCount = Marshal.SizeOf(typeof(Can_Data));
            int nPerCountMaxSize = 1024 * 100;
            long nReadPoint = nStartPoint;

            long nCycleTimes = nCount / nPerCountMaxSize;
            for (long i = 0; i < nCycleTimes; i++)
            {
                byte[] ContentinuityData;
                int nReadPerCount = m_DataOperator.ReadStaticData(0, nReadPoint, nPerCountMaxSize, out ContentinuityData);

                ProcessDeleteData(desOperator, fltSampleFreq, lstStartEnd, nReadPerCount, ContentinuityData);
                nReadPoint = nReadPoint + nReadPerCount;
            }

            int nLast = (int)(nCount % nPerCountMaxSize);//最后留余都数,nLast肯定小于nPerCountMaxSize
            if (nLast != 0)
            {
                byte[] ContentinuityData;
                int nReadPerCount = m_DataOperator.ReadStaticData(0, nReadPoint, nLast, out ContentinuityData);
                ProcessDeleteData(desOperator, fltSampleFreq, lstStartEnd, nReadPerCount, ContentinuityData);
            }


            return true;
        }

        /// <summary>
        /// Drops each record whose position falls in any range's (start, end] and shifts the
        /// survivors by Start_End.GetDelCount for the ranges before them. The case analysis treats
        /// the list as ascending ranges: after the only range it passes 1, between range k-1 and k
        /// it passes k, and after the last range it passes the list count.
        /// </summary>
        private void ProcessDeleteData(SourceDataOperator desOperator, float fltSampleFreq, List<Start_End> lstStartEnd, int nReadCount, byte[] aData)
        {
            byte[] aTemp = new byte[aData.Length];
            int nAlgDataCount = Marshal.SizeOf(typeof(Can_Data)) + 8;
            int index = 0;
            byte[] bytes = new byte[4];
            if (m_SampleDataCollect.IsContinueSample())
            {
                for (int i = 0; i < nReadCount; i++)
                {
                    UInt32 nTimeIndex = BitConverter.ToUInt32(aData, i * nAlgDataCount);
                    UInt32 nTimeIndex2 = BitConverter.ToUInt32(aData, i * nAlgDataCount + 4);
                    long nPos = ((long)nTimeIndex << 32) | nTimeIndex2;

                    //循环判断，是否当前数据需要删除
                    bool bCopy = true;
                    for (int k = 0; k < lstStartEnd.Count; k++)
                    {
                        Start_End dataTemp = lstStartEnd[k];
                        long nStart = dataTemp.GetStartPos(fltSampleFreq);
                        long nEnd = dataTemp.GetEndPos(fltSampleFreq);

                        // The bounds are the same as in ProcessWriteData: a position equal to a
                        // range's start survives, and one equal to its end is deleted.
                        if (nPos > nStart && nPos <= nEnd)
                        {
                            bCopy = false;
                            break;
                        }
                    }

                    if (bCopy) //不需要删除
                    {
                        for (int k = 0; k < lstStartEnd.Count; k++)
                        {
                            Start_End dataTemp = lstStartEnd[k];
                            long nStart = dataTemp.GetStartPos(fltSampleFreq);
                            long nEnd = dataTemp.GetEndPos(fltSampleFreq);
                            if (k == 0)//在第一段之前
                            {
                                // A position at or before the first range's start needs no shift,
                                // so the scan stops.
                                if (nPos <= nStart)
                                    break;

                                if (lstStartEnd.Count == 1)//只有一段
                                {
                                    // With one range, a surviving position beyond its start must
                                    // lie after its end, because the check above excluded the
                                    // range itself.
                                    nPos = (int)(nPos - Start_End.GetDelCount(lstStartEnd, 1, fltSampleFreq));
                                    Array.Copy(BitConverter.GetBytes((UInt32)(nPos >> 32)), 0, aData, i * nAlgDataCount + 0, 4);
                                    Array.Copy(BitConverter.GetBytes((UInt32)(nPos & 0xFFFFFFFF)), 0, aData, i * nAlgDataCount + 4, 4);
                                }
                            }
                            else
                            {
                                Start_End dataTempPre = lstStartEnd[k - 1];

                                long nStartTempPre = dataTempPre.GetStartPos(fltSampleFreq);
                                long nEndTempPre = dataTempPre.GetEndPos(fltSampleFreq);
                                // The preceding range's start value is not used here; only its end
                                // bounds the gap.
                                if (nPos > nEndTempPre && nPos <= nStart)//夹层
                                {
                                    nPos = nPos - Start_End.GetDelCount(lstStartEnd, k, fltSampleFreq);
                                    Array.Copy(BitConverter.GetBytes((UInt32)(nPos >> 32)), 0, aData, i * nAlgDataCount + 0, 4);
                                    Array.Copy(BitConverter.GetBytes((UInt32)(nPos & 0xFFFFFFFF)), 0, aData, i * nAlgDataCount + 4, 4);
                                    break;
                                }
                                else if (k == lstStartEnd.Count - 1 && nPos > nEnd) //在后面
                                {
                                    nPos = nPos - Start_End.GetDelCount(lstStartEnd, lstStartEnd.Count, fltSampleFreq);
                                    Array.Copy(BitConverter.GetBytes((UInt32)(nPos >> 32)), 0, aData, i * nAlgDataCount + 0, 4);
                                    Array.Copy(BitConverter.GetBytes((UInt32)(nPos & 0xFFFFFFFF)), 0, aData, i * nAlgDataCount + 4, 4);
                                }
                            }
                        }

                        for (int j = 0; j < nAlgDataCount; j++)
                        {
                            aTemp[index] = aData[i * nAlgDataCount + j];
                            index++;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < nReadCount; i++)
                {
                    Array.Copy(aData, i * nAlgDataCount + 4, bytes, 0, 4);
                    // In non-continuous mode the index is read as a signed 32-bit value from
                    // offset 4 and compared with the long range bounds.
                    int nIndex = BitConverter.ToInt32(bytes, 0);

                    //循环判断，是否当前数据需要删除
                    bool bCopy = true;
                    for (int k = 0; k < lstStartEnd.Count; k++)
                    {
                        Start_End dataTemp = lstStartEnd[k];
                        long nStart = dataTemp.GetStartPos(fltSampleFreq);
                        long nEnd = dataTemp.GetEndPos(fltSampleFreq);

                        if (nIndex > nStart && nIndex <= nEnd)
                        {
                            bCopy = false;
                            break;
                        }
                    }

                    if (bCopy) //不需要删除
                    {
                        for (int k = 0; k < lstStartEnd.Count; k++)
                        {
                            Start_End dataTemp = lstStartEnd[k];
                            long nStart = dataTemp.GetStartPos(fltSampleFreq);
                            long nEnd = dataTemp.GetEndPos(fltSampleFreq);
                            if (k == 0)//在第一段之前
                            {
                                if (nIndex <= nStart)
                                    break;

                                if (lstStartEnd.Count == 1)//只有一段
                                {
                                    nIndex = (int)(nIndex - Start_End.GetDelCount(lstStartEnd, 1, fltSampleFreq));
                                    Array.Copy(BitConverter.GetBytes(nIndex), 0, aData, i * nAlgDataCount + 4, 4);
                                }
                            }
                            else
                            {
                                Start_End dataTempPre = lstStartEnd[k - 1];

                                long nStartTempPre = dataTempPre.GetStartPos(fltSampleFreq);
                                long nEndTempPre = dataTempPre.GetEndPos(fltSampleFreq);
                                if (nIndex > nEndTempPre && nIndex <= nStart)//夹层
                                {
                                    nIndex = (int)(nIndex - Start_End.GetDelCount(lstStartEnd, k, fltSampleFreq));
                                    Array.Copy(BitConverter.GetBytes(nIndex), 0, aData, i * nAlgDataCount + 4, 4);
                                    break;
                                }
                                else if (k == lstStartEnd.Count - 1 && nIndex > nEnd) //在后面
                                {
                                    nIndex = (int)(nIndex - Start_End.GetDelCount(lstStartEnd, lstStartEnd.Count, fltSampleFreq));
                                    Array.Copy(BitConverter.GetBytes(nIndex), 0, aData, i * nAlgDataCount + 4, 4);
                                }
                            }
                        }

                        for (int j = 0; j < nAlgDataCount; j++)
                        {
                            aTemp[index] = aData[i * nAlgDataCount + j];
                            index++;
                        }
                    }
                }
            }

            desOperator.SaveStaticData(aTemp, index);
            aTemp = null;
        }



        /// <summary>
        /// Keeps the records in [dbStart, dbEnd] of the source timeline, rescales their positions
        /// to the new frequency, and appends them to the associated group's file. Unlike the delete
        /// paths, both bounds are truncated rather than the end being rounded up.
        /// </summary>
        public override bool ResampleData(float fltSourFreq, float fltReSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bAllInstant, bool bContinueSample,Action<string> eventstring)
        {
            long nStartPosition = 0;
            long nReadCount = 0;
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out nStartPosition, out nReadCount))
                return false;

            long nStart = (long)(dbStart * fltSourFreq);
            long nEnd = (long)(dbEnd * fltSourFreq);

            // The ratio of new to old frequency; 100 Hz from 1000 Hz gives 0.1.
            double dbCoief = fltReSampleFreq / fltSourFreq;

            int nAlgDataCount = Marshal.SizeOf(typeof(Can_Data));
            int nPerCountMaxSize = 1024 * 100;
            long nReadPoint = nStartPosition;

            long nCycleTimes = nReadCount / nPerCountMaxSize;
            for (long i = 0; i < nCycleTimes; i++)
            {
                byte[] ContentinuityData;
                int nReadPerCount = m_DataOperator.ReadStaticData(0, nReadPoint, nPerCountMaxSize, out ContentinuityData);
                ProcessResampleData(nStart, nEnd, dbCoief, nReadPerCount, ContentinuityData);
                nReadPoint = nReadPoint + nReadPerCount;
            }

            int nLast = (int)(nReadCount % nPerCountMaxSize);//最后留余都数,nLast肯定小于nPerCountMaxSize
            if (nLast != 0)
            {
                byte[] ContentinuityData;
                int nReadPerCount = m_DataOperator.ReadStaticData(0, nReadPoint, nLast, out ContentinuityData);
                ProcessResampleData(nStart, nEnd, dbCoief, nReadPerCount, ContentinuityData);
            }


            return true;

        }

        /// <summary>
        /// Keeps records with nStart &lt;= position &lt;= nEnd and rewrites each position as
        /// (position - nStart) * dbCoief, truncated. Example: nStart 2000, nEnd 3000 and ratio 0.1
        /// turn 2550 into 55 and drop 1999. The kept bytes go to the associated group's operator.
        /// </summary>
        private void ProcessResampleData(long nStart, long nEnd, double dbCoief, int nReadCount, byte[] aData)
        {
            byte[] aTemp= new byte[aData.Length];
            int index = 0;
            int nAlgDataCount = Marshal.SizeOf(typeof(Can_Data)) + 8;


            bool bCopy = false;
            if (m_SampleDataCollect.IsContinueSample())
            {
                for (int i = 0; i < nReadCount; i++)
                {
                    UInt32 nTimeIndex = BitConverter.ToUInt32(aData, i * nAlgDataCount);
                    UInt32 nTimeIndex2 = BitConverter.ToUInt32(aData, i * nAlgDataCount + 4);
                    long data_pos = ((long)nTimeIndex << 32) | nTimeIndex2;
                    bCopy = false;
                    if (data_pos >= nStart && data_pos <= nEnd)
                    {
                        bCopy = true;
                        data_pos = (long)((data_pos - nStart) * dbCoief);
                        // The clamp to 0 is a guard; within the inclusive range the offset is
                        // never negative for a non-negative ratio.
                        if (data_pos < 0)
                            data_pos = 0;
                        Array.Copy(BitConverter.GetBytes((UInt32)(data_pos >> 32)), 0, aData, i * nAlgDataCount + 0, 4);
                        Array.Copy(BitConverter.GetBytes((UInt32)(data_pos & 0xFFFFFFFF)), 0, aData, i * nAlgDataCount + 4, 4);
                    }

                    if (bCopy)
                    {
                        for (int j = 0; j < nAlgDataCount; j++)
                        {
                            aTemp[index] = aData[i * nAlgDataCount + j];
                            index++;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < nReadCount; i++)
                {
                    Byte[] bytes = new Byte[4];
                    Array.Copy(aData, i * nAlgDataCount + 4, bytes, 0, 4);
                    int nIndex = BitConverter.ToInt32(bytes, 0);
                    bCopy = false;
                    if (nIndex >= nStart && nIndex <= nEnd)
                    {
                        bCopy = true;
                        nIndex = (int)((nIndex - nStart) * dbCoief);
                        if (nIndex < 0)
                            nIndex = 0;
                        Array.Copy(BitConverter.GetBytes(nIndex), 0, aData, i * nAlgDataCount + 4, 4);
                    }

                    if (bCopy)
                    {
                        for (int j = 0; j < nAlgDataCount; j++)
                        {
                            aTemp[index] = aData[i * nAlgDataCount + j];
                            index++;
                        }
                    }
                }
            }

            CANGroup assoGroup = m_AssociateGroup as CANGroup;
            assoGroup.m_DataOperator.SaveStaticData(aTemp, index);
            aTemp = null;
        }

        /// <summary>
        /// Estimates bytes written per second as the sample frequency, capped at 1000, times the
        /// record size including the 8-byte prefix; for example, 500 Hz gives 500 records' worth
        /// and 2000 Hz is counted as 1000.
        /// </summary>
        public override long GetOneSecondNeedSaveBytes()
        {
            float SampleFreq = GetSampleFreq();
            if (SampleFreq > 1000)
                SampleFreq = 1000;
            int nOneSecondBytes = (int)(SampleFreq * (Marshal.SizeOf(typeof(Can_Data)) + 8));
            return nOneSecondBytes;
        }

    }
}
