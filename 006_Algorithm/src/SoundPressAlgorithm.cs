/*
 * Turns one source signal into two derived outputs: octave-band sound pressure levels and an
 * overall level statistic. Each output has its own file operator and stored file. LinkSignal
 * builds both destination signals and configures processing. UpdateDataSource then pulls new
 * samples, cuts them into (optionally overlapping) analysis blocks, runs spectrum analysis and
 * weighting on each block, and writes the band levels and the total level to the signal buffers
 * and, when storing, to the files. SetAlgParam must run before processing so that the block buffer
 * and the analyzer match the current parameters; PrepareSample and PrepareAlgModule both call it.
 * Files exist only offline; every file routine returns early when m_IsOnLineStatus is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// Algorithm of type SINGLE_PRESSURE that can produce the octave signal and the overall-level
    /// signal. The analysis parameters live in two public parameter objects, which are serialized,
    /// cloned and partly copied into the signals.
    /// </summary>
    public class SoundPressAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Element name under which SaveAlgorithm writes, and LoadDHAlgorithm reads back, the
        /// extension of the statistic file.
        /// </summary>
        public const string FILESTATSUFFIX = "StatSuffix";

        /// <summary>
        /// Extension of the statistic file. The statistic file shares m_FileName with the octave
        /// file, so the two files differ only by extension (".soct" and ".ststat" by default).
        /// </summary>
        private string m_strFileStatSuffix;
        /// <summary>
        /// File operator for the overall-level data; the inherited m_DataOperator holds the octave
        /// data. The clear, close and delete routines below treat both operators together.
        /// </summary>
        private SourceDataOperator m_StatOperator;

        /// <summary>
        /// Octave settings (band type, weighting, frequency range, window, averaging, overlap).
        /// InitAttriAndHeader copies them into octave signal attributes; SetAlgParam copies them
        /// into the analyzer.
        /// </summary>
        public OctaveAlgParam m_OctAlgParam = new OctaveAlgParam();
        public SoundPressAlgParam m_PressAlgParam = new SoundPressAlgParam();
        /// <summary>
        /// Spectrum analyzer and weighting engine. SetAlgParam reconfigures it from both parameter
        /// objects before samples are processed.
        /// </summary>
        private AcousticsSP m_spArithmetic = new AcousticsSP();

        //计算过程的缓冲区
        private OverlapBlockData m_averagefftwrap = new OverlapBlockData();

        /// <summary>
        /// Each new instance gets a fresh GUID as its file name. LoadDHAlgorithm or Clone may
        /// replace that name later.
        /// </summary>
        public SoundPressAlgorithm()
        {
            m_AlgorithmType = (int)ALGORITHMTYPES.SINGLE_PRESSURE;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.倍频程信号);
            m_ExistSignalTypes.Add(SIGNAL_TYPE.声压声级信号);
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".soct"; 
            m_strFileStatSuffix = ".ststat";
            m_StatOperator = new SourceDataOperator();
            m_StatOperator.SetFileHeadSize(4096);//不通过param.xml来存储若干参数 外部先将若干参数存到文件头，暂时留4096个字节存取参数
        }

        #region 信号创建

        /// <summary>
        /// Only the first source signal is used. A null or empty argument, or a null first element,
        /// returns the current DesSignals untouched, without tearing anything down. Otherwise the
        /// method rebuilds from scratch: it removes the old state, registers the source, creates
        /// both outputs, prepares processing, and, offline only, creates the files.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return DesSignals;
            }
            Signal sourcesignal = sourcesignals[0];
            if (sourcesignal == null)
            {
                return DesSignals;
            }

            DelAlgorithm();
            AddSourceSignal(sourcesignal);
            CreateOctaveSignal(sourcesignal);
            CreatePressStatSignal(sourcesignal);
            // Runs after both signals exist, so SetAlgParam picks up the linked source's sample
            // frequency instead of the 1000 Hz fallback. It passes false, so no file data is
            // cleared.
            PrepareAlgModule(false, true);
            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(1);
            }
            return m_DesSignals;
        }

        /// <summary>
        /// Names the output after the source with "_Lp" and sets its value range from 0 to the
        /// source's maximum. When CreateSignal passes null, the name, source init and range are
        /// skipped, but attributes, the dB unit and registration still happen.
        /// </summary>
        protected SoundOctaveSignal CreateOctaveSignal(Signal sourcesignal)
        {
            SoundOctaveSignal octsignal = new SoundOctaveSignal();
            if (sourcesignal != null)
            {
                string strName = sourcesignal.GetName() + "_Lp";
                octsignal.ChangeSignalName(strName);
                octsignal.InitSignal(sourcesignal);
                octsignal.ChangeMaxMinValue(0d, sourcesignal.GetMaxCoordValue());
            }
            InitAttriAndHeader(octsignal);
            InitSignal(octsignal);
            octsignal.SetUnit("dB");
            AddDesSignal(octsignal);
            return octsignal;
        }

        /// <summary>
        /// Same pattern as CreateOctaveSignal, with the suffix "_Overall" and no range change.
        /// </summary>
        protected SoundPressStatSignal CreatePressStatSignal(Signal sourcesignal)
        {
            SoundPressStatSignal statsignal = new SoundPressStatSignal();
            if (sourcesignal != null)
            {
                string strName = sourcesignal.GetName() + "_Overall";
                statsignal.ChangeSignalName(strName);
                statsignal.InitSignal(sourcesignal);
            }
            InitAttriAndHeader(statsignal);
            InitSignal(statsignal);
            statsignal.SetUnit("dB");
            AddDesSignal(statsignal);
            return statsignal;
        }

        /// <summary>
        /// Builds an unlinked output of the requested type. Any type other than the two handled
        /// here returns null.
        /// </summary>
        public override Signal CreateSignal(int signaltype)
        {
            Signal signal = null;
            switch (signaltype)
            {
                case SIGNAL_TYPE.倍频程信号:
                    signal = CreateOctaveSignal(null);
                    break;
                case SIGNAL_TYPE.声压声级信号:
                    signal = CreatePressStatSignal(null);
                    break;
            }
            return signal;
        }

        /// <summary>
        /// Octave signals receive m_OctAlgParam.Clone() rather than the shared object, and their
        /// header is refreshed from it. Statistic signals take only the average type and overlap.
        /// Both get the current AnalysisBlockSize. If the type matches but the cast fails, the
        /// method returns before the block size is set.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);
            int nBlockSize = AnalysisBlockSize;
            if (signal.GetSignalType() == SIGNAL_TYPE.倍频程信号)
            {
                SoundOctaveSignal octsignal = signal as SoundOctaveSignal;
                if (octsignal == null)
                {
                    return;
                }
                OctaveAttri attri = octsignal.GetOctaveAttri();
                attri.m_AlgParam = m_OctAlgParam.Clone();
                OctaveHeader header = octsignal.GetOctaveHeader();
                header.UpdateHeader(attri);
                octsignal.SetAnalysisBlockSize(nBlockSize);
                return;
            }
            if (signal.GetSignalType() == SIGNAL_TYPE.声压声级信号)
            {
                SoundPressStatSignal statsignal = signal as SoundPressStatSignal;
                if (statsignal == null)
                {
                    return;
                }
                SoundTtotalStatAttri attri = statsignal.GetStatAttri();
                SoundTotalStatHeader header = statsignal.GetStatHeader();
                attri.m_nAverageType = m_OctAlgParam.m_AverageType;
                attri.m_nOverlap = m_OctAlgParam.m_Overlap;
                header.UpdateHeader(attri);
                statsignal.SetAnalysisBlockSize(nBlockSize);
            }
        }

        #endregion

        #region 参数属性

        /// <summary>
        /// Setters that alter how blocks are analyzed call AllParamSignalFileReset after storing
        /// the value.
        /// </summary>
        public int AnalysisBlockSize
        {
            get { return m_PressAlgParam.m_SoundBaseParam.m_AnalysisBlockSize; }
            set
            {
                m_PressAlgParam.m_SoundBaseParam.m_AnalysisBlockSize = value;
                AllParamSignalFileReset();
            }
        }

        public float BaseSoundPress
        {
            get { return m_PressAlgParam.m_SoundBaseParam.m_fltBaseSoundPress; }
            set
            {
                m_PressAlgParam.m_SoundBaseParam.m_fltBaseSoundPress = value;
                AllParamSignalFileReset();
            }
        }

        /// <summary>
        /// Unlike the analysis properties, the three environment setters only store the value and
        /// call no reset.
        /// </summary>
        public float EnviroTemperature
        {
            get { return m_PressAlgParam.m_SoundBaseParam.m_fltEnviroTemperature; }
            set { m_PressAlgParam.m_SoundBaseParam.m_fltEnviroTemperature = value; }
        }

        public double EnviroPressure
        {
            get { return m_PressAlgParam.m_SoundBaseParam.m_dbEnviroPressure; }
            set { m_PressAlgParam.m_SoundBaseParam.m_dbEnviroPressure = value; }
        }

        public float Humidity
        {
            get { return m_PressAlgParam.m_SoundBaseParam.m_fltHumidity; }
            set { m_PressAlgParam.m_SoundBaseParam.m_fltHumidity = value; }
        }

        /// <summary>
        /// Changing the band type recomputes the start position and band count. It does not
        /// recompute m_OctaveLowIndex and m_OctaveHighIndex, which StartFreq and EndFreq derive
        /// using the type current at that moment. Set OctaveType before the frequency limits so the
        /// indices match.
        /// </summary>
        public OCTAVE_TYPE OctaveType
        {
            get { return m_OctAlgParam.m_OctaveType; }
            set
            {
                m_OctAlgParam.m_OctaveType = value;
                AcousticsParams.CalStartPosAndFreqNum(m_OctAlgParam, false);
                AllParamSignalFileReset();
            }
        }

        public WEIGHT_TYPE WeightType
        {
            get { return m_OctAlgParam.m_WeightType; }
            set
            {
                m_OctAlgParam.m_WeightType = value;
                AcousticsParams.CalStartPosAndFreqNum(m_OctAlgParam, false);
                AllParamSignalFileReset();
            }
        }

        public WIN_TYPE WinType
        {
            get { return m_OctAlgParam.m_WindowParam.m_nWinType; }
            set
            {
                m_OctAlgParam.m_WindowParam.m_nWinType = value;
                AllParamSignalFileReset();
            }
        }

        public AVERAGE_TYPE AverageType
        {
            get { return m_OctAlgParam.m_AverageType; }
            set
            {
                m_OctAlgParam.m_AverageType = value;
                AllParamSignalFileReset();
            }
        }

        public int Overlap
        {
            get { return m_OctAlgParam.m_Overlap; }
            set
            {
                m_OctAlgParam.m_Overlap = value;
                AllParamSignalFileReset();
            }
        }

        /// <summary>
        /// Derives the lowest band index from the band type and this frequency, then recomputes
        /// positions with the flag true. EndFreq passes false instead.
        /// </summary>
        public float StartFreq
        {
            get { return m_OctAlgParam.m_StartFreq; }
            set
            {
                m_OctAlgParam.m_StartFreq = value;
                m_OctAlgParam.m_OctaveLowIndex = AcousticsConst.GetOctaveIndex((int)m_OctAlgParam.m_OctaveType, value);
                AcousticsParams.CalStartPosAndFreqNum(m_OctAlgParam, true);
                AllParamSignalFileReset();
            }
        }

        public float EndFreq
        {
            get { return m_OctAlgParam.m_EndFreq; }
            set
            {
                m_OctAlgParam.m_EndFreq = value;
                m_OctAlgParam.m_OctaveHighIndex = AcousticsConst.GetOctaveIndex((int)m_OctAlgParam.m_OctaveType, value);
                AcousticsParams.CalStartPosAndFreqNum(m_OctAlgParam, false);
                AllParamSignalFileReset();
            }
        }

        /// <summary>
        /// The time mode is changed through ChangeTimeMode rather than a plain field write, unlike
        /// TimeWeight.
        /// </summary>
        public int TimeMode
        {
            get { return m_PressAlgParam.GetTimeMode(); }
            set
            {
                m_PressAlgParam.ChangeTimeMode(value);
                AllParamSignalFileReset();
            }
        }

        public int TimeWeight
        {
            get { return m_PressAlgParam.m_nTimeWeight; }
            set
            {
                m_PressAlgParam.m_nTimeWeight = value;
                AllParamSignalFileReset();
            }
        }

        #endregion

        #region 算法保存和加载

        /// <summary>
        /// Writes FileName, FileSuffix, the stat suffix and both parameter sets as child elements,
        /// then lets the base add its part. LoadDHAlgorithm reads the same element names.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement xmlele = node.OwnerDocument.CreateElement("FileName");
            xmlele.InnerText = m_FileName;
            node.AppendChild(xmlele);
            //把信号文件的后缀名也保存 
            xmlele = node.OwnerDocument.CreateElement("FileSuffix");
            xmlele.InnerText = m_FileSuffix;
            node.AppendChild(xmlele);

            //统计文件名保存
            xmlele = node.OwnerDocument.CreateElement(FILESTATSUFFIX);
            xmlele.InnerText = m_strFileStatSuffix;
            node.AppendChild(xmlele);

            //倍频程处理参数
            xmlele = node.OwnerDocument.CreateElement("OctaveAlgParam");
            m_OctAlgParam.SaveAlgParam(xmlele);
            node.AppendChild(xmlele);

            xmlele = node.OwnerDocument.CreateElement("SoundPressAlgParam");
            m_PressAlgParam.SaveAlgParam(xmlele);
            node.AppendChild(xmlele);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 算法对象的反序列化，里面也包括了Signal类型的加载
        /// </summary>
        /// <param name="node">存储MyAlgorithm结点</param>
        /// <param name="strDirectory">存储算法信号文件的目录</param>
        /// <param name="bNew">是否要创建算法目录</param>
        /// <param name="bOnLine">是否是在线状态加载，如果是文件路径为配置文件的路径</param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Every element is optional: a missing one leaves the constructor default, or the
            // value already present. The base load runs last, so file names and parameters are in
            // place before the signals are read.
            XmlNode xmlnode = node.SelectSingleNode("FileName");
            if (xmlnode != null)
            {
                m_FileName = xmlnode.InnerText;
            }
            xmlnode = node.SelectSingleNode("FileSuffix");
            if (xmlnode != null)
            {
                m_FileSuffix = xmlnode.InnerText;
            }

            //统计文件名加载
            xmlnode = node.SelectSingleNode(FILESTATSUFFIX);
            if (xmlnode != null)
            {
                m_strFileStatSuffix = xmlnode.InnerText;
            }

            xmlnode = node.SelectSingleNode("OctaveAlgParam");
            if (xmlnode != null)
            {
                m_OctAlgParam.ReadAlgParam(xmlnode);
            }

            xmlnode = node.SelectSingleNode("SoundPressAlgParam");
            if (xmlnode != null)
            {
                m_PressAlgParam.LoadAlgParam(xmlnode);
            }

            //读取对应的信号
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        #endregion

        /// <summary>
        /// The clone keeps the same file name and both extensions, so it opens files of the same
        /// name inside strDirectory. It then rebuilds its own processing state and creates or opens
        /// its files according to bNew.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            SoundPressAlgorithm alg = (SoundPressAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            alg.m_OctAlgParam = m_OctAlgParam.Clone();
            alg.m_PressAlgParam = m_PressAlgParam.Clone();
            alg.m_FileSuffix = m_FileSuffix;
            alg.m_FileName = m_FileName;
            alg.m_strFileStatSuffix = m_strFileStatSuffix;
            alg.PrepareAlgModule(false, true);
            alg.CreateOrOpenFile(strDirectory, bNew);
            return alg;
        }

        #region 采样处理

        /// <summary>
        /// Fast saving is opened on the save-data algorithm's operators, which may belong to
        /// another instance. SetAlgParam then resets the block buffer so a new acquisition starts
        /// with no partial blocks.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            SoundPressAlgorithm saveAlg = GetSaveDataAlgorithm(false) as SoundPressAlgorithm;
            if (saveAlg != null)
            {
                saveAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                saveAlg.m_StatOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            SetAlgParam();
        }

        /// <summary>
        /// Finishes the files before the base stops: the header is rewritten with flag 1 (creation
        /// writes 0) and both file lengths are corrected.
        /// </summary>
        public override void StopSample()
        {
            SoundPressAlgorithm saveAlg = GetSaveDataAlgorithm(false) as SoundPressAlgorithm;
            if (saveAlg != null)
            {
                saveAlg.SaveFileHeader(1);
                saveAlg.m_DataOperator.ModifyFileLength();
                saveAlg.m_StatOperator.ModifyFileLength();
            }
            base.StopSample();
        }

        /// <summary>
        /// Nothing happens without a source signal or with status off. GetProcessData returns the
        /// new samples in data plus a list of segments. Each segment is pushed into the overlap
        /// buffer; every complete block is analyzed, weighted, reduced to band levels and stored.
        /// Change events fire once at the end, and only if at least one block was analyzed
        /// successfully. Any exception is logged at level 5 and swallowed, so a failing batch does
        /// not stop later calls.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (!IsExistSourceSignal() || !IsExistStatusOn())
            {
                return;
            }
            try
            {
                Signal sourcesignal = SourceSignals[0];
                bool bFinished;
                int nInstantIndex = 0;
                List<DATAPOS> lstDataPos;
                float[] data = null;
                if (!m_ProcessData.GetProcessData(sourcesignal, ref data, 0, out nInstantIndex, out lstDataPos, out bFinished, false))
                {
                    return;
                }

                int nBlockIndex = 0;
                // The end position of the newest sample is the last segment's start plus its
                // count. For example, start 4096 with 1024 samples gives 5120, which is recorded
                // for this instant. An empty segment list throws here, and the exception ends in
                // the catch below.
                DATAPOS lastPos = lstDataPos[lstDataPos.Count - 1];
                long nTotalCount = lastPos.nTotalDataPos + lastPos.nPerDataCount;
                m_ProcessData.SetPosCount(nInstantIndex, nTotalCount);

                bool bDataChanged = false;
                SoundOctaveSignal octsignal = GetOctaveSignal();
                SoundPressStatSignal statsignal = GetStatSignal();
                int nOffset = 0;
                for (int i = 0; i < lstDataPos.Count; i++)
                {
                    // Segments lie back to back in data. nOffset advances by every segment's
                    // count, even when no block completes, so with segments of 1024 and 512
                    // samples the second starts at offset 1024.
                    int nBlockCount = m_averagefftwrap.FillData(lstDataPos[i].nTotalDataPos, data, (int)lstDataPos[i].nPerDataCount, nOffset);
                    nOffset += (int)lstDataPos[i].nPerDataCount;
                    if (nBlockCount == 0)
                    {
                        continue;
                    }

                    // Block indices start where the buffer says and advance for every block,
                    // including failed ones, so stored indices stay aligned with the buffer's
                    // blocks.
                    nBlockIndex = m_averagefftwrap.GetStartBlockIndex();
                    List<float[]> lstBlockData = m_averagefftwrap.GetProcessBlockData();
                    // One band array per segment, reused across its blocks. Each block's values
                    // are written into it before being handed to the two Deal methods.
                    float[] octData = new float[m_OctAlgParam.m_CenterFreqNum];
                    for (int k = 0; k < nBlockCount; k++, nBlockIndex++)
                    {
                        double[] spectrum = null;
                        double dbLinear = 0d;
                        double dbTotal = 0d;
                        // The raw analysis covers only the configured StartFreq to EndFreq range.
                        // A block that fails analysis is skipped without storing anything.
                        bool bOk = m_spArithmetic.SPAnalysis(lstBlockData[k], m_OctAlgParam.m_StartFreq, m_OctAlgParam.m_EndFreq, out spectrum, out dbLinear, out dbTotal);
                        if (!bOk)
                        {
                            continue;
                        }

                        bDataChanged = true;
                        double[] weighted;
                        // The weighting step overwrites dbLinear and dbTotal from the raw
                        // analysis. Only the weighted total is passed on as the overall level.
                        m_spArithmetic.SPMeterWeighting(spectrum, m_OctAlgParam.m_OctaveType, m_OctAlgParam.m_WeightType, m_OctAlgParam.m_OctaveLowIndex, m_OctAlgParam.m_OctaveHighIndex, m_PressAlgParam.m_SoundBaseParam.m_fltBaseSoundPress, out weighted, out dbLinear, out dbTotal);
                        AcousticsConst.GetOctaveYValue(weighted, (float)dbTotal, (int)m_OctAlgParam.m_OctaveType, m_OctAlgParam.m_StartPos, m_OctAlgParam.m_CenterFreqNum, octData);
                        DealOcataveData(octsignal, nInstantIndex, nBlockIndex, octData);
                        DealStatData(statsignal, nInstantIndex, nBlockIndex, (float)dbTotal);
                    }
                }

                if (bDataChanged)
                {
                    for (int i = 0; i < m_DesSignals.Count; i++)
                    {
                        m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, (Utility.LogLevel)5);
            }
        }

        /// <summary>
        /// X values are the m_CenterFreqNum band positions, counted from 0. The position from
        /// instant and block index is used for both the in-memory buffer and, when the signal
        /// stores data, the file block, so the two stay aligned.
        /// </summary>
        protected void DealOcataveData(SoundOctaveSignal signal, int nInstantIndex, int nBlockIndex, float[] octData)
        {
            float[] xData = null;
            signal.CalXData(0L, m_OctAlgParam.m_CenterFreqNum, ref xData);
            int nIndex = signal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            signal.SaveBlockDataToBuffer(nIndex, m_OctAlgParam.m_CenterFreqNum, octData, xData, false, false);
            if (signal.IsStoreData())
            {
                int nCount = m_OctAlgParam.m_CenterFreqNum;
                SaveOcataveData(nIndex, octData, nCount);
            }
        }

        /// <summary>
        /// Takes one x value for this block and saves the level to the buffer with it. When
        /// storing, the same one-element array is then overwritten with the level, converted to 4
        /// bytes and written at the same position.
        /// </summary>
        protected void DealStatData(SoundPressStatSignal statsignal, int nInstantIndex, int nBlockIndex, float fltStat)
        {
            float[] xData = null;
            statsignal.GetXData(nBlockIndex, 1, ref xData);
            int nIndex = statsignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            statsignal.SaveStatDataToBuffer(nInstantIndex, nIndex, fltStat, xData[0], null, false);
            if (statsignal.IsStoreData())
            {
                xData[0] = fltStat;
                byte[] buffer = ConvertfloatTobyte(xData, 1, 0);
                SaveStatData(nIndex, 1, buffer);
            }
        }

        /// <summary>
        /// SetAlgParam runs before the base preparation. With bDelFileData set, both operators'
        /// data is cleared as well.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            SetAlgParam();
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
                m_StatOperator.ClearData();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// Averaging (any non-default average type) keeps the configured overlap; otherwise the
        /// overlap is forced to 0. The third buffer argument depends on averaging and on online
        /// status (10 or 0 with averaging, 1 or 0 without). ReSet then drops any buffered partial
        /// block. With no source, the analyzer assumes a sample frequency of 1000 Hz.
        /// </summary>
        private void SetAlgParam()
        {
            int nBlockSize = m_PressAlgParam.m_SoundBaseParam.m_AnalysisBlockSize;
            if (m_OctAlgParam.m_AverageType != default(AVERAGE_TYPE))
            {
                if (m_IsOnLineStatus)
                {
                    m_averagefftwrap.SetWrapInfo(nBlockSize, m_OctAlgParam.m_Overlap, 10);
                }
                else
                {
                    m_averagefftwrap.SetWrapInfo(nBlockSize, m_OctAlgParam.m_Overlap, 0);
                }
            }
            else if (m_IsOnLineStatus)
            {
                m_averagefftwrap.SetWrapInfo(nBlockSize, 0, 1);
            }
            else
            {
                m_averagefftwrap.SetWrapInfo(nBlockSize, 0, 0);
            }
            m_averagefftwrap.ReSet();

            float fltSampleFreq = 1000f;
            if (SourceSignals.Count > 0)
            {
                fltSampleFreq = SourceSignals[0].GetSampleFreq();
            }
            m_spArithmetic.SetParams(fltSampleFreq, nBlockSize, m_OctAlgParam.m_Overlap, m_OctAlgParam.m_WindowParam.m_nWinType, m_OctAlgParam.m_AverageType, m_PressAlgParam.m_nTimeWeight);
        }

        /// <summary>
        /// True as soon as any destination signal stores data; false for an empty list.
        /// </summary>
        private bool IsStore()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes through the save-data algorithm, which may be another instance. If there is none,
        /// the data is not written.
        /// </summary>
        private void SaveOcataveData(int nBlockIndex, float[] buffer, int count)
        {
            SoundPressAlgorithm saveAlg = GetSaveDataAlgorithm(false) as SoundPressAlgorithm;
            if (saveAlg != null)
            {
                saveAlg.m_DataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
            }
        }

        /// <summary>
        /// Returns 0 when there is no save-data algorithm; otherwise returns the operator's result
        /// for the write.
        /// </summary>
        public long SaveStatData(int nBlockIndex, int nPerChnCount, byte[] buffer)
        {
            SoundPressAlgorithm saveAlg = GetSaveDataAlgorithm(false) as SoundPressAlgorithm;
            if (saveAlg == null)
            {
                return 0L;
            }
            return saveAlg.m_StatOperator.SaveStatData(nBlockIndex, nPerChnCount, buffer);
        }

        #endregion

        #region 文件操作

        /// <summary>
        /// The base closes first, then both operators. Each operator is null-checked.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
            if (m_StatOperator != null)
            {
                m_StatOperator.CloseFile();
            }
        }

        /// <summary>
        /// Both operator files are deleted before the base's delete runs.
        /// </summary>
        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            if (m_StatOperator != null)
            {
                m_StatOperator.DelFile();
            }
            base.DelAllFile();
        }

        /// <summary>
        /// Handles both files. Each half returns early online or when its signal is missing or does
        /// not store data.
        /// </summary>
        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            CreateOrOpenOctaveFile(strDir, bCreate);
            CreateOrOpenStatFile(strDir, bCreate);
        }

        /// <summary>
        /// Returns the first destination signal of the octave type, or null. The as-cast also
        /// yields null if the object is a different class.
        /// </summary>
        private SoundOctaveSignal GetOctaveSignal()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == SIGNAL_TYPE.倍频程信号)
                {
                    return DesSignals[i] as SoundOctaveSignal;
                }
            }
            return null;
        }

        private SoundPressStatSignal GetStatSignal()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == SIGNAL_TYPE.声压声级信号)
                {
                    return DesSignals[i] as SoundPressStatSignal;
                }
            }
            return null;
        }

        /// <summary>
        /// Each stored block is one float per band, for example 31 bands × 4 = 124 bytes. Creating
        /// a file writes a fresh header with flag 0; opening an existing one reads its header back
        /// into the signal.
        /// </summary>
        private void CreateOrOpenOctaveFile(string strDir, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            SoundOctaveSignal octsignal = GetOctaveSignal();
            if (octsignal == null || !octsignal.IsStoreData())
            {
                return;
            }
            octsignal.SetDataOperator(m_DataOperator);
            int nPerBlockBytes = sizeof(float) * m_OctAlgParam.m_CenterFreqNum;
            m_DataOperator.SetParam(m_SampleDataCollect, nPerBlockBytes, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDir, m_FileName, m_FileSuffix, bCreate, false, true);
            if (bCreate)
            {
                SaveOctaveFileHeader(0);
                return;
            }
            ReadOctaveFileHeader();
        }

        /// <summary>
        /// Header layout: FileHeadInfo bytes at offset 0, with the signal header directly after
        /// them. The signal header written here is taken from DesSignals[0], not from octsignal.
        /// </summary>
        protected void SaveOctaveFileHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal octsignal = GetOctaveSignal();
            if (octsignal == null || !octsignal.IsStoreData())
            {
                return;
            }
            if (DesSignals == null || DesSignals.Count == 0)
            {
                return;
            }
            Signal signal = DesSignals[0];
            FileHeadInfo headInfo = new FileHeadInfo();
            headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            byte[] headBytes = ObjectBytesMutualConvert.ObjectToBytes(headInfo);
            m_DataOperator.WriteHeadData(0, headBytes, 0, headBytes.Length);
            byte[] signalHeadBytes = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            m_DataOperator.WriteHeadData(headBytes.Length, signalHeadBytes, 0, signalHeadBytes.Length);
        }

        /// <summary>
        /// A short read of FileHeadInfo, a failed conversion or a bad flag leaves the signal's
        /// header unchanged. Otherwise the signal header is read from GetHeadInfoSize onward, using
        /// the size recorded in FileHeadInfo.
        /// </summary>
        private void ReadOctaveFileHeader()
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal octsignal = GetOctaveSignal();
            if (octsignal == null || !octsignal.IsStoreData())
            {
                return;
            }
            FileHeadInfo headInfo = new FileHeadInfo();
            int nHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] headBytes = new byte[nHeadSize];
            int nRead = m_DataOperator.ReadHeadData(headBytes, 0, headBytes.Length);
            if (nRead != nHeadSize)
            {
                return;
            }
            headInfo = ObjectBytesMutualConvert.BytesToObject(headBytes, 0, headBytes.Length, headInfo.GetType()) as FileHeadInfo;
            if (headInfo != null && headInfo.IsFlagCorrect())
            {
                byte[] signalHeadBytes = new byte[headInfo.GetSignalHeaderSize()];
                nRead = m_DataOperator.ReadHeadData(signalHeadBytes, headInfo.GetHeadInfoSize(), signalHeadBytes.Length);
                if (nRead != signalHeadBytes.Length)
                {
                    return;
                }
                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(signalHeadBytes, 0, signalHeadBytes.Length, octsignal.GetHeaderType());
                octsignal.SetHeader(header);
            }
        }

        /// <summary>
        /// The statistic file stores one float (4 bytes) per block, in a file named like the octave
        /// file but with the stat extension.
        /// </summary>
        private void CreateOrOpenStatFile(string strDir, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            SoundPressStatSignal statsignal = GetStatSignal();
            if (statsignal == null || !statsignal.IsStoreData())
            {
                return;
            }
            statsignal.SetDataOperator(m_StatOperator);
            int nPerBlockBytes = sizeof(float);
            m_StatOperator.SetParam(m_SampleDataCollect, nPerBlockBytes, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_StatOperator.OpenFile(strDir, m_FileName, m_strFileStatSuffix, bCreate, false, true);
            if (bCreate)
            {
                SaveStatFileHeader(0);
                return;
            }
            ReadStatFileHeader();
        }

        /// <summary>
        /// Same layout as the octave header, but uses the statistic signal's own header and header
        /// type.
        /// </summary>
        protected void SaveStatFileHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            SoundPressStatSignal statsignal = GetStatSignal();
            if (statsignal == null || !statsignal.IsStoreData())
            {
                return;
            }
            if (DesSignals == null || DesSignals.Count == 0)
            {
                return;
            }
            FileHeadInfo headInfo = new FileHeadInfo();
            headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(statsignal.GetHeaderType()), bCorectSaveFlag);
            byte[] headBytes = ObjectBytesMutualConvert.ObjectToBytes(headInfo);
            m_StatOperator.WriteHeadData(0, headBytes, 0, headBytes.Length);
            byte[] signalHeadBytes = ObjectBytesMutualConvert.ObjectToBytes(statsignal.GetHeader());
            m_StatOperator.WriteHeadData(headBytes.Length, signalHeadBytes, 0, signalHeadBytes.Length);
        }

        /// <summary>
        /// Mirror of ReadOctaveFileHeader for the statistic operator; any short read or bad flag
        /// leaves the header as it was.
        /// </summary>
        private void ReadStatFileHeader()
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            SoundPressStatSignal statsignal = GetStatSignal();
            if (statsignal == null || !statsignal.IsStoreData())
            {
                return;
            }
            FileHeadInfo headInfo = new FileHeadInfo();
            int nHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] headBytes = new byte[nHeadSize];
            int nRead = m_StatOperator.ReadHeadData(headBytes, 0, headBytes.Length);
            if (nRead != nHeadSize)
            {
                return;
            }
            headInfo = ObjectBytesMutualConvert.BytesToObject(headBytes, 0, headBytes.Length, headInfo.GetType()) as FileHeadInfo;
            if (headInfo != null && headInfo.IsFlagCorrect())
            {
                byte[] signalHeadBytes = new byte[headInfo.GetSignalHeaderSize()];
                nRead = m_StatOperator.ReadHeadData(signalHeadBytes, headInfo.GetHeadInfoSize(), signalHeadBytes.Length);
                if (nRead != signalHeadBytes.Length)
                {
                    return;
                }
                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(signalHeadBytes, 0, signalHeadBytes.Length, statsignal.GetHeaderType());
                statsignal.SetHeader(header);
            }
        }

        /// <summary>
        /// Acts only on destination signals whose serial number is in the list. Turning saving on
        /// recreates both files each time a listed signal matches, so two listed signals create
        /// them twice. Turning it off deletes only the matching signal's own file.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (!lstSignalSerialNumber.Contains(DesSignals[i].GetSerialNumber()))
                {
                    continue;
                }
                if (bSaveFile)
                {
                    CreateOrOpenFile(m_AlgDir, true);
                }
                else if (DesSignals[i].GetSignalType() == SIGNAL_TYPE.倍频程信号)
                {
                    m_DataOperator.DelFile();
                }
                else
                {
                    m_StatOperator.DelFile();
                }
            }
        }

        /// <summary>
        /// One operator for the octave file and one for the statistic file.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 2;
        }

        #endregion

        /// <summary>
        /// Raises nBlockSize to at least one analysis block. With nBlockSize 512 and an analysis
        /// block of 2048 the result is 2048; a larger value is left as is.
        /// </summary>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            int nAnalysisBlockSize = m_PressAlgParam.m_SoundBaseParam.m_AnalysisBlockSize;
            if (nBlockSize < nAnalysisBlockSize)
            {
                nBlockSize = nAnalysisBlockSize;
            }
        }

        /// <summary>
        /// Only forwards to the base handler.
        /// </summary>
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            base.signal_CoordinateChanged(sender, e);
        }
    }
}
