/*
 * Combines two source signals into stress-composition statistics. Each source is optionally
 * band-pass filtered, cut into blocks of m_fltFirstValue points, and reduced to one statistic per
 * block, picked by m_nStatType from m_CalStatInfo. After m_nSecondPoints blocks, the maxima of the
 * X and Y statistics and their combined magnitude go to two first-level output signals and one
 * second-level output signal, and optionally to a file. LinkSignal builds the outputs,
 * PrepareAlgModule sizes buffers and configures filters and block buffers, PrepareSample resets
 * per-run state, and UpdateDataSource does the streaming work. File headers carry flag 0 when
 * created and flag 1 when StopSample rewrites them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FlowDesigner;
using System.Xml;
using DHCompute;
using ObdeVio;
using FuntionLib;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public class StressCompsitionAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// The two signal type codes this algorithm produces; the constructor registers them in
        /// m_ExistSignalTypes, and CreateSignal and InitAttriAndHeader switch on the same two
        /// values.
        /// </summary>
        public static int[] SupportSignalType = new int[2] { 98, 99 };

        /// <summary>
        /// Buffers incoming X samples across calls and hands back complete blocks whose length
        /// comes from m_fltFirstValue via SetWrapInfo in PrepareAlgModule.
        /// </summary>
        OverlapBlockData m_xwrap = new OverlapBlockData();//X轴数据缓冲对象
        /// <summary>
        /// Same as m_xwrap for the second source; both are filled from the same start position so
        /// their block counts can be compared.
        /// </summary>
        OverlapBlockData m_ywrap = new OverlapBlockData();//Y轴数据缓冲对象

        /// <summary>
        /// Shared by the X and Y passes, so GetFirstStatValue must be read right after each
        /// CalMaxMinAve call, before the other axis overwrites the results.
        /// </summary>
        CalStatInfo m_CalStatInfo = new CalStatInfo();//统计对象

        /// <summary>
        /// Filters X samples in place, and only when StressComFileHelp.IsStressCom is false; its
        /// state carries between calls until reset.
        /// </summary>
        ButterBandpassFilter m_Filter1 = new ButterBandpassFilter();//对X轴滤波对象
        ButterBandpassFilter m_Filter2 = new ButterBandpassFilter();//对Y轴滤波对象

        /// <summary>
        /// Parameters copied into every output signal's attributes and header, and saved to or read
        /// from the StressAlgParam XML node.
        /// </summary>
        public StressComAlgParam m_StressParam = new StressComAlgParam();//变形分析参数对象

        /// <summary>
        /// One first-stage statistic per X block, indexed by m_nDealCount; its length is
        /// m_nSecondPoints, set in PrepareAlgModule.
        /// </summary>
        float[] m_XDataBuf;//X轴数据统计缓存数据
        float[] m_YDataBuf;//Y轴数据统计缓存数据
        /// <summary>
        /// One output record: [0] the X maximum, [1] the Y maximum, [2] the combined magnitude. The
        /// same array is sent to the three signals and, as bytes, to the file.
        /// </summary>
        float[] m_TmpBuf = new float[3];//压力信号统计数据

        /// <summary>
        /// Shared index into both statistic buffers, since X and Y always advance together; reset
        /// to 0 after each completed group and on every new sample run.
        /// </summary>
        int m_nDealCount = 0;//统计数据点计数

        /// <summary>
        /// Each new instance gets a fresh GUID file name; LoadDHAlgorithm and Clone overwrite it so
        /// a restored algorithm finds its existing file.
        /// </summary>
        public StressCompsitionAlgorithm()
        {
            m_AlgorithmType = ALGORITHM_TYPE.STRESSCOM_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".stresscom";
        }

        #region "设置参数"
        /// <summary>
        /// 联动计算函数，当两个源信号联动时，该函数负责产生一级信号和二级信号
        /// </summary>
        /// <param name="sourceSignals"></param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // Needs at least two non-null sources; otherwise the current outputs come back
            // unchanged and nothing is rebuilt.
            if (sourceSignals == null || sourceSignals.Length <= 1)
                return this.m_DesSignals;
            if (sourceSignals[0] == null || sourceSignals[1] == null)
                return this.m_DesSignals;
            // Clears any previous linkage first, so relinking never leaves stale source or output
            // signals.
            this.DelAlgorithm();
            this.AddSourceSignal(sourceSignals[0]);
            this.AddSourceSignal(sourceSignals[1]);

            // Index 0 marks the X output and index 1 the Y output; GetXSignal and GetYSignal later
            // find them by that index.
            Signal firstSignal = CreatePressComFirstSignal(sourceSignals[0], 0);
            CreatePressComFirstSignal(sourceSignals[1], 1);

            // The second-level signal is built last, so the output order is X, Y, then the
            // combined signal.
            Signal secondSignal = CreatePressComSecondSignal(sourceSignals[0], sourceSignals[1]);

            // Sizes the statistic buffers to m_nSecondPoints and configures filters and block
            // buffers for the new signals.
            PrepareAlgModule(false, true);

            // Files exist only offline; online data goes through the fast-save path opened in
            // PrepareSample.
            if (!this.m_IsOnLineStatus)
            {
                this.CreateOrOpenFile(this.m_AlgDir, true);
                this.SetAlgSignalStatus(enumAlgSignalStatus.enumAlgSignalStatus_Change);
            }
            return this.m_DesSignals;
        }

        //生成变形循环信号
        /// <summary>
        /// 生成变形循环信号
        /// </summary>
        /// <param name="inputSignal"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private Signal CreatePressComFirstSignal(Signal inputSignal, int index = 0)
        {
            // m_nDataIndex is set before naming, so even an output created with a null input (as
            // CreateSignal does) is tagged as index 0, the X output.
            StressComFirstSignal signal = new StressComFirstSignal();
            StresComFirstAttri firstAttri = signal.GetStatAttri();
            firstAttri.m_nDataIndex = index;
            if (inputSignal != null)
            {
                if (index == 0)
                {
                    signal.ChangeSignalName(inputSignal.GetName() + "_Xmax");
                }
                else if (index == 1)
                {
                    signal.ChangeSignalName(inputSignal.GetName() + "_Ymax");
                }
                // Initialises from the source signal, then takes the source's coordinate range as
                // the output's range.
                signal.InitSignal(inputSignal);

                this.SetDefaultCoordMaxMin(inputSignal, signal, false);
            }
            // Attributes and header must be set before InitSignal and AddDesSignal so the
            // registered signal already carries the current parameters.
            this.InitAttriAndHeader(signal);//初始化属性和头段
            this.InitSignal(signal);
            this.AddDesSignal(signal);
            return signal;
        }

        //生成压力循环信号
        /// <summary>
        /// 生成压力循环信号
        /// </summary>
        /// <param name="firstSignal"></param>
        /// <param name="secondSignal"></param>
        /// <returns></returns>
        private Signal CreatePressComSecondSignal(Signal firstSignal, Signal secondSignal)
        {
            // With null inputs (the CreateSignal path) the name and coordinate range are skipped
            // and only attributes, header and registration happen.
            StressComSecondSignal signal = new StressComSecondSignal();
            if (firstSignal != null && secondSignal != null)
            {
                // The name joins both source names with "&" and appends a localised text fetched
                // by its resource number.
                string name = firstSignal.GetName() + "&" + secondSignal.GetName() + "_" + ObdeVio.MultiLanguage.GetText(5630);
                signal.ChangeSignalName(name);
                signal.InitSignal(secondSignal);

                // Uses the two-source overload, so the range becomes 0 up to the larger of the two
                // sources' maxima.
                this.SetDefaultCoordMaxMin(firstSignal, secondSignal, signal, false);
            }
            this.InitAttriAndHeader(signal);//初始化属性和头段
            this.InitSignal(signal);
            this.AddDesSignal(signal);
            return signal;
        }
        #endregion

        /// <summary>
        /// 根据索引生成信号信号
        /// </summary>
        /// <param name="_type">信号类型</param>
        /// <returns></returns>
        public override Signal CreateSignal(int _type)
        {
            // Rebuilds an output signal from its type code; any other code gives null.
            Signal retSignal = null;
            switch (_type)
            {
                    //第一次变形一级信号
                case 98:
                    retSignal = CreatePressComFirstSignal(null);
                    break;
                    //第一次变形二级信号
                case 99:
                    retSignal = this.CreatePressComSecondSignal(null, null);
                    break;
                default:
                    retSignal = null;
                    break;
            }
            return retSignal;
        }

        /// <summary>
        /// 初始化信号属性和文件头信息
        /// </summary>
        /// <param name="signal">被操作的信号</param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            StressComFirstSignal firstsignal = null;
            StresComFirstAttri firstAttri = null;
            StressComSecondSignal secondsignal = null;
            StresComSecondAttri secondAttri = null;
            // The base setup runs first, then the type-specific attribute and header fields are
            // overwritten from m_StressParam.
            base.InitAttriAndHeader(signal);
            switch (signal.GetSignalType())
            {
                case 98:
                    firstsignal = signal as StressComFirstSignal;
                    // A type code that does not match the expected class returns early, and the
                    // block size below is then not set either.
                    if (firstsignal == null)
                        return;
                    firstAttri = firstsignal.GetStatAttri();
                    // Each signal receives the result of m_StressParam.Clone(), and four header
                    // fields are copied from the current parameters.
                    firstAttri.m_StatAlgParam = this.m_StressParam.Clone();
                    firstsignal.GetStatHeader().m_fltFirstValue = this.m_StressParam.m_fltFirstValue;
                    firstsignal.GetStatHeader().m_nSecondPoints = this.m_StressParam.m_nSecondPoints;
                    firstsignal.GetStatHeader().m_nValueType = this.m_StressParam.m_nValueType;
                    firstsignal.GetStatHeader().m_nStatType = this.m_StressParam.m_nStatType;
                    break;
                case 99:
                    secondsignal = signal as StressComSecondSignal;
                    if (secondsignal == null)
                        return;
                    secondAttri = secondsignal.GetStatAttri();
                    secondAttri.m_StatAlgParam = this.m_StressParam.Clone();
                    secondsignal.GetStatHeader().m_fltFirstValue = this.m_StressParam.m_fltFirstValue;
                    secondsignal.GetStatHeader().m_nSecondPoints = this.m_StressParam.m_nSecondPoints;
                    secondsignal.GetStatHeader().m_nValueType = this.m_StressParam.m_nValueType;
                    secondsignal.GetStatHeader().m_nStatType = this.m_StressParam.m_nStatType;
                    break;
                default:
                    break;
            }

            // Reached for both known types and for any other type code, so every signal handled
            // here gets the current analysis block size.
            signal.SetAnalysisBlockSize(this.m_StressParam.GetBlockSize());

            return;
        }

        //设置上限频率
        public void SetUpFreq(float upFreq)
        {
            // Each setter writes the parameter, then calls AllParamSignalFileReset so signals and
            // files are brought in line with the new value.
            m_StressParam.m_UpFreq = upFreq;
            AllParamSignalFileReset();
        }
        //设置下限频率
        public void SetDownFreq(float downFreq)
        {
            m_StressParam.m_DownFreq = downFreq;
            AllParamSignalFileReset();
        }
        //获取一段统计周期
        public float GetFirstValue()
        {
            // The first-stage length; PrepareAlgModule truncates it to int for the block buffers,
            // and GetMinContinueDataCount uses it as a minimum block size.
            return m_StressParam.m_fltFirstValue;
        }

        //设置第一个统计起始值
        public void SetFirstValue(float fltValue)
        {
            m_StressParam.m_fltFirstValue = fltValue;
            base.AllParamSignalFileReset();
        }
        //获取二段统计点数
        public int GetSecondValue()
        {
            // The number of first-stage statistics combined into one output record.
            return m_StressParam.m_nSecondPoints;
        }

        //设置二段统计点数
        public void SetSecondValue(int nValue)
        {
            m_StressParam.m_nSecondPoints = nValue;
            AllParamSignalFileReset();
        }
        //获取统计方式
        public int GetStatType()
        {
            // Chooses the statistic in GetFirstStatValue: 0 average, 1 m_fltValuePSP2, 2 maximum,
            // 3 or any other value m_fltValuePSP.
            return m_StressParam.m_nStatType;
        }
        //设置统计方式
        public void SetStatType(int nStatType)
        {
            m_StressParam.m_nStatType = nStatType;
            this.AllParamSignalFileReset();
        }

        #region"算法接口"
        /// <summary>
        /// 保存算法参数
        /// </summary>
        /// <param name="node">父节点</param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes FileName, FileSuffix and StressAlgParam child elements; LoadDHAlgorithm reads
            // the same names back, so they must stay in step.
            XmlElement element;
            element = node.OwnerDocument.CreateElement("FileName");
            element.InnerText = m_FileName;
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement("FileSuffix");
            element.InnerText = m_FileSuffix;
            node.AppendChild(element);
            element = node.OwnerDocument.CreateElement("StressAlgParam");
            m_StressParam.SaveAlgParamEx(element);
            node.AppendChild(element);

            // The base class writes its own data after these three elements.
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 加载算法参数
        /// </summary>
        /// <param name="node">节点</param>
        /// <param name="strDirectory">算法保存目录</param>
        /// <param name="bNew">是否重新生成算法对象</param>
        /// <param name="bOnLine">是否在线</param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // A missing child node leaves the current value in place, such as the GUID name from
            // the constructor or the default ".stresscom" suffix.
            XmlNode newnode;
            newnode = node.SelectSingleNode("FileName");
            if (newnode != null)
            {
                m_FileName = newnode.InnerText;
            }

            newnode = node.SelectSingleNode("FileSuffix");
            if (newnode != null)
            {
                m_FileSuffix = newnode.InnerText;
            }

            newnode = node.SelectSingleNode("StressAlgParam");
            if (newnode != null)
            {
                m_StressParam.ReadAlgParamEx(newnode);
            }

            // Called last, so the base load already sees the restored file name, suffix and
            // parameters.
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 克隆算法参数
        /// </summary>
        /// <param name="cloneParentGroup">复制组的父节点</param>
        /// <param name="passparam">窗口信息和通道ID映射表</param>
        /// <param name="strDirectory">算法保存目录</param>
        /// <param name="bNew">是否重新生成算法对象</param>
        /// <returns>克隆算法</returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, String strDirectory, Boolean bNew)
        {
            // The base creates the copy; this override then copies the file name, suffix and a
            // clone of the parameters onto it.
            StressCompsitionAlgorithm algorithm = (StressCompsitionAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            algorithm.m_FileName = this.m_FileName;
            algorithm.m_FileSuffix = this.m_FileSuffix;
            algorithm.m_StressParam = this.m_StressParam.Clone();
            // Buffers and filters are configured before the file is opened in strDirectory.
            algorithm.PrepareAlgModule(false, true);
            algorithm.CreateOrOpenFile(strDirectory, bNew);
            return algorithm;
        }
        #endregion

        //在采样开始前的准备工作

        /// <summary>
        /// 每次重新采样前做的工作，当重新采样时就会执行该函数
        /// </summary>
        /// <param name="sampleinfo"></param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // The fast-save data area belongs to the algorithm returned by
            // GetSaveDataAlgorithm(false), not necessarily this instance; it is sized by
            // sampleinfo.m_NumberOfBytesToMap.
            StressCompsitionAlgorithm pAlg = null;
            base.PrepareSample(sampleinfo);
            pAlg = GetSaveDataAlgorithm(false) as StressCompsitionAlgorithm;
            if (pAlg != null)
            {
                pAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            // Clears block buffers, filter state and the partial group, so a new run never mixes
            // with samples or statistics from the previous one.
            m_xwrap.ReSet();
            m_ywrap.ReSet();
            m_Filter1.reset();
            m_Filter2.reset();
            m_nDealCount = 0;
        }

        public override void StopSample()
        {
            // Rewrites the header with flag 1 (stored normally) and then corrects the file length,
            // before the base stop runs.
            StressCompsitionAlgorithm pAlg = null;
            pAlg = GetSaveDataAlgorithm(false) as StressCompsitionAlgorithm;
            if (pAlg != null)
            {
                pAlg.SaveFileHeader(1);
                pAlg.m_DataOperator.ModifyFileLength();
            }
            base.StopSample();
        }
        /// <summary>
        /// 在线状态时的采集到数据时执行
        /// </summary>
        /// <param name="sender">数据变化源（相应的算法对象）</param>
        /// <param name="args">变化参数</param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Runs only with source signals present, a status that is on, and sources sharing one
            // sample frequency; otherwise the event is ignored.
            if (!this.IsExistSourceSignal() || !this.IsExistStatusOn())
                return;
            if (!this.IsAllSourceSignalFreqSame())
                return;

            //处理Update事件的过程中，如果突然按了Stop，那么执行的过程中，文件可能不存在了，就会出现异常，为了方便这里捕捉一下
            try
            {
                // Exactly two sources are required: source 0 feeds X and source 1 feeds Y.
                if (this.SourceSignals.Count != 2)
                    return;
                float sourcefreq = this.SourceSignals[0].GetSampleFreq();

                int nOffset = 0;
                bool bSyncData;
                // GetSyncPos returns the chunk positions both sources can supply; when the data is
                // not continuous, the filters are reset so their state does not run across the
                // gap.
                List<DATAPOS> pos = this.m_ProcessData.GetSyncPos(this.SourceSignals, out nOffset, out bSyncData);
                if (!bSyncData)
                {
                    m_Filter1.reset();
                    m_Filter2.reset();
                }
                if (pos.Count == 0)
                    return;

                // The end position is the last chunk's start plus its length, for example a start
                // of 4096 and a count of 1024 give 5120.
                long nEndPos = pos[pos.Count - 1].nTotalDataPos + pos[pos.Count - 1].nPerDataCount;
                this.m_ProcessData.SetPosCount(nOffset, nEndPos);
                bool bDealData = false;

                Signal xSignal = GetXSignal();
                Signal ySignal = GetYSignal();
                Signal pressSignal = GetPressSignal();

                // Each chunk is read from both sources at the same position; it is skipped unless
                // both reads return exactly nPerDataCount samples.
                for (int i = 0; i < pos.Count; i++)
                {
                    float[] fltSourceData0 = null;
                    float[] fltSourceData1 = null;
                    float[] fltTimeData = null;
                    long nPreRead = 0;
                    long nReadCount = 0;

                    nPreRead = this.SourceSignals[0].ReadSerialDataFromBuffer(nOffset, pos[i].nTotalDataPos, pos[i].nPerDataCount, ref fltSourceData0, ref fltTimeData, false);
                    nReadCount = this.SourceSignals[1].ReadSerialDataFromBuffer(nOffset, pos[i].nTotalDataPos, pos[i].nPerDataCount, ref fltSourceData1, ref fltTimeData, false);
                    if (nPreRead != nReadCount || nReadCount != pos[i].nPerDataCount)
                        continue;

                    // The filters overwrite the source arrays in place and run only when
                    // IsStressCom is false.
                    if (!StressComFileHelp.IsStressCom)
                    {
                        m_Filter1.FilData(fltSourceData0, fltSourceData0);
                        m_Filter2.FilData(fltSourceData1, fltSourceData1);
                    }

                    // Each FillData call returns how many complete blocks its buffer now holds; a
                    // chunk whose X and Y counts differ is skipped.
                    int nXCount = m_xwrap.FillData(pos[i].nTotalDataPos, fltSourceData0, fltSourceData0.Length, 0);
                    int nYCount = m_ywrap.FillData(pos[i].nTotalDataPos, fltSourceData1, fltSourceData0.Length, 0);
                    if (nXCount != nYCount)
                        continue;

                    // Starts at the index of the first returned block and is incremented once per
                    // block below, so it holds the running block index of block j.
                    int nBufsize = m_xwrap.GetStartBlockIndex();
                    List<float[]> xBlockData = m_xwrap.GetProcessBlockData();
                    List<float[]> yBlockData = m_ywrap.GetProcessBlockData();

                    // Each block yields one statistic per axis, stored at m_nDealCount; the arrays
                    // must be m_nSecondPoints long for this index to stay in range.
                    for (int j = 0; j < nYCount; j++)
                    {
                        bDealData = true;
                        m_CalStatInfo.CalMaxMinAve(0, xBlockData[j].Length - 1, xBlockData[j]);
                        m_XDataBuf[m_nDealCount] = this.GetFirstStatValue();
                        m_CalStatInfo.CalMaxMinAve(0, yBlockData[j].Length - 1, yBlockData[j]);
                        m_YDataBuf[m_nDealCount] = this.GetFirstStatValue();
                        m_nDealCount++;

                        // Once m_nSecondPoints statistics exist, the group is reduced to one
                        // record. Example with 5 points: X maxima peaking at 3 and Y at 4 give 3,
                        // 4 and sqrt(9+16)=5, or 2.5 when IsStressCom halves the magnitude.
                        if (m_nDealCount >= this.m_StressParam.m_nSecondPoints)
                        {
                            m_TmpBuf[0] = m_XDataBuf.Max();
                            m_TmpBuf[1] = m_YDataBuf.Max();
                            if (StressComFileHelp.IsStressCom)
                            {
                                m_TmpBuf[2] = (float)(Math.Sqrt(m_TmpBuf[0] * m_TmpBuf[0] + m_TmpBuf[1] * m_TmpBuf[1]) / 2.0);
                            }
                            else
                            {
                                m_TmpBuf[2] = (float)(Math.Sqrt(m_TmpBuf[0] * m_TmpBuf[0] + m_TmpBuf[1] * m_TmpBuf[1]));
                            }
                            // Converts the running block index to a second-level point index, for
                            // example block index 9 with 5 points per group gives 4.
                            int width = nBufsize / this.m_StressParam.m_nSecondPoints;
                            // GetXData rewrites fltTimeData, and its first element is used as the
                            // timestamp of all three saved values.
                            StressComSecondSignal.GetXData(width, 1, this.m_StressParam.GetBlockSize(), sourcefreq, ref fltTimeData);
                            // The index is taken from the combined signal and reused for X and Y,
                            // so the three outputs stay aligned point for point.
                            int Serial = pressSignal.GetCurrentIndexBaseBlockIndex(nOffset, width);
                            xSignal.SaveStatDataToBuffer(nOffset, Serial, m_TmpBuf[0], fltTimeData[0], null, false);
                            ySignal.SaveStatDataToBuffer(nOffset, Serial, m_TmpBuf[1], fltTimeData[0], null, false);
                            pressSignal.SaveStatDataToBuffer(nOffset, Serial, m_TmpBuf[2], fltTimeData[0], null, false);
                            if (IsStore())
                            {
                                this.SaveData(Serial, 1, base.ConvertfloatTobyte(m_TmpBuf, m_TmpBuf.Length, 0));
                            }
                            // Resetting here starts the next group; a partial group is kept across
                            // calls until it fills up.
                            m_nDealCount = 0;
                        }
                        nBufsize++;
                    }
                }
                // Listeners are notified only when at least one block was processed, so empty
                // updates raise no events.
                if (bDealData)
                {
                    for (int i = 0; i < base.DesSignals.Count; i++)
                    {
                        this.DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// 获取统计算法中的最大位移信号
        /// </summary>
        /// <returns>最大位移通道</returns>
        private Signal GetXSignal()
        {
            // Finds the first-level output tagged with index 0, or returns null when none exists.
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                StressComFirstSignal firstsignal = this.DesSignals[i] as StressComFirstSignal;
                if (firstsignal == null)
                    continue;
                if (firstsignal.GetStatAttri().m_nDataIndex == 0)
                    return firstsignal;
            }
            return null;
        }

        /// <summary>
        /// 获取统计算法中的最大位移信号
        /// </summary>
        /// <returns>最大位移通道</returns>
        private Signal GetYSignal()
        {
            // Finds the first-level output tagged with index 1, or returns null when none exists.
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                StressComFirstSignal firstsignal = this.DesSignals[i] as StressComFirstSignal;
                if (firstsignal == null)
                    continue;
                if (firstsignal.GetStatAttri().m_nDataIndex == 1)
                    return firstsignal;
            }
            return null;
        }

        /// <summary>
        /// 获取统计算法中的压力循环
        /// </summary>
        /// <returns>压力循环信号</returns>
        private Signal GetPressSignal()
        {
            // Returns the first second-level output; LinkSignal creates only one.
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                StressComSecondSignal signal = this.DesSignals[i] as StressComSecondSignal;
                if (signal == null)
                    continue;
                return signal;
            }
            return null;
        }

        /// <summary>
        /// 获取第一次统计值
        /// </summary>
        /// <returns>统计值</returns>
        public float GetFirstStatValue()
        {
            // Reads the fields left by the most recent CalMaxMinAve call, so it must follow that
            // call for the intended axis.
            float retvalue = 0.0f;
            switch (this.m_StressParam.m_nStatType)
            {
                case 2:
                    retvalue = this.m_CalStatInfo.m_fltValueMax;
                    break;
                case 0:
                    retvalue = this.m_CalStatInfo.m_fltValueAve;
                    break;
                case 1:
                    retvalue = this.m_CalStatInfo.m_fltValuePSP2;
                    break;
                case 3:
                default:
                    retvalue = this.m_CalStatInfo.m_fltValuePSP;
                    break;
            }
            return retvalue;
        }

        /// <summary>
        /// 设置某些参数后需要重载算法的文件
        /// </summary>
        /// <param name="bDelFileData">是否删除数据区</param>
        /// <param name="bResetSignal">是否重新建立信号</param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Reallocating the buffers discards any partial group, and sizes them for the current
            // m_nSecondPoints.
            this.m_XDataBuf = new float[this.m_StressParam.m_nSecondPoints];
            this.m_YDataBuf = new float[this.m_StressParam.m_nSecondPoints];
            this.m_nDealCount = 0;
            if (bDelFileData)
            {
                this.m_DataOperator.ClearData();
            }
            // Both filters take the algorithm's sample frequency and the configured upper and
            // lower cut-off values, then start from a cleared state.
            m_Filter1.SetParams(this.GetSampleFreq(), this.m_StressParam.m_UpFreq,
                                       this.m_StressParam.m_DownFreq);
            m_Filter2.SetParams(this.GetSampleFreq(), this.m_StressParam.m_UpFreq,
                                       this.m_StressParam.m_DownFreq);
            m_Filter1.reset();
            m_Filter2.reset();
            // The block length is m_fltFirstValue truncated to int (1024.7 becomes 1024); online
            // mode passes 20 as the last argument and offline mode passes 0.
            if (m_IsOnLineStatus)
            {
                m_xwrap.SetWrapInfo((int)this.m_StressParam.m_fltFirstValue, 0, 20);
                m_ywrap.SetWrapInfo((int)this.m_StressParam.m_fltFirstValue, 0, 20);
            }
            else
            {
                m_xwrap.SetWrapInfo((int)this.m_StressParam.m_fltFirstValue, 0, 0);
                m_ywrap.SetWrapInfo((int)this.m_StressParam.m_fltFirstValue, 0, 0);
            }

            m_xwrap.ReSet();
            m_ywrap.ReSet();
            // Local buffers are ready before the base call, which may rebuild signals and files.
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            return;
        }

        /// <summary>
        /// 指定点采样
        /// </summary>
        /// <param name="nBlockIndex">存储的分块索引</param>
        /// <param name="nStatCount">存储统计个数</param>
        /// <param name="buffer">存储数据</param>
        /// <returns>文件位置</returns>
        public Int64 SaveData(int nBlockIndex, int nStatCount, byte[] buffer)
        {
            StressCompsitionAlgorithm pAlg = null;
            // Writes go through the algorithm returned by GetSaveDataAlgorithm(false); without one
            // nothing is written and 0 is returned.
            pAlg = GetSaveDataAlgorithm(false) as StressCompsitionAlgorithm;
            if (pAlg == null)
                return 0;
            return pAlg.m_DataOperator.SaveStatData(nBlockIndex, nStatCount, buffer);
        }

        /// <summary>
        /// 关闭打开的文件
        /// </summary>
        public override void CloseFile()
        {
            // The base closes its resources first, then this algorithm's data operator is closed.
            base.CloseFile();
            if (m_DataOperator != null)
                m_DataOperator.CloseFile();
        }

        /// <summary>
        /// 删除所有的文件和数据区
        /// </summary>
        public override void DelAllFile()
        {
            // The data file is deleted before the base removes the rest.
            if (this.m_DataOperator != null)
            {
                this.m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }

        /// <summary>
        /// 创建或者打开文件
        /// </summary>
        /// <param name="strDir">文件路径</param>
        /// <param name="bCreate">（True:创建或者打开文件，为假是打开）</param>
        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            // Does nothing online or with no outputs; offline, every output is attached to the
            // shared data operator even when nothing is stored, and a file is opened only when
            // some output stores data.
            int nFileOpeType = 0;
            if (this.m_IsOnLineStatus)
                return;
            if (this.DesSignals == null)
                return;
            if (this.DesSignals.Count == 0)
            {
                return;
            }
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                this.DesSignals[i].SetDataOperator(m_DataOperator);
            }
            if (!this.IsStore())
            {
                return;
            }
            nFileOpeType = 4;
            // Configures the operator with the sample collection, operation type, block size,
            // frequency and two further fixed arguments before opening the file.
            this.m_DataOperator.SetParam(this.m_SampleDataCollect, nFileOpeType, this.GetInstantBlockSize(), this.GetSampleFreq(), 3, 0);
            base.m_DataOperator.OpenFile(strDir, this.m_FileName, this.m_FileSuffix, bCreate, false, true);
            // A new file gets a header flagged 0 (not yet stored normally); an existing file has
            // its header read back into the outputs.
            if (bCreate)
            {
                this.SaveFileHeader(0);
            }
            else
            {
                this.ReadFileHeader();
            }
        }
        #region"文件操作部分"

        /// <summary>
        /// 保存文件头信息
        /// <param name="bCorectSaveFlag">该文件是否正确保存（0:未正常存储, 1:正常存储)</param>
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            StressComSecondSignal signal = null;
            byte[] pSignalHeader = null;
            byte[] headerinfoBuf = null;
            FileHeadInfo pFileHeadInfo = null;
            int i = 0;

            // Writes nothing without an operator, without outputs, without a second-level output,
            // or when that output does not store data.
            if (this.m_DataOperator == null)
                return;

            if (this.DesSignals == null)
                return;

            if (this.DesSignals.Count == 0)
                return;

            for (i = 0; i < this.DesSignals.Count; i++)
            {
                if (this.DesSignals[i] is StressComSecondSignal)
                {
                    signal = this.DesSignals[i] as StressComSecondSignal;
                    break;
                }
            }
            if (signal == null)
                return;

            pFileHeadInfo = new FileHeadInfo();
            if (!signal.IsStoreData())
                return;
            // The layout is a FileHeadInfo declaring one signal header of the second-level header
            // type's marshalled size, followed at once by that header's bytes.
            pFileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            headerinfoBuf = ObjectBytesMutualConvert.ObjectToBytes(pFileHeadInfo);
            this.m_DataOperator.WriteHeadData(0, headerinfoBuf, 0, headerinfoBuf.Length);

            // Only the second-level signal's header is written, at the offset equal to the
            // FileHeadInfo byte length.
            pSignalHeader = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            this.m_DataOperator.WriteHeadData(headerinfoBuf.Length,
                pSignalHeader, 0, pSignalHeader.Length);   //写完通道头段
        }

        /// <summary>
        /// 读取文件头信息
        /// </summary>
        private void ReadFileHeader()
        {
            Signal signal = null;

            FileHeadInfo pFileHeader = null;

            if (this.DesSignals == null)
                return;

            if (this.DesSignals.Count == 0)
                return;
            // Deserialises with the header type of the first output, then gives that one header
            // object to every output.
            signal = this.DesSignals[0];

            pFileHeader = new FileHeadInfo();
            byte[] buf = new byte[Marshal.SizeOf(typeof(FileHeadInfo))];
            int readBytes = -1;
            int i = 0;

            // A short read, a null result or a bad flag returns early and leaves all signal
            // headers unchanged.
            readBytes = this.m_DataOperator.ReadHeadData(buf, 0, buf.Length);
            if (readBytes != buf.Length)
            {
                return;
            }

            pFileHeader = ObjectBytesMutualConvert.BytesToObject(buf, 0, buf.Length, pFileHeader.GetType()) as FileHeadInfo;
            if (pFileHeader == null || !pFileHeader.IsFlagCorrect())
            {
                return;
            }

            buf = new byte[pFileHeader.GetSignalHeaderSize()];

            // The signal header is read from the offset and with the size recorded in
            // FileHeadInfo, mirroring SaveFileHeader.
            readBytes = this.m_DataOperator.ReadHeadData(buf, pFileHeader.GetHeadInfoSize(), buf.Length);

            if (readBytes != buf.Length)
            {
                return;
            }

            SignalHeader pSignalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(buf, 0, buf.Length, signal.GetHeaderType());

            for (i = 0; i < this.DesSignals.Count; i++)
            {
                this.DesSignals[i].SetHeader(pSignalHeader);
            }
        }
        #endregion

        /// <summary>
        /// 获取一段数据的采集点数最小值
        /// </summary>
        /// <param name="nBlockSize">一段数据的采集点数</param>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            // Raises the caller's block size to at least the first-stage length: 512 with a first
            // value of 1024 becomes 1024, while 2048 stays 2048.
            if (nBlockSize < this.m_StressParam.m_fltFirstValue)
                nBlockSize = (int)this.m_StressParam.m_fltFirstValue;
        }

        /// <summary>
        /// 设置物理量的坐标倒下限
        /// </summary>
        /// <param name="sourcesignal">源数据信号</param>
        /// <param name="Dessignal">目的数据信号</param>
        /// <param name="bUpdate">是否更新</param>
        void SetDefaultCoordMaxMin(Signal sourcesignal, Signal Dessignal, bool bUpdate)
        {
            // With bUpdate true the range is changed only when the output scales automatically;
            // with bUpdate false the source range is applied unconditionally.
            if (sourcesignal == null)
                return;
            if (bUpdate && !Dessignal.IsAutoGetScale())
                return;
            double min = sourcesignal.GetMinCoordValue();
            double max = sourcesignal.GetMaxCoordValue();
            if (bUpdate)
            {
                Dessignal.UpdateMaxMinCoordValue(max, min);
                return;
            }
            Dessignal.ChangeMaxMinValue(max, min);
        }

        /// <summary>
        /// 设置物理量的坐标上下限
        /// </summary>
        /// <param name="sourcesignal1">源数据信号1</param>
        /// <param name="sourcesignal2">源数据信号2</param>
        /// <param name="Dessignal">目的数据信号</param>
        /// <param name="bUpdate">是否更新</param>
        void SetDefaultCoordMaxMin(Signal sourcesignal1, Signal sourcesignal2, Signal Dessignal, bool bUpdate)
        {
            // The combined output's range is 0 up to the larger source maximum, for example maxima
            // of 10 and 25 give 0 to 25.
            if (sourcesignal1 == null)
                return;
            if (sourcesignal2 == null)
                return;
            if (bUpdate && !Dessignal.IsAutoGetScale())
                return;
            double max1 = sourcesignal1.GetMaxCoordValue();
            double max2 = sourcesignal2.GetMaxCoordValue();
            double max = max2;
            if (max1 > max2)
                max = max1;
            if (bUpdate)
            {
                Dessignal.UpdateMaxMinCoordValue(max, 0.0);
            }
            else
            {
                Dessignal.ChangeMaxMinValue(max, 0.0);
            }
        }

        /// <summary>
        /// 响应源信号设置信号的改变
        /// </summary>
        /// <param name="sender">源通道</param>
        /// <param name="e">变化的信息类</param>
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            // A change to source 0 updates the X output and any other source updates the Y output;
            // the combined output's range is recomputed either way.
            if (e.datachangesignal == null)
                return;
            if (this.SourceSignals.Count < 2)
                return;
            if (e.datachangesignal.GetSerialNumber() == this.SourceSignals[0].GetSerialNumber())
            {
                SetDefaultCoordMaxMin(e.datachangesignal, GetXSignal(), true);
            }
            else
            {
                SetDefaultCoordMaxMin(e.datachangesignal, GetYSignal(), true);
            }
            SetDefaultCoordMaxMin(this.SourceSignals[0], this.SourceSignals[1], GetPressSignal(), true);
        }

        /// <summary>
        /// 改变通道的是否自动获取坐标状态
        /// </summary>
        /// <param name="signal">要改变的通道对象</param>
        /// <param name="bAutoGetScale">是否自动获取坐标刻度</param>
        public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
        {
            if (!this.IsExistDesSignal(signal))
                return;
            if (this.SourceSignals.Count < 2)
                return;
            // The flag is stored first so the range refresh below, which checks IsAutoGetScale,
            // sees the new value.
            signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;

            if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_STRESSCOM_FIRST)
            {
                Signal Xsignal = GetXSignal();
                Signal ySignal = GetYSignal();
                if (Xsignal.GetSerialNumber() == signal.GetSerialNumber())
                {
                    SetDefaultCoordMaxMin(this.SourceSignals[0], Xsignal, true);
                }
                else if (ySignal.GetSerialNumber() == signal.GetSerialNumber())
                {
                    SetDefaultCoordMaxMin(this.SourceSignals[0], ySignal, true);
                }
            }
            else
            {
                SetDefaultCoordMaxMin(this.SourceSignals[0], this.SourceSignals[1], GetPressSignal(), true);
            }
        }

        /// <summary>
        /// 改变通道的是否有限存储功能,必须通过此方法改变，尽量少调用
        /// </summary>
        /// <param name="lstSignalSerialNumber">要改变的通道对象序列号</param>
        /// <param name="bSaveFile">是否需要打开文件</param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // Both parameters are ignored; storage is decided by IsStore across all outputs, which
            // either recreates the file or deletes it.
            if (IsStore())
            {
                this.CreateOrOpenFile(this.m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
        }

        /// <summary>
        /// 使用文件操作类的数量
        /// </summary>
        /// <returns>文件操作类的数量</returns>
        public override int GetFileOperatorCount()
        {
            // All outputs share the single m_DataOperator.
            return 1;
        }
        #region "私有函数"

        /// <summary>
        /// 确定该对象是否存储数据
        /// </summary>
        /// <returns>（True：存储数据，False：不存储数据）</returns>
        private bool IsStore()
        {
            // True as soon as any output stores data; false when none does or the list is empty.
            int i = 0;
            bool bStore = false;
            for (i = 0; i < DesSignals.Count; i++)
            {
                bStore = this.DesSignals[i].IsStoreData();
                if (bStore)
                    break;
            }
            if (!bStore)
                return false;
            return true;
        }

        #endregion

    }
}
