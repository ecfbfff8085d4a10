/*
 * Turns the first source signal into up to three cepstrum outputs, Fact, Dup and IDup, each with
 * its own data file operator, file name and suffix. LinkSignal or the Set*Status switches create
 * the output signals, PrepareAlgModule configures the block splitter and the Cepstrum calculator,
 * and CreateOrOpenFile binds each output to its operator and writes or reads its header when
 * offline. During sampling UpdateDataSource cuts incoming data into analysis blocks and runs
 * CalCepstrum once per block. Each Process method then copies its own result array into its signal
 * and, when stored, into the file of the algorithm that GetSaveDataAlgorithm returns. Online
 * instances skip the file creation, header and per-type deletion paths; parameters and file names
 * persist through SaveAlgorithm and LoadDHAlgorithm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalveDor;
using ObdeVio;
using AnalysisInterface;
using System.Runtime.InteropServices;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// Algorithm with one source signal and at most three outputs, one per entry of
    /// SupportSignalType; the base class's m_DataOperator, m_FileName and m_FileSuffix serve the
    /// Fact output, and the Dup and IDup fields below mirror them for the other two.
    /// </summary>
    public class CepstrumAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// XML element names under which SaveAlgorithm writes, and LoadDHAlgorithm reads back, the
        /// three file suffixes and three file names; the keys must stay unchanged or saved projects
        /// lose their file links.
        /// </summary>
        private const string XML_FACTSUFFIX = "FactSuffix";
        private const string XML_DUPSUFFIX = "DupSuffix";
        /// <summary>
        /// Despite its name, this key stores the IDup suffix; changing its text would break reading
        /// of already saved nodes.
        /// </summary>
        private const string XML_IFACTSUFFIX = "IDupSuffix";
        private const string XML_FACTNAME = "FactName";
        private const string XML_DUPNAME = "DupName";
        private const string XML_IDUPNAME = "IDupName";
        /// <summary>
        /// The three output types this algorithm can produce; the constructor registers them in
        /// m_ExistSignalTypes and CreateSignal accepts exactly these.
        /// </summary>
        public static int[] SupportSignalType = new int[]{SIGNALTYPE.SIGNAL_FACTCEPS, SIGNALTYPE.SIGNAL_DUPCEPS, SIGNALTYPE.SIGNAL_IDUPCEPS};
        //倒频谱计算类
        private Cepstrum m_Cepstrum = null;

        //数据分块. 
        private OverlapBlockData m_averagefftwrap = null;

        /// <summary>
        /// Holds the on/off flags for each output, the analysis block size and the window
        /// parameters; Clone deep-copies it and SaveAlgorithm/LoadDHAlgorithm persist it.
        /// </summary>
        public CepstrumAlgParam m_algParam = new CepstrumAlgParam();

        //数据保存文件操作类
        private SourceDataOperator m_DupDataOperator;
        /// <summary>
        /// Second and third file operators, for the Dup and IDup outputs; GetFileOperatorCount
        /// reports 3 to count them together with the base m_DataOperator.
        /// </summary>
        private SourceDataOperator m_IDupDataOperator;

        //文件后缀
        private string m_strDupFileSuffix;
        /// <summary>
        /// Suffixes for the Dup and IDup files; the constructor sets them and LoadDHAlgorithm may
        /// overwrite them.
        /// </summary>
        private string m_strIDupFileSuffix;

        //文件名
        private string m_strDupFileName;
        /// <summary>
        /// Dup and IDup file names; fresh GUIDs from the constructor, copied by Clone and replaced
        /// by LoadDHAlgorithm when the saved node has them.
        /// </summary>
        private string m_strIDupFileName;

        /// <summary>
        /// Deletes whichever of the three data files have an operator, with no online check, unlike
        /// DelFile(int) further down.
        /// </summary>
        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            if (m_DupDataOperator != null)
            {
                m_DupDataOperator.DelFile();
            }
            if (m_IDupDataOperator != null)
            {
                m_IDupDataOperator.DelFile();
            }
        }

        /// <summary>
        /// Gives each of the three files its own GUID name so that outputs of several instances in
        /// one directory cannot collide; the two extra operators get the 4096-byte file head size.
        /// </summary>
        public CepstrumAlgorithm()
        {
            m_FileName = Guid.NewGuid().ToString();
            m_strDupFileName = Guid.NewGuid().ToString();
            m_strIDupFileName = Guid.NewGuid().ToString();

            m_FileSuffix = ".fact";
            m_strDupFileSuffix = ".dup";
            m_strIDupFileSuffix = ".idup";

            m_DupDataOperator = new SourceDataOperator();
            m_DupDataOperator.SetFileHeadSize(4096);

            m_IDupDataOperator = new SourceDataOperator();
            m_IDupDataOperator.SetFileHeadSize(4096);

            m_AlgorithmType = ALGORITHMTYPE.ALGTYPE_CEPSTRUM;
            m_averagefftwrap = new OverlapBlockData();
            m_Cepstrum = new Cepstrum();

            // Registers the three supported output types so the base class knows what this
            // algorithm can produce.
            m_ExistSignalTypes.AddRange(SupportSignalType);
        }

        /// <summary>
        /// With no input, the current outputs come back unchanged and nothing is deleted; otherwise
        /// only the first signal is used and any extra ones are ignored.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return m_DesSignals;
            }
            Signal bsignal = sourcesignals[0];
            //先清除算法关联的信号
            DelAlgorithm();
            AddSourceSignal(bsignal);

            // Only the outputs whose flags are set in m_algParam are created, so flags set earlier
            // by Set*Status take effect here even if no source existed at that time.
            if (m_algParam.m_fact)
            {
                CreateCepFactSignal(bsignal);
            }
            if (m_algParam.m_duplicate)
            {
                CreateDupSignal(bsignal);
            }
            if (m_algParam.m_iduplicate)
            {
                CreateIDupSignal(bsignal);
            }

            // Runs after the outputs exist, because PrepareAlgModule reads the sample frequency
            // from DesSignals[0] and skips it when the list is empty.
            PrepareAlgModule(false,true);
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(SIGNALSTATUS.STATUS_CREATE_NOSTORE);
                CreateOrOpenFile(m_AlgDir, true);//此时信号默认是创建非保存状态，因此只要创建数据文件即可
            }
            return m_DesSignals;
        }

        /// <summary>
        /// 根据信号类型获取信号
        /// </summary>
        /// <param name="nSignalType"></param>
        /// <returns></returns>
        protected Signal GetCepSignal(int nSignalType)
        {
            // Linear scan returning the first output of the requested type, or null when that
            // output is switched off or was never created.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == nSignalType)
                {
                    return DesSignals[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 启用/关闭倒频谱
        /// </summary>
        /// <param name="bUse"></param>
        public void SetFactStatus(bool bUse)
        {
            // The flag is stored before the early returns, so enabling without a source still
            // makes a later LinkSignal create the output.
            m_algParam.m_fact = bUse;
            CepFactSignal fact = GetCepSignal(SIGNALTYPE.SIGNAL_FACTCEPS) as CepFactSignal;
            if (bUse)
            {
                // Without a source there is nothing to derive the output from, so only the flag
                // changes.
                if (this.m_SourceSignals.Count == 0)//算法没有注入信号
                {
                    return;
                }

                // An existing Fact output is kept as it is, which makes repeated enable calls
                // harmless.
                if (fact != null)
                {
                    return;
                }

                //当前无倒频谱,则创建倒频谱输出
                fact = CreateCepFactSignal(m_SourceSignals[0]);

                if (!m_IsOnLineStatus)
                {
                    fact.SetSignalStatus(SIGNALSTATUS.STATUS_CREATE_NOSTORE);
                }
                // Offline this binds the new signal to m_DataOperator and opens a fresh file with
                // a header; online it returns at once.
                CreateOrOpenFactFile(m_AlgDir, true);
            }
            else
            {
                // Disabling removes the output even if fact is null; the file is deleted only
                // offline, because DelFile returns early when online.
                DelDesSignal(fact);
                DelFile(SIGNALTYPE.SIGNAL_FACTCEPS);
            }
        }

        /// <summary>
        /// 启用/关闭互功率谱
        /// </summary>
        /// <param name="bUse"></param>
        public void SetDupStatus(bool bUse)
        {
            // Same flow as SetFactStatus for the Dup output and m_DupDataOperator.
            m_algParam.m_duplicate = bUse;
            CepDuplicateSignal dup = GetCepSignal(SIGNALTYPE.SIGNAL_DUPCEPS) as CepDuplicateSignal;
            if (bUse)
            {
                if (m_SourceSignals.Count == 0)
                {
                    return;
                }
                if (dup != null)
                {
                    return;
                }
                dup = CreateDupSignal(m_SourceSignals[0]);

                if (!m_IsOnLineStatus)
                {
                    dup.SetSignalStatus(SIGNALSTATUS.STATUS_CREATE_NOSTORE);
                }
                CreateOrOpenDupFile(m_AlgDir, true);
            }
            else
            {
                DelDesSignal(dup);
                DelFile(SIGNALTYPE.SIGNAL_DUPCEPS);
            }

        }

        /// <summary>
        /// Same flow as SetFactStatus for the IDup output and m_IDupDataOperator.
        /// </summary>
        public void SetIDupStatus(bool bUse)
        {
            m_algParam.m_iduplicate = bUse;
            CepIDuplicateSignal idup = GetCepSignal(SIGNALTYPE.SIGNAL_IDUPCEPS) as CepIDuplicateSignal;
            if (bUse)
            {
                if (m_SourceSignals.Count == 0)
                {
                    return;
                }
                if (idup != null)
                {
                    return;
                }
                idup = CreateIDupSignal(m_SourceSignals[0]);

                if (!m_IsOnLineStatus)
                {
                    idup.SetSignalStatus(SIGNALSTATUS.STATUS_CREATE_NOSTORE);
                }
                CreateOrOpenIDupFile(m_AlgDir, true);
            }
            else
            {
                DelDesSignal(idup);
                DelFile(SIGNALTYPE.SIGNAL_IDUPCEPS);
            }
        }

        /// <summary>
        /// Pushes the new block size to every existing output before storing it, so signals and
        /// parameters agree when AllParamSignalFileReset runs.
        /// </summary>
        public void SetAnalysisBlockSize(int nBlockSize)
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetAnalysisBlockSize(nBlockSize);
            }
            m_algParam.m_nAnalysisBlockSize = nBlockSize;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// The window type is written into both the attribute and the header of each existing
        /// output, because the header is what SaveFactHeader and its siblings serialize into the
        /// files.
        /// </summary>
        public void SetWinType(WIN_TYPE winType)
        {
            m_algParam.m_WindowParam.m_nWinType = winType;

            Signal signal = GetCepSignal(SIGNALTYPE.SIGNAL_FACTCEPS);	//倒频谱
            CepFactSignal factSignal = signal as CepFactSignal;
            if (factSignal != null)
            {
                factSignal.GetCepAttri().m_WindowParam.m_nWinType = winType;
                factSignal.GetCepHeader().m_WindowParam.m_nWinType = winType;
            }

            signal = GetCepSignal(SIGNALTYPE.SIGNAL_DUPCEPS);		//互功率倒频谱
            CepDuplicateSignal dupSignal = signal as CepDuplicateSignal;
            if (dupSignal != null)
            {
                dupSignal.GetCepAttri().m_WindowParam.m_nWinType = winType;
                dupSignal.GetCepHeader().m_WindowParam.m_nWinType = winType;
            }

            signal = GetCepSignal(SIGNALTYPE.SIGNAL_IDUPCEPS);
            CepIDuplicateSignal idupSignal = signal as CepIDuplicateSignal;
            if (idupSignal != null)
            {
                idupSignal.GetCepAttri().m_WindowParam.m_nWinType = winType;
                idupSignal.GetCepHeader().m_WindowParam.m_nWinType = winType;
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Copies the algorithm's current window settings into a new output's attribute and header,
        /// then sets its analysis block size; a signal of another type only gets the block size.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
            if (signal == null)
            {
                return;
            }

            int nSignalType = signal.GetSignalType();

            if (nSignalType == SIGNALTYPE.SIGNAL_FACTCEPS)		//倒谱
            {
                CepFactSignal cepFactSignal = signal as CepFactSignal;
                if (cepFactSignal != null)
                {
                    cepFactSignal.GetCepAttri().m_WindowParam.CopyData(m_algParam.m_WindowParam);
                    cepFactSignal.GetCepHeader().m_WindowParam.CopyData(m_algParam.m_WindowParam);
                }
            }
            else if (nSignalType == SIGNALTYPE.SIGNAL_DUPCEPS)//互功率倒频谱
            {
                CepDuplicateSignal cepDupSignal = signal as CepDuplicateSignal;
                if (cepDupSignal != null)
                {
                    cepDupSignal.GetCepAttri().m_WindowParam.CopyData(m_algParam.m_WindowParam);
                    cepDupSignal.GetCepHeader().m_WindowParam.CopyData(m_algParam.m_WindowParam);
                }
            }
            else if (nSignalType == SIGNALTYPE.SIGNAL_IDUPCEPS)
            {
                CepIDuplicateSignal cepIDupSignal = signal as CepIDuplicateSignal;
                if (cepIDupSignal != null)
                {
                    cepIDupSignal.GetCepAttri().m_WindowParam.CopyData(m_algParam.m_WindowParam);
                    cepIDupSignal.GetCepHeader().m_WindowParam.CopyData(m_algParam.m_WindowParam);
                }
            }
            // Runs for every non-null signal, whatever its type.
            signal.SetAnalysisBlockSize(m_algParam.m_nAnalysisBlockSize);
        }

        /// <summary>
        /// 重置分块
        /// 需要时清除数据文件中的数据
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // The block splitter is set to the analysis block size and offset 0; the third
            // argument is 1 online and 0 offline.
            if (m_IsOnLineStatus)
            {
                m_averagefftwrap.SetWrapInfo(m_algParam.m_nAnalysisBlockSize, 0, 1);
            }
            else
            {
                m_averagefftwrap.SetWrapInfo(m_algParam.m_nAnalysisBlockSize, 0, 0);
            }
            // Reset drops any partly filled block, so data from an earlier run cannot leak into
            // the first new block.
            m_averagefftwrap.ReSet();
            m_Cepstrum.SetWindowType((int)m_algParam.m_WindowParam.m_nWinType, m_algParam.m_WindowParam.m_fltStartWinWidth, m_algParam.m_WindowParam.m_fltEndWinWidth);
            if (DesSignals.Count > 0)
            {
                // Size and frequency are given to the calculator only once an output exists, as
                // the sample frequency comes from DesSignals[0].
                m_Cepstrum.SetSizeFreq(m_algParam.m_nAnalysisBlockSize, DesSignals[0].GetSampleFreq());
            }
            // BeginCalc follows the window and size setup, so the calculator starts with the
            // current parameters.
            m_Cepstrum.BeginCalc();
            if (bDelFileData)
            {
                // Clearing is optional: only a caller passing bDelFileData gets all three files
                // emptied before the base preparation runs.
                m_DupDataOperator.ClearData();
                m_DataOperator.ClearData();
                m_IDupDataOperator.ClearData();
            }

            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// Opens fast saving on all three operators of the saving algorithm, which may be another
        /// CepstrumAlgorithm instance, mapping m_NumberOfBytesToMap bytes each.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            CepstrumAlgorithm cepFactAlg = GetSaveDataAlgorithm(false) as CepstrumAlgorithm;
            if (cepFactAlg != null)
            {
                cepFactAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            if (cepFactAlg != null)
            {
                cepFactAlg.m_DupDataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            if (cepFactAlg != null)
            {
                cepFactAlg.m_IDupDataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            // The splitter starts empty for the new acquisition so block indexes restart from its
            // first block.
            m_averagefftwrap.ReSet();
        }

        /// <summary>
        /// Deletes the file of one output type offline; online, and for any other type, it does
        /// nothing.
        /// </summary>
        protected void DelFile(int nSignalType)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            switch (nSignalType)
            {
                case SIGNALTYPE.SIGNAL_FACTCEPS:
                    m_DataOperator.DelFile();
                    return;
                case SIGNALTYPE.SIGNAL_DUPCEPS:
                    m_DupDataOperator.DelFile();
                    return;
                case SIGNALTYPE.SIGNAL_IDUPCEPS:
                    m_IDupDataOperator.DelFile();
                    return;
            }
        }

        /// <summary>
        /// The operator and its block parameters are bound even when the signal is not stored, so
        /// the signal always has an operator to work with; only storing signals get a file.
        /// </summary>
        private void CreateOrOpenFactFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal factSignal = GetCepSignal(SIGNALTYPE.SIGNAL_FACTCEPS);
            if (factSignal == null)
            {
                return;
            }
            factSignal.SetDataOperator(this.m_DataOperator);
            // Block size in the file parameters is 4 * m_nAnalysisBlockSize, e.g. 4096 for a block
            // size of 1024, the same factor NeedOneBlockBufferSize uses with sizeof(float).
            m_DataOperator.SetParam(m_SampleDataCollect, 4 * m_algParam.m_nAnalysisBlockSize, this.GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);
            if (!factSignal.IsStoreData())
            {
                return;
            }
            // With bCreate a new file gets a header written with flag 0; otherwise the stored
            // header is read back into the signal.
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);
            if (bCreate)
            {
                SaveFactHeader(0);
            }
            else
            {
                //读取文件头
                ReadFactHeader();
            }
        }

        /// <summary>
        /// Same steps as CreateOrOpenFactFile, using the Dup operator, file name and suffix.
        /// </summary>
        private void CreateOrOpenDupFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal dupSignal = GetCepSignal(SIGNALTYPE.SIGNAL_DUPCEPS);
            if (dupSignal == null)
            {
                return;
            }
            dupSignal.SetDataOperator(this.m_DupDataOperator);
            m_DupDataOperator.SetParam(m_SampleDataCollect, 4 * m_algParam.m_nAnalysisBlockSize, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            if (!dupSignal.IsStoreData())
            {
                return;
            }
            m_DupDataOperator.OpenFile(strDirectory, m_strDupFileName, m_strDupFileSuffix, bCreate, false, true);
            if (bCreate)
            {
                SaveDupHeader(0);
            }
            else
            {
                ReadDupHeader();
            }
        }

        /// <summary>
        /// Same steps as CreateOrOpenFactFile, using the IDup operator, file name and suffix.
        /// </summary>
        private void CreateOrOpenIDupFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal idupSignal = GetCepSignal(SIGNALTYPE.SIGNAL_IDUPCEPS);
            if (idupSignal == null)
            {
                return;
            }
            idupSignal.SetDataOperator(m_IDupDataOperator);
            m_IDupDataOperator.SetParam(m_SampleDataCollect, 4 * m_algParam.m_nAnalysisBlockSize, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            if (!idupSignal.IsStoreData())
            {
                return;
            }
            m_IDupDataOperator.OpenFile(strDirectory, m_strIDupFileName, m_strIDupFileSuffix, bCreate, false, true);
            if (bCreate)
            {
                SaveIDupHeader(0);
            }
            else
            {
                ReadIDupHeader();
            }
        }

        /// <summary>
        /// Each output is handled on its own; a missing or non-stored output just skips its own
        /// step.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            CreateOrOpenFactFile(strDirectory, bCreate);
            CreateOrOpenDupFile(strDirectory, bCreate);
            CreateOrOpenIDupFile(strDirectory, bCreate);
        }

        /// <summary>
        /// The same correct-save flag is written into the headers of all three files.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            SaveFactHeader(bCorectSaveFlag);
            SaveDupHeader(bCorectSaveFlag);
            SaveIDupHeader(bCorectSaveFlag);
        }

        /// <summary>
        /// Restores the Fact signal's header from file: the fixed-size FileHeadInfo block at offset
        /// 0 first, then the signal header whose size and position it records.
        /// </summary>
        private void ReadFactHeader()
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal signal = GetCepSignal(SIGNALTYPE.SIGNAL_FACTCEPS);
            if (signal == null || !signal.IsStoreData())
            {
                return;
            }

            FileHeadInfo info = new FileHeadInfo();
            int nHeadInfoSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] ucHead = new byte[nHeadInfoSize];
            int nReadLen = m_DataOperator.ReadHeadData(ucHead, 0, ucHead.Length);
            // A short read, as for an empty or truncated file, leaves the signal's current header
            // untouched.
            if (nReadLen != nHeadInfoSize)
            {
                return;
            }

            info = ObjectBytesMutualConvert.BytesToObject(ucHead, 0, ucHead.Length, info.GetType()) as FileHeadInfo;
            // The signal header is read only when FileHeadInfo carries a correct flag; it is
            // rebuilt as the signal's own header type.
            if (info != null && info.IsFlagCorrect())
            {
                byte[] ucSignalHead = new byte[info.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(ucSignalHead, info.GetHeadInfoSize(), ucSignalHead.Length);

                SignalHeader head = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(ucSignalHead, 0, ucSignalHead.Length, signal.GetHeaderType());
                signal.SetHeader(head);
            }
        }

        /// <summary>
        /// Header layout: the serialized FileHeadInfo at offset 0, immediately followed by the
        /// serialized signal header.
        /// </summary>
        private void SaveFactHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal factSignal = GetCepSignal(SIGNALTYPE.SIGNAL_FACTCEPS);
            if (factSignal == null)
            {
                return;
            }

            FileHeadInfo info = new FileHeadInfo();
            // The stored header size comes from Marshal.SizeOf of the signal's header type, which
            // ReadFactHeader later uses to size its buffer.
            info.SetSignalHeaderSize(1, Marshal.SizeOf(factSignal.GetHeaderType()), bCorectSaveFlag);
            byte[] ucHead = ObjectBytesMutualConvert.ObjectToBytes(info);

            m_DataOperator.WriteHeadData(0, ucHead, 0, ucHead.Length);
            byte[] ucSignalHead = ObjectBytesMutualConvert.ObjectToBytes(factSignal.GetHeader());
            // The signal header is written at ucHead.Length, while the reader looks for it at
            // info.GetHeadInfoSize(); both must give the same offset for the header to round-trip.
            m_DataOperator.WriteHeadData(ucHead.Length, ucSignalHead, 0, ucSignalHead.Length);
        }

        /// <summary>
        /// Dup counterpart of ReadFactHeader, with the same checks for short reads and the flag.
        /// </summary>
        private void ReadDupHeader()
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal dupSignal = GetCepSignal(SIGNALTYPE.SIGNAL_DUPCEPS);
            if (dupSignal == null || !dupSignal.IsStoreData())
            {
                return;
            }

            FileHeadInfo info = new FileHeadInfo();
            int nHeadLen = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] ucHead = new byte[nHeadLen];
            byte[] ucSignalHead = null;
            //顺序读取信号文件头
            int readlen = m_DupDataOperator.ReadHeadData(ucHead, 0, ucHead.Length);
            if (readlen != nHeadLen)
            {
                return;
            }

            info = ObjectBytesMutualConvert.BytesToObject(ucHead, 0, ucHead.Length, info.GetType()) as FileHeadInfo;
            if (info != null && info.IsFlagCorrect())
            {
                ucSignalHead = new byte[info.GetSignalHeaderSize()];
                m_DupDataOperator.ReadHeadData(ucSignalHead, info.GetHeadInfoSize(), ucSignalHead.Length);

                SignalHeader head = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(ucSignalHead, 0, ucSignalHead.Length, dupSignal.GetHeaderType());
                dupSignal.SetHeader(head);
            }
        }

        /// <summary>
        /// Dup counterpart of SaveFactHeader, with the same two-part layout.
        /// </summary>
        private void SaveDupHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal dupSignal = GetCepSignal(SIGNALTYPE.SIGNAL_DUPCEPS);
            if (dupSignal == null)
            {
                return;
            }

            FileHeadInfo info = new FileHeadInfo();
            byte[] ucHead;
            byte[] ucSignalHead;

            info.SetSignalHeaderSize(1, Marshal.SizeOf(dupSignal.GetHeaderType()), bCorectSaveFlag);
            ucHead = ObjectBytesMutualConvert.ObjectToBytes(info);
            m_DupDataOperator.WriteHeadData(0, ucHead, 0, ucHead.Length);

            ucSignalHead = ObjectBytesMutualConvert.ObjectToBytes(dupSignal.GetHeader());
            m_DupDataOperator.WriteHeadData(ucHead.Length, ucSignalHead, 0, ucSignalHead.Length);
        }

        /// <summary>
        /// IDup counterpart of ReadFactHeader; it also resets the operator's file head size from
        /// the offset stored in the file before reading the signal header.
        /// </summary>
        private void ReadIDupHeader()
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal inputidprefsignal = GetCepSignal(SIGNALTYPE.SIGNAL_IDUPCEPS);
            if (inputidprefsignal == null || !inputidprefsignal.IsStoreData())
            {
                return;
            }

            FileHeadInfo info = new FileHeadInfo();
            int nHeadLen = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] ucHead = new byte[nHeadLen];
            byte[] ucSignalHead;

            int readlen = m_IDupDataOperator.ReadHeadData(ucHead, 0, ucHead.Length);
            if (readlen != nHeadLen)
            {
                return;
            }
            info = ObjectBytesMutualConvert.BytesToObject(ucHead, 0, ucHead.Length, info.GetType()) as FileHeadInfo;
            if (info != null && info.IsFlagCorrect())
            {
                // From here on the IDup operator uses the stored offset instead of the 4096 set in
                // the constructor.
                m_IDupDataOperator.SetFileHeadSize(info.GetOffset());
                ucSignalHead = new byte[info.GetSignalHeaderSize()];
                m_IDupDataOperator.ReadHeadData(ucSignalHead, info.GetHeadInfoSize(), ucSignalHead.Length);

                SignalHeader head = ((SignalHeader)ObjectBytesMutualConvert.BytesToObject(ucSignalHead, 0, ucSignalHead.Length, inputidprefsignal.GetHeaderType()));
                inputidprefsignal.SetHeader(head);
            }
        }

        /// <summary>
        /// IDup counterpart of SaveFactHeader, with the same two-part layout.
        /// </summary>
        private void SaveIDupHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal idupSignal = GetCepSignal(SIGNALTYPE.SIGNAL_IDUPCEPS);
            if (idupSignal == null)
            {
                return;
            }

            FileHeadInfo info = new FileHeadInfo();
            info.SetSignalHeaderSize(1, Marshal.SizeOf(idupSignal.GetHeaderType()), bCorectSaveFlag);
            byte[] ucHead = ObjectBytesMutualConvert.ObjectToBytes(info);

            m_IDupDataOperator.WriteHeadData(0, ucHead, 0, ucHead.Length);
            byte[] ucSignalHead = ObjectBytesMutualConvert.ObjectToBytes(idupSignal.GetHeader());
            m_IDupDataOperator.WriteHeadData(ucHead.Length, ucSignalHead, 0, ucSignalHead.Length);
        }



        /// <summary>
        /// For every output whose serial number is in the list, true creates a fresh file with a
        /// new header and false deletes its file; outputs not listed are left alone.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            Signal signal = GetCepSignal(SIGNALTYPE.SIGNAL_FACTCEPS);
            if (signal != null)
            {
                if (lstSignalSerialNumber.Contains(signal.GetSerialNumber()))
                {
                    if (bSaveFile)
                    {
                        // This create path returns early when online, but the delete in the else
                        // branch below has no online check.
                        CreateOrOpenFactFile(m_AlgDir, true);
                    }
                    else
                    {
                        m_DataOperator.DelFile();
                    }
                }
            }
            signal = GetCepSignal(SIGNALTYPE.SIGNAL_DUPCEPS);
            if (signal != null)
            {
                if (lstSignalSerialNumber.Contains(signal.GetSerialNumber()))
                {
                    if (bSaveFile)
                    {
                        CreateOrOpenDupFile(m_AlgDir, true);
                    }
                    else
                    {
                        m_DupDataOperator.DelFile();
                    }
                }
            }

            signal = GetCepSignal(SIGNALTYPE.SIGNAL_IDUPCEPS);
            if (signal != null)
            {
                if (lstSignalSerialNumber.Contains(signal.GetSerialNumber()))
                {
                    if (bSaveFile)
                    {
                        CreateOrOpenIDupFile(m_AlgDir, true);
                    }
                    else
                    {
                        m_IDupDataOperator.DelFile();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a bare output with no source, so it gets default name and data but is still
        /// initialised and added to the outputs; any other type returns null and adds nothing.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal signal;
            switch (_type)
            {
                case SIGNALTYPE.SIGNAL_FACTCEPS:
                    signal = CreateCepFactSignal(null);
                    break;
                case SIGNALTYPE.SIGNAL_DUPCEPS:
                    signal = CreateDupSignal(null);
                    break;
                case SIGNALTYPE.SIGNAL_IDUPCEPS:
                    signal = CreateIDupSignal(null);
                    break;
                default:
                    signal = null;
                    break;
            }
            return signal;
        }

        /// <summary>
        /// A source, when given, provides the name, e.g. "Ch1" becomes "Ch1_Fact", and the base
        /// signal data before the algorithm's window and block size are applied on top.
        /// </summary>
        protected CepFactSignal CreateCepFactSignal(Signal inputSignal)
        {
            CepFactSignal cepFactSignal = new CepFactSignal();
            if (inputSignal != null)
            {
                cepFactSignal.ChangeSignalName(inputSignal.GetName() + "_Fact");
                cepFactSignal.InitSignal(inputSignal);
            }
            InitAttriAndHeader(cepFactSignal);
            InitSignal(cepFactSignal);
            // Adding it to the outputs last makes it visible to GetCepSignal and to the file and
            // header methods.
            AddDesSignal(cepFactSignal);
            return cepFactSignal;
        }

        /// <summary>
        /// Dup counterpart of CreateCepFactSignal, with the "_Dup" name suffix.
        /// </summary>
        protected CepDuplicateSignal CreateDupSignal(Signal inputSignal)
        {
            CepDuplicateSignal cepDupSignal = new CepDuplicateSignal();
            if (inputSignal != null)
            {
                cepDupSignal.ChangeSignalName(inputSignal.GetName() + "_Dup");
                cepDupSignal.InitSignal(inputSignal);
            }
            InitAttriAndHeader(cepDupSignal);
            InitSignal(cepDupSignal);
            AddDesSignal(cepDupSignal);
            return cepDupSignal;
        }

        /// <summary>
        /// Only outputs of this algorithm are touched; turning auto scaling on copies the first
        /// source's max and min coordinate values, and turning it off only clears the flag.
        /// </summary>
        public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
        {
            if (this.IsExistDesSignal(signal))
            {
                signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;

                if (!bAutoGetScale)
                {
                    return;
                }
                if (this.m_SourceSignals.Count == 0)
                {
                    return;
                }
                signal.ChangeMaxMinValue(base.SourceSignals[0].GetMaxCoordValue(), base.SourceSignals[0].GetMinCoordValue());
            }
        }

        /// <summary>
        /// IDup counterpart of CreateCepFactSignal, with the "_IDup" name suffix.
        /// </summary>
        private CepIDuplicateSignal CreateIDupSignal(Signal inputSignal)
        {
            CepIDuplicateSignal cepiDupSignal = new CepIDuplicateSignal();
            if (inputSignal != null)
            {
                cepiDupSignal.ChangeSignalName(inputSignal.GetName() + "_IDup");
                cepiDupSignal.InitSignal(inputSignal);
            }
            InitAttriAndHeader(cepiDupSignal);
            InitSignal(cepiDupSignal);
            AddDesSignal(cepiDupSignal);
            return cepiDupSignal;
        }


        /// <summary>
        /// The clone gets its own copy of the parameters but reuses this instance's file names and
        /// suffixes, so it opens or creates the same-named files in strDirectory.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            CepstrumAlgorithm algorithm = (CepstrumAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            algorithm.m_algParam = this.m_algParam.Clone();

            algorithm.m_FileName = m_FileName;
            algorithm.m_strDupFileName = this.m_strDupFileName;
            algorithm.m_strIDupFileName = this.m_strIDupFileName;
            algorithm.m_FileSuffix = this.m_FileSuffix;
            algorithm.m_strDupFileSuffix = this.m_strDupFileSuffix;
            algorithm.m_strIDupFileSuffix = this.m_strIDupFileSuffix;
            
            // Names must be copied before this point, since CreateOrOpenFile uses them; bNew picks
            // between creating new files and reading existing headers.
            algorithm.PrepareAlgModule(false, true);
            algorithm.CreateOrOpenFile(strDirectory, bNew);

            return algorithm;
        }

        /// <summary>
        /// Parameters go into a "CepstrumAlgParam" child element and the six file names and
        /// suffixes into plain child values, before the base class adds its own data.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement algparamele = node.OwnerDocument.CreateElement("CepstrumAlgParam");
            m_algParam.SaveAlgParamEx(algparamele);
            node.AppendChild(algparamele);

            node.AddChild(XML_FACTSUFFIX, m_FileSuffix);
            node.AddChild(XML_DUPSUFFIX, m_strDupFileSuffix);
            node.AddChild(XML_IFACTSUFFIX, m_strIDupFileSuffix);

            node.AddChild(XML_FACTNAME, m_FileName);
            node.AddChild(XML_DUPNAME, m_strDupFileName);
            node.AddChild(XML_IDUPNAME, m_strIDupFileName);
            base.SaveAlgorithm(node);
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // All names and suffixes are read through ref, so the fields hold the stored values
            // before the base load runs.
            node.GetValue(XML_FACTSUFFIX, ref m_FileSuffix);
            node.GetValue(XML_DUPSUFFIX, ref m_strDupFileSuffix);
            node.GetValue(XML_IFACTSUFFIX, ref m_strIDupFileSuffix);

            node.GetValue(XML_FACTNAME, ref m_FileName);
            node.GetValue(XML_DUPNAME, ref m_strDupFileName);
            node.GetValue(XML_IDUPNAME, ref m_strIDupFileName);

            // The parameters are read from the CepstrumAlgParam child, where SaveAlgorithm
            // writes them.
            XmlNode algparamele = node.SelectSingleNode("CepstrumAlgParam");
            if (algparamele != null)
            {
                // When the node has no parameter child, m_algParam keeps its current values.
                m_algParam.ReadAlgParamEx(algparamele);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// The base class closes first, then each of the three operators.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
            m_DataOperator.CloseFile();
            m_DupDataOperator.CloseFile();
            m_IDupDataOperator.CloseFile();
        }

        /// <summary>
        /// File lengths are fixed on all three operators of the saving algorithm before the base
        /// stop runs.
        /// </summary>
        public override void StopSample()
        {
            CepstrumAlgorithm factalg = GetSaveDataAlgorithm(false) as CepstrumAlgorithm;
            if (factalg != null)
            {
                factalg.m_DataOperator.ModifyFileLength();
                factalg.m_DupDataOperator.ModifyFileLength();
                factalg.m_IDupDataOperator.ModifyFileLength();
            }
            base.StopSample();
        }

        /// <summary>
        /// Matches the three operators: m_DataOperator, m_DupDataOperator and m_IDupDataOperator.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 3;
        }

        /// <summary>
        /// Adds four floats per sample of one analysis block to the temporary buffer need, e.g.
        /// 1024 * 4 * 4 = 16384 bytes for a block size of 1024, then lets the base class add its
        /// share.
        /// </summary>
        public override int NeedOneBlockBufferSize(ref int nTmpBufferSize)
        {
            int nAnalysisBlockSize = m_algParam.m_nAnalysisBlockSize;
            nTmpBufferSize += nAnalysisBlockSize * sizeof(float) * 4;
            return base.NeedOneBlockBufferSize(ref nTmpBufferSize);
        }

        /// <summary>
        /// Processes newly arrived source data: incomplete blocks stay inside m_averagefftwrap
        /// until later calls fill them, and any exception is logged rather than passed on to the
        /// sender.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                if (!this.IsExistSourceSignal())
                {
                    return;
                }
                // Nothing is computed unless at least one output is active.
                if (!this.IsExistStatusOn())
                {
                    return;
                }
                int nAnalysisBlockSize = m_algParam.m_nAnalysisBlockSize;
                int nBlockIndex = 0;
                int nInstantIndex = 0;
                float[] pfltBuffer = null;
                bool bProcessAllBuffer;
                List<DATAPOS> lstPosCount;
                // Gets the first source's new samples as one flat buffer plus a list of segments,
                // each giving its absolute start position and sample count.
                bool bRt = m_ProcessData.GetProcessData(base.SourceSignals[0], ref pfltBuffer, 0, out nInstantIndex, out lstPosCount, out bProcessAllBuffer, false);
                if (!bRt)
                {
                    return;
                }

                // The end position is the last segment's start plus its count, e.g. start 8192 and
                // count 1024 give 9216, and is recorded so the next call continues from there.
                long Pro = lstPosCount[lstPosCount.Count - 1].nTotalDataPos + lstPosCount[lstPosCount.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nInstantIndex, Pro);

                bool bNewData = false;
                int nDataOffset = 0;
                for (int i = 0; i < lstPosCount.Count; i++)
                {
                    long nPerDataCount = lstPosCount[i].nPerDataCount;

                    // FillData appends a segment to the splitter and returns how many complete
                    // blocks are ready; nUseCount is 0 when the segment does not finish a block.
                    int nUseCount = m_averagefftwrap.FillData(lstPosCount[i].nTotalDataPos, pfltBuffer, (int)nPerDataCount, nDataOffset);
                    // The offset moves on even when no block is ready, so the next segment is read
                    // from the right place; segments of 1024 and 512 samples start at 0 and 1024.
                    nDataOffset += (int)nPerDataCount;
                    if (nUseCount == 0)
                    {
                        continue;
                    }

                    bNewData = true;
                    // Block indexes begin at the splitter's start index and grow by one per block
                    // computed in this segment.
                    nBlockIndex = m_averagefftwrap.GetStartBlockIndex();
                    List<float[]> lstBlockData = m_averagefftwrap.GetProcessBlockData();
                    for (int j = 0; j < nUseCount; j++)
                    {
                        float[] pfInBuffer = lstBlockData[j];
                        // CalCepstrum refills m_ppfltxx, m_ppfltyy and m_ppfltcohe, so all three
                        // Process calls must run before the next block overwrites them.
                        m_Cepstrum.CalCepstrum(pfInBuffer);

                        ProcessFACT(nInstantIndex, nBlockIndex, nAnalysisBlockSize);
                        ProcessDUPLICATE(nInstantIndex, nBlockIndex, nAnalysisBlockSize);
                        ProcessIDUPLICATE(nInstantIndex, nBlockIndex, nAnalysisBlockSize);
                        nBlockIndex++;
                    }
                }

                // Listeners get one change event per output per call, and only when at least one
                // block was computed.
                if (bNewData)
                {
                    for (int i = 0; i < m_DesSignals.Count; i++)
                    {
                        m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Writes the m_ppfltcohe result of the last CalCepstrum into the IDup output at the
        /// splitter's block index and, when stored, into the IDup file of the saving algorithm.
        /// </summary>
        private void ProcessIDUPLICATE(int nInstantIndex, int nBlockIndex, int nAnalysisBlockSize)
        {
            Signal signal = GetCepSignal(SIGNALTYPE.SIGNAL_IDUPCEPS);
            if (signal == null)
            {
                return;
            }

            float[] fltFreq = null;
            // Fills fltFreq with the x-axis values for one block of nAnalysisBlockSize points.
            signal.CalXData(0, nAnalysisBlockSize, ref fltFreq);

            signal.SaveBlockDataToBuffer(nBlockIndex, nAnalysisBlockSize, m_Cepstrum.m_ppfltcohe, fltFreq, false, false);
            if (signal.IsStoreData())
            {
                SaveIDupData(nBlockIndex, m_Cepstrum.m_ppfltcohe, nAnalysisBlockSize);
            }
        }
        /// <summary>
        /// 通过计算的结果，陆续输出
        /// </summary>
        /// <param name="nInstantIndex">瞬态Index</param>
        /// <param name="nBlockIndex">此瞬态中已经</param>
        /// <param name="nAnalysisBlockSize"></param>
        private void ProcessFACT(int nInstantIndex, int nBlockIndex, int nAnalysisBlockSize)
        {
            Signal signal = GetCepSignal(SIGNALTYPE.SIGNAL_FACTCEPS);
            if (signal == null)
            {
                return;
            }

            float[] fltFreq=null;
            signal.CalXData(0, nAnalysisBlockSize, ref fltFreq);

            // Fact differs from Dup and IDup here: the splitter's block index is mapped through
            // GetCurrentIndexBaseBlockIndex with the instant index, and the mapped index is used
            // for both buffer and file.
            int nSignalBlockIndex = signal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);

            signal.SaveBlockDataToBuffer(nSignalBlockIndex, nAnalysisBlockSize, m_Cepstrum.m_ppfltxx, fltFreq, false, false);
            if (signal.IsStoreData())
            {
                SaveFactData(nSignalBlockIndex, m_Cepstrum.m_ppfltxx, nAnalysisBlockSize);
            }
        }
        /// <summary>
        /// 处理 同步相加分量算法函数  
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="nBlockIndex"></param>
        /// <param name="nAnalysisBlockSize"></param>
        private void ProcessDUPLICATE(int nInstantIndex, int nBlockIndex, int nAnalysisBlockSize)
        {
            // Writes m_ppfltyy into the Dup output at the splitter's block index, without the
            // index mapping ProcessFACT does.
            Signal signal = GetCepSignal(SIGNALTYPE.SIGNAL_DUPCEPS);

            if (signal == null)
            {
                return;
            }

            float[] fltFreq = null;
            signal.CalXData(0, nAnalysisBlockSize, ref fltFreq);
            signal.SaveBlockDataToBuffer(nBlockIndex, nAnalysisBlockSize, m_Cepstrum.m_ppfltyy, fltFreq, false, false);
            if (signal.IsStoreData())
            {
                SaveDupData(nBlockIndex, m_Cepstrum.m_ppfltyy, nAnalysisBlockSize);
            }
        }

        /// <summary>
        /// Writes one block through the saving algorithm's Fact operator and returns
        /// SaveBlockData's result, or 0 when there is no saving algorithm.
        /// </summary>
        private long SaveFactData(int nBlockIndex, float[] buffer, int count)
        {
            CepstrumAlgorithm factAlg = GetSaveDataAlgorithm(false) as CepstrumAlgorithm;
            if (factAlg == null)
            {
                return 0;
            }

            return factAlg.m_DataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
        }

        /// <summary>
        /// Dup counterpart of SaveFactData, via m_DupDataOperator.
        /// </summary>
        private long SaveDupData(int nBlockIndex, float[] buffer, int count)
        {
            CepstrumAlgorithm factAlg = GetSaveDataAlgorithm(false) as CepstrumAlgorithm;
            if (factAlg == null)
            {
                return 0;
            }

            return factAlg.m_DupDataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
        }

        /// <summary>
        /// IDup counterpart of SaveFactData, via m_IDupDataOperator.
        /// </summary>
        private long SaveIDupData(int nBlockIndex, float[] buffer, int count)
        {
            CepstrumAlgorithm factAlg = GetSaveDataAlgorithm(false) as CepstrumAlgorithm;
            if (factAlg == null)
            {
                return 0;
            }
            return factAlg.m_IDupDataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
        }

        /// <summary>
        /// Raises the requested contiguous count to at least one analysis block, e.g. 512 becomes
        /// 1024 for a block size of 1024, while 2048 stays 2048.
        /// </summary>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            if (nBlockSize < m_algParam.m_nAnalysisBlockSize)
            {
                nBlockSize = m_algParam.m_nAnalysisBlockSize;
            }
        }
    }
}
