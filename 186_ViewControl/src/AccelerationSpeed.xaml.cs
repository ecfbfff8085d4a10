/*
 * Builds a table that counts, for each speed bucket, how many samples of a chosen signal fall into
 * each of several value bands within the previewed time area. AddController stores the signal and
 * looks for a stable-speed signal in the same run. That signal's MaxSpeed and SpeedStep parameters
 * give the speed buckets, and its source signals give the speed signal. SetMingYiValues then
 * splits the signal's min–max range into m_Rank equal bands, one WpfValue row each, and
 * SetDataGridColumns builds one grid column per bucket bound to the rows' MingYiSpeeds arrays by
 * index. CalData fills those arrays by mapping speed-statistic timestamps to sample indices of the
 * signal, and Save writes the same table to Excel.
 */
using Algorithm;
using Common;
using ObdeVio;
using FenbeVel;
using MSOffice;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace ViewControl
{
    /// <summary>
    /// AccelerationSpeed.xaml 的交互逻辑
    /// </summary>
    public partial class AccelerationSpeed : BaseTable
    {
        /// <summary>
        /// Init must run after InitializeComponent, because it binds the collections to the XAML
        /// elements SpeedItemsControl and dataGrid. Styling waits for Loaded and is applied again
        /// whenever the grid columns are rebuilt.
        /// </summary>
        public AccelerationSpeed()
        {
            InitializeComponent();
            Loaded += AccelerationSpeed_Loaded;
            Init();
        }

        private void AccelerationSpeed_Loaded(object sender, RoutedEventArgs e)
        {
            SetStyle();
        }

        /// <summary>
        /// Lower limit for each speed column's width; GetDataColumnWidth never returns less.
        /// </summary>
        private const double DataColumnMinWidth = 60;
        /// <summary>
        /// One entry per speed bucket, in the descending order produced by GetSpeedList. Each entry
        /// drives one header cell and one grid column.
        /// </summary>
        private ObservableCollection<WpfSpeed> m_WpfSpeeds;
        /// <summary>
        /// One row per band, with m_Level running from 1 to m_Rank. Each row's MingYiSpeeds array
        /// has one count per entry of m_WpfSpeeds.
        /// </summary>
        private ObservableCollection<WpfValue> m_WpfValues;
        /// <summary>
        /// Signal whose sample values are split into bands and counted; it is set by AddController,
        /// and CalData and SetMingYiValues do nothing while it is null.
        /// </summary>
        private Signal m_Siganl;
        /// <summary>
        /// Speed source found among the stable-speed signal's source signals. GetSpeedData reads
        /// per-statistic speeds and times from it.
        /// </summary>
        private Signal m_SpeedSignal;
        /// <summary>
        /// Bucket width taken from the SpeedStep parameter; while it is 0, CalData returns
        /// immediately.
        /// </summary>
        private int m_SpeedLevel = 0;
        /// <summary>
        /// Creates both collections and hands them to the controls, so later Add and Clear calls on
        /// them update the UI directly.
        /// </summary>
        private void Init()
        {
            m_WpfSpeeds = new ObservableCollection<WpfSpeed>();
            SpeedItemsControl.ItemsSource = m_WpfSpeeds;

            m_WpfValues = new ObservableCollection<WpfValue>();
            dataGrid.ItemsSource = m_WpfValues;
        }
        #region 公共方法
        /// <summary>
        /// 设置列数
        /// </summary>
        /// <param name="rank"></param>
        public override void SetRank(int rank)
        {
            base.SetRank(rank);
            // Rows are rebuilt only if their number no longer matches m_Rank; band bounds are then
            // recomputed from the current preview area.
            SetMingYiValues();
        }
        /// <summary>
        /// 修改作用区域
        /// </summary>
        public override void ChangeArea()
        {
            // Bounds are recomputed for the new time area first. Then every count is zeroed,
            // because counts from the old area no longer apply until CalData runs again.
            SetMingYiValues();

            ClearMingYiSpeeds();
        }
        /// <summary>
        /// Zeroes the counts while keeping each row's array length, so the index-bound columns
        /// still find an element for every speed.
        /// </summary>
        private void ClearMingYiSpeeds()
        {
            if (m_WpfValues == null || m_WpfValues.Count == 0)
            { return; }
            for (int i = 0; i < m_WpfValues.Count; i++)
            {
                WpfValue wpfValue = m_WpfValues[i];
                if (wpfValue != null && wpfValue.MingYiSpeeds != null)
                {
                    float[] speeds = new float[wpfValue.MingYiSpeeds.Length];
                    // A new array is assigned instead of clearing the old one in place. Only the
                    // MingYiSpeeds setter raises PropertyChanged, so in-place edits would not
                    // reach the grid.
                    wpfValue.MingYiSpeeds = speeds;
                }
            }
        }
        /// <summary>
        /// 计算
        /// </summary>
        public override void CalData()
        {
            // CalData needs a bucket width, existing rows and both signals; if any is missing, the
            // previous counts stay as they are.
            if (m_SpeedLevel == 0)
            { return; }
            if (m_WpfValues == null || m_WpfValues.Count == 0)
            { return; }
            if (m_Siganl == null || m_SpeedSignal == null)
            { return; }

            int nInstant = 0;
            double startTime = 0.0;
            double endTime = 0.0;

            // Without a preview the area stays at 0..0. GetSourceData then reads a single sample
            // starting at index 0 of instant 0.
            if(m_DataPreView!=null)
            {
               var lstRedLine= m_DataPreView.GetYellowLinePos();
               PreviewInfo info = m_DataPreView.GetTimeArea();
               nInstant = info.InstantIndex;
               startTime= info.StartTime;
               endTime= info.EndTime ;
            }
            // Converts times to sample indices, both for the source data offset and for each speed
            // timestamp below.
            float nFreq = m_Siganl.GetSampleFreq();

            try
            {
                //进度条
                m_IMainController.ShowTip(MultiLanguage.GetText((int)LanguageType.GetIndex.IDCHART_DATA_CALCULATE_NOW), false); 
                //获取数据
                float[] lstYSignalValue;
                float[] lstXSignalValue;
                // X values are requested because the first timestamp gives the sample offset of
                // the data that was read. The early returns below still run the finally block, so
                // the tip is hidden.
                GetSourceData(out lstYSignalValue, out lstXSignalValue, startTime, endTime, nInstant, true);

                if (lstYSignalValue == null || lstYSignalValue.Length == 0)
                { return; }

                //每个速度需要统计的数据

                float[] lstYSpeedValue;
                float[] lstXSpeedValue;
                List<float[]> lstzdata;
               // Y holds the speed of each statistic entry and X its time; the third output is not
               // used here.
               GetSpeedData(out lstYSpeedValue, out lstXSpeedValue, out lstzdata, startTime, endTime, nInstant);

                if (lstYSpeedValue == null || lstYSpeedValue.Length == 0)
                { return; }

                //每个速度需要统计的数据
                 List<List<float>> lstSpeedSignalValue = new List<List<float>>();
                for (int i = 0; i < m_WpfSpeeds.Count; i++)
                {
                    WpfSpeed wpfSpeed = m_WpfSpeeds[i];
                    float nSpeed = wpfSpeed.Speed;
                    // The bucket is centred on the speed. For example, speed 80 with m_SpeedLevel
                    // 10 gives the interval (75, 85], which contains 85 but not 75.
                    float fMin = nSpeed - m_SpeedLevel / 2.0f;
                    float fMax = nSpeed + m_SpeedLevel / 2.0f;

                    List<float> lstValue = new List<float>();
                    for (int j = 0; j <lstYSpeedValue.Length; j++)
                    {
                        float nCurValue = lstYSpeedValue[j];
                        // The lower bound is exclusive, so a speed exactly on a boundary belongs
                        // to the lower-speed bucket's upper end. What is kept is the time of the
                        // entry, not its speed.
                        if (nCurValue > fMin && nCurValue <= fMax)
                        {
                            lstValue.Add(lstXSpeedValue[j]);
                        }
                    }
                    lstSpeedSignalValue.Add(lstValue);
                }

                //每个速度段的数据
                long nStart = (long)(lstXSignalValue[0] * nFreq);

                // The outer list has one entry per speed bucket, in the same order as m_WpfSpeeds,
                // so position j later selects column j.
                List<List<float>> lstSpeedValue = new List<List<float>>();

                for (int j = 0; j < lstSpeedSignalValue.Count; j++)
                {
                    List<float> tempLstValue = lstSpeedSignalValue[j];
                    List<float> lstValue = new List<float>();
                    //计算
                    if (tempLstValue != null && tempLstValue.Count > 0)
                    {
                        for (int i = 0; i < tempLstValue.Count; i++)
                        {
                            float fCurIndex = tempLstValue[i];

                            // Timestamps become sample indices relative to the first sample that
                            // was read. For example, at 100 Hz with a first X of 2.0 the offset is
                            // 200, so time 2.37 gives 237 − 200 = index 37.
                            long nCur = (long)(fCurIndex * nFreq);

                            long nLoc = nCur;

                            long nIndex = nLoc - nStart;

                            // Times outside the data that was read are skipped, so a bucket can
                            // end up with fewer values than timestamps.
                            if (nIndex >= 0 && nIndex < lstYSignalValue.Length)
                            {
                                float nValue = lstYSignalValue[nIndex];
                                lstValue.Add(nValue);
                            }
                        }
                    }
                    lstSpeedValue.Add(lstValue);
                }

                //速度 和 统计量

                float apeedMin = lstYSignalValue.Min();
                // Each row covers the band from the previous row's bound up to its own
                // MingYiValue. The first row starts at the minimum of the data that was read. For
                // example, with bounds 2.5, 5, 7.5 and 10 and minimum 0, row 2 counts values in
                // (2.5, 5].
                for (int i = 0; i < m_WpfValues.Count; i++)
                {
                    WpfValue wpfValue = m_WpfValues[i];
                    //取峰
                    float fMin = 0;
                    float fMax = 0;
                    // The first row has no previous bound, so it uses the data minimum; because
                    // the test is strict, samples equal to that minimum fall into no row.
                    if (i == 0)
                    {
                        fMin = apeedMin;
                        fMax = wpfValue.MingYiValue;
                    }
                    else
                    {
                        fMin = m_WpfValues[i - 1].MingYiValue;
                        fMax = m_WpfValues[i].MingYiValue;
                    }
                    //统计峰
                    float[] fSpeeds = new float[m_WpfSpeeds.Count];
                    // A bucket with no values keeps a zero count, because the array was freshly
                    // allocated for this row.
                    for (int j = 0; j < lstSpeedValue.Count; j++)
                    {
                        List<float> lstTemp = lstSpeedValue[j];

                        if (lstTemp != null && lstTemp.Count != 0)
                        {
                            int nSpeed = 0;

                            for (int k = 0; k < lstTemp.Count; k++)
                            {
                                float nTemp = lstTemp[k];
                                // The band is half-open, matching the speed buckets, so a value on
                                // a shared bound is counted only in the lower row.
                                if (nTemp > fMin && nTemp <= fMax)
                                {
                                    nSpeed += 1;
                                }
                            }
                            // The count is stored at position j, which lines up with grid column
                            // j+1 through the binding path MingYiSpeeds[j].
                            fSpeeds[j] = nSpeed;
                        }
                    }
                    // Assigning a whole new array raises PropertyChanged, so the grid refreshes
                    // this row.
                    wpfValue.MingYiSpeeds = fSpeeds;
                }
            }
            catch
            { }
            finally
            {
                // Runs on every exit from the try block, including the early returns and any
                // swallowed exception.
                m_IMainController.HideTip();
            }
        }
        /// <summary>
        /// Step lookup: returns the Y value of the interval [x[i], x[i+1]) that contains time, and
        /// 0 when the arrays are null, empty or of different lengths. For example, with x {0,1,2}
        /// and y {10,20,30}, time 1.5 gives 20; time −1 gives 10 from the first branch; time 5
        /// reaches the last index and gives 30.
        /// </summary>
        private float GetSpeedValue(float time, float[] lstYSpeedValue, float[] lstXSpeedValue)
        {
            float Value=0;
            if (lstYSpeedValue != null && lstXSpeedValue != null && lstXSpeedValue.Length == lstYSpeedValue.Length && lstXSpeedValue.Length > 0)
            {
                for (int i = 0; i < lstXSpeedValue.Length; i++)
                {
                    if (i == 0)
                    {
                        float ntime = lstXSpeedValue[i];
                        if (time <= ntime)
                        {
                            Value = lstYSpeedValue[i];
                            break;
                        }
                        else
                        {
                            if (lstXSpeedValue.Length >= i + 1)
                            {
                                float ntime1 = lstXSpeedValue[i + 1];
                                if (time >= ntime && time < ntime1)
                                {
                                    Value = lstYSpeedValue[i];
                                    break;
                                }
                            }
                            else
                            {
                                Value = lstYSpeedValue[i];
                                break;
                            }
                        }
                    } 
                    else if (i == lstXSpeedValue.Length - 1)
                    {
                        // Reaching the last index returns its value without checking time, so any
                        // time past the earlier intervals maps to the last sample.
                        Value= lstYSpeedValue[i];
                        break;
                    }
                    else
                    {
                        float ntime = lstXSpeedValue[i];
                        if (lstXSpeedValue.Length >= i + 1)
                        {
                            
                            float ntime1 = lstXSpeedValue[i + 1];
                            if (time >= ntime && time < ntime1)
                            {
                                Value = lstYSpeedValue[i];
                                break;
                            }
                        }
                        else
                        {
                            Value= lstYSpeedValue[i];
                            break;
                        }
                    }
                }
            }
            return Value;
        }
        /// <summary>
        /// 添加通道
        /// </summary>
        /// <param name="signal"></param>
        public override void AddController(Signal signal,string runSerial)
        {
            // The order matters: the speeds must exist before SetMingYiValues sizes the row arrays
            // and SetDataGridColumns creates one column per speed, and the columns must exist
            // before their widths are reset.
            m_Siganl = signal;
            SetSpeeds(signal, runSerial);
            SetMingYiValues();
            SetDataGridColumns();
            ResetColumnWidth();
        }
        public override void AddController(Dictionary<Signal,string> dicSignal)
        {
            // Only the first key of the dictionary is used; the table shows one signal at a time.
            if (dicSignal == null||dicSignal.Count==0) { return; }

            foreach (Signal signal in dicSignal.Keys)
            {
                AddController(signal, dicSignal[signal]);
                break;
            }
        }
        /// <summary>
        /// 删除通道
        /// </summary>
        /// <param name="siganl"></param>
        public override void RemoveController(Signal siganl)
        {
            // The argument is ignored: removing any signal empties both collections, which leaves
            // the grid rows and the header cells empty.
            m_WpfSpeeds.Clear();
            m_WpfValues.Clear();
        }
        public override void RemoveController(List<Signal> lstSiganl)
        {
            m_WpfSpeeds.Clear();
            m_WpfValues.Clear();
        }
        private void SetSpeeds(Signal signal, string runSerial)
        {
            // The buckets are cleared first, so a run without a usable stable-speed signal leaves
            // an empty table. m_SpeedSignal keeps its previous value in that case.
            m_WpfSpeeds.Clear();
            if (m_IProject == null)
            { return; }

            //找到目标信号和速度信号
            List<int> lststableSpeedType = new List<int>() { (int)CalculateType.S_STABLE_SPEED };
            List<Signal> lstSignals = new List<Signal>();
            // Collects the run's signals of type S_STABLE_SPEED.
            m_IProject.FindRunSignal(runSerial, lststableSpeedType, ref lstSignals, true, false);
            if (lstSignals == null || lstSignals.Count == 0)
            {
                return;
            }
            for (int i = 0; i < lstSignals.Count; i++)
            {
                Signal curSignal = lstSignals[i];
                // A signal is taken only if its type check passes and its IsStableSpeed parameter
                // is not true. The first one that yields a non-empty speed list wins, and the loop
                // stops there.
                if (IsStableSignal(curSignal) && !IsStableSpeed(curSignal))
                {
                    List<float> lstSpeed;
                    bool bResult = GetSpeedList(curSignal, out lstSpeed);
                    if (bResult)
                    {
                        SetSpeedSignal(curSignal);
                        for (int j = 0; j < lstSpeed.Count; j++)
                        {
                            float fSpeed = lstSpeed[j];
                            WpfSpeed wpfSpeed = WpfSpeed.CreateWpfSpeed(fSpeed);
                            m_WpfSpeeds.Add(wpfSpeed);
                        }
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Picks the first source signal of the stable signal whose type is flight speed or UAV X
        /// velocity. If there is none, m_SpeedSignal stays null and CalData does nothing.
        /// </summary>
        private void SetSpeedSignal(Signal stableSignal)
        {
            m_SpeedSignal = null;
            //得到统计正时，应通道中的速度通道
            List<Signal> lstSourceSignals=stableSignal.GetSourceSignals();
            if (lstSourceSignals == null || lstSourceSignals.Count == 0)
            { return; }
            for (int i = 0; i < lstSourceSignals.Count; i++)
            {
                Signal curSignal = lstSourceSignals[i];
                int nSignalType=curSignal.GetSignalType();
                if ((nSignalType == (int)CalculateType.ORIGIN_FLIGHT_SPEED) || (nSignalType == (int)CalculateType.ORIGIN_UAV_XVELOCITY) )
                {
                    m_SpeedSignal = curSignal;
                    break;
                }
            }
        }
        /// <summary>
        /// 获取速度通道
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="lstSpeed"></param>
        /// <returns></returns>
        private bool GetSpeedList(Signal signal, out List<float> lstSpeed)
        {
            // Succeeds only if MaxSpeed and SpeedStep are both present and produce at least one
            // speed. Parameter values are converted through their string form.
            bool bResult = false;
            lstSpeed = new List<float>();
            //最大速度
            int nMaxSpeed = 0;
            object value;
            bool bMaxSpeed = false;
            bool bSpeedLevel = false;
            if (signal.GetParamValue("MaxSpeed", null, out value))
            {
                nMaxSpeed = ObdeVio.ExtFun.ToInt(value.ToString());
                bMaxSpeed = true;
            }
            //速度步长
            int nSpeedStep = 0;
            if (signal.GetParamValue("SpeedStep", null, out value))
            {
                nSpeedStep = ObdeVio.ExtFun.ToInt(value.ToString());
                // m_SpeedLevel is set whenever SpeedStep exists, even if this signal is later
                // rejected for lacking MaxSpeed.
                m_SpeedLevel = nSpeedStep;
                bSpeedLevel = true;
            }
            if (bMaxSpeed)
            {
                if (bSpeedLevel)
                {
                    lstSpeed=GetSpeedList(nMaxSpeed, nSpeedStep);

                    if (lstSpeed != null && lstSpeed.Count > 0)
                    {
                        bResult = true;
                    }
                }
            } 
            return bResult; 
        }
        /// <summary>
        /// Produces speeds counting down from maxSpeed in steps of speedLevel. maxSpeed itself and
        /// any value at or below 0 are excluded.
        /// </summary>
        private List<float> GetSpeedList(int maxSpeed, int speedLevel)
        {
            List<float> speedList = new List<float>();
            try
            {
                // Example: max 100 with step 30 gives 70, 40, 10; max 100 with step 25 gives 75,
                // 50, 25. A step of 0 or less gives an empty list.
                while (speedLevel > 0 && (maxSpeed - speedLevel) > 0)
                {
                    speedList.Add(maxSpeed - speedLevel);
                    maxSpeed -= speedLevel;
                }
            }
            catch { }
            return speedList;
        }
        /// <summary>
        /// True only for a non-null signal of type S_STABLE_SPEED.
        /// </summary>
        private bool IsStableSignal(Signal signal)
        {
            bool bResult = false;
            if (signal != null && signal.GetSignalType() == (int)CalculateType.S_STABLE_SPEED)
            {
                bResult = true;
            }
            return bResult;
        }
        /// <summary>
        /// Reads the IsStableSpeed parameter. A missing parameter, a null value or a non-bool value
        /// all count as false.
        /// </summary>
        private bool IsStableSpeed(Signal signal)
        {
            bool bResult = false;
            object value;
            if (signal != null && signal.GetParamValue("IsStableSpeed", null, out value)) { if (value != null&&value is bool) { bResult = (bool)value; } }
            return bResult;
        }
        /// <summary>
        /// 根据数据计算明义值
        /// </summary>
        private void SetMingYiValues()
        {
            // Nothing happens until both the speed buckets and the signal exist, so the rows are
            // never sized before the number of columns is known.
            if ((m_WpfSpeeds.Count <= 0) || m_Siganl == null)
            { return; }
            //添加数据
            if (m_WpfValues.Count != m_Rank)
            {
                // Rows are rebuilt with levels 1..m_Rank and zeroed counts. If the number already
                // matches, the existing rows and their counts are kept and only their bounds
                // change below.
                m_WpfValues.Clear();
                for (int i = 0; i < m_Rank; i++)
                {
                    int nLevel = i + 1;
                    float fMingYiValue = 0;

                    float[] fMingYiSpeeds = new float[m_WpfSpeeds.Count];
                    WpfValue wpfValue = WpfValue.CreateWpfValue(nLevel, fMingYiValue, fMingYiSpeeds);
                    m_WpfValues.Add(wpfValue);
                }

            }

            int nInstant = 0;
            double startTime = 0.0;
            double endTime = 0.0;

            if (m_DataPreView != null)
            {
                var lstRedLine = m_DataPreView.GetYellowLinePos();
                PreviewInfo info = m_DataPreView.GetTimeArea();
                nInstant = info.InstantIndex;
                startTime = info.StartTime;
                endTime = info.EndTime;
            }

            //获取数据
            float[] lstYSignalValue;
            float[] lstXSignalValue;
            // Only Y values are needed here, since the bounds depend on the range of values, not
            // on time.
            GetSourceData(out lstYSignalValue, out lstXSignalValue, startTime, endTime, nInstant,false);

            // With fewer than two samples the rows keep their previous bounds, which are zero
            // after a rebuild.
            if (lstYSignalValue != null && lstYSignalValue.Length >= 2)
            {
                float max=  lstYSignalValue.Max();
                float min= lstYSignalValue.Min();
                // Splits [min, max] into m_Rank equal bands. For example, min 0, max 10 and rank 4
                // give the bounds 2.5, 5, 7.5 and 10, so the last bound equals the maximum. If all
                // samples are equal, every bound equals the minimum.
                float value=(max-min) / m_Rank;
                for (int i = 0; i < m_Rank; i++)
                {
                    float fValue = min + (i+1) * value;
                    fValue= ObdeVio.ExtFun.Round(fValue, 3);
                    // Rows are found by level, not by position, so each bound goes to the row
                    // whose m_Level is i+1.
                    WpfValue wpfValue = GetWpfValue(i+1);
                    if (wpfValue != null)
                    { wpfValue.MingYiValue = fValue; }
                }
            }
        }
        /// <summary>
        /// 获取time处得到统计信息
        /// </summary>
        /// <param name="lstSignalValue"></param>
        /// <param name="endInstant"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        private long GetSourceData(out float[] lstYData, out float[] lstXData, double m_Start, double m_End, int m_InstantIndex,bool needX=true)
        {
            // Returns the number of samples read. Both outputs stay null when there is no signal
            // or the range is invalid.
            lstYData = null;
            lstXData = null;
            if (m_Siganl == null)
            {
                return 0;
            }
            long nReadedCount = 0;

            float nFreq = m_Siganl.GetSampleFreq();
            // The sample range covers both ends of the area. For example, at 100 Hz with start 1.0
            // and end 2.5, nStart is 100 and nCount is (250 − 100) + 1 = 151.
            long nStart = (long)(m_Start * nFreq);
            long nCount = (long)((m_End * nFreq) - nStart) + 1;

            if (nStart >= 0 && nCount > 0)
            {
                nReadedCount = m_Siganl.ReadSerialDataFromFile(m_InstantIndex, nStart, nCount, ref lstYData, ref lstXData, needX);
            }
            return nReadedCount;
        }
        /// <summary>
        /// 获取time处得到统计信息的速度（速度信号，统计时速度，每次统计时时间）
        /// </summary>
        /// <param name="lstSignalValue"></param>
        /// <param name="endInstant"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        private long GetSpeedData(out float[] lstYData, out float[] lstXData,out List<float[]> lstzdata, double m_Start, double m_End, int m_InstantIndex)
        {
            // Reads the speed signal's statistic entries over the same area as GetSourceData, with
            // the outputs staying null when there is no speed signal.
            lstYData = null;
            lstXData = null;
            lstzdata = null;

            if (m_SpeedSignal== null)
            {
                return 0;
            }
            long nReadedCount = 0;

            // The range is computed with the main signal's sample frequency, which keeps it
            // identical to the range read by GetSourceData.
            float nFreq = m_Siganl.GetSampleFreq();
            long nStart = (long)(m_Start * nFreq);
            long nCount = (long)((m_End * nFreq) - nStart) + 1;

            if (nStart >= 0 && nCount > 0)
            {
                nReadedCount = m_SpeedSignal.ReadStatDataFromFile(m_InstantIndex, nStart, nCount, out lstYData, out lstXData, out lstzdata);
            }
            return nReadedCount;
        }
        /// <summary>
        /// 设置数据表的列
        /// </summary>
        private void SetDataGridColumns()
        {
            // Columns are always cleared first, so with no speeds the grid ends up with none at
            // all.
            dataGrid.Columns.Clear();

            if (m_WpfSpeeds == null || m_WpfSpeeds.Count == 0)
            { return; }
            //明义值  msp
            Binding rankBinding = CreateBinding("MingYiValue");

            // The band-bound column takes its width from the XAML header element
            // accelerationSpeedColumn, so the grid and the header line up.
            DataGridTextColumn rankColumn = CreateDataGridTextColumn(rankBinding, accelerationSpeedColumn.Width);
            dataGrid.Columns.Add(rankColumn);
            //根据速度创建数据列
            for (int i = 0; i < m_WpfSpeeds.Count; i++)
            {
                // An indexed path binds column i to element i of each row's array, so every row's
                // MingYiSpeeds must have at least m_WpfSpeeds.Count elements.
                Binding speedBinding = CreateBinding("MingYiSpeeds[" + i.ToString() + "]");
                DataGridTextColumn speedColumn = CreateDataGridTextColumn(speedBinding, GetDataColumnWidth());
                dataGrid.Columns.Add(speedColumn);
            }
            // New columns have no styling yet, so the grid-line and colour settings are applied
            // again.
            SetStyle();
        }
        /// <summary>
        /// Shares the panel width, minus the first column, evenly among the speeds. For example, a
        /// panel of 660 with a first column of 120 gives 540 / 6 = 90 per column; with 12 speeds it
        /// would be 45, which is raised to 60.
        /// </summary>
        private double GetDataColumnWidth()
        {
            double width = DataColumnMinWidth;

            if (m_Panel != null)
            {
                double panelWidth = m_Panel.Width - accelerationSpeedColumn.Width;
                if (panelWidth > 0 && m_WpfSpeeds.Count > 0)
                {
                    width = panelWidth / m_WpfSpeeds.Count;
                }
            }
            if (width < DataColumnMinWidth)
            {
                width = DataColumnMinWidth;
            }
            return width;
        }
        /// <summary>
        /// One-way bindings, since the grid only displays values computed in code.
        /// </summary>
        private Binding CreateBinding(string path)
        {
            //绑定
            Binding binding = new Binding(path)
            {
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            return binding;
        }
        /// <summary>
        /// Columns are read-only, so edits in the grid cannot change the counts.
        /// </summary>
        private DataGridTextColumn CreateDataGridTextColumn(Binding binding, double width)
        {
            DataGridTextColumn column = new DataGridTextColumn();

            column.Width = width;
            column.IsReadOnly = true;
            column.Binding = binding;

            return column;
        }
        /// <summary>
        /// 获取第level个统计值对象
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private WpfValue GetWpfValue(int level)
        {
            // Returns null when no row has that level, and the caller then skips it.
            var wpfValue = (from it in m_WpfValues where it.m_Level == level select it).FirstOrDefault();
            return wpfValue;
        }

        /// <summary>
        /// Uses a clone of the main controller's style, so this control's settings do not affect
        /// the shared style. Without a controller, param stays null and nothing changes.
        /// </summary>
        private void SetStyle()
        {
            Display.StyleParamter param = null;

            if (m_IMainController != null)
            {
                param = m_IMainController.GetChartStyle().GetStyle().Clone();
            }
            SetStyleParam(param);
        } 
        /// <summary>
        /// Applies the panel colour as background and the title colour as foreground to both the
        /// control and the grid rows.
        /// </summary>
        public override void SetStyleParam(Display.StyleParamter param)
        {
            if (param == null)
            {
                return;
            }
            if (m_IMainController == null)
            { return; }
            SolidColorBrush backBrush = ElriTix.GetColorBrush(param.ClrChartPanel);
            SolidColorBrush foreBrush = ElriTix.GetColorBrush(param.ClrTitle);
            Background = backBrush;
            Foreground = foreBrush;
            dataGrid.RowBackground = backBrush;
            dataGrid.Foreground = foreBrush;

            Brush borderBrush = Brushes.Black;
            ChartStyleParamSet chartStyleSet = m_IMainController.GetChartStyle();
            // The black chart style gets white grid lines and borders; every other style uses
            // black.
            if (chartStyleSet.GetStyleEnum() == Display.CHART_STYLE.BLACK)
            { borderBrush = Brushes.White; }

            dataGrid.HorizontalGridLinesBrush = borderBrush;
            dataGrid.VerticalGridLinesBrush = borderBrush;
            accelerationSpeedColumn.BorderBrush = borderBrush;
            // Header cells are WpfSpeed items, so their border is set through the bound property
            // rather than on a control.
            if (m_WpfSpeeds != null && m_WpfSpeeds.Count > 0)
            {
                for (int i = 0; i < m_WpfSpeeds.Count; i++)
                {
                    WpfSpeed wpfSpeed = m_WpfSpeeds[i];
                    wpfSpeed.BorderBrush = borderBrush;
                }
            }
        }
        /// <summary>
        /// 重置列宽
        /// </summary>
        public override void ResetColumnWidth()
        {
            // Returns when there are no columns yet, because widths are only meaningful after
            // SetDataGridColumns.
            if (this.dataGrid.Columns.Count == 0)
            { return; }

            double nDataColumnWidth = GetDataColumnWidth();

            for (int i = 0; i < m_WpfSpeeds.Count; i++)
            {
                WpfSpeed wpfSpeed = m_WpfSpeeds[i];
                wpfSpeed.SpeedWidth = nDataColumnWidth;
            }
            for (int i = 0; i < dataGrid.Columns.Count; i++)
            {
                // Column 0 holds the band bounds and keeps its fixed width; only the speed columns
                // and their header cells share the computed width.
                if (i != 0)
                {
                    var dataColumn = dataGrid.Columns[i];
                    dataColumn.Width = nDataColumnWidth;
                }
            }
        }
        /// <summary>
        /// 是否存在数据 
        /// </summary>
        /// <returns></returns>
        public override bool IsExistData()
        {
            // Reports data once speed buckets exist, whether or not CalData has filled the counts
            // yet.
            if (m_WpfSpeeds == null || m_WpfSpeeds.Count == 0)
            { return false; }
            return true;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public override bool Save(String fileName)
        {
            // Returns false without creating a workbook when there are no speeds.
            if (m_WpfSpeeds == null || m_WpfSpeeds.Count == 0)
            { return false; }
            MSExcel.Create(false);
          
                //创建列表头  
                //第一列
                MSExcel.SetCellValue(1, 1, MultiLanguage.GetText((int)LanguageType.GetIndex.IDMENU_ACTION_STAT_MINGYI));
                // Column 1 holds the band-bound title in row 1 and the speed-level label in row 2.
                // Speeds follow from column 2, each with a merged border over rows 1 and 2.
                MSExcel.SetBorder(1, 1);
                //速度  A1
                MSExcel.SetCellValue(2, 1, MultiLanguage.GetText((int)LanguageType.GetIndex.IDMENU_ACTION_STAT_SPLEVEL));
                MSExcel.SetBorder(2, 1);
                //速度，从第三列开始
                int nCol = 2;
                for (int i = 0; i < m_WpfSpeeds.Count; i++)
                {
                    WpfSpeed datum = m_WpfSpeeds[i];
                    float fValue = datum.Speed;
                    MSExcel.SetMergeRowValue(1, 2, nCol, fValue);
                    MSExcel.SetMergeBorder(1, nCol, 2, nCol);
                    nCol++;
                }

                //创建数据行
                int nRow = 2;
                // Data rows start at row 3, one per band, with the bound in column 1 and the
                // counts from column 2 on, in speed order.
                for (int i = 0; i < m_WpfValues.Count; i++)
                {
                    nRow++;//行号变大
                    int nColBegin = 1;
                    WpfValue wpfValue = m_WpfValues[i];
                  
                    //明义值
                    float mymingYiValue = wpfValue.MingYiValue;
                    float[] fMingYiSpeeds = wpfValue.MingYiSpeeds;

                    MSExcel.SetCellValue(nRow, nColBegin, mymingYiValue);
                    MSExcel.SetBorder(nRow, nColBegin);

                    if (fMingYiSpeeds != null && fMingYiSpeeds.Length != 0)
                    {
                        nColBegin++;
                        for (int j = 0; j < fMingYiSpeeds.Length; j++)
                        {
                            float value = fMingYiSpeeds[j];
                            MSExcel.SetCellValue(nRow, nColBegin, value);
                            MSExcel.SetBorder(nRow, nColBegin);
                            nColBegin++;
                        }
                    }

                }

                // The workbook is formatted, saved and closed in that order; the method returns
                // true once these calls complete.
                MSExcel.Format();
                MSExcel.Save(fileName, false);
                MSExcel.Close();

            return true;
        }
        #endregion
    }

    /// <summary>
    /// Row model for a signal list: it holds the signal, its name, the localized column titles and
    /// column widths, and raises change notifications for the properties that have setters with
    /// notification.
    /// </summary>
    internal class WpfSignal : INotifyPropertyChanged
    {
        public Signal m_Signal;

        public WpfSignal()
        {
            // The titles are looked up once when the object is built. MingYi and PinCi raise no
            // notification, so later changes would not reach bindings.
            MingYi = MultiLanguage.GetText((int)LanguageType.GetIndex.IDMENU_ACTION_STAT_R_MINGYI);
            PinCi = MultiLanguage.GetText((int)LanguageType.GetIndex.IDMENU_ACTION_STAT_F_CI);
        }

        public string MingYi
        {
            get;
            set;
        }
        public string PinCi
        {
            get;
            set;
        }
        /// <summary>
        /// SignalName notifies on every set, even when the value is unchanged.
        /// </summary>
        private string _SignalName;
        public string SignalName
        {
            get
            {
                return _SignalName;
            }
            set
            {
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
        }

        /// <summary>
        /// Defaults to black, the same default border that SetStyleParam uses for non-black styles.
        /// </summary>
        private Brush _BorderBrush = Brushes.Black;
        public Brush BorderBrush
        {
            get
            {
                return _BorderBrush;
            }
            set
            {
                _BorderBrush = value;
                OnPropertyChanged("BorderBrush");
            }
        }
        /// <summary>
        /// Default column widths; each setter raises PropertyChanged so bound columns resize.
        /// </summary>
        private double _MingYiWidth = 60;
        /// <summary>
        /// 列宽
        /// </summary>
        public double MingYiWidth
        {
            get
            {
                return _MingYiWidth;
            }
            set
            {
                _MingYiWidth = value;
                OnPropertyChanged("MingYiWidth");
            }
        }
        private double _PinCiWidth = 60;
        /// <summary>
        /// PinCi列宽
        /// </summary>
        public double PinCiWidth
        {
            get
            {
                return _PinCiWidth;
            }
            set
            {
                _PinCiWidth = value;
                OnPropertyChanged("PinCiWidth");
            }
        }

        private double _SignalNameWidth = 120;
        /// <summary>
        /// 通道名的宽度
        /// </summary>
        public double SignalNameWidth
        {
            get
            {
                return _SignalNameWidth;
            }
            set
            {
                _SignalNameWidth = value;
                OnPropertyChanged("SignalNameWidth");
            }
        }

        /// <summary>
        /// Calls GetName on the signal, so a null signal throws here.
        /// </summary>
        public static WpfSignal CreateWpfSignal(Signal signal)
        {
            return new WpfSignal() { m_Signal = signal, SignalName = signal.GetName() };
        }
        #region 通知
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies nothing and checks the handler list only for null before raising the event.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }

    /// <summary>
    /// SignalControl.xaml 的交互逻辑
    /// </summary>
    public partial class SignalControl : UserControl
    {
        /// <summary>
        /// Loads the control's XAML content; the class has no other behaviour.
        /// </summary>
        public SignalControl()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// One table row: the band's level, its upper bound and one count per speed bucket.
    /// </summary>
    internal class WpfValue : INotifyPropertyChanged
    {
        /// <summary>
        /// A public field rather than a property, so it cannot be bound in XAML. GetWpfValue uses
        /// it to find a row by level.
        /// </summary>
        public int m_Level;
        private float _MingYiValue;
        public float MingYiValue
        {
            get
            {
                return _MingYiValue;
            }
            set
            {
                // Notifies only on an actual change, so rewriting the same rounded bound causes no
                // refresh.
                if (_MingYiValue != value)
                {
                    _MingYiValue = value;
                    OnPropertyChanged("MingYiValue");
                }
            }
        }

        private float[] _MingYiSpeeds;
        public float[] MingYiSpeeds
        {
            get
            {
                return _MingYiSpeeds;
            }
            set
            {
                // Always notifies, which is why callers replace the whole array. Changing its
                // elements in place would not update the grid.
                _MingYiSpeeds = value;
                OnPropertyChanged("MingYiSpeeds");
            }
        }

        /// <summary>
        /// Object-initializer assignments go through the property setters, so any handlers already
        /// attached would be notified; none can be attached at this point.
        /// </summary>
        public static WpfValue CreateWpfValue(int level, float mingYiValue, float[] mingYiSpeeds)
        {
            return new WpfValue()
            {
                m_Level = level,
                MingYiValue = mingYiValue,
                MingYiSpeeds = mingYiSpeeds
            };
        }
        #region 通知
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised from every notifying setter above, using the property name as written in the
        /// binding paths.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
