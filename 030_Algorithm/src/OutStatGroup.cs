/*
 * Manages one external static-data channel group: it owns a single data file, creates its
 * algorithms and routes received data blocks to them. PickupOutData queues copies of incoming
 * blocks, CalProcessData gives each block to every algorithm at a 4-byte step, and
 * FireAllAlgDataChangeEvent empties the queue before notifying the algorithms. All algorithms
 * share the group's SourceDataOperator and StaticPosProcess. Creating a file writes the file and
 * signal headers; opening an existing one reads them back into the algorithms. Every file
 * operation is skipped while the group is online, and the file name, suffix and channel count are
 * kept in the group's XML node.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;
using System.Runtime.InteropServices;
using Channel;

namespace Algorithm
{
    [DHComponent("OutStatGroup", "Algorithm Outstat Handle")]
    class OutStatGroup : HardWareGroup
    {

        protected const String XML_FILENAME = "FileName";
        protected const String XML_FILESUFFIX = "FileSuffix";
        protected const String XML_CHNNUMBER = "ChnCount";

        #region 事件定义
        #endregion

        #region 数据成员
        /// <summary>
        /// Blocks copied by PickupOutData and waiting for CalProcessData. The list is emptied by
        /// FireAllAlgDataChangeEvent and PrepareSample.
        /// </summary>
        protected List<STATIC_DATA>     m_lststaticbuffer;              // 接收到的静态缓冲队列
        private string m_strFileName;		                        // 存盘文件名
        private string m_strFileSuffix;		                        // 存盘文件后缀
        protected int m_ChannelNumber;		                        // 信号数目
        protected SourceDataOperator m_DataOperator;                // 存盘文件

        protected StaticPosProcess m_DataIndexProcess = new StaticPosProcess();       // 原始数据每个块起始位置
        private HardwareChnHeader   m_Header;
        #endregion

        #region 方法定义



        #region 类过程

        /// <summary>
        /// 构造函数
        /// </summary>
        public OutStatGroup(): base()
        {
            m_lststaticbuffer = new List<STATIC_DATA>();
            m_ChannelNumber = 1;
            // A random name is used until InitHardGroup or LoadGroup sets the real one.
            m_strFileName = Guid.NewGuid().ToString();
            m_strFileSuffix = ".outstat";
            m_GroupType = (int)DataConvert.DHAlgorithmType.OutStat;
            m_DataOperator = new SourceDataOperator();
            // The file head is 4 KB. SaveFileHeader writes a FileHeadInfo and the signal header
            // into it.
            m_DataOperator.SetFileHeadSize(4 * 1024);
            m_Header = new HardwareChnHeader();
            m_Header.m_SignalType = (int)Channel.E_SignalType.emOutStatType;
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
        /// create alg group
        /// </summary>
        /// <param name="t"></param>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {

            DHAlgorithm alg = null;
            // Only emOutStatType produces an algorithm. Any other value returns null.
            E_AlgorithmType emtype = (E_AlgorithmType)t;
            switch (emtype)
            {
                case E_AlgorithmType.emOutStatType:
                    alg = CreateOutAlgorithm(0, 0);
                    break;
            }
            return alg;
        }


        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="channelgroup"></param>
        public override void InitHardGroup(Channel.ChannelGroup channelgroup)
        {
            base.InitHardGroup(channelgroup);

            // The file is named after the one-based group ID; group ID 0 gives file "1".
            m_strFileName = (channelgroup.GetChannelGroupID() + 1).ToString();
            m_ChannelNumber = channelgroup.GetChannelNumber();

            // Always creates a new file here, which also writes a fresh header.
            CreateOrOpenFile(channelgroup, m_GroupDir, true);
        }

        public void CreateOrOpenFile(Channel.ChannelGroup groupchannel, String strDirectory, bool bCreate)
        {
            // if this is an Online Analysis, create a file has no meaning
            if (m_IsOnLine)
            {
                return;
            }

            CreateOrOpenFile(strDirectory, bCreate);
        }

        // 根据 通道的属性 来创建 签名 
        public void UpdateSignalHeader(Channel.HardChannel hardchannel, Channel.ChannelGroup groupchannel, bool flag)
        {
            // Recreates the header if it is missing, with the same signal type the constructor
            // sets. The hardware attributes are copied only when flag is true.
            if (m_Header == null)
            {
                m_Header = new HardwareChnHeader();
                m_Header.m_SignalType = (int)Channel.E_SignalType.emOutStatType;
            }

            if (flag)
            {
                m_Header.InitHardHeader(hardchannel, groupchannel.GetDataType(), groupchannel.GetClientSN());
            }

        }
        /// <summary>
        /// 创建存盘文件
        /// </summary>
        private void CreateOrOpenFile(String strDirectory, bool bCreate)
        {
            // if this is an Online Analysis, create a file has no meaning
            if (m_IsOnLine)
            {
                return;
            }

            // Closes any file already open before reconfiguring, so reopening or cloning does not
            // leave the previous file open.
            m_DataOperator.CloseFile();

            // Each record holds 4 bytes per channel, which matches the 4-byte step each algorithm
            // uses in CalProcessData.
            m_DataOperator.SetParam(m_SampleDataCollect, m_ChannelNumber * 4, 1024, GetHardSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDirectory, m_strFileName, m_strFileSuffix, bCreate, false, true);
            // A new file gets a header with flag 0. An existing file's header is read and applied
            // to the algorithms instead.
            if (bCreate)
            {
                SaveFileHeader(0, m_Header);
            }
            else
            {
                ReadFileHeader();
            }
        }

        public float GetHardSampleFreq()
        {
            // Falls back to 1000 when there is no algorithm or the first algorithm has no output
            // signal yet.
            float fltSampleFreq = 1000;
            if (m_Algorithms.Count != 0 && m_Algorithms[0].DesSignals.Count > 0)
            {
                fltSampleFreq = m_Algorithms[0].DesSignals[0].GetSampleFreq();
            }
            return fltSampleFreq;
        }

        private void SaveFileHeader(Int32 bCorectSaveFlag, HardwareChnHeader header)
        {
            if (m_DataOperator == null)
            {
                return;
            }

            // if this is an Online Analysis, create a file has no meaning
            if (IsOnLine())
            {
                return;
            }

            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            // Describes one signal header of HardwareChnHeader size. The given flag is stored with
            // it.
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(typeof(HardwareChnHeader)), bCorectSaveFlag);
            byte[] fileheadbuf = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            m_DataOperator.WriteHeadData(0, fileheadbuf, 0, fileheadbuf.Length);

            byte[] buffer = ObjectBytesMutualConvert.ObjectToBytes(header);
            // The signal header is written directly after the FileHeadInfo bytes.
            m_DataOperator.WriteHeadData(fileheadbuf.Length, buffer, 0, buffer.Length);
        }

        private void ReadFileHeader()
        {
            if (m_DataOperator == null)
            {
                return;
            }

            // if this is an Online Analysis, create a file has no meaning
            if (IsOnLine())
            {
                return;
            }

            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            Int32 fileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] fileheadbuf = new byte[fileHeadSize];
            m_DataOperator.ReadHeadData(fileheadbuf, 0, fileheadbuf.Length);

            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(fileheadbuf, 0, fileheadbuf.Length, fileHeadInfo.GetType()) as FileHeadInfo;

            // if the flag is correct, it means data in the file is in order
            if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
            {
                byte[] buffer = new byte[fileHeadInfo.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(buffer, fileHeadInfo.GetHeadInfoSize(), buffer.Length);
                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(buffer, 0, buffer.Length, typeof(HardwareChnHeader));
                foreach (DHAlgorithm alg in m_Algorithms)
                {
                    alg.SetHeader(header);
                }
            }
        }
        /// <summary>
        /// 创建通用算法
        /// </summary>
        /// <returns></returns>
        public OutStatAlgorithm CreateOutAlgorithm(Int32 nMachineID, Int32 nChannelID)
        {
            OutStatAlgorithm alg = new OutStatAlgorithm();

            InitialAlgorithm(alg);

            alg.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);

            // The new algorithm shares the group's file operator and position index, so its reads
            // and writes go through the group's file.
            alg.SetDataOperator(m_DataOperator);
            alg.InitSetDataPos(m_DataIndexProcess);

            AddAlgorithm(alg);

            return alg;
        }

        /// <summary>
        /// 采样时,根据已经设置的转速通道相关参数来保存数据
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="bytesCount"></param>
        public bool SaveOutData(Int32 nBlockIndex, Int64 nDataPos, Byte[] buffer, Int32 nBytesCount)
        {
            // Data is written through the group returned by GetSaveDataGroup(true), which may be a
            // different instance. The method returns false when that group is not an OutStatGroup.
            OutStatGroup savealg = GetSaveDataGroup(true) as OutStatGroup;   //GetSaveDataGroup
            if (savealg == null)
            {
                return false;
            }
            return savealg.m_DataOperator.SaveStaticData(nBlockIndex, nDataPos, buffer, 0, nBytesCount);
        }
        /// <summary>
        /// 获取当前已经存在的文件总数
        /// </summary>
        /// <returns></returns>
        public override int GetFileOperatorCount()
        {
            return 1;
        }

        /// <summary>
        /// Returns the first OutStatAlgorithm with the given channel ID, or null when there is
        /// none.
        /// </summary>
        public OutStatAlgorithm FindOutAlgorithm(Int32 nChannelID)
        {
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                OutStatAlgorithm overalg = alg as OutStatAlgorithm;
                if (overalg != null)
                {
                    if (overalg.GetChannelID() == nChannelID)
                    { 
                        return overalg;
                    }
                }
            }
            return null;
        }

        public void PickupOutData(Int32 nBlockIndex, Int64 nDataPos, Byte[] buffer, Int32 nBytesCount)
        {
            STATIC_DATA data;
            data.nBlockIndex = nBlockIndex;
            data.nPos = nDataPos;
            // Copies the bytes so the caller may reuse its buffer after the call returns.
            data.data = new byte[nBytesCount];
            Buffer.BlockCopy(buffer, 0, data.data, 0, nBytesCount);
            m_lststaticbuffer.Add(data);
        }
        /// <summary>
        /// 处理数据
        /// </summary>
        public override void CalProcessData()
        {
            // With nothing queued, the algorithms are not called.
            if (m_lststaticbuffer.Count == 0)
            {
                return;
            }
            // 目前只支持一个通道的情况
            for (Int32 i = 0; i < m_lststaticbuffer.Count; i++)
            {
                Int32 nStartIndex = 0;
                for (int j = 0; j < m_Algorithms.Count; j++)
                {
                    OutStatAlgorithm overalg = (OutStatAlgorithm)m_Algorithms[j];
                    overalg.CalOutStatData(m_lststaticbuffer[i].nPos, m_lststaticbuffer[i].data, nStartIndex);
                    // Algorithm j reads its 4-byte value at offset 4·j inside each block; for
                    // example, the third algorithm reads at offset 8.
                    nStartIndex += 4;
                }
            }
        }

        public void ReadOutDataFromFile(Int32 nBlockIndex, Int64 nStart, Int32 nCount, List<SampleData> lstData)
        {
        }

        /// <summary>
        /// 通知所有的额算法数据源发生变化
        /// </summary>
        public override void FireAllAlgDataChangeEvent()
        {
            // Emptying the queue before notifying means any block not yet handled by
            // CalProcessData is dropped.
            m_lststaticbuffer.Clear();  // 这里保证静态数据被算法处理完,体现静态变量实时性,把静态数据处理完，再进行下一个实例的处理。
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OutStatAlgorithm overalg = (OutStatAlgorithm)m_Algorithms[i];
                overalg.FireAllDataChangeEvent();
            }
           
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            OutStatGroup group = (OutStatGroup)base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);

            // 群组需要克隆自己的存盘文件句柄
            group.m_Header = (HardwareChnHeader)this.m_Header.Clone();
            group.m_ChannelNumber = m_ChannelNumber;
            group.m_strFileName = m_strFileName;
            group.m_strFileSuffix = m_strFileSuffix;

            // The clone always gets a newly created file in strDirectory.
            group.CreateOrOpenFile(strDirectory, true);

            foreach (DHAlgorithm alg in group.Algorithms)
            {
                // 回放时, ai group数据源句柄没用数据，只用文件句柄读取原始数据
                OutStatAlgorithm algai = (alg as OutStatAlgorithm);
                // Each cloned algorithm is rebound to the clone's file operator and position
                // index, so it does not keep using this group's file.
                if (algai != null)
                {
                    algai.SetDataOperator(group.m_DataOperator);
                    algai.InitSetDataPos(group.m_DataIndexProcess);
                }
            }

            return group;
        }

        #endregion

        #region 相关文件操作

        public override void CloseAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }

            base.CloseAllFile();
        }
     
        /// <summary>
        /// 开始采集
        /// </summary>
        /// <param name="sampleInfo"></param>
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            // AI group 挑出数据的方式逐点挑出
            base.PrepareSample(sampleInfo);
            // Drops blocks left from a previous run.
            m_lststaticbuffer.Clear();
        }
        /// <summary>
        /// 删除所有群组相关的文件
        /// </summary>
        /// <returns></returns>
        protected override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
        }
        #endregion

        #region 序列化操作

        /// <summary>
        /// 将Group的信息从XML序列化的文件中读取
        /// 无论bNew是true和false, 外置通道组中存盘文件要独立存储, 不和其他类型通道共享， 结果存到去到算法结果存储
        /// </summary>
        /// <param name="node"></param>
        /// <param name="bNew"></param>
        public override void LoadGroup(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The stored name, suffix and channel count are read before the base load and the file
            // creation, which depend on them.
            ExtFun.GetValue(node, XML_FILENAME, ref m_strFileName);
            ExtFun.GetValue(node, XML_FILESUFFIX, ref m_strFileSuffix);
            ExtFun.GetValue(node, XML_CHNNUMBER, ref m_ChannelNumber);
            
            base.LoadGroup(node, strDirectory, bNew, bOnLine);

            // 创建存盘文件
            CreateOrOpenFile(strDirectory, bNew);
        }

        /// <summary>
        /// 记录类的基本属性
        /// </summary>
        /// <param name="node"></param>
        public override void SaveGroup(XmlElement node)
        {
            ExtFun.AddChild(node, XML_FILENAME, m_strFileName);
            ExtFun.AddChild(node, XML_FILESUFFIX, m_strFileSuffix);
            ExtFun.AddChild(node, XML_CHNNUMBER, m_ChannelNumber);

            base.SaveGroup(node);
        }

        #endregion

        public override bool Intercept(Int32 nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<String> eventstring)
        {
            // Intercepting and the deleting and resampling methods below all act on the first
            // algorithm and report false when there is none. Intercept passes the group's hardware
            // sample rate.
            OutStatAlgorithm alg = FindOutStatAlgorithm();
            if (alg == null)
            {
                return false;
            }

            float fltAttachFreq = GetHardSampleFreq();
            bool bret = alg.Intercept(fltAttachFreq, nInstantIndex, dbStart, dbEnd, bInner, eventstring);
            return bret;
        }

        public override bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd, Action<String> eventstring)
        {
            OutStatAlgorithm alg = FindOutStatAlgorithm();
            if (alg == null)
            {
                return false;
            }
            return alg.DeleteData(fltSampleFreq, dbStart, dbEnd, eventstring);
        }

        public override bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd, Action<String> eventstring)
        {
            OutStatAlgorithm alg = FindOutStatAlgorithm();
            if (alg == null)
            {
                return false;
            }
            return alg.DeleteData(fltSampleFreq, lstStartEnd, eventstring);
        }

        public override bool DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd, Action<String> eventstring)
        {
            OutStatAlgorithm alg = FindOutStatAlgorithm();
            if (alg == null)
            {
                return false;
            }
            return alg.DeleteOwnData(fltSampleFreq, dbStart, dbEnd, eventstring);
        }

        public override bool ResampleData(float fltSourFreq, float fltReSampleFreq,
            Int32 nInstantIndex, double dbStart, double dbEnd, bool bAllInstant, bool bContinueSample, Action<String> eventstring)
        {
            OutStatAlgorithm alg = FindOutStatAlgorithm();
            if (alg == null)
            {
                return false;
            }

            return alg.ResampleData(fltSourFreq, fltReSampleFreq, nInstantIndex, dbStart, dbEnd,
                bAllInstant, bContinueSample, eventstring);
        }

        public OutStatAlgorithm FindOutStatAlgorithm()
        {
            foreach(OutStatAlgorithm alg in m_Algorithms){
                OutStatAlgorithm outstatalg = alg;
                if (outstatalg != null)
                {
                    return outstatalg;
                }
            }
            return null;
        }

        public override long GetOneSecondNeedSaveBytes()
        {
            // Adding 0.1 before truncation rounds the rate to an integer, and the result is capped
            // at 100. For example, 1000 Hz with 2 channels gives 100 × 2 × 4 = 800 bytes.
            int nHardFreq = (int)(GetHardSampleFreq() + 0.1);
            if(nHardFreq > 100)
            {
                nHardFreq = 100;
            }
            return nHardFreq * this.m_ChannelNumber * 4;
        }

        #endregion
    }
}
