/*
 * Turns one source signal's samples into two derived outputs, a speed signal and a running mileage
 * signal, and stores each in its own data file next to in-memory buffers. LinkSignal builds both
 * outputs from the first source and opens the files. UpdateDataSource then takes each batch of
 * source data, computes speed and accumulated mileage per block, and saves them through
 * SaveSignalData. The mileage base and the count direction (mode) can change while sampling; each
 * change is recorded in LstParam with the data position where it took effect. On playback,
 * SetEndPos and GetCurrentBlockParam use that list to apply the right parameters to each block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using FlowDesigner;
using PhrasesAnalysis;

namespace Algorithm
{
    public class SpeedAndMileageAlgorithm:DHAlgorithm
    {
        #region 变量

        /// <summary>
        /// Both output types this algorithm registers; the constructor adds them to the base list
        /// of existing signal types.
        /// </summary>
        public static int[] SupportSignalType = new int[2] { SpeedSignal.nSignalType, MileageSignal.nSignalType }; //2类源信号数据
         /// <summary>
         /// Starts as null; SetValue, InitAttriAndHeader and the properties below dereference it,
         /// so it has to be assigned before any of them run.
         /// </summary>
         public SpeedAndMileageParam m_SpeedAndMileageParam = null;

        string m_MileageFileName = String.Empty;
        /// <summary>
        /// Running mileage carried from block to block. CalMileage starts from it and writes the
        /// last computed value back. It is reset from the configured base whenever the base
        /// changes, sampling starts, or files are deleted.
        /// </summary>
        double m_mileagebasedata = 0;
        /// <summary>
        /// Copied from the sample info in PrepareSample; SaveListParam records parameter changes
        /// only while this is set.
        /// </summary>
        bool IsSampleSaveData = false;
        protected SourceDataOperator m_MileageDataOperator = null;

        /// <summary>
        /// Parameter changes in data order, each stamped with the data position (m_BlockIndex)
        /// where it starts. During playback it is searched by GetCurrentBlockParam and SetEndPos,
        /// and it is written to and read from XML as repeated ListSpeedAndMileageParam nodes.
        /// </summary>
        public List<SpeedAndMileageParam> LstParam = null;

        public SpeedAndMileageAlgorithm()
        {
            // Speed and mileage each get a separate GUID file name but share the ".speedmile"
            // suffix. The mileage file's operator is created here with a 4096-byte head area.
            m_AlgorithmType = ALGORITHM_TYPE.SPEEDANDMILEAGE_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_FileName = Guid.NewGuid().ToString();
            m_MileageFileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".speedmile";
            m_MileageDataOperator = new SourceDataOperator();
            m_MileageDataOperator.SetFileHeadSize(4096);
            LstParam = new List<SpeedAndMileageParam>();
        }
        #endregion

        #region 源信号
        #region 创建和连接信号
        /// <summary>
        /// Creates an unlinked output of the requested type with default name and unit; any other
        /// type returns null.
        /// </summary>
        public override Signal CreateSignal(int signalType)
        {
            switch (signalType)
            {
                case SpeedSignal.nSignalType:
                    return CreateSpeedSignal(null);
                case MileageSignal.nSignalType:
                    return CreateMileageSignal(null);
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// 用于外部信号源不存在的情况下创建放到autoregistersignal中的信号
        /// 通过边创建边连接的方式来创建信号
        /// </summary>
        /// <param name="inputSignal"></param>
        /// <returns></returns>
        private SpeedSignal CreateSpeedSignal(Signal inputSignal)
        {
            // With a null input the signal keeps its default name and unit; it is still
            // initialised and added to the destination list.
            SpeedSignal speedsignal = new SpeedSignal();
            if (inputSignal != null)
            {
                string strName = inputSignal.GetName() + "_velocity";
                speedsignal.ChangeSignalName(strName);
                speedsignal.InitSignal(inputSignal);
                speedsignal.SetUnit("km/h");
            }

            InitAttriAndHeader(speedsignal);

            InitSignal(speedsignal);

            // Adds the signal to DesSignals. LinkSignal creates speed before mileage, so on that
            // path DesSignals[0] is the speed signal, which SaveFileHeader and
            // FireBaseInfoChangedEvent rely on.
            AddDesSignal(speedsignal);

            return speedsignal;
        }

        /// <summary>
        /// 用于外部信号源不存在的情况下创建放到autoregistersignal中的信号
        /// 通过边创建边连接的方式来创建信号
        /// </summary>
        /// <param name="inputSignal"></param>
        /// <returns></returns>
        private MileageSignal CreateMileageSignal(Signal inputSignal)
        {
            MileageSignal mileageSignal = new MileageSignal();
            if (inputSignal != null)
            {
                string strName = inputSignal.GetName() + "_mileage";
                mileageSignal.ChangeSignalName(strName);
                mileageSignal.InitSignal(inputSignal);
                mileageSignal.SetUnit("km");
            }

            InitAttriAndHeader(mileageSignal);

            InitSignal(mileageSignal);

            AddDesSignal(mileageSignal);
            return mileageSignal;
        }

        /// <summary>
        /// 通过输入源信号创建并连接速度和里程信号
        /// </summary>
        /// <param name="sourceSignals"></param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // With no sources the current outputs are returned unchanged. Otherwise any previous
            // linking is cleared and only the first source is used.
            if (sourceSignals == null || sourceSignals.Length <= 0)
            {
                return base.DesSignals;
            }

            DelAlgorithm();
            AddSourceSignal(sourceSignals[0]);
            CreateSpeedSignal(sourceSignals[0]);
            CreateMileageSignal(sourceSignals[0]);

            PrepareAlgModule(false, true);

            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                base.SetAlgSignalStatus(SignalAttri.SIGNAL_STATUS_ON);
            }

            return base.DesSignals;
        }

        /// <summary>
        /// 处理
        /// 小程序和数据缓冲区以及源信号数据没有全部删除，只数据文件全部删掉了
        /// 
        /// </summary>
        public override void DelAllFile()
        {
            // Resets the running mileage so the next computation starts from zero until a base is
            // applied again.
            m_mileagebasedata = 0;

            if (null != m_DataOperator)
            {
                m_DataOperator.DelFile();
            }
            if (null != m_MileageDataOperator)
            {
                m_MileageDataOperator.DelFile();
            }
            base.DelAllFile();
        }

        //获取速度信号
        private SpeedSignal GetSpeedSignal()
        {
            // Returns the first destination signal of speed type, or null when none exists.
            // ReadFileHeader uses the result without a null check.
            SpeedSignal speedsiginal = null;
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == SpeedSignal.nSignalType)
                {
                    speedsiginal = DesSignals[i] as SpeedSignal;
                    if (speedsiginal != null)
                    {
                        break;
                    }
                }
            }
            return speedsiginal;
        }

        //获取里程信号
        public MileageSignal GetMileageSignal()
        {
            MileageSignal mileageSignal = null;
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == MileageSignal.nSignalType)
                {
                    mileageSignal = DesSignals[i] as MileageSignal;
                    if (mileageSignal != null)
                    {
                        break;
                    }
                }
            }
            return mileageSignal;
        }


        protected override void SaveFileHeader(int bCorectSaveFlag)
        {

            // Both files get the same two-part header: a FileHeadInfo record at offset 0, then the
            // header of DesSignals[0], placed right after it.
            if (m_DataOperator != null)
            {
                //标题信息
                Signal signal = this.DesSignals[0];
                // When the first output does not store data, neither file gets a header.
                if (!signal.IsStoreData())
                {
                    return;
                }
                FileHeadInfo filehead = new FileHeadInfo();
                // Records one signal header and its marshalled size, so readers know how many
                // bytes follow the head info.
                filehead.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
                byte[] filebyte = ObjectBytesMutualConvert.ObjectToBytes(filehead); //一种自定义结构

                m_DataOperator.WriteHeadData(0, filebyte, 0, filebyte.Length);
                //spped标题信息
                byte[] AlgHeader = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
                m_DataOperator.WriteHeadData(filebyte.Length, AlgHeader, 0, AlgHeader.Length);

                //mileage标题信息
                m_MileageDataOperator.WriteHeadData(0, filebyte, 0, filebyte.Length);
                m_MileageDataOperator.WriteHeadData(filebyte.Length, AlgHeader, 0, AlgHeader.Length);
            }
        }


        //读取文件头
        private void ReadFileHeader()
        {

            // Reverses SaveFileHeader for the speed file. It reads the FileHeadInfo at offset 0,
            // and only when its flag checks out does it read the signal header from
            // GetHeadInfoSize() and give it to the speed signal.
            if (m_DataOperator != null)
            {
                //标题信息
                SpeedSignal speedsignal = GetSpeedSignal();
                if (!speedsignal.IsStoreData())
                {
                    return;
                }
                FileHeadInfo filehead = new FileHeadInfo();
                int headlength = Marshal.SizeOf(typeof(FileHeadInfo));
                byte[] filebyte = new byte[headlength];
                m_DataOperator.ReadHeadData(filebyte, 0, filebyte.Length);
                filehead = ObjectBytesMutualConvert.BytesToObject(filebyte,
                    0, filebyte.Length, filehead.GetType()) as FileHeadInfo;

                if (filehead != null)
                {
                    //Signal的标题信息
                    if (filehead.IsFlagCorrect())
                    {
                        byte[] filebyte2 = new byte[filehead.GetSignalHeaderSize()];
                        m_DataOperator.ReadHeadData(filebyte2, filehead.GetHeadInfoSize(), filebyte2.Length);

                        SignalHeader AlgHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(filebyte2,
                            0, filebyte2.Length, speedsignal.GetHeaderType());
                        speedsignal.SetHeader(AlgHeader);
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as ReadFileHeader, applied to the mileage file and the mileage signal.
        /// </summary>
        private void ReadMileageFileHeader()
        {
            //标题信息
            MileageSignal mileagesignal = GetMileageSignal();
            if (m_MileageDataOperator != null)
            {
                if (!mileagesignal.IsStoreData())
                {
                    return;
                }
                FileHeadInfo filehead = new FileHeadInfo();
                int headlength = Marshal.SizeOf(typeof(FileHeadInfo));
                byte[] filebyte = new byte[headlength];
                m_MileageDataOperator.ReadHeadData(filebyte, 0, filebyte.Length);
                filehead = ObjectBytesMutualConvert.BytesToObject(filebyte, 0, filebyte.Length, filehead.GetType()) as FileHeadInfo;

                if (filehead != null)
                {
                    //Signal的标题信息
                    if (filehead.IsFlagCorrect())
                    {
                        byte[] filebyte2 = new byte[filehead.GetSignalHeaderSize()];
                        m_MileageDataOperator.ReadHeadData(filebyte2, filehead.GetHeadInfoSize(), filebyte2.Length);
                        SignalHeader MileageHeader = 
                            (SignalHeader)ObjectBytesMutualConvert.BytesToObject(filebyte2, 0,
                                    filebyte2.Length, mileagesignal.GetHeaderType());
                        mileagesignal.SetHeader(MileageHeader);
                    }
                }
            }
        }


        #region 数据相关之信号源初始化操作
        //根据现有的信号状态准备信号处理数学模块，并设置各个源信息的操作平台
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Wipes both operators' data only when asked, after the base preparation has run.
            base.PrepareAlgModule(bDelFileData, bResetSignal);

            if (bDelFileData)
            {
                m_DataOperator.ClearData();
                m_MileageDataOperator.ClearData();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="strDirectory">文件目录路径</param>
        /// <param name="bCreate">true-新建数据文件；false-用文件打开</param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            #region 设置DataOperator的参数

            // Online runs keep no files here, and without outputs there is nothing to bind.
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (this.DesSignals.Count == 0)
            {
                return;
            }

            // The speed output writes through m_DataOperator and every other output through the
            // mileage operator. If any output is null or does not store data, the method returns
            // before opening either file.
            foreach (Signal signal in this.DesSignals)
            {
                if (signal == null || !signal.IsStoreData())
                {
                    return;
                }
                if (signal.GetSignalType() == SpeedSignal.nSignalType)
                {
                    signal.SetDataOperator(m_DataOperator);
                }
                else
                {
                    signal.SetDataOperator(m_MileageDataOperator);
                }
            }

            // Both operators get identical parameters and differ only in file name, so the two
            // files stay aligned in position.
            m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);

            m_MileageDataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            this.m_MileageDataOperator.OpenFile(strDirectory, m_MileageFileName, m_FileSuffix, bCreate, true, true);

            // A new file gets a fresh header written with flag 0; an existing file has its headers
            // read back into the two signals.
            if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
                ReadMileageFileHeader();
            }
            #endregion
        }
        #endregion

        #region 序列化与反序列化的
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Applies every child node through SetValue before the base load runs, so file names,
            // suffix and parameters are set by the time the base class handles the node.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i],                     
                   node.ChildNodes[i].Name, 
                   node.ChildNodes[i].InnerText);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case "FileName":
                    // Each case matches an element name written by SaveAlgorithm, so the two stay
                    // in step. Unknown names are ignored.
                    m_FileName = strValue;
                    break;
                case "XML_MILEAGEFILENAME":
                    m_MileageFileName = strValue;
                    break;
                case "FileSuffix":
                    m_FileSuffix = strValue;
                    break;
                case "SpeedAndMileageParam":
                    // Loads into the existing parameter object instead of creating one.
                    m_SpeedAndMileageParam.LoadAlgParam(node);
                    break;
                case "ListSpeedAndMileageParam":
                    {
                        // Each ListSpeedAndMileageParam node adds one entry, which rebuilds
                        // LstParam in document order.
                        SpeedAndMileageParam param = new SpeedAndMileageParam();
                        param.LoadAlgParam(node);
                        LstParam.Add(param);
                    }
                    break;
                default:
                    break;
            }
        }

       /// <summary>
        /// 保存参数
        /// </summary>
        /// <param name="node"></param>


        public override void SaveAlgorithm(XmlElement node)
        {
            {
                // The main parameters, both file names and the suffix come first, then one node
                // per LstParam entry in list order, then whatever the base class writes.
                XmlElement nodeParam = node.OwnerDocument.CreateElement("SpeedAndMileageParam");
                m_SpeedAndMileageParam.SaveAlgParam(nodeParam);
               node.AppendChild(nodeParam);
            }
            {
                XmlElement nodeFileName = node.OwnerDocument.CreateElement("FileName");
                nodeFileName.InnerText = m_FileName;
                node.AppendChild(nodeFileName);
            }
            {

                XmlElement nodeMileageFileName = node.OwnerDocument.CreateElement("XML_MILEAGEFILENAME");
                nodeMileageFileName.InnerText = m_MileageFileName;
                node.AppendChild(nodeMileageFileName);
            }

            {
                XmlElement nodeFileSuffix = node.OwnerDocument.CreateElement("FileSuffix");
                nodeFileSuffix.InnerText = m_FileSuffix;
                node.AppendChild(nodeFileSuffix);
            }
            {
                foreach (SpeedAndMileageParam param in LstParam)
                {
                    XmlElement nodeParam = node.OwnerDocument.CreateElement("ListSpeedAndMileageParam");
                    param.SaveAlgParam(nodeParam);
                    node.AppendChild(nodeParam);
                }
            }
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 克隆对象
        /// 
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam,string strDirectory,bool bNew)
        {
            // The clone gets the same file names and suffix, so it opens the same speed and
            // mileage files. It gets its own copy of the parameters, and bNew decides whether the
            // files are created or opened.
            SpeedAndMileageAlgorithm clone =(SpeedAndMileageAlgorithm)base.Clone(cloneParentGroup,passparam,strDirectory,bNew);

            clone.m_FileName = m_FileName;
            clone.m_MileageFileName = m_MileageFileName;
            clone.m_FileSuffix = m_FileSuffix;
            clone.m_SpeedAndMileageParam = m_SpeedAndMileageParam.Clone();
            clone.PrepareAlgModule(false, true);                
            clone.CreateOrOpenFile(strDirectory, bNew);
            
            return clone;
        }

        #endregion



        #endregion

        #region 源信号的属性

        //DataOperator的信息初始化
        protected override void InitAttriAndHeader(Signal signal)
        {
            // Gives each output signal its own clone of the parameters in its attributes. Base and
            // mode are also copied into its header, which is what SaveFileHeader writes to disk.
            base.InitAttriAndHeader(signal);

            SpeedSignal speedsignal = signal as SpeedSignal;
            MileageSignal mileagesignal = signal as MileageSignal;
            SpeedAndMileageAttri attri = null;
            SpeedAndMileageHeader speedandmileageheader = null;

            // Mileage is checked first; a signal of neither type gets only the base
            // initialisation.
            if (mileagesignal != null)
            {
                attri = mileagesignal.GetMileageAttri();
                speedandmileageheader = mileagesignal.GetMileageHeader();
            }
            else if (speedsignal != null)
            {
                attri = speedsignal.GetSpeedAttri();
                speedandmileageheader = speedsignal.GetSpeedHeader();
            }

            if (attri != null)
            {
                attri.m_SpeedAndMileageParam = m_SpeedAndMileageParam.Clone();
            }

            if (speedandmileageheader != null)
            {
                speedandmileageheader.m_MileageBase = m_SpeedAndMileageParam.m_MileageBase;
                speedandmileageheader.m_Mode = m_SpeedAndMileageParam.m_Mode;
            }
        }



        #endregion



        #region 信号源的外部接口（初始化、采样数据、停止采样）
        /// <summary>
        /// 采样处理,并初始化数据
        /// </summary>
        /// <param name="sampleinfo">采样信息</param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            // Files are written by the algorithm that GetSaveDataAlgorithm returns, which may not
            // be this instance, so its operators are opened for fast saving and its base seeds the
            // running mileage.
            SpeedAndMileageAlgorithm speedandmilealg = GetSaveDataAlgorithm(false) as SpeedAndMileageAlgorithm;
            if (speedandmilealg != null)
            {
                //速度、里程数据的保存
                speedandmilealg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                speedandmilealg.m_MileageDataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);

                m_mileagebasedata = speedandmilealg.m_SpeedAndMileageParam.m_MileageBase;
            }

            this.IsSampleSaveData = sampleinfo.m_IsSaveData;
            // When a sampling run that saves data starts, the parameter timeline restarts: the
            // list is cleared, the position goes back to 0, and SaveListParam records the current
            // base and mode as the entry at position 0.
            if (this.IsSampleSaveData&&sampleinfo.m_IsSampling)
            {
                LstParam.Clear();
                m_CurrentIndex = 0;
                SaveListParam();
            }
        }

        /// <summary>
        /// 停止采集数据
        /// </summary>
        public override void StopSample()
        {
            // Both files on the saving algorithm are resized to the data written before the base
            // stop runs.
            SpeedAndMileageAlgorithm speedandmilealg = GetSaveDataAlgorithm(false) as SpeedAndMileageAlgorithm;
            if (speedandmilealg != null)
            {
                speedandmilealg.m_DataOperator.ModifyFileLength();
                speedandmilealg.m_MileageDataOperator.ModifyFileLength();
            }

            base.StopSample();
        }
        #endregion
        #endregion

        #region 接收事件更新源信号数据状态

        /// <summary>
        /// 接收到触发刷新数据状态的事件
        /// 举例:速度振动
        /// 1、触发的上游信号类型：振动信号(得到进程下标以及当前数据量信息)
        /// 2、获取数据，获取Key比较Count，不等，则设置进程信息和刷新数据状态
        /// </summary>
        /// <param name="args"></param>
        public override void UpdateDataSource(Object sender, DataChangedEventArgs args)
        {
            try
            {
                // Only runs with a linked source and an output switched on. Any exception inside
                // is swallowed, so a failed batch leaves the outputs without a change event.
                if (!IsExistSourceSignal() || !IsExistStatusOn())
                {
                    return;
                }
                Signal sourceSignal = this.SourceSignals[0];

                //获取数据
                List<DATAPOS> lst = null;
                float[] values = null;
                bool isOver;
                int nSignalIndex = 0;
                bool hasData = m_ProcessData.GetProcessData(sourceSignal, ref values,
                    0, out nSignalIndex, out lst, out isOver, false);

                if (!hasData)
                {
                    return;
                }

                //设置进度信息
                long totalCount = lst[lst.Count - 1].nTotalDataPos + lst[lst.Count - 1].nPerDataCount;
                if (!m_IsOnLineStatus)
                {
                    // In playback the end is cut at the next parameter change, so every value in
                    // the batch uses a single base and mode.
                    totalCount = SetEndPos(lst[lst.Count - 1].nTotalDataPos, totalCount);
                }
                m_ProcessData.SetPosCount(nSignalIndex, totalCount);

              
                float m_Diameter = 1;
                object diameterValue;
                // The source's "RotateMeter" value is read as millimetres and divided by 1000; 500
                // becomes 0.5.
                sourceSignal.GetParamValue("RotateMeter", null, out diameterValue); //直径，毫米
                m_Diameter = (float)diameterValue / 1000; //单位换算

                int nDataOffset = 0;
                for (int i = 0; i < lst.Count; ++i)
                {
                    long lDataPos = lst[i].nTotalDataPos;
                    // Every block is sized from its own count, cut at the common end position, and
                    // nDataOffset moves the read position on by the same amount.
                    int nSaveSize = (int)Math.Min(lst[i].nPerDataCount, totalCount - lDataPos);
                    if (!m_IsOnLineStatus)
                    {
                        // Applies the LstParam entry that covers this block; online runs keep the
                        // current parameters.
                        GetCurrentBlockParam(lDataPos, totalCount);
                    }
                    float[] blockValues = new float[nSaveSize];
                    Array.Copy(values, nDataOffset, blockValues, 0, nSaveSize);
                    // Speed is computed from the raw block and stored at the block's own position,
                    // so the speed data lines up with the source.
                    float[] speed = CalVelocity(m_Diameter, blockValues, nSaveSize);
                    SaveSignalData(GetSpeedSignal(), nSignalIndex, lDataPos,
                      nSaveSize, 0, speed);

                    //计算里程后存储
                    float[] resultspeed = new float[values.Length];

                    // Mileage integrates the raw block values, not the speed just computed, over
                    // the source's sample interval, and continues from m_mileagebasedata.
                    CalMileage(m_mileagebasedata, m_Diameter, blockValues, 1/
                        (sourceSignal.GetSampleFreq()), m_SpeedAndMileageParam.m_Mode,
                        ref resultspeed,nSaveSize);

                    SaveSignalData(GetMileageSignal(),  nSignalIndex, lDataPos,
                    nSaveSize, 0, resultspeed);
                    nDataOffset += nSaveSize;
                }

                // Every output is notified after all blocks are saved, not once per block.
                foreach (Signal signal in m_DesSignals)
                {
                    signal.FireDataChangedEvent(false);
                }
            }
            catch
            {

            }
        }

        //存储信号值
        private void SaveSignalData(Signal signal, int nInstantIndex, long nSavePos, int nSaveSize,
            int nDataOffset, float[] lstresultdata)
        {
            // A null buffer, such as CalMileage gives for fewer than two samples, saves nothing
            // and skips jump handling.
            if (lstresultdata == null)
            {
                return;
            }

            signal.SaveSerialDataToBuffer(nInstantIndex, nSavePos, nSaveSize,
                lstresultdata, nDataOffset, false);

            // Without file storage the reported end position is just position plus count;
            // otherwise it is whatever the file save returns, and online runs pass it to SetCount.
            long lNumber = nSavePos + nSaveSize;
            if (signal.IsStoreData())
            {
                lNumber = SaveData(signal.GetSignalType(),
                             nInstantIndex, nSavePos, nSaveSize, lstresultdata, nDataOffset);
            }
            if (m_IsOnLineStatus)
            {
                SetCount(lNumber);
            }

            DealJumpData(signal, nInstantIndex, nSavePos, nSaveSize, lstresultdata, nDataOffset);
        }

        #region 算法

       
        //计算速度
        private float[] CalVelocity(float m_Diameter, float[] speed,int size)
        {
            float[] result = new float[size];
            for (int i = 0; i < size; i++)
            {
                // Each output scales the raw value by pi, the diameter and fixed factors; with a
                // diameter of 0.5 and a value of 10 the result is pi*0.5*10*3*0.02 ≈ 0.942.
                result[i] = (float)(Math.PI * m_Diameter * speed[i] * 3.0 * 0.02);
            }
            return result;
        }

        //计算里程
        private void CalMileage(double m_mileagebase,float m_Diameter, 
            float[] speed, float delttime, int mode, ref float[] result,int size)
        {
            // Needs at least two samples because each step uses a pair; otherwise result is set to
            // null through ref.
            if (speed.Length < 2 || size < 2)
            {
                result = null;
                return;
            }
            for (int i = 0; i < size - 1; i++)
            {
                // Each step adds a term built from the sum of two neighbouring values times the
                // sample interval. For example, with a diameter of 0.5, values 10 and 10 and an
                // interval of 0.01, the step is pi*3*0.5*20*0.01*0.01/3600 ≈ 2.6e-6.
                double newspeed = Math.PI * 3.0 * m_Diameter * (speed[i] + speed[i + 1]) * delttime * 0.01 / 3600;
                // Mode 0 counts up. Any other mode counts down and stops at zero instead of going
                // negative.
                if (mode == 0)
                {
                    m_mileagebase += newspeed;
                }
                else
                {
                    m_mileagebase -= newspeed;
                    if (m_mileagebase < 0)
                    {
                        m_mileagebase = 0;
                    }
                }
                result[i] = (float)m_mileagebase;
            }
            // There is one step fewer than samples, so the last sample repeats the previous total.
            // That total becomes the starting point for the next block.
            result[size - 1] = result[size - 2];
            m_mileagebasedata = result[size - 1];
        }

         //处理跳变数据。
        protected void DealJumpData(Signal signal, int nInstantIndex, long nPos,
            int nDataCount, float[] lstBuffer, int nDataOffset)
        {
            // Jump detection runs on the same values just buffered, always from offset 0. Found
            // jumps go to the signal's buffer and, if it stores data, to the matching file.
            JUMPDATA[] lstJumpData = signal.GetJumpData().PickJumpData(
                nInstantIndex, nPos, nDataCount, lstBuffer, 0, signal.GetSampleFreq());
            if (lstJumpData == null || lstJumpData.Length == 0)
            {
                return;
            }

            signal.SaveJumpDataToBuffer(lstJumpData);

            if (signal.IsStoreData())
            {
                SaveJumpData(lstJumpData, signal.GetSignalType());
            }
        }

        protected void SaveJumpData(JUMPDATA[] lstJumpData, int nType)
        {
            // The speed type goes to the main file; every other type goes to the mileage file.
            // Nothing is written when there is no saving algorithm.
            SpeedAndMileageAlgorithm speedandmilealg = GetSaveDataAlgorithm(false) as SpeedAndMileageAlgorithm;
            if (speedandmilealg == null)
            {
                return;
            }
            if (nType == SpeedSignal.nSignalType)
            {
                speedandmilealg.m_DataOperator.SaveJumpData(lstJumpData, 0);
            }
            else
            {
                speedandmilealg.m_MileageDataOperator.SaveJumpData(lstJumpData, 0);
            }
        }

       /// <summary>
        /// 存储数据
        /// </summary>
        /// <param name="type"></param>
        /// <param name="instantIndex"></param>
        /// <param name="dataPos"></param>
        /// <param name="perChnCount"></param>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        public long SaveData(int type, int instantIndex, long dataPos,
                                    int perChnCount, float[] buffer, int offset)
        {

            long number=0;
            // Without a saving algorithm nothing is written, and dataPos is returned as the end
            // position.
            SpeedAndMileageAlgorithm algSave = GetSaveDataAlgorithm(false) as SpeedAndMileageAlgorithm;
            if (algSave == null)
            {
                return dataPos;
            }

            // Records the end of the latest save; SaveListParam stamps this position on any
            // parameter change made next.
            this.m_CurrentIndex = dataPos + perChnCount;

            //存
            if (type != SpeedSignal.nSignalType)
            {
                number = algSave.m_MileageDataOperator.SaveSerialData(instantIndex, dataPos, perChnCount, buffer, offset);
            }
            else
            {
                number = algSave.m_DataOperator.SaveSerialData(instantIndex, dataPos, perChnCount, buffer, offset);
            }
            return number;
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public override void CloseFile()
        {
            // The base class closes its files first, then each of the two operators here is closed
            // if it exists.
            base.CloseFile();

            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
            if (m_MileageDataOperator != null)
            {
                m_MileageDataOperator.CloseFile();
            }
        }

        #endregion
        #endregion


        #region 参数之外部对接接口
        public float MileageBaseData
        {
            get { return m_SpeedAndMileageParam.m_MileageBase; }
            set
            {
                // Changes smaller than 1e-07 are ignored. A real change resets the running mileage
                // to the new base and records a timeline entry.
                if (Math.Abs(value - m_SpeedAndMileageParam.m_MileageBase) < 1e-07)
                {
                    return;
                }
                m_SpeedAndMileageParam.m_MileageBase = value;
                m_mileagebasedata = m_SpeedAndMileageParam.m_MileageBase;
                SaveListParam();
            }
        }

        public int ModeData
        {
            get { return m_SpeedAndMileageParam.m_Mode; }
            set
            {
                // Mode changes do not touch the running mileage; integration just continues in the
                // new direction from the current total.
                if (value == m_SpeedAndMileageParam.m_Mode)
                {
                    return;
                }
                m_SpeedAndMileageParam.m_Mode = value;
                SaveListParam();
            }
        }

        /// <summary>
        /// Data position reached by the latest SaveData call, reset to 0 when a saving sample run
        /// starts.
        /// </summary>
        private long m_CurrentIndex;
        //保存列表参数
        private void SaveListParam()
        {
            SpeedAndMileageAlgorithm speedandmilealg = GetSaveDataAlgorithm(false) as SpeedAndMileageAlgorithm;
            // While sampling online with saving on, the change is appended to the saving
            // algorithm's list at the current position. Outside online mode that list is cleared
            // instead. Listeners are notified in both cases.
            if (m_IsOnLineStatus && speedandmilealg != null)
            {
                if (this.IsSampleSaveData)
                {
                    SpeedAndMileageParam param = new SpeedAndMileageParam();
                    param.m_Mode = m_SpeedAndMileageParam.m_Mode;
                    param.m_MileageBase = m_SpeedAndMileageParam.m_MileageBase;
                    param.m_BlockIndex = m_CurrentIndex;
                    speedandmilealg.LstParam.Add(param);
                }
            }
            else if (speedandmilealg != null)
            {
                speedandmilealg.LstParam.Clear();
            }
            FireBaseInfoChangedEvent();
        }

        /// <summary>
        /// Sends the notice through DesSignals[0], treated as the speed signal.
        /// </summary>
        private void FireBaseInfoChangedEvent()
        {
            (this.DesSignals[0] as SpeedSignal).FireBaseInfoChangedEvent();
        }
        
        #region 参数配置调用的外部接口
        /// <summary>
        /// 设置参数的值
        /// </summary>
        /// <param name="strParamID"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool SetParamValue(string strParamID, object value)
        {
            bool bval = false;
            GetSaveDataAlgorithm(false);
            switch (strParamID)
            {
                case "SpeedAndMileageSignalNum":
                    {
                        bval = true;
                        Console.WriteLine("SetSpeedValue:" + value.ToString());

                        // The value is split on ';'. The base is read from the second field and
                        // the mode from the third, and the first field is not read. A field that
                        // fails to parse counts as 0.
                        string[] speed_mileage = value.ToString().Split(';');
                        float mileagebase = 0;
                        float.TryParse(speed_mileage[1], out mileagebase);
                        // Base and mode are compared separately, so changing both at once records
                        // two timeline entries.
                        if (m_SpeedAndMileageParam.m_MileageBase != mileagebase)
                        {
                            m_SpeedAndMileageParam.m_MileageBase = 
                                mileagebase;
                            m_mileagebasedata = m_SpeedAndMileageParam.m_MileageBase;
                            SaveListParam();
                        }
                        int mode = 0;
                        int.TryParse(speed_mileage[2], out mode);
                        if (m_SpeedAndMileageParam.m_Mode != mode)
                        {
                            m_SpeedAndMileageParam.m_Mode = mode;
                            SaveListParam();
                        }
                        break;
                    }
                default:
                    break;
            }

            return bval;
        }

        /// <summary>
        /// 获取参数的值
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="paramobj"></param>
        /// <param name="valueobj"></param>
        /// <returns></returns>
        public override bool GetParamValue(string paramName, 
            object paramobj, out object valueobj)
        {
            bool bRet = false;
            valueobj = null;

            switch (paramName)
            {
                case "SpeedAndMileageSignalNum":
                    {
                        bRet = true;
                        // Answers only when paramobj matches the source's serial number. The reply
                        // is "base;mode", for example "12.5;0". For any other serial the method
                        // still returns true but leaves the value null.
                        if ((SourceSignals[0].GetSerialNumber()).ToString().
                            Equals(paramobj.ToString()))
                        {
                            valueobj =string.Format("{0};{1}",
                                m_SpeedAndMileageParam.m_MileageBase,
                                m_SpeedAndMileageParam.m_Mode);
                            Console.WriteLine("SpeedAndMileage:" + valueobj);
                        }
                        break;
                    }
                default:
                    break;
            }
            return bRet;
        }
        #endregion

        #region 修改的内部函数
        private void GetCurrentBlockParam(long pos, long endpos)
        {
            if (this.LstParam.Count <= 0)
            {
                return;
            }
            // Finds the entry whose segment, from its position up to the next entry's position,
            // holds the whole range [pos, endpos]. For example, with entries at 0 and 1000 the
            // block 0 to 500 takes entry 0.
            for (int i = 0; i < this.LstParam.Count-1; i++)
            {
                if (pos >= LstParam[i].m_BlockIndex)
                {
                    if (endpos <= LstParam[i + 1].m_BlockIndex)
                    {
                        m_SpeedAndMileageParam.m_Mode = LstParam[i].m_Mode;
                        // The running mileage is reset only when the base actually differs, so a
                        // segment that changes only the mode keeps accumulating.
                        if (LstParam[i].m_MileageBase != m_SpeedAndMileageParam.m_MileageBase)
                        {
                            m_SpeedAndMileageParam.m_MileageBase = LstParam[i].m_MileageBase;
                            m_mileagebasedata = m_SpeedAndMileageParam.m_MileageBase;
                        }
                    }
                }
            }
            // A range running past the last entry's position takes the last entry; for example,
            // 1000 to 1500 with entries at 0 and 1000.
            if (endpos > LstParam[this.LstParam.Count-1].m_BlockIndex)
            {
                this.m_SpeedAndMileageParam.m_Mode = this.LstParam[this.LstParam.Count - 1].m_Mode;
                if (this.LstParam[this.LstParam.Count - 1].m_MileageBase != m_SpeedAndMileageParam.m_MileageBase)
                {
                    m_SpeedAndMileageParam.m_MileageBase = this.LstParam[this.LstParam.Count - 1].m_MileageBase;
                    m_mileagebasedata = m_SpeedAndMileageParam.m_MileageBase;
                }
            }
        }

        private long SetEndPos(long startpos,long endpos)
        {
            long len = endpos;

            // Returns the next change position when the range starts inside one segment but ends
            // past its boundary. For example, with entries at 0 and 1000, start 800 and end 1200
            // return 1000. Otherwise endpos is returned unchanged.
            for (int i = 0; i < this.LstParam.Count - 1; i++)
            {
                if (startpos < LstParam[i].m_BlockIndex)
                {
                    continue;
                }
                if (startpos >= LstParam[i + 1].m_BlockIndex)
                {
                    continue;
                }
                if (endpos <= LstParam[i + 1].m_BlockIndex)
                {
                    continue;
                }
                len = LstParam[i + 1].m_BlockIndex;
                break;
            }

            return len;
        }
        #endregion
        #endregion
    }
}
