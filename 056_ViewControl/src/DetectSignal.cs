/*
 * Builds a derived signal from a source signal: either a copy of its time data, low-pass filtered
 * when the settings ask for it, or a per-block FFT amplitude spectrum. It also fills a statistics
 * table for that signal. CreateDetectSignal copies the source's attributes, sets up the buffer,
 * filters and FFT objects, and subscribes to the source's events; Dispose removes those
 * subscriptions. Data arrives live through oSignal_EventDataChanged or is read back through
 * CalcSignalDataFromFile. Both paths end in DealDataAndSaveToBuffer, which stores time segments
 * directly or cuts overlapping blocks, transforms them and saves one amplitude spectrum per block.
 * CalcTimeStat works separately, computing table statistics with its own filter instance, while
 * m_bNeedReset and m_nLastBlockIndex link the FFT setup to later block processing and block-index
 * clamping.
 */
using System.Diagnostics;
namespace ViewControl
{
    using System;
using Algorithm;
using System.Collections.Generic;
    /// <summary>
    /// 检测信号类
    /// </summary>
    public class DetectSignal : Signal
    {
        /// <summary>
        /// Seconds of extra data read ahead of the requested start so the filter can settle before
        /// the wanted range; it is multiplied by the source sample rate, so at 1000 Hz it adds 1000
        /// samples.
        /// </summary>
        private const int m_DelaySecond = 1;          //用于滤波的需往前加的数据长度
        private SignalInfo m_oSignalInfo;             //信号描述对象
        private Signal m_oSignal;                     //原始信号
        private AirconditionParam m_airParam;        //空调测试参数
        private TableContent m_tabelContent;          //表格内容对象
        /// <summary>
        /// Filter used only on the path that writes this signal's own buffer
        /// (DealDataAndSaveToBuffer), so its running state follows the stored data.
        /// </summary>
        private DirectCurrentFilter m_aFilter;        //滤波对象
        /// <summary>
        /// Second filter with identical settings, used only by CalcTimeStat, so computing
        /// statistics does not disturb the running state of m_aFilter.
        /// </summary>
        private DirectCurrentFilter m_aFilterCalc;
        private ComplexAverage m_CplxAverage;         //平均对象
        private FFT m_FFT;                            //FFT对象
        private AddWindow m_AddWindow;                //添加窗进行频谱计算对象
        /// <summary>
        /// Cuts incoming samples into analysis blocks; FillData reports how many complete blocks
        /// are ready and GetProcessBlockData hands them out for the FFT.
        /// </summary>
        private OverlapBlockData m_averagefftwrap;   //图像包裹类(用于将分块后的数据再一次分块，即在分析块中进一步分成平均块，用于平均)
        /// <summary>
        /// Complex spectrum of the current block; reallocated in DealDataAndSaveToBuffer whenever
        /// its length no longer equals the analysis block size.
        /// </summary>
        private fcomplex[] m_aSpec = new fcomplex[0]; //对时、频域数据进行FFT转换后的数据(频域)
        private CalStatInfo m_CalStatInfo = new CalStatInfo(); //静态统计量获取
        /// <summary>
        /// Set from the index SaveFFTBufferData returns; in offline mode CheckBlockIndexCorrect
        /// never lets a requested block index go past it, and UpdateaFFTParam sets it back to 0.
        /// </summary>
        private int m_nLastBlockIndex;                //当前检测信号的最后块序号
        /// <summary>
        /// Set by UpdateaFFTParam and cleared on the next frequency-mode DealDataAndSaveToBuffer
        /// call, which then resets the processing position to 0 for the current instant.
        /// </summary>
        private bool m_bNeedReset;                    //FFT 分块重置后，处理位置从0重新计
        //数据处理对象
        protected ProcessData m_ProcessData;
        //信号描述对象
        public SignalInfo OSignalInfo
        {
            get { return m_oSignalInfo; }
            set { }
        }
        //关联的原始信号对象
        public Signal OSignal
        {
            // The source signal whose events this object subscribes to and whose data it reads in
            // CalcSignalDataFromFile and in the frequency branch of CalcTimeStat.
            get { return m_oSignal; }
            set { }
        }
        //表格内容对象
        public TableContent TableContent
        {
            get { return m_tabelContent; }
            set { }
        }
        //构造函数
        public DetectSignal()
            : base()
        {
           
            // The table is created here, so it exists from construction onward; the later null
            // checks on it only guard against it being replaced.
            m_tabelContent = new TableContent();
        }
        /// <summary>
        /// 创建检测信号
        /// </summary>
        /// <param name="sourceSignal">原始信号</param>
        /// <param name="airParam">空调测试参数对象</param>
        public static DetectSignal CreateDetectSignal(Signal sourceSignal, AirconditionParam airParam)
        {
            // The order below matters: m_airParam and m_oSignal must be set before InitFilter,
            // because UpdateFilterParam reads both the setup parameters and
            // OSignal.GetSampleFreq().
            DetectSignal detectSignal = new DetectSignal();
            detectSignal.m_airParam = airParam;
            // Time-domain defaults with an instant count of 0 for the DataBuffer; frequency mode
            // switches to the FFT type with an instant count of 1.
            int signalType = SIGNAL_TYPE.SIGNAL_TYPE_TIME;
            int instantCount = 0;

            // Name suffix: filtered curves get "_Filter" and frequency mode appends "_FFT", so a
            // filtered spectrum is named source name + "_Filter_FFT"; ChangeSignalSuffixName
            // rebuilds the same string later.
            string suffixName = "";
            if (detectSignal.m_airParam.m_CtrlAttri.m_nCurveDataType == (int)AirconditionParam.CURVE_DATA_TYPE.DATA_FILTERED)
            {
                suffixName = "_Filter";
            }
            string xUnit = sourceSignal.GetXUnit();
            if (detectSignal.m_airParam.SignalType == (int)AirconditionParam.SIGNAL_TYPE.SIGNAL_FREQUENCE)
            {
                signalType = SIGNAL_TYPE.SIGNAL_TYPE_FFT;
                instantCount = 1;
                suffixName += "_FFT";
                // A spectrum's x axis is frequency, so the source's time unit is replaced.
                xUnit = "Hz";
            }

            // Stored before any filter or FFT setup below because those methods read m_oSignal
            // through OSignal.
            detectSignal.m_oSignalInfo = new SignalInfo(sourceSignal);
            detectSignal.m_oSignal = sourceSignal;
            detectSignal.m_ProcessData = new ProcessData();
            if (detectSignal.TableContent != null)
            {
                detectSignal.TableContent.ChannelName = sourceSignal.GetName();
            }
            detectSignal.SetSampleTime(sourceSignal.GetStartSampleTime(0));
            detectSignal.SetUnit(sourceSignal.GetUnit());
            detectSignal.SetXUnit(xUnit);
            detectSignal.GetAttri().m_StateValid = 0;
            detectSignal.SetMacAndChnID(sourceSignal.GetChannelGroupID(), sourceSignal.GetChannelID(), 
                sourceSignal.GetMachineID(), sourceSignal.GetMacChnID(), sourceSignal.GetMacCellID());
            detectSignal.SetColor(sourceSignal.GetColor());
            detectSignal.SetMaxMinCoordValue(sourceSignal.GetMaxCoordValue(), sourceSignal.GetMinCoordValue());
            detectSignal.SetSignalType(signalType);
            // Sample mode is always set to continuous here, whatever mode the source uses; the
            // sample-rate handler does the same.
            detectSignal.SetSampleFreq(sourceSignal.GetSampleFreq(), (int)AirconditionParam.SAMPLE_MODE.EN_SAMPLE_CONTINUE);
            // The analysis block size sets the FFT length, the window size, the number of spectral
            // lines and the x-axis spacing used throughout this class.
            detectSignal.SetAnalysisBlockSize(airParam.m_SetupParam.m_nAnalysisPoints);
            DataBuffer dataBuffer = new DataBuffer(instantCount);
            detectSignal.SetDataBuffer(dataBuffer);

            detectSignal.SetSerialNumber(Guid.Empty.ToString());
            // Copies the source's real-time flag; the IsRealTime checks in this class choose
            // buffer or file reads and the block-wrap settings.
            detectSignal.SetOnLineStatus(sourceSignal.IsRealTime());
            //检测信号的名称为原始信号的名称+滤波FFT状态描述
            detectSignal.ChangeSignalName(sourceSignal.GetName() + suffixName);

            //初始化各种参数
            detectSignal.Reset();
            // The serial buffer is sized after Reset and before the filters and FFT are built;
            // PrepareSample repeats the same sizing before each new acquisition.
            dataBuffer.SetSerialBufferSize(204800, 0, false);
            dataBuffer.Reset();
            // Filters first, then the FFT objects; UpdateaFFTParam needs the block size, sample
            // rate and real-time flag already set above.
            detectSignal.InitFilter();
            detectSignal.InitFFTParam();

            //注册对信号的按需处理时间
            sourceSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(detectSignal.oSignal_EventDataChanged);
            //注册对采样速率改变事件的按需处理事件
            sourceSignal.EventSampleFreqChanged += new EventHandler<SignalEventArgs>(detectSignal.oSignal_EventSampleFreqChanged);
            //注册对颜色、坐标范围的改变事件的按需处理事件
            sourceSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(detectSignal.oSignal_EventBaseChanged);
            //注册对单位的改变事件的按需处理事件
            sourceSignal.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>(detectSignal.oSignal_EventUnitChanged);
            //注册对名称的改变事件的按需处理事件
            sourceSignal.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>(detectSignal.oSignal_EventSignalNameChanged);
            // The source's events keep references to this object until Dispose removes the
            // handlers, so the returned signal stays attached to the source until then.
            return detectSignal;
        }

