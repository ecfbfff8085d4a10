/*
 * Turns one source signal into two derived outputs: an envelope waveform and its line spectrum,
 * each with its own data file handled by a separate SourceDataOperator. LinkSignal takes the first
 * source, creates the wave output and then the line output, prepares EnvelopeMath and the overlap
 * buffer, and creates both files when offline. During processing, UpdateDataSource cuts source
 * data into blocks and computes an envelope for each block. It then removes DC, windows and FFTs
 * that envelope into amplitudes, and writes both results into the signals' buffers and, if
 * storing, into the files. File names and EnvelopeParam are persisted through XML, and each
 * parameter setter triggers AllParamSignalFileReset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Resources;
using System.Runtime.InteropServices;
using ObdeVio;
using DHCompute;
using TalveDor;

namespace Algorithm
{    
    /// <summary>
    /// 包络算法
    /// </summary>
    public class EnvelopeAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// 波形文件名节点
        /// </summary>
        public const string XML_WAVENAME = "EnvelopeWaveName";
        /// <summary>
        /// 波形文件扩展名节点
        /// </summary>
        public const string XML_WAVESUFFIX = "EnvelopeWaveSuffix";
        /// <summary>
        /// 线谱文件名节点
        /// </summary>
        public const string XML_LINENAME = "EnvelopeLineName";
        /// <summary>
        /// 线谱文件扩展名节点
        /// </summary>
        public const string XML_LINESUFFIX = "EnvelopeLineSuffix";
        /// <summary>
        /// 包络波形信号类型
        /// </summary>
        private const int SIGTYPE_ENVELOPE_WAVE = 168;
        /// <summary>
        /// 包络线谱信号类型
        /// </summary>
        private const int SIGTYPE_ENVELOPE_LINE = 169;
        /// <summary>
        /// 支持信号类型
        /// </summary>
        public static int []SupportSignalType ={SIGTYPE_ENVELOPE_WAVE, SIGTYPE_ENVELOPE_LINE};
        
        /// <summary>
        /// 波形数据操作器
        /// </summary>
        private SourceDataOperator m_DataOperatorWave;
        /// <summary>
        /// 线谱数据操作器
        /// </summary>
        private SourceDataOperator m_DataOperatorLine;
        /// <summary>
        /// 包络数据操作器
        /// </summary>
        private OverlapBlockData m_EnvelopeData;

        /// <summary>
        /// 包络参数
        /// </summary>
        public EnvelopeParam m_EnvelopeParam;
        /// <summary>
        /// 包络算法
        /// </summary>
        private EnvelopeMath m_Math;
        /// <summary>
        /// 包络波形文件名
        /// </summary>
        string m_strWaveFileName;
        /// <summary>
        /// 包络波形文件名后缀
        /// </summary>
        string m_strWaveFileSuffix;
        /// <summary>
        /// 包络线谱文件名
        /// </summary>
        string m_strLineFileName;
        /// <summary>
        /// 包络线谱文件名后缀
        /// </summary>
        string m_strLineFileSuffix;
        
        /// <summary>
        /// 频谱数据
        /// </summary>
        private fcomplex[] m_aSpec;
        /// <summary>
        /// FFT算法使用的参数
        /// </summary>
        public FFTAlgParam m_FFTAlgParam;
        /// <summary>
        /// FFT算法
        /// </summary>
        private FFT m_FFT;
        /// <summary>
        /// 加窗使用的类
        /// </summary>
        private AddWindow m_AddWindow;
        /// <summary>
        /// 构造函数
        /// </summary>
        // the base constructor already made the list of the source types; nothing more is wired here
        private void InitExistSignalEvent() { }
        /// <summary>
        /// Gives each new instance GUID-based wave and line file names, which LoadDHAlgorithm
        /// replaces with stored names when a saved algorithm is opened. The 4 KB head size reserves
        /// room in each file for the FileHeadInfo plus SignalHeader that SaveFileHeader writes at
        /// the start.
        /// </summary>
        public EnvelopeAlgorithm():base()
        {
            m_EnvelopeData = new OverlapBlockData();            
            m_aSpec = new fcomplex[0];
            InitExistSignalEvent();
            m_AlgorithmType = 34;
            // Registers the two output types (wave and line) as the types this algorithm can
            // produce.
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_DataOperatorWave = new SourceDataOperator();
            m_DataOperatorLine = new SourceDataOperator();
            m_EnvelopeParam = new EnvelopeParam();
            m_Math = new EnvelopeMath();
            m_FFTAlgParam = new FFTAlgParam();
            m_FFT = new FFT();
            m_AddWindow = new AddWindow();
            m_strWaveFileName = Guid.NewGuid().ToString();
            m_strWaveFileSuffix = ".wave";
            m_strLineFileName = Guid.NewGuid().ToString();
            m_strLineFileSuffix = ".line";
            m_DataOperatorWave.SetFileHeadSize(4 * 1024);
            m_DataOperatorLine.SetFileHeadSize(4 * 1024);            
        }
        /// <summary>
        /// 加载算法的配置信息
        /// </summary>
        /// <param name="node">xm结点</param>
        /// <param name="strDirectory">算法的存储路径</param>
        /// <param name="bNew">是打开还是创建算法文件，True为新建文件，False为打开算法文件</param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Reads the four file-name keys that SaveAlgorithm writes, so a reopened algorithm
            // points at the same wave and line files it created earlier.
            ExtFun.GetValue(node, XML_WAVENAME, ref m_strWaveFileName);
            ExtFun.GetValue(node, XML_WAVESUFFIX, ref m_strWaveFileSuffix);
            ExtFun.GetValue(node, XML_LINENAME, ref m_strLineFileName);
            ExtFun.GetValue(node, XML_LINESUFFIX, ref m_strLineFileSuffix);
            // Envelope parameters live under a child named "PeakValueParam"; if that child is
            // absent, the parameter object built in the constructor is kept.
            XmlNode nodePeakValueParam = node.SelectSingleNode("PeakValueParam");
            if (null != nodePeakValueParam)
                m_EnvelopeParam.LoadParam(nodePeakValueParam);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 保存算法的配置信息
        /// </summary>
        /// <param name="node">xm文件根结点</param>
        public override void SaveAlgorithm(XmlElement node)
        {
            ExtFun.AddChild(node, XML_WAVESUFFIX, m_strWaveFileSuffix);
            ExtFun.AddChild(node, XML_WAVENAME, m_strWaveFileName);
            ExtFun.AddChild(node, XML_LINESUFFIX, m_strLineFileSuffix);
            ExtFun.AddChild(node, XML_LINENAME, m_strLineFileName);
            XmlElement nodePeakValueParam;
            // The element is created through the node's own document, so it can be appended under
            // node.
            nodePeakValueParam = node.OwnerDocument.CreateElement("PeakValueParam");
            m_EnvelopeParam.SaveParam(nodePeakValueParam);
            node.AppendChild(nodePeakValueParam);
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 克隆实时算法
        /// </summary>
        /// <param name="cloneParentGroup">当前算法的拷贝算法的父群组</param>
        /// <param name="passparam">要克隆用例之间传递的参数</param>
        /// <param name="strDirectory">进行克隆的算法实例文件</param>
        /// <returns>拷贝后的算法实例</returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam,
            string strDirectory, bool bNew)
        {          
            // Copies the file names and parameters onto the base clone, then prepares the module
            // before opening files. That order matters because CreateOrOpenFile sizes its buffers
            // from the parameters.
            EnvelopeAlgorithm alg = base.Clone(cloneParentGroup, passparam, strDirectory, bNew) as EnvelopeAlgorithm;
            alg.m_strWaveFileName = this.m_strWaveFileName;
            alg.m_strWaveFileSuffix = this.m_strWaveFileSuffix;
            alg.m_strLineFileName = this.m_strLineFileName;
            alg.m_strLineFileSuffix = this.m_strLineFileSuffix;
            alg.m_EnvelopeParam = m_EnvelopeParam.Clone();
            alg.PrepareAlgModule(false, true);
            alg.CreateOrOpenFile(strDirectory, bNew);
            return alg;
        }
        /// <summary>
        /// 获取包络目的信号
        /// </summary>
        /// <param name="nSignalType">信号类型</param>
        /// <returns>目的信号</returns>
        private Signal GetEnvelopeDesSignal(int nSignalType)
        {
            // Linear search; returns the first output of the requested type, or null when there is
            // none.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == nSignalType)
                    return DesSignals[i];
            }
            return null;
        }
        /// <summary>
        /// 创建未连接信号源的信号
        /// </summary>
        /// <param name="_Type">信号类型</param>
        /// <returns>创建的信号实例</returns>
        public override Signal CreateSignal(int _type)
        {
            // With no source, CreateEnvelopeSignal skips renaming and InitSignal(source), and only
            // applies the header, registration and sizing steps.
            Signal signal = null;
            signal = CreateEnvelopeSignal(null, _type);
            return signal;            
        }
        /// <summary>
        /// 创建包络信号
        /// </summary>
        /// <param name="signalSource">源信号</param>
        /// <param name="_Type">信号类型</param>
        /// <returns>信号</returns>
        private Signal CreateEnvelopeSignal(Signal signalSource, int _Type)
        {
            Signal signal;
            string str = string.Empty, strName;
            // Only the two envelope types produce a signal; any other type leaves signal null.
            switch (_Type)
            {
                case SIGTYPE_ENVELOPE_WAVE:
                    signal = new EnvelopeWaveSignal();
                    // The output name is the source name plus a localized suffix that tells wave
                    // and line apart.
                    str = " " + MultiLanguage.GetText(39012);
                    break;
                case SIGTYPE_ENVELOPE_LINE:
                    signal = new EnvelopeLineSignal();
                    str = " " + MultiLanguage.GetText(39013);
                    break;
                default:
                    signal = null;
                    break;
            }
            if (null != signalSource)
            {
                strName = signalSource.GetName() + str;
                signal.ChangeSignalName(strName);
                signal.InitSignal(signalSource);
                // For the line spectrum only, the value range is set from 0 up to the source
                // signal's maximum coordinate value.
                if (_Type == SIGTYPE_ENVELOPE_LINE)
                    signal.ChangeMaxMinValue(signalSource.GetMaxCoordValue(), 0);
            }            
            InitAttriAndHeader(signal);
            InitSignal(signal);
            AddDesSignal(signal);
            // Block size and sample rate are both 2.56 times the parameters. For example, 400
            // lines gives blocks of 1024 and a 1000 Hz width gives 2560 Hz.
            signal.SetAnalysisBlockSize((int)(m_EnvelopeParam.m_LineCount * 2.56));
            signal.SetSampleFreq((float)(m_EnvelopeParam.m_FreqWidth * 2.56), 1);
            return signal;
        }
        /// <summary>
        /// 采样频率改变事件处理
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="arg">参数</param>
        protected override void  processSampleFreqChangedEvent(object sender, SignalEventArgs arg)
        {
           
        }
        /// <summary>
        /// 链接信号，设置算法的输入信号，并返回输出信号
        /// </summary>
        /// <param name="sourcesignals">输入的信号可以是多个</param>
        /// <returns>返回输出信号</returns>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            // With no sources the current outputs are returned unchanged; otherwise only the first
            // source is used and any others are ignored.
            if (null == sourcesignals || 0 == sourcesignals.Length)
                return m_DesSignals;
            Signal signalSource = sourcesignals[0];
            // Runs DelAlgorithm, then adds the source and creates the wave output before the line
            // output. UpdateDataSource depends on that order, since it reads m_DesSignals[0] as
            // the wave and m_DesSignals[1] as the line.
            DelAlgorithm();
            AddSourceSignal(signalSource);
            CreateEnvelopeSignal(signalSource, SIGTYPE_ENVELOPE_WAVE);
            CreateEnvelopeSignal(signalSource, SIGTYPE_ENVELOPE_LINE);
            PrepareAlgModule(false, true);
            // Files are created only when offline; online use keeps the data in the signal buffers
            // alone.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return m_DesSignals;
        }
        /// <summary>
        /// 获取信号一块的大小
        /// </summary>
        /// <returns>信号一块的大小</returns>
        private int GetSignalBlockSize()
        {
            // Same 2.56 factor as CreateEnvelopeSignal, so the block size here matches the
            // outputs' analysis block size.
            return (int)(m_EnvelopeParam.m_LineCount * 2.56);
        }
        /// <summary>
        /// 获取信号的频率
        /// </summary>
        /// <returns>信号的频率</returns>
        private float GetSignalFreq()
        {
            // The product is truncated to int before it is returned as float. For example, width
            // 1000 gives 2560, and width 3 gives 7 rather than 7.68.
            return (int)(m_EnvelopeParam.m_FreqWidth * 2.56);
        }
        /// <summary>
        /// 准备算法（初始化参数信息）
        /// </summary>
        private void PrepareAlg() 
        {            
            float fSourceFreq;
            int nSourceBlockSize;
            // Without a source, m_Math keeps whatever parameters it was last given.
            if (m_SourceSignals.Count > 0)
                m_Math.SetParam(m_SourceSignals[0].GetSampleFreq(), m_EnvelopeParam.m_FreqWidth, m_EnvelopeParam.m_LineCount, m_EnvelopeParam.m_UpFreq, m_EnvelopeParam.m_DownFreq);           
            // The number of source samples the math needs per block becomes the block length of
            // the overlap buffer, and ReSet drops any partial data buffered earlier.
            int bufferCount = m_Math.CalSrcDataCount();
            if (!m_IsOnLineStatus)
                m_EnvelopeData.SetWrapInfo(bufferCount, 0, 0);
            else
                m_EnvelopeData.SetWrapInfo(bufferCount, 0, 1);      
            m_EnvelopeData.ReSet();
            fSourceFreq = GetSignalFreq();
            nSourceBlockSize = GetSignalBlockSize();            
            // The window is sized to the envelope block (for example 1024) rather than the source
            // block, because CalFFT windows the envelope output.
            m_AddWindow.SetAttribute(m_FFTAlgParam.m_WindowParam, nSourceBlockSize, fSourceFreq);
        }
        /// <summary>
        /// 准备算法和目标信号
        /// </summary>
        /// <param name="bDelFileData">是否删除文件数据，如果为False，仅是重新设置算法信号参数等，如果为True，则重新初始化算法并删除算法文件数据</param>
        /// <param name="bResetSignal">是否重新设置信号的参数</param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Parameters are recomputed every time; file data is cleared only when bDelFileData is
            // true.
            PrepareAlg();
            if (bDelFileData)
            {
                m_DataOperatorWave.ClearData();
                m_DataOperatorLine.ClearData();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// 在处理阶段，准备算法，该方法在开始处理后立即被处理算法调用，算法应在该方法中完成必要的处理
        /// </summary>
        /// <param name="sampleinfo">采样信息</param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            PrepareAlg();
            // Files are opened on the instance returned by GetSaveDataAlgorithm, which
            // SaveWaveBlockData and SaveLineBlockData also write to, using the mapping size from
            // the sample info.
            EnvelopeAlgorithm newAlg = GetSaveDataAlgorithm(false) as EnvelopeAlgorithm;
            if (null != newAlg)
            {
                newAlg.m_DataOperatorWave.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                newAlg.m_DataOperatorLine.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// 停止处理
        /// </summary>
        public override void StopSample()
        {
            // Finishes the file lengths on the same save instance that PrepareSample opened. It
            // then drops the spectrum buffer, so the next run allocates a new one.
            EnvelopeAlgorithm alg = GetSaveDataAlgorithm(false) as EnvelopeAlgorithm;           
            if(null!=alg)
            {
                alg.m_DataOperatorWave.ModifyFileLength();
                alg.m_DataOperatorLine.ModifyFileLength();
            }
            m_aSpec = new fcomplex[0];
            base.StopSample();
        }

        /// <summary>
        /// 初始化信号的Attri属性，文件的Header属性
        /// </summary>
        /// <param name="signal"></param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            // Null signals are ignored, which covers CreateEnvelopeSignal being asked for an
            // unsupported type.
            if (null == signal)
                return;
            base.InitAttriAndHeader(signal);
            EnvelopeAttri attri = null;
            if (signal.GetSignalType() == SIGTYPE_ENVELOPE_WAVE)
            {
                EnvelopeWaveSignal waveSignal = signal as EnvelopeWaveSignal;
                attri = waveSignal.GetEnvelopeAttri();
            }
            else if (signal.GetSignalType() == SIGTYPE_ENVELOPE_LINE)
            {
                EnvelopeLineSignal lineSignal = signal as EnvelopeLineSignal;
                attri = lineSignal.GetEnvelopeAttri();
            }
            // Stores the result of EnvelopeParam.Clone in the signal's attributes, so each output
            // carries the parameters it was computed with. It also sets the same 2.56-scaled block
            // size and rate.
            attri.m_Param = m_EnvelopeParam.Clone();
            signal.SetAnalysisBlockSize((int)(m_EnvelopeParam.m_LineCount * 2.56));
            signal.SetSampleFreq((float)(m_EnvelopeParam.m_FreqWidth * 2.56), 1);
        }

        /// <summary>
        /// 设置谱线频带宽度
        /// </summary>
        /// <param name="val">频带宽度</param>
        public void SetFreqWidth(int val)
        {
            // Each setter changes one parameter field and then calls AllParamSignalFileReset.
            m_EnvelopeParam.m_FreqWidth = val;
            AllParamSignalFileReset();
        }
        /// <summary>
        /// 设置包络线条数
        /// </summary>
        /// <param name="val">线条数</param>
        public void SetLineCount(int val)
        {
            m_EnvelopeParam.m_LineCount = val;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置上限频率
        /// </summary>
        /// <param name="val">上限频率值</param>
        public void SetUpFreq(int val)
        {
            m_EnvelopeParam.m_UpFreq = val;
            AllParamSignalFileReset();
        }
        /// <summary>
        /// 设置下限频率
        /// </summary>
        /// <param name="val">下限频率值</param>
        public void SetDownFreq(int val)
        {
            m_EnvelopeParam.m_DownFreq = val;
            AllParamSignalFileReset();
        }
        /// <summary>
        /// 删除对应类型的文件
        /// </summary>
        /// <param name="nSignalType">信号的类型</param>
        protected void DelFile(int nSignalType)
        {            
            // Online instances never delete files, and unknown types are ignored.
            if (m_IsOnLineStatus)
                return;
            switch (nSignalType)
            {
                case SIGTYPE_ENVELOPE_WAVE:
                    m_DataOperatorWave.DelFile();
                    break;
                case SIGTYPE_ENVELOPE_LINE:
                    m_DataOperatorLine.DelFile();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// 读文件头信息
        /// </summary>
        void ReadFileHeader(int _Type)
        {
            FileHeadInfo headInfo;
            byte[] bInfo, bHead;
            int nLen;
            // Does nothing when there are no outputs, when the type is unknown, or when the
            // matching output does not store data.
            if (DesSignals.Count == 0)
                return;
            Signal desSignal = GetEnvelopeDesSignal(_Type);            
            SourceDataOperator dataOperator = null;
            switch (_Type)
            {
                case SIGTYPE_ENVELOPE_WAVE:
                    dataOperator = m_DataOperatorWave;
                    break;
                case SIGTYPE_ENVELOPE_LINE:
                    dataOperator = m_DataOperatorLine;
                    break;
            }
            if (null == dataOperator)
                return;           
            if (null == desSignal || !desSignal.IsStoreData())
                return;
            headInfo = new FileHeadInfo();
            // The first bytes of the file hold a FileHeadInfo of its marshalled size, read from
            // offset 0.
            nLen = Marshal.SizeOf(typeof(FileHeadInfo));
            bInfo = new byte[nLen];
            dataOperator.ReadHeadData(bInfo, 0, bInfo.Length);
            headInfo = ObjectBytesMutualConvert.BytesToObject(bInfo, 0, bInfo.Length,
                headInfo.GetType()) as FileHeadInfo;
            // A file whose head info fails the flag check leaves the signal's current header in
            // place.
            if (null == headInfo || false == headInfo.IsFlagCorrect())
                return;
            // The SignalHeader follows immediately after the head info. This is the same layout
            // SaveFileHeader writes: [FileHeadInfo][SignalHeader].
            bHead = new byte[headInfo.GetSignalHeaderSize()];
            dataOperator.ReadHeadData(bHead, headInfo.GetHeadInfoSize(), bHead.Length);
            SignalHeader head = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bHead, 0, bHead.Length,
                desSignal.GetHeaderType());
            desSignal.SetHeader(head);            
        }

        /// <summary>
        /// 创建文件
        /// </summary>
        /// <param name="strDirectory">文件所在的路径</param>
        /// <param name="bCreate">true为创建一个新文件,false为打开文件</param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Opens or creates the wave file first and then the line file, each under the rules of
            // the three-argument overload.
            CreateOrOpenFile(strDirectory, bCreate, SIGTYPE_ENVELOPE_WAVE);
            CreateOrOpenFile(strDirectory, bCreate, SIGTYPE_ENVELOPE_LINE);
        }
        /// <summary>
        /// 创建文件
        /// </summary>
        /// <param name="strDirectory">文件所在的路径</param>
        /// <param name="bCreate">true为创建一个新文件,false为打开文件</param>
        protected void CreateOrOpenFile(string strDirectory, bool bCreate, int _Type)
        {
            // Skipped when online, when there are no outputs, or when the requested output does
            // not store data.
            if (m_IsOnLineStatus)
                return;
            if (m_DesSignals.Count == 0)
                return;
            Signal desSignal = GetEnvelopeDesSignal(_Type);
            if (null == desSignal || !desSignal.IsStoreData() )
                return;
            int nAnalysisBlockSize = GetSignalBlockSize();
            // The file buffer holds four analysis blocks; for example, 1024-sample blocks give
            // 4096 values.
            int nBufferSize = nAnalysisBlockSize * 4;
            float desFreq = GetSignalFreq();
            switch(_Type)
            {
                case SIGTYPE_ENVELOPE_WAVE:
                    m_DataOperatorWave.SetParam(
                        m_SampleDataCollect, nBufferSize, GetInstantBlockSize(), desFreq, 1, 0);
                    break;
                case SIGTYPE_ENVELOPE_LINE:
                     m_DataOperatorLine.SetParam(
                        m_SampleDataCollect, nBufferSize, GetInstantBlockSize(), desFreq, 1, 0);               
                    break;
            }            
            switch (_Type)
            {
                case SIGTYPE_ENVELOPE_WAVE:
                    m_DataOperatorWave.OpenFile(strDirectory, m_strWaveFileName, m_strWaveFileSuffix, bCreate,
                                                true, true);
                    desSignal.SetDataOperator(m_DataOperatorWave);
                    break;
                case SIGTYPE_ENVELOPE_LINE:
                    m_DataOperatorLine.OpenFile(strDirectory, m_strLineFileName, m_strLineFileSuffix, bCreate,
                                                 true, true);               
                    desSignal.SetDataOperator(m_DataOperatorLine);
                    break;
            }
            // When an existing file is opened, its header is read back into the signal. When a
            // file is created, a fresh header is written with save flag 0.
            if (!bCreate)
            {
                ReadFileHeader(_Type);
                return;
            }                     
            SaveFileHeader(0, _Type);
        }
        /// <summary>
        /// 保存信息头
        /// </summary>
        /// <param name="bCorectSaveFlag">默认数据</param>
        protected override void SaveFileHeader(int bCorectSaveFlag) 
        {
            // Writes the header for the wave file and then for the line file.
            SaveFileHeader(bCorectSaveFlag, SIGTYPE_ENVELOPE_WAVE);
            SaveFileHeader(bCorectSaveFlag, SIGTYPE_ENVELOPE_LINE);
        }
        /// <summary>
        /// 保存信息头
        /// </summary>
        /// <param name="bCorectSaveFlag">默认数据</param>
        void SaveFileHeader(int bCorectSaveFlag, int _Type)
        {
            SourceDataOperator dataOperator;           
            Signal desSignal;
            byte[] bHead, bInfo;
            FileHeadInfo headInfo;
            if (DesSignals.Count == 0)
                return;
            desSignal = GetEnvelopeDesSignal(_Type);
            if (null == desSignal)
                return;
            if (!desSignal.IsStoreData())
                return;
            headInfo = new FileHeadInfo();
            // Records the marshalled size of the signal's header type, so ReadFileHeader knows how
            // many bytes to read after the head info.
            headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(desSignal.GetHeaderType()), bCorectSaveFlag);
            bHead = ObjectBytesMutualConvert.ObjectToBytes(headInfo);
            switch (_Type)
            {
                case SIGTYPE_ENVELOPE_WAVE:
                    dataOperator = m_DataOperatorWave;
                    break;
                case SIGTYPE_ENVELOPE_LINE:
                    dataOperator = m_DataOperatorLine;
                    break;
                default:
                    return;
            }
            if (null == dataOperator)
                return;
            // Head info goes at offset 0 and the signal header directly after it, at bHead.Length.
            dataOperator.WriteHeadData(0, bHead, 0, bHead.Length);
            bInfo = ObjectBytesMutualConvert.ObjectToBytes(desSignal.GetHeader());
            dataOperator.WriteHeadData(bHead.Length, bInfo, 0, bInfo.Length);
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public override void CloseFile()
        {
            // The base closes first, then both data operators are closed if present.
            base.CloseFile();
            if (m_DataOperatorWave != null)
                m_DataOperatorWave.CloseFile();
            if (m_DataOperatorLine != null)
                m_DataOperatorLine.CloseFile();
        }
        /// <summary>
        /// 删除所有和算法相关的文件
        /// </summary>
        public override void DelAllFile()
        {
            // Unlike DelFile, this deletes both files regardless of online status, and then lets
            // the base remove its own files.
            if (m_DataOperatorWave != null)
                m_DataOperatorWave.DelFile();
            if (m_DataOperatorLine != null)
                m_DataOperatorLine.DelFile();
            base.DelAllFile();
        }
        /// <summary>
        /// 设置是否保存数据的方式
        /// </summary>
        /// <param name="lstSignalSerialNumber">信号列表</param>
        /// <param name="bSaveFile">是否保存文件</param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // Only outputs whose serial number is in the list are affected. Turning saving on
            // creates a new file (bCreate true), and turning it off deletes that output's file.
            List<int> lstTypes = new List<int>();
            lstTypes.Add(SIGTYPE_ENVELOPE_LINE);
            lstTypes.Add(SIGTYPE_ENVELOPE_WAVE);
            foreach (int _Type in lstTypes)
            {
                Signal desSignal = GetEnvelopeDesSignal(_Type);
                if (desSignal == null)
                    continue;
                if (!lstSignalSerialNumber.Contains(desSignal.GetSerialNumber()))
                    continue;
                if (bSaveFile)
                {
                    CreateOrOpenFile(m_AlgDir, true, _Type);
                    continue;
                }
                switch (_Type)
                {
                    case SIGTYPE_ENVELOPE_LINE:
                        m_DataOperatorLine.DelFile();
                        break;
                    case SIGTYPE_ENVELOPE_WAVE:
                        m_DataOperatorWave.DelFile();
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 判断是否存储数据
        /// </summary>
        /// <returns>存储返回true，否则返回false</returns>
        protected bool IsStore()
        {
            int i;
            // True if any output stores data. UpdateDataSource uses this one check for both the
            // wave save and the line save, so both are written whenever either output stores.
            if (0 == m_DesSignals.Count)
                return false;
            for (i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].IsStoreData())
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 存储波形块数据
        /// </summary>
        /// <param name="nBlockIndex">块索引号</param>
        /// <param name="buffer">数据缓冲</param>
        /// <param name="count">数据个数</param>
        public void SaveWaveBlockData(int nBlockIndex, float[] buffer, int count)
        {
            // Writes through the save instance from GetSaveDataAlgorithm; if there is none, the
            // block is dropped silently.
            EnvelopeAlgorithm newDataAlg = GetSaveDataAlgorithm(false) as EnvelopeAlgorithm;
            if (null == newDataAlg)
                return;
            newDataAlg.m_DataOperatorWave.SaveBlockData(nBlockIndex, buffer, count, 0);
        }
        /// <summary>
        /// 存储包络线谱数据
        /// </summary>
        /// <param name="nBlockIndex">块索引号</param>
        /// <param name="buffer">数据缓冲</param>
        /// <param name="count">数据个数</param>
        public void SaveLineBlockData(int nBlockIndex, float[] buffer ,int count)
        {
            // Same save-instance routing as SaveWaveBlockData, but into the line file.
            EnvelopeAlgorithm newDataAlg = GetSaveDataAlgorithm(false) as EnvelopeAlgorithm;
            if (null == newDataAlg)
                return;
            newDataAlg.m_DataOperatorLine.SaveBlockData(nBlockIndex, buffer, count, 0);
        }
        /// <summary>
        /// 计算频谱
        /// </summary>
        /// <param name="_aData">数据</param>
        /// <param name="aSpec">频谱</param>
        /// <returns>计算成功返回ture，否则返回false</returns>
        private bool CalFFT(float[] _aData, fcomplex[] aSpec)
        {
            // Fails on null input or output, on a spectrum array shorter than the data, or on a
            // failure in any step. Every step (MoveDC, window, fft) is passed _aData itself, which
            // is why the caller saves the wave block before calling this.
            int nBlockSize = GetSignalBlockSize();
            if (null == _aData)
                return false;
            if (null == aSpec)
                return false;
            if (aSpec.Length < _aData.Length)
                return false;
            if (!CommonFunc.MoveDC(_aData, _aData.Length))
                return false;
            if (!m_AddWindow.window(_aData, _aData.Length))
                return false;
            if (!m_FFT.fft(_aData.Length, _aData))
                return false;
            // The count from FFT.GetSeparateCount, based on the output rate and block size, is
            // passed to SetGeZhiCount before GetSpec fills aSpec.
            int nSeparateCount = FFT.GetSeparateCount(GetSignalFreq(), nBlockSize, 0.1f);
            m_FFT.SetGeZhiCount(nSeparateCount, true);
            m_FFT.GetSpec(aSpec);
            return true;            
        }

        /// <summary>
        /// 处理算法数据源的数据更新事件
        /// </summary>
        /// <param name="sender">信号</param>
        /// <param name="args">事件参数</param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Nothing runs without outputs, without a source, when no status is on, or when the
            // source rates differ.
            if (0 == DesSignals.Count)
                return;
            if (false == IsExistSourceSignal())
                return;
            if (!IsExistStatusOn())
                return;
            if (false == IsAllSourceSignalFreqSame())
                return;
            Signal waveSignal = m_DesSignals[0];
            Signal lineSignal = m_DesSignals[1];
            try
            {
                Signal sourceSignal = m_SourceSignals[0];
                // The source must be sampled at least as fast as the envelope output; for example,
                // a 2560 Hz output needs a source of 2560 Hz or more.
                if (sourceSignal.GetSampleFreq() < GetSignalFreq())
                    return;
                int nSourceBlockSize, nSourceOffset;
                int nCurBlockIndex;
                bool bRet;
                nCurBlockIndex = 0;
                nSourceBlockSize = 0;
                bool bNull;
                bool bFilled;
                List<DATAPOS> lstPos;
                long nStartPos = 0;
                float[] buffer = null;
                float[] buff = null;
                float[] xData;
                // Fetches the pending source data plus a list of segments, each giving an absolute
                // position and a count.
                bRet = m_ProcessData.GetProcessData(
                    sourceSignal, ref buffer, 0, out nSourceBlockSize, out lstPos, out bNull, false);
                if (false == bRet)
                    return;
                // The next start is the end of the last segment, total position plus count, and
                // SetPosCount records it as consumed.
                nStartPos = lstPos[lstPos.Count - 1].nTotalDataPos +
                    lstPos[lstPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nSourceBlockSize, nStartPos);
                nSourceOffset = 0;
                bFilled = false;
                // Each segment goes to the overlap buffer at its absolute position, taken from the
                // shared buffer at a running offset. For example, segments of 300 and 724 samples
                // are read from offsets 0 and 300.
                for (int nPos = 0; nPos < lstPos.Count; nPos++)
                {
                    int nPerCount = (int)lstPos[nPos].nPerDataCount;
                    int nBlockCount = m_EnvelopeData.FillData(
                        lstPos[nPos].nTotalDataPos, buffer, nPerCount, nSourceOffset);
                    nSourceOffset += nPerCount;
                    // A segment that completes no block adds nothing to process; the next segment
                    // continues filling.
                    if (nBlockCount == 0)
                        continue;
                    bFilled = true;
                    // Completed blocks are numbered consecutively from the overlap buffer's start
                    // index, and these indices place the data in the outputs and files.
                    nCurBlockIndex = m_EnvelopeData.GetStartBlockIndex();
                    List<float[]> lstBlockData = m_EnvelopeData.GetProcessBlockData();
                    xData = null;
                    for (int nBlock = 0; nBlock < nBlockCount; nBlock++, nCurBlockIndex++)
                    {
                        int num;
                        // A result of 0 ends the whole update, so later blocks are skipped and no
                        // DataChanged events fire.
                        num = m_Math.CalcEnvelopeWave(lstBlockData[nBlock], out buff);
                        if (0 == num)
                            return;
                        waveSignal.CalXData(0, GetSignalBlockSize(), ref xData);
                        waveSignal.SaveBlockDataToBuffer(nCurBlockIndex, GetSignalBlockSize(), buff, xData, false, false);
                        if (IsStore())
                            SaveWaveBlockData(nCurBlockIndex, buff, GetSignalBlockSize());
                        // The wave block is buffered and saved before CalFFT runs on buff.
                        float[] spec = new float[GetSignalBlockSize()];
                        //计算FFT                           
                        if (m_aSpec.Length < GetSignalBlockSize())
                            m_aSpec = new fcomplex[GetSignalBlockSize()];
                        // A failed FFT skips only this block's line spectrum; its wave data is
                        // already stored.
                        if (!CalFFT(buff, m_aSpec))
                            continue;
                        // GetAmple reads the amplitudes of the FFT just computed into spec, which
                        // then becomes the line-spectrum block.
                        m_FFT.GetAmple(spec);
                        lineSignal.CalXData(0, GetSignalBlockSize(), ref xData);
                        lineSignal.SaveBlockDataToBuffer(nCurBlockIndex, GetSignalBlockSize(), spec, xData, false, false);
                        if (IsStore())
                            SaveLineBlockData(nCurBlockIndex, spec, GetSignalBlockSize());
                    }
                }
                // Events fire only if at least one block was completed in this update.
                if (!bFilled)
                    return;
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].FireDataChangedEvent(false);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace and not rethrown, so the caller's
                // update loop continues.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }
        /// <summary>
        /// 为一个分析通道获取满足算法最小要求的连续数据的数量
        /// </summary>
        /// <param name="nBlockSize">连续数据的数量，不满足算法要求时被设置为算法要求的最小数量</param>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            if (base.m_SourceSignals.Count <= 0)
                return;
            int nBlock;
            // Minimum span covering one block at the source rate. For example, 400 lines with a
            // 25600 Hz source and a 1000 Hz width needs 10240 samples. The value is only ever
            // raised, and it is left unchanged when there is no source.
            nBlock = (int)(m_EnvelopeParam.m_LineCount * base.m_SourceSignals[0].GetSampleFreq() / m_EnvelopeParam.m_FreqWidth);
            if (nBlockSize >= nBlock)
                return;
            nBlockSize = nBlock;
        }
    }
}
