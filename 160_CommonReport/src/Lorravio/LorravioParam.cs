/*
 * Holds the settings for a report: header text, line types, a start–end window with an interval
 * and a statistics scale, and which charts to include. It also computes values derived from those
 * settings. The constructor defaults the window to the day before now, reserves fixed image paths
 * in a temp folder, and builds fixed reference curves: two Bs6472 curves and three USBM curves.
 * GetTime splits the window into boundaries, GetDataPos turns the boundaries into sample offsets
 * and counts, and CalTableData feeds each span to every WpfSignal. The PVS methods combine the
 * values at the same result index across all WpfSignals, so the signals' result lists must line up
 * index by index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ExportDataPlugin;

namespace CommonReport.Lorravio
{
    /// <summary>
    /// 报表导出参数
    /// </summary>
    public class LorravioParam
    {
        // 报告编号
        public string m_ReportNo;
        // 报告地点
        public string m_Location;
        // 报告客户
        public string m_Client;
        // 报告用户
        public string m_UserName;
        // 备注
        public string m_General;
        // 第一条线路类型
        public LineType m_Line1Type;
        // 第二条线路类型
        public LineType m_Line2Type;
        // 数据间隔
        public float m_TimeInterval;
        // 数据间隔类型
        public TimeType m_TimeIntervalType;
        // 时间刻度－统计刻度
        public float m_TimeScale;
        // 时间刻度－统计刻度类型
        public TimeType m_TimeScaleType;
        // 开始时间
        public DateTime m_StartTime;
        // 结束时间
        public DateTime m_EndTime;
        // 表格控件
        public bool m_IsTable = true;
        // 直方图控件
        public bool m_IsHistogram = true;
        // 曲线图控件
        public bool m_IsGraph = true;
        // 4个方向的数据
        public ObservableCollection<WpfSignal> WpfSignals { get; set; }
        // bs6472线路
        public List<Algorithm.Signal> m_Bs6472Signals;
        // usbm线路
        public List<Algorithm.Signal> m_USBMSignals;

        /// <summary>
        /// These four paths are filled by InitImagePath with files in the LorravioSoft temp folder.
        /// The empty strings set in the constructor are overwritten straight after.
        /// </summary>
        public string m_LogoPath;
        public string m_ScatterPath;
        public string m_HistogramPath;
        public string m_GraphPath;
        // 构造函数
        public LorravioParam()
        {
            m_ReportNo = "001";                                                                 // 报告编号
            m_Location = "";                                                                    // 报告地点
            m_Client = "";                                                                      // 报告客户
            m_UserName = "";                                                                    // 报告用户
            m_General = "";                                                                     // 备注
            m_Line1Type = LineType.Bs6472;                                                      // 第一条线路类型
            m_Line2Type = LineType.Bs6472;                                                      // 第二条线路类型
            m_TimeInterval = 1;                                                                 // 数据间隔
            m_TimeIntervalType = TimeType.Minute;                                               // 数据间隔类型
            // The end time is taken first so that the start is exactly one day before it, rather
            // than before a second reading of the clock.
            m_EndTime = DateTime.Now;
            m_StartTime = m_EndTime.AddDays(-1);                                                // 开始时间
            m_TimeScale = 5;                                                                    // 时间刻度－统计刻度
            m_TimeScaleType = TimeType.Minute;                                                  // 时间刻度－统计刻度类型
            WpfSignals = new ObservableCollection<WpfSignal>();                                // 4个方向的数据
            m_IsTable = true;                                                                   // 表格控件
            m_IsHistogram = true;                                                               // 直方图控件
            m_IsGraph = true;
            m_LogoPath = "";
            m_ScatterPath = "";
            m_HistogramPath = "";
            m_GraphPath = "";
            // Each new instance deletes any Logo, Scatter, Histogram or Graph image left in the
            // temp folder by an earlier instance.
            InitImagePath();
            // Each instance builds its own reference curve signals, so the lists returned by the
            // getters are not shared between instances.
            InitBs6472Signals();
            InitUSBMSignals();
        }

        /// <summary>
        /// 设置图片的路径
        /// </summary>
        void InitImagePath()
        {
            // 获取文件夹路径
            string strTempDir = System.IO.Path.GetTempPath();
            // The separator check keeps the folder path from ending up with a doubled or missing
            // backslash before the subfolder name.
            if (!strTempDir.EndsWith("\\"))
            {
                strTempDir += "\\";
            }
            strTempDir += "LorravioSoft\\";
            // The folder is created if it doesn't exist, so the later Path.Combine calls point
            // into a folder that exists.
            if (!System.IO.Directory.Exists(strTempDir))
            {
                System.IO.Directory.CreateDirectory(strTempDir);
            }
            // 设置logo路径
            string strLogoPath = System.IO.Path.Combine(strTempDir, "Logo.jpg");
            // Deleting the file at construction means the path points to no file until something
            // writes an image there.
            if (System.IO.File.Exists(strLogoPath))
            {
                System.IO.File.Delete(strLogoPath);
            }
            m_LogoPath = strLogoPath;

            // 设置Scatter路径
            string strScatterPath = System.IO.Path.Combine(strTempDir, "Scatter.jpg");
            if (System.IO.File.Exists(strScatterPath))
            {
                System.IO.File.Delete(strScatterPath);
            }
            m_ScatterPath = strScatterPath;

            // 设置Histogram路径
            string strHistogramPath = System.IO.Path.Combine(strTempDir, "Histogram.jpg");
            if (System.IO.File.Exists(strHistogramPath))
            {
                System.IO.File.Delete(strHistogramPath);
            }
            m_HistogramPath = strHistogramPath;

            // 设置Graph路径
            string strGraphPath = System.IO.Path.Combine(strTempDir, "Graph.jpg");
            if (System.IO.File.Exists(strGraphPath))
            {
                System.IO.File.Delete(strGraphPath);
            }
            m_GraphPath = strGraphPath;
        }

        // 获得时间间隔的秒数
        public long GetTimeIntervalSecond()
        {
            // GetSecond truncates to whole seconds, so an interval of 0.5 with type Second gives
            // 0. GetTime then returns only the start and end times.
            return GetSecond(m_TimeInterval, m_TimeIntervalType);
        }

        // 获得时间间隔的时间列表，间隔是m_TimeInterval
        public List<DateTime> GetTimeIntervalDateList()
        {
            // When the start is before the end, the list begins with m_StartTime and ends with
            // m_EndTime. When the start is not before the end, the list is empty.
            return GetTime(m_StartTime, m_EndTime, GetTimeIntervalSecond());
        }

        // 获得时间刻度的秒数
        public long GetTimeScaleSecond()
        {
            return GetSecond(m_TimeScale, m_TimeScaleType);
        }

        // 获得时间刻度的时间列表，间隔是m_TimeScale
        public List<DateTime> GetTimeScaleDateList()
        {
            return GetTime(m_StartTime, m_EndTime, GetTimeScaleSecond());
        }

        // 获得全方向的最大峰值速度
        public List<PPVValue> GetAllDirectionMaxPPV()
        {
            // One PPVValue is added per WpfSignal, in collection order. An empty collection gives
            // an empty list.
            List<PPVValue> lstPPVValue = new List<PPVValue>();

            for (int i = 0; i < WpfSignals.Count; i++)
            {
                lstPPVValue.Add((WpfSignals[i].GetMaxPPV()));
            }

            return lstPPVValue;
        }

        // 计算合峰值速度
        public PVSValue GetMaxPVSValue()
        {
            // The search starts from a value of 0 stamped with the current time. If the list is
            // empty or no value is above 0, that placeholder is returned. The strict comparison
            // keeps the first of several equal maxima.
            PVSValue pvsValue = new PVSValue(DateTime.Now, 0, 0);
            List<PVSValue> lstPvs = GetAllPVSValue();
            for (int i = 0; i < lstPvs.Count; i++)
            {
                if (lstPvs[i].m_Value > pvsValue.m_Value)
                    pvsValue = lstPvs[i];
            }
            return pvsValue;
        }
        // 计算Time-PVS
        public List<PVSValue> GetAllPVSValue()
        {
            List<PVSValue> lstPvs = new List<PVSValue>();
            // The first signal's result list sets the count, the times and the frequencies. Every
            // other signal needs at least as many results, or the indexing in GetPVSValue throws.
            if (WpfSignals.Count > 0)
            {
                List<PPVValue> lstPpv = WpfSignals[0].GetResult();
                for (int i = 0; i < lstPpv.Count; i++)
                {
                    DateTime tEachTime = lstPpv[i].m_Time;
                    // The combined value is rounded to 3 decimals. The frequency comes from the
                    // first signal alone and is rounded to 1 decimal.
                    float val = ObdeVio.ExtFun.Round(GetPVSValue(i), 3);
                    float hz = ObdeVio.ExtFun.Round(lstPpv[i].m_Freq, 1);
                    PVSValue pvsValue = new PVSValue(tEachTime, val, hz);
                    lstPvs.Add(pvsValue);
                }
            }
            return lstPvs;
        }

        /// <summary>
        /// Takes the value at dataIndex from each WpfSignal in collection order and passes the
        /// array to PVSValue.GetPVSValue. GetResult is called once per signal for every index.
        /// </summary>
        float GetPVSValue(int dataIndex)
        {
            float[] xyz = new float[WpfSignals.Count];
            for (int i = 0; i < xyz.Length; i++)
            {
                xyz[i] = WpfSignals[i].GetResult()[dataIndex].m_Value;
            }
            return PVSValue.GetPVSValue(xyz);
        }



        /// <summary>
        /// 设置Xunit
        /// </summary>
        /// <param name="statSigal"></param>
        public static void SetXHZ(Algorithm.Signal statSigal)
        {
            // Both the X unit and the Y unit text come from the multi-language table, so they
            // follow the selected language.
            statSigal.SetXUnit(ObdeVio.MultiLanguage.GetText(33294));
            statSigal.SetUnit(ObdeVio.MultiLanguage.GetText(33293));
        }

        /// <summary>
        /// 设置Time
        /// </summary>
        /// <param name="statSigal"></param>
        public static void SetXTime(Algorithm.Signal statSigal)
        {
            // The X unit here is the literal "Time" and is not translated. The Y unit is cleared.
            statSigal.SetXUnit("Time");
            statSigal.SetUnit("");
        }
        private void InitBs6472Signals()
        {
            // Builds two curves: XY with creation index and default color 0, and Z with index and
            // color 1. Each SaveStatDataToBuffer call adds one point, and the fourth argument
            // rises from 1 to 80 across the calls.
            m_Bs6472Signals = new List<Algorithm.Signal>();
            // XY速度
            StatSignal statSignal = StatSignal.CreateStatSignal<StatSignal>(null, 0);
            SetXHZ(statSignal);
            statSignal.SetColor(Display.GraphAttribute.GetDefaultColor(0).ToArgb());
            statSignal.SetMaxMinCoordValue(1, 300);
            statSignal.ChangeSignalName("Bs6472_XY");
            // The XY curve falls from 102.9234 to 51.4617 by the point at 2 and stays flat at
            // 51.4617 from there to 80.
            statSignal.SaveStatDataToBuffer(0, 0, 102.9234f, 1, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 82.31312f, 1.25f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 64.26312f, 1.6f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 2, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 2.5f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 3.15f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 4, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 5, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 6.3f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 8, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 10, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 12.5f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 16, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 20, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 25, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 31.5f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 40, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 50, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 63, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 80, null, false);
            m_Bs6472Signals.Add(statSignal);
            // Z速度
            statSignal = StatSignal.CreateStatSignal<StatSignal>(null, 1);
            SetXHZ(statSignal);
            statSignal.SetColor(Display.GraphAttribute.GetDefaultColor(1).ToArgb());
            statSignal.SetMaxMinCoordValue(1, 300);
            statSignal.ChangeSignalName("Bs6472_Z");
            // The Z curve falls more steeply and stays flat at 18.05 from the point at 8 onward.
            statSignal.SaveStatDataToBuffer(0, 0, 288.03192f, 1, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 206.10284f, 1.25f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 142.09575f, 1.6f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 101.89929f, 2, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 72.84007f, 2.5f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 51.4617f, 3.15f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 35.971985f, 4, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 28.803192f, 5, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 22.91454f, 6.3f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 18.05f, 8, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 18.05f, 10, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 18.05f, 12.5f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 18.05f, 16, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 18.05f, 20, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 18.05f, 25, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 18.05f, 31.5f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 18.05f, 40, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 18.05f, 50, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 18.05f, 63, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 18.05f, 80, null, false);
            m_Bs6472Signals.Add(statSignal);
        }
        private void InitUSBMSignals()
        {
            m_USBMSignals = new List<Algorithm.Signal>();
            // Three USBM curves use indexes and default colors 2, 3 and 4, so they are drawn in
            // colors different from the Bs6472 curves. They have 4, 3 and 3 points.
            StatSignal statSignal = StatSignal.CreateStatSignal<StatSignal>(null, 2);
            SetXHZ(statSignal);
            statSignal.SetColor(Display.GraphAttribute.GetDefaultColor(2).ToArgb());
            statSignal.SetMaxMinCoordValue(1, 300);
            statSignal.ChangeSignalName("USBM_0");
            statSignal.SaveStatDataToBuffer(0, 0, 5, 1, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 19, 4, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 19, 15, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 50.8f, 30, null, false);
            m_USBMSignals.Add(statSignal);

            statSignal = StatSignal.CreateStatSignal<StatSignal>(null, 3);
            SetXHZ(statSignal);
            statSignal.SetColor(Display.GraphAttribute.GetDefaultColor(3).ToArgb());
            statSignal.SetMaxMinCoordValue(1, 300);
            statSignal.ChangeSignalName("USBM_1");
            statSignal.SaveStatDataToBuffer(0, 0, 19, 11.3f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 50.8f, 30, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 50.8f, 100, null, false);
            m_USBMSignals.Add(statSignal);

            statSignal = StatSignal.CreateStatSignal<StatSignal>(null, 4);
            SetXHZ(statSignal);
            statSignal.SetColor(Display.GraphAttribute.GetDefaultColor(4).ToArgb());
            statSignal.SetMaxMinCoordValue(1, 300);
            statSignal.ChangeSignalName("USBM_2");
            statSignal.SaveStatDataToBuffer(0, 0, 12.7f, 2.63f, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 12.7f, 10, null, false);
            statSignal.SaveStatDataToBuffer(0, 0, 50.8f, 40, null, false);
            m_USBMSignals.Add(statSignal);
        }
        public List<Algorithm.Signal> GetBs6472Signals()
        {
            // The stored list itself is returned, not a copy, so a caller's changes alter this
            // instance's curves.
            return m_Bs6472Signals;
        }
        public List<Algorithm.Signal> GetUSBMSignals()
        {
            return m_USBMSignals;
        }

        // 计算表格里的数据
        public void CalTableData()
        {
            // 获得时间间隔列表
            List<DateTime> lstTime = GetTimeIntervalDateList();
            // 获得采样频率
            float sampleFreq = WpfSignals[0].GetSampleFreq();
            // 得到WaveIndex和WaveCount
            List<Algorithm.DATAPOS> lstDataPos = GetDataPos(lstTime, sampleFreq);
            // 表格数据准备运算
            foreach (WpfSignal signal in WpfSignals)
            {
                // Every signal is prepared before any value is added to any signal. CalTableData
                // reads WpfSignals[0] for the sample rate, so it needs at least one signal, and
                // that one rate is used for all signals.
                signal.PrepareCal();
            }
            // 表格数据运算
            for (int i = 0; i < lstDataPos.Count; i++)
            {
                foreach (WpfSignal signal in WpfSignals)
                {

                    // There is one position per pair of neighbouring times, so lstTime[i + 1] is
                    // the end of span i and stays in range. Example: 00:00 to 00:03 at 1 minute
                    // gives 3 spans. At 100 Hz these are offsets 0, 6000 and 12000 of 6000 samples
                    // each, and the values are stamped 00:01, 00:02 and 00:03.
                    signal.AddValue(lstTime[i + 1], lstDataPos[i]);
                }
            }
        }

        #region 数据处理
        /// <summary>
        /// 根据时间类型，计算对应的秒数
        /// </summary>
        /// <param name="val"> 值</param>
        /// <param name="timeType">时间类型</param>
        /// <returns></returns>
        public static long GetSecond(float val, TimeType timeType)
        {
            // A TimeType not matched by any case leaves 0. The cast truncates the result, so 1.5
            // Hour gives 5400 and 0.4 Minute gives 24.
            long second = 0;

            switch (timeType)
            {
                case TimeType.Day:
                    second = (long)(val * 24 * 60 * 60);
                    break;
                case TimeType.Hour:
                    second = (long)(val * 60 * 60);
                    break;
                case TimeType.Minute:
                    second = (long)(val * 60);
                    break;
                case TimeType.Second:
                    second = (long)(val);
                    break;
                default:
                    break;
            }

            return second;
        }

        /// <summary>
        /// 根据数据间隔，将开始时间到结束时间，按照二级时间划分为秒，返回划分后的时间列表。第1个时间一定是开始时间，最后一个时间一定是结束时间
        /// </summary>
        /// <param name="dtStart">开始时间</param>
        /// <param name="dtEnd">结束时间</param>
        /// <param name="second">间隔的秒数</param>
        /// <returns></returns>
        public static List<DateTime> GetTime(DateTime dtStart, DateTime dtEnd, long second)
        {
            List<DateTime> lstTime = new List<DateTime>();
            // A step of 0 or less seconds would never reach dtEnd, so the loop stops after the
            // start time and the whole range becomes one span.
            for (; dtStart < dtEnd; dtStart = dtStart.AddSeconds(second))
            {
                lstTime.Add(dtStart);
                if (second <= 0)
                    break;
            }
            // The end time is appended when stepping stops short of it, so the last span can be
            // shorter than the others. Example: 10:00 to 10:25 with 600 s gives 10:00, 10:10,
            // 10:20, 10:25.
            if (lstTime.Count > 0 && lstTime[lstTime.Count - 1] < dtEnd)
            {
                lstTime.Add(dtEnd);
            }
            return lstTime;
        }
        /// <summary>
        /// 根据时间列表，获得数据点位置
        /// </summary>
        /// <param name="lstDate">时间列表</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <returns></returns>
        public static List<Algorithm.DATAPOS> GetDataPos(List<DateTime> lstDate, float sampleFreq)
        {
            List<Algorithm.DATAPOS> lstDataPos = new List<Algorithm.DATAPOS>();
            long nTotalDataPos = 0;
            // A list with fewer than two times gives no positions.
            for (int i = 0; i < lstDate.Count - 1; i++)
            {
                if (lstDate.Count > i + 1)
                {
                    DateTime dt1 = lstDate[i];
                    DateTime dt2 = lstDate[i + 1];
                    // Each span's count is its length in seconds times the sample rate, truncated.
                    // Example: 60 s at 1000 Hz gives 60000. The offsets add up the truncated
                    // counts, so lost fractions are never added back.
                    long nPerDataCount = (long)((dt2 - dt1).TotalSeconds * sampleFreq);
                    Algorithm.DATAPOS dataPos = new Algorithm.DATAPOS();
                    dataPos.nTotalDataPos = nTotalDataPos;
                    dataPos.nPerDataCount = nPerDataCount;
                    lstDataPos.Add(dataPos);
                    nTotalDataPos += nPerDataCount;
                }
            }
            return lstDataPos;
        }
        #endregion
    }
}
