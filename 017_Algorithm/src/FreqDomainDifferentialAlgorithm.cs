/*
 * Derives one or two differentiated signals from a single time-domain source signal and stores
 * them next to its frequency-domain magnitudes. LinkSignal creates two destination signals: the
 * waveform result first and its magnitude spectrum second. It then prepares the module and,
 * offline, opens one data file per destination signal. On each data update, UpdateDataSource reads
 * the newest block from the source's buffer and passes it through MathIntergral.CalIntergral and
 * the KKFFT inverse transform. It scales both outputs by the coefficient, writes them into each
 * destination's buffer and, when any destination stores data, into the two files. The parameter
 * setters, XML save/load and Clone all work on the shared m_FreqDomainDifferentialParam; the
 * setters end by resetting the signal files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml;
using FuntionLib;

namespace Algorithm
{
    class FreqDomainDifferentialAlgorithm : DHAlgorithm
    {
         #region 成员变量
        /// <summary>
        /// Destination signal types this module can produce: the waveform result and the
        /// magnitude-spectrum result. The constructor registers them and CreateSignal switches on
        /// the same two values.
        /// </summary>
        public static int[] SupportSignalType = { SignalType.NO_WAVE_TYPE,
                                                  SignalType.NO_UNIFORM_LINE_TYPE
                                                };
        /// <summary>
        /// Shared settings for differential type, coefficient, low-frequency cutoff and window.
        /// InitAttriAndHeader copies them into each destination signal, and
        /// SaveAlgorithm/LoadDHAlgorithm persist them.
        /// </summary>
        public FreqDomainDifferentialParam m_FreqDomainDifferentialParam;

        /// <summary>
        /// Configured by PrepareAlgModule from the window parameter, the analysis block size and
        /// the first destination's sample frequency.
        /// </summary>
        AddWindow m_AddWindow;
        /// <summary>
        /// Given its wrap settings and reset in PrepareAlgModule, and reset again at every
        /// PrepareSample.
        /// </summary>
        OverlapBlockData m_OverlapBlockData;
        /// <summary>
        /// Writes the magnitude-spectrum destination's blocks to a file of its own, separate from
        /// m_DataOperator, which holds the waveform result.
        /// </summary>
        SourceDataOperator m_DifferFFTDataOperator;     //DifferFFT数据处理
        /// <summary>
        /// Receives a fresh Guid in the constructor, so each instance gets a distinct file unless
        /// LoadDHAlgorithm or Clone overwrites the name.
        /// </summary>
        string m_DifferFFTFileName;                     //DifferFFT数据文件名
        /// <summary>
        /// Complex input for the inverse transform. AllocBuffer reuses it and reallocates only when
        /// the block size changes.
        /// </summary>
        private fcomplex[] m_aSpec;
        private float[] m_YData;
        private float[] m_XData;
        private KKFFT m_KKFFT;
        #endregion

        #region 构造
        /// <summary>
        /// Every file name starts as a new Guid string. Both data files share the ".freqintm"
        /// suffix and differ only in name.
        /// </summary>
        public FreqDomainDifferentialAlgorithm()
        {
            m_AlgorithmType = AlgorithmType.FreqDomainDifferentialAlgorithm;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_FreqDomainDifferentialParam = new FreqDomainDifferentialParam();

            m_AddWindow = new AddWindow();    
            m_OverlapBlockData = new OverlapBlockData();        

            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".freqintm";
            m_DifferFFTFileName = Guid.NewGuid().ToString();
            m_DifferFFTDataOperator = new SourceDataOperator();
            m_KKFFT = new KKFFT();
        }

        #endregion
        #region 生成目的信号
             
        /// <summary>
        /// 绑定信号
        /// </summary>
        /// <param name="sourceSignals">源信号数组,一般为时域波形信号</param>    
        /// <returns>目的信号</returns>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // A null or empty argument returns the current destination list untouched, and the
            // existing module is not torn down. Only the first source signal is used.
            if (sourceSignals != null && sourceSignals.Length > 0)
            {
                // DelAlgorithm runs before the new signals are built, so the module starts from a
                // clean state. The waveform signal is created before the FFT signal, so it sits at
                // DesSignals[0], where UpdateDataSource looks for it.
                DelAlgorithm();

                //增加源信号
                AddSourceSignal(sourceSignals[0]);

                //建立目的信号
                CreateFreDomainDifferentSignal(sourceSignals[0]);

                //建立频域微分FFT中间信号
                CreateFreDomainDifferentFFTSignal(sourceSignals[0]);

                //计算模块
                PrepareAlgModule(false, true);

                // Files are created only offline. When online, CreateOrOpenFile would return early
                // anyway.
                if (!m_IsOnLineStatus)
                {
                    CreateOrOpenFile(m_AlgDir, true);   //建立文件
                    SetAlgSignalStatus(DataStatusType.CreateFileStatus);               //设置算法文件存在状态
                }
            }

            return m_DesSignals;
        }
        /// <summary>
        /// 建立频域微分目的信号
        /// </summary>
        /// <param name="inputSignal">源信号</param>       
        /// <returns>目的信号</returns>
        private FreqDomainDifferentialSignal CreateFreDomainDifferentSignal(Signal inputSignal)
        {            
            // The differential type is written into both the attribute and the header before
            // naming. GetSignalName reads it back from the attribute to choose the name suffix.
            FreqDomainDifferentialSignal desSignal = new FreqDomainDifferentialSignal();

            desSignal.GetFreqDomainDifferentialAttri().m_FreqDomainDifferentialParam.m_nDifferentialType = m_FreqDomainDifferentialParam.m_nDifferentialType;
            desSignal.GetFreqDomainDifferentialHeader().m_nDifferentialType = m_FreqDomainDifferentialParam.m_nDifferentialType;

            // With a null input, as CreateSignal passes, the signal keeps its default name and is
            // not initialised from a source. The common attribute, header and registration steps
            // below still run.
            if (inputSignal != null)
            {
                string objName = GetSignalName(desSignal.GetSignalType(), inputSignal.GetName(), desSignal.GetFreqDomainDifferentialAttri().m_FreqDomainDifferentialParam.m_nDifferentialType);
                desSignal.ChangeSignalName(objName);
                desSignal.InitSignal(inputSignal);
            }

            // InitAttriAndHeader walks all of DesSignals. This signal is not yet added at this
            // point, so it is configured only on a later pass; signals already in the list are
            // refreshed now.
            InitAttriAndHeader(desSignal);

            //信号初始化设置
            InitSignal(desSignal);

            // Appends to the destination list. Order matters, because UpdateDataSource and
            // SaveFileHeader use DesSignals[0].
            AddDesSignal(desSignal);

            return desSignal;
        }

        /// <summary>
        /// 建立频域微分FFT目的信号
        /// </summary>
        /// <param name="inputSignal">源信号</param>       
        /// <returns>目的信号</returns>
        private FreqDomainDifferentialFFTSignal CreateFreDomainDifferentFFTSignal(Signal inputSignal)
        {
            // Built like the waveform signal, except that the name takes the FFT suffix. Its
            // signal type, NO_UNIFORM_LINE_TYPE, routes it to m_DifferFFTDataOperator in
            // CreateOrOpenFile.
            FreqDomainDifferentialFFTSignal desSignal = new FreqDomainDifferentialFFTSignal();

            //属性赋值
            desSignal.GetFreqDomainDifferentialAttri().m_FreqDomainDifferentialParam.m_nDifferentialType = m_FreqDomainDifferentialParam.m_nDifferentialType;
            desSignal.GetFreqDomainDifferentialHeader().m_nDifferentialType = m_FreqDomainDifferentialParam.m_nDifferentialType;

            if ((inputSignal != null))
            {
                //名称
                string objName = GetSignalName(desSignal.GetSignalType(), inputSignal.GetName(), desSignal.GetFreqDomainDifferentialAttri().m_FreqDomainDifferentialParam.m_nDifferentialType, true);
                desSignal.ChangeSignalName(objName);
                desSignal.InitSignal(inputSignal);
            }

            InitAttriAndHeader(desSignal);

            //信号初始化设置
            InitSignal(desSignal);

            AddDesSignal(desSignal);

            return desSignal;
        }

        /// <summary>
        /// 获得频域目的信号的名称
        /// </summary>       
        /// <param name="signaltype">信号类型</param>
        /// <param name="strSourceName">源信号名称</param>
        /// <param name="nType">微分类型</param>
        /// <param name="isFFT">是否为FFT信号</param>
        /// <returns>信号名称</returns>
        private string GetSignalName(int signaltype, string strSourceName, int nType, bool isFFT = false)
        {            
            string objSignaltype;
            // Example: source "Ch1" with FreqDITYPE1 and isFFT true gives "Ch1_DiffFFTOne"
            // followed by the type name from m_AlgorithmQuery. Any other differential type adds no
            // suffix, only the type name.
            switch (nType)
            {
                case IntegralType.FreqDITYPE1:
                    if (isFFT == true)
                    {
                        objSignaltype = "_DiffFFTOne";
                    }
                    else
                    {
                        objSignaltype = "_DiffOne";
                    }
                    break;
                case IntegralType.FreqDITYPE2:
                    if (isFFT == true)
                    {
                        objSignaltype = "_DiffFFTTwo";
                    }
                    else
                    {
                        objSignaltype = "_DiffTwo";
                    }
                    break;
                default:
                    objSignaltype = "";
                    break;
            }
            return strSourceName + objSignaltype + m_AlgorithmQuery.GetSignalTypeName(signaltype);
        }
        /// <summary>
        /// 创建目的信号
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <returns>目的信号</returns>
        public override Signal CreateSignal(int signalType)
        {
            // Produces an unnamed destination of the requested type. Types outside
            // SupportSignalType yield null, and no signal is added.
            Signal signal;
            switch (signalType)
            {
                case SignalType.NO_WAVE_TYPE:
                    signal = CreateFreDomainDifferentSignal(null);
                    break;
                case SignalType.NO_UNIFORM_LINE_TYPE:
                    signal = CreateFreDomainDifferentFFTSignal(null);
                    break;
                default: signal = null;
                    break;
            }
            return signal;
        }
        #endregion

        #region 参数设置

        /// <summary>
        /// 初始化目的信号的附加属性及文件头
        /// </summary>
        /// <param name="basesignal">基信号</param>
        protected override void InitAttriAndHeader(Signal basesignal)
        {
            // The base class sets up its part first. Every destination then receives its own clone
            // of the parameters, so later edits to m_FreqDomainDifferentialParam do not reach the
            // attribute copies until this runs again.
            base.InitAttriAndHeader(basesignal);

            FreqDomainDifferentialFFTSignal signalFFT = null;
            FreqDomainDifferentialSignal signalWave = null;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                // NO_UNIFORM_LINE_TYPE entries are treated as the FFT signal and everything else
                // as the waveform signal. A failed cast ends the loop, leaving any later
                // destinations unconfigured.
                if (DesSignals[i].GetSignalType() == SignalType.NO_UNIFORM_LINE_TYPE)
                 {
                     signalFFT = DesSignals[i] as FreqDomainDifferentialFFTSignal;
                     if (signalFFT == null)
                     {
                         return;
                     }
                     signalFFT.GetFreqDomainDifferentialAttri().m_FreqDomainDifferentialParam = m_FreqDomainDifferentialParam.Clone();
                     signalFFT.GetFreqDomainDifferentialHeader().m_nDifferentialType = m_FreqDomainDifferentialParam.m_nDifferentialType;
                     signalFFT.GetFreqDomainDifferentialHeader().m_fltCoief = m_FreqDomainDifferentialParam.m_fltCoief;
                     signalFFT.GetFreqDomainDifferentialHeader().m_WindowParam = m_FreqDomainDifferentialParam.m_WindowParam;
                     signalFFT.SetAnalysisBlockSize(GetAnalysisBlockSize());
                 }
                 else
                 {
                     signalWave = DesSignals[i] as FreqDomainDifferentialSignal;
                     if (signalWave == null)
                     {
                         return;
                     }
                     signalWave.GetFreqDomainDifferentialAttri().m_FreqDomainDifferentialParam = m_FreqDomainDifferentialParam.Clone();
                     signalWave.GetFreqDomainDifferentialHeader().m_nDifferentialType = m_FreqDomainDifferentialParam.m_nDifferentialType;
                     signalWave.GetFreqDomainDifferentialHeader().m_fltCoief = m_FreqDomainDifferentialParam.m_fltCoief;
                     signalWave.GetFreqDomainDifferentialHeader().m_WindowParam = m_FreqDomainDifferentialParam.m_WindowParam;
                     signalWave.SetAnalysisBlockSize(GetAnalysisBlockSize());
                    
                 }
            }            
        }

        /// <summary>
        /// 获取分析块数据长度
        /// </summary>
        /// <returns>分析块数据长度</returns>
        private int GetAnalysisBlockSize()
        {
            // Falls back to 1024 when there is no source signal. Otherwise it follows the first
            // source's analysis block size.
            int nAnalysisBlockSize = 1024;
            if (SourceSignals != null)
            {
                if (SourceSignals.Count > 0)
                {
                    nAnalysisBlockSize = SourceSignals[0].GetAnalysisBlockSize();
                }
            }
            return nAnalysisBlockSize;
        }

        /// <summary>
        /// 获取低频
        /// </summary>
        /// <returns>低频</returns>
        private float GetLowFreq()
        {
            // Needs at least one source signal. Without the cutoff flag, the source's analysis
            // frequency is returned; with it, the user's m_fltDownFreq replaces that value.
            float lowFreq = SourceSignals[0].GetAnalysisFreq();
            if (m_FreqDomainDifferentialParam.m_LowFreqCutoff == true)
            {
                lowFreq = m_FreqDomainDifferentialParam.m_fltDownFreq;
            }
            return lowFreq;
        }

        /// <summary>
        /// 获取系数
        /// </summary>
        /// <returns>系数</returns>
        private float GetFltCoief()
        {
            return m_FreqDomainDifferentialParam.m_fltCoief;
        }

       /// <summary>
        /// 设置微分类型
       /// </summary>
       /// <param name="nDifferentialType">微分类型</param>
        internal void SetDifferentialType(int nDifferentialType)
        {
            // The type is written into both the attribute and the header of every destination,
            // then into the shared parameter. AllParamSignalFileReset runs last, so the reset sees
            // the new value.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == SignalType.NO_UNIFORM_LINE_TYPE)
                 {
                     FreqDomainDifferentialFFTSignal sFFT = DesSignals[i] as FreqDomainDifferentialFFTSignal;
                     if (sFFT != null)
                     {
                         sFFT.GetFreqDomainDifferentialAttri().m_FreqDomainDifferentialParam.m_nDifferentialType = nDifferentialType;


                         sFFT.GetFreqDomainDifferentialHeader().m_nDifferentialType = nDifferentialType;
                          
                     }
                }
                else
                {
                    FreqDomainDifferentialSignal sWave = DesSignals[i] as FreqDomainDifferentialSignal;
                    if (sWave != null)
                    {
                        sWave.GetFreqDomainDifferentialHeader().m_nDifferentialType = nDifferentialType;
                        sWave.GetFreqDomainDifferentialAttri().m_FreqDomainDifferentialParam.m_nDifferentialType = nDifferentialType;
                    }
                }
                      
            }

            m_FreqDomainDifferentialParam.m_nDifferentialType = nDifferentialType;
            AllParamSignalFileReset();
        
        }
        /// <summary>
        /// 设置低频值
        /// </summary>
        /// <param name="fltFreq">低频值</param>
        internal void SetLowFreq(float fltFreq)
        {
            // Only the shared parameter changes. GetLowFreq reads it on the next update, and only
            // while m_LowFreqCutoff is set.
            m_FreqDomainDifferentialParam.m_fltDownFreq = fltFreq;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置低频是否选中
        /// </summary>
        /// <param name="bLowFreqCutoff">是否选中</param>
        internal void IsSetLowFreqCutoff(bool bLowFreqCutoff)
        {
            m_FreqDomainDifferentialParam.m_LowFreqCutoff = bLowFreqCutoff;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Stores the coefficient in the shared parameter and in each destination's attribute and
        /// header. TestIntergral reads it through GetFltCoief to scale both outputs.
        /// </summary>
        internal void SetCoief(float fltCoief)
        {
            m_FreqDomainDifferentialParam.m_fltCoief = fltCoief;
            //设置FFT信号
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == SignalType.NO_UNIFORM_LINE_TYPE)
                {
                    FreqDomainDifferentialFFTSignal sFFT = DesSignals[i] as FreqDomainDifferentialFFTSignal;
                    if (sFFT != null)
                    {
                        sFFT.GetFreqDomainDifferentialAttri().m_FreqDomainDifferentialParam.m_fltCoief = fltCoief;
                        sFFT.GetFreqDomainDifferentialHeader().m_fltCoief = fltCoief;
                    }
                }
                else
                {
                    FreqDomainDifferentialSignal sWave = DesSignals[i] as FreqDomainDifferentialSignal;
                    if (sWave != null)
                    {
                        sWave.GetFreqDomainDifferentialAttri().m_FreqDomainDifferentialParam.m_fltCoief = fltCoief;
                        sWave.GetFreqDomainDifferentialHeader().m_fltCoief = fltCoief;
                    }
                }
            }
            AllParamSignalFileReset();
        }

        #endregion

        #region 数据处理

        /// <summary>
        /// 重写算法保存
        /// </summary>
        /// <param name="node">XML文档结构</param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Child elements are written in the order FileName, FileSuffix, parameters,
            // DifferFFTFileName, and then the base class adds its own. LoadDHAlgorithm looks each
            // one up by name, so the order is not relied on.
            XmlElement emNode;
            emNode = node.OwnerDocument.CreateElement("FileName");
            emNode.InnerText = m_FileName;
            node.AppendChild(emNode);

            emNode = node.OwnerDocument.CreateElement("FileSuffix");
            emNode.InnerText = m_FileSuffix;
            node.AppendChild(emNode);

            emNode = node.OwnerDocument.CreateElement("FreqDomainDifferentialParam");
            m_FreqDomainDifferentialParam.SaveAlgParam(emNode);
            node.AppendChild(emNode);

            emNode = node.OwnerDocument.CreateElement("DifferFFTFileName");
            emNode.InnerText = m_DifferFFTFileName;
            node.AppendChild(emNode);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 重写算法加载
        /// </summary>
        /// <param name="node">XML文档结构</param>
        /// <param name="directory">算法文件父目录</param>
        /// <param name="isNew">是否分配新的文件名</param>
        /// <param name="isOnLine">是否为在线算法</param>
        public override void LoadDHAlgorithm(XmlNode node, string directory, bool isNew, bool isOnLine)
        {
            // Each element is optional. A missing one keeps the value the constructor assigned,
            // such as a new Guid file name. The fields are set before base.LoadDHAlgorithm runs,
            // so the base class sees the loaded names.
            XmlNode emNode;
            emNode = node.SelectSingleNode("FileName");
            if (emNode != null)
            {
                m_FileName = emNode.InnerText;
            }

            emNode = node.SelectSingleNode("FileSuffix");
            if (emNode != null)
            {
                m_FileSuffix = emNode.InnerText;
            }

            emNode = node.SelectSingleNode("FreqDomainDifferentialParam");
            if (emNode != null)
            {
                m_FreqDomainDifferentialParam.LoadAlgParam(emNode);
            }

            emNode = node.SelectSingleNode("DifferFFTFileName");
            if (emNode != null)
            {
                m_DifferFFTFileName = emNode.InnerText;
            }

            base.LoadDHAlgorithm(node, directory, isNew, isOnLine);
        }

        /// <summary>
        /// 克隆算法模块
        /// </summary>
        /// <param name="cloneParentGroup">克隆算法模块所在的组合</param>
        /// <param name="passParam">克隆源数据通道</param>
        /// <param name="directory">克隆算法模块所在的目录</param>
        /// <param name="isNew">是否生成新的文件名</param>
        /// <returns>算法模块拷贝后所得算法实例</returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passParam, string directory, bool isNew)
        {
            // The base Clone builds the instance. This method copies the file names and a cloned
            // parameter set, then prepares the module and creates or opens files in the target
            // directory. isNew is passed as the create flag.
            FreqDomainDifferentialAlgorithm instance = (FreqDomainDifferentialAlgorithm)base.Clone(cloneParentGroup, passParam, directory, isNew);
            instance.m_FileName = m_FileName;
            instance.m_FileSuffix = m_FileSuffix;
            instance.m_DifferFFTFileName = m_DifferFFTFileName;
            instance.m_FreqDomainDifferentialParam = m_FreqDomainDifferentialParam.Clone();
            instance.PrepareAlgModule(false, true);
            instance.CreateOrOpenFile(directory, isNew);
            return instance;
        }
        /// <summary>
        /// 算法模块解析预采样数据
        /// </summary>
        /// <param name="sampleInfo">数据采集系统中计算系统发出的数据</param>
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            // The base class handles the sample info first. Then both data files of the instance
            // that actually saves data get fast-save mappings of the byte count carried in
            // sampleInfo.
            FreqDomainDifferentialAlgorithm algorithm = null;
            base.PrepareSample(sampleInfo);

            algorithm = GetSaveDataAlgorithm(false) as FreqDomainDifferentialAlgorithm;
            if (algorithm != null)
            {
                algorithm.m_DataOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
                algorithm.m_DifferFFTDataOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
            }

            // Resetting here drops any block-overlap state left from the previous acquisition.
            m_OverlapBlockData.ReSet();
        }
        /// <summary>
        /// 结束采集
        /// </summary>
        public override void StopSample()
        {
            // The header is written with flag 1 and both files are trimmed to their real length
            // before the base class stops sampling.
            FreqDomainDifferentialAlgorithm algorithm = GetSaveDataAlgorithm(false) as FreqDomainDifferentialAlgorithm;
            if (algorithm != null)
            {
                algorithm.SaveFileHeader(1);

                algorithm.m_DataOperator.ModifyFileLength();
                algorithm.m_DifferFFTDataOperator.ModifyFileLength();
            }

            base.StopSample();
        }

       /// <summary>
        /// 刷新数据源
       /// </summary>
       /// <param name="sender">事件发送者</param>
       /// <param name="args">数据改变事件参数</param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Runs only when a source signal exists and the status check passes. Nothing else
            // happens otherwise.
            if (!IsExistSourceSignal() || !IsExistStatusOn())
            {
                return;
            }

            try
            {
                // Reads the differential type from DesSignals[0], which LinkSignal creates as the
                // waveform signal.
                FreqDomainDifferentialSignal desWave = DesSignals[0] as FreqDomainDifferentialSignal;
                Signal sourceSignal;
                float fltCoief;
                int i;
                int nAnalysisBlockSize = 1024;
                int nIntegralType;              
                float lowFreq;
                float[] fltData = null;
                int nStartIndex;
                float[] XData = null;
                long totalCount;

                sourceSignal = m_SourceSignals[0];
                nAnalysisBlockSize = GetAnalysisBlockSize();
                lowFreq = GetLowFreq();
                fltCoief = GetFltCoief();
                totalCount = sourceSignal.GetBlockCount();

                // Without at least one block in the source there is nothing to transform.
                if (totalCount < 1)
                {
                    return;
                }
                float fltSampleFreq = sourceSignal.GetSampleFreq();
                // Only the newest buffered block is processed on each update. Older unprocessed
                // blocks are not revisited.
                nStartIndex = sourceSignal.GetBufferMaxBlockIndex();

                sourceSignal.ReadBlockDataFromBuffer(nStartIndex, 0, nAnalysisBlockSize, ref fltData, ref XData);
                if (fltData == null)
                {
                    return;
                }
                // The read must yield exactly 2 × nAnalysisBlockSize floats, which TestIntergral
                // treats as interleaved pairs. For example, a block size of 1024 needs 2048
                // values; any other length skips the update.
                if (fltData.Length != 2 * nAnalysisBlockSize)
                {
                    return;
                }

                float[] m_pData = new float[nAnalysisBlockSize];
                float[] pdFFTResult = new float[nAnalysisBlockSize];
                FreqDomainDifferentialAttri tempAttri = desWave.GetFreqDomainDifferentialAttri();

                // FreqDITYPE2 maps to order code -2. Every other type, including FreqDITYPE1, maps
                // to -1.
                if (tempAttri.m_FreqDomainDifferentialParam.m_nDifferentialType == IntegralType.FreqDITYPE2)
                {
                    nIntegralType = -2;
                }
                else
                {
                    nIntegralType = -1;
                }
                // The frequency step is this module's sample frequency divided by the block size,
                // for example 1024 / 1024 = 1. The source's own sample frequency travels
                // separately as fltSampleFreq.
                TestIntergral(nAnalysisBlockSize,
                              fltData,
                              fltSampleFreq,
                              lowFreq,
                              fltCoief,
                              nIntegralType,
                              (GetSampleFreq() / nAnalysisBlockSize),
                              ref m_pData,
                              ref pdFFTResult);

                //Wave型数据存储
                int nWaveArrangeIndex = SaveFreqInteDataToBuffer(0, nStartIndex, nAnalysisBlockSize, m_pData, pdFFTResult);

                //数据存储
                if (IsStore() && nWaveArrangeIndex != -1)
                {
                    // Writes go through whichever instance GetSaveDataAlgorithm returns, which may
                    // be a different object from this one. Both files get the same block index, so
                    // waveform and spectrum stay aligned.
                    FreqDomainDifferentialAlgorithm algorithm = GetSaveDataAlgorithm(false) as FreqDomainDifferentialAlgorithm;
                    if (algorithm != null)
                    {
                        algorithm.m_DataOperator.SaveBlockData(nWaveArrangeIndex,
                                                               m_pData,
                                                               nAnalysisBlockSize,
                                                               0);
                        algorithm.m_DifferFFTDataOperator.SaveBlockData(nWaveArrangeIndex,
                                                                        pdFFTResult,
                                                                        nAnalysisBlockSize,
                                                                        0);
                    }
                }

                // Listeners are notified only after buffers and files have been updated.
                for (i = 0; i < m_DesSignals.Count; ++i)
                {
                    m_DesSignals[i].FireDataChangedEvent(false);
                }
            }
            catch (System.Exception err)
            {
                // Any exception stops the update for this block and is only traced, so the next
                // update starts afresh.
                System.Diagnostics.Trace.WriteLine(err.Message);
            }
        }
        //
        //积分算法，中间数据采用float类型
        //nDataCount：数据个数
        //pdSrcData：输入数据
        //nIntergralTime：积分类型，-1是单次，-2是二重
        //采用频域积分
        private void TestIntergral(int nDataCount, float[] pdSrcData, float dSampleFreq, float lowFreq, float fltCoief, int nIntergralTime, float df, ref float[] m_pData, ref float[] m_pFFTResult)
        {
            // m_pComplex holds nDataCount interleaved real/imaginary pairs filled by CalIntergral.
            float[] m_pComplex = new float[nDataCount * 2];
            bool bRet;
            bRet = MathIntergral.CalIntergral(nDataCount, pdSrcData, nIntergralTime, dSampleFreq, lowFreq, df, ref m_pComplex);

            // The inverse transform runs before bRet is checked. If CalIntergral reports failure,
            // m_pData keeps the unscaled real part, and m_pFFTResult is left as the caller passed
            // it.
            AllocBuffer(nDataCount);
            FillComplex(m_pComplex);
            m_KKFFT.kkifft(nDataCount, m_aSpec);
            m_KKFFT.GetReal(m_pData);

            if (!bRet)
            {
                return;
            }

            int i = 0;
            // Both outputs are scaled by the coefficient. The spectrum value is the scaled
            // magnitude of each complex pair; for example, re 3, im 4 and coefficient 2 give 2 × 5
            // = 10.
            for (i = 0; i < nDataCount; i++)
            {
                //乘系数
                m_pData[i] = m_pData[i] * fltCoief;

                m_pFFTResult[i] = (float)(fltCoief * Math.Sqrt((double)m_pComplex[2 * i] * m_pComplex[2 * i] + (double)m_pComplex[2 * i + 1] * m_pComplex[2 * i + 1]));
            }
        }

        #region 频域求和算法支持方法

        /// <summary>
        /// Returns 0 when the source is neither an FFTSignal nor an AverageFFTSignal.
        /// </summary>
        private int GetAverageCount()
        {
            int ret = 0;
            FFTAlgParam param = GetFFTAlgParam();
            if (param != null)
            {
                ret = param.m_nAverageCount;
            }
            return ret;
        }

        /// <summary>
        /// Returns the FFT parameters of the first source when it is an FFTSignal or an
        /// AverageFFTSignal, and null in every other case, including when there is no source.
        /// </summary>
        private FFTAlgParam GetFFTAlgParam()
        {
            FFTAlgParam ret = null;
            if (SourceSignals != null)
            {
                if (SourceSignals.Count > 0)
                {
                    Signal s = SourceSignals[0];
                    if (s is FFTSignal)
                    {
                        FFTSignal f = s as FFTSignal;
                        ret = f.GetFFTAttri().m_FFTAlgParam;
                    }
                    else if (s is AverageFFTSignal)
                    {
                        AverageFFTSignal f = s as AverageFFTSignal;
                        ret = f.GetFFTAttri().m_FFTAlgParam;
                    }

                }
            }

            return ret;
        }

        /// <summary>
        /// Unpacks interleaved pairs: bin i takes its real part from fltData[2i] and its imaginary
        /// part from fltData[2i+1]. fltData must hold at least twice m_aSpec.Length values.
        /// </summary>
        private void FillComplex(float[] fltData)
        {
            int i;
            for (i = 0; i < m_aSpec.Length; i++)
            {
                m_aSpec[i].re = fltData[2 * i];
            }

            for (i = 0; i < m_aSpec.Length; i++)
            {
          
                    m_aSpec[i].im = fltData[2 * i + 1];
            }
        }

        /// <summary>
        /// Each of the three buffers is allocated on first use or when the size changes. Otherwise
        /// the existing array is reused, keeping its old contents.
        /// </summary>
        private void AllocBuffer(int nAnalysisFFTBlockSize)
        {
            if (m_aSpec != null)
            {
                if (m_aSpec.Length != nAnalysisFFTBlockSize)
                {
                    m_aSpec = new fcomplex[nAnalysisFFTBlockSize];
                }
            }
            else
            {
                m_aSpec = new fcomplex[nAnalysisFFTBlockSize];
            }

            if (m_YData != null)
            {
                if (m_YData.Length != nAnalysisFFTBlockSize)
                {
                    m_YData = new float[nAnalysisFFTBlockSize];
                }
            }
            else
            {
                m_YData = new float[nAnalysisFFTBlockSize];
            }

            if (m_XData != null)
            {
                if (m_XData.Length != nAnalysisFFTBlockSize)
                {
                    m_XData = new float[nAnalysisFFTBlockSize];
                }
            }
            else
            {
                m_XData = new float[nAnalysisFFTBlockSize];
            }
        }
        #endregion 频域求和算法支持方法
      

        #region 算法存储相关

        /// <summary>
        /// True only when the first source is an AverageFFTSignal. A plain FFTSignal, any other
        /// signal or no source gives false.
        /// </summary>
        private bool IsAverage()
        {
            bool ret = false;                   
            if (SourceSignals != null)
            {
                if (SourceSignals.Count > 0)
                {
                    Signal s = SourceSignals[0];
                    if (s is FFTSignal)
                    {
                        ret = false;
                    }
                    else if(s is AverageFFTSignal)
                    {
                        ret = true;
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// 准备计算数据模块
        /// </summary>
        /// <param name="isDelFileData">是否删除文件</param>
        /// <param name="isResetSignal">是否重置信号的属性</param>
        protected override void PrepareAlgModule(bool isDelFileData, bool isResetSignal)
        {
            // The third wrap argument is 1 when online and 0 offline. The first is the analysis
            // block size.
            float freqMultiple;
            if (m_IsOnLineStatus)
            {
                m_OverlapBlockData.SetWrapInfo(GetAnalysisBlockSize(), 0, 1);
            }
            else
            {
                m_OverlapBlockData.SetWrapInfo(GetAnalysisBlockSize(), 0, 0);
            }
            m_OverlapBlockData.ReSet();

            // 1000 is used as the sample frequency for the window when there are no destination
            // signals yet.
            freqMultiple = 1000;
            if (m_DesSignals.Count != 0)
            {
                freqMultiple = m_DesSignals[0].GetSampleFreq();
            }

            m_AddWindow.SetAttribute(m_FreqDomainDifferentialParam.m_WindowParam, GetAnalysisBlockSize(), freqMultiple);

            // Both data files are cleared together, so they never hold blocks from different runs.
            if (isDelFileData)
            {
                m_DataOperator.ClearData();
                m_DifferFFTDataOperator.ClearData();
            }

            base.PrepareAlgModule(isDelFileData, isResetSignal);
        }

        /// <summary>
        /// 存储频域微分后数据
        /// </summary>
        /// <param name="instantIndex">当前实例索引</param>
        /// <param name="blockIndex">当前文件的数据块索引</param>
        /// <param name="analysisBlockSize">当前分析块大小</param>
        /// <param name="tmpData">存储数据缓存</param>
        /// <param name="tmpFFTData">存储数据的FFT缓存</param>
        private int SaveFreqInteDataToBuffer(int instantIndex, int blockIndex, int analysisBlockSize, float[] tmpData, float[] tmpFFTData)
        {
            // The return value is the index of the last destination processed. It is 0 when there
            // are no destinations or when a cast fails before all signals are written.
            float[] pData = null;
            int nIndex = 0;

            FreqDomainDifferentialSignal sameSourceWaveSignal = null;
            FreqDomainDifferentialFFTSignal sameSourceWaveFFTSignal = null;

            if (DesSignals.Count == 0)
            {
                return 0;
            }

            for (int i = 0; i < DesSignals.Count; ++i)
            {
                // Each destination computes its own X axis over analysisBlockSize points and maps
                // the source block index to its own buffer index before saving. The FFT signal
                // receives the magnitudes and the waveform signal the time data.
                if (DesSignals[i].GetSignalType() == SignalType.NO_UNIFORM_LINE_TYPE)
                {
                    sameSourceWaveFFTSignal = DesSignals[i] as FreqDomainDifferentialFFTSignal;
                    if (sameSourceWaveFFTSignal == null)
                    {
                        return 0;
                    }
                    pData = null;
                    sameSourceWaveFFTSignal.CalXData(0, analysisBlockSize, ref pData);
                    nIndex = sameSourceWaveFFTSignal.GetCurrentIndexBaseBlockIndex(instantIndex, blockIndex);
                    sameSourceWaveFFTSignal.SaveBlockDataToBuffer(nIndex, analysisBlockSize, tmpFFTData, pData, false, false);
                }
                else
                {
                    sameSourceWaveSignal = DesSignals[i] as FreqDomainDifferentialSignal;
                    if (sameSourceWaveSignal == null)
                    {
                        return 0;
                    }
                    pData = null;
                    sameSourceWaveSignal.CalXData(0, analysisBlockSize, ref pData);
                    nIndex = sameSourceWaveSignal.GetCurrentIndexBaseBlockIndex(instantIndex, blockIndex);
                    sameSourceWaveSignal.SaveBlockDataToBuffer(nIndex, analysisBlockSize, tmpData, pData, false, false);
                }
            }
            return nIndex;
        }

        /// <summary>
        /// 判断是否需要进行存储数据
        /// </summary>
        /// <returns>true为需要存储，false为不需要存储</returns>
        private bool IsStore()
        {
            int i;

            // A single storing destination is enough to enable file writes for both files.
            for (i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #endregion

        #region 属性相关

        /// <summary>
        /// 重写必须依赖属性的设置
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">改变参数</param>
        protected override void signal_EventAnalysisBlockSizeChanged(object sender, SignalEventArgs e)
        {
            // Reacts only when the changed signal is one of this module's sources. It then copies
            // the first source's block size to every destination and resets the files so their
            // sizes match.
            if (!IsExistSourceSignal(e.datachangesignal))
            {
                return;
            }

            int nAnalysisBlockSize = SourceSignals[0].GetAnalysisBlockSize();
            foreach (Signal des in DesSignals)
            {
                des.SetAnalysisBlockSize(nAnalysisBlockSize);
            }

            AllParamSignalFileReset();
        }
        #endregion

        #region 数据文件操作
        /// <summary>
        /// 关闭算法模块相关文件
        /// </summary>
        public override void CloseFile()
        {
            // The base class closes first, then each data operator that exists.
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
            if (m_DifferFFTDataOperator != null)
            {
                m_DifferFFTDataOperator.CloseFile();
            }
        }

        /// <summary>
        /// 删除所有文件
        /// </summary>
        public override void DelAllFile()
        {
            // Both data files are deleted before the base class removes its own files.
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            if (m_DifferFFTDataOperator != null)
            {
                m_DifferFFTDataOperator.DelFile();
            }
            base.DelAllFile();
        }

        /// <summary>
        /// 创建或打开文件，如果创建则写入文件头信息；如果打开则读取文件头信息；
        /// </summary>
        /// <param name="directory">算法文件所在目录</param>
        /// <param name="isCreate">是否是创建文件</param>
        protected override void CreateOrOpenFile(string directory, bool isCreate)
        {
            int i;
            int nDataSize;

            // Online modules keep no files. The data operators are also not assigned here in that
            // case.
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (DesSignals == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }

            //确定各信号的数据处理对象
            for (i = 0; i < DesSignals.Count; ++i)
            {
                // NO_UNIFORM_LINE_TYPE destinations write through the FFT operator and all others
                // through the waveform operator.
                if (DesSignals[i].GetSignalType() != SignalType.NO_UNIFORM_LINE_TYPE)
                {
                    DesSignals[i].SetDataOperator(m_DataOperator);
                }
                else
                {
                    DesSignals[i].SetDataOperator(m_DifferFFTDataOperator);
                }
            }

            // When no destination stores data, operators are assigned but no file is created or
            // opened.
            if (!IsStore())
            {
                return;
            }

            //创建或打开数据文件
            nDataSize = 4 * this.GetAnalysisBlockSize();
            m_DataOperator.SetParam(m_SampleDataCollect, nDataSize, this.GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(directory, m_FileName, m_FileSuffix, isCreate, false, true);
            m_DifferFFTDataOperator.SetParam(m_SampleDataCollect, nDataSize, this.GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DifferFFTDataOperator.OpenFile(directory, m_DifferFFTFileName, m_FileSuffix, isCreate, false, true);

            // A new file gets a fresh header with flag 0, which StopSample later rewrites with
            // flag 1. An existing file has its header read back into the destinations.
            if (@isCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }
        }

        /// <summary>
        /// 存储文件头信息
        /// </summary>
        protected override void SaveFileHeader(int isCorectSaveFlag)
        {
            // Both files get identical headers built from DesSignals[0]: a FileHeadInfo block at
            // offset 0, followed by that signal's header right after it.
            byte[] header;
            byte[] byHead;
            FileHeadInfo headInfo;

            if (DesSignals == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }

            Signal sourceSignal;
            sourceSignal = DesSignals[0];

            headInfo = new FileHeadInfo();
            headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(sourceSignal.GetHeaderType()), isCorectSaveFlag);
            byHead = ObjectBytesMutualConvert.ObjectToBytes(headInfo);

            header = byHead;
            m_DataOperator.WriteHeadData(0, header, 0, header.Length);
            m_DifferFFTDataOperator.WriteHeadData(0, header, 0, header.Length);

            byte[] bytehead;
            bytehead = ObjectBytesMutualConvert.ObjectToBytes(sourceSignal.GetHeader());

            m_DataOperator.WriteHeadData(header.Length, bytehead, 0, bytehead.Length);
            m_DifferFFTDataOperator.WriteHeadData(header.Length, bytehead, 0, bytehead.Length);
           
        }

        /// <summary>
        /// 读取文件头
        /// </summary>
        private void ReadFileHeader()
        {
            // Reads only the waveform file. The signal header found there is cloned into every
            // destination, including the FFT signal.
            if (DesSignals == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            Signal sourceSignal;
            sourceSignal = DesSignals[0];

            FileHeadInfo infoHead = new FileHeadInfo();
            byte[] bytesHead;
            byte[] headByte;
            int size;
            int nReadLen = 0;
            size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
            bytesHead = new byte[size];
            // A short read, a failed conversion or a flag that fails IsFlagCorrect makes the
            // method return, leaving the destinations' headers unchanged.
            nReadLen = m_DataOperator.ReadHeadData(bytesHead, 0, bytesHead.Length);
            if (nReadLen != bytesHead.Length)
            {
                return;
            }
            infoHead = ObjectBytesMutualConvert.BytesToObject(bytesHead, 0, bytesHead.Length, infoHead.GetType()) as FileHeadInfo;
            if (infoHead == null)
            {
                return;
            }
            if (!infoHead.IsFlagCorrect())
            {
                return;
            }
            // The signal-header length and offset come from the FileHeadInfo just read, not from
            // the current header type.
            headByte = new byte[infoHead.GetSignalHeaderSize()];
            nReadLen = m_DataOperator.ReadHeadData(headByte, infoHead.GetHeadInfoSize(), headByte.Length);
            if (nReadLen != headByte.Length)
            {
                return;
            }

            SignalHeader signalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(headByte, 0, headByte.Length, sourceSignal.GetHeaderType());
            for (int i = 0; i < DesSignals.Count; i++)
            {
              DesSignals[i].SetHeader(signalHeader.Clone());
            }

        }
        #endregion
       
        #region 测试功能

        /// <summary>
        /// Casts each value to float and multiplies it by the coefficient. For example, {1.5, -2}
        /// with 2 gives {3, -4}, and an empty input gives an empty array.
        /// </summary>
        public float[] TestFltCoief(double[] temp, float fltCoief)
        {
            float[] m_Data = new float[temp.Count()];
            for (int i = 0; i < temp.Count(); i++)
            {
                m_Data[i] = (float)temp[i] * fltCoief;
            }
          return m_Data;
        }

        #endregion
    }
}
