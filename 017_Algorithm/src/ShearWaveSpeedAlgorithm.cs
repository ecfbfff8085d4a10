/*
 * Turns two source signals into two derived output signals by cutting both inputs into matching
 * windows and passing each window pair to Bosuchuli.bosuchuli. Its two results become one value
 * per window in each output. UpdateDataSource picks the path. With store type 0, SaveSerialData
 * slices continuous data into fixed-length blocks through two OverlapBlockData buffers. Otherwise
 * SaveTrigData feeds a TrigProcessor, and its EventTrig callback handles each triggered window.
 * Both paths write the per-window values into the output buffers, a block-index record into a
 * separate pos file and, when any output stores data, a value pair into the data file. Setters
 * write into m_TrigAlgParam, and PrepareAlg turns those settings into block length and trigger
 * setup before sampling.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;

using ObdeVio;
using PhrasesAnalysis;
using AnalysisInterface;



namespace Algorithm
{
    /// <summary>
    /// Owns a data file and a pos file besides the base data operator. All disk writes go through
    /// whatever GetSaveDataAlgorithm returns, which may be another instance of this class.
    /// </summary>
    public class ShearWaveSpeedAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// LinkSignal uses exactly the first two source signals, matching this count.
        /// </summary>
        public const int InputSignalCount = 2;
        /// <summary>
        /// Registered into m_ExistSignalTypes by the constructor; CreateSignal recognises only this
        /// type.
        /// </summary>
        public static int[] SupportSignalType = new int[] { E_SIGNAL_TYPE.SIGNAL_SHEARWAVE_SPEED };
        /// <summary>
        /// XML element names under which SaveAlgorithm writes the pos file name and suffix and
        /// LoadDHAlgorithm reads them back.
        /// </summary>
        private const string XML_POSFILENAME = "PosFileName";
        private const string XML_POSFILESUFFIX = "PosFileSuffix";

        /// <summary>
        /// Holds every user setting; InitAttriAndHeader copies it into each output signal's
        /// attribute through Clone.
        /// </summary>
        public TrigAlgParam m_TrigAlgParam;
        /// <summary>
        /// 保存的文件数据名
        /// </summary>
        private string m_PosFileName;
        /// <summary>
        /// 保存的文件数据名
        /// </summary>
        private string m_PosFileSuffix;
        /// <summary>
        /// 保存的数据操作类
        /// </summary>
        private SourceDataOperator m_PosOperator;
        /// <summary>
        /// 触发使用的源信号
        /// </summary>
        public Signal m_TrigSignal;
        /// <summary>
        /// 切块数据类(1-2)
        /// </summary>
        private OverlapBlockData m_OverlapBlockData1;
        /// <summary>
        /// 切块数据类(2-1)
        /// </summary>
        private OverlapBlockData m_OverlapBlockData2;
        /// <summary>
        /// 分析单元
        /// </summary>
        private int m_nAnalysisSize;
        /// <summary>
        /// 触发处理器
        /// </summary>
        private TrigProcessor m_TrigProcessor = null;
        private List<DATAPOS> m_lstPos;
        /// <summary>
        /// Position of the latest trigger, set from the event arguments and passed to CalTrigSignal
        /// as the window's sample position.
        /// </summary>
        private long m_TrigPos;

        /// <summary>
        /// Both file names start as fresh GUID strings, so every new instance gets its own data and
        /// pos files until Clone or LoadDHAlgorithm overwrite the names.
        /// </summary>
        public ShearWaveSpeedAlgorithm()
        {
            m_AlgorithmType = ALGORITHM_TYPE.ALG_SHEARWAVE_SPEED;
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".shearwave";
            m_PosFileName = Guid.NewGuid().ToString();
            m_PosFileSuffix = ".pos";

            m_TrigProcessor = new TrigProcessor();
            // Windows that the trigger processor detects come back through
            // m_TrigProcessor_EventTrig, which computes and stores their values.
            m_TrigProcessor.EventTrig += new EventHandler<TrigEventArgs>(m_TrigProcessor_EventTrig);

            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_PosOperator = new SourceDataOperator();
            // The header size must be set before CreateOrOpenFile opens the pos file.
            m_PosOperator.SetFileHeadSize(4096);
            m_TrigAlgParam = new TrigAlgParam();
            m_OverlapBlockData1 = new OverlapBlockData();
            m_OverlapBlockData2 = new OverlapBlockData();
            m_lstPos = new List<DATAPOS>();
        }

        public int GetStoreType()
        {
            return m_TrigAlgParam.m_nStoreType;
        }

        /// <summary>
        /// Like each setter below, stores the value in m_TrigAlgParam and then calls
        /// AllParamSignalFileReset from the base class.
        /// </summary>
        public void SetStoreType(int nStoreType)
        {
            m_TrigAlgParam.m_nStoreType = nStoreType;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// m_nTime times the output sample frequency gives the block length in samples, e.g. 0.5 at
        /// 1000 Hz gives 500 samples in PrepareAlg.
        /// </summary>
        public float GetTime()
        {
            return m_TrigAlgParam.m_nTime;
        }
        public void SetTime(float time)
        {
            m_TrigAlgParam.m_nTime = time;
            AllParamSignalFileReset();
        }

        public int GetTrigType()
        {
            return m_TrigAlgParam.m_nTrigType;
        }
        public void SetTrigType(int nTrigType)
        {
            m_TrigAlgParam.m_nTrigType = nTrigType;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Type and serial number are kept in the parameters so the trigger signal can be looked up
        /// again after loading or cloning; a null signal would throw on GetSignalType.
        /// </summary>
        public void SetTrigSignal(Signal signal)
        {
            m_TrigSignal = signal;
            m_TrigAlgParam.m_nSourceSignalType = signal.GetSignalType();
            m_TrigAlgParam.m_strSourceSignalSerialNumber = signal.GetSerialNumber();
            AllParamSignalFileReset();
        }

        public Signal GetTrigSignal()
        {
            return m_TrigSignal;
        }

        /// <summary>
        /// The level is a percentage of the trigger signal's FullValue parameter; SetTrigParam
        /// divides it by 100.
        /// </summary>
        public void SetTrigLevel(float fltTrigLevel)
        {
            m_TrigAlgParam.m_fltTrigLevel = fltTrigLevel;
            AllParamSignalFileReset();
        }
        public float GetTrigLevel()
        {
            return m_TrigAlgParam.m_fltTrigLevel;
        }

        public bool IsNegativeTrig()
        {
            return m_TrigAlgParam.m_bNegativeTrig;
        }

        /// <summary>
        /// This flag also decides the sign of the delay count that SetTrigParam passes on.
        /// </summary>
        public void SetNegativeTrig(bool bNegative)
        {
            m_TrigAlgParam.m_bNegativeTrig = bNegative;
            base.AllParamSignalFileReset();
        }

        public int GetDelayCount()
        {
            return m_TrigAlgParam.m_nDelayCount;
        }
        /// <summary>
        /// SetTrigParam passes this count to the trigger processor negated unless negative
        /// triggering is set.
        /// </summary>
        public void SetDelayCount(int nDelayCount)
        {
            m_TrigAlgParam.m_nDelayCount = nDelayCount;
            AllParamSignalFileReset();
        }

        //设置深度

        public void SetDepth(float ndepth)
        {
            // Depth is passed to Bosuchuli.bosuchuli on both the continuous and the triggered
            // path.
            m_TrigAlgParam.m_nDepth = ndepth;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// The list is stored on the parameter object as given.
        /// </summary>
        public void SetRockProperty(List<RockPropertyParam> lstParam)
        {
            this.m_TrigAlgParam.m_lstRockParam = lstParam;
            base.AllParamSignalFileReset();
        }

        /// <summary>
        /// The trigger signal and parameters must be copied before PrepareAlgModule, because
        /// PrepareAlg reads both. The clone keeps the same file names, so it opens this instance's
        /// data and pos files in strDirectory.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            ShearWaveSpeedAlgorithm tmp = (ShearWaveSpeedAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            tmp.m_TrigSignal = this.m_TrigSignal;
            tmp.m_TrigAlgParam = this.m_TrigAlgParam.Clone();
            tmp.m_FileName = this.m_FileName;
            tmp.m_FileSuffix = this.m_FileSuffix;
            tmp.m_PosFileName = this.m_PosFileName;
            tmp.m_PosFileSuffix = this.m_PosFileSuffix;
            tmp.PrepareAlgModule(false, true);
            tmp.CreateOrOpenFile(strDirectory, bNew);
            return tmp;
        }

        /// <summary>
        /// Names and parameters are read before base.LoadDHAlgorithm runs, so the base load already
        /// sees them. If the TrigAlgParam element is absent, the constructor defaults stay.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            ObdeVio.ExtFun.GetValue(node, ("FileName"), ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, ("FileSuffix"), ref m_FileSuffix);

            ObdeVio.ExtFun.GetValue(node, XML_POSFILENAME, ref m_PosFileName);
            ObdeVio.ExtFun.GetValue(node, XML_POSFILESUFFIX, ref m_PosFileSuffix);
            XmlNode xn = node.SelectSingleNode("TrigAlgParam");
            if (xn != null)
            {
                m_TrigAlgParam.ReadAlgParamEx(xn);
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// Writes the same element names that LoadDHAlgorithm reads, with parameters nested under a
        /// TrigAlgParam child element.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, ("FileName"), m_FileName);
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ObdeVio.ExtFun.AddChild(node, XML_POSFILENAME, m_PosFileName);
            ObdeVio.ExtFun.AddChild(node, XML_POSFILESUFFIX, m_PosFileSuffix);

            XmlElement trignode = node.OwnerDocument.CreateElement("TrigAlgParam");

            m_TrigAlgParam.SaveAlgParamEx(trignode);
            node.AppendChild(trignode);
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// Re-resolves the trigger signal from the stored type and serial number after opening; it
        /// always reports success.
        /// </summary>
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            base.RepalceSourceSignalAfterOpenRun(ifind);
            m_TrigSignal = ifind.FindSignal(m_TrigAlgParam.m_nSourceSignalType, m_TrigAlgParam.m_strSourceSignalSerialNumber);
            return true;
        }

        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {

            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            m_TrigSignal = Signal.FindSignal(m_TrigAlgParam.m_nSourceSignalType, m_TrigAlgParam.m_strSourceSignalSerialNumber, iFind, sourceTimeAnalysis, desTimeAnalysis);
            return true;
        }

        /// <summary>
        /// The trigger signal is replaced only when a serial number is stored and the dictionary
        /// holds it; otherwise the old reference stays.
        /// </summary>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);
            if (!string.IsNullOrEmpty(this.m_TrigAlgParam.m_strSourceSignalSerialNumber) && dictionary.ContainsKey(this.m_TrigAlgParam.m_strSourceSignalSerialNumber))
            {
                this.m_TrigSignal = dictionary[this.m_TrigAlgParam.m_strSourceSignalSerialNumber];
            }
        }

        /// <summary>
        /// After the base swaps signals, the stored type and serial number are refreshed from the
        /// current trigger signal so that a later save records it.
        /// </summary>
        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            if (this.m_TrigSignal != null)
            {
                this.m_TrigAlgParam.m_nSourceSignalType = m_TrigSignal.GetSignalType();
                this.m_TrigAlgParam.m_strSourceSignalSerialNumber = this.m_TrigSignal.GetSerialNumber();
            }
        }

        /// <summary>
        /// 创建剪切波速信号
        /// </summary>
        /// <param name="sourcesignal"></param>
        /// <returns></returns>
        public Signal CreateShearSignal(Signal sourcesignal,int index=0)
        {
            ShearWaveSpeedSignal ss = new ShearWaveSpeedSignal();
            string namenum = String.Empty;
            if (index == 0)
            {
                namenum = "_Vs";
            }
            else if (index == 1)
            {
                namenum = "_Vv";
            }
            // m_nDataType is what CalSignal and CalTrigSignal switch on to choose which result an
            // output receives.
            ss.GetShearWaveSpeedAttri().m_nDataType = index;
            if (sourcesignal != null)
            {

                string name = sourcesignal.GetName() + namenum;
                ss.ChangeSignalName(name);
                ss.InitSignal(sourcesignal);
            }
            InitAttriAndHeader(ss);
            InitSignal(ss);
            AddDesSignal(ss);

            return ss;
        }

        /// <summary>
        /// 根据输入信号创建输出信号
        /// </summary>
        /// <param name="sourceSignals"></param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // Fewer than two sources leaves everything as it is and returns the current outputs.
            if (sourceSignals == null || sourceSignals.Length <= 1)
                return m_DesSignals;

            // Clearing the algorithm first means relinking replaces the previous sources and
            // outputs instead of adding to them; sources beyond the second are ignored.
            base.DelAlgorithm();

            base.AddSourceSignal(sourceSignals[0]);
            base.AddSourceSignal(sourceSignals[1]);

            // Both outputs take their name from the first source.
            CreateShearSignal(sourceSignals[0], 0);
            CreateShearSignal(sourceSignals[0], 1);
            // Must follow output creation, because PrepareAlg reads the first output's sample rate
            // and CreateOrOpenFile does nothing without outputs.
            PrepareAlgModule(false, true);
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }

            return m_DesSignals;

        }


        /// <summary>
        /// 保存采样数据
        /// </summary>
        /// <returns></returns>
        private bool IsStoreData()
        {
            foreach (Signal item in DesSignals)
            {
                if (item.IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 初始化属性
        /// </summary>
        /// <param name="signal"></param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            // After the base setup, a shear-wave output gets its own copy of the current
            // parameters, and FireBlockSizeChanged tells listeners that its block layout may
            // differ.
            if (signal == null) return;
            base.InitAttriAndHeader(signal);
            ShearWaveSpeedSignal tmp = signal as ShearWaveSpeedSignal;
            if (tmp != null)
            {
                ShearWaveSpeedAttri attri = tmp.GetShearWaveSpeedAttri();
                attri.m_Param = m_TrigAlgParam.Clone();

                signal.FireBlockSizeChanged();
            }
        }
        /// <summary>
        /// 准备采样，通知每个算法相关信号和参数信息
        /// </summary>
        /// <param name="sampleinfo"></param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // The base runs first, then PrepareAlg resets both block buffers and the trigger
            // processor so a new run starts from position zero.
            base.PrepareSample(sampleinfo);
            PrepareAlg();

            ShearWaveSpeedAlgorithm re_saveDataAlg = GetSaveDataAlgorithm(false) as ShearWaveSpeedAlgorithm;
            if (re_saveDataAlg != null)
            {
                // Files are opened on the saving algorithm rather than on this one; the pos file
                // is cleared before it is reopened for fast saving.
                re_saveDataAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);//打开源文件存储准备
                re_saveDataAlg.m_PosOperator.ClearData();
                re_saveDataAlg.m_PosOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);//打开pos文件存储准备
            }
        }

        /// <summary>
        /// 准备算法
        /// </summary>
        private void PrepareAlg()
        {
            // When no output exists yet, 1000 is used as the sample frequency.
            float sampleFreq = 1000;//default;
            if (m_DesSignals.Count > 0)
                sampleFreq = m_DesSignals[0].GetSampleFreq();
            // The cast truncates, e.g. 0.25 × 2000 = 500, and 0.0015 × 1000 = 1.5 becomes 1.
            int temp = (int)(m_TrigAlgParam.m_nTime * sampleFreq);
            m_nAnalysisSize = temp;

            // Both buffers always get the same block length; only the third SetWrapInfo argument
            // differs between online and offline mode.
            if (m_IsOnLineStatus)
            {
                m_OverlapBlockData1.SetWrapInfo(temp, 0, 10);
                m_OverlapBlockData2.SetWrapInfo(temp, 0, 10);
            }
            else
            {
                m_OverlapBlockData1.SetWrapInfo(temp, 0, 0);
                m_OverlapBlockData2.SetWrapInfo(temp, 0, 0);
            }
            m_OverlapBlockData1.ReSet();
            m_OverlapBlockData2.ReSet();

            // Must come after m_nAnalysisSize is set, because SetTrigParam passes it as the
            // trigger window length.
            SetTrigParam();
            m_TrigProcessor.Reset();
        }

        /// <summary>
        /// 设置信号文件名和数据操作类
        /// </summary>
        /// <param name="bDelFileData"></param>
        /// <param name="bResetSignal"></param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Block length and trigger setup are refreshed before the base prepares signals and
            // operators. When bDelFileData is set, both files are then emptied.
            PrepareAlg();
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
                m_PosOperator.ClearData();
            }
        }

        /// <summary>
        /// 删除信号
        /// </summary>
        public override void DelAllFile()
        {
            // Deletes the data file and the pos file before the base removes the rest.
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }

            if (m_PosOperator != null)
            {
                m_PosOperator.DelFile();
            }

            base.DelAllFile();
        }

        /// <summary>
        /// 保存数据文件信息
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // The header is written only when a data operator exists and the first output is a
            // shear-wave signal that stores data.
            if (m_DataOperator == null)
                return;
            if (base.DesSignals.Count == 0)
                return;

            ShearWaveSpeedSignal ssws = base.DesSignals[0] as ShearWaveSpeedSignal;
            if (ssws == null)
                return;
            if (!ssws.IsStoreData())
                return;

            byte[] headbuffer = null;
            byte[] signalheader;
            FileHeadInfo headinfo;
            headinfo = new FileHeadInfo();
            // The layout is a FileHeadInfo block at offset 0 followed at once by the first
            // output's signal header. The flag is 0 on creation and 1 from StopSample.
            headinfo.SetSignalHeaderSize(1, Marshal.SizeOf(ssws.GetHeaderType()), bCorectSaveFlag);
            headbuffer = ObjectBytesMutualConvert.ObjectToBytes(headinfo);
            m_DataOperator.WriteHeadData(0, headbuffer, 0, headbuffer.Length);
            signalheader = ObjectBytesMutualConvert.ObjectToBytes(ssws.GetHeader());
            m_DataOperator.WriteHeadData(headbuffer.Length, signalheader, 0, signalheader.Length);
        }

        /// <summary>
        /// 读文件头数据信息
        /// </summary>
        private void ReadFileHeader()
        {
            // Mirrors SaveFileHeader and returns early under the same conditions.
            if (m_DataOperator == null) return;
            if (base.DesSignals.Count == 0) return;

            ShearWaveSpeedSignal ssws = base.DesSignals[0] as ShearWaveSpeedSignal;
            if (ssws == null)
                return;
            if (!ssws.IsStoreData())
                return;

            FileHeadInfo headinfo = new FileHeadInfo();
            byte[] headinfobuf = null;
            byte[] headerbuf = null;
            int headerBufSize;

            headerBufSize = Marshal.SizeOf(typeof(FileHeadInfo));
            headinfobuf = new byte[headerBufSize];
            m_DataOperator.ReadHeadData(headinfobuf, 0, headinfobuf.Length);
            headinfo = ObjectBytesMutualConvert.BytesToObject(headinfobuf, 0, headinfobuf.Length, headinfo.GetType()) as FileHeadInfo;
            // A header with an incorrect flag is ignored, leaving the output's current header in
            // place.
            if (headinfo == null || !headinfo.IsFlagCorrect())
                return;

            headerbuf = new byte[headinfo.GetSignalHeaderSize()];
            // The signal header begins where FileHeadInfo says its own block ends, and only the
            // first output receives it.
            m_DataOperator.ReadHeadData(headerbuf, headinfo.GetHeadInfoSize(), headerbuf.Length);
            SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(headerbuf, 0, headerbuf.Length, ssws.GetHeaderType());
            ssws.SetHeader(header);


        }


        /// <summary>
        /// 创建或打开文件
        /// </summary>
        /// <param name="strDirectory">目录名</param>
        /// <param name="bCreate">是否新创建</param>
        /// <returns></returns>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // In online mode no files are opened here.
            if (m_IsOnLineStatus)
                return;

            if (base.DesSignals.Count == 0) return;

            // Both operators share the collection, block size and sample rate; they differ in the
            // fifth SetParam argument and in one OpenFile flag.
            m_DataOperator.SetParam(m_SampleDataCollect, 4,
                GetInstantBlockSize(), GetSampleFreq(), 2, 0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);

            m_PosOperator.SetParam(m_SampleDataCollect, 4,
                GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_PosOperator.OpenFile(strDirectory, m_PosFileName, m_PosFileSuffix, bCreate, false, true);

            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                Signal item = base.DesSignals[i];
                if (item == null)
                    continue;

                // Every output writes through the same data operator and reads positions through
                // the same pos operator.
                base.DesSignals[i].SetDataOperator(m_DataOperator);
                ShearWaveSpeedSignal t = base.DesSignals[i] as ShearWaveSpeedSignal;
                t.SetPosOperator(m_PosOperator);
            }

            // A new file gets a header with flag 0, while an existing file has its header read
            // back into the first output.
            if (bCreate)
                SaveFileHeader(0);
            else ReadFileHeader();
        }

        /// <summary>
        /// 创建信号
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public override Signal CreateSignal(int _type)
        {

            Signal s = null;

            // Only the shear-wave type is handled; any other type returns null.
            if (_type == E_SIGNAL_TYPE.SIGNAL_SHEARWAVE_SPEED)
            {
                s = CreateShearSignal(null, _type);
            }


            return s;
        }

        /// <summary>
        /// 关闭信号
        /// </summary>
        public override void CloseFile()
        {
            // The base closes first, then the data and pos files.
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
            if (m_PosOperator != null)
            {
                m_PosOperator.CloseFile();
            }
        }

        /// <summary>
        ///修改各个信号的保存状态
        /// </summary>
        /// <param name="lstSignalSerialNumber"></param>
        /// <param name="bSaveFile"></param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // The serial list is not consulted. Turning saving on recreates both files from
            // scratch, and turning it off deletes both.
            if (bSaveFile)
            {
                CreateOrOpenFile(m_AlgDir, true);

            }
            else
            {
                m_DataOperator.DelFile();
                m_PosOperator.DelFile();
            }

        }

        /// <summary>
        /// 是否保存
        /// </summary>
        /// <returns></returns>
        protected bool IsStore()
        {
            // Same test as IsStoreData: true if any output stores data.
            foreach (Signal item in this.DesSignals)
            {
                if (item.IsStoreData() == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///保存位置数据
        /// </summary>
        /// <param name="instantIndex"></param>
        /// <param name="pos"></param>
        /// <param name="buffer"></param>
        /// <param name="bytesCount"></param>
        private void SavePos(int instantIndex, long pos, byte[] buffer, int bytesCount)
        {
            // Does nothing when there is no saving algorithm; otherwise the record goes to that
            // algorithm's pos file.
            ShearWaveSpeedAlgorithm savealg = GetSaveDataAlgorithm(false) as ShearWaveSpeedAlgorithm;
            if (savealg == null)
                return;

            savealg.m_PosOperator.SaveStaticData(instantIndex, pos, buffer, 0, bytesCount);

        }

        public override void StopSample()
        {
            // The header is rewritten with flag 1 and both file lengths are corrected before the
            // base stops sampling.
            ShearWaveSpeedAlgorithm savealg = GetSaveDataAlgorithm(false) as ShearWaveSpeedAlgorithm;
            if (savealg != null)
            {
                savealg.SaveFileHeader(1);
                savealg.m_DataOperator.ModifyFileLength();
                savealg.m_PosOperator.ModifyFileLength();
            }
            base.StopSample();
        }

        /// <summary>
        /// 原始数据更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Events from non-source signals are ignored, as are events when the sources' sample
            // rates differ.
            if (!IsExistSourceSignal(args.datachangesignal) || !IsAllSourceSignalFreqSame())
                return;
            try
            {
                if (m_TrigAlgParam.m_nStoreType == 0)
                {
                    // Only updates of the first source start processing; the second source's data
                    // is read alongside it at that point.
                    if (args.datachangesignal.GetSerialNumber() == SourceSignals[0].GetSerialNumber())
                    {
                        SaveSerialData();
                    }
                }
                else
                {
                    Signal sig = GetTrigSignal();
                    if (sig != null)
                    {
                        if (args.datachangesignal.GetSerialNumber() == SourceSignals[0].GetSerialNumber())
                        {
                            // The triggered path runs only while a trigger signal is set.
                            SaveTrigData();
                        }
                    }
                }

            }
            catch { }
        }
        /// <summary>
        /// 根据序号查找源信号
        /// </summary>
        /// <param name="sSerNum"></param>
        /// <returns></returns>
        private Signal FindSignalByNum(string sSerNum)
        {
            // Linear search returning the first source with the given serial number, or null.
            foreach (Signal item in SourceSignals)
            {
                if (item.GetSerialNumber() == sSerNum)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// 保存序时数据
        /// </summary>
        private void SaveTrigData()
        {
               // Hands buffered data to the trigger processor; any trigger it finds is reported
               // through m_TrigProcessor_EventTrig.
               m_TrigProcessor.DelData(true);
        }

        /// <summary>
        /// 保存序时数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_TrigProcessor_EventTrig(object sender, TrigEventArgs e)
        {
            float tl, ww;
            // The sample rate always comes from the first source, even when the triggered windows
            // came from another signal.
            float sampleFreq = SourceSignals[0].GetSampleFreq();
            m_TrigPos = e.m_TrigPos;
            float[] v0 = e.m_TrigData[0];
            float[] v1 = e.m_TrigData[1];
            // Builds an n×4 matrix with the first source's window in column 0 and the second's in
            // column 3. Columns 1 and 2 stay zero, and v1 must be at least as long as v0.
            float[,] vv3 = new float[v0.Length, 4];
            for (int i = 0; i < v0.Length; i++)
            {
                vv3[i, 0] = v0[i];
                vv3[i, 3] = v1[i];
            }
            tl = 0;
            ww = 0;
            Bosuchuli.bosuchuli(vv3, ref tl, ref ww, sampleFreq, m_TrigAlgParam.m_nDepth,
                m_TrigAlgParam.GetRatio());
            // tl goes to the vv parameter and ww to vs. The instant index is always 0 on this
            // path.
            CalTrigSignal(0, tl, ww, e.m_BlockIndex, m_TrigPos);   //计算序时信息

            foreach (Signal item in m_DesSignals)
            {
                item.FireDataChangedEvent(false);
            }
        }

        /// <summary>
        /// 设置触发算法参数
        /// </summary>
        /// <returns></returns>
        private void SetTrigParam()
        {
            // Setup is skipped when no trigger signal is set or it has no FullValue parameter,
            // leaving the processor's previous settings.
            if (m_TrigSignal == null)
                return ;

            int nDelayCount = GetDelayCount();
    
            object value = new object();
            m_TrigSignal.GetParamValue("FullValue", null, out value);
   
            if (value == null)
                return ;
            if (!IsNegativeTrig())
            {
                // e.g. delay 100 with positive triggering becomes -100.
                nDelayCount = -nDelayCount;
            }

            float vFullValue = ObdeVio.ExtFun.ToFloat(value.ToString());
            float thresold = GetTrigLevel();
            // e.g. a FullValue of 10 and a level of 20 give a threshold of 2.0.
            float dValue = vFullValue * (thresold / 100.0F);

            m_TrigProcessor.SetDealAllData(true);
            m_TrigProcessor.SetParam(m_TrigSignal, SourceSignals, m_nAnalysisSize, nDelayCount, dValue, null);
        }

        /// <summary>
        /// 计算序时波形
        /// </summary>
        /// <param name="nCheckInstantIndex"></param>
        /// <param name="vv"></param>
        /// <param name="vs"></param>
        /// <param name="nBlockIndex"></param>
        /// <param name="xdatapos"></param>
        private void CalTrigSignal(int nCheckInstantIndex, float vv, float vs, int nBlockIndex, long xdatapos)
        {
            // The point's time is the trigger position divided by each output's sample rate, e.g.
            // 5000 at 1000 Hz gives 5.
            int nIndex = nBlockIndex;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                ShearWaveSpeedSignal ss = m_DesSignals[i] as ShearWaveSpeedSignal;
                int nType = ss.GetShearWaveSpeedAttri().m_nDataType;
                if (nType == 0)
                {
                    ss.SaveStatDataToBuffer(nCheckInstantIndex, nIndex, vs, xdatapos / ss.GetSampleFreq(), null, false);
                }
                else if (nType == 1)
                {
                    ss.SaveStatDataToBuffer(nCheckInstantIndex, nIndex, vv, xdatapos / ss.GetSampleFreq(), null, false);
                }
            }

            byte[] saveindexdata = BitConverter.GetBytes(nBlockIndex);
            // The pos record stores the sample position as uint, with the 4-byte block index as
            // payload.
            SavePos(nCheckInstantIndex, (uint)xdatapos, saveindexdata, saveindexdata.Length);
            if (IsStore())
            {
                // The data file record holds vs first, then vv.
                float[] s = new float[2];
                s[0] = vs;
                s[1] = vv;
                byte[] buffer = ConvertfloatTobyte(s, s.Length, 0);
                this.SaveData(nIndex, 1, buffer);
            }
        }

        /// <summary>
        /// 保存连续数据
        /// </summary>
        private void SaveSerialData()
        {
            int nSourceCount = 0;
            bool bSync;
            // GetSyncPos returns the ranges present in all sources. SetPosCount then marks data as
            // consumed up to the end of the last range, e.g. total position 3000 plus count 500
            // gives 3500.
            List<DATAPOS> lstPos = m_ProcessData.GetSyncPos(SourceSignals, out nSourceCount, out bSync);
            if (lstPos.Count == 0)
                return;

            m_ProcessData.SetPosCount(nSourceCount, lstPos[lstPos.Count - 1].nTotalDataPos +
                lstPos[lstPos.Count - 1].nPerDataCount);

            float[] pData0 = null, pData1 = null, pTimeData = null;
            long nPosLenth;
            long nKeyWord;
            for (int i = 0; i < lstPos.Count; i++)//并行处理模式
            {
                pData0 = null;
                pData1 = null;
                pTimeData = null;
                nPosLenth = SourceSignals[0].ReadSerialDataFromBuffer(nSourceCount, lstPos[i].nTotalDataPos,
                    lstPos[i].nPerDataCount, ref pData0, ref pTimeData, false);
                nKeyWord = SourceSignals[1].ReadSerialDataFromBuffer(nSourceCount, lstPos[i].nTotalDataPos,
                    lstPos[i].nPerDataCount, ref pData1, ref pTimeData, false);
                // A range is skipped when the two sources returned different lengths or fewer
                // samples than the range asks for.
                if (nPosLenth != nKeyWord || nKeyWord != lstPos[i].nPerDataCount)
                    continue;

                int nBlockCount1 = m_OverlapBlockData1.FillData(lstPos[i].nTotalDataPos, pData0, pData0.Length, 0);
                int nBlockCount = m_OverlapBlockData2.FillData(lstPos[i].nTotalDataPos, pData1, pData0.Length, 0);
                // Blocks are processed only when both buffers completed the same nonzero number of
                // blocks in this fill.
                if (nBlockCount1 != nBlockCount || nBlockCount1 == 0)
                    continue;

                int nStartBlockIndex = m_OverlapBlockData1.GetStartBlockIndex();
                List<float[]> listData1 = m_OverlapBlockData1.GetProcessBlockData();
                List<float[]> listData2 = m_OverlapBlockData2.GetProcessBlockData();
                int k = 0;
                // Each completed block pair is laid out in columns 0 and 3, like the triggered
                // path, and numbered from the first buffer's start index.
                for (int j = 0; j < nBlockCount; j++)
                {
                    float[] tmp1 = listData1[j];
                    float[] tmp2 = listData2[j];
                    float[,] vv3 = new float[tmp1.Length, 4];
                    for (k = 0; k < tmp1.Length; k++)
                    {
                        vv3[k, 0] = tmp1[k];
                        vv3[k, 3] = tmp2[k];
                    }
                    float tl = 0f;
                    float ww = 0f;
                    Bosuchuli.bosuchuli(vv3, ref tl, ref ww, SourceSignals[0].GetSampleFreq(), m_TrigAlgParam.m_nDepth,
                        m_TrigAlgParam.GetRatio());
                    CalSignal(nSourceCount, tl, ww, nStartBlockIndex + j);

                }
            }

            // Listeners are notified once, after all ranges are processed.
            foreach (Signal item in m_DesSignals)
            {
                item.FireDataChangedEvent(false);
            }
        }

        /// <summary>
        /// The timestamp is block index × block length ÷ sample rate, e.g. block 3 with 500 samples
        /// at 1000 Hz gives 1500 samples, or 1.5.
        /// </summary>
        private void CalSignal(int nCheckInstantIndex, float vv, float vs, int nBlockIndex)
        {
            int nBufferIndex = nBlockIndex;
            int nAnalyIndex = nBufferIndex * m_nAnalysisSize;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                ShearWaveSpeedSignal ss = m_DesSignals[i] as ShearWaveSpeedSignal;
                int nType = ss.GetShearWaveSpeedAttri().m_nDataType;
                if (nType == 0)
                {
                    ss.SaveStatDataToBuffer(nCheckInstantIndex, nBufferIndex, vs, nAnalyIndex / ss.GetSampleFreq(), null, false);
                }
                else if (nType == 1)
                {
                    ss.SaveStatDataToBuffer(nCheckInstantIndex, nBufferIndex, vv, nAnalyIndex / ss.GetSampleFreq(), null, false);
                }
            }
            byte[] indexdata = BitConverter.GetBytes(nBufferIndex);
            // As in CalTrigSignal, the pos record holds the sample position as uint, with the
            // block index as payload.
            SavePos(nCheckInstantIndex, (uint)nAnalyIndex, indexdata, indexdata.Length);
            if (IsStore())
            {
                float[] a = new float[2];
                a[0] = vs;
                a[1] = vv;
                byte[] savedata;
                savedata = ConvertfloatTobyte(a, a.Length, 0);
                SaveData(nBufferIndex, 1, savedata);
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="nBlockIndex">数据索引</param>
        /// <param name="nPerChnCount">源信号的块数</param>
        /// <param name="buffer">数据</param>
        /// <returns></returns>
        public long SaveData(int nBlockIndex, int nPerChnCount, byte[] buffer)
        {
            // Returns 0 when there is no saving algorithm. Otherwise it returns the position that
            // the saving algorithm's data operator reports for the record.
            ShearWaveSpeedAlgorithm savealg = GetSaveDataAlgorithm(false) as ShearWaveSpeedAlgorithm;
            if (savealg == null)
                return 0;
            long pos = savealg.m_DataOperator.SaveStatData(nBlockIndex, nPerChnCount, buffer);
            return pos;
        }
    }
}
