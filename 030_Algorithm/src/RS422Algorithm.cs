/*
 * Handles RS422 acquisition split into m_nSplitCount sub-signals. Every created RS422Signal shares
 * this algorithm's data operator and position-index processor. A record is an 8-byte position
 * followed by m_nSplitCount 4-byte floats. Save422Data writes records through the save algorithm's
 * operator, skipping positions already saved when resuming. Pick422Data queues packet copies,
 * which Cal422Data splits into per-signal columns with times and FireAllDataChangeEvent then
 * clears before notifying signals. PrepareSample resets the save index and the resume check, and
 * StopSample fixes the file length and resets the index processor.
 */
using System;
using System.Collections.Generic;



namespace Algorithm
{
    /// <summary>
    /// RS422算法
    /// </summary>
    public class RS422Algorithm : DHHardwareAlgorithm 
    {
        protected const string XML_SPLITCOUNT = "SplitCount";

        // 拆分个数
        protected int m_nSplitCount = 0;
        // 文件位置检测标志
        protected bool m_bCheckPos = false;
        // 检测文件位置是否改变的需要
        protected long m_nPos;
        //--数据缓存
        protected List<STATIC_DATA> m_lststaticbuffer;
        //--保存数据的启始序号
        protected int m_nSaveIndex;

        /// <summary>
        /// 获得拆分个数
        /// </summary>
        public int SplitCount
        {
            // m_nSplitCount is the number of floats per record and the number of signals
            // LinkSourceSignal creates, so it also fixes the record size at 8 + 4 × count.
            get { return m_nSplitCount; }
        }
        // 位置信息处理
        protected StaticPosProcess m_DataIndexProcess = new StaticPosProcess();

        /// <summary>
        /// RS422算法构造函数
        /// </summary>
        public RS422Algorithm()
            : base()
        {
            // The list holds packets from Pick422Data until FireAllDataChangeEvent clears it.
            m_lststaticbuffer = new List<STATIC_DATA>();
            m_AlgorithmType = 21;
            m_ExistSignalTypes.Add(174);
            // A fresh GUID names the data file. LoadDHAlgorithm and Clone replace it with a stored
            // name.
            m_FileName = System.Guid.NewGuid().ToString();
            m_FileSuffix = ".rs422";
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
            m_DataOperator.CloseFile();
        }

        /// <summary>
        /// 获得采集路径
        /// </summary>
        public string GetFilePath()
        {
            return m_DataOperator.DataFilePath;
        }

        /// <summary>
        /// 获得数据信息偏移
        /// </summary>
        public int GetFileHeadSize()
        {
            return m_DataOperator.GetFileHeadSize();
        }