        /// <summary>
        /// 按需处理采样速率改变事件
        /// </summary>
        private void oSignal_EventSampleFreqChanged(Object sender, SignalEventArgs e)
        {
            // Takes the new rate from the sender, then UpdateParam recalculates the filter
            // coefficients and, in frequency mode, resets averaging, windowing and the block
            // state.
            SetSampleFreq((sender as Signal).GetSampleFreq(),
                 (int)AirconditionParam.SAMPLE_MODE.EN_SAMPLE_CONTINUE);
            UpdateParam();
        }

        /// <summary>
        /// 按需处理基本信息改变事件
        /// </summary>
        private void oSignal_EventBaseChanged(Object sender, SignalEventArgs e)
        {
            // Copies only the color, then raises this signal's own base-info event for its
            // listeners.
            SetColor((sender as Signal).GetColor());
            FireBaseInfoChanged();
        }

        /// <summary>
        /// 按需处理单位改变事件
        /// </summary>
        private void oSignal_EventUnitChanged(Object sender, SignalEventArgs e)
        {
            // The old unit is read before SetUnit overwrites it, so FireUnitChanged can report
            // both values.
            string oldUnit = GetUnit();
            SetUnit((sender as Signal).GetUnit());
            FireUnitChanged(oldUnit);
        }

