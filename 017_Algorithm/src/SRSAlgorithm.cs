/*
 * Computes shock response spectra from one source signal and produces up to five result signals,
 * SRS, PSR, NSR, MSR and RSR, each of which can be stored in its own file through its own data
 * operator. LinkSignal creates the enabled result signals, and PrepareAlg then sets up the block
 * splitter, the trigger processor and the spectrum engine. Data reaches the engine in one of two
 * ways: DelData_NoTrig cuts the source into analysis blocks, or the trigger processor raises its
 * event. Both paths end in CalSrs followed by ProcessSrs, which converts each spectrum and writes
 * it to the signal buffer and, when storing, to the file. All settings live in m_AlgParam, which
 * is persisted to XML and cloned into every result signal, and each setter finishes with
 * AllParamSignalFileReset.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

using ObdeVio;


namespace Algorithm
{
    /// <summary>
    /// 冲击响应谱算法类
    /// </summary>
    public class SRSAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// SaveAlgorithm writes these XML element names and LoadDHAlgorithm reads them back, one
        /// name/suffix pair per result file. The SRS pair holds the inherited m_FileName and
        /// m_FileSuffix, and the other four pairs hold the extra result files.
        /// </summary>
        public const string XML_SRSNAME = "SRSName";
        public const string XML_SRSSUFFIX = "SRSSuffix";

        public const string XML_PSRNAME = "PSRName";
        public const string XML_PSRSUFFIX = "PSRSuffix";

        public const string XML_NSRNAME = "NSRName";
        public const string XML_NSRSUFFIX = "NSRSuffix";

        public const string XML_MSRNAME = "MSRName";
        public const string XML_MSRSUFFIX = "MSRSuffix";

        public const string XML_RSRNAME = "RSRName";
        public const string XML_RSRSUFFIX = "RSRSuffix";

        /// <summary>
        /// Every result signal type this algorithm can produce; the constructor appends all of them
        /// to m_ExistSignalTypes. The array is public and static, so its contents are shared by
        /// every instance.
        /// </summary>
        public static int[] SupportSignalType = new int[]{SRSSignal.galTypeSRSSignal,
                                                          PSRSignal.galTypePSRSignal,
                                                          NSRSignal.galTypeNSRSignal,
                                                          MSRSignal.galTypeMSRSignal,
                                                          RSRSignal.galTypeRSRSignal};
        /// <summary>
        /// There is one data operator for each extra result type, while the SRS result uses the
        /// inherited m_DataOperator. CreateOrOpenFile, SaveSrsData, DelFile, ReadFileHeader,
        /// SaveFileHeader and ChangeSaveFileStatus pick the operator by signal type, so adding a
        /// type means extending all of those switches.
        /// </summary>
        private SourceDataOperator   m_DataPsrOperator;
        private SourceDataOperator   m_DataNsrOperator;

        private SourceDataOperator   m_DataMsrOperator;
        private SourceDataOperator   m_DataRsrOperator;

        /// <summary>
        /// Spectrum engine. PrepareAlg configures it and calls BeginCalc, CalSrs computes one
        /// block, and GetResultData reads its m_pMSR/m_pNSR/m_pPSR/m_pRSR/m_pSRS arrays straight
        /// afterwards. For that reason ProcessSrs is always called between one CalSrs and the next.
        /// </summary>
        protected SrsAlg n_SrsAlg;

        /// <summary>
        /// Splits the incoming source stream into blocks of AnalysisBlockSize values. PrepareAlg
        /// sets its wrap info and calls ReSet on it before each run.
        /// </summary>
        private OverlapBlockData m_SrsBlockData = new OverlapBlockData();

        /// <summary>
        /// Holds all the settings: enabled outputs, block size, damping, octave, boundaries,
        /// trigger, window and calculation type. It is written to and read from the SRSParam XML
        /// element, and InitAttriAndHeader hands each result signal its own clone.
        /// </summary>
        public  SRSParam        m_AlgParam = null;

        private string          m_strPSRFileName;
        private string          m_strPSRFileSuffix;

        private string          m_strNSRFileName;
        private string          m_strNSRFileSuffix;

        private string          m_strMSRFileName;
        private string          m_strMSRFileSuffix;

        private string          m_strRSRFileName;
        private string          m_strRSRFileSuffix;

        /// <summary>
        /// Used only when m_AlgParam.m_TrigSignal is set. The constructor wires its EventTrig to
        /// m_TrigProcesser_EventTrig, and that handler runs the spectrum for each triggered block.
        /// </summary>
        private TrigProcessor m_TrigProcesser = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SRSAlgorithm()
            :base()
        {
            // Every new instance starts with GUID-based file names for all five results, so two
            // instances don't share names. LoadDHAlgorithm and Clone overwrite these names with
            // stored or copied ones.
            m_FileSuffix = ".srs";
            m_strPSRFileName = Guid.NewGuid().ToString();
            m_strPSRFileSuffix = ".psr";

            m_strMSRFileName = Guid.NewGuid().ToString();
            m_strMSRFileSuffix = ".msr";

            m_strNSRFileName = Guid.NewGuid().ToString();
            m_strNSRFileSuffix = ".nsr";

            m_strRSRFileName = Guid.NewGuid().ToString();
            m_strRSRFileSuffix = ".rsr";

            m_FileName = Guid.NewGuid().ToString();
            m_AlgorithmType = DH_ALGORTITHM_TYPE.AT_SRS;

            n_SrsAlg = new SrsAlg();

            m_DataPsrOperator = new SourceDataOperator();
            // Each of the four extra operators gets a 4096-byte file head size. SaveFileHeader
            // fills that head with a FileHeadInfo followed by the signal header.
            m_DataPsrOperator.SetFileHeadSize(4096);

            m_DataNsrOperator = new SourceDataOperator();
            m_DataNsrOperator.SetFileHeadSize(4096);

            m_DataMsrOperator = new SourceDataOperator();
            m_DataMsrOperator.SetFileHeadSize(4096);

            m_DataRsrOperator = new SourceDataOperator();
            m_DataRsrOperator.SetFileHeadSize(4096);

            m_AlgParam = new SRSParam();

            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_TrigProcesser = new TrigProcessor();
            // Triggered blocks reach this instance through this handler rather than through
            // DelData_NoTrig.
            m_TrigProcesser.EventTrig += new EventHandler<TrigEventArgs>(m_TrigProcesser_EventTrig);

        }

        /// <summary>
        /// 加载Xml节点中的信息
        /// </summary>
        /// <param name="node">Xml节点</param>
        /// <param name="strDirectory">基准目录</param>
        /// <param name="bNew">新建标志</param>
        /// <param name="bOnLine">在线分析标志</param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The ten file names and suffixes are read first and the parameters next, and the base
            // load is called last.
            ObdeVio.ExtFun.GetValue(node, XML_SRSNAME, ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, XML_SRSSUFFIX, ref m_FileSuffix);

            ObdeVio.ExtFun.GetValue(node, XML_PSRNAME, ref m_strPSRFileName);
            ObdeVio.ExtFun.GetValue(node, XML_PSRSUFFIX, ref m_strPSRFileSuffix);

            ObdeVio.ExtFun.GetValue(node, XML_NSRNAME, ref m_strNSRFileName);
            ObdeVio.ExtFun.GetValue(node, XML_NSRSUFFIX, ref m_strNSRFileSuffix);

            ObdeVio.ExtFun.GetValue(node, XML_MSRNAME, ref m_strMSRFileName);
            ObdeVio.ExtFun.GetValue(node, XML_MSRSUFFIX, ref m_strMSRFileSuffix);

            ObdeVio.ExtFun.GetValue(node, XML_RSRNAME, ref m_strRSRFileName);
            ObdeVio.ExtFun.GetValue(node, XML_RSRSUFFIX, ref m_strRSRFileSuffix);

            // When the SRSParam element is missing, m_AlgParam keeps the values it had before the
            // call.
            XmlNode xmlNodeParam = node.SelectSingleNode("SRSParam");
            if (xmlNodeParam != null)
            {
                m_AlgParam.ReadGroupEx(xmlNodeParam);
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 保存Xml节点中的信息
        /// </summary>
        /// <param name="node">保存的节点</param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes the same element names that LoadDHAlgorithm reads. The SRSParam child is
            // appended after the ten name/suffix children and before the base class adds its own
            // content.
            ObdeVio.ExtFun.AddChild(node, XML_SRSNAME, m_FileName);
            ObdeVio.ExtFun.AddChild(node, XML_SRSSUFFIX, m_FileSuffix);

            ObdeVio.ExtFun.AddChild(node, XML_PSRNAME, m_strPSRFileName);
            ObdeVio.ExtFun.AddChild(node, XML_PSRSUFFIX, m_strPSRFileSuffix);

            ObdeVio.ExtFun.AddChild(node, XML_NSRNAME, m_strNSRFileName);
            ObdeVio.ExtFun.AddChild(node, XML_NSRSUFFIX, m_strNSRFileSuffix);

            ObdeVio.ExtFun.AddChild(node, XML_MSRNAME, m_strMSRFileName);
            ObdeVio.ExtFun.AddChild(node, XML_MSRSUFFIX, m_strMSRFileSuffix);

            ObdeVio.ExtFun.AddChild(node, XML_RSRNAME, m_strRSRFileName);
            ObdeVio.ExtFun.AddChild(node, XML_RSRSUFFIX, m_strRSRFileSuffix);

            // Note that xmlParam is appended to node in this method.
            XmlElement xmlParam = node.OwnerDocument.CreateElement("SRSParam");

            m_AlgParam.SaveGroupEx(xmlParam);
            node.AppendChild(xmlParam);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 克隆算法类的实例
        /// </summary>
        /// <param name="cloneParentGroup">克隆算法类的父组</param>
        /// <param name="passparam">数据传递类</param>
        /// <param name="strDirectory">基准目录</param>
        /// <param name="bNew">新建标识</param>
        /// <returns>算法类的实例</returns>        
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The clone reuses this instance's file names and suffixes and gets its own parameter
            // object from m_AlgParam.Clone(). All of these are copied before PrepareAlgModule and
            // CreateOrOpenFile run, because both read them.
            SRSAlgorithm algclone = (SRSAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            algclone.m_strPSRFileName = this.m_strPSRFileName;
            algclone.m_strPSRFileSuffix = this.m_strPSRFileSuffix;
            algclone.m_strNSRFileName = this.m_strNSRFileName;
            algclone.m_strNSRFileSuffix = this.m_strNSRFileSuffix;
            algclone.m_strMSRFileName = this.m_strMSRFileName;
            algclone.m_strMSRFileSuffix = this.m_strMSRFileSuffix;
            algclone.m_strRSRFileName = this.m_strRSRFileName;
            algclone.m_strRSRFileSuffix = this.m_strRSRFileSuffix;

            algclone.m_AlgParam = this.m_AlgParam.Clone();
            algclone.m_FileName = this.m_FileName;
            algclone.m_FileSuffix = this.m_FileSuffix;

            algclone.PrepareAlgModule(false, true);
            algclone.CreateOrOpenFile(strDirectory, bNew);

            return algclone;
        }

        /// <summary>
        /// Linear search over DesSignals that returns the first result signal of the given type, or
        /// null when there is none.
        /// </summary>
        private Signal GetSrsDesSignal(int nSignalType)
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == nSignalType)
                    return DesSignals[i];
            }

            return null;
        }

        /// <summary>
        /// 创建信号
        /// </summary>
        /// <param name="_type">信号类型</param>
        /// <returns>信号</returns>
        public override Signal CreateSignal(int _type)
        {
            // Called with no source signal, so the new signal is neither renamed nor initialised
            // from a source. It still gets its attributes, header and unit, and is added to the
            // result list.
            Signal signal = null;
            signal = CreateSrsSignal(null, _type);

            return signal;

        }

        /// <summary>
        /// The unit follows m_AlgParam.m_CalType, and any value other than the three listed gives
        /// an empty unit. SetCalType reapplies the result to existing result signals.
        /// </summary>
        private string GetUnit()
        {
            string m_Unit;

            switch (m_AlgParam.m_CalType)
            {
                case SRS_TYPE.SRS_G:
                    m_Unit = "G";
                    break;
                case SRS_TYPE.SRS_SPEED:
                    m_Unit = "m/s";
                    break;
                case SRS_TYPE.SRS_MOVE:
                    m_Unit = "m";
                    break;
                default:
                    m_Unit = "";
                    break;
            }

            return m_Unit;
        }

        /// <summary>
        /// Builds the result signal for one type. When a source is given, the signal is named after
        /// the source plus a fixed suffix, so a source named "Ch1" gives "Ch1 Maximum SRS" for the
        /// SRS type. It then fills attributes and header from m_AlgParam, sets the unit and
        /// registers the signal through AddDesSignal. An unknown type returns null and adds
        /// nothing.
        /// </summary>
        private Signal CreateSrsSignal(Signal signalSource, int _Type)
        {
            Signal signal = null;
            string scenename = string.Empty;
            string unit = GetUnit();
            string strname = string.Empty;
            int signalType = _Type;

            switch (_Type)
            {
                case SignalType.SRS:
                    {
                        signal = new SRSSignal();
                        scenename = " Maximum SRS";
                        break;
                    }
                case SignalType.PSR:
                    {
                        signal = new PSRSignal();
                        scenename = " Maximum Plus SRS";
                        break;
                    }
                case SignalType.NSR:
                    {
                        signal = new NSRSignal();
                        scenename = " Maximum Minus SRS";
                        break;
                    }
                case SignalType.RSR:
                    {
                        signal = new RSRSignal();
                        scenename = " Residual SRS";
                        break;
                    }
                case SignalType.MSR:
                    {
                        signal = new MSRSignal();
                        scenename = " Initial SRS";
                        break;
                    }
                default:
                    signal = null;
                    break;
            }

            if (null != signal)
            {
                if (null != signalSource)
                {
                    strname = signalSource.GetName() + scenename;

                    signal.ChangeSignalName(strname);
                    signal.InitSignal(signalSource);
                }

                InitAttriAndHeader(signal);
                InitSignal(signal);

                signal.SetUnit(unit);

                AddDesSignal(signal);
            }
            return signal;
        }


        /// <summary>
        /// 计算完成过后，需要给目的信号计算
        /// </summary>
        /// <param name="sourcesignals">源信号列表</param>
        /// <returns>目标信号列表</returns>
        public override System.Collections.Generic.List<Signal> LinkSignal(params Signal[] sourcesignals)
        {

            // With no source signals, the current result list is returned unchanged and nothing is
            // rebuilt.
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return m_DesSignals;
            }

            // Only the first source signal is used; any further arguments are ignored.
            Signal curSignal = sourcesignals[0];
            DelAlgorithm();

            AddSourceSignal(curSignal);
            #region 设置目标信号
            // The result signals are created in the order MSR, NSR, PSR, RSR, SRS, each only if
            // its flag is set. This is the order in which AddDesSignal receives them.
            if (m_AlgParam.m_pMSR)
            {
                CreateSrsSignal(curSignal, SignalType.MSR);
            }

            if (m_AlgParam.m_pNSR)
            {
                CreateSrsSignal(curSignal, SignalType.NSR);
            }

            if (m_AlgParam.m_pPSR)
            {
                CreateSrsSignal(curSignal, SignalType.PSR);
            }

            if (m_AlgParam.m_pRSR)
            {
                CreateSrsSignal(curSignal, SignalType.RSR);
            }

            if (m_AlgParam.m_pSRS)
            {
                CreateSrsSignal(curSignal, SignalType.SRS);
            }

            #endregion

            // This runs after the result signals exist because PrepareAlg passes the sample
            // frequency and block size to the engine only when DesSignals is non-empty.
            PrepareAlgModule(false, true);

            // Offline, the result signals are marked valid and their files are created fresh in
            // m_AlgDir. Online, no file is created here, and the typed CreateOrOpenFile would also
            // return early.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(AlgSignalStatus.ValidOrExist);

                CreateOrOpenFile(m_AlgDir, true);
            }

            return m_DesSignals;

        }

        /// <summary>
        /// 获取分析块大小
        /// </summary>
        protected virtual int AnalysisBlockSize
        {
            // Virtual, so a derived class can supply another block size. PrepareAlg passes it to
            // the block splitter, the trigger processor and the engine.
            get { return this.m_AlgParam.m_nAnalysisBlockSize; }
        }
        /// <summary>
        /// 算法计算前的前期准备：处理窗口、计算常量项等
        /// </summary>
        private void PrepareAlg()
        {
            int nInstantIndex = AnalysisBlockSize;

            // Called before nDataCount and the other parameter values are passed to setSRSParam
            // below.
            this.m_AlgParam.CalSRSMaxMinDataCount();

            // The third SetWrapInfo argument is 1 online and 0 offline. ReSet is called only after
            // the wrap info has been set.
            if (m_IsOnLineStatus)
            {
                m_SrsBlockData.SetWrapInfo(nInstantIndex, 0, 1);
            }
            else
            {
                m_SrsBlockData.SetWrapInfo(nInstantIndex, 0, 0);
            }

            m_SrsBlockData.ReSet();

            // The level stays 0 when there is no trigger signal or when its FullValue comes back
            // null. Otherwise it is a percentage of full scale: a FullValue of 10 with m_TrigLevel
            // 25 gives 10 × 0.25 = 2.5.
            float trigLevel = 0;

            Signal sgnLevel = m_AlgParam.m_TrigSignal;

            if (sgnLevel != null)
            {
                float fullValue = 0;

                // The new object is only a placeholder, because the out argument replaces it.
                object objVal = new object();
                sgnLevel.GetParamValue("FullValue", null, out objVal);
                if (objVal != null)
                {
                    fullValue = ObdeVio.ExtFun.ToFloat(objVal.ToString());

                    trigLevel = fullValue * (this.m_AlgParam.m_TrigLevel / 100.0f);
                }
            }

            // SetParam is called even when sgnLevel is null, so the trigger processor always holds
            // the current block size and delay. DelData only uses it when a trigger signal is set.
            m_TrigProcesser.SetParam(sgnLevel,
                                      SourceSignals,
                                       nInstantIndex,
                                        this.m_AlgParam.m_DelayCount,
                                         trigLevel, null);

            n_SrsAlg.setSRSParam(this.m_AlgParam.nDataCount, this.m_AlgParam.DampRatio, this.m_AlgParam.Octave, this.m_AlgParam.LowBoundary);
            n_SrsAlg.SetWindowType((int)this.m_AlgParam.m_WindowParam.m_nWinType, this.m_AlgParam.m_WindowParam.m_fltStartWinWidth, this.m_AlgParam.m_WindowParam.m_fltEndWinWidth);

            // Without result signals, this call does not pass a sample frequency or block size to
            // the engine.
            if (DesSignals.Count > 0)
            {
                n_SrsAlg.SetFreq(DesSignals[0].GetSampleFreq());
                n_SrsAlg.SetBlockSize(nInstantIndex);
            }

            // BeginCalc comes last, after every setting has been handed to the engine.
            n_SrsAlg.BeginCalc();
        }

        /// <summary>
        /// 准备计算数据
        /// </summary>
        /// <param name="bDelFileData">是否保存中间数据</param>
        /// <param name="bResetSignal">是否重置目的信号</param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // PrepareAlg runs first. When bDelFileData is true, the data of all five operators is
            // cleared before the base preparation runs.
            PrepareAlg();
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
                m_DataPsrOperator.ClearData();
                m_DataNsrOperator.ClearData();
                m_DataMsrOperator.ClearData();
                m_DataRsrOperator.ClearData();
            }
            // base 
            base.PrepareAlgModule(bDelFileData, bResetSignal);     
        }

        /// <summary>
        /// 准备采集到新的块信息：例如新建立数据文件、初始化在线计算的状态参数等
        /// </summary>
        /// <param name="sampleinfo">采集块的相关信息</param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // The base preparation runs first, then PrepareAlg rebuilds the engine and block
            // splitter, and finally the trigger processor is reset. Each acquisition therefore
            // starts with that state set up again.
            base.PrepareSample(sampleinfo);
            // 准备算法
            PrepareAlg();
            m_TrigProcesser.Reset();
            // Fast saving is opened on the five operators of the algorithm that
            // GetSaveDataAlgorithm returns, using the mapping size from sampleinfo. When it
            // returns nothing of this type, no file is opened.
            SRSAlgorithm algSave =this.GetSaveDataAlgorithm(false) as SRSAlgorithm;
            if (algSave != null)
            {
                algSave.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                algSave.m_DataRsrOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                algSave.m_DataPsrOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                algSave.m_DataNsrOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                algSave.m_DataMsrOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// 停止采样
        /// </summary>
        public override void StopSample()
        {
            // File lengths are adjusted on all five operators of the save algorithm before the
            // base stop runs.
            SRSAlgorithm algSave = this.GetSaveDataAlgorithm(false) as SRSAlgorithm;
            if (algSave != null)
            {
                algSave.m_DataOperator.ModifyFileLength();
                algSave.m_DataRsrOperator.ModifyFileLength();
                algSave.m_DataMsrOperator.ModifyFileLength();
                algSave.m_DataNsrOperator.ModifyFileLength();
                algSave.m_DataPsrOperator.ModifyFileLength();
            }

            base.StopSample();
        }

        /// <summary>
        /// 初始化目的信号的头信息及属性
        /// </summary>
        /// <param name="signal">目的信号</param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            // A null signal is ignored. A signal whose runtime type does not match its reported
            // type returns before its attributes or header are touched.
            if (null == signal)
            {
                return;
            }

            base.InitAttriAndHeader(signal);

            SRSAttri attributes = null;
            SRSHeader header = null;

            int nSignalType = signal.GetSignalType();

            switch (nSignalType)
            {

                case SignalType.MSR:
                    {
                        MSRSignal msr = signal as MSRSignal;
                        if (msr == null) return;

                        attributes = msr.GetMsrAttri();
                        header = msr.GetMsrHeader();

                        break;
                    }

                case SignalType.NSR:
                    {
                        NSRSignal nsr = signal as NSRSignal;
                        if (nsr == null) return;
                        attributes = nsr.GetNsrAttri();
                        header = nsr.GetNsrHeader();

                        break;
                    }

                case SignalType.PSR:
                    {
                        PSRSignal psr = signal as PSRSignal;
                        if (psr == null) return;

                        attributes = psr.GetPsrAttri();
                        header = psr.GetPsrHeader();

                        break;
                    }
                case SignalType.RSR:
                    {
                        RSRSignal rsr = signal as RSRSignal;
                        if (rsr == null) return;

                        attributes = rsr.GetRsrAttri();
                        header = rsr.GetRsrHeader();

                        break;
                    }

                case SignalType.SRS:
                    {
                        SRSSignal srs = signal as SRSSignal;
                        if (srs == null) return;

                        attributes = srs.GetSrsAttri();
                        header = srs.GetSrsHeader();

                        break;
                    }
                default:
                    {
                        attributes = null;
                        header = null;
                        break;
                    }


            }

            // Each result signal gets its own copy of the parameters and of the window settings.
            // FireBlockSizeChanged is raised after the attributes are set and before the header's
            // window is updated.
            attributes.srsParam = m_AlgParam.Clone();
            signal.FireBlockSizeChanged();
            header.m_WindowParam = m_AlgParam.m_WindowParam.Clone();
        }

        /// <summary>
        /// 获取算法具备文件操作符的数量(单位：个)
        /// </summary>
        /// <returns>算法具备文件操作符的数量(单位：个)</returns>
        public override int GetFileOperatorCount()
        {
            // One inherited operator plus the four extra ones: SRS, PSR, NSR, MSR and RSR.
            return 5;
        }

        /// <summary>
        /// 数据发生变化时通知
        /// </summary>
        /// <param name="sender">事件发出对象</param>
        /// <param name="args">传递参数</param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Online, every change is processed. Offline, a change is processed only while
            // SrsConfigHelper.IsSrsCalSelectData is false; otherwise the notification does
            // nothing.
            if (m_IsOnLineStatus || !SrsConfigHelper.IsSrsCalSelectData)
            {
                DelData();
                return;
            }
        }

        /// <summary>
        /// 延时计算部分
        /// </summary>
        private void DelData()
        {
            // Exceptions are written to the log at Error level together with the stack trace and
            // are not rethrown, so the notifying caller continues.
            try
            {
                if (!IsExistSourceSignal())
                {
                    return;
                }

                // Nothing is computed unless a source signal exists and IsExistStatusOn is true.
                if(!IsExistStatusOn())
                {
                    return;
                }

                // With a trigger signal, blocks come from the trigger processor through EventTrig.
                // Without one, all pending source data is cut into blocks directly.
                Signal sgnTrig = this.m_AlgParam.m_TrigSignal;
                if (sgnTrig != null)
                {
                    DelData_Trig();
                }
                else
                {
                    DelData_NoTrig();
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        private void DelData_NoTrig()
        {
            int curPos = 0;
            List<DATAPOS> lstDataPos = null;
            float[] pBuffer = null;
            bool bEnd;

            long lRTotalDataPos;
            // Fetches the pending data of the first source into pBuffer, with lstDataPos
            // describing its segments. A false result means there is nothing to process.
            bool bRet = m_ProcessData.GetProcessData(SourceSignals[0],
                ref pBuffer, 0, out curPos, out lstDataPos, out bEnd, false);
            if (!bRet)
            {
                return;
            }
            else
            {
                // The end position is the last segment's start plus its count. A last segment
                // starting at 4096 with 1024 values gives 5120, which SetPosCount stores together
                // with curPos.
                lRTotalDataPos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos +
                   lstDataPos[lstDataPos.Count - 1].nPerDataCount;
            }

            m_ProcessData.SetPosCount(curPos, lRTotalDataPos);

            bool bok = false;
            int bufDataCount = 0;
            // Segments lie back to back in pBuffer, and bufDataCount is the offset of each one.
            // With segments of 1000 and 500 values, the second starts at offset 1000. FillData
            // returns the number of complete blocks, and 0 means only a partial block has
            // accumulated so far.
            for (int i = 0; i < lstDataPos.Count; i++)
            {
                int nRet = m_SrsBlockData.FillData(lstDataPos[i].nTotalDataPos,
                    pBuffer, lstDataPos[i].nPerDataCount,
                    bufDataCount);
                bufDataCount += (int)lstDataPos[i].nPerDataCount;
                if (nRet == 0)
                {
                    continue;
                }

                bok = true;
                // The index of the first completed block. It is incremented per block, so each
                // block of the batch gets its own position.
                int iInstantIndex = m_SrsBlockData.GetStartBlockIndex();
                List<float[]> buffers = m_SrsBlockData.GetProcessBlockData();

                for (int iBlock = 0; iBlock < nRet; iBlock++)
                {
                    // ProcessSrs reads the engine's result arrays, so it must run before the next
                    // CalSrs.
                    n_SrsAlg.CalSrs(buffers[iBlock]);
                    ProcessSrs(curPos, iInstantIndex);
                    iInstantIndex++;
                }
            }

            // Listeners are notified once per call, and only if at least one block was computed.
            if (bok)
            {
                FireDesSignalDataChangeEvent();
            }
        }

        private void DelData_Trig()
        {
            m_TrigProcesser.DelData(true);
        }
        private void m_TrigProcesser_EventTrig(object sender, TrigEventArgs e)
        {
            // Only the first buffer of the triggered data is used. It is computed only if its
            // length equals m_nAnalysisBlockSize, the parameter field rather than the overridable
            // AnalysisBlockSize; any other length is dropped.
            List<float[]> buffers = e.m_TrigData;
            int nInstantIndex = e.m_BlockIndex;
            float[] buffer = null;

            if (buffers != null)
            {
                if (buffers.Count > 0)
                {
                    buffer = buffers[0];
                }

                if (buffer != null && buffer.Length == this.m_AlgParam.m_nAnalysisBlockSize)
                {
                    n_SrsAlg.CalSrs(buffer);
                    // In the triggered path, ProcessSrs gets 0 as its first argument and the
                    // event's block index as its second.
                    ProcessSrs(0, nInstantIndex);
                    FireDesSignalDataChangeEvent();
                }
            }
        }

        /// <summary>
        /// Raises a data-changed event, with argument false, on every result signal.
        /// </summary>
        protected void FireDesSignalDataChangeEvent()
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].FireDataChangedEvent(false);
            }
        }

        /// <summary>
        /// Picks the engine's result array for the requested type. An unknown type passes null on,
        /// and SrsDataHelper.GetSrsData converts the array by calType against the x-axis data.
        /// </summary>
        private float[] GetResultData(int signalType, int calType, float[] lstXData)
        {
            float[] pSrsData = null;
            int nSRSType = signalType;
            switch (nSRSType)
            {
                case SignalType.MSR:
                    pSrsData = n_SrsAlg.m_pMSR;
                    break;
                case SignalType.NSR:
                    pSrsData = n_SrsAlg.m_pNSR;
                    break;
                case SignalType.PSR:
                    pSrsData = n_SrsAlg.m_pPSR;
                    break;
                case SignalType.RSR:
                    pSrsData = n_SrsAlg.m_pRSR;
                    break;
                case SignalType.SRS:
                    pSrsData = n_SrsAlg.m_pSRS;
                    break;

                default:
                    pSrsData = null;
                    break;
            }

            return SrsDataHelper.GetSrsData(calType, pSrsData, lstXData);

        }

        /// <summary>
        /// For each of the five types that has a result signal, this computes the position,
        /// converts the spectrum, writes it to the signal buffer and, when the signal stores data,
        /// to its file. Types without a result signal are skipped.
        /// </summary>
        protected void ProcessSrs(int nInstantIndex, int nBlockIndex)
        {
            List<int> lstSrsType = new List<int>();
            lstSrsType.Add(SignalType.MSR);
            lstSrsType.Add(SignalType.NSR);
            lstSrsType.Add(SignalType.PSR);
            lstSrsType.Add(SignalType.RSR);
            lstSrsType.Add(SignalType.SRS);

            int calType = this.m_AlgParam.m_CalType;

            float[] lstXData = null;

            // The x axis is derived once per call from nDataCount, LowBoundary and Octave and is
            // shared by all five types.
            SrsDataHelper.GetSrsXData(m_AlgParam.nDataCount, m_AlgParam.LowBoundary, m_AlgParam.Octave, ref lstXData);

            foreach (int nSignalType in lstSrsType)
            {
                Signal curSrsSignal = GetSrsDesSignal(nSignalType);
                int pos = 0;
                float[] pSrsData = null;
                if (null != curSrsSignal)
                {
                    // The signal derives the position from both indices. The same position is used
                    // for the buffer and the file, so memory blocks and file blocks line up.
                    pos = curSrsSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);


                    pSrsData = GetResultData(nSignalType, calType, lstXData);
                   
                    curSrsSignal.SaveBlockDataToBuffer(
                                          pos,
                                              m_AlgParam.nDataCount,
                                                  pSrsData, lstXData, false, false);


                    if (curSrsSignal.IsStoreData())
                    {
                        SaveSrsData(pos, pSrsData, m_AlgParam.nDataCount, nSignalType);
                    }

                 
                }

            }
        }


     
        /// <summary>
        /// Writes one block through the operator of the save algorithm that matches the type, and
        /// returns what SaveBlockData returns. It returns 0 when there is no save algorithm or the
        /// type is unknown.
        /// </summary>
        private long SaveSrsData(int nBlockIndex, float[] buffer, int count, int Srs_Type)
        {
            SRSAlgorithm algSave = this.GetSaveDataAlgorithm(false) as SRSAlgorithm;
            
            if (algSave == null)
            {
                return 0;
            }
            SourceDataOperator dataOperator = null;
            int nSrsType = Srs_Type;
            switch (nSrsType)
            {
                case SignalType.SRS:
                    {
                        dataOperator = algSave.m_DataOperator;
                        break;
                    }
                case SignalType.NSR:
                    {
                        dataOperator = algSave.m_DataNsrOperator;
                        break;
                    }
                case SignalType.PSR:
                    {
                        dataOperator = algSave.m_DataPsrOperator;
                        break;
                    }
                case SignalType.MSR:
                    {
                        dataOperator = algSave.m_DataMsrOperator;
                        break;
                    }

                case SignalType.RSR:
                    {
                        dataOperator = algSave.m_DataRsrOperator;
                        break;
                    }
            }

            if (dataOperator != null)
            {
                return dataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
            }

            return 0;
        }

        /// <summary>
        /// 设置CgSrs参数
        /// </summary>
        /// <param name="m_Param">CgSrs参数类型</param>
        /// <param name="cgValue">CgSrs参数</param>
        public void SetCgSrsParam(CgSrsParam m_Param, float cgValue)
        {
            // DampRatio and BlowUp are kept as reciprocals, BlowUp = 1 / (2 × DampRatio). A
            // damping of 0.05 gives a BlowUp of 10, and setting BlowUp to 25 gives a damping of
            // 0.02. The other parameters are set on their own.
            switch (m_Param)
            {
                case CgSrsParam.Octave:
                    m_AlgParam.Octave = cgValue;
                    break;
                case CgSrsParam.LowBoundary:
                    m_AlgParam.LowBoundary = cgValue;
                    break;
                case CgSrsParam.DampRatio:
                    m_AlgParam.DampRatio = cgValue;
                    m_AlgParam.BlowUp = 1.0f / (2.0f * cgValue);
                    break;
                case CgSrsParam.HighBoundary:
                    m_AlgParam.HighBoundary = cgValue;
                    break;
                case CgSrsParam.BlowUp:
                    m_AlgParam.BlowUp = cgValue;
                    m_AlgParam.DampRatio = 1.0f / (2.0f * cgValue);
                    break;
                default:
                    break;
            }
            // Runs after every call, including one whose parameter matched no case.
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置加窗类型
        /// </summary>
        /// <param name="winType">加窗类型</param>
        public void SetWinType(WIN_TYPE winType)
        {
            m_AlgParam.m_WindowParam.m_nWinType = winType;

            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置冲发值
        /// </summary>
        /// <param name="trigLevel">冲发值</param>
        public void SetTrigLevel(float trigLevel)
        {
            
            // Stored as a percentage. PrepareAlg multiplies it by the trigger signal's FullValue
            // divided by 100.
            m_AlgParam.m_TrigLevel = trigLevel;

            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置冲发通道时间历程曲线
        /// </summary>
        /// <param name="signal">冲发通道时间历程曲线</param>
        public void SetTrigSignal(Signal signal)
        {
            // DelData takes the triggered path whenever m_AlgParam.m_TrigSignal is non-null.
            m_AlgParam.SetTrigSignal(signal);
            AllParamSignalFileReset();
        }

        public Signal  GetTrigSignal()
        {
            return m_AlgParam.m_TrigSignal;
        }

        /// <summary>
        /// 设置延时点数
        /// </summary>
        /// <param name="delayCount">延时点数</param>
        public void SetDelayCount(int delayCount)
        {
            // PrepareAlg passes the delay count on to the trigger processor.
            m_AlgParam.m_DelayCount = delayCount;

            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置计算方式类型
        /// </summary>
        /// <param name="calType">计算类型</param>
        public void SetCalType(int calType)
        {
            // The new unit is applied to every existing result signal straight away, before the
            // reset.
            m_AlgParam.m_CalType = calType;
            string unit = GetUnit();
            foreach (Signal sgn in DesSignals)
            {
                sgn.SetUnit(unit);
            }

            AllParamSignalFileReset();
        }

        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            // After the base replacement, the trigger signal is looked up again by its stored type
            // and serial. An empty serial means there is no trigger to restore. The lookup result,
            // found or not, goes to SetTrigSignal, and the method returns true in every case.
            base.RepalceSourceSignalAfterOpenRun(ifind);

            if (string.IsNullOrEmpty(this.m_AlgParam.m_TrigSignalSerial))
            {
                return true;
            }
            else
            {
                Signal sgnFind = ifind.FindSignal(this.m_AlgParam.m_TrigSignalType,
                    this.m_AlgParam.m_TrigSignalSerial);
                this.m_AlgParam.SetTrigSignal(sgnFind);

                return true;
            }
        }

        public override bool RepalceSourceSignalAfterCloneOtherRun(
           ILookupSignal iFind,
           ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            // Same as after opening, except that Signal.FindSignal searches with both the source
            // and the destination time analysis. The method returns true in every case.
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);

            if (string.IsNullOrEmpty(this.m_AlgParam.m_TrigSignalSerial))
            {
                return true;
            }
            else
            {
                Signal sgnFind = Signal.FindSignal(this.m_AlgParam.m_TrigSignalType, this.m_AlgParam.m_TrigSignalSerial, iFind, sourceTimeAnalysis, desTimeAnalysis);
                this.m_AlgParam.SetTrigSignal(sgnFind);

                return true;
            }
        }

        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {

            base.ReplaceSourceSignalAfterClone(dictionary);

            // The dictionary is keyed by serial number. The trigger is replaced only when its
            // serial is present; otherwise it stays as it was.
            if (!string.IsNullOrEmpty(this.m_AlgParam.m_TrigSignalSerial)
                && dictionary.ContainsKey(this.m_AlgParam.m_TrigSignalSerial))
            {
                this.m_AlgParam.SetTrigSignal(
                    dictionary[this.m_AlgParam.m_TrigSignalSerial]);
            }
        }

        public override void ReplaceSourceSignalAfterCloneOtherRun(
           List<string> sourceserials,
           List<Signal> signals,
           ILookupSignal look,
           ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            // After the base replacement, the current trigger signal is passed through
            // SetTrigSignal again. A null trigger is left alone.
            if (this.m_AlgParam.m_TrigSignal != null)
            {
                this.m_AlgParam.SetTrigSignal(this.m_AlgParam.m_TrigSignal);
            }
        }

        public void SetSignalStatus(bool bUse, int m_Type)
        {
            // An unknown type changes no flag but still runs through the rest of the method.
            switch (m_Type)
            {           
                case SignalType.SRS:                    
                    this.m_AlgParam.m_pSRS = bUse;
                    break;
                case SignalType.NSR:
                    this.m_AlgParam.m_pNSR = bUse;
                    break;
                case SignalType.PSR:
                    this.m_AlgParam.m_pPSR = bUse;
                    break;
                case SignalType.RSR:
                    this.m_AlgParam.m_pRSR = bUse;
                    break;
                case SignalType.MSR:
                    this.m_AlgParam.m_pMSR = bUse;
                    break;

                default:
                    break;
            }

            if (!bUse)//此处不用判断类型，无论删掉什么数据，若已经产出，一律释放
            {
                // GetSrsDesSignal returns null when no signal of this type exists. DelFile does
                // nothing online.
                Signal signal= GetSrsDesSignal(m_Type);

                DelDesSignal(signal);

                DelFile(m_Type);
            }
            else if (m_SourceSignals.Count != 0)
            {
                // Enabling a type creates a result signal only when a source exists and no signal
                // of that type is present yet. The new signal is marked valid offline, and only
                // its own file is created.
                Signal signalNew = GetSrsDesSignal(m_Type);
                if (null == signalNew)
                {
                    signalNew = CreateSrsSignal(m_SourceSignals[0], m_Type);
                    if (!this.m_IsOnLineStatus)
                    {
                        signalNew.SetSignalStatus(AlgSignalStatus.ValidOrExist);
                    }
                    CreateOrOpenFile(m_AlgDir, true, m_Type);
                }
            }

            // The reset runs after either branch, and also when nothing was created or removed.
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 删除指定信号类型文件
        /// </summary>
        /// <param name="nSignalType">信号类型</param>
        protected void DelFile(int nSignalType)
        {
            // Online, no result file is deleted.
            if (m_IsOnLineStatus)
            {
                return;
            }
            switch (nSignalType)
            {

                case SignalType.SRS:
                    m_DataOperator.DelFile();
                    break;
                case SignalType.NSR:
                    m_DataNsrOperator.DelFile();
                    break;
                case SignalType.PSR:
                    m_DataPsrOperator.DelFile();
                    break;
                case SignalType.RSR:
                    m_DataRsrOperator.DelFile();
                    break;
                case SignalType.MSR:
                    m_DataMsrOperator.DelFile();
                    break;
                default:
                    break;

            }
        }

        

        /// <summary>
        /// Reads back what SaveFileHeader wrote: a FileHeadInfo at offset 0, followed by the signal
        /// header at GetHeadInfoSize with length GetSignalHeaderSize. Unknown types, a missing
        /// signal or a signal that does not store data return without reading.
        /// </summary>
        private void ReadFileHeader(int _Type)
        {
            SourceDataOperator dataOperator = null;
            Signal signal = null;
            byte[] HeadBytes = null;
            byte[] bytes = null;

            int nSignalType = _Type;

            FileHeadInfo fileheader = null;

            switch (nSignalType)
            {

                case SignalType.SRS:
                    {
                        dataOperator = m_DataOperator;
                        break;
                    }
                case SignalType.NSR:
                    {
                        dataOperator = m_DataNsrOperator;
                        break;
                    }
                case SignalType.PSR:
                    {
                        dataOperator = m_DataPsrOperator;
                        break;
                    }
                case SignalType.MSR:
                    {
                        dataOperator = m_DataMsrOperator;
                        break;
                    }
                case SignalType.RSR:
                    {
                        dataOperator = m_DataRsrOperator;
                        break;
                    }
            }

            if (null == dataOperator)
            {
                return;
            }

            if (DesSignals.Count == 0)
            {
                return;
            }

            signal = GetSrsDesSignal(_Type);

            if (null == signal)
            {
                return;
            }

            if (!signal.IsStoreData())
            {
                return;
            }

            fileheader = new FileHeadInfo();

            // The buffer is sized to the marshalled size of FileHeadInfo, the same structure that
            // SaveFileHeader serialises.
            HeadBytes = new byte[Marshal.SizeOf(typeof(FileHeadInfo))];

            dataOperator.ReadHeadData(HeadBytes, 0, HeadBytes.Length);

            fileheader = ObjectBytesMutualConvert.BytesToObject(HeadBytes, 0, HeadBytes.Length, fileheader.GetType()) as FileHeadInfo;

            // When the header cannot be converted or its flag check fails, the signal keeps its
            // current header.
            if (null == fileheader || !fileheader.IsFlagCorrect())
            {
                return;
            }

            bytes = new byte[fileheader.GetSignalHeaderSize()];

            dataOperator.ReadHeadData(bytes, fileheader.GetHeadInfoSize(), bytes.Length);

            // The header type comes from the signal itself, so each result type deserialises into
            // its own header class.
            SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bytes, 0, bytes.Length, signal.GetHeaderType());
            signal.SetHeader(header);
        }
        /// <summary>
        /// 创建或打开文件
        /// </summary>
        /// <param name="strDirectory">目录路径</param>
        /// <param name="bCreate">创建标识</param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Each typed call applies its own guards, so types that are disabled or not stored are
            // skipped.
            CreateOrOpenFile(strDirectory, bCreate, SignalType.MSR);
            CreateOrOpenFile(strDirectory, bCreate, SignalType.NSR);
            CreateOrOpenFile(strDirectory, bCreate, SignalType.PSR);
            CreateOrOpenFile(strDirectory, bCreate, SignalType.RSR);
            CreateOrOpenFile(strDirectory, bCreate, SignalType.SRS);
            

        }


        /// <summary>
        /// Opens nothing when online, when there are no result signals, when this type has no
        /// signal or when the signal does not store data.
        /// </summary>
        protected void CreateOrOpenFile(string strDirectory, bool bCreate, int _Type)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (DesSignals.Count == 0)
            {
                return;
            }

            Signal signal = GetSrsDesSignal(_Type);

            if (null == signal)
            {
                return;
            }

            if (!signal.IsStoreData())
            {
                return;
            }

            int nSignalType = _Type;

            switch (nSignalType)
            {

                case SignalType.SRS:
                    {
                        // Each signal is bound to its operator before SetParam and OpenFile. The
                        // block size passed is 4 × nDataCount, so 200 spectrum points give 800.
                        // The SRS file uses the inherited m_FileName and m_FileSuffix.
                        signal.SetDataOperator(m_DataOperator);

                        m_DataOperator.SetParam(m_SampleDataCollect, 4 * m_AlgParam.nDataCount, 
                            GetInstantBlockSize(), GetSampleFreq(), 1, 0);

                        m_DataOperator.OpenFile(strDirectory, m_FileName,
                          m_FileSuffix, bCreate, true, true);
                        break;
                    }
                case SignalType.NSR:
                    {
                        signal.SetDataOperator(m_DataNsrOperator);

                        m_DataNsrOperator.SetParam(m_SampleDataCollect, 4 * m_AlgParam.nDataCount, 
                            GetInstantBlockSize(), GetSampleFreq(), 1, 0);

                        m_DataNsrOperator.OpenFile(strDirectory, m_strNSRFileName,
                          m_strNSRFileSuffix, bCreate, true, true);
                        break;
                    }
                case SignalType.PSR:
                    {
                        signal.SetDataOperator(m_DataPsrOperator);

                        m_DataPsrOperator.SetParam(m_SampleDataCollect, 4 * m_AlgParam.nDataCount ,
                            GetInstantBlockSize(), GetSampleFreq(), 1, 0);

                        m_DataPsrOperator.OpenFile(strDirectory, m_strPSRFileName,
                            m_strPSRFileSuffix, bCreate, true, true);
                        break;
                    }
                case SignalType.MSR:
                    {
                        signal.SetDataOperator(m_DataMsrOperator);

                        m_DataMsrOperator.SetParam(m_SampleDataCollect, 4 * m_AlgParam.nDataCount,
                            GetInstantBlockSize(), GetSampleFreq(), 1, 0);
                       
                        m_DataMsrOperator.OpenFile(strDirectory, m_strMSRFileName,
                          m_strMSRFileSuffix, bCreate, true, true);

                        break;
                    }
                case SignalType.RSR:
                    {
                        signal.SetDataOperator(m_DataRsrOperator);

                        m_DataRsrOperator.SetParam(m_SampleDataCollect, 4 * m_AlgParam.nDataCount, 
                            GetInstantBlockSize(), GetSampleFreq(), 1, 0);

                        m_DataRsrOperator.OpenFile(strDirectory, m_strRSRFileName,
                          m_strRSRFileSuffix, bCreate, true, true);
                        break;
                    }


                default:
                    {
                        break;
                    }
            }

            // A newly created file gets its header written with flag 0, while an existing file has
            // its header read back into the signal.
            if (bCreate)
            {
                SaveFileHeader(0, _Type);
            }
            else
            {
                ReadFileHeader(_Type);
            }
        }



        /// <summary>
        /// 保存文件头信息
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Same type order as CreateOrOpenFile, and each typed call skips types with no stored
            // signal.
            SaveFileHeader(bCorectSaveFlag, SignalType.MSR);
            SaveFileHeader(bCorectSaveFlag, SignalType.NSR);
            SaveFileHeader(bCorectSaveFlag, SignalType.PSR);
            SaveFileHeader(bCorectSaveFlag, SignalType.RSR);
            SaveFileHeader(bCorectSaveFlag, SignalType.SRS);
           
        }

        
        /// <summary>
        /// Writes the FileHeadInfo at offset 0 and the signal header directly after it at
        /// HeadBytes.Length. ReadFileHeader reads the signal header at GetHeadInfoSize, so the two
        /// offsets must agree.
        /// </summary>
        private void SaveFileHeader(int bCorectSaveFlag,  int _Type)
        {
            SourceDataOperator dataOperator = null;
            Signal signal = null;
            byte[] HeadBytes = null;
            byte[] bytes = null;

            int nSignalType = _Type;

            FileHeadInfo fileheader ;

            switch (nSignalType)
            {
                case SignalType.SRS:
                    {
                        dataOperator = m_DataOperator;
                        break;
                    }
                case SignalType.NSR:
                    {
                        dataOperator = m_DataNsrOperator;
                        break;
                    }
                case SignalType.PSR:
                    {
                        dataOperator = m_DataPsrOperator;
                        break;
                    }
                case SignalType.MSR:
                    {
                        dataOperator = m_DataMsrOperator;
                        break;
                    }
                case SignalType.RSR:
                    {
                        dataOperator = m_DataRsrOperator;
                        break;
                    }
            }

            if (null == dataOperator)
            {
                return;
            }

            if (DesSignals.Count == 0)
            {
                return;
            }

            signal = GetSrsDesSignal(_Type);


            if (null == signal)
            {
                return;
            }

            if (!signal.IsStoreData())
            {
                return;
            }

            fileheader = new FileHeadInfo();

            // The signal header length is the marshalled size of the signal's header type. It is
            // recorded in FileHeadInfo together with bCorectSaveFlag.
            int headlen = Marshal.SizeOf(signal.GetHeaderType());

            fileheader.SetSignalHeaderSize(1, headlen, bCorectSaveFlag);

            HeadBytes = ObjectBytesMutualConvert.ObjectToBytes(fileheader);

            dataOperator.WriteHeadData(0, HeadBytes, 0, HeadBytes.Length);

            bytes = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());

            dataOperator.WriteHeadData(HeadBytes.Length, bytes, 0, bytes.Length);
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public override void CloseFile()
        {
            // The base close runs first, and then each of the five operators that is not null is
            // closed.
            base.CloseFile();

            if (null != m_DataOperator)
            {
                m_DataOperator.CloseFile();
            }

            if(null!=m_DataPsrOperator)
            {
                m_DataPsrOperator.CloseFile();
            }

            if (null != m_DataNsrOperator)
            {
                m_DataNsrOperator.CloseFile();
            }

            if (null != m_DataMsrOperator)
            {
                m_DataMsrOperator.CloseFile();
            }

            if (null != m_DataRsrOperator)
            {
                m_DataRsrOperator.CloseFile();
            }
        }

        /// <summary>
        /// 删除所有文件
        /// </summary>
        public override void DelAllFile()
        {
            // Files of all five operators are deleted before the base deletion. Unlike DelFile,
            // this also runs online.
            if (null != m_DataOperator)
            {
                m_DataOperator.DelFile();
            }

            if (null != m_DataPsrOperator)
            {
                m_DataPsrOperator.DelFile();
            }

            if (null != m_DataNsrOperator)
            {
                m_DataNsrOperator.DelFile();
            }

            if (null != m_DataMsrOperator)
            {
                m_DataMsrOperator.DelFile();
            }

            if (null != m_DataRsrOperator)
            {
                m_DataRsrOperator.DelFile();
            }

            base.DelAllFile();
        }

        /// <summary>
        /// 改变信号保存文件的状态
        /// </summary>
        /// <param name="lstSignalSerialNumber">信号列表</param>
        /// <param name="bSaveFile"> 保存文件的状态</param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, 
            bool bSaveFile)
        {
          // Only result signals whose serial number is in the list are affected. For those, true
          // creates the file through CreateOrOpenFile, and false deletes it directly without the
          // online check that DelFile makes.
          List<int> lstSRSType = new List<int>();
          lstSRSType.Add(SignalType.MSR);
          lstSRSType.Add(SignalType.NSR);
          lstSRSType.Add(SignalType.PSR);
          lstSRSType.Add(SignalType.RSR);
          lstSRSType.Add(SignalType.SRS);

          foreach (int nType in lstSRSType)
          {
              Signal signal = GetSrsDesSignal(nType);
              if (null != signal && lstSignalSerialNumber.Contains(signal.GetSerialNumber()))
              {
                  if (bSaveFile)
                  {
                      CreateOrOpenFile(m_AlgDir, true, nType);
                  }
                  else
                  {
                      switch (nType)
                      {
                          case SignalType.MSR:
                              m_DataMsrOperator.DelFile();
                              break;
                          case SignalType.NSR:
                              m_DataNsrOperator.DelFile();
                              break;
                          case SignalType.PSR:
                              m_DataPsrOperator.DelFile();
                              break;
                          case SignalType.RSR:
                              m_DataRsrOperator.DelFile();
                              break;
                          case SignalType.SRS:
                              m_DataOperator.DelFile();
                              break;
                          default:
                              break;
                      }
                  }
              }
          }
        }
    }
}