        /// <summary>
        /// 本算法是否保存数据
        /// </summary>
        public bool IsStoreData()
        {
            // Returns true as soon as one destination signal stores data; header writing and
            // reading are skipped when none does.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if(DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }
        #region  文件操作
        /// <summary>
        /// 创建或打开文件
        /// </summary>
        /// <param name="strDirectory"></param>
        /// <param name="bCreate"></param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            //实时分析不打开文件
            if (m_IsOnLineStatus)
            {
                return;
            }
            // The per-point size passed here is the floats only, for example 3 splits give 12
            // bytes; the 8-byte position is not counted.
            m_DataOperator.SetParam(m_SampleDataCollect, m_nSplitCount * 4,
                GetInstantBlockSize(), GetSampleFreq(), 1);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false);
            // A created file gets a header written with flag 0; an opened file has its header read
            // back and applied to all signals.
            if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }
        }
        /// <summary>
        /// 保证修正后保存文件头
        /// </summary>
        /// <param name="bCorectSaveFlag"></param>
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
            // Only the first signal's header is written, sized by marshalling its header type. It
            // is placed right after the FileHeadInfo bytes, and ReadFileHeader expects that
            // layout.
            info.SetSignalHeaderSize(1, System.Runtime.InteropServices.Marshal.SizeOf(DesSignals[0].GetHeaderType()), bCorectSaveFlag);
            byte[] infoBytes = ObjectBytesMutualConvert.ObjectToBytes(info);
            m_DataOperator.WriteHeadData(0, infoBytes, 0, infoBytes.Length);
            byte[] bytes = ObjectBytesMutualConvert.ObjectToBytes(DesSignals[0].GetHeader());
            m_DataOperator.WriteHeadData(infoBytes.Length, bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads the fixed-size FileHeadInfo, then, only if its flag is correct, reads the signal
        /// header at GetHeadInfoSize() and sets that one header on every destination signal. A
        /// failed conversion or a bad flag leaves the headers unchanged.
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

            int nsize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] data = new byte[nsize];
            m_DataOperator.ReadHeadData(data, 0, data.Length);
            info = ObjectBytesMutualConvert.BytesToObject(data, 0, data.Length, info.GetType()) as FileHeadInfo;
            if (info != null)
            {
                if (info.IsFlagCorrect())
                {
                    data = new byte[info.GetSignalHeaderSize()];
                    m_DataOperator.ReadHeadData(data, info.GetHeadInfoSize(), data.Length);
                    SignalHeader head = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(data, 0, data.Length, DesSignals[0].GetHeaderType());
                    for (int i = 0; i < DesSignals.Count; i++)
                    {
                        DesSignals[i].SetHeader(head);
                    }
                }
            }

        }
        #endregion  文件操作

        #region  生成/连接/删除信号
        /// <summary>
        /// 连接源信号
        /// </summary>
        /// <param name="channel"></param>
        public void LinkSourceSignal(Channel.ChannelGroup groupchannel, Channel.HardChannel channel, string lstSerialNumber)
        {
            // 先删除信号
		    DelAlgorithm();
            m_nInstrumentType = groupchannel.GetInstrumentType();
            m_nInterfaceType = groupchannel.GetInterfaceType();

            // The measure info is cast to RS422Param. Its split count decides how many signals are
            // built; for example, 4 yields four signals, each given its index to
            // Update422SignalAttri.
            Channel.RS422Param param = (Channel.RS422Param)(channel.m_MeasureInfo);
            m_nSplitCount = param.GetSplitCount();
            for (int i = 0; i < m_nSplitCount; i++)
            {
                RS422Signal dessignal = CreateRS422Signal();
                dessignal.GetRS422Attri().m_IsRealTime = m_IsOnLineStatus;
                if (m_IsOnLineStatus) 
                {
                    // Online serial numbers are the given prefix plus the index, so a prefix P
                    // with i = 2 gives P2. Offline signals get a GUID.
                    dessignal.SetSerialNumber(lstSerialNumber + i.ToString());
                }
                else
                {
                    dessignal.SetSerialNumber(System.Guid.NewGuid().ToString());
                }

                dessignal.Update422SignalAttri(channel, groupchannel, i);
                // These calls run inside the loop, once per created signal. Offline, each pass
                // creates the file again and rewrites its header.
                PrepareAlgModule(false, true);
                if (!m_IsOnLineStatus)
                {
                    SetAlgSignalStatus(1);
                    CreateOrOpenFile(m_AlgDir, true);
                }
            }
        }

        /// <summary>
        /// 创建信号
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal dessig = null;
            int nSigType = _type;
            switch (nSigType)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_RS422:
                    dessig = CreateRS422Signal();
                    break;
                // Types other than SIGNAL_TYPE_RS422 return null.
                default:
                    break;
            }
            return dessig;
        }

        /// <summary>
        /// 创建RS信号
        /// </summary>
        protected RS422Signal CreateRS422Signal()
        {
            // Each new signal shares m_DataIndexProcess and m_DataOperator with this algorithm and
            // is registered as a destination signal.
            RS422Signal dessignal = new RS422Signal();
            InitSignal(dessignal);
            dessignal.SetDataIndex(m_DataIndexProcess);
            //--
            dessignal.SetDataOperator(m_DataOperator);
            //----------
            AddDesSignal(dessignal);
            return dessignal;
        }
        /// <summary>
        /// 初始化所有目的信号, 在加载时使用
        /// </summary>
        protected void InitAllDesSignal()
        {
            // Reattaches this instance's index processor and data operator to every RS422
            // destination signal and skips other types. Clone calls it after creating its file.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                RS422Signal signal = DesSignals[i] as RS422Signal;
                if (signal != null)
                {
                    signal.SetDataIndex(m_DataIndexProcess);
                    signal.SetDataOperator(m_DataOperator);
                }

            }
        }
        #endregion  生成/连接/删除信号

        #region 保存/读取

        /// <summary>
        /// Writes the split count, file name and suffix after the base data; LoadDHAlgorithm reads
        /// the same keys back.
        /// </summary>
        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            base.SaveAlgorithm(node);
            ObdeVio.ExtFun.AddChild(node, XML_SPLITCOUNT, m_nSplitCount);
            ObdeVio.ExtFun.AddChild(node, "FileName", m_FileName);
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
        }

        public override void LoadDHAlgorithm(System.Xml.XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // These are read before base.LoadDHAlgorithm, so the stored name, suffix and split
            // count are already set when the base load runs.
            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ObdeVio.ExtFun.GetValue(node, XML_SPLITCOUNT, ref m_nSplitCount);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        #endregion 保存/读取

        #region 克隆
        /// <summary>
        /// 克隆
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The clone copies the name, suffix and split count, creates a file with that name in
            // strDirectory, and then binds its own signals to its own data operator.
            RS422Algorithm algorithm = (RS422Algorithm)(base.Clone(cloneParentGroup, passparam, strDirectory, bNew));
            algorithm.m_FileName = m_FileName;
            algorithm.m_FileSuffix = m_FileSuffix;
            algorithm.m_nSplitCount = m_nSplitCount;
            algorithm.CreateOrOpenFile(strDirectory, true);
            algorithm.InitAllDesSignal();
            return algorithm;
        }
        #endregion 克隆

        #region 数据处理和生成
        /// <summary>
        /// 停止采集
        /// </summary>
        public override void StopSample()
        {
            // Online, the save algorithm found by GetSaveDataAlgorithm is finalised; offline, this
            // instance always is.
            RS422Algorithm save = GetSaveDataAlgorithm(true) as RS422Algorithm;
            if(!m_IsOnLineStatus)
            {
                save = this;
            }

            if (save != null)
            {
                //-- 最后才关闭文件
                save.m_DataOperator.ModifyFileLength();
                //--
                save.m_DataIndexProcess.Reset();
            }
            base.StopSample();
        }

        /// <summary>
        /// 采集前更新信号
        /// </summary>
        /// <param name="sampleinfo"></param>
        public override void PrepareSample(Sample_Info sampleinfo)
		{
            base.PrepareSample(sampleinfo);
            // m_nSaveIndex restarts at 0, so Cal422Data writes from the start of each signal's
            // buffer in every acquisition.
            m_nSaveIndex = 0;
            //--重新打开数据文件映射
            RS422Algorithm save = GetSaveDataAlgorithm(true) as RS422Algorithm;
            // The resume check is cleared each time. It is enabled only when a save algorithm
            // exists and the sample keeps earlier data, and then m_nPos is the position reported
            // by GetMaxPos.
            m_bCheckPos = false;
            if (save != null)
            {
                save.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                if (sampleinfo.m_IsKeepSample)
                {
                    m_bCheckPos = save.m_DataIndexProcess.GetMaxPos(save.m_DataOperator, out m_nPos);
                }
            }
        }
        //--覆盖基类方法
        public override void UpdateDataSource(object sender, DataChangedEventArgs args) { }

        /// <summary>
        /// 保存422数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="datapos"></param>
        /// <param name="nPerChnCount"></param>
        public bool Save422Data(int nBlockIndex, long datapos, int nPerChnCount, byte[] buffer, int nBytesCount)
        {
            //--转移到文件处理时处理
            //usel32.dll 必须是这样，因为如果在底层也要计算的话 需要知道每个通道的属性
            if (m_bCheckPos && m_nPos >= datapos)
            {
                // Resumed packets at or below m_nPos are rejected; with m_nPos 5000, datapos 5000
                // is dropped and 5001 is kept.
                return false;
            }
            //--
            RS422Algorithm save = GetSaveDataAlgorithm(true) as RS422Algorithm;
            if (save == null)
            {
                return false;
            }

            long dataCount = 0;

            //基值长度 单位字节
            int basebytesCount = 0;
            // With 3 splits the record size is 8 + 12 = 20 bytes.
            basebytesCount = m_nSplitCount * 4 + 8 ;//+查询位置

            // Records are read back to back. The leading long of each record is the position
            // passed to SaveStaticData, and the remaining bytes are the payload; for example, with
            // 20-byte records and i = 2, the position is bytes 40–47 and the payload bytes 48–59.
            // nBytesCount is not consulted, so the buffer must hold nPerChnCount full records.
            for (int i = 0; i < nPerChnCount; i++)
            {
                dataCount = System.BitConverter.ToInt64(buffer, i * basebytesCount);
                save.m_DataOperator.SaveStaticData(nBlockIndex, dataCount, buffer, i * basebytesCount + 8, basebytesCount - 8);
            }
            return true;
        }

        /// <summary>
        /// 挑选422数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="datapos"></param>
        /// <param name="nPerChnCount"></param>
        /// <param name="data"></param>
        public void Pick422Data(int nBlockIndex, long datapos, int nPerChnCount, byte[] data, int nBytesCount)
        {
            // Copies the first nBytesCount bytes so the queued packet does not depend on the
            // caller's buffer. nPerChnCount is unused here; Cal422Data derives the record count
            // from the length of the copy.
            STATIC_DATA staticdata;
            staticdata.nBlockIndex = nBlockIndex;
            staticdata.nPos = datapos;
            staticdata.data = new byte[nBytesCount];
            System.Buffer.BlockCopy(data, 0, staticdata.data, 0, nBytesCount);
            m_lststaticbuffer.Add(staticdata);
        }

        /// <summary>
        /// 计算422数据
        /// </summary>
        public void Cal422Data()
        {
            if (m_lststaticbuffer.Count == 0)
            {
                return;
            }
            float fsample = GetSampleFreq();
            //基值长度 单位字节
            int basebytesCount = 0;
            basebytesCount = m_nSplitCount * 4 + 8 ;       //+查询位置
            for (int i = 0; i < m_lststaticbuffer.Count; i++)
            {                
                int count = m_lststaticbuffer[i].data.Length;
                // The record count is the integer quotient, so a trailing partial record is
                // ignored; for example, 65 bytes with 20-byte records give 3.
                int dataCount = count / basebytesCount;
                float[] Posdata = new float[dataCount];

                //pick data 
                List<float[]> lstbuffer = new List<float[]>();
                for (int j = 0; j < m_nSplitCount; j++)
                {
                    lstbuffer.Add(new float[dataCount]);
                }
                for (int j = 0; j < dataCount; j++)
                {
                    long datapos = System.BitConverter.ToInt64(m_lststaticbuffer[i].data, j * basebytesCount);
                    // The position divided by the sample rate gives a time; for example, 48000 at
                    // 24000 gives 2.0.
                    Posdata[j] = datapos / fsample;

                    float[] datatemp = new float[m_nSplitCount];
                    // BlockCopy copies raw bytes, so each 4-byte value is reinterpreted as a float
                    // in machine byte order, and float k of record j goes to column k, row j.
                    System.Buffer.BlockCopy(m_lststaticbuffer[i].data, 8 + j * basebytesCount, datatemp, 0, 4 * m_nSplitCount);
                    for (int k = 0; k < m_nSplitCount; k++)
                    {
                        lstbuffer[k][j] = datatemp[k];
                    }
                }
                //save data
                for (int j = 0; j < DesSignals.Count; j++)
                {
                    // Each signal takes the column given by its GetSaveDataIndex, which must be
                    // below m_nSplitCount, written at m_nSaveIndex; all signals share the same
                    // Posdata.
                    RS422Signal signal = DesSignals[j] as RS422Signal;
                    if (signal != null)
                    {
                        //--
                        signal.SaveStatDataToBuffer(0, m_nSaveIndex, dataCount, lstbuffer[signal.GetSaveDataIndex()], Posdata);
                    }
                }
                // Successive packets append, so packets of 3 and 5 records leave m_nSaveIndex at
                // 8.
                m_nSaveIndex += dataCount;
            }
        }
        /// <summary>
        /// 触发数据更新事件
        /// </summary>
        public void FireAllDataChangeEvent()
        {
            // The queue is cleared here, so Cal422Data must run before this call or the queued
            // packets are discarded without being computed.
            if (m_lststaticbuffer.Count == 0)
            {
                return;
            }

            m_lststaticbuffer.Clear();

            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].FireDataChangedEvent();
            }
        }
        #endregion
    }
}