        /// <summary>
        /// 按需处理名称改变事件
        /// </summary>
        private void oSignal_EventSignalNameChanged(Object sender, SignalEventArgs e)
        {
            // The new name is the bare source name, without the "_Filter"/"_FFT" suffix that
            // CreateDetectSignal and ChangeSignalSuffixName add.
            ChangeSignalName((sender as Signal).GetName());
            if (m_tabelContent != null)
            {
                m_tabelContent.ChannelName = (sender as Signal).GetName();
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Each removal uses a new delegate instance, which still removes the handler because
            // delegates compare equal when target and method match.
            if (m_oSignal != null)
            {
                m_oSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(oSignal_EventDataChanged);
                m_oSignal.EventSampleFreqChanged -= new EventHandler<SignalEventArgs>(oSignal_EventSampleFreqChanged);
                m_oSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(oSignal_EventBaseChanged);
                m_oSignal.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>(oSignal_EventUnitChanged);
                m_oSignal.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>(oSignal_EventSignalNameChanged);
            }
        }

        /// <summary>
        /// 初始化滤波信息
        /// </summary>
        private void InitFilter()
        {
            // Two separate instances so each keeps its own filter history across ContinueFilter
            // calls.
            m_aFilter = new DirectCurrentFilter();
            m_aFilterCalc = new DirectCurrentFilter();
            UpdateFilterParam();
        }

        /// <summary>
        /// 更新滤波信息
        /// </summary>
        private void UpdateFilterParam()
        {
            // Both filters are set to low-pass at the source's current rate, with cutoff
            // m_fltDownFreq and order m_nRankCount; Reset after CalCoef makes the next
            // ContinueFilter start from new coefficients.
            m_aFilter.SetBand((int)AirconditionParam.FILTER_BAND.DC_BAND_LOW_PASS);
            m_aFilter.SetRate(OSignal.GetSampleFreq());
            m_aFilter.SetFreq2(m_airParam.m_SetupParam.m_fltDownFreq);
            m_aFilter.CalCoef(m_airParam.m_SetupParam.m_nRankCount);
            m_aFilter.Reset();
            // Same settings as m_aFilter, so the statistics and the stored curve are filtered
            // identically even though their states are kept apart.
            m_aFilterCalc.SetBand((int)AirconditionParam.FILTER_BAND.DC_BAND_LOW_PASS);
            m_aFilterCalc.SetRate(OSignal.GetSampleFreq());
            m_aFilterCalc.SetFreq2(m_airParam.m_SetupParam.m_fltDownFreq);
            m_aFilterCalc.CalCoef(m_airParam.m_SetupParam.m_nRankCount);
            m_aFilterCalc.Reset();
        }

        /// <summary>
        /// 初始化FFT信息
        /// </summary>
        private void InitFFTParam()
        {
            // Builds the averager, FFT, window and block splitter once; UpdateaFFTParam is what
            // sizes and resets them, and it runs again on later parameter changes.
            m_CplxAverage = new ComplexAverage();
            m_FFT = new FFT();
            m_AddWindow = new AddWindow();
            m_averagefftwrap = new OverlapBlockData();
            UpdateaFFTParam();
        }

        /// <summary>
        /// 更新FFT的相关信息
        /// </summary>
        private void UpdateaFFTParam()
        {
            // RMS (energy) average over blocks as they come; 0 sets no limit on the count.
            m_CplxAverage.SetAttribute(m_airParam.m_SetupParam.m_nAnalysisPoints, AVERAGE_TYPE.ENERGY, 0);
            // Clears any blocks already accumulated under the old settings.
            m_CplxAverage.ResetAverage();
            // The splitter's third setting differs between live and file mode; both modes use the
            // current analysis block size.
            if (IsRealTime())
            {
                m_averagefftwrap.SetWrapInfo(GetAnalysisBlockSize(), 0, 10);
            }
            else
            {
                m_averagefftwrap.SetWrapInfo(GetAnalysisBlockSize(), 0, 0); 
            }
            m_CplxAverage.SetExpValue(2.0f);
            WindowParam param = new WindowParam();
            // A rectangular window with zero start and end widths leaves the block unweighted.
            param.m_nWinType = WIN_TYPE.WIN_TYPE_RECTANGLE;
            param.m_fltStartWinWidth = 0.0f;
            param.m_fltEndWinWidth = 0.0f;
            m_AddWindow.SetAttribute(param, GetAnalysisBlockSize(), GetSampleFreq());
            // The splitter is reset after being reconfigured, so blocks from before the change are
            // never mixed with new data.
            m_averagefftwrap.ReSet();
            // Makes the next frequency-mode DealDataAndSaveToBuffer call restart the processing
            // position at 0.
            m_bNeedReset = true;
            m_nLastBlockIndex = 0;
        }

        /// <summary>
        /// 更新空调参数
        /// </summary>
        public void UpdateParam()
        {
            // The filter is refreshed in both modes; the FFT state is reset only for a
            // frequency-domain signal.
            UpdateFilterParam();
            if (m_airParam.SignalType == (int)AirconditionParam.SIGNAL_TYPE.SIGNAL_FREQUENCE)
            {
                UpdateaFFTParam();
            }
        }

        /// <summary>
        /// 根据滤波、FFT状态名称后缀
        /// </summary>
        public void ChangeSignalSuffixName()
        {
            // Rebuilds the name from the current source name using the same suffix rules as
            // CreateDetectSignal.
            string suffixName = "";
            if (m_airParam.m_CtrlAttri.m_nCurveDataType == (int)AirconditionParam.CURVE_DATA_TYPE.DATA_FILTERED)
            {
                suffixName = "_Filter";
            }
            if (m_airParam.SignalType == (int)AirconditionParam.SIGNAL_TYPE.SIGNAL_FREQUENCE)
            {
                suffixName += "_FFT";
            }
            ChangeSignalName(m_oSignal.GetName() + suffixName);
        }

        /// <summary>
        /// 更改分析块块长
        /// </summary>
        /// <param name="blockSize">分析块块长</param>
        public void ChangeAnalysisBlockSize(int blockSize)
        {
            // Writes both the attribute and header copies of the block size; the FFT objects pick
            // up a block size only when UpdateaFFTParam runs.
            m_SignalAttri.m_AnalysisBlockSize = blockSize;
            m_Header.m_AnalysisBlockSize = blockSize;
        }

        /// <summary>
        /// 按需进行数据计算
        /// </summary>
        private void oSignal_EventDataChanged(Object sender, DataChangedEventArgs args)
        {
            // Live data is processed only while the source is real-time; offline data arrives
            // through CalcSignalDataFromFile instead.
            if (m_oSignal == null || !m_oSignal.IsRealTime())
            {
                return;
            }
            try
            {
                int nInstantCount;//瞬态序号
                List<DATAPOS> lstPos;
                bool bDone;
                float[] lstData = null;
                // Fetches the source data not yet processed for instant 0, together with the
                // position and length of each segment in it.
                bool bSuccess = m_ProcessData.GetProcessData(m_oSignal, ref lstData, 0, out nInstantCount, out lstPos, out bDone, false);
                if (!bSuccess)
                {
                    return;
                }

                //获取处理的结束点
                long endPos = lstPos[lstPos.Count - 1].nTotalDataPos + lstPos[lstPos.Count - 1].nPerDataCount;
                // Records how far processing has reached; the live frequency branch of
                // CalcTimeStat reads m_ProcessData.EndPos.
                m_ProcessData.SetPosCount(nInstantCount, endPos);

                //只计算输出
                DealDataAndSaveToBuffer(nInstantCount, lstPos, lstData, 0);
            }
            catch (System.Exception)
            {
                //忽略错误
            }
        }

        /// <summary>
        /// 读取原始信号的数据，进行计算并保存于当前信号的内存缓冲区
        /// </summary>
        /// <param name="instantIndex">瞬态序号</param>
        /// <param name="start">起始位置</param>
        /// <param name="count">计算的数据量</param>
        public void CalcSignalDataFromFile(int instantIndex, long start, long count)
        {
            // Re-derives this signal's stored data for a range of the source file, used when the
            // data is not arriving live.
            if (m_oSignal == null)
            {
                return;
            }
            try
            {
                float[] lstData = null;
                float[] lstNoUsing = null;
                // This first read only establishes how many samples exist; lstPos keeps the
                // unshifted start and this count, so the data is stored at the requested position.
                long nActualCount = m_oSignal.ReadSerialDataFromFile(instantIndex, start, count, ref lstData, ref lstNoUsing, false); //lstData为原始数据
                if (nActualCount <= 0)
                {
                    return;
                }
                List<DATAPOS> lstPos = new List<DATAPOS>();
                DATAPOS aPos = new DATAPOS();
                aPos.nTotalDataPos = start;
                aPos.nPerDataCount = nActualCount;
                lstPos.Add(aPos);

                // The lead-in is added only when the filter is active, which needs wave detection
                // and the filtered curve type; otherwise delayDataCount stays 0 and the second
                // read repeats the first.
                int delayDataCount = 0;
                if (m_aFilter != null && m_airParam.DetectFuncID == (int)AirconditionParam.DETECTSIGNALTYPE.SIGNAL_WAVE
                    && m_airParam.m_CtrlAttri.m_nCurveDataType == (int)AirconditionParam.CURVE_DATA_TYPE.DATA_FILTERED)
                {
                    // At 1000 Hz the lead-in is 1000 samples: start 5000 becomes 4000 with count
                    // +1000; start 300 gives a lead-in of only 300 and start 0.
                    delayDataCount = (int)(m_oSignal.GetSampleFreq() * m_DelaySecond);
                    if (start > delayDataCount)
                    {//此时满足往前加的数据的足够长度
                        start -= delayDataCount;
                        count += delayDataCount;
                    }
                    else
                    {
                        delayDataCount = (int)start;
                        count += start;
                        start = 0;
                    }
                }
                //重新计算时需要将数据往回退delayDataCount
                nActualCount = m_oSignal.ReadSerialDataFromFile(instantIndex, start, count, ref lstData, ref lstNoUsing, false);
                if (nActualCount <= 0)
                {
                    return;
                }
                // delayDataCount is passed as the extra count so the filter can account for the
                // prepended lead-in samples.
                DealDataAndSaveToBuffer(instantIndex, lstPos, lstData, delayDataCount);
            }
            catch (Exception)
            {
                //忽略错误
            }
        }

        /// <summary>
        /// 进行时域数据的统计量计算以及表格数据计算
        /// </summary>
        /// <param name="instantIndex">瞬态序号</param>
        /// <param name="start">起始位置</param>
        /// <param name="count">计算的数据量</param>
        public void CalcTimeStat(int instantIndex, long start, long count)
        {
            try
            {
                float[] lstData = null;
                float[] lstNoUsing = null;
                //使用相应的数据（原始数据或滤波后）进行计算
                int nPrecision = m_airParam.m_SetupParam.m_nPrecision;
                // The time branch reads this signal's own stored data, which is already filtered
                // if filtering is on; the frequency branch reads raw source data and filters it
                // here with m_aFilterCalc.
                if (m_airParam.SignalType == (int)AirconditionParam.SIGNAL_TYPE.SIGNAL_TIME) //时域
                {
                    if (IsRealTime())
                    {
                        // In live mode the data comes from the memory buffer, otherwise from file;
                        // both paths return without touching the table when no data is available.
                        long nCopyCount = ReadSerialDataFromBuffer(instantIndex, start, count, ref lstData, ref lstNoUsing);
                        if (nCopyCount <= 0) //不够一屏数据
                        {
                            return;
                        }
                    }
                    else
                    {
                        long nActualCount = ReadSerialDataFromFile(instantIndex, start, count, ref lstData, ref lstNoUsing);
                        if (nActualCount <= 0) //不够一屏数据
                        {
                            return;
                        }
                    }
                    //真空值
                    m_CalStatInfo.CalStat(0, (lstData.Length-1), lstData);
                   
                    if (m_tabelContent != null)
                    {
                        //填充表格计算结果
                        string strUnit = GetUnit();
                        //真空值
                        m_tabelContent.VirValue = ObdeVio.ExtFun.Round(m_CalStatInfo.m_fltValueVir, nPrecision) + strUnit;
                        //有效值
                        m_tabelContent.PspValue = ObdeVio.ExtFun.Round(m_CalStatInfo.m_fltValuePSP, nPrecision) + strUnit;
                        //最大值
                        m_tabelContent.MaxValue = ObdeVio.ExtFun.Round(m_CalStatInfo.m_fltValueMax, nPrecision) + strUnit;
                        //最小值
                        m_tabelContent.MinValue = ObdeVio.ExtFun.Round(m_CalStatInfo.m_fltValueMin, nPrecision) + strUnit;
                        //峰峰值
                        float fltTemp = ((Math.Abs(m_CalStatInfo.m_fltValueMax) > Math.Abs(m_CalStatInfo.m_fltValueMin)) ? Math.Abs(m_CalStatInfo.m_fltValueMax) : Math.Abs(m_CalStatInfo.m_fltValueMin));
                        // The peak shown is the larger magnitude of max and min: max 3 and min -5
                        // give 5.
                        m_tabelContent.PeakValue = ObdeVio.ExtFun.Round(fltTemp, nPrecision) + strUnit;
                        // TotalValue copies whichever formatted statistic is selected; any other
                        // selection leaves it unchanged.
                        switch (m_airParam.m_CtrlAttri.m_nTotalStatSel)
                        {
                            case (int)AirconditionParam.PARAM_TOTALSTAT.PEAK_VALUE:
                                m_tabelContent.TotalValue = m_tabelContent.PeakValue;
                                break;
                            case (int)AirconditionParam.PARAM_TOTALSTAT.PSP_VALUE:
                                m_tabelContent.TotalValue = m_tabelContent.PspValue;
                                break;
                            case (int)AirconditionParam.PARAM_TOTALSTAT.VIR_VALUE:
                                m_tabelContent.TotalValue = m_tabelContent.VirValue;
                                break;
                            case (int)AirconditionParam.PARAM_TOTALSTAT.MAX_VALUE:
                                m_tabelContent.TotalValue = m_tabelContent.MaxValue;
                                break;
                            case (int)AirconditionParam.PARAM_TOTALSTAT.MIN_VALUE:
                                m_tabelContent.TotalValue = m_tabelContent.MinValue;
                                break;
                        }

                    }

                }
                else //频域
                {
                    int delayDataCount = 0;
                    long actualCount = 0;
                    if (IsRealTime())//联机
                    {
                        // Live mode uses one screen of data: a screen from 0 to 2 s at 1000 Hz is
                        // 2000 points, and an EndPos of 4500 gives start 4000, the last whole
                        // screen boundary.
                        double screenTime = m_airParam.m_dbTimeScreenMaxX - m_airParam.m_dbTimeScreenMinX;
                        if (screenTime <= 0)
                        {
                            return;
                        }
                        long nDataCount = (long)(screenTime * GetSampleFreq());
                        count = nDataCount;
                        long endPos = m_ProcessData.EndPos;
                        // Integer division floors EndPos to a multiple of the screen length, so
                        // the read begins at a screen boundary, not at the newest sample.
                        start = (endPos / nDataCount) * nDataCount;
                        actualCount = m_oSignal.ReadSerialDataFromBuffer(instantIndex, start, count, ref lstData, ref lstNoUsing);
                    }
                    else
                    {
                        // Same lead-in rule as CalcSignalDataFromFile, applied for the separate
                        // statistics filter.
                        if (m_aFilterCalc != null && m_airParam.DetectFuncID == (int)AirconditionParam.DETECTSIGNALTYPE.SIGNAL_WAVE
                              && m_airParam.m_CtrlAttri.m_nCurveDataType == (int)AirconditionParam.CURVE_DATA_TYPE.DATA_FILTERED)
                        {
                            delayDataCount = (int)(m_oSignal.GetSampleFreq() * m_DelaySecond);
                            if (start > delayDataCount)
                            {//此时满足往前加的数据的足够长度
                                start -= delayDataCount;
                                count += delayDataCount;
                            }
                            else
                            {
                                delayDataCount = (int)start;
                                count += start;
                                start = 0;
                            }
                        }
                        actualCount = m_oSignal.ReadSerialDataFromFile(instantIndex, start, count, ref lstData, ref lstNoUsing);
                    }
                    if (actualCount <= 0)
                    {
                        return;
                    }
                    //真实使用的数据
                    float[] lstInstData;
                    //滤波数据(只在m_airParam.m_CtrlAttri.m_nCurveDataType != 0时，重新计算显示曲线。而只需保存时或保存后，分析时才需要)，然后进行FFT计算
                    if (m_aFilterCalc != null && m_airParam.DetectFuncID == (int)AirconditionParam.DETECTSIGNALTYPE.SIGNAL_WAVE
                        && m_airParam.m_CtrlAttri.m_nCurveDataType == (int)AirconditionParam.CURVE_DATA_TYPE.DATA_FILTERED)
                    {
                        // Filters into a new array with m_aFilterCalc, so m_aFilter's running
                        // state is left for the stored curve.
                        lstInstData = new float[lstData.Length];
                        m_aFilterCalc.ContinueFilter(lstData, lstData.Length, 0, ref lstInstData, delayDataCount);
                    }
                    else
                    {
                        lstInstData = lstData;
                    }
                    // Debug-only trace of the range used; Debug.WriteLine is dropped in builds
                    // without the DEBUG symbol.
                    Debug.WriteLine("FFT Start "+ start.ToString()+ " count "+ count.ToString());
                    //真空值
                    m_CalStatInfo.CalStat(0, (lstInstData.Length - 1), lstInstData);

                    // In the frequency branch only the selected statistic is formatted, and it is
                    // written both to TotalValue and to its own field; the other fields keep their
                    // earlier values.
                    if (m_tabelContent != null)
                    {
                        // Same peak rule as the time branch: the larger of |max| and |min|.
                        float fltTemp = ((Math.Abs(m_CalStatInfo.m_fltValueMax) > Math.Abs(m_CalStatInfo.m_fltValueMin)) ? Math.Abs(m_CalStatInfo.m_fltValueMax) : Math.Abs(m_CalStatInfo.m_fltValueMin));
                        switch (m_airParam.m_CtrlAttri.m_nTotalStatSel)
                        {

                            case (int)AirconditionParam.PARAM_TOTALSTAT.PEAK_VALUE:
                                //峰峰值
                                m_tabelContent.TotalValue = ObdeVio.ExtFun.Round(fltTemp, nPrecision) + GetUnit();
                                m_tabelContent.PeakValue = m_tabelContent.TotalValue;
                                break;
                            case (int)AirconditionParam.PARAM_TOTALSTAT.PSP_VALUE:
                                m_tabelContent.TotalValue = ObdeVio.ExtFun.Round(m_CalStatInfo.m_fltValuePSP, nPrecision) + GetUnit();
                                m_tabelContent.PspValue = m_tabelContent.TotalValue;
                                break;
                            case (int)AirconditionParam.PARAM_TOTALSTAT.VIR_VALUE:
                                m_tabelContent.TotalValue = ObdeVio.ExtFun.Round(m_CalStatInfo.m_fltValueVir, nPrecision) + GetUnit();
                                m_tabelContent.VirValue = m_tabelContent.TotalValue;
                                break;
                            case (int)AirconditionParam.PARAM_TOTALSTAT.MAX_VALUE:
                                m_tabelContent.TotalValue = ObdeVio.ExtFun.Round(m_CalStatInfo.m_fltValueMax, nPrecision) + GetUnit();
                                m_tabelContent.MaxValue = m_tabelContent.TotalValue;
                                break;
                            case (int)AirconditionParam.PARAM_TOTALSTAT.MIN_VALUE:
                                m_tabelContent.TotalValue = ObdeVio.ExtFun.Round(m_CalStatInfo.m_fltValueMin, nPrecision) + GetUnit();
                                m_tabelContent.MinValue = m_tabelContent.TotalValue;
                                break;
                        }

                    }


                }
            }
            catch (Exception)
            {
                //忽略错误
            }
        }

        /// <summary>
        /// Re-selects TotalValue from the already formatted table fields without recomputing
        /// anything, so it reflects the last CalcTimeStat or live results.
        /// </summary>
        public void ChangeTotalValue()
        {
            if (m_tabelContent == null || m_airParam == null)
            {
                return;
            }
            switch (m_airParam.m_CtrlAttri.m_nTotalStatSel)
            {
                case (int)AirconditionParam.PARAM_TOTALSTAT.PEAK_VALUE:
                    m_tabelContent.TotalValue = m_tabelContent.PeakValue;
                    break;
                case (int)AirconditionParam.PARAM_TOTALSTAT.PSP_VALUE:
                    m_tabelContent.TotalValue = m_tabelContent.PspValue;
                    break;
                case (int)AirconditionParam.PARAM_TOTALSTAT.VIR_VALUE:
                    m_tabelContent.TotalValue = m_tabelContent.VirValue;
                    break;
                case (int)AirconditionParam.PARAM_TOTALSTAT.MAX_VALUE:
                    m_tabelContent.TotalValue = m_tabelContent.MaxValue;
                    break;
                case (int)AirconditionParam.PARAM_TOTALSTAT.MIN_VALUE:
                    m_tabelContent.TotalValue = m_tabelContent.MinValue;
                    break;
            }
        }
        /// <summary>
        /// 对传过来的原始缓冲区的内存进行处理,参数为需处理的数据以及每块数据的位置和个数
        /// </summary>
        /// <param name="nInstantIndex">瞬态序号</param>
        /// <param name="lstPos">每块数据的位置及个数</param>
        /// <param name="lstdata">原始数据缓冲区</param>
        /// <param name="nExtraCount">在前部多加的数据个数(主要用于滤波功能)</param>
        private void DealDataAndSaveToBuffer(int nInstantIndex, List<DATAPOS> lstPos, float[] lstdata, int nExtraCount)
        {
            //先滤波
            int nPrecision = m_airParam.m_SetupParam.m_nPrecision;
            float[] pData;
            // Filtering applies only for wave detection with the filtered curve type; otherwise
            // the input array is used directly as pData.
            if (m_aFilter != null && m_airParam.DetectFuncID == (int)AirconditionParam.DETECTSIGNALTYPE.SIGNAL_WAVE
                && m_airParam.m_CtrlAttri.m_nCurveDataType == (int)AirconditionParam.CURVE_DATA_TYPE.DATA_FILTERED)
            {
                pData = new float[lstdata.Length];
                m_aFilter.ContinueFilter(lstdata, lstdata.Length, 0, ref pData, nExtraCount);  //滤波
            }
            else
            {
                pData = lstdata;
            }
            int beginPos = 0, i;
            long nPos;
            int nCount;
            float[] pDataAfterOut;
            //判断是否有效数据,原始数据时不用担心
            if (m_airParam.SignalType == (int)AirconditionParam.SIGNAL_TYPE.SIGNAL_TIME)
            {
                beginPos = 0;
                for (i = 0; i < lstPos.Count; i++)
                {
                    nPos = lstPos[i].nTotalDataPos;
                    nCount = (int)lstPos[i].nPerDataCount;

                    pDataAfterOut = new float[nCount];
                    // Each segment gets its own array because it is stored and checked for jumps
                    // separately.
                    Array.Copy(pData, beginPos, pDataAfterOut, 0, nCount);
                    SaveSerialDataToBuffer(nInstantIndex, nPos, nCount, pDataAfterOut, 0, false);
                    //检测是否有跳点数据产生，测量无脉冲功能
                    DealJumpData(this, nInstantIndex, nPos, nCount, pDataAfterOut);
                    FireDataChangedEvent();
                    beginPos += nCount;
                }
                return;
            }
            int analysisBlockSize = GetAnalysisBlockSize(); //分析块块长
            // Keeps the spectrum array the same length as the block size; CalFFT refuses a
            // spectrum shorter than the block.
            if (m_aSpec.Length != analysisBlockSize)
            {
                m_aSpec = new fcomplex[analysisBlockSize];
            } 
            int nCopyCountDone;
            
            // The first call after UpdateaFFTParam sets the position back to 0; this also
            // overrides the endPos the live handler recorded just before the call.
            if (m_bNeedReset)
            {
                m_bNeedReset = false;
                m_ProcessData.SetPosCount(nInstantIndex, 0L);
            }
            nCopyCountDone = 0;
            bool blFireDataChange = false;
            for (i = 0; i < lstPos.Count; i++)
            {
                // nCopyCountDone is the offset of this segment inside pData; the return value is
                // the number of complete blocks now ready.
                int currFFTBlockCount = m_averagefftwrap.FillData(lstPos[i].nTotalDataPos, pData, lstPos[i].nPerDataCount, nCopyCountDone);
                nCopyCountDone += (int)lstPos[i].nPerDataCount;
                if (currFFTBlockCount != 0)
                {
                    blFireDataChange = true;
                    // Index of the first ready block; it advances once per block, whether or not
                    // its FFT succeeds, so indexes stay aligned with blocks.
                    int BlockIndex = m_averagefftwrap.GetStartBlockIndex();
                    List<float[]> lstBlockData = m_averagefftwrap.GetProcessBlockData();
                    for (int nCurIndex = 0; nCurIndex < currFFTBlockCount; nCurIndex++)
                    {
                        float[] pTmpData = lstBlockData[nCurIndex];
                        // CalFFT works on pTmpData in place and leaves the complex result in
                        // m_aSpec.
                        if (CalFFT(base.GetSampleFreq(), pTmpData, m_aSpec))
                        {
                            float[] aAmp = new float[analysisBlockSize];
                            // The averager is cleared before each block, so each stored spectrum
                            // comes from that single block only.
                            m_CplxAverage.ResetAverage();
                            m_CplxAverage.SetOrginalData(m_aSpec);               //对复数进行平均
                            /// --------------------求取频幅、频值的最大值序列--------------------
                            m_CplxAverage.GetAmp(aAmp);//aAmp
                            // The table shows the five largest spectral peaks.
                            int nListCount = 5;
                            long[] lstPeakPos = new long[nListCount];
                            double[] APeakData = new double[nListCount];
                            for (int j = 0; j < nListCount; j++)
                            {
                                // These starting values are discarded because GetPeakListPos
                                // assigns a new array to APeakData through its ref parameter.
                                APeakData[j] = long.MaxValue;
                            }
                            // Number of usable spectral lines, block size / 2.56 + 1: 1024 gives
                            // 401. The 1e-6 keeps an exact quotient from rounding down.
                            int nDataCount = (int)(analysisBlockSize / 2.56 + 1e-6) + 1;
                            //求取最大值序列
                            int nPeakCount = GetPeakListPos(nDataCount, aAmp, ref lstPeakPos, ref APeakData);
                            /// -----------------------------------------------------------------------
                            if (m_tabelContent != null)
                            {
                                string strUnit = GetUnit();
                                // Slots beyond the number of peaks found, or peaks outside the
                                // usable lines, become empty strings.
                                m_tabelContent.PeakValue1 = GetPeakListValue(0, nPeakCount, (float)APeakData[0], lstPeakPos[0], nPrecision);
                                m_tabelContent.PeakValue2 = GetPeakListValue(1, nPeakCount, (float)APeakData[1], lstPeakPos[1], nPrecision);
                                m_tabelContent.PeakValue3 = GetPeakListValue(2, nPeakCount, (float)APeakData[2], lstPeakPos[2], nPrecision);
                                m_tabelContent.PeakValue4 = GetPeakListValue(3, nPeakCount, (float)APeakData[3], lstPeakPos[3], nPrecision);
                                m_tabelContent.PeakValue5 = GetPeakListValue(4, nPeakCount, (float)APeakData[4], lstPeakPos[4], nPrecision);
                            }
                            // Saves this block's amplitude spectrum; the returned storage index
                            // becomes the upper bound CheckBlockIndexCorrect uses offline.
                            int nCurrIndex = SaveFFTBufferData(true, nInstantIndex, BlockIndex, nDataCount, aAmp);
                            int nAverageCount = m_CplxAverage.GetAverageCount();
                            m_nLastBlockIndex = nCurrIndex;
                        }
                        BlockIndex++;
                    }

                }
            }
            // Frequency mode raises a single data-changed event per call, and only if at least one
            // block was processed; time mode raises one per segment.
            if (blFireDataChange)
            {
                FireDataChangedEvent();
            }
        }

        /// <summary>
        /// 处理原始信号跳点数据，存储于信号的跳点数据区
        /// </summary>
        /// <param name="nInstantIndex">瞬态序号</param>
        /// <param name="nDataCount">数据的长度</param>
        /// <param name="nPos">指定点的数据的位置</param>
        /// <param name="lstBuffer">数据存储区</param>
        private void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer)
        {
            // The jump data store picks out jumps in this segment; an empty or null result is not
            // saved.
            JUMPDATA[] lstJumpData = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount, lstBuffer, 0, signal.GetSampleFreq());
            if (lstJumpData == null ||lstJumpData.Length == 0)
            {
                return;
            }
            signal.SaveJumpDataToBuffer(lstJumpData);
        }
       
        
        /// <summary>
        /// FFT
        /// </summary>
        /// <param name="fltSampleFreq">采样频率</param>
        /// <param name="_aData">数据区</param>
        /// <param name="aSpec">FFT结果(复数)</param>
        private bool CalFFT(float fltSampleFreq, float[] _aData, fcomplex[] aSpec)
        {
            // The spectrum must be at least as long as the block; null or short arrays give false
            // with nothing computed.
            if (_aData == null || aSpec == null || aSpec.Length < _aData.Length)
            {
                return false;
            }
            //去直流
            if (!CommonFunc.MoveDC(_aData, _aData.Length))
            {
                return false;
            }
            //添加窗
            if (!m_AddWindow.window(_aData, _aData.Length))
            {
                return false;
            }

            //FFT
            if (!m_FFT.fft(_aData.Length, _aData))
            {
                return false;
            }
            //取出复数
            #region 频幅修正
            int nGezhiCount = FFT.GetSeparateCount(fltSampleFreq, base.GetAnalysisBlockSize(), 0.1f);
            m_FFT.SetGeZhiCount(nGezhiCount, true);
            // 获取数据
            m_FFT.GetSpec(aSpec);
            #endregion
            return true;
        }

