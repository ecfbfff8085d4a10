/*
 * Turns two synchronized input channels into five derived per-frequency results. LinkSignal binds
 * the sources and creates one output signal per supported type. PrepareAlgModule and PrepareAlg
 * size the block buffers and the transfer helper, and UpdateDataSource feeds aligned block pairs
 * through that helper to get a complex spectrum. CalAllData derives a ratio r per bin and from it
 * 1 − |r|², a scaled (1 + r)/(1 − r) and its reciprocal; CalOctaveData band-averages the first,
 * and SaveDataToFile pushes every result into its output signal and, when storing, into one of
 * five files whose head holds a FileHeadInfo followed by the signal header.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// Holds one SourceDataOperator per output type. DelFile, ReadFileHeader, CreateOrOpenFile,
    /// SaveFileHeader, ChangeSaveFileStatus and SaveDataToFile each have their own switch from
    /// signal type to operator, and these must agree, so a new type has to be added to all of them
    /// and to SupportSignalType.
    /// </summary>
    internal class SoundCoefficientAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// 通道数。
        /// </summary>
        public const int InputSignalCount = 2;
        /// <summary>
        /// 内部XML值信息
        /// </summary>
        public const string XML_A1NAME = "SoundCoefficientA1Name";
        /// <summary>
        /// Each name/suffix key pair is written by SaveAlgorithm and read by LoadDHAlgorithm, so
        /// renaming a key stops saved configurations from restoring their file names.
        /// </summary>
        public const string XML_A1SUFFIX = "SoundCoefficientA1Suffix";
        public const string XML_A2NAME = "SoundCoefficientA2Name";
        public const string XML_A2SUFFIX = "SoundCoefficientA2Suffix";
        public const string XML_HCNAME = "SoundCoefficientHcName";
        public const string XML_HCSUFFIX = "SoundCoefficientHcSuffix";
        public const string XML_GSNAME = "SoundCoefficientGsName";
        public const string XML_GSSUFFIX = "SoundCoefficientGsSuffix";
        public const string XML_ZSNAME = "SoundCoefficientZsName";
        public const string XML_ZSSUFFIX = "SoundCoefficientZsSuffix";

        /// <summary>
        /// Each operator holds the file and record layout of one result stream and is attached to
        /// its output signal in CreateOrOpenFile.
        /// </summary>
        private SourceDataOperator m_DataOperatorA1;
        private SourceDataOperator m_DataOperatorA2;
        private SourceDataOperator m_DataOperatorHc;
        private SourceDataOperator m_DataOperatorGs;
        private SourceDataOperator m_DataOperatorZs;
        /// <summary>
        /// Built in PrepareAlg from m_Param and the first two sources; it stays unset until two
        /// sources are bound, and UpdateDataSource calls it for every block pair.
        /// </summary>
        private HcInfoHelper m_HcHelper;
        /// <summary>
        /// Every tuning value lives here; Clone and InitAttriAndHeader hand out copies made by
        /// m_Param.Clone, so later edits here do not change those copies.
        /// </summary>
        public SoundCoefficientParam m_Param;

        /// <summary>
        /// Base names of the five data files; the constructor gives each a fresh GUID, and
        /// LoadDHAlgorithm or Clone may replace them.
        /// </summary>
        private string m_strFileNameA1;
        private string m_strFileSuffixA1   ;
        private string m_strFileNameA2     ;
        private string m_strFileSuffixA2   ;
        private string m_strFileNameHc     ;
        private string m_strFileSuffixHc   ;
        private string m_strFileNameGs     ;
        private string m_strFileSuffixGs   ;
        private string m_strFileNameZs     ;
        private string m_strFileSuffixZs   ;

        /// <summary>
        /// Block assemblers for the first (reference) and second (response) channel; PrepareAlg
        /// configures and resets both the same way so that block k of one pairs with block k of the
        /// other.
        /// </summary>
        private OverlapBlockData m_ScRefData = new OverlapBlockData();
        private OverlapBlockData m_ScRespData =  new OverlapBlockData();
        /// <summary>
        /// Frequency spacing of one bin, set in PrepareAlgModule as sample rate divided by block
        /// size.
        /// </summary>
        private double m_Delta = 1;
        /// <summary>
        /// Band layout for the averaged output; its frequency count sets the band array length and
        /// the record size of the A2 file.
        /// </summary>
        private Octave m_Octave = new Octave();

        public SoundCoefficientAlgorithm()
        {
            m_AlgorithmType = (int)TestDH.AlgorithmType.AT_CpbWeiSoundTSPAlg;
            // The five types in SupportSignalType become the types this algorithm reports it can
            // produce.
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_DataOperatorA1 = new SourceDataOperator();
            m_DataOperatorA2 = new SourceDataOperator();
            m_DataOperatorHc = new SourceDataOperator();
            m_DataOperatorGs = new SourceDataOperator();
            m_DataOperatorZs = new SourceDataOperator();
           m_Param = new SoundCoefficientParam();

           // GUID names keep the files of separate instances apart in a shared directory, while
           // the suffixes tell the five streams of one instance apart.
           m_strFileNameA1 = System.Guid.NewGuid().ToString();
           m_strFileSuffixA1 = ".a1";
           m_strFileNameA2 = System.Guid.NewGuid().ToString();
           m_strFileSuffixA2 = ".a2";
           m_strFileNameHc = System.Guid.NewGuid().ToString();
           m_strFileSuffixHc = ".hc";
           m_strFileNameGs = System.Guid.NewGuid().ToString();
           m_strFileSuffixGs = ".gs";
           m_strFileNameZs = System.Guid.NewGuid().ToString();
           m_strFileSuffixZs = ".zs";

           // SaveFileHeader writes the FileHeadInfo and the signal header into this head region of
           // each file.
           m_DataOperatorA1.SetFileHeadSize(4096);
           m_DataOperatorA2.SetFileHeadSize(4096);
           m_DataOperatorGs.SetFileHeadSize(4096);
           m_DataOperatorHc.SetFileHeadSize(4096);
           m_DataOperatorZs.SetFileHeadSize(4096);
        }

        /// <summary>
        /// Restores file names and suffixes under the same keys SaveAlgorithm writes, then the
        /// optional parameter block, and only then calls the base loader, so whatever the base
        /// loader does runs with the restored names and parameters.
        /// </summary>
        public override  void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew , bool bOnLine )
        {
            ObdeVio.ExtFun.GetValue(node, XML_A1NAME, ref m_strFileNameA1);
            ObdeVio.ExtFun.GetValue(node, XML_A1SUFFIX, ref m_strFileSuffixA1);
            ObdeVio.ExtFun.GetValue(node, XML_A2NAME, ref m_strFileNameA2);
            ObdeVio.ExtFun.GetValue(node, XML_A2SUFFIX, ref m_strFileSuffixA2);
            ObdeVio.ExtFun.GetValue(node, XML_HCNAME, ref m_strFileNameHc);
            ObdeVio.ExtFun.GetValue(node, XML_HCSUFFIX, ref m_strFileSuffixHc);
            ObdeVio.ExtFun.GetValue(node, XML_GSNAME, ref m_strFileNameGs);
            ObdeVio.ExtFun.GetValue(node, XML_GSSUFFIX, ref m_strFileSuffixGs);
            ObdeVio.ExtFun.GetValue(node, XML_ZSNAME, ref m_strFileNameZs);
            ObdeVio.ExtFun.GetValue(node, XML_ZSSUFFIX, ref m_strFileSuffixZs);

             // Without a SoundCoefficientParam child the current m_Param is kept as it is.
             XmlNode nodeParam=node.SelectSingleNode("SoundCoefficientParam");
             if (nodeParam != null)
             {
                 m_Param.LoadParam(nodeParam);
             }

             base.LoadDHAlgorithm(node,strDirectory,bNew ,bOnLine);
        }

        /// <summary>
        /// Mirrors LoadDHAlgorithm: the name/suffix pairs first, then the parameters as a
        /// SoundCoefficientParam child element, then the base class data.
        /// </summary>
        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_A1NAME, m_strFileNameA1);
            ObdeVio.ExtFun.AddChild(node, XML_A1SUFFIX, m_strFileSuffixA1);
            ObdeVio.ExtFun.AddChild(node, XML_A2NAME, m_strFileNameA2);
            ObdeVio.ExtFun.AddChild(node, XML_A2SUFFIX, m_strFileSuffixA2);
            ObdeVio.ExtFun.AddChild(node, XML_HCNAME, m_strFileNameHc);
            ObdeVio.ExtFun.AddChild(node, XML_HCSUFFIX, m_strFileSuffixHc);
            ObdeVio.ExtFun.AddChild(node, XML_GSNAME, m_strFileNameGs);
            ObdeVio.ExtFun.AddChild(node, XML_GSSUFFIX, m_strFileSuffixGs);
            ObdeVio.ExtFun.AddChild(node, XML_ZSNAME, m_strFileNameZs);
            ObdeVio.ExtFun.AddChild(node, XML_ZSSUFFIX, m_strFileSuffixZs);

            XmlElement paramElement = node.OwnerDocument.CreateElement("SoundCoefficientParam");
            m_Param.SaveParam(paramElement);
            node.AppendChild(paramElement);

            base.SaveAlgorithm(node);         
        }

        /// <summary>
        /// Parameters are copied through Clone, while the file names are copied as they stand, so
        /// the clone opens files of the same names in strDirectory. PrepareAlgModule has to precede
        /// CreateOrOpenFile, because the octave setup it performs fixes the record size of the A2
        /// file.
        /// </summary>
        public override DHAlgorithm Clone (Group cloneParentGroup ,PassParam passparam,string strDirectory, bool bNew)
        {
            // base.Clone has to return a SoundCoefficientAlgorithm, otherwise this cast throws.
            SoundCoefficientAlgorithm newDhalg = (SoundCoefficientAlgorithm)(base.Clone(cloneParentGroup,passparam,strDirectory, bNew));
            newDhalg.m_Param = m_Param.Clone();

           newDhalg.m_strFileNameA1 = m_strFileNameA1;     
           newDhalg.m_strFileSuffixA1 = m_strFileSuffixA1 ;
           newDhalg.m_strFileNameA2 = m_strFileNameA2  ;   
           newDhalg.m_strFileSuffixA2 = m_strFileSuffixA2;
           newDhalg.m_strFileNameHc = m_strFileNameHc  ;   
           newDhalg.m_strFileSuffixHc = m_strFileSuffixHc;
           newDhalg.m_strFileNameGs = m_strFileNameGs  ;   
           newDhalg.m_strFileSuffixGs = m_strFileSuffixGs;
           newDhalg.m_strFileNameZs = m_strFileNameZs  ;   
           newDhalg.m_strFileSuffixZs = m_strFileSuffixZs;

           newDhalg.PrepareAlgModule(false,true );
           newDhalg.CreateOrOpenFile(strDirectory, bNew);

            return newDhalg;
        }

        /// <summary>
        /// Returns the first output signal of the given type, or null if none exists; every
        /// per-type file routine uses it to decide whether that type is present.
        /// </summary>
        private Signal GetSoundCoefficientDesSignal( int nSignalType )
        {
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
        /// Creating without a source skips naming and source-based initialisation, but attributes,
        /// header and registration as an output still happen.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            signal = CreateSoundCoefficientSignal(null, _type);
            return signal;
        }

        /// <summary>
        /// Maps a type to its signal class and name suffix. With a source, the name is the source
        /// name plus the suffix, e.g. source "Ch1" and type Hc give "Ch1 SoundCoefficient Hc"; both
        /// alpha types share one suffix. InitAttriAndHeader comes after the switch because it casts
        /// by type, and AddDesSignal appends, so call order decides positions in DesSignals.
        /// </summary>
        private Signal CreateSoundCoefficientSignal(Signal signalSource,  int _Type)
        {
            Signal signal = null;
            string strSignalName=string.Empty;
            String strName;
            int nType = _Type;

            switch (nType)
            {
                case (int)SignalType.ST_PsSAlphaAnaAlg:
                    signal = new SoundCoefficientA1Signal();
                    strSignalName = " SoundCoefficient Alpha";
                    break;
                case (int)SignalType.ST_PsSAlpha2AnaAlg:
                    signal = new SoundCoefficientA2Signal();
                    strSignalName = " SoundCoefficient Alpha";
                    break;
                case (int)SignalType.ST_PsHcAnaAlg:
                    signal = new SoundCoefficientHcSignal();
                    strSignalName = " SoundCoefficient Hc";
                    break;
                case (int)SignalType.ST_PsGsAnaAlg:
                    signal = new SoundCoefficientGsSignal();
                    strSignalName = " SoundCoefficient Gs";
                    break;
                case (int)SignalType.ST_PsZsAnaAlg:
                    signal = new SoundCoefficientZsSignal();
                    strSignalName = " SoundCoefficient Zs";
                    break;
            }
            if (signalSource != null)
            {
                strName = signalSource.GetName() + strSignalName;
                signal.ChangeSignalName(strName);
                signal.InitSignal(signalSource);    
            }

            InitAttriAndHeader(signal);

            InitSignal(signal);
            AddDesSignal(signal);
            return signal;
        }

        /// <summary>
        /// With null or no sources the current outputs are returned unchanged. Otherwise the old
        /// bindings are dropped, every given source is added, and all five outputs are created and
        /// named after the first source. The creation order A1, Hc, Gs, Zs, A2 fixes the positions
        /// in DesSignals, and SaveDataToFile reads x values from DesSignals[1].
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return base.m_DesSignals;
            }
            Signal refSignal = sourcesignals[0];
            //1 删除 原来绑定的通道
            DelAlgorithm();

            foreach (Signal s in sourcesignals)
            {
                AddSourceSignal(s);
            }
            //2  创建新的 数据通道
            CreateSoundCoefficientSignal(refSignal,(int)SignalType.ST_PsSAlphaAnaAlg);
            CreateSoundCoefficientSignal(refSignal,(int)SignalType.ST_PsHcAnaAlg);
            CreateSoundCoefficientSignal(refSignal, (int)SignalType.ST_PsGsAnaAlg);
            CreateSoundCoefficientSignal(refSignal, (int)SignalType.ST_PsZsAnaAlg);
            CreateSoundCoefficientSignal(refSignal, (int)SignalType.ST_PsSAlpha2AnaAlg);
            // Preparation runs before any file is opened so the band count is known; when not
            // on-line the outputs are set to recording and fresh files are created in m_AlgDir.
            PrepareAlgModule(false, true);
            if (!m_IsOnLineStatus)//界面端双通道分析算法
            {
                SetAlgSignalStatus((int)CommonDefinition.SignalStatus.Recording);
                CreateOrOpenFile(m_AlgDir,true);
            }         
            return base.m_DesSignals;
        }
        //准备通道，做运算前的准备工作
        private void PrepareAlg()
        {         
            // PrepareAlg resets both block assemblers to the current block size, recomputes the
            // band layout, sets which alpha output is flagged inside, and rebuilds the transfer
            // helper from sources 0 and 1. PrepareAlgModule and PrepareSample both call it before
            // data flows.
            if (  m_DesSignals.Count != 0)
            { 
                m_DesSignals[0].GetSampleFreq();
            }          
            
            //初始化各实时分析类
            int nAnalysisSize = GetAnalysisBlockSize();
            //采样信息
            m_ScRefData.SetWrapInfo(nAnalysisSize, 0, 0);
            // Both assemblers receive the same wrap settings and are reset together, which keeps
            // their block indices paired.
            m_ScRefData.ReSet();
            m_ScRespData.SetWrapInfo(nAnalysisSize, 0, 0);
            m_ScRespData.ReSet();

            // The band layout is recomputed here because it may adjust the weight type and band
            // indices by ref, and SetOctaveParam in PrepareAlgModule reads them afterwards.
            CalStartPosAndFreqNum(false);
            SetSignalInside(m_Param.m_OctaveType);

            if (SourceSignals.Count >= InputSignalCount)
            {
                m_Param.m_NowSignal1 = this.SourceSignals[0];
                m_Param.m_NowSignal2 = this.SourceSignals[1];

                m_HcHelper = new HcInfoHelper(m_Param );
                // Transfer type HV selects the HV helper setup; any other type uses the H12 setup
                // on the same two sources.
                if( m_Param.m_TransType  != (int)TestDH.ChannelType.CT_HvType )
                {
                    m_HcHelper.InitH12( m_Param.m_NowSignal1 , m_Param.m_NowSignal2);
                }else
                {
                    m_HcHelper.InitHvHelper( m_Param.m_NowSignal1 , m_Param.m_NowSignal2);
                }
            }
        }

        /// <summary>
        /// Steps run in this order: PrepareAlg, optional clearing of all five files, bin spacing
        /// and octave setup, then the base. With no output signals the rate defaults to 1000, e.g.
        /// 1000 / 1024 gives m_Delta ≈ 0.977.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            PrepareAlg();

            if (bDelFileData)
            {
                m_DataOperatorA1.ClearData();
                m_DataOperatorA2.ClearData();
                m_DataOperatorHc.ClearData();
                m_DataOperatorGs.ClearData();
                m_DataOperatorZs.ClearData();
            }   
            
            float fltSampFreq = 1000f;
            if( m_DesSignals.Count != 0 )
            {
                fltSampFreq = m_DesSignals[0].GetSampleFreq();
            }
            m_Delta = (float)fltSampFreq / GetAnalysisBlockSize();

            m_Octave.SetOctaveParam(m_Param.m_OctaveType, m_Param.m_WeightType, m_Param.m_OctaveHighIndex, m_Param.m_OctaveLowIndex);
            base.PrepareAlgModule(bDelFileData,bResetSignal);
        }


        /// <summary>
        /// Fast-save storage is opened on the instance GetSaveDataAlgorithm returns, which need not
        /// be this one, and each of its five operators maps sampleinfo.m_NumberOfBytesToMap bytes.
        /// If that instance is not a SoundCoefficientAlgorithm, nothing is opened.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            PrepareAlg();

            //以下用于快存池分析的算法准备工作
            SoundCoefficientAlgorithm saveDataAlg = GetSaveDataAlgorithm(false) as SoundCoefficientAlgorithm;
            if (saveDataAlg != null)
            {
                saveDataAlg.m_DataOperatorA1.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                saveDataAlg.m_DataOperatorA2.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                saveDataAlg.m_DataOperatorHc.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                saveDataAlg.m_DataOperatorGs.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                saveDataAlg.m_DataOperatorZs.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// File lengths of the save instance are adjusted before the base stop runs.
        /// </summary>
        public override void StopSample()
        {
            SoundCoefficientAlgorithm saveDataAlg = GetSaveDataAlgorithm(false) as SoundCoefficientAlgorithm;
            if (saveDataAlg != null)
            {
                saveDataAlg.m_DataOperatorA1.ModifyFileLength();
                saveDataAlg.m_DataOperatorA2.ModifyFileLength();
                saveDataAlg.m_DataOperatorHc.ModifyFileLength();
                saveDataAlg.m_DataOperatorGs.ModifyFileLength();
                saveDataAlg.m_DataOperatorZs.ModifyFileLength();
            }
            base.StopSample();
        }

        //由于SoundCoeceffient包含属性类，因此需要一个传入信号为模板的设置属性的函数
        //将XML属性文件导入到class信号属性中
        protected override void InitAttriAndHeader(Signal signal)
        {

             // A null signal is ignored. Each of the five types exposes its attribute object
             // through its own class, so the type test picks the cast. The attribute receives its
             // own copy of m_Param, and the block size is set on the signal and announced through
             // FireBlockSizeChanged.
             if (signal == null)
             {
                 return;
             }

             base.InitAttriAndHeader(signal);

            SoundCoefficientAttri attri = null;
            if (signal.GetSignalType() == (int)SignalType.ST_PsSAlphaAnaAlg)
            {
                SoundCoefficientA1Signal sSignal = signal as SoundCoefficientA1Signal;
               attri = sSignal.GetSoundCoefficientAttri();
            }
             if (signal.GetSignalType() == (int)SignalType.ST_PsSAlpha2AnaAlg)
            {
                SoundCoefficientA2Signal sSignal = signal as SoundCoefficientA2Signal;
               attri = sSignal.GetSoundCoefficientAttri();
            }
            if (signal.GetSignalType() == (int)SignalType.ST_PsHcAnaAlg)
            {
                SoundCoefficientHcSignal sSignal = signal as SoundCoefficientHcSignal;
               attri = sSignal.GetSoundCoefficientAttri();
            }
            if (signal.GetSignalType() == (int)SignalType.ST_PsGsAnaAlg)
            {
                SoundCoefficientGsSignal sSignal = signal as SoundCoefficientGsSignal;
               attri = sSignal.GetSoundCoefficientAttri();
            }
            if (signal.GetSignalType() == (int)SignalType.ST_PsZsAnaAlg)
            {
                SoundCoefficientZsSignal sSignal = signal as SoundCoefficientZsSignal;
               attri = sSignal.GetSoundCoefficientAttri();
            }

            attri.m_Param = m_Param.Clone();

            signal.SetAnalysisBlockSize( GetAnalysisBlockSize ());
            signal.FireBlockSizeChanged();
        }


        /// <summary>
        /// Deletes the file of one output type; it does nothing while on-line and ignores unknown
        /// types.
        /// </summary>
        protected void DelFile(int nSignalType)
        {
            if (m_IsOnLineStatus)
            {
                return;           
            }
            switch (nSignalType)
            {
                case (int)SignalType.ST_PsSAlphaAnaAlg:        
                    m_DataOperatorA1.DelFile();
                    break;
                case (int)SignalType.ST_PsSAlpha2AnaAlg:
                    m_DataOperatorA2.DelFile();
                    break;
                case (int)SignalType.ST_PsHcAnaAlg:
                    m_DataOperatorHc.DelFile();
                    break;
                case (int)SignalType.ST_PsGsAnaAlg:
                    m_DataOperatorGs.DelFile();
                    break;
                case (int)SignalType.ST_PsZsAnaAlg:
                    m_DataOperatorZs.DelFile();
                    break;
            }
        }

        /// <summary>
        /// Reads the FileHeadInfo at offset 0 of this type's file and, if its flag checks out, the
        /// signal header stored right after it, then sets that header on the output signal. Types
        /// without an output or without storage are skipped, and with a bad flag the signal keeps
        /// its current header.
        /// </summary>
        private  void ReadFileHeader(int _Type)
        {
            Signal signal = null;
            SourceDataOperator dataOperator = null;
            switch (_Type)
            {
                case (int)SignalType.ST_PsSAlphaAnaAlg:
                    dataOperator = m_DataOperatorA1;
                    break;
                case (int)SignalType.ST_PsSAlpha2AnaAlg:
                    dataOperator = m_DataOperatorA2;
                    break;
                case (int)SignalType.ST_PsHcAnaAlg:
                    dataOperator = m_DataOperatorHc;
                    break;
                case (int)SignalType.ST_PsGsAnaAlg:
                    dataOperator = m_DataOperatorGs;
                    break;
                case (int)SignalType.ST_PsZsAnaAlg:
                    dataOperator = m_DataOperatorZs;
                    break;
            }

            if (dataOperator == null || DesSignals.Count == 0)
            {
                return;
            }

            signal = GetSoundCoefficientDesSignal(_Type);
            if (signal == null || signal.IsStoreData() == false)
            {
                return;
            }
            FileHeadInfo fileHead = new FileHeadInfo();

            // The buffer is sized from the marshalled struct, matching the block SaveFileHeader
            // writes at offset 0.
            int nSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte [] byteArray = new byte[nSize];
            dataOperator.ReadHeadData(byteArray , 0 , byteArray.Length);           
            fileHead = ObjectBytesMutualConvert.BytesToObject(byteArray, 0, byteArray.Length, fileHead.GetType()) as FileHeadInfo;
           
            if (fileHead != null && fileHead.IsFlagCorrect())
            {
                byte [] sigHeaderBytes = new byte[fileHead.GetSignalHeaderSize()];
                // Offset and length of the signal header come from the file head itself.
                dataOperator.ReadHeadData(sigHeaderBytes, fileHead.GetHeadInfoSize(), sigHeaderBytes.Length);
                SignalHeader sigHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(sigHeaderBytes, 0, sigHeaderBytes.Length, signal.GetHeaderType());
                signal.SetHeader(sigHeader);
            }
            
        }     

        /// <summary>
        /// Handles all five types; each call decides for itself whether its type is present and
        /// storing.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            CreateOrOpenFile(strDirectory, bCreate, (int)SignalType.ST_PsSAlphaAnaAlg);
            CreateOrOpenFile(strDirectory, bCreate, (int)SignalType.ST_PsSAlpha2AnaAlg);
            CreateOrOpenFile(strDirectory, bCreate, (int)SignalType.ST_PsHcAnaAlg);
            CreateOrOpenFile(strDirectory, bCreate, (int)SignalType.ST_PsGsAnaAlg);
            CreateOrOpenFile(strDirectory, bCreate, (int)SignalType.ST_PsZsAnaAlg);
        }

        private bool IsStoreData()
        {
            foreach (Signal signal in DesSignals)
            {
                if (signal.IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing on-line, without outputs, or when this type's output is missing or not
        /// storing. Otherwise the operator gets its record layout, is attached to the signal and
        /// opened. A new file gets a fresh header with flag 0; an existing file has its header read
        /// back.
        /// </summary>
        protected void CreateOrOpenFile(string strDirectory, bool bCreate, int _Type  )
        {
            if (m_IsOnLineStatus || DesSignals.Count == 0)
            {
                return;
            }

            Signal signal = null;
            signal = GetSoundCoefficientDesSignal(_Type);
            if (signal == null || signal.IsStoreData() == false)
            {
                return;
            }

            //采样信息
            switch( _Type )
            {
                case (int)SignalType.ST_PsSAlphaAnaAlg:
                    // Records hold one float per bin, e.g. block size 1024 gives 4096 bytes per
                    // block.
                    m_DataOperatorA1.SetParam(m_SampleDataCollect, sizeof(float) * GetAnalysisBlockSize(), GetInstantBlockSize(), GetSampleFreq(), 1, 0);
                    signal.SetDataOperator(m_DataOperatorA1);
                    m_DataOperatorA1.OpenFile(strDirectory, m_strFileNameA1, m_strFileSuffixA1, bCreate, true, true);
                    break;
                case (int)SignalType.ST_PsSAlpha2AnaAlg:
                     {
                         // The band output stores one float per band frequency, so m_Octave must
                         // already be set up by PrepareAlgModule when this runs.
                         int nFreqCount = m_Octave.GetFreqCount();
                         m_DataOperatorA2.SetParam(m_SampleDataCollect, sizeof(float) * nFreqCount, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
                         signal.SetDataOperator(m_DataOperatorA2);
                         m_DataOperatorA2.OpenFile(strDirectory, m_strFileNameA2, m_strFileSuffixA2, bCreate, true, true);
                     }
                    break;
                case (int)SignalType.ST_PsHcAnaAlg:
                    m_DataOperatorHc.SetParam(m_SampleDataCollect, sizeof(float) * GetAnalysisBlockSize(), GetInstantBlockSize(), GetSampleFreq(), 1, 0);
                    signal.SetDataOperator(m_DataOperatorHc);
                    m_DataOperatorHc.OpenFile(strDirectory, m_strFileNameHc, m_strFileSuffixHc, bCreate, true, true);
                    break;
                case (int)SignalType.ST_PsGsAnaAlg:
                    m_DataOperatorGs.SetParam(m_SampleDataCollect, sizeof(float) * GetAnalysisBlockSize(), GetInstantBlockSize(), GetSampleFreq(), 1, 0);
                    signal.SetDataOperator(m_DataOperatorGs);
                    m_DataOperatorGs.OpenFile(strDirectory, m_strFileNameGs, m_strFileSuffixGs, bCreate, true, true);
                    break;
                case (int)SignalType.ST_PsZsAnaAlg:
                    m_DataOperatorZs.SetParam(m_SampleDataCollect, sizeof(float) * GetAnalysisBlockSize(), GetInstantBlockSize(), GetSampleFreq(), 1, 0);
                    signal.SetDataOperator(m_DataOperatorZs);
                    m_DataOperatorZs.OpenFile(strDirectory, m_strFileNameZs, m_strFileSuffixZs, bCreate, true, true);
                    break;
            }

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
        /// Writes the headers of all five files with the same flag; types whose output is missing
        /// or not storing are skipped inside.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            SaveFileHeader(bCorectSaveFlag, (int)SignalType.ST_PsSAlphaAnaAlg);
            SaveFileHeader(bCorectSaveFlag, (int)SignalType.ST_PsSAlpha2AnaAlg);
            SaveFileHeader(bCorectSaveFlag, (int)SignalType.ST_PsHcAnaAlg);
            SaveFileHeader(bCorectSaveFlag, (int)SignalType.ST_PsGsAnaAlg);
            SaveFileHeader(bCorectSaveFlag, (int)SignalType.ST_PsZsAnaAlg);
        }

        /// <summary>
        /// Layout: the FileHeadInfo bytes at offset 0, then the signal header immediately after
        /// them, which is the layout ReadFileHeader reads back. The head records one signal header
        /// of its marshalled size, together with bCorectSaveFlag.
        /// </summary>
        private void SaveFileHeader(int bCorectSaveFlag , int _Type )
        {
            SourceDataOperator dataOperator = null;
            switch (_Type)
            {
                case (int)SignalType.ST_PsSAlphaAnaAlg:
                    dataOperator = m_DataOperatorA1;
                    break;
                case (int)SignalType.ST_PsSAlpha2AnaAlg:
                    dataOperator = m_DataOperatorA2;
                    break;
                case (int)SignalType.ST_PsHcAnaAlg:
                    dataOperator = m_DataOperatorHc;
                    break;
                case (int)SignalType.ST_PsGsAnaAlg:
                    dataOperator = m_DataOperatorGs;
                    break;
                case (int)SignalType.ST_PsZsAnaAlg:
                    dataOperator = m_DataOperatorZs;
                    break;
            }

            if (dataOperator == null || DesSignals.Count == 0)
            {
                return;
            }

            Signal signal = null;
            signal = GetSoundCoefficientDesSignal(_Type);
            if (signal == null || signal.IsStoreData() == false)
            {
                return;
            }
            //写头信息
            FileHeadInfo fileHead = new FileHeadInfo();
            fileHead.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);

            byte[] byteArray = ObjectBytesMutualConvert.ObjectToBytes(fileHead);
            dataOperator.WriteHeadData(0, byteArray, 0, byteArray.Length);

            byte[] signalHeader = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            dataOperator.WriteHeadData(byteArray.Length, signalHeader, 0,  signalHeader.Length);
        }
        
      /// <summary>
      /// Base files close first, then each type's operator; the null checks let this run on partly
      /// built instances.
      /// </summary>
      public override void  CloseFile()
      {
          base.CloseFile();

          if (m_DataOperatorA1 != null)
          {
              m_DataOperatorA1.CloseFile();
          }
          if (m_DataOperatorA2 != null)
          {
              m_DataOperatorA2.CloseFile();
          }
          if (m_DataOperatorHc != null)
          {
              m_DataOperatorHc.CloseFile();
          }
          if (m_DataOperatorGs != null)
          {
              m_DataOperatorGs.CloseFile();
          }
          if (m_DataOperatorZs != null)
          {
              m_DataOperatorZs.CloseFile();
          }
      }
      /// <summary>
      /// Deletes the five type files before the base files; unlike DelFile it does not check
      /// on-line status.
      /// </summary>
      public override void DelAllFile()
      {
          if (m_DataOperatorA1 != null)
          {
              m_DataOperatorA1.DelFile();
          }
          if (m_DataOperatorA2 != null)
          {
              m_DataOperatorA2.DelFile();
          }
          if (m_DataOperatorHc != null)
          {
              m_DataOperatorHc.DelFile();
          }
          if (m_DataOperatorGs != null)
          {
              m_DataOperatorGs.DelFile();
          }
          if (m_DataOperatorZs != null)
          {
              m_DataOperatorZs.DelFile();
          }

          base.DelAllFile();
      }

      /// <summary>
      /// For each type whose output serial number is in the list, true creates a new file under the
      /// stored name and writes its header, and false deletes that type's file. Types whose outputs
      /// are not listed are left alone.
      /// </summary>
      public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
      {
          List<int> lstType = new List<int>();
          lstType.Add((int)SignalType.ST_PsSAlphaAnaAlg);
          lstType.Add((int)SignalType.ST_PsSAlpha2AnaAlg);
          lstType.Add((int)SignalType.ST_PsHcAnaAlg);
          lstType.Add((int)SignalType.ST_PsGsAnaAlg);
          lstType.Add((int)SignalType.ST_PsZsAnaAlg);

          //对于数据存在变化的先删除原来的
          SourceDataOperator dataOperator = null;
          foreach (int type in lstType)
          {
              Signal signal = GetSoundCoefficientDesSignal(type);
              if (signal != null && lstSignalSerialNumber.Contains(signal.GetSerialNumber()))
              {
                  if (bSaveFile)//打开通道进行储存
                  { 
                      CreateOrOpenFile(m_AlgDir,true,type );
                  }
                  else
                  { 
                      //关闭通道保存数据
                      switch (type)
                      {
                          case (int)SignalType.ST_PsSAlphaAnaAlg:
                              dataOperator = m_DataOperatorA1;
                              break;
                          case (int)SignalType.ST_PsSAlpha2AnaAlg:
                              dataOperator = m_DataOperatorA2;
                              break;
                          case (int)SignalType.ST_PsHcAnaAlg:
                              dataOperator = m_DataOperatorHc;
                              break;
                          case (int)SignalType.ST_PsZsAnaAlg:
                              dataOperator = m_DataOperatorZs;
                              break;
                          case (int)SignalType.ST_PsGsAnaAlg:
                              dataOperator = m_DataOperatorGs;
                              break;
                      }

                      dataOperator.DelFile();
                  } 
              }
          }
      }

      /// <summary>
      /// True when any output stores data. SaveDataToFile checks it for every type, and it looks at
      /// all outputs rather than only the one being written.
      /// </summary>
      protected bool IsStore()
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

      //快速存储
      public void SaveData(int nBlockIndex, float[] buffer, int count)
        {          
            //存储数据
            SoundCoefficientAlgorithm saveDataAlg = GetSaveDataAlgorithm(false) as SoundCoefficientAlgorithm;
            // Writes a raw block through the base data operator of the save instance; if that
            // instance is of another type, nothing is written.
            if (saveDataAlg != null)
            {
                saveDataAlg.m_DataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);           
            }
        }

    /// <summary>
    /// Runs on each data change and needs outputs, active sources of equal rate, and exactly two of
    /// them. It fetches synchronized chunk positions, records the consumed end, copies each chunk
    /// of both channels into the block assemblers, and feeds each ready block pair to the transfer
    /// helper. The result becomes a complex spectrum, which is optionally normalized, passed to
    /// SaveDataToFile, and followed by a notification to every output. Any exception is caught and
    /// discarded, so a failed update ends silently.
    /// </summary>
    public override void UpdateDataSource(object sender, DataChangedEventArgs args)
    {
            if( DesSignals.Count == 0 )
            {
                return;
            }

            if (!IsExistSourceSignal() || !IsExistStatusOn() ||!IsAllSourceSignalFreqSame())
            {
                return;
            }

            if( SourceSignals.Count != InputSignalCount )
            {
                return;
            }
            try
            {
                int nAlgDataIndex = 0;
                bool bSameBlockSerialNum;
                List<DATAPOS> lstDataPos = m_ProcessData.GetSyncPos(SourceSignals, out nAlgDataIndex, out bSameBlockSerialNum);

                if (lstDataPos.Count == 0)
                {
                    return;
                }
                //更新参考通道
                long lastDataPos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
                // The end of the last chunk is recorded as consumed for this algorithm's read
                // index, e.g. position 2048 with 512 values gives 2560.
                m_ProcessData.SetPosCount(nAlgDataIndex, lastDataPos);
                int iRes = 0;


                    //更新各块的块号
                for (int i = 0; i < lstDataPos.Count; i++)
                {
                    float[] pRefBuf = null;
                    float[] pY = null;
                    // Both channels are read into the same buffer in turn; FillData consumes each
                    // read before the next read reuses it.
                    m_Param.m_NowSignal1.ReadSerialDataFromBuffer(nAlgDataIndex, lstDataPos[i].nTotalDataPos, lstDataPos[i].nPerDataCount, ref pRefBuf, ref pY,
                                                    false);
                    iRes = m_ScRefData.FillData(lstDataPos[i].nTotalDataPos, pRefBuf, lstDataPos[i].nPerDataCount, 0);

                    m_Param.m_NowSignal2.ReadSerialDataFromBuffer(nAlgDataIndex, lstDataPos[i].nTotalDataPos, lstDataPos[i].nPerDataCount, ref pRefBuf, ref pY,
                                                    false);
                    // iRes keeps the count from the last response fill, and that count is used as
                    // the number of ready block pairs.
                    iRes = m_ScRespData.FillData(lstDataPos[i].nTotalDataPos, pRefBuf, lstDataPos[i].nPerDataCount, 0);
                }

                // With no ready block there is nothing to compute yet.
                if (iRes < 1)
                {
                    return;
                }
                // Starts at the first ready block and advances once per pair, so the result is
                // saved under start + iRes, e.g. start 10 with 2 pairs saves at 12.
                int nRefIndex = m_ScRefData.GetStartBlockIndex();
                List<float[]> lstRefData = m_ScRefData.GetProcessBlockData();
                List<float[]> lstScData = m_ScRespData.GetProcessBlockData();

                float[] pHSignal = null;
                int nIndex;
                for (nIndex = 0; nIndex < iRes; ++nIndex)
                {
                    float[] data1=lstRefData[nIndex];
                    float[] data2 = lstScData[nIndex];

                    // Each pair updates the helper, which writes into pHSignal; only the array
                    // held after the last pair is converted below.
                    m_HcHelper.CalNowInfo(data1, data2, ref pHSignal );
                    nRefIndex ++ ;
                }

                fcomplex[] pSignal = ComplexMag.GetComplex(pHSignal, GetAnalysisBlockSize());
                // Unless the check type is the line type, each bin is divided by
                // m_Param.m_HcYdata[i] and square-rooted, so m_HcYdata needs at least as many
                // entries as pSignal.
                if( m_Param.m_CheckType != (int)TestDH.DataType.DT_LineType )
                {
                    for (int i = 0; i < pSignal.Length;i++ )
                    {
                        pSignal[i] = ComplexCal.Sqrt(ComplexCal.Div(pSignal[i], m_Param.m_HcYdata[i]));
                    }
                 }

                SaveDataToFile(nRefIndex,pSignal);

                // Every output is notified, whichever types were written.
                for (int i = 0; i < DesSignals.Count; i++)
                {
                    DesSignals[i].FireDataChangedEvent(false);
                }
            }
            catch
            {
            }
    }

        /// <summary>
        /// For bin i at frequency i·rate/n it forms k = 2πf/c with c = 20.05·√(273 + temperature);
        /// for example, a temperature of 20 gives c ≈ 343.2. It then computes r = (H − e1)/(e2 −
        /// H)·e^{j2kL2} from unit phasors of kL1, where L1 and L2 are the microphone distance and
        /// position divided by 1000. Outputs are pAlpha = 1 − |r|², pZs = p·c·(1 + r)/(1 − r) and
        /// pGs = 1/pZs; e.g. r = 0.5 gives pAlpha 0.75 and pZs = 3·p·c. The output arrays must be
        /// at least as long as pH12.
        /// </summary>
        private void CalAllData(fcomplex [] pH12, ref float[] pAlpha ,ref fcomplex [] pZs,ref fcomplex [] pGs)
        {
            float c = 20.05f * (float)Math.Sqrt(273f + m_Param.m_fltEnviroTemperature);
            float p = 342.954f * m_Param.m_fltBaseSoundPress * (float)Math.Pow(10, 5) / (273f + m_Param.m_fltEnviroTemperature);
            float fltSampFreq = GetSampleFreq();
            float k;          
            float L1 = m_Param.m_MicrophoneDistance / 1000;     
            float L2 = m_Param.m_MicrophonePosition / 1000;    

            int nDataNum = pH12.Length ;

            fcomplex expLl = new fcomplex();
            fcomplex expL1;
            fcomplex expL2;
            fcomplex expPos;
            fcomplex r;
            
            expLl.re = 1;
            expLl.im = 0;

            // Bin spacing uses the spectrum length, e.g. a rate of 1000 over 1024 bins gives about
            // 0.977 per bin; fltSampFreq is then reused as the frequency of the current bin.
            float deleteFreq = (float)fltSampFreq / nDataNum;
            for (int i = 0; i < nDataNum; i++)
            {
                fltSampFreq = i * deleteFreq;
                k = (float)(2 * Math.PI) * fltSampFreq / c;

                expL1 = new fcomplex();
                expL1.re = (float)Math.Cos(k * L1);
                expL1.im = (-1) * (float)Math.Sin(k * L1);

                expL2 = new fcomplex();
                expL2.re = (float)Math.Cos(k * L1);
                expL2.im = (+1) * (float)Math.Sin(k * L1);

                expPos = new fcomplex();
                expPos.re = (float)Math.Cos(2 * k * L2);
                expPos.im = (float)Math.Sin(2 * k * L2);

                r = ComplexCal.Div(ComplexCal.Minus(pH12[i], expL1), ComplexCal.Minus(expL2, pH12[i]));
                r = ComplexCal.Multiply(r, expPos);
               
                pAlpha[i] = 1 - (float)(Math.Pow(r.re, 2) + Math.Pow(r.im, 2));
                pZs[i] = ComplexCal.Div(ComplexCal.Add(expLl, r), ComplexCal.Minus(expLl, r));
                pZs[i] = ComplexCal.Multiply(pZs[i], p * c);
                pGs[i] = ComplexCal.Div(expLl, pZs[i]);
            }
        }

        /// <summary>
        /// Computes the three derived arrays, interleaves Zs, Gs and the stored Hc values as re/im
        /// float pairs, and builds band averages of pAlpha when a band type is set. For each output
        /// it then writes the block to the signal buffer and, if any output stores, to the save
        /// instance's file for that type. The Hc output comes from m_Param.m_HcYdata, not from the
        /// measured spectrum.
        /// </summary>
        private void SaveDataToFile(int nBlockIndex, fcomplex[] h12FcData)
        {
            //用于保存更新后的数据文件
            float[] pAlpha = new float[GetAnalysisBlockSize()];
            fcomplex[] pZs = new fcomplex[GetAnalysisBlockSize()];
            fcomplex[] pGs = new fcomplex[GetAnalysisBlockSize()];

            //计算alpha, Zs, Gs
            CalAllData(h12FcData,ref pAlpha ,ref pZs,ref pGs);
   
            float[] pFltZs = new float[GetAnalysisBlockSize() * 2];
            float[] pFltGs = new float[GetAnalysisBlockSize() * 2];
            float[] pFltHc = new float[GetAnalysisBlockSize() * 2];
            int i;
            for (i = 0; i < GetAnalysisBlockSize(); i++)
            { 
                pFltZs[2 * i] = pZs[i].re;
                pFltZs[2 * i + 1] = pZs[i].im;
                pFltGs[2 * i] = pGs[i].re;
                pFltGs[2 * i + 1] = pGs[i].im;
                pFltHc[2 * i] = m_Param.m_HcYdata[i].re;
                pFltHc[2 * i + 1] = m_Param.m_HcYdata[i].im;
            }

            float[] pXData = null;
            float[] pOctaveData = new float[m_Octave.GetFreqCount()];
            // Without a band type pOctaveData stays all zeros; otherwise the x values of
            // DesSignals[1] supply the bin frequencies used for banding.
            if( (int)m_Param.m_OctaveType != (int)OCTAVE_TYPE.OT_NOTYPE )
            { 
                DesSignals[1].CalXData(0, GetAnalysisBlockSize(), ref pXData);
                CalOctaveData(pXData, pAlpha, ref pOctaveData);
            }


            SoundCoefficientAlgorithm saveDataAlg = GetSaveDataAlgorithm(false) as SoundCoefficientAlgorithm;
            int nType;

            foreach (Signal DesSignal in DesSignals)
            {
                nType = DesSignal.GetSignalType();
                switch (nType)
                {
                    case (int)SignalType.ST_PsSAlphaAnaAlg:
                        DesSignal.CalXData(0, GetAnalysisBlockSize(), ref pXData);
                        DesSignal.SaveBlockDataToBuffer(nBlockIndex, GetAnalysisBlockSize(), pAlpha, pXData, false, false);
                        if( IsStore())
                        { 
                            saveDataAlg.m_DataOperatorA1.SaveBlockData(nBlockIndex, pAlpha, GetAnalysisBlockSize(), 0);
                        }
                        break;
                    case (int)SignalType.ST_PsSAlpha2AnaAlg:
                        {
                            // The band output uses its own x axis of band frequencies from the
                            // start position, and its length is the band count rather than the
                            // block size.
                            pXData = new float[m_Octave.GetFreqCount()];
                            Octave.GetOctaveXValue((int)m_Param.m_OctaveType, m_Param.m_StartPos, m_Octave.GetFreqCount(), pXData);
                            DesSignal.SaveBlockDataToBuffer(nBlockIndex, m_Octave.GetFreqCount(), pOctaveData, pXData, false, false);
                            if( IsStore())
                            {
                            int nOctaveCount = m_Octave.GetFreqCount();
                            saveDataAlg.m_DataOperatorA2.SaveBlockData(nBlockIndex, pOctaveData, nOctaveCount, 0);}
                        }
                        break;
                    case (int)SignalType.ST_PsHcAnaAlg:
                        {
                            float [] pHcData = ConvertComplexTofloat(pFltHc, GetAnalysisBlockSize());
                            DesSignal.CalXData(0, GetAnalysisBlockSize(), ref pXData);
                            DesSignal.SaveBlockDataToBuffer(nBlockIndex, GetAnalysisBlockSize(), pHcData, pXData, false, false);
                            if( IsStore())
                            {
                            saveDataAlg.m_DataOperatorHc.SaveBlockData(nBlockIndex, pHcData, GetAnalysisBlockSize(), 0);}
                        }
                        break;
                    case (int)SignalType.ST_PsGsAnaAlg:
                        {
                            float[] pGSdata = ConvertComplexTofloat(pFltGs, GetAnalysisBlockSize());
                            DesSignal.CalXData(0, GetAnalysisBlockSize(), ref pXData);
                            DesSignal.SaveBlockDataToBuffer(nBlockIndex, GetAnalysisBlockSize(), pGSdata, pXData, false, false);
                            if( IsStore())
                            {
                             saveDataAlg.m_DataOperatorGs.SaveBlockData(nBlockIndex, pGSdata, GetAnalysisBlockSize(), 0);}
                        }
                        break;
                    case (int)SignalType.ST_PsZsAnaAlg:
                        {
                            float[] pZSdata = ConvertComplexTofloat(pFltZs, GetAnalysisBlockSize());
                            DesSignal.CalXData(0, GetAnalysisBlockSize(), ref pXData);
                            DesSignal.SaveBlockDataToBuffer(nBlockIndex, GetAnalysisBlockSize(), pZSdata, pXData, false, false);
                            if( IsStore())
                            {
                            saveDataAlg.m_DataOperatorZs.SaveBlockData(nBlockIndex, pZSdata, GetAnalysisBlockSize(), 0);}
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Returns, per bin, the reciprocal of the magnitude of an interleaved re/im pair, e.g. (3,
        /// 4) has magnitude 5 and gives 0.2. Magnitudes below 10e-11 yield 0 instead of a huge
        /// value. fltTransfer must hold 2·nAnalysisBlockSize values.
        /// </summary>
        private float[] ConvertComplexTofloat(float[] fltTransfer,   int nAnalysisBlockSize)
        {
            float[] fltG = new float[nAnalysisBlockSize];

            double change_FnG = 0;
            for (int i = 0; i < nAnalysisBlockSize; i++)
            {
                change_FnG = Math.Sqrt(fltTransfer[i * 2] * fltTransfer[i * 2] + fltTransfer[i * 2 + 1] * fltTransfer[i * 2 + 1]);
                 if (Math.Abs(change_FnG) < 10e-11)
                 {
                     change_FnG = 0;
                 }
                else
                {
                    change_FnG = 1 / change_FnG;
                }
                fltG[i] = (float)change_FnG;
            }
            return fltG;
        }

        /// <summary>
        /// Averages pData over bands whose centers are taken from m_Param.m_StartPos on. Each band
        /// spans center·min coefficient to center·max coefficient, and only bins from 1 up to the
        /// valid count whose x value lies strictly inside the band are included. The number of
        /// bands filled is two less than the m_Octave frequency count, and none are filled when
        /// that count is 2 or less.
        /// </summary>
        private void CalOctaveData(float[] xData,float[] pData, ref float[] pOctaveData)
        {
            int nFreqCount = m_Octave.GetFreqCount();
            if (nFreqCount <= 2)
            {
                return;
            }

            int nOctaveCount = nFreqCount - 2; // 倍频程/三分之一倍频程数
            double[] dbArrayFnL = new double[nOctaveCount];
            double[] dbArrayFnU = new double[nOctaveCount];

            double dbOcteveMinCoef = 0;
            double dbOcteveMaxCoef = 0;
            int nSeveralTimes = 0;
            int i = 0;

            for (i = 0; i < nOctaveCount; i++)
            {
                dbArrayFnL[i] = 0;
                dbArrayFnU[i] = 0;
                // This fill is overwritten for every band under either band type; it remains only
                // when OT_NOTYPE returns early.
                pOctaveData[i] = 4e-10f;
            }

            // Limits the scan to the lower part of the spectrum, e.g. 1024 values give 401, so
            // bins 1 to 400 are scanned.
            int nValidIndexCount = (int)(pData.Length /  2.56 + 1);
      

            switch (m_Param.m_OctaveType)
            {
                case OCTAVE_TYPE.OT_NOTYPE:
                    return;
                case OCTAVE_TYPE.OT_OCTAVETYPE:
                      dbOcteveMaxCoef = m_dbOcteveMaxCoef;
                      dbOcteveMinCoef = m_dbOcteveMinCoef;

                    // Octave bands use the ±1/2 powers, so a center of 1000 spans about 707.9 to
                    // 1412.5.
                    for (i = 0; i < nOctaveCount; i++)
                    {
                        dbArrayFnL[i] = ConstOctaveDefine.m_dbOctaveCenterFreq[i + m_Param.m_StartPos] * dbOcteveMinCoef;
                        dbArrayFnU[i] = ConstOctaveDefine.m_dbOctaveCenterFreq[i + m_Param.m_StartPos] * dbOcteveMaxCoef;
                    }

                     for (i = 0; i < nOctaveCount; i++)
                    {
                        pOctaveData[i] = 0;
                        float dbSumSpec = 0;
                        int nCount = 0;
                        for (nSeveralTimes = 1; nSeveralTimes < nValidIndexCount; nSeveralTimes++)
                        {
                            if (xData[nSeveralTimes] > dbArrayFnL[i] && xData[nSeveralTimes] < dbArrayFnU[i])
                            {
                                dbSumSpec += pData[nSeveralTimes];
                                nCount++;
                            }
                        }
                        // A band that contains no bin divides 0 by 0, which gives NaN in float
                        // arithmetic.
                        pOctaveData[i] = dbSumSpec  / nCount;
                    }

                    break;//倍频程计算
                 case OCTAVE_TYPE.OT_OCTAVETHIRDTYPE:
                    dbOcteveMaxCoef = m_dbThirdOcteveMaxCoef;
                      dbOcteveMinCoef = m_dbThirdOcteveMinCoef;

                     // Third-octave bands use the ±1/6 powers, so a center of 1000 spans about
                     // 891.3 to 1122.0.
                     for (i = 0; i < nOctaveCount; i++)
                    {
                        dbArrayFnL[i] = ConstOctaveDefine.m_dbThirdOctaveCenterFreq[i + m_Param.m_StartPos] * dbOcteveMinCoef;
                        dbArrayFnU[i] = ConstOctaveDefine.m_dbThirdOctaveCenterFreq[i + m_Param.m_StartPos] * dbOcteveMaxCoef;
                    }
                    for (i = 0; i < nOctaveCount; i++)
                    {
                        pOctaveData[i] = 0;
                        float dbSumSpec = 0;
                        int nCount = 0;
                        for (nSeveralTimes = 1; nSeveralTimes < nValidIndexCount; nSeveralTimes++)
                        {
                            if (xData[nSeveralTimes] > dbArrayFnL[i] && xData[nSeveralTimes] < dbArrayFnU[i])
                            {
                                dbSumSpec += pData[nSeveralTimes];
                                nCount++;
                            }
                        }
                        pOctaveData[i] = dbSumSpec / nCount;
                    }
                    break;
            }
        } 

        /// <summary>
        /// Scales p linearly in CalAllData. Like every setter here, it stores into m_Param first
        /// and then calls AllParamSignalFileReset.
        /// </summary>
        public void SetSoundPressureValue(float value)
        {
            this.m_Param.m_fltBaseSoundPress = value;
            AllParamSignalFileReset();
        }

        public void SetHumidity(float value)
        {
            this.m_Param.m_fltHumidity = value;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Temperature feeds both c and p in CalAllData.
        /// </summary>
        public void SetEnviroTemperature(float value)
        {
            this.m_Param.m_fltEnviroTemperature = value;
            AllParamSignalFileReset();
        }

        public void SetEnviroPressure(double value)
        {
            this.m_Param.m_dbEnviroPressure = value;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Used as L2 in CalAllData after division by 1000, so it sets the phase factor applied to
        /// r.
        /// </summary>
        public void SetMicrophonePosition(float value)
        {
            this.m_Param.m_MicrophonePosition = value;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Used as L1 in CalAllData after division by 1000.
        /// </summary>
        public void SetMicrophoneDistance(float value)
        {
            this.m_Param.m_MicrophoneDistance = value;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Block size is stored only in m_Param; the buffer sizes and record sizes in this class
        /// read it through here.
        /// </summary>
        private int GetAnalysisBlockSize()
        {
            return m_Param.m_AnalysisBlockSize;
        }

        /// <summary>
        /// The band layout is recomputed before the reset so that the reset sees start position and
        /// band frequencies that match the new type.
        /// </summary>
        public void SetOctType(OCTAVE_TYPE type)
        {
            m_Param.m_OctaveType = type;
            CalStartPosAndFreqNum(false);
            AllParamSignalFileReset();
        }

        private Signal GetDesA1Signal()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                Signal signal = this.DesSignals[i];
                if (signal.GetSignalType() == (int)SignalType.ST_PsSAlphaAnaAlg)
                {
                    return signal;
                }
            }

            return null;
        }

        private Signal GetDesA2Signal()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                Signal signal = this.DesSignals[i];
                if (signal.GetSignalType() == (int)SignalType.ST_PsSAlpha2AnaAlg)
                {
                    return signal;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets m_IsInside on the two alpha outputs. With no band type, A1 gets false and A2 gets
        /// true and is closed; otherwise A1 gets true and is closed and A2 gets false. If A1 is
        /// missing, A2 is left untouched.
        /// </summary>
        public void SetSignalInside(OCTAVE_TYPE type)
        {
            if ((int)type == (int)OCTAVE_TYPE.OT_NOTYPE)
            {
                Signal signal1, signal2;
                signal1 = GetDesA1Signal();
                if (signal1 == null)
                {
                    return;
                }

                ((SoundCoefficientA1Signal)signal1).GetAttri().m_IsInside = false;
                signal2 = GetDesA2Signal();
                if( signal2 == null )
                {
                    return;
                }
                ((SoundCoefficientA2Signal)signal2).GetAttri().m_IsInside = true;
                signal2.Close();
            }
            else
            {
                Signal signal1 = GetDesA1Signal();
                if (signal1 == null)
                {
                    return;
                }

                ((SoundCoefficientA1Signal)signal1).GetAttri().m_IsInside = true;
                signal1.Close();
                Signal signal2 = GetDesA2Signal();
                if (signal2 == null)
                {
                    return;
                }
                ((SoundCoefficientA2Signal)signal2).GetAttri().m_IsInside = false;
            }
        }

        /// <summary>
        /// The new size is pushed to every output before the reset.
        /// </summary>
        public void SetAnalysisBlockSize(int blockSize)
        {
            m_Param.m_AnalysisBlockSize = blockSize;
            foreach (Signal signal in DesSignals)
            {
                signal.SetAnalysisBlockSize(blockSize);
            }
            AllParamSignalFileReset();
        }

        public void SetWindowType(WIN_TYPE winType)
        {
            m_Param.m_WinType = winType;
            AllParamSignalFileReset();
        }

        public void SetAvgType(AVERAGE_TYPE type)
        {
            m_Param.m_AvgType = type;
            AllParamSignalFileReset();
        }

        public void SetStartFreq(float startFreq)
        {
            m_Param.m_StartFreq = startFreq;
            AllParamSignalFileReset();
        }

        public void SetEndFreq(float endFreq)
        {
            m_Param.m_EndFreq = endFreq;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Selects between the HV and H12 helper setup the next time PrepareAlg runs.
        /// </summary>
        public void SetTransType(int type)
        {
            m_Param.m_TransType = type;
            AllParamSignalFileReset();
        }
        /// <summary>
        /// Any value other than the line type turns on normalization by m_HcYdata in
        /// UpdateDataSource.
        /// </summary>
        public void SetCheckType(int type)
        {
            m_Param.m_CheckType = type;
            AllParamSignalFileReset();
        }

        public void SetPreSignal1(Signal signal)
        {
            m_Param.m_PreSignal1 = signal;
            AllParamSignalFileReset();
        }

        public void SetPreSignal2(Signal signal)
        {
            m_Param.m_PreSignal2 = signal;
            AllParamSignalFileReset();
        }

        public void SetAfterSignal1(Signal signal)
        {
            m_Param.m_AfterSignal1 = signal;
            AllParamSignalFileReset();
        }

        public void SetAfterSignal2(Signal signal)
        {
            m_Param.m_AfterSignal2 = signal;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// PrepareAlg overwrites this with source 0, and SetNowSignal2's value with source 1,
        /// whenever at least two sources are bound.
        /// </summary>
        public void SetNowSignal1(Signal signal)
        {
            m_Param.m_NowSignal1 = signal;
            AllParamSignalFileReset();
        }

        public void SetNowSignal2(Signal signal)
        {
            m_Param.m_NowSignal2 = signal;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// The y values are used both to normalize spectra in UpdateDataSource and as the Hc
        /// output, so yData needs at least block-size entries.
        /// </summary>
        public void SetHcInfo(fcomplex [] yData, float[] xData)
        {
            m_Param.m_HcXdata = xData;
            m_Param.m_HcYdata = yData;
            AllParamSignalFileReset();
        }

        public float GetStartFreq()
        {
            return m_Param.m_StartFreq;
        }

        /// <summary>
        /// A low-index change passes true to CalStartPosAndFreqNum and a high-index change passes
        /// false; both indices may come back adjusted.
        /// </summary>
        public void SetStartFreqIndex(int index)
        {
            m_Param.m_OctaveLowIndex = index; 
            CalStartPosAndFreqNum(true);
            AllParamSignalFileReset();
        }

        public float GetEndFreq()
        {
            return m_Param.m_EndFreq;
        }

        public void SetEndFreqIndex(int index)
        {
            m_Param.m_OctaveHighIndex = index;
            CalStartPosAndFreqNum(false);
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Recomputes start position, center frequency count and start and end frequency from the
        /// band type and indices. Weight type and both indices are passed by ref and may be
        /// changed; bChangeLow is true only when called from SetStartFreqIndex.
        /// </summary>
        private void CalStartPosAndFreqNum(bool bChangeLow)
        {
            Octave.GetOctaveFreqNumAndStartPos(
                (int)m_Param.m_OctaveType,
               ref  m_Param.m_WeightType,
               ref  m_Param.m_OctaveHighIndex,
               ref  m_Param.m_OctaveLowIndex,
               out  m_Param.m_StartPos,
                out m_Param.m_CenterFreqNum, 
                out m_Param.m_StartFreq , 
                out m_Param.m_EndFreq , 
                bChangeLow );
        }

        #region "函数常量定义"
        /// <summary>
        /// Registered as producible types in the constructor; the list holds the five output types.
        /// </summary>
        public static int[] SupportSignalType = { (int)SignalType.ST_PsSAlphaAnaAlg, (int)SignalType.ST_PsGsAnaAlg,
                (int)SignalType.ST_PsHcAnaAlg, (int)SignalType.ST_PsZsAnaAlg ,(int)SignalType.ST_PsSAlpha2AnaAlg };

        /// <summary>
        /// Band edge coefficients are the ±1/2 powers (octave) and ±1/6 powers (third octave) of
        /// one base. Each max·min pair multiplies to 1, so a band is symmetric about its center on
        /// a log scale.
        /// </summary>
        private static readonly double m_dbOcteveMaxCoef = Math.Pow(1.995262314968879, 1.0 / 2.0);
        private static readonly double m_dbOcteveMinCoef = Math.Pow(1.995262314968879, -1.0 / 2.0);
        private static readonly double m_dbThirdOcteveMaxCoef = Math.Pow(1.995262314968879, 1.0 / 6.0);
        private static readonly double m_dbThirdOcteveMinCoef = Math.Pow(1.995262314968879, -1.0 / 6.0);
        #endregion
    }
}
