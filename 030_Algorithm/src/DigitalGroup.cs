/*
 * Manages a digital hardware channel group whose samples for all its channels go into one
 * interleaved data file, with a header at the start. OpenOrCreateFile configures the
 * SourceDataOperator and opens the file. A newly created file gets a header written to it; an
 * existing file has its header read back into the signals. During sampling, PrepareSample maps the
 * file and SaveDigitalData appends raw blocks. PickOwnData de-interleaves each block into the
 * per-channel algorithms, and StopSample rewrites the header and fixes the length. Saving,
 * preparing and calculating go through GetSaveDataGroup(true) rather than this instance.
 * DeleteData and Intercept copy the retained sample ranges, in chunks, into the associated group's
 * file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.InteropServices;

namespace Algorithm
{
    public class DigitalGroup:HardWareGroup
    {
        /// <summary>
        /// These element names tie SaveGroup and LoadGroup together. Renaming one makes older saved
        /// groups load with default values.
        /// </summary>
        protected const string XML_FILECHANNELFIRST = "FileFirstID";            //保存第一个通道的ID
        protected const string XML_FILECHANNELCOUNT = "FileChannelCount";       //文件保存的总输出
        protected const string XML_FILENAME = "FileName";                       //对应物理通道组存储的文件名
        protected const string XML_FILESUFFIX = "FileSuffix";                   //对应物理通道组存储的文件后缀名

        /// <summary>
        /// Channel IDs held in the file run from m_nFileFirstID to m_nFileFirstID +
        /// m_nFileChannelCount - 1. Every per-channel loop in this class iterates that range.
        /// </summary>
        protected int m_nFileFirstID;                       //本文件保存的第一个通道的ID
        protected int m_nFileChannelCount;                        //该数据组对应一次完整测试时总通道数
        protected SourceDataOperator m_DataOperator;                            //数据文件操作指针
        protected string m_strFileName;                     //数据组对应的存储数据文件名
        protected string m_strFileSuffix;                   //数据组对应的存储数据文件后缀名
        /// <summary>
        /// Scratch buffer shared by all channels in PickOwnData. It is grown on demand and never
        /// shrunk while online.
        /// </summary>
        protected float[] m_fltBuffer;                      //一条测量数据的值

        public DigitalGroup() 
        {
            m_DataOperator = new SourceDataOperator();
            // Configures the operator to ignore information about sections that hold no data.
            m_DataOperator.SetIgnoreNoDataSectionInfo(true);
            m_GroupType = (int)DataConvert.DHAlgorithmType.Digital;
            // Starts empty so the first PickOwnData call allocates it to the block size.
            m_fltBuffer=new float[0];
        }

        public void SetTotalDataCount(long nCount)
        {
            m_DataOperator.SetTotalDataCount(nCount);
        }
     
        #region 保存和加载数据组
        /// <summary>
        /// 保存数据组
        /// </summary>
        /// <param name="node"></param>
        public override void SaveGroup(XmlElement node)
        {
            // Writes the base group fields first, then the file layout fields that LoadGroup reads
            // back.
            base.SaveGroup(node);
            ObdeVio.ExtFun.AddChild(node, XML_FILECHANNELFIRST, m_nFileFirstID);
            ObdeVio.ExtFun.AddChild(node, XML_FILECHANNELCOUNT, m_nFileChannelCount);
            ObdeVio.ExtFun.AddChild(node, XML_FILENAME, m_strFileName);
            ObdeVio.ExtFun.AddChild(node, XML_FILESUFFIX, m_strFileSuffix);
        }

        /// <summary>
        /// Opening the file must come after the file settings are read, because the file name,
        /// suffix and channel range all come from the node.
        /// </summary>
        public override void LoadGroup(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, strDirectory, bNew, bOnLine);
            ObdeVio.ExtFun.GetValue(node, XML_FILECHANNELFIRST, ref m_nFileFirstID);
            ObdeVio.ExtFun.GetValue(node, XML_FILECHANNELCOUNT, ref m_nFileChannelCount);
            ObdeVio.ExtFun.GetValue(node, XML_FILENAME, ref m_strFileName);
            ObdeVio.ExtFun.GetValue(node, XML_FILESUFFIX, ref m_strFileSuffix);
            OpenOrCreateFile(bNew, strDirectory);
        }
        #endregion


        #region 复制相关操作
        /// <summary>
        /// Points every DigitalAlgorithm, and each of its DigitalSignal destinations, at this
        /// group's data operator. Entries of any other type are skipped.
        /// </summary>
        private void InitAllDigitalAlg()
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                DigitalAlgorithm alg = Algorithms[i] as DigitalAlgorithm;
                if (alg == null)
                    continue;
                alg.SetDataOperator(m_DataOperator);
                for(int j=0;j<alg.DesSignals.Count;j++)
                {
                    DigitalSignal signal2 = alg.DesSignals[j] as DigitalSignal;
                    if (signal2 == null)
                        continue;
                    signal2.SetDataOperator(m_DataOperator);
                }
            }
        }

        /// <summary>
        /// Copies the file settings onto the clone, then opens or creates the clone's file in
        /// strDirectory. Only after that are the clone's algorithms rebound to the clone's own
        /// operator.
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group group= base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            DigitalGroup grp = group as DigitalGroup;
            if (grp != null)
            {
                grp.m_nFileFirstID = this.m_nFileFirstID;
                grp.m_nFileChannelCount = this.m_nFileChannelCount;
                grp.m_strFileName = this.m_strFileName;
                grp.m_strFileSuffix = this.m_strFileSuffix;
                grp.OpenOrCreateFile(bNew, strDirectory);
                grp.InitAllDigitalAlg();
            }
            return group;
        }
        #endregion

        
        #region 数据文件操作
        /// <summary>
        /// 找到指定虚通道的信号头,如果没有找到则新建一个硬件通道头
        /// </summary>
        /// <param name="ChannelID"></param>
        /// <param name="_SignalHeader"></param>
        public void FindSignalHeader(int ChannelID, out SignalHeader _SignalHeader)
        {
            // If no digital signal exists for the channel, a bare hardware header is built
            // instead. It carries only the channel ID, group ID and machine IP, so every slot in
            // the file header can still be filled.
            DigitalAlgorithm alg = FindDigitalAlgorithm(ChannelID);
            DigitalSignal _Signal = null;
            if (alg != null) 
            {
                _Signal=alg.GetDigitalSignal();
            }
            if(_Signal!=null)
            {
                _SignalHeader = _Signal.GetHeader();
            }
            else
            {
                HardwareChnHeader _HardwareChnHeader = new HardwareChnHeader();
                _HardwareChnHeader.m_nChannelID = ChannelID;
                _HardwareChnHeader.m_nChannelGroupID = m_nChannelGroupID;
                _HardwareChnHeader.m_strMachineIP = m_strMachineIP;

                _SignalHeader = _HardwareChnHeader;
            }
        }
        /// <summary>
        /// Offline, the scratch buffer is released. The save group then gets a header flagged as
        /// stopped, its file length corrected and the data flushed, before the base class stops.
        /// </summary>
        public override void StopSample()
        {
            if (!m_IsOnLine)
            {
                m_fltBuffer = null;
                m_fltBuffer = new float[0];
            }
            DigitalGroup grp = GetSaveDataGroup(true) as DigitalGroup;
            if (grp != null)
            {
                grp.SaveFileHeader((int)EM_GROUP_SAMPLE_TYPE.SAVE_TYPE_STOP);
                grp.m_DataOperator.ModifyFileLength();
                grp.m_DataOperator.Flush();
            }
            base.StopSample();
        }
        /// <summary>
        /// Maps the requested byte count on the save group's file before the base class begins
        /// sampling.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            DigitalGroup grp = GetSaveDataGroup(true) as DigitalGroup;
            if (grp != null)
            {
                grp.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            base.PrepareSample(sampleinfo);
        }


        /// <summary>
        /// Always one, since the whole group shares a single data file.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 1;
        }

        /// <summary>
        /// 保存文件头信息，区分文件头标志位。
        /// </summary>
        /// <param name="bCorectSaveFlag">保存类型标志，取值见EM_GROUP_SAMPLE_TYPE</param>
        public override void SaveFileHeader(int bCorectSaveFlag)
        {
       
            // Does nothing online or without an operator. The file layout is a FileHeadInfo at
            // offset 0, then one header slot per file channel. Every slot is sized as a
            // HardwareChnHeader. For example, 4 channels with slot size S take 4*S bytes, starting
            // right after the FileHeadInfo bytes.
            if (m_DataOperator == null|| m_IsOnLine)
                return;
           //先计算通道头的大小
			byte[] headerbytes;
			byte[] otherbytes;
            FileHeadInfo fileHeader = new FileHeadInfo();

			//在基本文件头中注明通道头的大小
			int nSignalheadsize = Marshal.SizeOf(typeof(HardwareChnHeader));
            fileHeader.SetSignalHeaderSize(m_nFileChannelCount, nSignalheadsize, bCorectSaveFlag);
			// The data offset is set from the header before any bytes are written, so data
			// positions start after the full header area.
			m_DataOperator.SetFileHeadSize(fileHeader.GetOffset());
            headerbytes = ObjectBytesMutualConvert.ObjectToBytes(fileHeader);
            otherbytes = new byte[m_nFileChannelCount * fileHeader.GetSignalHeaderSize()];

            for (int i = 0; i < m_nFileChannelCount; i++)
            {
                SignalHeader header;
                FindSignalHeader(i + m_nFileFirstID, out header);
                // Slot i holds the header for channel m_nFileFirstID + i, whether that is a signal
                // header or the fallback hardware header.
                ObjectBytesMutualConvert.ObjectToBytes(header, i * fileHeader.GetSignalHeaderSize(),otherbytes);
            }
            // Channel headers are written first and the base header last, then everything is
            // flushed.
            m_DataOperator.WriteHeadData(headerbytes.Length, otherbytes, 0, otherbytes.Length);
            m_DataOperator.WriteHeadData(0, headerbytes, 0, headerbytes.Length);
            m_DataOperator.Flush();
        }

        /// <summary>
        /// 读取文件头信息，在分析时调用。
        /// </summary>
        private void ReadFileHeader()
        {
            // Reads the fixed-size FileHeadInfo. It stops without error on a short read or a bad
            // flag, leaving the signals' headers unchanged.
            byte[] headerbytes;
            byte[] otherheaderbytes;
            FileHeadInfo fileHeader = new FileHeadInfo();
			int nSizeInfo = System.Runtime.InteropServices.Marshal.SizeOf (typeof(FileHeadInfo));

			headerbytes = new byte[nSizeInfo];
            int nRead = m_DataOperator.ReadHeadData(headerbytes, 0, nSizeInfo);
			if (nRead != nSizeInfo)
				return;
            //转换为基础文件头
            fileHeader = ObjectBytesMutualConvert.BytesToObject(headerbytes, 0, nSizeInfo, fileHeader.GetType()) as FileHeadInfo;
            if (fileHeader == null || (!fileHeader.IsFlagCorrect()))
            {
                return;
            }
            // The data offset comes from the stored header, so files written with a different
            // header size still read from the right place.
            m_DataOperator.SetFileHeadSize(fileHeader.GetOffset());
            otherheaderbytes = new byte[fileHeader.GetSignalHeaderSize() * fileHeader.GetCount()];
            // Channel headers are read starting at the header-info size, for the count and slot
            // size recorded in the file, not the group's current channel count.
            m_DataOperator.ReadHeadData(otherheaderbytes, fileHeader.GetHeadInfoSize(), otherheaderbytes.Length);
			// 转换为通道头
			long lMaxDataCount = 0;
            for (int i = 0; i < fileHeader.GetCount(); i++)
            {
                HardwareChnHeader chnhead = ObjectBytesMutualConvert.BytesToObject(otherheaderbytes, fileHeader.GetSignalHeaderSize() * i,
                    fileHeader.GetSignalHeaderSize(), typeof(HardwareChnHeader)) as HardwareChnHeader;
				if (chnhead != null)
				{
                    // Each stored header goes to the signal whose algorithm has the same channel
                    // ID. Headers with no matching algorithm are dropped.
                    DigitalAlgorithm alg = FindDigitalAlgorithm(chnhead.m_nChannelID);
                    DigitalSignal signal2 = null;
                    if (alg != null)
                        signal2=alg.GetDigitalSignal();
                    if(signal2!=null)
					    signal2.SetHeader(chnhead);
					if (lMaxDataCount < chnhead.m_TotalDataCount)
						lMaxDataCount = chnhead.m_TotalDataCount;
				}
			}
        }

        /// <summary>
        /// 得到该数据组对应的存储文件的路径
        /// </summary>
        /// <returns></returns>
        public string GetDataFilePath()
        {
            // Path as resolved by the operator when the file was opened.
            return m_DataOperator.DataFilePath;
        }

        /// <summary>
        /// 得到最开始的文件头的大小
        /// </summary>
        /// <returns></returns>
        public int GetFileHeadSize()
        { 
            return m_DataOperator.GetFileHeadSize();
        }

        

        /// <summary>
        /// 取一个通道的瞬时点数
        /// </summary>
        /// <returns></returns>
        private int GetHardInstantBlockSize()
        {
            // With no algorithms this falls back to the 1024-point constant. Otherwise the first
            // algorithm's block size is taken to stand for the whole group.
            int nInstantBlockSize = (int)SizeInstantblock.INSTANTBLOCK_1024;
            if (Algorithms.Count > 0)
                nInstantBlockSize = Algorithms[0].GetHardInstantBlockSize();
            return nInstantBlockSize;
        }

        /// <summary>
        /// Like the block size, the group's sample rate is the first algorithm's rate, or the 1 kHz
        /// constant when there are none.
        /// </summary>
        public float GetHardSampleFreq()
        {
            float fltSampleFrequence = (float)SamplingFreqScale.SAMPLINGFREQ_1kHz;
            if (Algorithms.Count > 0)
                fltSampleFrequence = Algorithms[0].GetHardSampleFreq();
            return fltSampleFrequence;
        }

        /// <summary>
        /// Raw data costs rate × bytes per multi-channel sample. A further 4 bytes per channel is
        /// added for every nJumpCount-th sample. For example, 1000 Hz with 4 channels of 4 bytes
        /// gives 16000 bytes. If CalJumpCount returned 10, the extra would be 1000/10*4*4 = 1600,
        /// for 17600 in total.
        /// </summary>
        public override long GetOneSecondNeedSaveBytes()
        {
            float fltHardSampleFreq = GetHardSampleFreq();
            long nBytes = (int)(fltHardSampleFreq * GetOneDataBytes());

            // Continuous mode is assumed unless the first destination signal of the first
            // algorithm says otherwise.
            bool bContinueSampleMode = true;
            if (Algorithms.Count > 0 &&
                Algorithms[0].DesSignals.Count > 0)
            {
                bContinueSampleMode = Algorithms[0].DesSignals[0].IsContinueSampleMode();
            }

            int nJumpCount = PickupJumpData.CalJumpCount(fltHardSampleFreq, bContinueSampleMode);
           
            nBytes += (int)(((float)fltHardSampleFreq) / nJumpCount * 4 * m_nFileChannelCount);

            return nBytes;
        }

        #endregion

        /// <summary>
        /// Online groups have no file, so nothing is opened. The operator gets its layout
        /// parameters before opening, because the file is created or parsed with them.
        /// </summary>
        protected void OpenOrCreateFile(bool bCreateFile, string strDir)
        {
            if (m_IsOnLine)
                return;           
            m_DataOperator.SetParam(m_SampleDataCollect, m_nDataByteSize, GetHardInstantBlockSize(), GetHardSampleFreq(),
                m_nFileChannelCount, m_nFileFirstID);
            // On failure this throws a localized message naming the action, New or Open, and the
            // file path. The group is left without an open file.
            if (!m_DataOperator.OpenFile(strDir, this.m_strFileName, m_strFileSuffix, bCreateFile, true, true))
            {
                string strType = ObdeVio.MultiLanguage.GetText((int)TextStrIndex.IDS_OPEN);
                if (bCreateFile)
                {
                    strType = ObdeVio.MultiLanguage.GetText((int)TextStrIndex.IDS_NEW);
                }
                string strMisc = String.Format(ObdeVio.MultiLanguage.GetText((int)(TextStrIndex.IDS_OPENORCREATE_FILE_FAILEDEX)),
                    strType, m_DataOperator.DataFilePath);
                Exception e = new Exception(strMisc);
                throw e;
            }
            //当基础文件头中注明了通道信息头大小时，要重写
            if (bCreateFile)
				SaveFileHeader((int)EM_GROUP_SAMPLE_TYPE.SAVE_TYPE_NORMAL); //正常保存
            else
            {
                ReadFileHeader();
            }
        }

        /// <summary>
        /// 删除所有的文件
        /// </summary>
        protected override void DelAllFile()
        {
            // Deletion is left to the operator; with no operator nothing happens.
            if (m_DataOperator != null)
                m_DataOperator.DelFile();
        }



        /// <summary>
        /// Bytes per multi-channel sample. For example, 8 channels × 4 bytes = 32.
        /// </summary>
        public int GetOneDataBytes()
        {
            return m_nFileChannelCount * m_nDataByteSize;
        }

        /// <summary>
        /// 获取本物理通道组对应的文件中所保存的第一个通道的CHANNELID
        /// </summary>
        /// <returns></returns>
        public int GetFirstChnID()
        {
            return m_nFileFirstID;
        }

        /// <summary>
        /// The file layout comes from the hardware group. The file name is the group ID plus one,
        /// so group 0 writes "1.dig" in m_GroupDir, and it is always created new.
        /// </summary>
        public override void InitHardGroup(Channel.ChannelGroup channelgroup)
        {
            base.InitHardGroup(channelgroup);
            m_nFileFirstID = channelgroup.GetChannelFirst();
            m_nFileChannelCount = channelgroup.GetChannelNumber();
            m_strFileName = (m_nChannelGroupID + 1).ToString();
            m_strFileSuffix = ".dig";
            OpenOrCreateFile(true, m_GroupDir);
        }

        #region 算法的产生和删除操作

        /// <summary>
        /// 创建一个算法
        /// </summary>
        /// <param name="t">算法的类型</param>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Only the digital type is recognised. Any other value returns null, and the created
            // algorithm starts on machine 0, channel 0.
            DHAlgorithm alg = null;
            int nAlgTmp = t;
            switch (nAlgTmp)
            {
                case TimeDefine.DIGITAL_ALGORITHM:
                    alg = CreateDigitalAlgorithm(0, 0);
                    break;
            }
            return alg;
        }
        /// <summary>
        /// 新建一个数字量算法
        /// </summary>
        /// <param name="nChannelID"></param>
        /// <returns></returns>
        public DigitalAlgorithm CreateDigitalAlgorithm(int nMachineID, int nChannelID)
        {
            // The IDs and data operator are set before InitialAlgorithm and AddAlgorithm, so the
            // algorithm is fully wired when the group first sees it.
            DigitalAlgorithm algorithm = new DigitalAlgorithm();
            algorithm.SetChannelGroupID(m_nChannelGroupID, nMachineID,m_strMachineIP, nChannelID,m_bAssicateInstr);
            algorithm.SetDataOperator(m_DataOperator);
            InitialAlgorithm(algorithm);
            AddAlgorithm(algorithm);
            return algorithm;
        }
        /// <summary>
        /// Linear search that returns the first algorithm with the given channel ID, or null if
        /// none matches.
        /// </summary>
        public DigitalAlgorithm FindDigitalAlgorithm(int nChannelID) 
        {
            DigitalAlgorithm _Algorithm = null;
            DigitalAlgorithm tmpAlg = null;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                tmpAlg = m_Algorithms[i] as DigitalAlgorithm;
                if (tmpAlg.m_nChannelID == nChannelID)
                {
                    _Algorithm = tmpAlg;
                    break;
                }
            }
            return _Algorithm;
        }
        #endregion


        /// <summary>
        /// The data file is closed before the base class closes its own files.
        /// </summary>
        public override void CloseAllFile()
        {
            //需要先关闭数据文件
            if (m_DataOperator != null)
                m_DataOperator.CloseFile();

            base.CloseAllFile();
        }


        /// <summary>
        /// Passes the saved sample count to every algorithm, not only the digital ones.
        /// </summary>
        private void SetCount(long _count)
        {
            foreach(DHAlgorithm alg in Algorithms)
            {
                alg.SetCount(_count);
            }
        }

        /// <summary>
        /// Computes on the save group's file. If there is no save group, null is passed as the
        /// operator. Only channels in this file's ID range are visited.
        /// </summary>
        public override void CalProcessData()
        {
            DigitalGroup grp = GetSaveDataGroup(true) as DigitalGroup;
            SourceDataOperator oper = null;
            if (grp != null)
            {
                oper = grp.m_DataOperator;
            }
            for (int i = m_nFileFirstID; i < m_nFileChannelCount + m_nFileFirstID; i++)
            {
                DigitalAlgorithm _Algorithm = FindDigitalAlgorithm(i);
                if (_Algorithm != null)
                {
                    _Algorithm.CalTimeData(oper);
                }
            }
        }

        /// <summary>
        /// 从总的瞬时块数据中提取本组的数据
        /// </summary>
        /// <param name="nInstantIndex">对应的瞬时块顺序</param>
        /// <param name="nDataPos">该瞬时块的起点</param>
        /// <param name="nPerChnCount">该瞬时块中每个通道的数据量</param>
        /// <param name="buffer">总的瞬时块数据</param>
        unsafe public void PickOwnData(int nInstantIndex, long nDataPos, int nPerChnCount, byte[] buffer)
        {

            // The block is interleaved float samples: sample i of channel j sits at float index j
            // + channelCount*i. For example, with 3 channels, sample 2 of channel 1 is float 7.
            // The buffer must hold channelCount × nPerChnCount floats.
            if (m_fltBuffer.Length < nPerChnCount)
            {
                m_fltBuffer = new float[nPerChnCount];
            }
            //逐个通道处理
            for (int j = 0; j < m_nFileChannelCount; j++)
            {
                // Channels with no algorithm are skipped, but their samples still take up their
                // slots in the stride.
                DigitalAlgorithm alg = FindDigitalAlgorithm(j + m_nFileFirstID);
                if (alg == null)
                    continue;

                fixed (byte* _puchar = buffer)
                {
                    float* fltBuffer = (float*)_puchar;
                    //先提取出本组的数据
                    for (int i = 0; i < nPerChnCount; i++)
                    {
                        m_fltBuffer[i] = fltBuffer[j + m_nFileChannelCount * i];
                    }
                }

                // Each algorithm receives the shared scratch buffer, which the next channel
                // overwrites. Only the first nPerChnCount values are meaningful.
                alg.ReceiveProcessData(nInstantIndex, nDataPos, m_fltBuffer, null, nPerChnCount);//将数据转储到硬件算法中
            }
        }

        /// <summary>
        /// Writes the raw block through the save group's operator and sets every algorithm of that
        /// group to the returned length. Returns 0 when there is no save group.
        /// </summary>
        public long SaveDigitalData(int nBlockIndex, long nDataPos, int nPerChnCount, byte[] buffer)
        {
            DigitalGroup grp = GetSaveDataGroup(true) as DigitalGroup;
            if (grp == null)
                return 0;
            long nLength=grp.m_DataOperator.SaveSerialData(nBlockIndex, nDataPos, nPerChnCount,
                buffer, 0);
            grp.SetCount(nLength);
            return nLength;
        }

        /// <summary>
        /// 从采集文件中读取最开始的瞬时块数据
        /// </summary>
        /// <param name="nStart"></param>
        /// <param name="nCount"></param>
        /// <param name="sampledata"></param>
        /// <returns></returns>
        public int ReadDigitalSampleDataFromFile(int nInstantIndex, long nStart, int nCount, ref SampleData sampledata)
        {
            // Online groups have no file, so 0 is returned. The operator allocates the buffer.
            // When nothing is read, sampledata is left untouched.
            if (m_IsOnLine)
                return 0;

            byte[] buffer = null;
            int nRead = 0;
            nRead=m_DataOperator.ReadSerialData(-1,nInstantIndex, nStart, nCount,ref buffer, 0);
            if (nRead == 0)
                return 0;

            sampledata.m_SampleData = buffer;

            return nRead;
        }

        /// <summary>
        /// Only algorithms for channel IDs inside the file's range are told to fire.
        /// </summary>
        public override void FireAllAlgDataChangeEvent()
        {
            for (int i = m_nFileFirstID; i < m_nFileChannelCount + m_nFileFirstID; i++)
            {
                DigitalAlgorithm _Algorithm = FindDigitalAlgorithm(i);
                if (_Algorithm != null)
                {
                    _Algorithm.FireAllDataChangeEvent();
                }
            }
        }
        /// <summary>
        /// 以硬件文件为基准，计算分组名称数据文件的大小，判断是否可以计算抽取因子
        /// </summary>
        /// <param name="nTotalDataCount"></param>
        /// <returns></returns>
        public bool GetMaxDataCountBaseFile(out long nTotalDataCount)
        {
            // The data length after the header, divided by the bytes per multi-channel sample. For
            // example, 32000 bytes with 4 channels of 4 bytes gives 2000 samples. Returns false if
            // the size is unavailable or there is no sample collection.
            nTotalDataCount = 0;
            long lFilelen = 0;
            if (!m_DataOperator.GetFileSizeLeaveHeaderSize(out lFilelen))
                return false;
            if (m_SampleDataCollect == null)
                return false;
            int nDataByteSize = m_nFileChannelCount * m_nDataByteSize;
            nTotalDataCount = lFilelen / nDataByteSize;
            return true;
        }

        /// <summary>
        /// 删除数据文件中的一段数据
        /// </summary>
        /// <param name="eventstring"></param>
        public override bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            //判断该组是否有转储组
            DigitalGroup desgroup = m_AssociateGroup as DigitalGroup;
            // Fails without a destination group. The caller's rate is replaced by the hardware
            // rate. Data before the cut keeps its position and data after it moves back by the cut
            // length. For example, at 1000 Hz, 2.0–3.5 s gives begin 2000 and end 3500, so sample
            // 5000 lands at 3500.
            if (desgroup == null)
                return false;

            fltSampleFreq = GetHardSampleFreq();
            long dbdelBeginPos = (long)(fltSampleFreq * dbStart);
            long dbdelEndPos = (long)Math.Ceiling(fltSampleFreq * dbEnd);
            long dbdelLength = dbdelEndPos - dbdelBeginPos;

            long nTotalDataCount = m_DataOperator.GetTotalDataCount();

            #region 初始化存储参数
            int nOnceAllocateMem = 1024 * 1024;
            // Chunk size in samples is the number of multi-channel samples that fit in 1 MiB, so
            // each read stays near that size.
            int nAllocLength = (int)(nOnceAllocateMem / m_DataOperator.CountToByte(1));
            #endregion

            #region 写数据

            List<DATAPOS> datasectionBefore;
            m_DataOperator.GetExistDatSection(0, 0, dbdelBeginPos, out datasectionBefore);

            List<DATAPOS> datasectionAfter;
            m_DataOperator.GetExistDatSection(0, dbdelEndPos, nTotalDataCount - dbdelEndPos, out datasectionAfter);

            string TextStr = "数字量数据删除数据:";
            //用于进度显示
            long nFinishCount = 0;
            // The total kept-sample count is the denominator for the progress percentage reported
            // through eventstring.
            long nCount = 0;
            for (int i = 0; i < datasectionBefore.Count; i++)
            {
                nCount += datasectionBefore[i].nPerDataCount;
            }
            for (int i = 0; i < datasectionAfter.Count; i++)
            {
                nCount += datasectionAfter[i].nPerDataCount;
            }
            for (int j = 0; j < datasectionBefore.Count; j++)
            {
                long m_lDataPos = datasectionBefore[j].nTotalDataPos;
                long nPerDataCount = datasectionBefore[j].nPerDataCount;
                // Whole chunks are copied first, then the remainder. For example, 250000 samples
                // at 65536 per chunk is 3 chunks plus 53392.
                long nPerOperation = nPerDataCount / nAllocLength;
                long nMOriginalPos = m_lDataPos;

                for (long i = 0; i < nPerOperation; i++)
                {
                    byte[] buffer = null;

                    int nRead = m_DataOperator.ReadSerialData(-1,0, m_lDataPos, nAllocLength, ref buffer, 0);

                    desgroup.m_DataOperator.SaveSerialData(0, nMOriginalPos, nRead, buffer, 0);

                    nMOriginalPos += nAllocLength;
                    m_lDataPos += nAllocLength;

                    //作为消除删除操作提供进度
                    nFinishCount += nAllocLength;
                    double db = ((double)nFinishCount / nCount) * 100;
                    string strTextStr = TextStr + ObdeVio.ExtFun.Round(db, 2).ToString() + "%";
                    if (eventstring != null)
                    {
                        eventstring(strTextStr);
                    }
                    buffer = null;
                }
                if ((nPerDataCount % nAllocLength) != 0)
                {
                    long nMod = (nPerDataCount % nAllocLength);
                    byte[] buffer = null;
                    int nRead = m_DataOperator.ReadSerialData(-1,0, m_lDataPos, nMod, ref buffer, 0);

                    desgroup.m_DataOperator.SaveSerialData(0, nMOriginalPos, nRead, buffer, 0);
                    nFinishCount += nMod;
                    double db = ((double)nFinishCount / nCount) * 100;
                    string strTextStr = TextStr + ObdeVio.ExtFun.Round(db, 2).ToString() + "%";
                    if (eventstring != null)
                    {
                        eventstring(strTextStr);
                    }
                    buffer = null;
                }
            }
            for (int j = 0; j < datasectionAfter.Count; j++)
            {
                long m_lDataPos = datasectionAfter[j].nTotalDataPos;
                long nPerDataCount = datasectionAfter[j].nPerDataCount;
                long nPerOperation = nPerDataCount / nAllocLength;
                // The tail's target position is shifted back by the deleted length so it closes
                // the gap.
                long nMOriginalPos = m_lDataPos - dbdelLength;

                for (long i = 0; i < nPerOperation; i++)
                {
                    byte[] buffer = null;

                    int nRead = m_DataOperator.ReadSerialData(-1,0, m_lDataPos, nAllocLength, ref buffer, 0);

                    desgroup.m_DataOperator.SaveSerialData(0, nMOriginalPos, nRead, buffer, 0);
                    nMOriginalPos += nAllocLength;
                    m_lDataPos += nAllocLength;

                    //作为消除删除操作提供进度
                    nFinishCount += nAllocLength;
                    double db = ((double)nFinishCount / nCount) * 100;
                    string strTextStr = TextStr + ObdeVio.ExtFun.Round(db, 2).ToString() + "%";
                    if (eventstring != null)
                    {
                        eventstring(strTextStr);
                    }
                    buffer = null;
                }
                if ((nPerDataCount % nAllocLength) != 0)
                {
                    long nMod = (nPerDataCount % nAllocLength);
                    byte[] buffer = null;

                    int nRead = m_DataOperator.ReadSerialData(-1,0, m_lDataPos, nMod, ref buffer, 0);

                    desgroup.m_DataOperator.SaveSerialData(0, nMOriginalPos, nRead, buffer, 0);
                    nFinishCount += nMod;
                    double db = ((double)nFinishCount / nCount) * 100;
                    string strTextStr = TextStr + ObdeVio.ExtFun.Round(db, 2).ToString() + "%";
                    if (eventstring != null)
                    {
                        eventstring(strTextStr);
                    }
                    buffer = null;
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// 删除数据文件中的一段数据
        /// </summary>
        /// <param name="eventstring"></param>
        public override bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd,Action<string> eventstring)
        {
            // Fails on an empty list or no destination group. The kept sections are collected
            // first: before the first range, the gaps between consecutive ranges, and after the
            // last. Each is paired with the amount it must move back. The ranges are taken in list
            // order.
            if (lstStartEnd == null || lstStartEnd.Count == 0)
                return false;
            DigitalGroup desgroup = m_AssociateGroup as DigitalGroup;
            if (desgroup == null)
                return false;
            fltSampleFreq = GetHardSampleFreq();
            long nTotalDataCount = m_DataOperator.GetTotalDataCount();


            List<List<DATAPOS>> lstLstDataSction = new List<List<DATAPOS>>();
            List<long> lstDelCount = new List<long>();
            for (int index = 0; index < lstStartEnd.Count; index++)
            {
                Start_End se = lstStartEnd[index];
                long nStart = se.GetStartPos(fltSampleFreq);

                long nEnd = se.GetEndPos(fltSampleFreq);
                List<DATAPOS> lstData = null;
                long nDelCount = 0;
                // The leading section keeps its position, so its shift stays 0.
                if (index == 0)
                {
                    m_DataOperator.GetExistDatSection(0, 0, nStart, out lstData);
                }
                else
                {
                    Start_End se1 = lstStartEnd[index-1];
                    long nStart1 = se1.GetStartPos(fltSampleFreq);
                    long nEnd1 = se1.GetEndPos(fltSampleFreq);

                    // A gap exists only when this range starts after the previous one ends.
                    // Overlapping or touching ranges add no section.
                    if (nStart > nEnd1)
                    {
                        m_DataOperator.GetExistDatSection(0, nEnd1, nStart - nEnd1, out lstData);
                        //前面的删除，当前开始点要相应前移
                        nDelCount = Start_End.GetDelCount(lstStartEnd, index, fltSampleFreq);
                    }
                }
                // A shift entry is added only together with a non-empty section, so the two lists
                // keep the same length.
                if (lstData != null && lstData.Count > 0)
                {
                    lstLstDataSction.Add(lstData);
                    lstDelCount.Add(nDelCount);
                }
            }

            Start_End se2 = lstStartEnd[lstStartEnd.Count - 1];
            long nStart2 = se2.GetStartPos(fltSampleFreq);
            long nEnd2 = se2.GetEndPos(fltSampleFreq);
            List<DATAPOS> lstData2 = null;
            // The tail after the last range uses the list count as its index, so GetDelCount gives
            // the shift for all ranges.
            m_DataOperator.GetExistDatSection(0, nEnd2, nTotalDataCount - nEnd2, out lstData2);
            if (lstData2 != null && lstData2.Count > 0)
            {
                lstLstDataSction.Add(lstData2);
                lstDelCount.Add(Start_End.GetDelCount(lstStartEnd, lstStartEnd.Count, fltSampleFreq));
            }

            #region "删除数据，写文件"
            #region "计算文件总长度"

            // Sums the kept samples so progress runs from 0 to 100% over all sections together.
            long totalDataCount = 0;
            for (int i = 0; i < lstLstDataSction.Count; i++)
            {
                List<DATAPOS> lstSction = lstLstDataSction[i];
                if (lstSction == null || lstSction.Count == 0)
                    continue;
                for (int j = 0; j < lstSction.Count; j++)
                {
                    totalDataCount += lstSction[j].nPerDataCount;
                }
            }
            #endregion

            // Copies only when the section and shift lists line up one to one.
            if (lstLstDataSction != null && lstDelCount != null && lstLstDataSction.Count > 0 && lstLstDataSction.Count == lstDelCount.Count)
            {
                long nExistRead = 0;
                for (int index = 0; index < lstLstDataSction.Count; index++)
                {
                    List<DATAPOS> lstSection = lstLstDataSction[index];
                    long delcount = lstDelCount[index];
                    if (lstSection == null || lstSection.Count == 0)
                        continue;

                    DelData(eventstring, desgroup,
                ref nExistRead, totalDataCount,
                lstSection, delcount);
                }
            }
            #endregion
            return true;

        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="eventstring"></param>
        /// <param name="desgroup"></param>
        /// <param name="nExistReadCount"></param>
        /// <param name="nTotalDataCount"></param>
        /// <param name="lstDatasction"></param>
        /// <param name="delCount"></param>
        private void DelData(Action<string> eventstring, 
            DigitalGroup desgroup,
            ref long nExistReadCount,
            long nTotalDataCount,
            List<DATAPOS> lstDatasction,
            long delCount)
        {

            // Copies each section in chunks of about 1 MiB to the destination at its position
            // minus delCount. nExistReadCount is passed by ref so progress continues across calls
            // rather than restarting per section.
            int nOnceAllocateMem = 1024 * 1024;
            int nAlloc = (int)(nOnceAllocateMem / m_DataOperator.CountToByte(1));

            string TextStr = ObdeVio.MultiLanguage.GetText((int)TextStrIndex.IDS_GROUP_DELETE_MSG1) +
                 (m_nChannelGroupID + 1) + ObdeVio.MultiLanguage.GetText((int)TextStrIndex.IDS_GROUP_DELETE_MSG2);
            for (int j = 0; j < lstDatasction.Count; j++)
            {
                long pos = lstDatasction[j].nTotalDataPos;
                long nCount = lstDatasction[j].nPerDataCount;
                {
                    long nPerOperation = nCount / nAlloc;
                    long nDestDataPos = pos-delCount;
                    for (long i = 0; i < nPerOperation; i++)
                    {
                        byte[] buffer = null;

                        int nRead = m_DataOperator.ReadSerialData(-1,0, pos, nAlloc, ref buffer, 0);

                        desgroup.m_DataOperator.SaveSerialData(0, nDestDataPos, nRead, buffer, 0);
                        nDestDataPos += nAlloc;
                        pos += nAlloc;

                        //作为消除删除操作提供进度
                        nExistReadCount = nExistReadCount + nAlloc;
                        double db = ((double)nExistReadCount / nTotalDataCount) * 100;
                        string strTextStr = TextStr + ObdeVio.ExtFun.Round(db, 2).ToString() + "%";
                        if (eventstring != null)
                        {
                            eventstring(strTextStr);
                        }
                        buffer = null;
                    }
                    if ((nCount % nAlloc) != 0)
                    {
                        long nMod = (nCount % nAlloc);
                        byte[] buffer = null;

                        int nRead = m_DataOperator.ReadSerialData(-1, 0, pos, nMod, ref buffer, 0);

                        desgroup.m_DataOperator.SaveSerialData(0, nDestDataPos, nRead, buffer, 0);
                        nExistReadCount = nExistReadCount + nMod;
                        double db = ((double)nExistReadCount / nTotalDataCount) * 100;
                        string strTextStr = TextStr + ObdeVio.ExtFun.Round(db, 2).ToString() + "%";
                        if (eventstring != null)
                        {
                            eventstring(strTextStr);
                        }
                        buffer = null;
                    }
                }

            }
        }


        /// <summary>
        /// Fails without a destination group. Only the bInner branch copies anything: it moves
        /// [start, end] to the destination so that start lands at 0. For example, 1.0–2.0 s at 1000
        /// Hz gives 1000..2000, a count of 1001, and sample 1500 is written at 500.
        /// </summary>
        public override bool Intercept(int nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<string> eventstring)
        {
            //判断该组是否有转储组
            DigitalGroup desgroup = m_AssociateGroup as DigitalGroup;
            if (desgroup == null)
                return false;
            float fltSampleFreq = GetHardSampleFreq();
            long nStart = (long)(fltSampleFreq * (dbStart));
            long nEnd = (long)Math.Ceiling(fltSampleFreq * dbEnd);
            int nCount = (int)(nEnd - nStart + 1);
            // The count handed to the operator is an int, so spans longer than int.MaxValue are
            // capped.
            if (nEnd - nStart + 1 > int.MaxValue)
                nCount = int.MaxValue;

            #region 初始化存储参数
            int nOnceAllocateMem = 1024 * 1024;
            int nAllocLength = (int)(nOnceAllocateMem / m_DataOperator.CountToByte(1));
            #endregion

            #region 创建文件，并创建索引
            //取指定通道，指定段的数据
            if (bInner)
            {
                string TextStr = ObdeVio.MultiLanguage.GetText((int)TextStrIndex.IDS_HARDDATADEL3);
                List<DATAPOS> lstData;
                m_DataOperator.GetExistDatSection(nInstantIndex, nStart, nCount, out lstData);
                //用于进度显示
                long nFinishCount = 0;
                long nCount1 = 0;
                for (int i = 0; i < lstData.Count; i++)
                {
                    nCount1 += lstData[i].nPerDataCount;
                }

                for (int j = 0; j < lstData.Count; j++)
                {
                    long m_lDataPos = lstData[j].nTotalDataPos;
                    long nPerDataCount = lstData[j].nPerDataCount;
                    long nPerOperation = nPerDataCount / nAllocLength;
                    // Positions are rebased on nStart, so the extracted span starts at 0 in the
                    // destination file.
                    long nMOriginalPos = m_lDataPos - nStart;

                    for (long i = 0; i < nPerOperation; i++)
                    {
                        byte[] buffer = null;
                        int nRead = m_DataOperator.ReadSerialData(-1, nInstantIndex, m_lDataPos, nAllocLength, ref buffer, 0);

                        desgroup.m_DataOperator.SaveSerialData(nInstantIndex, nMOriginalPos, nRead, buffer, 0);
                        nMOriginalPos += nAllocLength;
                        m_lDataPos += nAllocLength;

                        //作为消除删除操作提供进度
                        nFinishCount += nAllocLength;
                        double db = ((double)nFinishCount / nCount1) * 100;
                        string strTextStr = TextStr + ObdeVio.ExtFun.Round(db, 2).ToString() + "%";
                        if (eventstring != null)
                        {
                            eventstring(strTextStr);
                        }
                        buffer = null;
                    }
                    if ((nPerDataCount % nAllocLength) != 0)
                    {
                        long nMod = (nPerDataCount % nAllocLength);
                        byte[] buffer = null;
                        int nRead = m_DataOperator.ReadSerialData(-1, nInstantIndex, m_lDataPos, nMod, ref buffer, 0);

                        desgroup.m_DataOperator.SaveSerialData(nInstantIndex, nMOriginalPos, nRead, buffer, 0);
                        nFinishCount += nMod;
                        double db = ((double)nFinishCount / nCount1) * 100;
                        string strTextStr = TextStr + ObdeVio.ExtFun.Round(db, 2).ToString() + "%";
                        if (eventstring != null)
                        {
                            eventstring(strTextStr);
                        }
                        buffer = null;
                    }
                }
            }
            #endregion
            // Returns true whenever a destination group exists, including when bInner is false and
            // nothing was copied.
            return true;
        }
    }
}