        /// <summary>
        /// (计算频幅值)保存频域缓冲的数据
        /// </summary>
        /// <param name="bAverage">是否平均</param>
        /// <param name="nInstantIndex">瞬值序号数</param>
        /// <param name="nBlockIndex">数据存储区块序号</param>
        /// <param name="nAnalysisFFTBlockSize">列个数</param>
        /// <param name="aTmpData">计算的中间数据存储区</param>
        private int SaveFFTBufferData(bool bAverage,  int nInstantIndex, int nBlockIndex, int nAnalysisFFTBlockSize, float[] aTmpData)
        {
            // Returns the storage index used; it comes from GetCurrentIndexBaseBlockIndex, not
            // straight from nBlockIndex.
            int nFileBlockIndex = nBlockIndex;
            float[] aDataX = null;
            bool bFirst = false;
            // bFirst is a local just set to false, so this branch runs on every call: each save
            // recomputes the x values and the storage index.
            if (!bFirst)
            {
                bFirst = true;
                CalXData(0, nAnalysisFFTBlockSize, ref aDataX);
                nFileBlockIndex = GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            }
            // aTmpData is refilled from the averager and then handed to Spectrum.CalSpectrum
            // before being stored; the peak table was built from the plain GetAmp values.
            m_CplxAverage.GetAmp(aTmpData);
            Spectrum.CalSpectrum(0, aTmpData, nAnalysisFFTBlockSize, 0, GetSampleFreq(), 0);
            SaveBlockDataToBuffer(nFileBlockIndex, nAnalysisFFTBlockSize, aTmpData, aDataX, false, false); //存块--分析块--存储的数据为当前分析块进行一次平均的结果
            return nFileBlockIndex;
        }

