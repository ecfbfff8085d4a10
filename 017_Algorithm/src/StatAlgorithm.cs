/*
 * Computes statistics (max, min, average, standard deviation, crest and form factors, variance,
 * peak-to-peak, effective value and two totals) from one source signal and publishes each enabled
 * statistic as its own destination StatSignal. A bit mask selects which statistics get outputs,
 * and the calculation type chooses the path: continuous overlapping blocks, fixed-interval
 * sections, data that is already statistical, or spectrum blocks. Every processed block fills the
 * shared 11-slot result array, and each output takes the slot named by its data type. When any
 * output stores data, the whole array is written as one record to the data file. Setters push
 * parameter changes into every output's attributes and header before resetting signal files.
 * PrepareSample and PrepareAlgModule reset the block buffers, section counters and last-processed
 * index that UpdateDataSource advances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using FlowDesigner;

namespace Algorithm
{
    /// <summary>
    /// StatAlgorithm算法
    /// </summary>
    public class StatAlgorithm : DHAlgorithm
    {
        #region 基本属性及构造函数
        /// <summary>
        /// Element names that SaveAlgorithm writes and LoadDHAlgorithm reads for the statistic bit
        /// mask and the analysis block size; both sides use the same strings, so they must match
        /// the names in saved XML.
        /// </summary>
        public const string XML_BOOLS = "AlgBools";
        public const string XML_BLOCKSIZE = "AlgBlockSize";

        /// <summary>
        /// Also the record length given to the data operator in CreateOrOpenFile and the length of
        /// every record written through SaveData.
        /// </summary>
        protected const int MAX_STAT_COUNT = 11; //统计过程最大数，为了刷新方便，统计数值在多个地方用，直接从数据缓冲区里取比比较麻烦，设定统计结果个数为固定值

        public static int[] SupportSignalType = { SIGNAL_TYPE.SIGNAL_TYPE_STAT }; //支持的信号列表，可选，如果没有设定的话，代表支持所有信号
        /// <summary>
        /// Collects incoming samples into blocks of m_nBlockSize with the configured overlap for
        /// calculation type 0 (DealRealTime_TimeSerial); PrepareAlgModule configures it and
        /// PrepareSample clears it.
        /// </summary>
        private OverlapBlockData m_averagefftwrap;//平均或者时频算法处理数据

        /// <summary>
        /// Holds both the enable flags set in PrepareAlgModule and the result fields that fuzhi
        /// copies out after each CalStat call.
        /// </summary>
        private CalStatInfo m_CalStatInfo; //统计信息
        /// <summary>
        /// Supplies slot 9 of the result array; within this class its total is assigned only in
        /// DealSpectrum, so in the other paths slot 9 keeps whatever it last held.
        /// </summary>
        private CalTotalValue m_CalTotalValue; // 总能量

        #region 参数
        /// <summary>
        /// 参数
        /// </summary>
        public StatAlgParam m_StatParam = new StatAlgParam();

        /// <summary>
        /// 统计算法的对应的参数，参数标志
        /// </summary>
        public int m_bools;

        /// <summary>
        /// 分析块的大小
        /// </summary>
        public int m_nBlockSize = 1024;
        #endregion

        //统计结果数据数组，为了处理方便设定数组
        private float[] m_DataBuf11 = new float[MAX_STAT_COUNT];

        //分区统计
        private stat_section m_stat_section; //分区统计参数和数据缓冲区，与分区统计相关
        /// <summary>
        /// Picks ready groups for DealStat when the source's data type is 2; ResetProcessStat
        /// reconfigures it with the statistic seconds, the overlap and, for calculation type 1
        /// only, the interval.
        /// </summary>
        private StatDataPickBlock m_ProcessStat;

        /// <summary>
        /// Index of the last spectrum block handled by DealSpectrum; PrepareSample sets it to -1 so
        /// the first call starts at block 0, and DealSpectrum moves it only when at least one block
        /// was processed.
        /// </summary>
        private int m_nLastProcessBlockIndex;//上次处理的块的id

        /// <summary>
        /// 构造函数
        /// </summary>
        public StatAlgorithm()
        {
            // Defaults for a new algorithm; LoadDHAlgorithm and Clone overwrite the suffix and the
            // GUID-based file name, so a loaded or cloned algorithm uses the saved name instead of
            // a fresh GUID.
            m_FileSuffix = ".sta";
            m_AlgorithmType = DH_ALGORITHM_TYPE.DH_ALG_TYPE_STAT;
            m_ExistSignalTypes.AddRange(SupportSignalType); //注意：以后使用时不能修改此行内容，如果算法支持信号类型发生变化(现在不支持)，需要新加一行代码
            m_FileName = Guid.NewGuid().ToString();
            m_averagefftwrap = new OverlapBlockData();
            m_CalStatInfo = new CalStatInfo();
            m_CalTotalValue = new CalTotalValue();
            m_ProcessStat = new StatDataPickBlock();

            // 263 is 256 + 4 + 2 + 1, setting bits 0, 1, 2 and 8, which GetSignalName names
            // max_value, min_value, average_value and effective_value.
            m_bools = 263; //默认统计最大值、最小值、平均值、有效值

            m_stat_section = new stat_section();
        }
        #endregion
        //初始化算法
        public override bool InitAlgorithm()
        {
            return base.InitAlgorithm();
        }

        /// <summary>
        /// 删除算法所对应的数据文件
        /// </summary>
        public override void DelAllFile()
        {
            // The data file is deleted before the base cleanup runs; a null operator skips only
            // that step.
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }

            base.DelAllFile();
        }

        /// <summary>
        /// 取得统计类型
        /// </summary>
        /// <returns></returns>
        public int GetCalType()
        {
            return m_StatParam.m_nCalType;
        }

        /// <summary>
        /// 设置统计计算类型
        /// </summary>
        /// <param name="nCalType"></param>
        public void SetCalType(int nCalType)
        {
            // The new type goes into each output's attributes and header, then into the
            // algorithm's own parameters, and AllParamSignalFileReset is called only after all
            // copies are updated. Outputs already created by LinkSignal are kept as they are.
            StatAttri attri;
            StatHeader header;
            // Outputs whose attributes or header are not Stat types are skipped one by one, not as
            // a whole.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                attri = DesSignals[i].GetAttri() as StatAttri;
                header = DesSignals[i].GetHeader() as StatHeader;
                if (attri != null)
                {
                    attri.m_StatAlgParam.m_nCalType = nCalType;
                }
                if (header != null)
                {
                    header.m_nCalType = nCalType;
                }
            }
            m_StatParam.m_nCalType = nCalType;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 取得计算块大小
        /// </summary>
        /// <returns></returns>
        public int GetAnalysisBlockSize()
        {
            return m_nBlockSize;
        }

        /// <summary>
        /// 设置计算块大小
        /// </summary>
        /// <param name="nBlockSize"></param>
        public void SetAnalysisBlockSize(int nBlockSize)
        {
            // PrepareAlgModule and PrepareSample later read m_nBlockSize to size the overlap
            // blocks and the section analysis.
            m_nBlockSize = nBlockSize;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetAnalysisBlockSize(nBlockSize);
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 获取计算类型是否正确
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool GetStatType(int index)
        {
            // Shift binds tighter than &, so this tests one bit; e.g. with mask 263, index 8 gives
            // 256 & 263 = 256 and true, index 3 gives 8 & 263 = 0 and false.
            if ((1 << index & m_bools) != 0)
                return true;
            return false;
        }

        //根据统计的类型来取这种类型的信号
        protected StatSignal GetStatSignalByStatType(int nStatType)
        {
            // Returns the first StatSignal whose data type equals the statistic index, or null;
            // outputs of other types are skipped.
            for (int i = 0; i < DesSignals.Count; ++i)
            {
                StatSignal s1 = DesSignals[i] as StatSignal;
                if (s1 != null)
                {
                    if (s1.GetStatAttri().m_nDataType == nStatType)
                        return s1;
                }
            }
            return null;
        }

        /// <summary>
        /// 设置统计类型
        /// </summary>
        /// <param name="nStatType"></param>
        /// <param name="bl"></param>
        public void SetStatType(int nStatType, bool bl)
        {
            // The mask changes even when no source exists, so the choice still takes effect at the
            // next LinkSignal.
            if (bl == true)
            {
                m_bools |= (1 << nStatType);
            }
            else
            {
                m_bools &= (~(1 << nStatType));
            }

            if (SourceSignals.Count == 0)
                return;

            // Enabling creates an output only when none with this data type exists, so repeated
            // calls do not duplicate it; the new output is built from the first source whatever
            // the calculation type.
            StatSignal signal = GetStatSignalByStatType(nStatType);
            if (bl == true)
            {
                if (signal == null)
                {
                    CreateStatSignal(SourceSignals[0], nStatType);
                    // Offline, the data file is recreated with bCreate true after the output is
                    // added; online this is skipped, as CreateOrOpenFile also returns at once when
                    // online.
                    if (m_IsOnLineStatus == false) //非在线状态
                    {
                        CreateOrOpenFile(m_AlgDir, true);
                    }
                }
            }
            else
            {
                if (signal != null)
                {
                    // Disabling removes the matching output; if none exists only the mask changes.
                    DelDesSignal(signal);
                }
            }
        }

        /// <summary>
        /// 取得Overlap
        /// </summary>
        /// <returns></returns>
        public int GetOverlap()
        {
            return m_StatParam.m_nOverlap;
        }

        /// <summary>
        /// 设置Overlap
        /// </summary>
        /// <param name="nlap"></param>
        public void SetOverlap(int nlap)
        {
            // Same order as SetCalType: every output's attributes and header, then the own
            // parameters, then the file reset.
            StatAttri attri;
            StatHeader header;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                attri = DesSignals[i].GetAttri() as StatAttri;
                header = DesSignals[i].GetHeader() as StatHeader;
                if (attri != null)
                {
                    attri.m_StatAlgParam.m_nOverlap = nlap;
                }
                if (header != null)
                {
                    header.m_nOverlap = nlap;
                }
            }

            m_StatParam.m_nOverlap = nlap;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 取得统计周期
        /// </summary>
        /// <returns></returns>
        public int GetInterval()
        {
            return m_StatParam.m_nInterval;
        }

        /// <summary>
        /// 设置统计周期
        /// </summary>
        /// <param name="nInterval"></param>
        public void SetInterval(int nInterval)
        {
            // PrepareSample multiplies this interval by the sample frequency to get the section
            // length in samples, e.g. 2 at 1000 Hz gives 2000.
            StatAttri attri;
            StatHeader header;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                attri = DesSignals[i].GetAttri() as StatAttri;
                header = DesSignals[i].GetHeader() as StatHeader;
                if (attri != null)
                {
                    attri.m_StatAlgParam.m_nInterval = nInterval;
                }
                if (header != null)
                {
                    header.m_nInterval = nInterval;
                }
            }
            m_StatParam.m_nInterval = nInterval;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置倍频程选择
        /// </summary>
        public void SetOctCount(int count)
        {
            // Only attributes receive the count, not headers; DealSpectrum uses it as the
            // multiplier when turning the rennelia value into the frequency it searches for.
            StatAttri attri;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                attri = DesSignals[i].GetAttri() as StatAttri;
                if (attri != null)
                {
                    attri.m_StatAlgParam.m_OctCount = count;
                }
            }
            m_StatParam.m_OctCount = count;
            AllParamSignalFileReset();
        }
        /// <summary>
        /// 根据改变状态决定是否创建文件
        /// </summary>
        /// <param name="lstSignalSerialNumber"></param>
        /// <param name="bSaveFile"></param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // Both parameters are ignored: if any output currently stores data the file is created
            // afresh, otherwise the existing file is deleted.
            if (IsStore())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
        }

        /// <summary>
        /// 保存算法
        /// </summary>
        /// <param name="node"></param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // File identity, bit mask and block size are written as child elements ahead of the
            // parameter block and the base data; LoadDHAlgorithm reads the same elements back.
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ObdeVio.ExtFun.AddChild(node, "FileName", m_FileName);
            ObdeVio.ExtFun.AddChild(node, XML_BOOLS, m_bools);
            ObdeVio.ExtFun.AddChild(node, XML_BLOCKSIZE, m_nBlockSize);
            m_StatParam.SaveAlgParamEx(node);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 加载算法
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bOnLine"></param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // These values are set before base.LoadDHAlgorithm runs, so the base load already has
            // the saved file name, mask and block size.
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, XML_BOOLS, ref m_bools);
            m_StatParam.ReadAlgParamEx(node);
            ObdeVio.ExtFun.GetValue(node, XML_BLOCKSIZE, ref m_nBlockSize);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 拷贝
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone is cast to StatAlgorithm and the statistic settings are copied; the
            // clone keeps the same file name but opens it under strDirectory. PrepareAlgModule
            // runs before CreateOrOpenFile, so the buffers reflect the copied block size and
            // overlap before the file is touched.
            StatAlgorithm algT = (StatAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            algT.m_bools = m_bools;
            algT.m_StatParam = m_StatParam.Clone();

            algT.m_FileName = m_FileName;
            algT.m_FileSuffix = m_FileSuffix;

            algT.m_nBlockSize = m_nBlockSize;

            algT.PrepareAlgModule(false, true);
            algT.CreateOrOpenFile(strDirectory, bNew);

            return algT;
        }

        /// <summary>
        /// 取得某一个统计结果的信号名称
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetTitle(int index)
        {
            // An empty prefix yields names such as _max_value for index 0.
            return GetSignalName("", index);
        }

        /// <summary>
        /// 取得统计结果信号名称
        /// </summary>
        /// <param name="signalname"></param>
        /// <param name="outindex"></param>
        /// <returns></returns>
        private string GetSignalName(string signalname, int outindex)
        {
            //导出时的名称
            string name = "";
            // Index order here is the slot order fuzhi fills and the bit order of m_bools; e.g.
            // source Ch1 with index 8 gives Ch1_effective_value, and an index outside 0 to 10
            // gives Ch1_.
            int index = outindex;
            switch (index)
            {
                case 0:
                    name = "max_value";
                    break;
                case 1:
                    name = "min_value";
                    break;
                case 2:
                    name = "average_value";
                    break;
                case 3:
                    name = "standard_deviation";
                    break;
                case 4:
                    name = "crest_factor";
                    break;
                case 5:
                    name = "form_factor";
                    break;
                case 6:
                    name = "variance";
                    break;
                case 7:
                    name = "peak_to_peak";
                    break;
                case 8:
                    name = "effective_value";
                    break;
                case 9:
                    name = "total_value";
                    break;
                case 10:
                    name = "total_sqrt_value";
                    break;
                default:
                    name = "";
                    break;
            }

            return signalname + "_" + name;
        }

        /// <summary>
        /// 初始化统计信号的属性和Header
        /// </summary>
        /// <param name="signal"></param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            StatSignal statSignal;
            StatAttri attri;
            StatHeader header;

            int tOverlap, tBlockSize;

            // The base initialisation runs first; signals that are not StatSignal get nothing
            // more.
            base.InitAttriAndHeader(signal);
            statSignal = signal as StatSignal;
            if (statSignal == null)
                return;
            attri = statSignal.GetStatAttri();
            header = statSignal.GetStatHeader();

            attri.m_StatAlgParam = m_StatParam.Clone();

            // In spectrum mode block size and overlap follow the first source instead of
            // m_nBlockSize; with no source neither is set here.
            if (m_StatParam.m_nCalType == DH_STAT_TYPE.DH_STAT_SPECTRUM)
            {
                if (SourceSignals.Count != 0)
                {
                    tBlockSize = SourceSignals[0].GetAnalysisBlockSize();
                    tOverlap = SourceSignals[0].GetOverlap();

                    header.m_nOverlap = tOverlap;
                    attri.m_StatAlgParam.m_nOverlap = tOverlap;

                    statSignal.SetAnalysisBlockSize(tBlockSize);
                }
            }
            else
            {
                header.m_nOverlap = m_StatParam.m_nOverlap;
                statSignal.SetAnalysisBlockSize(m_nBlockSize);
            }
            // The header stores the full bit mask, not just this output's bit, so every output
            // header records all enabled statistics.
            header.m_nCalType = m_StatParam.m_nCalType;
            header.m_nInterval = m_StatParam.m_nInterval;
            header.m_bitvalidvalue = m_bools;
        }

        //根据信号类型创建额外输出信号
        private Signal CreateStatSignal(Signal inputSignal, int index = 0)
        {
            // The data type is set first; it is the key GetStatSignalByStatType uses to find the
            // output and the processing loops use to pick its result slot. With a null input, as
            // from CreateSignal, the output keeps its default name and is not initialised from a
            // source.
            StatSignal signal = new StatSignal();
            signal.GetStatAttri().m_nDataType = index;
            if (inputSignal != null)
            {
                signal.ChangeSignalName(GetSignalName(inputSignal.GetName(), index));
                signal.InitSignal(inputSignal);
            }
            InitAttriAndHeader(signal);
            InitSignal(signal);
            AddDesSignal(signal);

            return signal;
        }

        /// <summary>
        /// 改变转速信号
        /// </summary>
        /// <param name="signal"></param>
        public void ChangeRenneliaSignal(Signal signal)
        {
            // The first time-serial source is removed before the new signal is added, so passing
            // null only removes it.
            Signal renneliaSignal = GetRenneliaSignal();
            if (renneliaSignal != null)
            {
                DeleteSourceSignal(renneliaSignal);
            }

            if (signal != null)
            {
                AddSourceSignal(signal);
            }
            return;
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="sourcesignals"></param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            // With no sources the current outputs are returned unchanged; otherwise DelAlgorithm
            // runs before the first one or two sources are attached, and any further ones are
            // ignored.
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return DesSignals;
            }
            DelAlgorithm();
            AddSourceSignal(sourcesignals[0]);
            if (sourcesignals.Length > 1)
            {
                AddSourceSignal(sourcesignals[1]);
            }
            // With two sources the non-time-serial one is processed, and a time-serial one is what
            // GetRenneliaSignal later returns.
            Signal sourcesignal = GetSourceSignal();

            // Spectrum mode creates at most the max, total_value and total_sqrt_value outputs,
            // even when other bits are set.
            if (m_StatParam.m_nCalType == DH_STAT_TYPE.DH_STAT_SPECTRUM)//DH_STAT_SPECTRUM, 频谱分析，只支持峰值，总能量
            {
                if (GetStatType(0))
                    CreateStatSignal(sourcesignal, 0);
                if (GetStatType(9))
                    CreateStatSignal(sourcesignal, 9);
                if (GetStatType(10))
                    CreateStatSignal(sourcesignal, 10);
            }
            else
            {
                //波形分析，最大值，最小值，均方差，有效值，平均值，峰峰值，波峰因素，峰形因数，方差
                if (GetStatType(0))
                    CreateStatSignal(sourcesignal, 0);
                // Outputs are created in this fixed order, so positions in DesSignals do not
                // follow statistic indices; each output's m_nDataType, not its position, selects
                // its slot in m_DataBuf11.
                if (GetStatType(1))
                    CreateStatSignal(sourcesignal, 1);
                if (GetStatType(3))
                    CreateStatSignal(sourcesignal, 3);
                if (GetStatType(8))
                    CreateStatSignal(sourcesignal, 8);
                if (GetStatType(2))
                    CreateStatSignal(sourcesignal, 2);
                if (GetStatType(7))
                    CreateStatSignal(sourcesignal, 7);
                if (GetStatType(4))
                    CreateStatSignal(sourcesignal, 4);
                if (GetStatType(5))
                    CreateStatSignal(sourcesignal, 5);
                if (GetStatType(6))
                    CreateStatSignal(sourcesignal, 6);
            }

            // Buffers are prepared only after all outputs exist, because PrepareAlgModule reads
            // DesSignals[0] for the section length; offline, the file is then created for the new
            // outputs.
            PrepareAlgModule(false, true);
            if (m_IsOnLineStatus == false) //非在线状态
            {
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }

            return DesSignals;
        }

        /// <summary>
        /// 停止采集时的处理数据
        /// </summary>
        public override void StopSample()
        {
            // The algorithm that owns the file gets its final header, with flag 1, and its file
            // length adjusted before the base stop runs; CreateOrOpenFile writes the first header
            // with flag 0.
            StatAlgorithm alg = GetSaveDataAlgorithm(false) as StatAlgorithm;
            if (alg != null)
            {
                alg.SaveFileHeader(1);
                alg.m_DataOperator.ModifyFileLength();
            }
            base.StopSample();
        }

        /// <summary>
        /// 取得文件组件个数，返回1，覆盖算法类中重复的方法
        /// </summary>
        /// <returns></returns>
        public override int GetFileOperatorCount()
        {
            // One data operator serves all outputs, since CreateOrOpenFile hands the same operator
            // to each of them.
            return 1;
        }

        /// <summary>
        /// 保存文件头
        /// </summary>
        /// <param name="bCorectSaveFlag"></param>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            StatSignal signal;
            byte[] headerbytes;
            byte[] headbuffer;
            FileHeadInfo fileHeadInfo;

            // Only the header of the first StatSignal is written, once, after a FileHeadInfo block
            // at offset 0; ReadFileHeader later applies that one header to every output.
            if (m_DataOperator == null)
            {
                return;
            }
            if (DesSignals == null || DesSignals.Count == 0)
            {
                return;
            }
            signal = null;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (!(DesSignals[i] is StatSignal))
                    continue;
                signal = DesSignals[i] as StatSignal;
                if (signal != null)
                    break;
            }

            fileHeadInfo = new FileHeadInfo();
            // Nothing is written when that output does not store data.
            if (!signal.IsStoreData())
                return;
            // The header size is the marshalled size of the output's header type, so that type's
            // layout fixes the file format.
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);

            // 写入文件头
            headerbytes = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            m_DataOperator.WriteHeadData(0, headerbytes, 0, headerbytes.Length);

            headbuffer = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            // The signal header starts right after the serialised FileHeadInfo bytes.
            m_DataOperator.WriteHeadData(headerbytes.Length, headbuffer, 0, headbuffer.Length);
        }

        // 读取文件头
        private void ReadFileHeader()
        {
            Signal signal;
            byte[] datas;
            byte[] fileHeadInfoBytes;
            FileHeadInfo fileHeadInfo;
            SignalHeader header;
            int nLen;
            int FilehSize;

            // Reads FileHeadInfo, checks its length and flag, then reads the signal header at the
            // offset FileHeadInfo reports; a short read or bad flag returns and leaves the
            // existing headers untouched.
            if (DesSignals == null) return;
            if (DesSignals.Count == 0) return;
            signal = DesSignals[0];
            fileHeadInfo = new FileHeadInfo();
            FilehSize = Marshal.SizeOf(typeof(FileHeadInfo));
            //原头部信息
            fileHeadInfoBytes = new byte[FilehSize];
            nLen = m_DataOperator.ReadHeadData(fileHeadInfoBytes, 0, fileHeadInfoBytes.Length);
            if (nLen != FilehSize)
                return;
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(fileHeadInfoBytes, 0, fileHeadInfoBytes.Length, fileHeadInfo.GetType()) as FileHeadInfo;
            if (fileHeadInfo == null)
                return;
            if (!fileHeadInfo.IsFlagCorrect())
                return;
            //信号头信息
            datas = new byte[fileHeadInfo.GetSignalHeaderSize()];
            nLen = m_DataOperator.ReadHeadData(datas, fileHeadInfo.GetHeadInfoSize(), datas.Length);
            if (nLen != datas.Length)
                return;

            // One header object, typed from DesSignals[0], is set on every output.
            header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(datas, 0, datas.Length, signal.GetHeaderType());
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetHeader(header);
            }
        }

        //创建算法时，创建数据缓冲区文件
        //谨慎更改其中代码
        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            // Online status, no outputs, or no storing output all return before the file is
            // opened, so in those cases outputs receive no data operator from here.
            if (m_IsOnLineStatus)
                return;
            if (base.DesSignals == null)
                return;
            if (base.DesSignals.Count == 0)
                return;
            if (IsStore())
            {
                // MAX_STAT_COUNT is passed because every record written by SaveData holds the
                // whole 11-value result array, whichever statistics are enabled.
                m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), MAX_STAT_COUNT, 0);
            }
            else
            {
                return;
            }

            m_DataOperator.OpenFile(strDir, m_FileName, m_FileSuffix, bCreate, false, true);

            // An existing file has its header read back into the outputs; a new one gets an
            // initial header with flag 0.
            if (!bCreate)
            {
                ReadFileHeader();
            }
            else
            {
                SaveFileHeader(0);
            }

            // Null entries are skipped; all other outputs share this one operator.
            foreach (Signal s in DesSignals)
            {
                if (s == null)
                    continue;
                s.SetDataOperator(m_DataOperator);
            }
        }

        #region 处理数据
        /// <summary>
        /// 创建信号
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public override Signal CreateSignal(int _type)
        {
            //创建统计信号
            if (_type != SIGNAL_TYPE.SIGNAL_TYPE_STAT)
                return null;
            // Other signal types yield null; an output made here has data type 0 and no source, so
            // it keeps its default name.
            return CreateStatSignal(null);
        }

        /// <summary>
        /// Opens the fast-save mapping on the algorithm that owns the file, then resets all
        /// processing state: the spectrum index to -1, the overlap buffer, the sections and the
        /// stat picker.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            StatAlgorithm alg = GetSaveDataAlgorithm(false) as StatAlgorithm;
            if (alg != null)
            {
                alg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }

            m_nLastProcessBlockIndex = -1;
            m_averagefftwrap.ReSet();
            m_stat_section.Reset();
            m_stat_section.SetAnalysisSize(m_nBlockSize);

            if (DesSignals.Count > 0)
            {
                // Section length in samples is sample frequency times interval, e.g. 1000 Hz with
                // interval 2 gives 2000; it is set only when an output exists to supply the
                // frequency.
                m_stat_section.SetIntervalCount((int)(DesSignals[0].GetSampleFreq() * m_StatParam.m_nInterval));
            }

            ResetProcessStat();
        }

        /// <summary>
        /// Only calculation type 1 passes the interval as the time; every other type passes 0.
        /// </summary>
        private void  ResetProcessStat()
        {
            float time = 0;

            m_ProcessStat.Reset();

            if (m_StatParam.m_nCalType == 1)
            {
                time = m_StatParam.m_nInterval;
            }

            m_ProcessStat.SetParam(GetSecond(), m_StatParam.m_nOverlap, time);
        }

        /// <summary>
        /// 取得统计时间
        /// </summary>
        /// <returns></returns>
        public double GetSecond()
        {
            return m_StatParam.m_Second;
        }

        /// <summary>
        /// The third SetWrapInfo argument is 10 online and 0 offline, and the buffer is cleared
        /// right after it is configured.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            if (m_IsOnLineStatus)
            {
                m_averagefftwrap.SetWrapInfo(m_nBlockSize, m_StatParam.m_nOverlap, 10);
            }
            else
            {
                m_averagefftwrap.SetWrapInfo(m_nBlockSize, m_StatParam.m_nOverlap, 0);
            }

            m_averagefftwrap.ReSet();
            m_stat_section.Reset();
            m_stat_section.SetAnalysisSize(m_nBlockSize);
            if (DesSignals.Count > 0)
            {
                m_stat_section.SetIntervalCount((int)(DesSignals[0].GetSampleFreq() * m_StatParam.m_nInterval));
            }

            ResetProcessStat();

            switch (m_StatParam.m_nCalType)
            {
                // Both time-domain types take their flags straight from the mask; bit 9 is not
                // mapped because slot 9 comes from m_CalTotalValue, and bit 10 drives
                // m_bValueTotalEU.
                case 0:
                case 1:
                {
                    m_CalStatInfo.m_bValueMax = GetStatType(0);
                    m_CalStatInfo.m_bValueMin = GetStatType(1);
                    m_CalStatInfo.m_bValueAve = GetStatType(2);
                    m_CalStatInfo.m_bValueVir = GetStatType(3);
                    m_CalStatInfo.m_bValueDifferent = GetStatType(6);
                    m_CalStatInfo.m_bValuePSP = GetStatType(7);
                    m_CalStatInfo.m_bValueCrest = GetStatType(4);
                    m_CalStatInfo.m_bValueForm = GetStatType(5);
                    m_CalStatInfo.m_bValueVir1 = GetStatType(8);
                    m_CalStatInfo.m_bValueTotalEU = GetStatType(10);
                    break;
                }
                // Spectrum mode keeps only max and min from the mask and turns every other flag
                // off.
                case DH_STAT_TYPE.DH_STAT_SPECTRUM:
                {
                    // 频谱分析
                    m_CalStatInfo.m_bValueMax = GetStatType(0);
                    m_CalStatInfo.m_bValueMin = GetStatType(1);
                    m_CalStatInfo.m_bValueAve = false;
                    m_CalStatInfo.m_bValueVir = false;
                    m_CalStatInfo.m_bValueDifferent = false;
                    m_CalStatInfo.m_bValuePSP = false;
                    m_CalStatInfo.m_bValueCrest = false;
                    m_CalStatInfo.m_bValueForm = false;
                    m_CalStatInfo.m_bValueVir1 = false;
                    m_CalStatInfo.m_bValueTotalEU = false;
                    break;
                }
            }

            // Called for every type, but it returns at once outside spectrum mode.
            InitSpetrumCalTotal();

            // Stored records are cleared only when the caller asks; base.PrepareAlgModule runs
            // last.
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }

            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// 初始化频谱计算的总能量
        /// </summary>
        protected void InitSpetrumCalTotal()
        {
            // Only source types 11 and 12 enable the EU total and read SpectrumType; any source
            // with a WinType parameter supplies the window, and missing parameters leave 0.
            bool bValueTotalEU;
            int spectrumType;
            int winType;

            object retValue;

            // 只有频谱分析才会出现总能量的处理
            if (m_StatParam.m_nCalType != DH_STAT_TYPE.DH_STAT_SPECTRUM)
                return;
            if (SourceSignals.Count == 0)
                return;

            bValueTotalEU = false;
            spectrumType = 0;
            winType = 0;

            switch (SourceSignals[0].GetSignalType())
            {
                case 11:
                case 12:
                    bValueTotalEU = true;
                    if (SourceSignals[0].GetParamValue("SpectrumType", null, out retValue))
                    {
                        spectrumType = (int)retValue;
                    }
                    if (SourceSignals[0].GetParamValue("WinType", null, out retValue))
                    {
                        winType = (int)retValue;
                    }
                    break;
                default:
                    if (SourceSignals[0].GetParamValue("WinType", null, out retValue))
                    {
                        winType = (int)retValue;
                    }
                    break;
            }

            m_CalTotalValue.Init(bValueTotalEU, spectrumType, winType);
        }
        //是否需要存储文件
        private bool IsStore()
        {
            // True as soon as one output stores data; with no outputs it is false.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Writes go through the data operator of the StatAlgorithm returned by
        /// GetSaveDataAlgorithm(false); if that lookup gives null or another type, nothing is
        /// written and 0 is returned.
        /// </summary>
        public long SaveData(int nBlockIndex, int nPerChnCount, byte[] buffer)
        {
            StatAlgorithm algorithm = GetSaveDataAlgorithm(false) as StatAlgorithm;
            if (algorithm == null)
                return 0;
            return algorithm.m_DataOperator.SaveStatData(nBlockIndex, nPerChnCount, buffer);
        }

        //返回一个信号用于处理数据
        private Signal GetSourceSignal()
        {
            // A single source is returned even if it is time-serial; with several, the first
            // non-time-serial one is chosen, and null results when all are time-serial.
            if (SourceSignals.Count == 1)
            {
                return SourceSignals[0];
            }
            for (int i = 0; i < SourceSignals.Count; i++)
            {
                if (SourceSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TIME_SERIAL)
                {
                    continue;
                }
                return SourceSignals[i];
            }

            return null;
        }

        /// <summary>
        /// 取得转速信号
        /// </summary>
        /// <returns></returns>
        public Signal GetRenneliaSignal()
        {
            // Returns the first time-serial source, or null; with a single time-serial source this
            // is the same signal GetSourceSignal returns.
            for (int i = 0; i < SourceSignals.Count; i++)
            {
                if (SourceSignals[i].GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_TIME_SERIAL)
                {
                    continue;
                }
                return SourceSignals[i];
            }
            return null;
        }

        /// <summary>
        /// 更新数据源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Nothing happens without a source or when no output is on, and changes on time-serial
            // sources are ignored, so a rennelia update never starts a calculation by itself.
            if (!IsExistSourceSignal())
            {
                return;
            }
            if (IsExistStatusOn() == false)
                return;
            //时域原始数据的变化不做统计
            if (args.datachangesignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TIME_SERIAL)
                return;

            try{
                Signal sourcesignal = GetSourceSignal();
                bool re = false;
                // Types 0 and 1 send sources of data type 2 to DealStat and others to the block or
                // section path; spectrum mode always uses DealSpectrum, and any other type leaves
                // re false.
                switch (m_StatParam.m_nCalType)
                {
                    case 0:
                        if (sourcesignal.GetDataType() == 2)
                            re = DealStat(sourcesignal); //处理统计信号的数据
                        else
                            re = DealRealTime_TimeSerial(sourcesignal); //监测分析，处理原始数据
                        break;
                    case 1:
                        if (sourcesignal.GetDataType() == 2)
                            re = DealStat(sourcesignal); //处理统计信号的数据
                        else
                            re = DealSection_TimeSerial(sourcesignal); //分区统计
                        break;
                    case DH_STAT_TYPE.DH_STAT_SPECTRUM:
                        re = DealSpectrum(sourcesignal); //频谱分析，相关数据的统计
                        break;
                }

                // Change events and the group export happen only when a path reports at least one
                // processed block or section.
                if (re == false)
                    return;

                foreach (Signal s in DesSignals)
                {
                    s.FireDataChangedEvent(false);
                }

                //导出计算结果
                ExportTotalValue();
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so a failing update ends that round
                // without reaching the caller.
                ObdeVio.Utility.WriteLog(e.Message + e.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        //实时统计
        private bool DealRealTime_TimeSerial(Signal sourcesignal)
        {
            float[] dataBufferF = null;
            int macchn = 0;
            bool re = false;
            bool bProcessed = false;
            bool re2;
            List<DATAPOS> datapos;
            int nOutCount;
            int nBlockIndex;
            int nXDataIndex;

            // GetProcessData fills one buffer with the new samples and lists each run's absolute
            // position and length; false means there is nothing to process.
            re = m_ProcessData.GetProcessData(sourcesignal, ref dataBufferF, 0, out macchn, out datapos, out re2, false);
            if (re == false)
                return false;

            // The end of the last run, e.g. a run at 4096 with 512 samples gives 4608, is passed
            // to SetPosCount for this channel.
            long totaldatalength = (datapos[datapos.Count - 1].nTotalDataPos + datapos[datapos.Count - 1].nPerDataCount);
            m_ProcessData.SetPosCount(macchn, totaldatalength);

            // index is where each run begins inside dataBufferF, since the runs are packed back to
            // back.
            int index = 0;
            for (int j = 0; j < datapos.Count; ++j)
            {
                // FillData returns how many complete, possibly overlapping blocks are ready; zero
                // means the samples were only buffered.
                nOutCount = m_averagefftwrap.FillData(datapos[j].nTotalDataPos, dataBufferF, (int)datapos[j].nPerDataCount, index);
                index += (int)datapos[j].nPerDataCount;
                if (nOutCount == 0)
                    continue;

                // Ready blocks are numbered consecutively from GetStartBlockIndex.
                nBlockIndex = m_averagefftwrap.GetStartBlockIndex();
                List<float[]> fftdata = m_averagefftwrap.GetProcessBlockData();
                bProcessed = true;
                for (int k = 0; k < nOutCount; k++, nBlockIndex++)
                {
                    float[] data = fftdata[k];
                    // Statistics cover the whole block, indices 0 to m_nBlockSize - 1, and fuzhi
                    // copies every result into the 11 slots.
                    m_CalStatInfo.CalStat(0, m_nBlockSize - 1, data);
                    fuzhi();

                    nXDataIndex = nBlockIndex;
                    for (int i = 0; i < DesSignals.Count; i++)
                    {
                        StatSignal stat = (StatSignal)DesSignals[i];
                        StatAttri attri = stat.GetStatAttri();

                        float[] xData = null;
                        stat.GetXData(nBlockIndex, 1, ref xData);
                        // Each output maps the block index to its own buffer position and stores
                        // the value in the slot named by its data type.
                        nXDataIndex = stat.GetCurrentIndexBaseBlockIndex(macchn, nBlockIndex);
                        DesSignals[i].SaveStatDataToBuffer(macchn,
                            nXDataIndex,
                            m_DataBuf11[attri.m_nDataType],
                            xData[0],
                            null,
                            false);

                        // The export writes Stat.ini once per output and block, so the file holds
                        // the most recent values.
                        if (StatFileHelper.IsExportStatValue)
                        {
                            ExportStatValue(DesSignals[i], m_DataBuf11, xData[0]);
                        }
                    }

                    // SaveData uses nXDataIndex from the last output in the loop, or the block
                    // index when there are no outputs.
                    if (IsStore())
                    {
                        byte[] buffer = ConvertfloatTobyte(m_DataBuf11, m_DataBuf11.Length, 0);
                        SaveData(nXDataIndex, 1, buffer);
                    }
                }
            }
            return bProcessed;
        }
        //分区统计
        private bool DealSection_TimeSerial(Signal sourcesignal)
        {
            bool re = false;
            float[] dataBufferF = null;
            int macchn;
            List<DATAPOS> datapos;
            bool re2;
            int index = 0;
            int bIndex;
            int nXDataIndex;

            // Same buffer handling as DealRealTime_TimeSerial, but runs go into the section
            // collector, which reports finished sections through DataOutCount.
            if (m_ProcessData.GetProcessData(sourcesignal, ref dataBufferF, 0, out macchn, out datapos, out re2, false) == false)
                return false;

            long totaldatalength = (datapos[datapos.Count - 1].nTotalDataPos + datapos[datapos.Count - 1].nPerDataCount);
            m_ProcessData.SetPosCount(macchn, totaldatalength);

            for (int j = 0; j < datapos.Count; j++)
            {
                m_stat_section.FillData(macchn, datapos[j].nTotalDataPos, dataBufferF, (int)datapos[j].nPerDataCount, index);
                index += (int)datapos[j].nPerDataCount;
                if (m_stat_section.DataOutCount == 0)
                    continue;

                re = true;
                for (int k = 0; k < m_stat_section.DataOutCount; k++)
                {
                    // The output index is the section's start sample divided by the interval
                    // length, e.g. start 6000 with 2000 samples per interval gives 3.
                    bIndex = (int)(m_stat_section.lsStartPos[k] / m_stat_section.GetIntervalCount());

                    System.Diagnostics.Trace.WriteLine("Pos " + m_stat_section.lsStartPos[k] + " nBlockIndex " + bIndex);

                    // Statistics cover the first m_nBlockSize values of each finished section.
                    m_CalStatInfo.CalStat(0, m_nBlockSize - 1, m_stat_section.m_lsoutdata[k]);
                    fuzhi();

                    nXDataIndex = bIndex;
                    for (int i = 0; i < DesSignals.Count; i++)
                    {
                        StatSignal stat = (StatSignal)DesSignals[i];
                        StatAttri attri = stat.GetStatAttri();

                        float[] xData = null;
                        stat.GetXData(bIndex, 1, ref xData);
                        nXDataIndex = stat.GetCurrentIndexBaseBlockIndex(macchn, bIndex);
                        DesSignals[i].SaveStatDataToBuffer(0,
                            nXDataIndex,
                            m_DataBuf11[attri.m_nDataType],
                            xData[0],
                            null,
                            false);
                    }

                    if (IsStore())
                    {
                        byte[] buffer = ConvertfloatTobyte(m_DataBuf11, m_DataBuf11.Length, 0);
                        SaveData(nXDataIndex, 1, buffer);
                    }
                }
            }
            return re;
        }

        //统计处理
        private bool DealStat(Signal sourcesignal)
        {
            List<statData> datapos;
            int nInstantIndex;
            int nBlockIndex;
            int nXDataIndex;

            // The picker returns ready groups of already statistical data; null or empty means
            // nothing to do.
            datapos = m_ProcessStat.GetProcessData(sourcesignal);

            if (datapos == null)
            {
                return false;
            }
            if (datapos.Count == 0)
            {
                return false;
            }

            // One buffer index from the source is used for every group in this call.
            nInstantIndex = sourcesignal.GetBufferIntantIndex();

            for (int l = 0; l < datapos.Count; l++)
            {
                float[] dataBufferF = datapos[l].Data.ToArray();
                // Unlike the block paths, each group is measured over its own full length.
                m_CalStatInfo.CalStat(0, dataBufferF.Length - 1, dataBufferF);
                fuzhi();

                nBlockIndex = datapos[l].BlockIndex;
                nXDataIndex = nBlockIndex;

                for (int i = 0; i < DesSignals.Count; i++)
                {
                    StatSignal stat = (StatSignal)DesSignals[i];
                    StatAttri attri = stat.GetStatAttri();

                    float[] xData = null;
                    stat.GetXData(nBlockIndex, 1, ref xData);
                    nXDataIndex = stat.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                    DesSignals[i].SaveStatDataToBuffer(nInstantIndex,
                        nXDataIndex,
                        m_DataBuf11[attri.m_nDataType],
                        xData[0],
                        null,
                        false);
                }

                if (IsStore())
                {
                    byte[] buffer = ConvertfloatTobyte(m_DataBuf11, m_DataBuf11.Length, 0);
                    SaveData(nXDataIndex, 1, buffer);
                }
            }
            return true;
        }

        //统计频谱相关数据的运算
        private bool DealSpectrum(Signal sourcesignal)
        {
            bool re = false;
            float sampleFreq;
            int nMaxBlockIndex;
            int nBlockSize;
            int nMacChn = 0;
            int freqCount;
            int startRank;
            int endRank;
            float startFreq;
            float endFreq;
            Signal renneliaSignal;
            int nLastBlockIndex;
            bool isSpectrum;
            bool isRenneliaData;
            bool isFindRank;
            float blockTime;
            long processPos;
            float rotateFreq;
            float[] renneliaData;
            float[] renneliaXData;

            float[] dataBufferF = null;
            float[] dataXBufferF = null;

            sampleFreq = sourcesignal.GetSampleFreq();
            nMaxBlockIndex = sourcesignal.GetBufferMaxBlockIndex();
            nBlockSize = sourcesignal.GetBlockBufferBlockSize();
            // Number of usable spectral lines, e.g. a 1024-point block gives (int)(400.0) + 1 =
            // 401.
            freqCount = (int)(nBlockSize / 2.56) + 1;

            // If the source buffer now ends below the remembered index, processing resumes from
            // its last block.
            if (m_nLastProcessBlockIndex > nMaxBlockIndex)
                m_nLastProcessBlockIndex = nMaxBlockIndex - 1;
            // Online, only the newest block is processed; older unprocessed blocks are passed
            // over.
            if (m_IsOnLineStatus)
            {
                //在线只取最后一个块中的数据
                m_nLastProcessBlockIndex = nMaxBlockIndex - 1;
            }

            //频率范围
            startRank = 0;
            endRank = freqCount - 1;
            if (m_StatParam.m_bFreqRank)
            {
                startFreq = m_StatParam.m_fltStartFreq;
                endFreq = m_StatParam.m_fltEndFreq;
                startRank = (int)(startFreq / sampleFreq * nBlockSize);
                endRank = (int)(endFreq / sampleFreq * nBlockSize) + 1;
                if (startRank < 0 || startRank > freqCount - 1)
                    startRank = 0;
                if (endRank < startRank || endRank > freqCount - 1 || endRank < 0)
                    endRank = freqCount - 1;
            }

            renneliaSignal = GetRenneliaSignal();
            nLastBlockIndex = 0;

            //去处理还没有解析的数据 一直从上次解析的块到这次的块
            for (int j = m_nLastProcessBlockIndex + 1; j <= nMaxBlockIndex; j++)
            {
                dataBufferF = null;
                dataXBufferF = null;
                // Blocks that read back no data are skipped and do not count as processed.
                if (sourcesignal.ReadBlockDataFromBuffer(j, 0, nBlockSize, ref dataBufferF, ref dataXBufferF) == 0)
                    continue;

                isSpectrum = false;
                // Octave-type sources are handled as finished spectra: no rennelia band search,
                // max taken over the lines, and total from the last value.
                if (m_StatParam.m_nCalType == DH_STAT_TYPE.DH_STAT_SPECTRUM && SourceSignals.Count != 0)
                {
                    if (SourceSignals[0].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE || SourceSignals[0].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE_SOUND)
                    {
                        isSpectrum = true;
                    }
                }

                isRenneliaData = false;
                isFindRank = false;
                if (!isSpectrum && renneliaSignal != null)
                {
                    // The block's time offset from block 0 is used to find the matching sample in
                    // the rennelia series. This assumes both signals start at the same time.
                    blockTime = sourcesignal.GetBlockDataTime(j) - sourcesignal.GetBlockDataTime(0);
                    if (renneliaSignal.IsTimeSerial())
                    {
                        isRenneliaData = true;
                        // The rennelia sample taken lies at the block's elapsed time, e.g. 2.5 s
                        // at 100 Hz gives position 250.
                        processPos = (long)(blockTime * renneliaSignal.GetSampleFreq());
                        renneliaData = null;
                        renneliaXData = null;
                        // A failed rennelia read leaves the whole block loop; offline, the
                        // remembered index then stops at the last processed block, so the
                        // remaining blocks are tried on the next update.
                        if (renneliaSignal.ReadSerialDataFromBuffer(nMacChn, processPos, 1, ref renneliaData, ref renneliaXData, false) != 1)
                            break;

                        //转速对应的频率，取前后5个谱线
                        rotateFreq = renneliaData[0] * m_StatParam.m_OctCount / 60f;
                        for (int k = 0; k < freqCount - 1; k++)
                        {
                            if (dataXBufferF[k] >= rotateFreq)
                            {
                                isFindRank = true;
                                startRank = k - 5;
                                endRank = k + 5;
                                if (startRank < 0)
                                    startRank = 0;
                                if (endRank >= freqCount)
                                    endRank = freqCount - 1;
                                break;
                            }
                        }
                    }
                }

                // Every block with data counts as processed, even without a rennelia match.
                re = true;
                nLastBlockIndex = j;

                //总值
                if (GetStatType(9))
                {
                    // The total calculator is re-initialised from the source parameters before
                    // each block's total.
                    InitSpetrumCalTotal();
                    if (isSpectrum)
                    {
                        m_CalTotalValue.m_fltTotalValue = dataBufferF[dataBufferF.Length - 1];//总能量是频谱分析的最后一个点
                    }
                    else
                    {
                        m_CalTotalValue.Cal(startRank, endRank, dataBufferF, false, 20 * 1e-6, 1);
                    }
                }

                if (isSpectrum)
                {
                    // For octave sources only the maximum is computed, over all lines except the
                    // last two and inside the start and end frequency when a band is set; the
                    // other result fields keep their earlier values.
                    m_CalStatInfo.m_fltValueMax = 0;
                    for (int m = 0; m < dataXBufferF.Length - 2; m++)
                    {
                        if (m_StatParam.m_bFreqRank)
                        {
                            if (dataXBufferF[m] >= m_StatParam.m_fltStartFreq
                                && dataXBufferF[m] <= m_StatParam.m_fltEndFreq
                                && dataBufferF[m] > m_CalStatInfo.m_fltValueMax)
                                m_CalStatInfo.m_fltValueMax = dataBufferF[m];
                        }
                        else if (dataBufferF[m] > m_CalStatInfo.m_fltValueMax)
                        {
                            m_CalStatInfo.m_fltValueMax = dataBufferF[m];
                        }
                    }
                }
                else
                {
                    // Other sources get full statistics over the chosen line range.
                    m_CalStatInfo.CalStat(startRank, endRank, dataBufferF);
                    // If a rennelia signal is present but the order frequency lies beyond the
                    // spectrum, max and total are forced to 0. This keeps the previous block's
                    // order values from being reported.
                    if (isRenneliaData && !isFindRank)
                    {
                        m_CalStatInfo.m_fltValueMax = 0;
                        m_CalTotalValue.m_fltTotalValue = 0;
                    }
                }

                fuzhi();

                for (int i = 0; i < DesSignals.Count; i++)
                {
                    StatSignal stat = (StatSignal)DesSignals[i];
                    StatAttri attri = stat.GetStatAttri();

                    float[] xData = null;
                    stat.GetXData(nMaxBlockIndex, 1, ref xData);
                    // Results are stored at block number j itself, with no per-output index
                    // mapping as in the other paths.
                    DesSignals[i].SaveStatDataToBuffer(nMacChn,
                        j,
                        m_DataBuf11[attri.m_nDataType],
                        xData[0],
                        null,
                        false);
                }

                if (IsStore())
                {
                    byte[] buffer = ConvertfloatTobyte(m_DataBuf11, m_DataBuf11.Length, 0);
                    SaveData(j, 1, buffer);
                }
            }

            // The remembered index moves only when a block was processed, so a call with no usable
            // blocks is retried from the same point.
            if (re)
            {
                m_nLastProcessBlockIndex = nLastBlockIndex;
            }
            return re;
        }

        //统计计算的方法
        private void ExportTotalValue()
        {
            // Delegates to the parent group when it is a StatGroup; otherwise nothing is exported.
            StatGroup group;
            if (m_ParentGroup == null)
                return;
            group = m_ParentGroup as StatGroup;
            if (group == null)
                return;
            group.ExportTotalValue();
        }

        /// <summary>
        /// 取得每次所占用的缓冲大小
        /// </summary>
        /// <param name="nTmpBufferSize"></param>
        /// <returns></returns>
        public override int NeedOneBlockBufferSize(ref int nTmpBufferSize)
        {
            // Adds m_nBlockSize * 4 * 2, e.g. 8192 for 1024, to the shared temporary size before
            // the base adds its own share and returns the resample size.
            nTmpBufferSize += m_nBlockSize * 4 * 2;
            int nResampleBufferSize = base.NeedOneBlockBufferSize(ref nTmpBufferSize);
            return nResampleBufferSize;
        }

        //统计结果复制到结果数组
        private void fuzhi()
        {
            // Copies every result, enabled or not, in the slot order used by GetSignalName and the
            // mask; slot 9 comes from the total calculator and slot 10 from m_fltValueTotalEU.
            m_DataBuf11[0] = m_CalStatInfo.m_fltValueMax;
            m_DataBuf11[1] = m_CalStatInfo.m_fltValueMin;
            m_DataBuf11[2] = m_CalStatInfo.m_fltValueAve;
            m_DataBuf11[3] = m_CalStatInfo.m_fltValueVir;
            m_DataBuf11[4] = m_CalStatInfo.m_fltValueCrest;
            m_DataBuf11[5] = m_CalStatInfo.m_fltValueForm;
            m_DataBuf11[6] = m_CalStatInfo.m_fltValueDifferent;
            m_DataBuf11[7] = m_CalStatInfo.m_fltValuePSP;
            m_DataBuf11[8] = m_CalStatInfo.m_fltValueVir1;
            m_DataBuf11[9] = m_CalTotalValue.m_fltTotalValue;
            m_DataBuf11[10] = m_CalStatInfo.m_fltValueTotalEU;
        }

        #endregion

        /// <summary>
        /// 触发信号改变事件，更新计算块大小或重叠率
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void signal_EventAnalysisBlockSizeChanged(object sender, SignalEventArgs e)
        {
            // Only changes on one of this algorithm's sources matter, and only in spectrum mode,
            // where the outputs take the first source's block size and overlap; both setters also
            // reset the signal files.
            if (IsExistSourceSignal(e.datachangesignal) == false)
            {
                return;
            }
            if (m_StatParam.m_nCalType == DH_STAT_TYPE.DH_STAT_SPECTRUM)
            {
                //统计类型为频谱分析
                //那么直接使用频谱分析块的大小和overlap，无需设定
                SetAnalysisBlockSize(SourceSignals[0].GetAnalysisBlockSize());
                SetOverlap(SourceSignals[0].GetOverlap());
                return;
            }
        }

        public override void CloseFile()
        {
            // The base closes first, then the shared data operator.
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }

        #region 暂不使用
        /// <summary>
        /// 设置FreqRange
        /// </summary>
        /// <param name="isHaveFreqRange"></param>
        public void SetFreqRange(bool isHaveFreqRange)
        {
            StatAttri attri;

            // Only the flag changes; unlike most setters here it touches no header and does not
            // call AllParamSignalFileReset.
            m_StatParam.m_bFreqRank = isHaveFreqRange;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                attri = DesSignals[i].GetAttri() as StatAttri;
                if (attri != null)
                {
                    attri.m_StatAlgParam.m_bFreqRank = isHaveFreqRange;
                }
            }
        }

        /// <summary>
        /// 参数更改
        /// </summary>
        /// <param name="dataType"></param>
        public void SetDataType(DataType dataType)
        {
            // Like SetFreqRange, this updates attributes and parameters only, with no file reset.
            StatAttri attri;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                attri = DesSignals[i].GetAttri() as StatAttri;
                if (attri != null)
                {
                    attri.m_StatAlgParam.m_DataType = dataType;
                }
            }

            m_StatParam.m_DataType = dataType;
        }

        /// <summary>
        /// 设置统计的截止时间
        /// </summary>
        /// <param name="second"></param>
        public void SetSecond(double second)
        {
            // The seconds value also feeds ResetProcessStat and, in Second data mode, the block
            // size computed when the sample frequency changes.
            StatAttri attri;

            for (int i = 0; i < DesSignals.Count; i++)
            {
                attri = DesSignals[i].GetAttri() as StatAttri;
                if (attri != null)
                {
                    attri.m_StatAlgParam.m_Second = second;
                }
            }

            m_StatParam.m_Second = second;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置频率范围的截止值
        /// </summary>
        /// <param name="flt"></param>
        public void SetEndFreq(float flt)
        {
            // DealSpectrum turns this frequency into a line number only when m_bFreqRank is set.
            StatAttri attri;

            for (int i = 0; i < DesSignals.Count; i++)
            {
                attri = DesSignals[i].GetAttri() as StatAttri;
                if (attri != null)
                {
                    attri.m_StatAlgParam.m_fltEndFreq = flt;
                }
            }

            m_StatParam.m_fltEndFreq = flt;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置频率范围的初始值
        /// </summary>
        /// <param name="flt"></param>
        public void SetStartFreq(float flt)
        {
            StatAttri attri;

            for (int i = 0; i < DesSignals.Count; i++)
            {
                attri = DesSignals[i].GetAttri() as StatAttri;
                if (attri != null)
                {
                    attri.m_StatAlgParam.m_fltStartFreq = flt;
                }
            }

            m_StatParam.m_fltStartFreq = flt;
            AllParamSignalFileReset();
        }
        #endregion

        /// <summary>
        /// 采样设置改变时，更改计算统计的秒数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        protected override void processSampleFreqChangedEvent(object sender, SignalEventArgs arg)
        {
            //统计在整秒模式下，改变参数
            int sec = 0;
            StatGroup group;
            // Applies only in Second data mode with a parent group: samples per block is sample
            // frequency times seconds, e.g. 1000 Hz and 0.5 s give 500, and a negative result
            // becomes 1.
            if ((m_ParentGroup != null) &&
                (m_StatParam.m_DataType == DataType.Second))
            {
                sec = (int)(arg.datachangesignal.GetSampleFreq() * GetSecond());
                if (sec < 0)
                    sec = 1;

                group = m_ParentGroup as StatGroup;
                group.SetAnalysisBlockSize(sec); //sec是一个块时间长度里面样本数
            }
            base.processSampleFreqChangedEvent(sender, arg);
        }

        /// <summary>
        /// 取得必须的最小缓冲大小
        /// </summary>
        /// <param name="nBlockSize"></param>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            // Raises the caller's requirement to at least one analysis block; a larger request is
            // left as it is.
            if (nBlockSize < m_nBlockSize)
                nBlockSize = m_nBlockSize;
        }

        /// <summary>
        /// 取得统计值
        /// </summary>
        /// <returns></returns>
        public string GetTotalValue()
        {
            string strRet = "";
            int nDataType;
            int i;
            StatSignal signal;

            // Finds the first output with data type 9 and returns its name and the current slot 9
            // value joined by a colon, e.g. Ch1_total_value:12.5; with no such output the result
            // is empty.
            if (DesSignals != null && DesSignals.Count > 0)
            {
                for (i = 0; i < DesSignals.Count; i++)
                {
                    signal = DesSignals[i] as StatSignal;
                    if (signal == null)
                        continue;
                    nDataType = signal.GetStatAttri().m_nDataType;
                    if (nDataType != 9) //总能量
                        continue;
                    strRet = signal.GetName() + ":" + m_DataBuf11[9].ToString();
                    break;
                }
            }
            return strRet;
        }

        //导出统计结果数值
        private void ExportStatValue(Signal signal, float[] DataBuffer, float xPos)
        {
            ObdeVio.CommonIniFile inifile;
            string sFileName;
            string sDirectory;
            string sSection;

            // The export directory is read from param.ini in the configuration directory, with a
            // default when the key is missing, and is created if it does not exist.
            sFileName = Path.Combine(ObdeVio.Utility.CfgDir, "param.ini");
            inifile = new ObdeVio.CommonIniFile(sFileName);
            sDirectory = inifile.ReadString("Param", "ExportDirectory", "D:\\");

            if (!Directory.Exists(sDirectory))
            {
                Directory.CreateDirectory(sDirectory);
            }
            sFileName = Path.Combine(sDirectory, "Stat.ini");
            inifile = new ObdeVio.CommonIniFile(sFileName);
            // Each output writes to a section named from its one-based machine and channel
            // numbers, e.g. machine 0 channel 2 gives 1-3; only the time and slots 2 and 3 are
            // written.
            sSection = (signal.GetMachineID() + 1).ToString() + "-" + (signal.GetMacChnID() + 1).ToString();
            inifile.WriteString(sSection, "Time", xPos.ToString());
            inifile.WriteString(sSection, "Average", DataBuffer[2].ToString());
            inifile.WriteString(sSection, "Vir", DataBuffer[3].ToString());
        }
    }
}
