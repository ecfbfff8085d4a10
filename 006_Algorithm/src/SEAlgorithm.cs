/*
 * Derives sound-evaluation outputs from one source signal. The group's parameter flags decide
 * which per-block statistic signals exist, and each instance always adds a measure signal and an
 * acuity signal, all written through four file accessors. LinkSignal builds the signals and then
 * calls PrepareAlgModule and CreateOrOpenFile. PrepareSample and PrepareAlgModule reset the block
 * splitter and buffers before UpdateDataSource runs. UpdateDataSource cuts incoming samples into
 * analysis blocks and computes loudness, sharpness and level values for every block, plus level
 * statistics each time ten blocks complete. The slot arrays indexed by data type, the accessor
 * array, the ten-block buffer and the growing Lp buffer are state shared across these calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace Algorithm
{
    public class SEAlgorithm : DHAlgorithm
    {
        //本算法创建文件访问器个数
        private const int statDataFileCount = 2;
        private const int blockDataFileCount = 2;

        /// <summary>
        /// Sets the length of dataOperators and is the value GetFileOperatorCount reports; there is
        /// one accessor per entry of fileSuffixes.
        /// </summary>
        private const int oFilesCount = 4;

        #region 文件后缀名
        /// <summary>
        /// Index 0 is the shared SE statistics file, 1 the shared SQ statistics file, 2 the measure
        /// block file and 3 the acuity block file, matching the dataOperators indices.
        /// </summary>
        private static readonly string[] fileSuffixes = new string[] { ".seA", ".seB", ".seC", ".seD" };
        #endregion 文件后缀名

        #region 默认显示信号名后缀
        /// <summary>
        /// LinkSignal and CreateSignal use indices 2 and 3, appending them to the source name of
        /// the measure and acuity signals.
        /// </summary>
        private static readonly string[] displaySuffixes = new string[] { "_SESingle", "_SEMultiple", "_N", "_Sp" };
        #endregion 默认显示信号名后缀

        //输出量纲“宋/巴克”
        private const string SoundMeasureUnit = "Sone/Bark";

        /// <summary>
        /// Number of analysis blocks collected before the Lp statistics are computed. It also
        /// multiplies the SQ signals' analysis block size and divides the block index to give the
        /// SQ record index.
        /// </summary>
        private const int n10x = 10;

        //分析块大小
        public const int blockDataSize = 240;

        //算法参数
        private const int overlap = 0;
        private const OCTAVE_TYPE octaveType = OCTAVE_TYPE.TierceCoef;
        /// <summary>
        /// Window passed both to seFunc.SetParams and to AcousticsFunc.CalcLp.
        /// </summary>
        private const WIN_TYPE winType = WIN_TYPE.Hanning;
        private const double T0 = 1.0;
        /// <summary>
        /// Capacity of lpBuffer in floats (1,048,576, about 4 MiB). Once appending the next Lp
        /// array would reach it, that group's SQ statistics are no longer computed or stored.
        /// </summary>
        private const long maxBufferSize = 1 * 1024 * 1024;

        /// <summary>
        /// Count of SE and SQ signals created by the latest BatchCreateSEStat and
        /// BatchCreateSoundQuality runs; each run resets its own count to zero first.
        /// </summary>
        private int seSignalCount;
        private int sqSignalCount;
        /// <summary>
        /// One accessor per output file, indexed like fileSuffixes. The constructor fills the slots
        /// through InitOutputFile.
        /// </summary>
        private SourceDataOperator[] dataOperators = new SourceDataOperator[oFilesCount];
        /// <summary>
        /// Slots are indexed by AIFunctionType value; disabled quantities leave their slot
        /// untouched. The length of 12 is also the share count of the SE file and the record width
        /// in ProcessSEData.
        /// </summary>
        private SEStatSignal[] seSignalSet = new SEStatSignal[12];
        /// <summary>
        /// Slots are indexed by AISQFunction value; the length of 15 is the share count of the SQ
        /// file and the record width in ProcessSQData.
        /// </summary>
        private SQSignal[] sqSignalSet = new SQSignal[15];

        //块大小改为最小分析块大小
        private int m_nAnalysisBlockSize = 128;
        /// <summary>
        /// Computes Leq, LAE, PSIL and NR for each block; PrepareAlgModule sets its parameters and
        /// resets its averaging.
        /// </summary>
        private SoundEvaluate seFunc = new SoundEvaluate();
        /// <summary>
        /// Turns incoming sample runs into complete analysis blocks; PrepareAlgModule sets its wrap
        /// info and PrepareSample resets it.
        /// </summary>
        private OverlapBlockData slnOverlap = new OverlapBlockData();

        /// <summary>
        /// Holds ten consecutive analysis blocks back to back; offsetDataBuffer10x counts the
        /// filled slots, from 0 to n10x.
        /// </summary>
        private float[] dataBuffer10x;
        private int offsetDataBuffer10x;

        /// <summary>
        /// Accumulates every Lp array since the last reset in PrepareSample or PrepareAlgModule, so
        /// each SQ result covers all groups so far, not only the latest ten blocks.
        /// </summary>
        private float[] lpBuffer = new float[maxBufferSize];
        private int lpBufferLength;

        /// <summary>
        /// Null when the parent group is not an SEGroup, in which case the batch creators and most
        /// of PrepareAlgModule return early.
        /// </summary>
        private SEGroupParameters GroupParameters
        {
            get
            {
                SEGroup grp = m_ParentGroup as SEGroup;
                return grp != null ? grp.Parameters : null;
            }
        }

        /// <summary>
        /// Defined only when exactly one source signal is linked, otherwise null; UpdateDataSource
        /// reads its data through this.
        /// </summary>
        public Signal InputSignal
        {
            get
            {
                if (m_SourceSignals.Count != 1) return null;
                return m_SourceSignals[0];
            }
        }

        /// <summary>
        /// The GUID file name keeps each instance's four files apart. The four InitOutputFile calls
        /// register the output types in the same order as the accessor indices 0 to 3.
        /// </summary>
        public SEAlgorithm()
            : base()
        {
            m_AlgorithmType = AlgorithmType.SOUNDQUALITY;
            this.m_FileName = System.Guid.NewGuid().ToString();
            //输出文件信息
            InitOutputFile((int)SignalType.STAT_DATA, ref dataOperators[0]);
            InitOutputFile((int)SignalType.ACOUSTICS_SOUND_QUALITY_STAT_DATA, ref dataOperators[1]);
            InitOutputFile((int)SignalType.SOUND_EVALUATE_MEASURE, ref dataOperators[2]);
            InitOutputFile((int)SignalType.SOUND_EVALUATE_ACUITY, ref dataOperators[3]);
        }

        /// <summary>
        /// Registers the type as one this algorithm produces and puts a fresh accessor with a
        /// 4096-byte head into the given slot.
        /// </summary>
        private void InitOutputFile(int signalType, ref SourceDataOperator sdo)
        {
            this.m_ExistSignalTypes.Add(signalType);
            sdo = new SourceDataOperator();
            sdo.SetFileHeadSize(4096);
        }

        /// <summary>
        /// 链接一个源信号，构建出相应的可用信号
        /// </summary>
        /// <param name="sourceSignals"></param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // Null or empty input returns null and leaves the current links as they are. Only the
            // first signal is used.
            if (sourceSignals == null || sourceSignals.Length == 0)
            {
                return null;
            }
            Signal sourceSignal = sourceSignals[0];

            DelAlgorithm();
            AddSourceSignal(sourceSignal);

            // Creation order matters here. The SE and SQ statistic signals are appended first,
            // then the measure signal, then the acuity signal, and CreateOrOpenFile and
            // UpdateDataSource find the last two by position (Count-2 and Count-1).
            BatchCreateSEStat(sourceSignal);
            BatchCreateSoundQuality(sourceSignal);
            CreateMeasureOrAcuitySignal<SoundEvaluateMeasureSignal>(sourceSignal, displaySuffixes[2], SoundMeasureUnit);
            // The acuity signal keeps the default unit "dB".
            CreateMeasureOrAcuitySignal<SoundEvaluateAcuitySignal>(sourceSignal, displaySuffixes[3]);

            // Runs after the source is added, so the analysis block size comes from the source's
            // sample rate rather than the 1000 Hz fallback.
            PrepareAlgModule();

            // Files are created and signals marked UNINIT only when offline; online linking keeps
            // everything in memory.
            if (!m_IsOnLineStatus)
            {
                this.CreateOrOpenFile(this.m_AlgDir, true);
                this.SetAlgSignalStatus((int)SignalStatus.UNINIT);
            }
            return m_DesSignals;
        }

        /// <summary>
        /// Rebuilds every output from the one current source; with zero or several sources it
        /// returns null and changes nothing.
        /// </summary>
        public List<Signal> ReLinkSignal()
        {
            if (m_SourceSignals.Count != 1) return null;


            return LinkSignal(m_SourceSignals[0]);
        }

        /// <summary>
        /// Creates a blank output of the requested type with no source, so no name or suffix is
        /// applied. Each created signal is still appended to the destination list; unknown types
        /// give null.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal newSig = null;

            switch (_type)
            {
                case (int)SignalType.SOUND_EVALUATE_MEASURE:
                    newSig = CreateMeasureOrAcuitySignal<SoundEvaluateMeasureSignal>(null,
                        displaySuffixes[displaySuffixes.Length - 2],
                        SoundMeasureUnit);
                    break;

                case (int)SignalType.SOUND_EVALUATE_ACUITY:
                    newSig = CreateMeasureOrAcuitySignal<SoundEvaluateAcuitySignal>(null,
                        displaySuffixes[displaySuffixes.Length - 1]);
                    break;

                case (int)SignalType.ACOUSTICS_SOUND_QUALITY_STAT_DATA:
                    newSig = CreateStatDataSignal<SQSignal>(null);
                    break;

                case (int)SignalType.STAT_DATA:
                    newSig = CreateStatDataSignal<SEStatSignal>(null);
                    break;
                    
            }
            return newSig;
        }

        /// <summary>
        /// 创建分析量信号
        /// </summary>
        private T CreateMeasureOrAcuitySignal<T>(Signal sourceSignal, string displaySuffix, string unit = "dB")
        {
            T signal = Activator.CreateInstance<T>();
            Signal sig = signal as Signal;
            if (sig == null)
            {
                return default(T);
            }
            
            if (sourceSignal != null)
            {
                string name = sourceSignal.GetName() + displaySuffix;
                sig.ChangeSignalName(name);
                sig.InitSignal(sourceSignal);

                if (sig.IsAutoGetScale())
                {
                    sig.UpdateMaxMinCoordValue(sourceSignal.GetMaxCoordValue(), 0);
                }

            }
            InitAttriAndHeader(sig);
            this.InitSignal(sig);

            //设置量纲
            sig.SetUnit(unit);

            this.AddDesSignal(sig);

            return signal;
        }


        /// <summary>
        /// Works like CreateMeasureOrAcuitySignal without the unit and range steps. A null suffix
        /// concatenates as an empty string, so the name is then just the source name.
        /// </summary>
        private T CreateStatDataSignal<T>(Signal sourceSignal, string displaySuffix = null)
        {
            T signal = Activator.CreateInstance<T>();
            Signal sig = signal as Signal;
            if (sig == null)
            {
                return default(T);
            }

            if (sourceSignal != null)
            {
                string name = sourceSignal.GetName() + displaySuffix;
                sig.ChangeSignalName(name);
                sig.InitSignal(sourceSignal);
            }
            
            InitAttriAndHeader(sig);
            this.InitSignal(sig);

            this.AddDesSignal(sig);

            return signal;
        }

        /// <summary>
        /// Each enabled flag creates one statistic signal, tags its attribute with the data type
        /// and stores it in seSignalSet at that type's index. The order of the checks is the order
        /// the signals are appended to the destination list.
        /// </summary>
        private void BatchCreateSEStat(Signal source)
        {
            if (GroupParameters == null)
            {
                return;
            }

            seSignalCount = 0;
            //将seSignalSet对应的信号按数组提取到seSignalSet对应位置
            if (GroupParameters.Loudness)
            {
                var signal = CreateStatDataSignal<SEStatSignal>(source, "_Nt");
                signal.SetUnit("Sone");
                (signal.GetAttri() as SEStatAttri).m_nDataType = (int)AIFunctionType.LOUDNESS;
                seSignalSet[(int)AIFunctionType.LOUDNESS] = signal;
                seSignalCount++;
            }
            if (GroupParameters.Sharpness)
            {
                var signal = CreateStatDataSignal<SEStatSignal>(source, "_St");
                signal.SetUnit("acum");
                (signal.GetAttri() as SEStatAttri).m_nDataType = (int)AIFunctionType.SHARPNESS;
                seSignalSet[(int)AIFunctionType.SHARPNESS] = signal;
                seSignalCount++;
            }
            if (GroupParameters.Leqt)
            {
                var signal = CreateStatDataSignal<SEStatSignal>(source, "_LAeq");
                (signal.GetAttri() as SEStatAttri).m_nDataType = (int)AIFunctionType.LEQ;
                seSignalSet[(int)AIFunctionType.LEQ] = signal;
                seSignalCount++;
            }

            if (GroupParameters.LE)
            {
                var signal = CreateStatDataSignal<SEStatSignal>(source, "_LAE");
                signal.SetUnit("dB");
                (signal.GetAttri() as SEStatAttri).m_nDataType = (int)AIFunctionType.LE;
                seSignalSet[(int)AIFunctionType.LE] = signal;
                seSignalCount++;
            }
            if (GroupParameters.PSIL)
            {
                SEStatSignal signal = CreateStatDataSignal<SEStatSignal>(source, "_PSIL");
                (signal.GetAttri() as SEStatAttri).m_nDataType = (int)AIFunctionType.PSIL;
                seSignalSet[(int)AIFunctionType.PSIL] = signal;
                seSignalCount++;
            }
            if (GroupParameters.NR)
            {
                SEStatSignal signal = CreateStatDataSignal<SEStatSignal>(source, "_NR");
                (signal.GetAttri() as SEStatAttri).m_nDataType = (int)AIFunctionType.NR;
                seSignalSet[(int)AIFunctionType.NR] = signal;
                seSignalCount++;
            }
        }

        /// <summary>
        /// Works like BatchCreateSEStat for the level statistics, and also numbers the enabled ones
        /// in order through m_offset. With only L10 and L90 enabled, L10 gets offset 0 and L90 gets
        /// offset 1.
        /// </summary>
        private void BatchCreateSoundQuality(Signal source)
        {
            if (GroupParameters == null)
            {
                return;
            }

            int offset = 0;
            sqSignalCount = 0;
            //将sqSignalSet对应的信号按数组提取到sqSignalSet对应位置
            if (GroupParameters.L5)
            {
                var signal = CreateStatDataSignal<SQSignal>(source, "_L5");
                (signal.GetAttri() as SQAttri).m_nDataType = (int)AISQFunction.L5;
                sqSignalSet[(int)AISQFunction.L5] = signal;
                (signal.GetAttri() as SQAttri).m_offset = offset++;
                sqSignalCount++;
            }
            if (GroupParameters.L10)
            {
                var signal = CreateStatDataSignal<SQSignal>(source, "_L10");
                (signal.GetAttri() as SQAttri).m_nDataType = (int)AISQFunction.L10;
                sqSignalSet[(int)AISQFunction.L10] = signal;
                (signal.GetAttri() as SQAttri).m_offset = offset++;
                sqSignalCount++;
            }

            if (GroupParameters.L50)
            {
                var signal = CreateStatDataSignal<SQSignal>(source, "_L50");
                (signal.GetAttri() as SQAttri).m_nDataType = (int)AISQFunction.L50;
                sqSignalSet[(int)AISQFunction.L50] = signal;
                (signal.GetAttri() as SQAttri).m_offset = offset++;
                sqSignalCount++;
            }
            if (GroupParameters.L90)
            {
                var signals = CreateStatDataSignal<SQSignal>(source, "_L90");
                (signals.GetAttri() as SQAttri).m_nDataType = (int)AISQFunction.L90;
                sqSignalSet[(int)AISQFunction.L90] = signals;
                (signals.GetAttri() as SQAttri).m_offset = offset++;
                sqSignalCount++;
            }
            if (GroupParameters.L95)
            {
                var signal = CreateStatDataSignal<SQSignal>(source, "_L95");
                (signal.GetAttri() as SQAttri).m_nDataType = (int)AISQFunction.L95;
                sqSignalSet[(int)AISQFunction.L95] = signal;
                (signal.GetAttri() as SQAttri).m_offset = offset++;
                sqSignalCount++;
            }
            if (GroupParameters.LNP)
            {
                var signal = CreateStatDataSignal<SQSignal>(source, "_LNP");
                (signal.GetAttri() as SQAttri).m_nDataType = (int)AISQFunction.LNP;
                sqSignalSet[(int)AISQFunction.LNP] = signal;
                (signal.GetAttri() as SQAttri).m_offset = offset++;
                sqSignalCount++;
            }
            if (GroupParameters.TNI)
            {
                var signal = CreateStatDataSignal<SQSignal>(source, "_TNI");
                (signal.GetAttri() as SQAttri).m_nDataType = (int)AISQFunction.TNI;
                sqSignalSet[(int)AISQFunction.TNI] = signal;
                (signal.GetAttri() as SQAttri).m_offset = offset++;
                sqSignalCount++;
            }
        }

        /// <summary>
        /// Block size is Octave.GetAnalysisCount of the source sample rate, or 1024 with no source.
        /// SQ signals get ten times that because one SQ value is produced per ten blocks, so 1024
        /// becomes 10240. Other signal types are left unchanged.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
            int blockSize = 1024;
            if (m_SourceSignals.Count > 0)
            {
                blockSize = Octave.GetAnalysisCount(m_SourceSignals[0].GetSampleFreq());
            }
            if (signal is SEStatSignal)
            {
                signal.SetAnalysisBlockSize(blockSize);

            }
            else if (signal is SQSignal)
            {
                signal.SetAnalysisBlockSize(blockSize*n10x);
            }
            else if (signal is SoundEvaluateMeasureSignal || signal is SoundEvaluateAcuitySignal)
            {
                signal.SetAnalysisBlockSize(blockSize);
            }
        }

        /// <summary>
        /// Reallocates the buffer for ten blocks of the current size and restarts filling, so any
        /// partly filled group of ten is dropped.
        /// </summary>
        private void Prepare10xDataBuffer()
        {
            int blockSize = CalAnalysisBlockSize();
            m_nAnalysisBlockSize = blockSize;
            dataBuffer10x = new float[m_nAnalysisBlockSize * n10x];
            offsetDataBuffer10x = 0;
        }

        public override int GetFileOperatorCount()
        {
            return oFilesCount;
        }

        /// <summary>
        /// Closes the base files first, then all four of this algorithm's accessors.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
            Array.ForEach(dataOperators, item => item.CloseFile());
        }

        /// <summary>
        /// For each destination whose serial number is listed, all four files are either created or
        /// opened, or all deleted; a listed signal does not affect only its own file. Several
        /// matches repeat the action.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            for (int i = 0; i < m_DesSignals.Count; ++i)
            {
                if (lstSignalSerialNumber.Contains(m_DesSignals[i].GetSerialNumber()))
                {
                    if (bSaveFile)
                    {
                        CreateOrOpenFile(m_AlgDir, true);

                    }
                    else
                    {
                        Array.ForEach(dataOperators, item => item.DelFile());

                    }
                }
            }
        }

        public override void DelAllFile()
        {
            base.DelAllFile();

            Array.ForEach(dataOperators, item => item.DelFile());
        }

        /// <summary>
        /// Does nothing online or when there are no destinations. The loop rebuilds seSignalSet and
        /// sqSignalSet from each signal's attribute data type, which restores the slots when
        /// BatchCreate did not run, as in Clone. SE signals share file 0 with 12 slots and SQ
        /// signals share file 1 with 15.
        /// </summary>
        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            if (m_IsOnLineStatus || m_DesSignals.Count == 0)
            {
                return;
            }

            //创建文件 数据来源和批量一致的动态参数是一个文件  统计数据是一个文件
            //创建或打开部分动态参数数据文件
            //创建或打开部分均值 方差 峰值统计数据的文件 需要两次 循环解决
            for (int index = 0; index < m_DesSignals.Count - statDataFileCount; ++index)
            {
                SEStatSignal stat = m_DesSignals[index] as SEStatSignal;
                if (stat != null)
                {
                    CreateOrOpenStatDataFile(m_DesSignals[index],
                        dataOperators[0], seSignalSet.Length,
                        strDir, m_FileName, fileSuffixes[0], bCreate);
                    seSignalSet[stat.GetSEAttri().m_nDataType] = stat;
                }

                SQSignal sq = m_DesSignals[index] as SQSignal;
                if (sq != null)
                {
                    CreateOrOpenStatDataFile(m_DesSignals[index],
                        dataOperators[1], sqSignalSet.Length,
                        strDir, m_FileName, fileSuffixes[1], bCreate);
                    sqSignalSet[sq.GetSQAttri().m_nDataType] = sq;
                }
            }
            //输出整体特征
            CreateOrOpenBlockDataFile(m_DesSignals[m_DesSignals.Count-2],dataOperators[2],strDir,m_FileName,fileSuffixes[2],bCreate);
            // The last two destinations are taken as the measure and acuity signals, following the
            // append order in LinkSignal.
            CreateOrOpenBlockDataFile(m_DesSignals[m_DesSignals.Count - 1], dataOperators[3], strDir, m_FileName, fileSuffixes[3], bCreate);
        }

        /// <summary>
        /// Skipped online or when the signal does not store data. The signal is given its own
        /// accessor, which is set up with a 960-byte head and a share count of 1 and then opened. A
        /// new file gets a header written, and an existing file has its header read back into the
        /// signal.
        /// </summary>
        private void CreateOrOpenBlockDataFile(Signal signal, SourceDataOperator dataOperator,
            string strDir, string name, string suffix, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (signal == null || !signal.IsStoreData())
            {
                return;
            }

            //计算统计数据块数
            signal.SetDataOperator(dataOperator);
            int headSize = 960;
            dataOperator.SetParam(m_SampleDataCollect, headSize, GetInstantBlockSize(), GetSampleFreq(), 1);
            dataOperator.OpenFile(strDir, name, suffix, bCreate, false, true);
            if (bCreate)
            {
                SaveBlockDataFileHeader(signal, dataOperator, 0);
            }
            else
            {
                ReadBlockDataFileHeader(signal, dataOperator);
            }
        }

        /// <summary>
        /// Head layout: the FileHeadInfo bytes at offset 0, then the signal header bytes right
        /// after them. FileHeadInfo records the signal header's marshalled size so a reader knows
        /// how many bytes to read.
        /// </summary>
        private void SaveBlockDataFileHeader(Signal signal, SourceDataOperator dataOperator, int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (signal == null || !signal.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            byte[] fileInfoBytes = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            dataOperator.WriteHeadData(0, fileInfoBytes, 0, fileInfoBytes.Length);

            byte[] sigBytes = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            dataOperator.WriteHeadData(fileInfoBytes.Length, sigBytes, 0, sigBytes.Length);
        }

        /// <summary>
        /// A short read or an incorrect flag returns early and leaves the signal's current header
        /// as it is. Otherwise the signal header is read from GetHeadInfoSize onward and installed.
        /// </summary>
        private void ReadBlockDataFileHeader(Signal signal, SourceDataOperator dataOperator)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (signal == null || !signal.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            int fileInfoSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] fileInfoBytes = new byte[fileInfoSize];
            int len = dataOperator.ReadHeadData(fileInfoBytes, 0, fileInfoBytes.Length);
            if (len != fileInfoSize)
            {
                return;
            }
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(fileInfoBytes, 0, fileInfoBytes.Length, fileHeadInfo.GetType()) as FileHeadInfo;
            if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
            {
                byte[] sigHeaderBytes = new byte[fileHeadInfo.GetSignalHeaderSize()];
                len = dataOperator.ReadHeadData(sigHeaderBytes, fileHeadInfo.GetHeadInfoSize(), sigHeaderBytes.Length);
                if (len != sigHeaderBytes.Length)
                {
                    return;
                }
                SignalHeader sigHeader = (SignalHeader)(ObjectBytesMutualConvert.BytesToObject(sigHeaderBytes, 0, sigHeaderBytes.Length, signal.GetHeaderType()));
                signal.SetHeader(sigHeader);
            }
        }

        /// <summary>
        /// Same flow as CreateOrOpenBlockDataFile, but with a 4-byte head and shareCount slots per
        /// record, so one file holds all SE or all SQ quantities side by side.
        /// </summary>
        private void CreateOrOpenStatDataFile(Signal signal, SourceDataOperator dataOperator,int shareCount,
            string strDir, string name, string suffix, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (signal == null || !signal.IsStoreData())
            {
                return;
            }

            //计算统计数据块数

            signal.SetDataOperator(dataOperator);
            int headSize = 4;
            dataOperator.SetParam(m_SampleDataCollect, headSize, GetInstantBlockSize(), GetSampleFreq(), shareCount);
            dataOperator.OpenFile(strDir, name, suffix, bCreate, false, true);
            if (bCreate)
            {
                SaveStatDataFileHeader(signal, dataOperator, 0);
            }
            else
            {
                ReadStatDataFileHeader(signal, dataOperator);
            }
        }

        /// <summary>
        /// Writes the same head layout as SaveBlockDataFileHeader: file info at offset 0 and the
        /// signal header after it.
        /// </summary>
        private void SaveStatDataFileHeader(Signal signal, SourceDataOperator dataOperator, int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (signal == null || !signal.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            byte[] fileInfoBytes = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            dataOperator.WriteHeadData(0, fileInfoBytes, 0, fileInfoBytes.Length);

            byte[] sigBytes = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            dataOperator.WriteHeadData(fileInfoBytes.Length, sigBytes, 0, sigBytes.Length);
        }

        /// <summary>
        /// Reads the head that SaveStatDataFileHeader wrote, with the same early returns on a short
        /// read or an incorrect flag.
        /// </summary>
        private void ReadStatDataFileHeader(Signal signal, SourceDataOperator dataOperator)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (signal == null || !signal.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            int fileInfoSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] fileInfoBytes = new byte[fileInfoSize];
            int len = dataOperator.ReadHeadData(fileInfoBytes, 0, fileInfoBytes.Length);
            if (len != fileInfoSize)
            {
                return;
            }
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(fileInfoBytes, 0, fileInfoBytes.Length, fileHeadInfo.GetType()) as FileHeadInfo;
            if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
            {
                byte[] sigHeaderBytes = new byte[fileHeadInfo.GetSignalHeaderSize()];
                len = dataOperator.ReadHeadData(sigHeaderBytes, fileHeadInfo.GetHeadInfoSize(), sigHeaderBytes.Length);
                if (len != sigHeaderBytes.Length)
                {
                    return;
                }
                SignalHeader sigHeader = (SignalHeader)(ObjectBytesMutualConvert.BytesToObject(sigHeaderBytes, 0, sigHeaderBytes.Length, signal.GetHeaderType()));
                signal.SetHeader(sigHeader);
            }
        }

        /// <summary>
        /// The clone keeps the parent group and the file base name, rebuilds its processing state,
        /// and then creates or opens its files in strDirectory depending on bNew.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            SEAlgorithm seAlgorithm = (SEAlgorithm)(base.Clone(cloneParentGroup, passparam, strDirectory, bNew));
            //亲爹组不变（sd码）
            seAlgorithm.m_ParentGroup = m_ParentGroup;
            //算法名称不变（sd码）
            seAlgorithm.m_FileName = m_FileName;
            //内部模块运行结构也不变（固定的算法）
            seAlgorithm.PrepareAlgModule();

            seAlgorithm.CreateOrOpenFile(strDirectory, bNew);
            return seAlgorithm;
        }

        /// <summary>
        /// Stores the file base name so a reload reopens the same files instead of the fresh GUID
        /// from the constructor.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement item = node.OwnerDocument.CreateElement("FileName");
            item.InnerText = m_FileName;
            node.AppendChild(item);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// The name is restored before the base load runs, so that loading sees the saved name
        /// rather than the constructor's GUID.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode item = node.SelectSingleNode("FileName");
            if (item != null)
            {
                m_FileName = item.InnerText;
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// After the base preparation, the save-data algorithm's four accessors switch to fast
        /// saving with the mapping size; that algorithm may be a different SEAlgorithm than this
        /// one. The Lp accumulation and the block splitter then restart.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            SEAlgorithm saveAlgorithm = GetSaveDataAlgorithm(false) as SEAlgorithm;
            if (saveAlgorithm != null)
            {
                Array.ForEach(saveAlgorithm.dataOperators, item => item.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap));
            }
            lpBufferLength = 0;
            slnOverlap.ReSet();
        }

        /// <summary>
        /// Falls back to 1000 Hz with no source; the block size is Octave.GetAnalysisCount of that
        /// rate.
        /// </summary>
        private int CalAnalysisBlockSize()
        {
            float sampleFreq = 1000;
            if (m_SourceSignals.Count > 0)
            {
                sampleFreq = m_SourceSignals[0].GetSampleFreq();
            }
            int nCoef = Octave.GetAnalysisCount(sampleFreq);
            return nCoef;
        }

        /// <summary>
        /// File lengths are fixed on all four accessors before the base stop runs.
        /// </summary>
        public override void StopSample()
        {
            Array.ForEach(dataOperators, item => item.ModifyFileLength());
            base.StopSample();
        }

        /// <summary>
        /// The ten-block buffer is sized before the GroupParameters check, so it exists even
        /// without an SEGroup. The wrap info's third argument is 10 online with averaging, 1 online
        /// without averaging, and 0 offline in both cases.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData = false, bool bResetSignal = true)
        {
            Prepare10xDataBuffer();
            if (GroupParameters == null)
            {
                return;
            }

            //窗函数也可以换成多次窗口平均
            if (GroupParameters.AverageType != default(AVERAGE_TYPE))
            {
                if (m_IsOnLineStatus)
                {
                    //慢速等效等于10倍块大小
                    slnOverlap.SetWrapInfo(m_nAnalysisBlockSize, 0, n10x);
                }
                else
                {
                    //算法不支持离线计算单次指数平均
                    //算法比设置的指数平均次数大一倍，并且没有其他分析配置
                    slnOverlap.SetWrapInfo(m_nAnalysisBlockSize, 0, 0);
                }
            }
            else
            {
                if (m_IsOnLineStatus)
                {
                    slnOverlap.SetWrapInfo(m_nAnalysisBlockSize, 0, 1);
                }
                else
                {
                    //不做任何分析平均
                    slnOverlap.SetWrapInfo(m_nAnalysisBlockSize, 0, 0);
                }
            }

            // Clears blocks held by the splitter under the previous settings.
            slnOverlap.ReSet();

            //块大小改为传入的采样率决定的最小分析块大小
            seFunc.SetParams(m_nAnalysisBlockSize, GetSampleFreq(), winType, GroupParameters.m_fltBaseSoundPress, 1);
            // Restarts seFunc's averaging so the new session does not mix with earlier values.
            seFunc.ResetAveTimes();

            lpBufferLength = 0;
            if (bDelFileData)
            {
                // Only when asked: empties the stored data of all four files.
                Array.ForEach(dataOperators, item => item.ClearData());
            }

            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// Entry point for new samples. It fetches processed input, lets the splitter form complete
        /// blocks, computes every quantity per block, adds SQ statistics after each ten blocks, and
        /// finally notifies all outputs. Any exception is printed and swallowed, and the rest of
        /// that update is skipped.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (!IsExistSourceSignal() || !IsExistStatusOn())
            {
                return;
            }
            try
            {
                bool bInitBuffer;
                int instantIndex;
                List<DATAPOS> posInfo;
                float[] outData = null;
                bool bProcessedData = m_ProcessData.GetProcessData(InputSignal, ref outData, 0, out instantIndex,
                            out posInfo, out bInitBuffer);

                if (!bProcessedData)
                {
                    return;
                }

                //获取所有可用数据,处理每一帧数据
                int nBlockIndex = 0;
                // Total position is the end of the last run: a last run starting at 4096 with 1024
                // samples gives 5120.
                long totalDataCount = posInfo[posInfo.Count - 1].nTotalDataPos + posInfo[posInfo.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(instantIndex, totalDataCount);

                //最后若有信号 对信号批量发送重绘消息
                bool bNeedSendMess = false;
                // Offset of the current run inside outData; each run's count is added after its
                // FillData call.
                int nBasePos = 0;
                for (int i = 0; i < posInfo.Count; i++)
                {
                    // Returns how many complete blocks this run finished; zero means the samples
                    // are only held for a later block.
                    int newBlockCount = slnOverlap.FillData(posInfo[i].nTotalDataPos, outData, posInfo[i].nPerDataCount, nBasePos);
                    nBasePos += (int)posInfo[i].nPerDataCount;
                    if (newBlockCount > 0)
                    {
                        //获得完整数据块指针等信息
                        nBlockIndex = slnOverlap.GetStartBlockIndex();
                        //获得新增加的分析块数量
                        //需要处理的数据块列表
                        List<float[]> processBlockData = slnOverlap.GetProcessBlockData();

                        for (int j = 0; j < newBlockCount; j++)
                        {
                            float[] floats = processBlockData[j];

                            // The first destination's store flag decides file writing for both the
                            // SE and SQ records.
                            bool bWriteData = DesSignals[0].IsStoreData();
                            // Time of the block start in seconds: with 1000 Hz, 128 samples and
                            // block 3, x = 3 × 128 / 1000 = 0.384.
                            float x = 1.0f / GetSampleFreq() * m_nAnalysisBlockSize * nBlockIndex;

                            // Records go to the associated algorithm's accessors when one is set,
                            // otherwise to this instance's.
                            SEAlgorithm seAssociateAlgorithm = m_AssicateAlgorithm == null ? this : m_AssicateAlgorithm as SEAlgorithm;

                            //求解整体声学量
                            float ld = 0f, sp = 0f;
                            float[] specficLD = null;
                            float[] soundP = null;
                            float[] finalP = null;
                            //计算动态声学量
                            AcousticsFunc.CalcLoudAndSharp(floats, floats.Length, (float)(20 * Math.Log10(1e6 / GroupParameters.m_fltBaseSoundPress)), GetSampleFreq(), 0, ref ld,
                                ref sp, out specficLD,
                                out soundP, out finalP);
                            seFunc.Calc(floats);
                            
                            //处理声学量数据及存储
                            float leq = 0f;
                            float lae = 0f;
                            float psil = 0f;
                            float nr = 0f;
                            // Reads this block's values from seFunc after the Calc call above has
                            // processed the block.
                            seFunc.GetData(nBlockIndex, out leq, out lae, out psil, out nr);

                            ProcessSEData(seSignalSet, seAssociateAlgorithm.dataOperators[0],
                                instantIndex, nBlockIndex, x, bWriteData, ld, sp, leq, lae, psil, nr);
                            
                            //处理整体声学量分析块数据
                            SourceDataOperator soundMeasureSdo = seAssociateAlgorithm == null
                                ? null
                                : seAssociateAlgorithm.dataOperators[2];
                            SourceDataOperator soundAcuitySdo = seAssociateAlgorithm == null
                                ? null
                                : seAssociateAlgorithm.dataOperators[3];

                            // Measure output uses the specific loudness and acuity uses soundP;
                            // both use finalP as x data.
                            DealBlockData(DesSignals[DesSignals.Count - 2], soundMeasureSdo,
                                instantIndex, nBlockIndex, specficLD, finalP);
                            DealBlockData(DesSignals[DesSignals.Count - 1], soundAcuitySdo,
                                instantIndex, nBlockIndex, soundP, finalP);

                            // A full group of ten from the previous block is cleared here, before
                            // this block is copied into slot 0.
                            if (offsetDataBuffer10x >= n10x)
                            {
                                offsetDataBuffer10x = 0;
                            }

                            Array.Copy(floats, 0, dataBuffer10x, m_nAnalysisBlockSize * offsetDataBuffer10x,
                                m_nAnalysisBlockSize);
                            offsetDataBuffer10x++;
                            // The tenth block completes the group. With block indices starting at
                            // 0, block 9 produces SQ record 0 and block 19 produces record 1
                            // (nBlockIndex / 10).
                            if (offsetDataBuffer10x >= n10x)
                            {
                                float[] lp = null;
                                // CalcLp runs over all ten blocks, with dataBuffer10x.Length / 10
                                // equal to the analysis block size.
                                AcousticsFunc.CalcLp(dataBuffer10x, dataBuffer10x.Length / n10x, GetSampleFreq(), winType, GroupParameters.m_fltBaseSoundPress, out lp);

                                // When the next Lp array would reach maxBufferSize, the SQ step is
                                // skipped for this and every later group until a reset.
                                if (lpBufferLength + lp.Length < maxBufferSize)
                                {
                                    Array.Copy(lp, 0, lpBuffer, lpBufferLength, lp.Length);
                                    lpBufferLength += lp.Length;
                                    //计算当前10个数据块整体抗噪统计指标
                                    SoundQuality sq = AcousticsFunc.GetSQ(0, lpBuffer, 0, lpBufferLength);

                                    ProcessSQData(sqSignalSet, seAssociateAlgorithm.dataOperators[1],
                                        instantIndex, nBlockIndex / n10x, x, bWriteData, sq.L5, sq.L10, sq.L50, sq.L90,
                                        sq.L95, sq.LNP, sq.TNI);
                                }
                            }
                            
                            //序号累加
                            nBlockIndex++;
                        }
                        // Marks that at least one block was processed, so every destination fires
                        // one data-changed event after the loop.
                        bNeedSendMess = true;
                    }
                }
                if (bNeedSendMess)
                {
                    for (int i = 0; i < DesSignals.Count; i++)
                    {
                        DesSignals[i].FireDataChangedEvent();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Buffers each enabled quantity in its signal and collects it in a 12-slot record indexed
        /// by AIFunctionType; disabled slots stay 0. The record is written as 48 bytes at
        /// nBlockIndex, with each float converted by BitConverter in machine byte order.
        /// </summary>
        private void ProcessSEData(SEStatSignal[] signals, SourceDataOperator shareFile, int nInstantIndex, int nBlockIndex,
            float x, bool writeToFile, float ld, float sp,
            float leq, float lae, float psil, float nr)
        {
            float[] seDatas = new float[12];

            if (GroupParameters.Loudness)//响度
            {
                DealStatData(seSignalSet[(int)AIFunctionType.LOUDNESS], nInstantIndex, nBlockIndex, ld, x);
                seDatas[(int)AIFunctionType.LOUDNESS] = (ld);
            }
            
            if (GroupParameters.Sharpness)//尖锐度
            {
                DealStatData(seSignalSet[(int)AIFunctionType.SHARPNESS], nInstantIndex, nBlockIndex, sp, x);
                seDatas[(int)AIFunctionType.SHARPNESS] = (sp);
            }

            if (GroupParameters.Leqt)
            {
                DealStatData(seSignalSet[(int)AIFunctionType.LEQ], nInstantIndex, nBlockIndex, leq, x);
                seDatas[(int)AIFunctionType.LEQ] = (leq);
            }

            if (GroupParameters.LE)
            {
                DealStatData(seSignalSet[(int)AIFunctionType.LE], nInstantIndex, nBlockIndex, lae, x);
                seDatas[(int)AIFunctionType.LE] = (lae);
            }

            if (GroupParameters.PSIL)
            {
                DealStatData(seSignalSet[(int)AIFunctionType.PSIL], nInstantIndex, nBlockIndex, psil, x);
                seDatas[(int)AIFunctionType.PSIL] = (psil);
            }

            if (GroupParameters.NR)
            {
                DealStatData(seSignalSet[(int)AIFunctionType.NR], nInstantIndex, nBlockIndex, nr, x);
                seDatas[(int)AIFunctionType.NR] = (nr);
            }
            if (writeToFile)
            {
                byte[] outBuf = new byte[seDatas.Length * 4];
                for (int i = 0; i < seDatas.Length; i++)
                {
                    byte[] floatBytes = BitConverter.GetBytes(seDatas[i]);
                    Array.Copy(floatBytes, 0, outBuf, i*4, floatBytes.Length);
                }
                shareFile.SaveStatData(nBlockIndex, 1, outBuf);
            }
        }

        /// <summary>
        /// Same as ProcessSEData for the level statistics: a 15-slot record indexed by
        /// AISQFunction, written as 60 bytes at the ten-block record index.
        /// </summary>
        private void ProcessSQData(SQSignal[] signals,SourceDataOperator shareFile, int nInstantIndex, int nBlockIndex,
            float x, bool writeToFile, float l5, float l10, float l50, float l90, float l95, float lnp, float tni)
        {
            float[] sqDatas = new float[15];
            if (GroupParameters.L5)
            {
                DealStatData(sqSignalSet[(int)AISQFunction.L5], nInstantIndex, nBlockIndex, l5, x);
                sqDatas[(int)AISQFunction.L5] = (l5);
            }
            if (GroupParameters.L10)
            {

                DealStatData(sqSignalSet[(int)AISQFunction.L10], nInstantIndex, nBlockIndex, l10, x);
                sqDatas[(int)AISQFunction.L10] = (l10);
            }

            if (GroupParameters.L50)
            {
                DealStatData(sqSignalSet[(int)AISQFunction.L50], nInstantIndex, nBlockIndex, l50, x);
                sqDatas[(int)AISQFunction.L50] = (l50);
            }
            if (GroupParameters.L90)
            {
                DealStatData(sqSignalSet[(int)AISQFunction.L90], nInstantIndex, nBlockIndex, l90, x);
                sqDatas[(int)AISQFunction.L90] = (l90);
            }
            if (GroupParameters.L95)
            {
                DealStatData(sqSignalSet[(int)AISQFunction.L95], nInstantIndex, nBlockIndex, l95, x);
                sqDatas[(int)AISQFunction.L95] = (l95);
            }
            if (GroupParameters.LNP)
            {
                DealStatData(sqSignalSet[(int)AISQFunction.LNP], nInstantIndex, nBlockIndex, lnp, x);
                sqDatas[(int)AISQFunction.LNP] = (lnp);
            }
            if (GroupParameters.TNI)
            {
                DealStatData(sqSignalSet[(int)AISQFunction.TNI], nInstantIndex, nBlockIndex, tni, x);
                sqDatas[(int)AISQFunction.TNI] = (tni);
            }
            if (writeToFile)
            {
                byte[] outBuf = new byte[sqDatas.Length * 4];
                for (int i = 0; i < sqDatas.Length; i++)
                {
                    byte[] floatBytes = BitConverter.GetBytes(sqDatas[i]);
                    Array.Copy(floatBytes, 0, outBuf, i * 4, floatBytes.Length);
                }
                shareFile.SaveStatData(nBlockIndex, 1, outBuf);
            }
        }

        /// <summary>
        /// Turns the block index into the signal's own index, buffers the output array with x data,
        /// and writes to the file only when an accessor exists and the signal stores data.
        /// </summary>
        private void DealBlockData(Signal signal, SourceDataOperator sdo,
            int nInstantIndex, int nBlockIndex, float[] outdata,float[] xData)
        {
            int currentBlockIndex = signal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            signal.SaveBlockDataToBuffer(currentBlockIndex,blockDataSize, outdata,xData);
            if (sdo != null && signal.IsStoreData())
            {
                sdo.SaveBlockData(currentBlockIndex,outdata, outdata.Length);

            }
        }

        /// <summary>
        /// Buffers the value under the converted index, but writes the 4-byte value to the file at
        /// the raw nBlockIndex when the signal stores data.
        /// </summary>
        private void DealStatData(Signal statsignal,SourceDataOperator sdo,
            int nInstantIndex, int nBlockIndex, float fltStat,float x)
        {
            int currentBlockIndex = statsignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            statsignal.SaveStatDataToBuffer(nInstantIndex, currentBlockIndex, fltStat, x);
            if (statsignal.IsStoreData())
            {
                sdo.SaveStatData(nBlockIndex, 1, BitConverter.GetBytes(fltStat));
            }
        }

        /// <summary>
        /// Buffer-only overload; file output for SE and SQ values goes through the combined records
        /// in ProcessSEData and ProcessSQData.
        /// </summary>
        private void DealStatData(Signal statsignal,
            int nInstantIndex, int nBlockIndex, float fltStat, float x)
        {
            int currentBlockIndex = statsignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            statsignal.SaveStatDataToBuffer(nInstantIndex, currentBlockIndex, fltStat, x);
        }

        /// <summary>
        /// Public entry to the protected AllParamSignalFileReset.
        /// </summary>
        public void FireAllParamSignalFileReset()
        {
            AllParamSignalFileReset();
        }
    }
}