        /// <summary>
        /// 计算列表(从nDataCount中求取的最大值)
        /// </summary>
        /// <param name="nDataCount">数据个数</param>
        /// <param name="aYData">数据区(频谱中频幅)</param>
        /// <param name="APeakPos">存储最大值的下标序列的对象</param>
        /// <param name="APeakData">最大值序列</param>
        /// <returns></returns>
        protected virtual int GetPeakListPos(int nDataCount, float[] aYData, ref long[] APeakPos, ref double[] APeakData)
        {
            // Finds local maxima in the first nDataCount values and keeps the listCount largest,
            // sorted from largest to smallest.
            int listCount = APeakPos.Length;
            // A new array replaces the caller's through ref, so the caller's starting contents do
            // not matter.
            APeakData = new double[listCount];
            double fltPrevValue = 0.0;
            double fltCurrValue = 0.0;
            bool bBig = true;
            int nPeakCount = 0; //最大值的实际数量
            double[] fltPeakData = null;
            long[] lPeakPos = null;
            lPeakPos = new long[listCount];
            fltPeakData = new double[listCount];
            for (int i = 0; i < listCount; i++)
            {
                lPeakPos[i] = long.MaxValue;
            }
            //遍历数据区
            float[] pY = aYData;
            // bBig records whether the last change was a rise. A fall while bBig is true marks
            // index k-1 as a peak, so [1,3,2,5,4] yields 3 at index 1 and 5 at index 3, returned
            // as 5 then 3.
            fltPrevValue = pY[0];
            for (int k = 1; k < nDataCount; k++)
            {
                double fltValue1 = pY[k - 1];
                fltCurrValue = pY[k];

                // Because bBig starts true, a fall at the first step marks index 0 as a peak, and
                // a flat run keeps its state, so [1,3,3,2] records the last index of the plateau.
                if (fltPrevValue > fltCurrValue)
                {
                    if (bBig == true)
                    {
                        // Once the list is full it stays sorted largest first, so the last slot is
                        // the smallest kept peak, and a larger new peak replaces it before
                        // re-sorting.
                        if (nPeakCount == listCount)//空间是否存满
                        {
                            if (fltPeakData[nPeakCount - 1] < fltValue1) //维持列表
                            {
                                lPeakPos[nPeakCount - 1] = k - 1;
                                fltPeakData[nPeakCount - 1] = fltValue1;
                                SortData(nPeakCount, ref lPeakPos, ref fltPeakData);//排序
                            }

                        }
                        else
                        {
                            // Positions not yet filled stay at long.MaxValue with a value of 0;
                            // GetPeakListValue returns empty strings for them through the
                            // nPeakCount check.
                            lPeakPos[nPeakCount] = k - 1;
                            fltPeakData[nPeakCount] = pY[k - 1];
                            nPeakCount++;
                            if (nPeakCount == listCount)//空间是否存满
                            {
                                SortData(nPeakCount, ref lPeakPos, ref fltPeakData);//排序
                            }
                        }
                    }
                }
                // Equal neighbours change neither flag, which carries the rise or fall state
                // across flat stretches.
                if (fltPrevValue > fltCurrValue)
                {
                    bBig = false;
                }
                if (fltPrevValue < fltCurrValue)
                {
                    bBig = true;
                }
                fltPrevValue = fltCurrValue;//下一次初始值
            }
            // A full list is already sorted; a partial one is sorted here so its first nPeakCount
            // entries are in descending order.
            if (nPeakCount < listCount)
            {
                SortData(nPeakCount, ref lPeakPos, ref fltPeakData);//排序
            }
            //赋值
            for (int k = 0; k < listCount; k++)
            {
                APeakPos[k] = lPeakPos[k];
                APeakData[k] = fltPeakData[k];
            }
            return nPeakCount;
        }

