/*
 * Computes the correlation of two source signals block by block and feeds the result into up to
 * two output signals: a Cor1 signal stored through m_Correlation1DataOperator in a ".cor1" file,
 * and a Cor2 signal stored through the inherited m_DataOperator in a ".cor2" file. LinkSignal sets
 * the reference and second source, creates the outputs chosen by m_ppfltxx and m_ppfltyy, prepares
 * the overlap buffers and, offline, opens the files and writes their headers. UpdateDataSource
 * then reads synchronized positions from both sources and fills one overlap buffer per source. For
 * each block pair it runs CalCorrelation and writes the result into the signal buffers and into
 * the files of the algorithm returned by GetSaveDataAlgorithm. File creation, opening and header
 * handling return early while m_IsOnLineStatus is set; XML load, save and Clone carry the file
 * names and suffixes across.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices; 

using ObdeVio;
using TalveDor;
using DHCompute;
using PreviewControl;

namespace Algorithm
{
    public class CorrelationAlgorithm : DHAlgorithm
    {
        protected const string XML_COR1FILENAME = "Cor1FileName";
        protected const string XML_COR2FILENAME = "Cor2FileName";
        protected const string XML_COR1FILESUFFIX = "Cor1FileSuffix";
        protected const string XML_COR2FILESUFFIX = "Cor2FileSuffix";
        /// <summary>
        /// Signal type codes that this algorithm declares it can produce; the constructor adds them
        /// to m_ExistSignalTypes.
        /// </summary>
        public static int[] SupportSignalType = { 21, 20 };
        /// <summary>
        /// Analysis settings: the block length m_AnalysisCount and the m_ppfltxx and m_ppfltyy
        /// flags that control whether the Cor1 and Cor2 outputs exist.
        /// </summary>
        public CorrelationAlgParam m_algParam;
        /// <summary>
        /// Does the block correlation; its results are read afterwards through the Correlation
        /// type's m_ppfltxx and m_ppfltyy1 members.
        /// </summary>
        private Correlation m_Correlation;
        /// <summary>
        /// Collects reference-signal samples (source 0) into blocks of m_AnalysisCount values.
        /// </summary>
        private OverlapBlockData m_Refaveragefftwrap = new OverlapBlockData();
        /// <summary>
        /// Collects second-source samples (source 1) into blocks; its block count must match
        /// m_Refaveragefftwrap's before a block pair is correlated.
        /// </summary>
        private OverlapBlockData m_averagefftwrap = new OverlapBlockData(); 
        /// <summary>
        /// File operator for the Cor1 output. The Cor2 output uses the inherited m_DataOperator.
        /// </summary>
        private SourceDataOperator m_Correlation1DataOperator;
        private string m_strCor1FileName;
        private string m_strCor1FileSuffix;
        /// <summary>
        /// Passed to CalCorrelation: 0 when both sources are the same signal object, 1 otherwise.
        /// It is set in LinkSignal and set again in PrepareSample.
        /// </summary>
        int m_nCorre;
        #region 构造函数
        /// <summary>
        /// Deletes both result files before the base class deletes its own files; either operator
        /// is skipped when it is null.
        /// </summary>
        public override void DelAllFile()
        {
            if (m_Correlation1DataOperator != null)
                m_Correlation1DataOperator.DelFile();
            if (m_DataOperator != null)
                m_DataOperator.DelFile();
            base.DelAllFile();
        }
        public CorrelationAlgorithm()
        {
            // Random GUID names keep the files of separate instances apart. LoadDHAlgorithm
            // replaces them with the names stored in XML.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".cor2";
            m_Correlation1DataOperator = new SourceDataOperator();
            m_strCor1FileName = Guid.NewGuid().ToString(); 
            m_strCor1FileSuffix = ".cor1";
            m_Correlation = new Correlation();
            m_algParam = new CorrelationAlgParam();
            // The Cor1 file keeps a 4096-byte header area, where SaveCor1Header writes the
            // FileHeadInfo and then the signal header. m_DataOperator's header size is not set
            // here.
            m_Correlation1DataOperator.SetFileHeadSize(4096);
            m_AlgorithmType = E_ALGORITHMTYPE.ALGORITHM_CORRELATION;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            
        }
        #endregion
        #region 打开或关闭文件操作

        /// <summary>
        /// Gives the Cor1 signal its data operator, then creates or opens the ".cor1" file. It does
        /// nothing when online, when no Cor1 output exists, or when that output does not store
        /// data.
        /// </summary>
        private void CreateOrOpenCor1File(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus)
                return;
            CorrelationSignal Cor1Signal = GetCor1Signal();
            if (Cor1Signal == null)
                return;
            if (!Cor1Signal.IsStoreData())
                return;
            Cor1Signal.SetDataOperator(m_Correlation1DataOperator);
            // Each stored record holds 2*N-1 float values of 4 bytes each. For example, with N =
            // 512 that is 1023 values, or 4092 bytes per block.
            m_Correlation1DataOperator.SetParam(m_SampleDataCollect, (m_algParam.m_AnalysisCount * 2 - 1) * 4, base.GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);
            m_Correlation1DataOperator.OpenFile(strDirectory, m_strCor1FileName, m_strCor1FileSuffix, bCreate, false, true);
            // A new file gets a fresh header with flag 0. An existing file has its stored signal
            // header read back instead.
            if (bCreate)
                SaveCor1Header(0);
            else
                ReadCor1Header();
        }
        /// <summary>
        /// Same sequence as CreateOrOpenCor1File, applied to the Cor2 output, the inherited
        /// m_DataOperator and the m_FileName/m_FileSuffix pair.
        /// </summary>
        private void CreateOrOpenCor2File(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus)
                return;
            Correlation2Signal Cor2Signal = GetCor2Signal();
            if (Cor2Signal == null)
                return;
            if (!Cor2Signal.IsStoreData())
                return;
            Cor2Signal.SetDataOperator(m_DataOperator);
            m_DataOperator.SetParam(m_SampleDataCollect, (m_algParam.m_AnalysisCount * 2 - 1) * 4, this.GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);
            if (bCreate)
                SaveCor2Header(0);
            else
                ReadCor2Header();
        }
        /// <summary>
        /// Writes the Cor1 file header in two parts: a FileHeadInfo at offset 0, then the signal
        /// header right after it, at offset AlgHeadBuffer.Length. The header size recorded in
        /// FileHeadInfo is the marshalled size of the signal's header type, so ReadCor1Header can
        /// size its buffer from it.
        /// </summary>
        private void SaveCor1Header(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
                return;
            CorrelationSignal Cor1Signal = GetCor1Signal();
            byte[] AlgHeadBuffer = null;
            byte[] Cor1HeadBuffer = null;
            if (Cor1Signal == null)
                return;
            if (!Cor1Signal.IsStoreData())
                return;
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(Cor1Signal.GetHeaderType()), bCorectSaveFlag);
            AlgHeadBuffer = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            m_Correlation1DataOperator.WriteHeadData(0, AlgHeadBuffer, 0, AlgHeadBuffer.Length);
            Cor1HeadBuffer = ObjectBytesMutualConvert.ObjectToBytes(Cor1Signal.GetHeader());
            m_Correlation1DataOperator.WriteHeadData(AlgHeadBuffer.Length, Cor1HeadBuffer, 0, Cor1HeadBuffer.Length);

        }
        /// <summary>
        /// Cor2 counterpart of SaveCor1Header, writing the same two-part layout through
        /// m_DataOperator.
        /// </summary>
        private void SaveCor2Header(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
                return;
            Correlation2Signal Cor2Signal = GetCor2Signal();
            byte[] AlgHeadBuffer = null;
            byte[] Cor2HeadBuffer = null;
            if (Cor2Signal == null)
                return;
            if (!Cor2Signal.IsStoreData())
                return;
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(Cor2Signal.GetHeaderType()), bCorectSaveFlag);
            AlgHeadBuffer = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            m_DataOperator.WriteHeadData(0, AlgHeadBuffer, 0, AlgHeadBuffer.Length);
            Cor2HeadBuffer = ObjectBytesMutualConvert.ObjectToBytes(Cor2Signal.GetHeader());
            m_DataOperator.WriteHeadData(AlgHeadBuffer.Length, Cor2HeadBuffer, 0, Cor2HeadBuffer.Length);

        }
        /// <summary>
        /// Reads a FileHeadInfo of its marshalled size from the start of the Cor1 header. It stops
        /// silently if fewer bytes come back or the bytes do not convert.
        /// </summary>
        private void ReadCor1Header()
        {
            if (m_IsOnLineStatus)
                return;
            CorrelationSignal Cor1Signal = GetCor1Signal();
            if (Cor1Signal == null)
                return;
            if (!Cor1Signal.IsStoreData())
                return;
            byte[] fileHeadInfoBuffer;
            byte[] Cor1HeadInfoBuffer;
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            SignalHeader SignalHead;
            int nHeadInfoSize;
            int nRealReadSize;
            nHeadInfoSize = Marshal.SizeOf(typeof(FileHeadInfo));
            fileHeadInfoBuffer = new byte[nHeadInfoSize];
            nRealReadSize = m_Correlation1DataOperator.ReadHeadData(fileHeadInfoBuffer, 0, fileHeadInfoBuffer.Length);
            if (nRealReadSize != nHeadInfoSize)
                return;
            fileHeadInfo = (ObjectBytesMutualConvert.BytesToObject(fileHeadInfoBuffer,0,
                fileHeadInfoBuffer.Length,
                fileHeadInfo.GetType())) as FileHeadInfo;
            if (fileHeadInfo == null)
                return;
            // The signal header is read back only when IsFlagCorrect holds; otherwise the signal
            // keeps the header it already has. The header is read at GetHeadInfoSize() and is
            // GetSignalHeaderSize() bytes long.
            if (fileHeadInfo.IsFlagCorrect())
            {
                Cor1HeadInfoBuffer = new byte[fileHeadInfo.GetSignalHeaderSize()];
                m_Correlation1DataOperator.ReadHeadData(Cor1HeadInfoBuffer, fileHeadInfo.GetHeadInfoSize(),
                    Cor1HeadInfoBuffer.Length);
                SignalHead = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(Cor1HeadInfoBuffer,0,
                    Cor1HeadInfoBuffer.Length,
                    Cor1Signal.GetHeaderType());
                Cor1Signal.SetHeader(SignalHead);
            }
            
        }
        /// <summary>
        /// Cor2 counterpart of ReadCor1Header, reading through m_DataOperator with the same checks
        /// and the same flag-gated restore.
        /// </summary>
        private void ReadCor2Header()
        {
            if (m_IsOnLineStatus)
                return;
            Correlation2Signal Cor2Signal = GetCor2Signal();
            if (Cor2Signal == null)
                return;
            if (!Cor2Signal.IsStoreData())
                return;
            byte[] fileHeadInfoBuffer;
            byte[] Cor2HeadBuffer;
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            SignalHeader SignalHead;
            int nHeadInfoSize;
            int nRealReadSize;
            nHeadInfoSize = Marshal.SizeOf(typeof(FileHeadInfo));
            fileHeadInfoBuffer = new byte[nHeadInfoSize];
            nRealReadSize = m_DataOperator.ReadHeadData(fileHeadInfoBuffer, 0, fileHeadInfoBuffer.Length);
            if (nRealReadSize != nHeadInfoSize)
                return;
            fileHeadInfo = (ObjectBytesMutualConvert.BytesToObject(fileHeadInfoBuffer,0,
                fileHeadInfoBuffer.Length,
                fileHeadInfo.GetType())) as FileHeadInfo;
            if (fileHeadInfo == null)
                return;
            if (fileHeadInfo.IsFlagCorrect())
            {
                Cor2HeadBuffer = new byte[fileHeadInfo.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(Cor2HeadBuffer, fileHeadInfo.GetHeadInfoSize(),
                    Cor2HeadBuffer.Length);
                SignalHead = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(Cor2HeadBuffer,0,
                    Cor2HeadBuffer.Length,
                    Cor2Signal.GetHeaderType());
                Cor2Signal.SetHeader(SignalHead);
            }
        }
        /// <summary>
        /// Returns the first destination signal whose type is SIGNAL_Correlation, or null. The
        /// as-cast also gives null if that signal is not a CorrelationSignal.
        /// </summary>
        private CorrelationSignal GetCor1Signal()
        {
            int i;
            for (i = 0; i < this.DesSignals.Count; i++)
            {
                if (this.DesSignals[i].GetSignalType() == (int)E_SIGNALTYPE.SIGNAL_Correlation)
                {
                    CorrelationSignal Cor1 = this.DesSignals[i] as CorrelationSignal;
                    return Cor1;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first destination signal of type SIGNAL_Correlation2 as a
        /// Correlation2Signal, or null.
        /// </summary>
        private Correlation2Signal GetCor2Signal()
        {
            int i;
            for (i = 0; i < this.DesSignals.Count; i++)
            {
                if (this.DesSignals[i].GetSignalType() == (int)E_SIGNALTYPE.SIGNAL_Correlation2)
                {
                    Correlation2Signal Cor2 = this.DesSignals[i] as Correlation2Signal;
                    return Cor2;
                }
            }
            return null;
        }
		
        /// <summary>
        /// Handles both output files. Each call skips on its own when its output is missing or not
        /// stored.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            this.CreateOrOpenCor1File(strDirectory, bCreate);
            this.CreateOrOpenCor2File(strDirectory, bCreate);
        }
        /// <summary>
        /// The flag is passed unchanged to both header writers.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            this.SaveCor1Header(bCorectSaveFlag);
            this.SaveCor2Header(bCorectSaveFlag);
        }
        #endregion
        #region 各种参数的装载和保存函数
        /// <summary>
        /// File names and suffixes are taken from the XML node, and the parameters are read, before
        /// the base load runs, so both are already set when it does.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            ObdeVio.ExtFun.GetValue(node, XML_COR2FILENAME, ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, XML_COR2FILESUFFIX, ref m_FileSuffix);
            ObdeVio.ExtFun.GetValue(node, XML_COR1FILENAME, ref m_strCor1FileName);
            ObdeVio.ExtFun.GetValue(node, XML_COR1FILESUFFIX, ref m_strCor1FileSuffix);
            m_algParam.ReadAlgParamEx(node);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        /// <summary>
        /// Writes the names and suffixes of both files and the parameters, then lets the base class
        /// add its own children.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_COR1FILENAME, this.m_strCor1FileName);
            ObdeVio.ExtFun.AddChild(node, XML_COR2FILENAME, this.m_FileName);
            ObdeVio.ExtFun.AddChild(node, XML_COR1FILESUFFIX, this.m_strCor1FileSuffix);
            ObdeVio.ExtFun.AddChild(node, XML_COR2FILESUFFIX, this.m_FileSuffix);
            m_algParam.SaveAlgParamEx(node);
            base.SaveAlgorithm(node);
        }
        /// <summary>
        /// The clone gets the same file names and suffixes as this instance, so it points at the
        /// same files. It gets its own copy of the parameters. PrepareAlgModule(false, true) keeps
        /// the existing file data, and the files are then created or opened according to bNew.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            CorrelationAlgorithm newAlg;
            newAlg = (CorrelationAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            newAlg.m_FileName = this.m_FileName;
            newAlg.m_strCor1FileName = this.m_strCor1FileName;

            newAlg.m_FileSuffix = this.m_FileSuffix;
            newAlg.m_strCor1FileSuffix = this.m_strCor1FileSuffix;

            newAlg.m_algParam = this.m_algParam.Clone();
            newAlg.PrepareAlgModule(false, true);
            newAlg.CreateOrOpenFile(strDirectory, bNew);
            return newAlg;
        }
        /// <summary>
        /// The base class closes first, then both result files are closed.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
            m_Correlation1DataOperator.CloseFile();
            m_DataOperator.CloseFile();
        }
        #endregion
        #region 获取新信号对象函数

        /// <summary>
        /// 根据传入的信号类型动态创建一个信号对象
        /// </summary>
        /// <param name="_type">信号类型</param>
        /// <returns></returns>
        public override Signal CreateSignal(int _type)
        {
            // Unknown types give null. The known types are built without sources, so they get no
            // derived name or unit.
            Signal newDisSignal = null;
            switch (_type)
            {
                case (int)E_SIGNALTYPE.SIGNAL_Correlation:
                    newDisSignal = CreateCorrrel1Signal(null, null);
                    break;
                case (int)E_SIGNALTYPE.SIGNAL_Correlation2:
                    newDisSignal = CreateCorrrel2Signal(null, null);
                    break;
                default:
                    newDisSignal = null;
                    break;
            }
            return newDisSignal;
        }
        /// <summary>
        /// Needs at least two signals: signals[0] becomes the reference and signals[1] the second
        /// source, and any further entries are ignored. DelAlgorithm runs first so earlier links
        /// are dropped before the new sources are added. Returns the destination list, or null when
        /// fewer than two signals are given.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] signals)
        {
            if (signals == null || signals.Length <= 1)
                return null;
            Signal refSignal = signals[0];
            Signal sourceSignal = signals[1];

            this.DelAlgorithm();
            this.AddSourceSignal(refSignal);
            this.AddSourceSignal(sourceSignal);
            // Compares object identity, so two distinct signal objects with the same data still
            // count as different (m_nCorre = 1).
            if (refSignal == sourceSignal)
                m_nCorre = 0;
            else
                m_nCorre = 1;
            if (m_algParam.m_ppfltxx)
            {
                this.CreateCorrrel1Signal(refSignal, sourceSignal);
            }
            if (m_algParam.m_ppfltyy)
            {
                this.CreateCorrrel2Signal(refSignal, sourceSignal);
            }
            // The buffers are sized before the files are opened, and the record size for the files
            // is computed from the same m_AnalysisCount. Offline, the state is set to opening
            // before the files are created with bCreate true.
            PrepareAlgModule(false, true);
            if (!this.m_IsOnLineStatus)
            {
                SetAlgSignalStatus(E_ALG_STATE.ALG_STATE_OPENING);
                this.CreateOrOpenFile(this.m_AlgDir, true);
            }
            return this.m_DesSignals;
        }
        /// <summary>
        /// After the base initialization, passes m_AnalysisCount as the analysis block size to
        /// whichever correlation output type the signal is.
        /// </summary>
        protected override void InitAttriAndHeader(Signal basesignal)
        {
            CorrelationSignal Cor1Signal = null;
            Correlation2Signal Cor2Signal = null;
            base.InitAttriAndHeader(basesignal);
            if (basesignal.GetSignalType() == (int)E_SIGNALTYPE.SIGNAL_Correlation)
                Cor1Signal = basesignal as CorrelationSignal;
            if (basesignal.GetSignalType() == (int)E_SIGNALTYPE.SIGNAL_Correlation2)
                Cor2Signal = basesignal as Correlation2Signal;
            if (Cor1Signal != null)
            {
                Cor1Signal.SetAnalysisBlockSize(m_algParam.m_AnalysisCount);
            }
            if (Cor2Signal != null)
            {
                Cor2Signal.SetAnalysisBlockSize(m_algParam.m_AnalysisCount);
            }
        }
        /// <summary>
        /// Builds a Cor1 output, initializes it and appends it to the destination list. With a
        /// source signal it is named after that source, for example "B" becomes "B_Cor1", and its
        /// unit is set to an empty string.
        /// </summary>
        private CorrelationSignal CreateCorrrel1Signal(Signal refsignal, Signal Sourcesignal)
        {
            CorrelationSignal Cor1Signal;
            Cor1Signal = new CorrelationSignal();
            if (Sourcesignal != null)
            {
                Cor1Signal.ChangeSignalName(Sourcesignal.GetName() + "_Cor1");
                Cor1Signal.InitSignal(Sourcesignal);
                Cor1Signal.SetUnit("");
            }
            this.InitAttriAndHeader(Cor1Signal);
            this.InitSignal(Cor1Signal);
            this.AddDesSignal(Cor1Signal);
            return Cor1Signal;
        }
        /// <summary>
        /// Builds a Cor2 output named from both sources, for example "A" and "B" give
        /// "A&amp;B_Cor", and appends it to the destination list. refsignal is used only when
        /// Sourcesignal is not null.
        /// </summary>
        private Correlation2Signal CreateCorrrel2Signal(Signal refsignal, Signal Sourcesignal)
        {
            Correlation2Signal Cor2Signal;
            string name = "";
            Cor2Signal = new Correlation2Signal();
            if (Sourcesignal != null)
            {
                name = refsignal.GetName() + "&" + Sourcesignal.GetName() + "_Cor";
                Cor2Signal.ChangeSignalName(name);
                Cor2Signal.InitSignal(Sourcesignal);
                Cor2Signal.SetUnit("");
            }
            this.InitAttriAndHeader(Cor2Signal);
            this.InitSignal(Cor2Signal);
            this.AddDesSignal(Cor2Signal);
            return Cor2Signal;
        }
        #endregion

        #region 修改控制参数，需判断是否合法性的函数
        /// <summary>
        /// Stores the new block length and pushes it to both outputs that exist, then calls
        /// AllParamSignalFileReset so buffers and files follow the new size.
        /// </summary>
        internal void SetAnalysisCount(int analysisCount)
        {
            Signal cor1signal = null;
            Signal cor2signal = null;
            m_algParam.m_AnalysisCount = analysisCount;
            cor1signal = GetCor1Signal();
            if (cor1signal != null)
            {
                cor1signal.SetAnalysisBlockSize(analysisCount);
            }
            cor2signal = GetCor2Signal();
            if (cor2signal != null)
            {
                cor2signal.SetAnalysisBlockSize(analysisCount);
            }
            AllParamSignalFileReset();
        }
        /// <summary>
        /// Removes the current reference source and inserts the new signal at index 0. It does
        /// nothing when the signal is null or there are no sources. When a destination and a second
        /// source exist, the first destination is renamed in the "ref&amp;source_Cor" pattern.
        /// </summary>
        public void ChangeRefSourceSignal(Signal signal)
        {
            if (signal == null)
                return;
            if (m_SourceSignals.Count <= 0)
                return;
            DeleteSourceSignal(m_SourceSignals[0]);
            m_SourceSignals.Insert(0, signal);
            if (m_DesSignals.Count > 0)
            {
                if (m_SourceSignals.Count > 1)
                {
                    m_DesSignals[0].ChangeSignalName(signal.GetName() + "&" + m_SourceSignals[1].GetName() + "_Cor");
                }
            }
        }
        /// <summary>
        /// The flag is stored first, even if the Cor1 output cannot be created below. Turning it on
        /// creates Cor1 only when none exists and there are exactly two sources; online, the signal
        /// is created but neither marked valid nor given a file. Turning it off removes the
        /// existing Cor1 output.
        /// </summary>
        internal void Setppxx(bool isppxx)
        {
            CorrelationSignal cor1signal;
            this.m_algParam.m_ppfltxx = isppxx;
            cor1signal = GetCor1Signal();
            if (isppxx)
            {
                if (cor1signal == null)
                {
                    if (m_SourceSignals.Count != 2)
                        return;
                    cor1signal = CreateCorrrel1Signal(this.m_SourceSignals[0], this.m_SourceSignals[1]);
                    if (m_IsOnLineStatus)
                        return;
                    cor1signal.SetSignalStatus(E_SIGNAL_STATE.SIGNAL_STATE_VALID);
                    CreateOrOpenCor1File(m_AlgDir, true);
                }
            }
            else
            {
                if (cor1signal != null)
                {
                    DelDesSignal(cor1signal);
                }
            }
        }
        /// <summary>
        /// Both overlap buffers get block length m_AnalysisCount. The third SetWrapInfo argument is
        /// 0 offline and 1 online. Both buffers are emptied and the correlator is re-sized to the
        /// same length, so all three agree before data arrives. Stored data in both files is
        /// cleared only when bDelFileData is true.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            if (!m_IsOnLineStatus)
            {
                m_Refaveragefftwrap.SetWrapInfo(m_algParam.m_AnalysisCount, 0, 0);
                m_averagefftwrap.SetWrapInfo(m_algParam.m_AnalysisCount, 0, 0);
            }
            else
            {
                m_Refaveragefftwrap.SetWrapInfo(m_algParam.m_AnalysisCount, 0, 1);
                m_averagefftwrap.SetWrapInfo(m_algParam.m_AnalysisCount, 0, 1);
            }
            m_Refaveragefftwrap.ReSet();
            m_averagefftwrap.ReSet();
            m_Correlation.InitBlockSize(m_algParam.m_AnalysisCount);
            if (bDelFileData)
            {
                m_Correlation1DataOperator.ClearData();
                m_DataOperator.ClearData();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// Opens fast saving on both operators of the algorithm that stores the data, which may be
        /// a different instance than this one.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            CorrelationAlgorithm otherAlg = null;
            base.PrepareSample(sampleinfo);
            otherAlg = this.GetSaveDataAlgorithm(false) as CorrelationAlgorithm;
            if (otherAlg != null)
            {
                otherAlg.m_Correlation1DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                otherAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            // Sources may have changed since LinkSignal, so the identity check for m_nCorre is
            // repeated here.
            if (this.m_SourceSignals.Count == 2)
            {
                if (this.m_SourceSignals[0] == this.m_SourceSignals[1])
                    m_nCorre = 0;
                else
                    m_nCorre = 1;
            }
            // Emptying the overlap buffers keeps samples from an earlier run out of the first
            // blocks of this run.
            this.m_Refaveragefftwrap.ReSet();
            m_averagefftwrap.ReSet();

        }
        /// <summary>
        /// For each output whose serial number is in the list, true creates a fresh file with a new
        /// header and false deletes the file.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            Signal cor1signal;
            Signal cor2signal;
            cor1signal = GetCor1Signal();
            if (cor1signal != null)
            {
                if (lstSignalSerialNumber.Contains(cor1signal.GetSerialNumber()))
                {
                    if (bSaveFile)
                    {
                        CreateOrOpenCor1File(this.m_AlgDir, true);
                    }
                    else
                    {
                        m_Correlation1DataOperator.DelFile();
                    }
                }
            }
            cor2signal = GetCor2Signal();
            if (cor2signal != null)
            {
                if (lstSignalSerialNumber.Contains(cor2signal.GetSerialNumber()))
                {
                    if (bSaveFile)
                    {
                        CreateOrOpenCor2File(this.m_AlgDir, true);
                    }
                    else
                    {
                        m_DataOperator.DelFile();
                    }
                }
            }
        }
        /// <summary>
        /// Cor2 counterpart of Setppxx, with the same rule of creating only for exactly two sources
        /// and removing when the flag is turned off.
        /// </summary>
        internal void Setppyy(bool isppyy)
        {
            Correlation2Signal cor2signal;
            this.m_algParam.m_ppfltyy = isppyy;
            cor2signal = GetCor2Signal();
            if (isppyy)
            {
                if (cor2signal == null)
                {
                    if (this.m_SourceSignals.Count != 2)
                        return;
                    cor2signal = CreateCorrrel2Signal(this.m_SourceSignals[0],this.m_SourceSignals[1]);
                    if (m_IsOnLineStatus)
                        return;
                    cor2signal.SetSignalStatus(E_SIGNAL_STATE.SIGNAL_STATE_VALID);
                    CreateOrOpenCor2File(this.m_AlgDir, true);
                }
            }
            else
            {
                if (cor2signal != null)
                {
                    DelDesSignal( cor2signal);
                }
            }
        }
        #endregion

        #region 数据处理函数
        /// <summary>
        /// Returns without work unless sources exist, a status is on, all source frequencies match,
        /// and there are exactly two sources.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            long nLastDataPos;
            bool bHaveData;
            bool bFilled;
            int nSaveBufferID;
            int nSaveBufferPos;
            List<DATAPOS> posList;
            int i;
            float[] psrcRefBuffer;
            float[] psrcBuffer;
            float[] psrcBufferAll;
            long nComputLen;
            long nComputLen1;
            int nRefBlockCount;
            int nBlockCount;
            int nAnaLen;
            CorrelationSignal Cor1Signal;
            Correlation2Signal Cor2Signal;
            int nCor1Id;
            int nCor2Id;
            int nTempAnaCount;
            List<float[]> RefBlockList;
            List<float[]> BlockList;
            if (!this.IsExistSourceSignal())
                return;
            if (!this.IsExistStatusOn())
                return;
            if (!this.IsAllSourceSignalFreqSame())
                return;
            try
            {
                if (this.SourceSignals.Count != 2)
                    return;
                nSaveBufferID = 0;
                // GetSyncPos gives positions that are common to both sources, together with the
                // buffer they come from.
                posList = m_ProcessData.GetSyncPos(this.SourceSignals, out nSaveBufferID, out bHaveData);
                if (posList.Count == 0)
                    return;
                // The end of the last position is recorded as consumed. For example, a last
                // position at 8192 with 1024 values gives 9216.
                nLastDataPos = posList[posList.Count - 1].nTotalDataPos + posList[posList.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nSaveBufferID, nLastDataPos);
                bFilled = false;
                for (i = 0; i < posList.Count; i++)
                {
                    psrcRefBuffer = null;
                    psrcBuffer = null;
                    psrcBufferAll = null;
                    nComputLen = this.SourceSignals[0].ReadSerialDataFromBuffer(nSaveBufferID, posList[i].nTotalDataPos, posList[i].nPerDataCount, ref psrcRefBuffer, ref psrcBufferAll, false);
                    nComputLen1 = this.SourceSignals[1].ReadSerialDataFromBuffer(nSaveBufferID, posList[i].nTotalDataPos, posList[i].nPerDataCount, ref psrcBuffer, ref psrcBufferAll, false);
                    // A position is skipped if either source returns a different number of values
                    // than the other or than requested.
                    if (nComputLen != nComputLen1 || nComputLen1 != posList[i].nPerDataCount)
                        continue;
                    // Each FillData returns how many complete blocks it now holds. Both sources
                    // are filled from the same position, so their counts must match to form pairs.
                    nRefBlockCount = m_Refaveragefftwrap.FillData(posList[i].nTotalDataPos, psrcRefBuffer, psrcRefBuffer.Length, 0);
                    nBlockCount = m_averagefftwrap.FillData(posList[i].nTotalDataPos, psrcBuffer, psrcRefBuffer.Length, 0);
                    if (nRefBlockCount != nBlockCount)
                        continue;
                    bFilled = true;
                    // nSaveBufferPos starts at the first block index and advances once per
                    // correlated block, so each result goes to the next slot.
                    nSaveBufferPos = m_Refaveragefftwrap.GetStartBlockIndex();
                    RefBlockList = m_Refaveragefftwrap.GetProcessBlockData();
                    BlockList = m_averagefftwrap.GetProcessBlockData();
                    // The correlation of two N-value blocks has 2*N-1 values. For example, N = 512
                    // gives nAnaLen = 1023.
                    nAnaLen = m_algParam.m_AnalysisCount * 2 - 1;
                    nTempAnaCount = 0;
                    while (nTempAnaCount < nBlockCount)
                    {
                        // Correlates the k-th reference block with the k-th second-source block.
                        // The outputs read below are valid until the next CalCorrelation call.
                        m_Correlation.CalCorrelation(m_algParam.m_AnalysisCount, m_nCorre,
                            RefBlockList[nTempAnaCount], BlockList[nTempAnaCount]);
                        Cor1Signal = GetCor1Signal();
                        if (Cor1Signal != null)
                        {
                            // The shared psrcBufferAll is passed by ref to CalXData and then
                            // handed to SaveBlockDataToBuffer with the Cor1 result.
                            Cor1Signal.CalXData(0, nAnaLen, ref psrcBufferAll);
                            nCor1Id = Cor1Signal.GetCurrentIndexBaseBlockIndex(nSaveBufferID, nSaveBufferPos);
                            Cor1Signal.SaveBlockDataToBuffer(nCor1Id, nAnaLen, Correlation.m_ppfltxx, psrcBufferAll, false, false);
                            if (Cor1Signal.IsStoreData())
                                SaveCor1Data(nCor1Id, Correlation.m_ppfltxx, nAnaLen);
                        }
                        Cor2Signal = GetCor2Signal();
                        if (Cor2Signal != null)
                        {
                            Cor2Signal.CalXData(0, nAnaLen, ref psrcBufferAll);
                            nCor2Id = Cor2Signal.GetCurrentIndexBaseBlockIndex(nSaveBufferID, nSaveBufferPos);
                            // Cor2 takes its values from Correlation.m_ppfltxx1 and Cor1 from
                            // Correlation.m_ppfltxx, both produced by the same CalCorrelation
                            // call.
                            Cor2Signal.SaveBlockDataToBuffer(nCor2Id, nAnaLen, Correlation.m_ppfltxx1, psrcBufferAll, false, false);
                            if (Cor2Signal.IsStoreData())
                                SaveCor2Data(nCor2Id, Correlation.m_ppfltxx1, nAnaLen);
                        }
                        nTempAnaCount++;
                        nSaveBufferPos++;
                    }
                }
                // Listeners are notified only if at least one position produced matching blocks.
                if (bFilled)
                {
                    for (i = 0; i < m_DesSignals.Count; i++)
                    {
                        m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (System.Exception error)
            {
                // Any exception is logged at Info level and swallowed, so the rest of that update
                // is dropped.
                Utility.WriteLog(error.Message + error.StackTrace, Utility.LogLevel.Info);
            }
        }
        /// <summary>
        /// Reserves five blocks of 2*N-1 four-byte floats. For example, N = 512 adds 1023 * 5 * 4 =
        /// 20460 bytes before the base adds its own share.
        /// </summary>
        public override int NeedOneBlockBufferSize(ref int nTmpBufferSize)
        {
            int nOneBlockSize = (m_algParam.m_AnalysisCount * 2 - 1);
            nTmpBufferSize += nOneBlockSize * 5 * 4;
            return base.NeedOneBlockBufferSize(ref nTmpBufferSize);
        }

        /// <summary>
        /// Writes a Cor1 result block into the file of the algorithm that stores the data. It
        /// returns 0 when there is no such algorithm, otherwise the value SaveBlockData returns.
        /// </summary>
        private long SaveCor1Data(int nBlockIndex, float[] buffer, int count)
        {
            long nRet=0;
            CorrelationAlgorithm SaveDataAlg = GetSaveDataAlgorithm(false) as CorrelationAlgorithm;
            if (SaveDataAlg == null)
                return 0;
            nRet = SaveDataAlg.m_Correlation1DataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
            return nRet;
        }
        /// <summary>
        /// Cor2 counterpart of SaveCor1Data, writing through that algorithm's m_DataOperator.
        /// </summary>
        private long SaveCor2Data(int nBlockIndex, float[] buffer, int count)
        {
            long nRet = 0;
            CorrelationAlgorithm SaveDataAlg = GetSaveDataAlgorithm(false) as CorrelationAlgorithm;
            if (SaveDataAlg == null)
                return 0;
            nRet = SaveDataAlg.m_DataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
            return nRet;
        }
        /// <summary>
        /// Raises the requested size to at least one analysis block and never lowers it. For
        /// example, 256 becomes 512 when N = 512.
        /// </summary>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            if (nBlockSize < m_algParam.m_AnalysisCount)
                nBlockSize = m_algParam.m_AnalysisCount;
        }
        /// <summary>
        /// Only applies to this algorithm's own outputs. When auto-scaling is turned on, the range
        /// is copied from the second source if there are two sources, otherwise from the only
        /// source.
        /// </summary>
        public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
        {
            if (!this.IsExistDesSignal(signal))
                return;
            signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;
            if (!bAutoGetScale)
                return;
            if (this.SourceSignals.Count == 2)
            {
                signal.ChangeMaxMinValue(this.SourceSignals[1].GetMaxCoordValue(), this.SourceSignals[1].GetMinCoordValue());
                return;
            }
            if (this.SourceSignals.Count == 1)
            {
                signal.ChangeMaxMinValue(this.SourceSignals[0].GetMaxCoordValue(), this.SourceSignals[0].GetMinCoordValue());
            }
        }
        /// <summary>
        /// Follows the same source choice as ChangeGetCoordStatus and pushes that range to every
        /// destination signal.
        /// </summary>
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            int count;
            if (this.SourceSignals.Count == 2)
            {
                for (count = 0; count < this.DesSignals.Count; count++)
                {
                    this.DesSignals[count].UpdateMaxMinCoordValue(this.SourceSignals[1].GetMaxCoordValue(), this.SourceSignals[1].GetMinCoordValue());
                }
                return;
            }
            if (this.SourceSignals.Count == 1)
            {
                for (count = 0; count < this.DesSignals.Count; count++)
                {
                    this.DesSignals[count].UpdateMaxMinCoordValue(this.SourceSignals[0].GetMaxCoordValue(), this.SourceSignals[0].GetMinCoordValue());
                }
                return;
            }
        }
        /// <summary>
        /// Fixes the length of both files on the storing algorithm before the base class stops
        /// sampling.
        /// </summary>
        public override void StopSample()
        {
            CorrelationAlgorithm saveDataAlg = this.GetSaveDataAlgorithm(false) as CorrelationAlgorithm;
            if (saveDataAlg != null)
            {
                saveDataAlg.m_Correlation1DataOperator.ModifyFileLength();
                saveDataAlg.m_DataOperator.ModifyFileLength();
            }
            base.StopSample();
        }
        public override int GetFileOperatorCount()
        {
            // Matches the two file operators this class uses, one per correlation output.
            return 2;
        }
        #endregion
    }
}