        /// <summary>
        /// 对pDataPos,pfltData根据pfltData进行排序（只排序了有效数据，即前nDataCount数量的数据）
        /// </summary>
        /// <param name="nDataCount">需排序的数据个数</param>
        /// <param name="pDataPos">下标</param>
        /// <param name="pfltData">待排序的数据</param>
        protected void SortData(int nDataCount,ref long[] pDataPos, ref double[] pfltData)
        {
            // Exchange sort by value, descending, over the first nDataCount entries, swapping
            // positions along with values; equal values are swapped too, so their order can
            // change.
            int i1 = 0, j1 = 0;
            long lDataPos;
            double fltData;
            for (i1 = 0; i1 < nDataCount; i1++)
            {
                for (j1 = i1 + 1; j1 < nDataCount; j1++)
                {
                    //自大到小，自左到右
                    if (pfltData[i1] > pfltData[j1])
                    {
                        continue;
                    }
                    // Positions and values are swapped together, so each value keeps its spectral
                    // index.
                    lDataPos = pDataPos[j1];
                    fltData = pfltData[j1];
                    pDataPos[j1] = pDataPos[i1];
                    pfltData[j1] = pfltData[i1];
                    pDataPos[i1] = lDataPos;
                    pfltData[i1] = fltData;
                }
            }
        }
        /// <summary>
        /// 将nPeakIndex,fltValue所指的有效值.DataPos转换为nDigitalCount位的字符
        /// </summary>
        /// <param name="nPeakIndex">峰值下标</param>
        /// <param name="nPeakCount">峰值总数量</param>
        /// <param name="fltValue">峰值幅值</param>
        /// <param name="DataPos">峰值指向点</param>
        /// <param name="nDigitalCount">位数</param>
        /// <returns></returns>
        private string GetPeakListValue(int nPeakIndex, int nPeakCount, float fltValue, long DataPos, int nDigitalCount)
        {
            string result = "";
            // Slots past the number of peaks found give an empty string.
            if (nPeakIndex >= nPeakCount)
            {
                return result;
            }
            int analysisBlockSize = GetAnalysisBlockSize();
            int nDataCount = (int)(analysisBlockSize / 2.56 + 1e-6) + 1;
            // Peaks at or beyond the usable line count (block size / 2.56 + 1) are not shown.
            if (DataPos >= nDataCount)
            {
                return result;
            }
            float fltSampleFreq = GetSampleFreq();
            // Line index to frequency: index 10 at 2560 Hz with a 1024-point block is 25 Hz; the
            // text is the rounded value, the unit, "-", then whole Hz.
            float fltPosValue = (float)(DataPos * fltSampleFreq / analysisBlockSize);
            result = ObdeVio.ExtFun.Round(fltValue, nDigitalCount) + GetUnit() + "-" + ObdeVio.ExtFun.Round(fltPosValue, 0) + "Hz";
            return result;
        }

        /// <summary>
        /// 取到最大屏幕的大小
        /// </summary>
        /// <returns></returns>
        public override int GetMaxScreenSize()
        {
            // A spectrum screen holds exactly the usable line count, the same figure
            // DealDataAndSaveToBuffer stores per block.
            if (m_airParam.SignalType == (int)AirconditionParam.SIGNAL_TYPE.SIGNAL_TIME)
            {
                return base.GetMaxScreenSize();
            }
            else
            {
                return (int)(GetAnalysisBlockSize() / 2.56 + 1e-6) + 1;
            }
        }
        ///-----------------------------------------------------------
        ///获取横坐标数据
        ///
        ///【参数】 
        ///start：数据起点
        ///count：要使用的数据点个数
        ///lstXData：计算结果
        ///-----------------------------------------------------------
        public override long CalXData(long start, long count, ref float[] lstXData)
        {
            if (m_airParam.SignalType == (int)AirconditionParam.SIGNAL_TYPE.SIGNAL_TIME)
            {
                return base.CalXData(start, count, ref lstXData);
            }
            if (lstXData == null || lstXData.Length < count)
            {
                lstXData = new float[count];
            }
            float fltSampleFreq = GetSampleFreq();
            float analysisBlockSize = GetAnalysisBlockSize();
            for (long i = 0; i < count; i++)
            {
                // Line spacing is sample rate / block size: 2560 Hz with 1024 points gives 0, 2.5,
                // 5 Hz and so on.
                lstXData[i] = ((i) * fltSampleFreq) / analysisBlockSize;
            }
            return count;
        }
        public override int GetBlockDataIndex(int instantIndex, double pos)
        {
            // Uses the current analysis block size; the protected overload accepts any block size.
            int analysisBlockSize = GetAnalysisBlockSize();
            return GetBlockDataIndex(instantIndex, pos, analysisBlockSize);
        }
        /// <summary>
        /// 根据一些参数来计算块的序号
        /// </summary>
        /// <param name="instantIndex">瞬态索引</param>
        /// <param name="pos">数据中的位置</param>
        /// <param name="analysisBlockSize">分析块的长度</param>
        /// <returns>块的序号</returns>
        protected int GetBlockDataIndex(int instantIndex, double pos, int analysisBlockSize)
        {
            // Converts a time position in seconds into a block index, using the block step left
            // after overlap.
            int sampleBlockSize = GetSampleBlockSize();
            int nBlockIndex = 0; //块序号
            int nStartPos = (int)(pos * GetSampleFreq());//获取数据点处于数据段中的位置
            int overlap = GetOverlap(); //获取后叠比
            // Block step after overlap: 1024 points at 50% overlap step 512. The arithmetic is
            // integer, so the step is truncated.
            int newAnalysisBlockSize = analysisBlockSize * (100 - overlap) / 100;
            // Continuous mode: a sample position below one block is block 0, otherwise 1 + (pos -
            // N) / step; at 2048 Hz, 0.5 s is sample 1024, giving block 1 for N 1024 and step 512.
            if (IsContinueSampleMode())
            {
                //连续采集
                if (nStartPos < analysisBlockSize)
                {
                    nBlockIndex = 0;
                }
                else
                {
                    // Integer division floors the position to the last block that has started.
                    nBlockIndex = (nStartPos - analysisBlockSize) / newAnalysisBlockSize;
                    nBlockIndex++;
                    if (nBlockIndex < 0)
                    {
                        nBlockIndex = 0;
                    }
                }
            }
            else
            {
                //分段采集
                int blockCountPerInstant = (sampleBlockSize - analysisBlockSize) / newAnalysisBlockSize;
                // Segmented mode: each acquisition segment holds (S - N) / step + 1 blocks, so S
                // 4096, N 1024 and step 512 give 7, and instant i adds 7 × i.
                if (blockCountPerInstant < 0)
                {
                    blockCountPerInstant = 0;
                }
                blockCountPerInstant++;
                // Positions past the end of a segment are clamped to its last sample, so they map
                // to that segment's last block.
                if (nStartPos >= sampleBlockSize)
                {
                    //数据采集块中的整数倍数据个数，多于的作为下一块
                    nStartPos = sampleBlockSize - 1;
                }
                if (nStartPos < analysisBlockSize)
                {
                    //在分段采集的第一块中
                    nBlockIndex = 0;
                }
                else
                {
                    nBlockIndex = (nStartPos - analysisBlockSize) / newAnalysisBlockSize;
                    nBlockIndex++;
                    if (nBlockIndex < 0)
                    {
                        nBlockIndex = 0;
                    }
                }
                // Offsets the index by all blocks of earlier segments, so indexes run continuously
                // across instants.
                nBlockIndex += (blockCountPerInstant * instantIndex);
            }
            nBlockIndex = CheckBlockIndexCorrect(nBlockIndex);
            return nBlockIndex;
        }
        protected int CheckBlockIndexCorrect(int blockIndex)
        {
            // Live mode clamps to the associated detect signal's total block count minus one;
            // offline it clamps to the last block stored here; a negative result becomes 0.
            if (IsRealTime())
            {
                if (m_AssciateSignal != null && (m_AssciateSignal as DetectSignal).m_DataOperator!=null)
                {
                    long totalBlockCount = (m_AssciateSignal as DetectSignal).m_DataOperator.GetTotalBlockCount();
                    if (blockIndex >= totalBlockCount)
                    {
                        blockIndex = (int)(totalBlockCount - 1);
                    }
                }
            }
            else
            {
                // m_nLastBlockIndex is 0 right after UpdateaFFTParam, so until a block is stored
                // every offline request maps to block 0.
                if (blockIndex > m_nLastBlockIndex)
                {
                    blockIndex = m_nLastBlockIndex;
                }
            }
            // This check also catches totalBlockCount being 0, which would otherwise give -1
            // above.
            if (blockIndex < 0)
            {
                blockIndex = 0;
            }
            return blockIndex;
        }
        public void PrepareSample()
        {
            // Gives the buffer the same sizing as CreateDetectSignal and clears the processing
            // data before a new acquisition; filters and FFT state are not reset here.
            Reset();
            GetDataBuffer().SetSerialBufferSize(204800, 0, false);
            GetDataBuffer().Reset();
            m_ProcessData.Reset();
        }
    }
}
