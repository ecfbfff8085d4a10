/*
 * Drives a static reading view that shows live or recorded signal values in a top table and a list
 * of taken readings in a bottom table, and keeps those readings on disk beside the active run.
 * Signals come either from the project's active run (when m_IsAnalysis is true) or from the shown
 * online hardware channels, and LoadUI rebuilds both tables from them and remembers the result in
 * m_CurrentSignals. LoadUI runs on Init and again when the active run changes, when the hardware
 * link changes, or two seconds after the last sample-parameter change on a current signal.
 * Readings are stored one per pipe-separated text line in StaticChat.txt, settings are stored in
 * StaticParam.xml, and an older single StaticChat.xml is split into these two files on first load.
 * m_MainController, m_Project, m_StaticView and SupportSignalType have to be set before Init, and
 * Dispose saves the settings and detaches every handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using System.Xml;
using System.Windows;
using System.Drawing;
using System.Windows.Media;
using Channel;
using System.IO;
using System.Windows.Threading;
using Display;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// Holds the view settings and the current signal list for one static view, and routes UI
    /// changes and record-file edits through the file helpers below.
    /// </summary>
    public class StaticGlobal
    {
        private const int InValidPageIndex = -1;   //无效页索引(3.3)
        private const int HeaderRowCount = 10;     //头行数(3.3)

        /// <summary>
        /// Names of the files kept in the active run's directory; GetLayOutFilePath selects them
        /// with type codes 0 (records text), 1 (old XML), 2 (tag marker) and any other value
        /// (parameters).
        /// </summary>
        private const string LayOutTextFileName = "StaticChat.txt";
        private const string LayOutXmlFileName = "StaticChat.xml";
        private const string TagFileName = "tag.obj";
        private const string ParamFileName = "StaticParam.xml";

        /// <summary>
        /// Element names of the older StaticChat.xml layout, read only while converting it; several
        /// of them differ from the names WriteParamNode writes to StaticParam.xml (for example
        /// m_DataTakenWay against DataTakenWay).
        /// </summary>
        private const string XML_ROOT = "StaticChat";
        private const string XML_DIGITALCOUNT = "DigitalCount";
        private const string XML_DATATAKENWAY = "m_DataTakenWay";
        private const string XML_DATATYPE = "m_DataType";
        private const string XML_DATATAKENINTERVAl = "m_DataTakenInterval";
        private const string XML_DATATAKENTIMES = "m_DataTakenTimes";
        private const string XML_AVEDATATAKENINTERVAl = "m_AveDataTakenInterval";
        private const string XML_DISPLAYDATATYPE = "DisplayDataType";
        private const string XML_BOTTOMTABLE = "BottomTable";
        private const string XML_TOPTABLE = "TopTable";
        private const string XML_ISUSEDEMARCATELIBWAY = "m_IsUseDemarcateLibWay";
        private const string XML_DEMARCATELIBWAY = "m_DemarcateLibWay";

        /// <summary>
        /// Path used in the old XML to reach the balance string (TopTable/BalanceValues) and the
        /// list of saved readings (BottomTable/Records/Record).
        /// </summary>
        private const string XML_BALANCEVALUES = "BalanceValues";
        private const string XML_RECORDS = "Records";
        private const string XML_RECORD = "Record";

        /// <summary>
        /// Page size for reading records: LoadRecordFile uses it to find the last page, and the
        /// page overload of ReadRecord uses it to turn a page index into a line offset.
        /// </summary>
        public static readonly int MaxRowCount;
        public static readonly bool IsSupportStaticDemarcate;
        /// <summary>
        /// Format string for the loading progress tip; ReadRecord fills its first placeholder with
        /// a whole percentage.
        /// </summary>
        public static readonly string CommonTipFormat;

        /// <summary>
        /// Creates the panel, the empty signal list and the debounce timer, but does not start the
        /// timer; it runs only after a signal reports a sample-parameter change.
        /// </summary>
        public StaticGlobal()
        {
            m_MainPanel = new MainPanel();
            m_CurrentSignals = new List<Algorithm.Signal>();
            InitTimer();
        }

        /// <summary>
        /// Runs once for the type, so MaxRowCount, the demarcation flag and the tip format are
        /// shared by every instance and fixed for the process.
        /// </summary>
        static StaticGlobal()
        {
            CommonTipFormat = MultiLanguage.GetText(30348);
            {
                // Only an ini value of exactly 1 enables static demarcation; a missing key falls
                // back to 0, which leaves it off.
                CommonIniFile inifile = new CommonIniFile(ValteRio.HardWareCfgPath);
                IsSupportStaticDemarcate = inifile.ReadInt("SystemParameter", "IsSupportStaticDemarcate", 0) == 1;
            }
            string strValue = MultiLanguage.GetText(30346);
            // An empty localized text falls back to "100", so the page size is 100 rows unless the
            // resource supplies another number.
            if (string.IsNullOrEmpty(strValue))
            {
                strValue = "100";
            }
            MaxRowCount = ObdeVio.ExtFun.ToInt(strValue);
        }

        #region 公共成员
        public StaticView m_StaticView;
        public MainPanel m_MainPanel;
        public int m_DataTakenWay;  //0手动获取，1自动获取
        public int m_ValueType;  //0瞬时值1峰值
        // 设置采样点次数
        public bool IsSetDataTakenTimes;  //是否设置采样点次数

        public bool m_IsAutoGetValue; //是否是自动取数

        public Common.IMainController m_MainController;
        public Algorithm.IProject m_Project;  //工程

        public Algorithm.ILookupSignal m_OnlineSignalQuery;  //在线信号查找器
        public Algorithm.IDataPreview m_DataPreView;  //数据回放

        /// <summary>
        /// When true, signals are looked up in the project's active run and the active-run-changed
        /// event is watched; when false, they come from the online query and the hardware link
        /// event is watched.
        /// </summary>
        public bool m_IsAnalysis;  //是在线还是离线
        public bool IsVerticalExport;  //垂直导出与水平导出

        public bool m_IsUseDemarcateLibWay; //是否使用标定库
        public DemarcateLibWay m_DemarcateLibWay; //标定库方案

        public DisplayDataType m_DisplayDataType;

        public bool m_IsSupportBalanceReresultDisplay; //是否支持平衡结果显示

        /// <summary>
        /// Required before Init: GetChannelsAndSignals reads it on every load, and online it
        /// handles the analog type apart from the other types.
        /// </summary>
        public List<int> SupportSignalType;  //当前界面支持显示的信号类型

        #region 对外接口
        /// <summary>
        /// Defaults used until LoadParamFile or LoadParamNode overwrite them; they are also written
        /// back on Dispose.
        /// </summary>
        public int m_DigitalCount = 1;  //数值位数
        public float m_DataTakenInterval = 1f;  //取数间隔
        public float m_DataTakenTimes = 1f; //时间取数次数
        public float m_AveDataTakenInterval = 1f; //平均取数间隔
        #endregion
        #endregion

        #region 私有成员

        //记录当前界面的信号列表
        private List<Algorithm.Signal> m_CurrentSignals;

        /// <summary>
        /// Debounce timer: each sample-parameter change restarts it, and its tick reloads the UI
        /// once.
        /// </summary>
        private DispatcherTimer m_Timer;  //定时器

        #endregion

        #region 窗口初始化,释放相关

        /// <summary>
        /// The two-second interval is the quiet period needed after the last parameter change
        /// before the UI reloads.
        /// </summary>
        private void InitTimer()
        {
            m_Timer = new DispatcherTimer();
            m_Timer.Interval = TimeSpan.FromSeconds(2);
            m_Timer.Tick += m_Timer_Tick;
        }

        /// <summary>
        /// Stops the timer and detaches the tick so a pending countdown cannot reload a view that
        /// is being closed.
        /// </summary>
        private void DisposeTimer()
        {
            if (m_Timer == null)
            {
                return;
            }
            m_Timer.Stop();
            m_Timer.Tick -= m_Timer_Tick;
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes every burst of changes cause a single reload, and false keeps
            // the progress tip hidden for this automatic refresh.
            m_Timer.Stop();
            LoadUI(false);
        }

        //从当前的信号列表中去掉信号事件
        private void RemoveCurrentSignalEvent()
        {
            // Must run before m_CurrentSignals is replaced, otherwise signals that are no longer
            // shown would keep restarting the timer.
            foreach (Algorithm.Signal signal in m_CurrentSignals)
            {
                signal.EventSampleParamChanged -= Signal_EventSampleParamChanged;
            }
        }

        //从当前的信号列表中添加信号事件
        private void AddCurrentSignalEvent()
        {
            // Only the offline view listens for sample-parameter changes; online signals are never
            // subscribed here.
            if (!m_IsAnalysis)
            {
                return;
            }
            foreach (Algorithm.Signal signal in m_CurrentSignals)
            {
                signal.EventSampleParamChanged += Signal_EventSampleParamChanged;
            }
        }

        private void Signal_EventSampleParamChanged(object sender, Algorithm.SignalEventArgs e)
        {
            // Stop plus Start restarts the two-second countdown, so changes at 0 s, 1 s and 1.5 s
            // give one reload at about 3.5 s.
            m_Timer.Stop();
            m_Timer.Start();
        }

        //初始化静态工具
        public void Init()
        {
            // The bottom table gets its back-reference before the first LoadUI so that it can call
            // back into this object while it loads.
            m_MainPanel.GetBottomTable().m_StaticGlobal = this;
            LoadUI(true);

            // Exactly one source of reloads is watched, chosen by mode: active run changes
            // offline, hardware link changes online.
            if (m_IsAnalysis)
            {
                m_Project.ActiveRunChanged += m_Project_ActiveRunChanged;
            }
            if (!m_IsAnalysis)
            {
                m_MainController.GetHardWareCtrl().MacLinkChanged += StaticGlobal_MacLinkChanged;
            }
        }

        private void StaticGlobal_MacLinkChanged(object sender, EventArgs e)
        {
            // A link change can change which channels are shown, so the whole layout is rebuilt
            // with the tip visible.
            LoadUI(true);  //特别重要
        }

        //活动数据集改变
        private void m_Project_ActiveRunChanged(object sender, EventArgs e)
        {
            LoadUI(true);
        }
        #endregion

        #region 界面及信号更新
        //通道或者数据更新
        public bool IsSameSignalList()
        {
            // Rebuilds the signal list from the current source and compares it with what the
            // tables show now.
            List<Algorithm.Signal> lstSignal;
            List<HardChannel> lstHardChannel;
            GetChannelsAndSignals(out lstSignal, out lstHardChannel);
            return IsSameSignalList(m_CurrentSignals, lstSignal);
        }

        /// <summary>
        /// Compares by position on signal type, data type and name, so the same signals in another
        /// order count as different; two empty lists compare equal.
        /// </summary>
        private static bool IsSameSignalList(List<Algorithm.Signal> lst1, List<Algorithm.Signal> lst2)
        {
            bool isSameSignalList = true;
            if (lst1.Count != lst2.Count)
            {
                isSameSignalList = false;
                return isSameSignalList;
            }
            for (int i = 0; i < lst1.Count; i++)
            {
                Algorithm.Signal signal1 = lst1[i];
                Algorithm.Signal signal2 = lst2[i];
                if (signal1.GetSignalType() != signal2.GetSignalType() ||
                    signal1.GetDataType() != signal2.GetDataType() ||
                    signal1.GetName() != signal2.GetName())
                {
                    isSameSignalList = false;
                    break;
                }
            }
            return isSameSignalList;
        }

        //获取当前支持的模拟量信号类型
        private void GetChannelsAndSignals(out List<Algorithm.Signal> lstSignal, out List<HardChannel> lstHardChannel)
        {
            Algorithm.ILookupSignal iLookUpSignal;
            if (m_IsAnalysis)
            {
                // Offline the active run serves as the lookup; online it is the controller's
                // online query, which may be null, and the overload below then returns empty
                // lists.
                iLookUpSignal = m_Project.GetActiveIRun();
            }
            else
            {
                iLookUpSignal = m_MainController.GetOnlineQuery();
            }
            GetChannelsAndSignals(iLookUpSignal, m_IsAnalysis, out lstSignal, out lstHardChannel);
        }

        /// <summary>
        /// Always returns two lists of equal length, where the channel at index i belongs to the
        /// signal at index i and is null for a signal without a hardware channel.
        /// </summary>
        private void GetChannelsAndSignals(Algorithm.ILookupSignal iLookUpSignal,
            bool isAnalysis,
            out List<Algorithm.Signal> lstSignal,
            out List<HardChannel> lstHardChannel)
        {
            lstSignal = new List<Algorithm.Signal>();
            lstHardChannel = new List<HardChannel>();
            if (iLookUpSignal == null)
            {
                return;
            }
            if (isAnalysis)
            {
                // Offline all supported types are fetched in one call, sorted, and paired with
                // null channels.
                iLookUpSignal.FindSignal(SupportSignalType, ref lstSignal, true, false);

                if (lstSignal.Count > 0)
                {
                    lstSignal.Sort(Algorithm.Signal.SortSignal);
                }

                for (int i = 0; i < lstSignal.Count; i++)
                {
                    lstHardChannel.Add(null);
                }
                return;
            }

            if (SupportSignalType.Contains(SignalTypeDefine.SIGNAL_TYPE_ANALOG))
            {
                // Online analog signals are derived from the shown analog channels through the
                // online analysis time, keeping only signals whose status is on.
                List<HardChannel> lstChannels = m_MainController.GetOnLineGroupChannelManage().GetShowAnalogChannels();
                Algorithm.AnalysisTime analyse = m_MainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime;
                List<Algorithm.Signal> lstSignals = new List<Algorithm.Signal>();
                List<HardChannel> lstvalidHardChannel = new List<HardChannel>();
                foreach (HardChannel hardChannel in lstChannels)
                {
                    Algorithm.Signal signal = analyse.GetSignalBaseHardChannel(hardChannel);
                    if (signal != null && signal.IsSignalStatusON())
                    {
                        lstSignal.Add(signal);
                        lstSignals.Add(signal);
                        lstvalidHardChannel.Add(hardChannel);
                    }
                }

                // Sorting reorders lstSignal only, while lstSignals keeps the collection order
                // that matches lstvalidHardChannel, so IndexOf finds each sorted signal's channel:
                // collected [B, A] with [cB, cA] sorts to [A, B], and IndexOf(A) = 1 gives cA.
                if (lstSignal.Count > 0)
                {
                    lstSignal.Sort(Algorithm.Signal.SortSignal);
                    for (int i = 0; i < lstSignal.Count; i++)
                    {
                        int index = lstSignals.IndexOf(lstSignal[i]);
                        if (index != -1)
                        {
                            lstHardChannel.Add(lstvalidHardChannel[index]);
                        }
                    }
                    // If any sorted signal cannot be matched, the counts differ and all analog
                    // entries are dropped instead of pairing signals with the wrong channels.
                    if (lstSignal.Count != lstHardChannel.Count)
                    {
                        lstSignal.Clear();
                        lstHardChannel.Clear();
                    }
                }

            }
            {
                // Online the non-analog supported types are appended after the sorted analog
                // block, in lookup order, each with a null channel.
                List<int> lstSupportSignalType = new List<int>(SupportSignalType);
                lstSupportSignalType.Remove(SignalTypeDefine.SIGNAL_TYPE_ANALOG);
                if (lstSupportSignalType.Count > 0)
                {
                    List<Algorithm.Signal> lst = new List<Algorithm.Signal>();
                    iLookUpSignal.FindSignal(lstSupportSignalType, ref lst, true, false);
                    foreach (Algorithm.Signal signal in lst)
                    {
                        lstSignal.Add(signal);
                        lstHardChannel.Add(null);
                    }
                }
            }
        }

        /// <summary>
        /// Offline it always loads the saved layout and records. Online the saved layout is reused
        /// only when the active run's signals match the online ones in order; otherwise fresh
        /// tables without records are built. Passing isNeedLoadActiveRun as false forces the fresh
        /// build.
        /// </summary>
        public void LoadUI(bool isShowTip, bool isNeedLoadActiveRun = true)
        {
            // Handlers are detached from the old signal set here and attached to the new set at
            // the end, so no signal stays subscribed twice.
            RemoveCurrentSignalEvent();
            List<Algorithm.Signal> lstSignal = null;
            if (m_IsAnalysis)
            {
                lstSignal = LoadLayOut(isShowTip);
            }
            else
            {
                #region 获取通道列表情况

                // Stays false when there is no active run, so an online view with no run always
                // gets fresh tables.
                bool isSameLayOut = false;    //是否和记录中一致
                //活动数据集Signal和在线Signal比较
                if (isNeedLoadActiveRun &&
                    m_Project.GetActiveIRun() != null)
                {
                    List<Algorithm.Signal> lstSignal1;
                    List<HardChannel> lstHardChannel1;
                    GetChannelsAndSignals(m_Project.GetActiveIRun(), true, out lstSignal1, out lstHardChannel1);

                    List<Algorithm.Signal> lstSignal2;
                    List<HardChannel> lstHardChannel2;
                    GetChannelsAndSignals(m_MainController.GetOnlineQuery(), false, out lstSignal2, out lstHardChannel2);
                    isSameLayOut = IsSameSignalList(lstSignal1, lstSignal2);
                }

                #endregion
                // The saved records fit only a matching channel set, which is why they are loaded
                // only when the active run and online signal lists are equal.
                if (isSameLayOut)
                {
                    lstSignal = LoadLayOut(isShowTip);
                }
                else
                {
                    List<Algorithm.Signal> lstSignalTemp;
                    List<HardChannel> lstHardChannel;
                    GetChannelsAndSignals(out lstSignalTemp, out lstHardChannel);
                    // A fresh top table is initialised with the paired channels, the current digit
                    // count, the display type and the balance-display flag; the bottom table gets
                    // only the signals.
                    m_MainPanel.GetTopTable().InitUI(lstHardChannel, lstSignalTemp, true, m_DigitalCount, m_DisplayDataType, m_IsSupportBalanceReresultDisplay);//平衡结果
                    m_MainPanel.GetBottomTable().InitUI(lstSignalTemp);
                    lstSignal = lstSignalTemp;
                }
            }
            #region 更新当前信号列表

            // Replaced in place because the event helpers read this same list object.
            m_CurrentSignals.Clear();
            m_CurrentSignals.AddRange(lstSignal);

            #endregion
            // m_StaticView has to be set by now, because it is dereferenced on every load.
            m_StaticView.ResetParam();
            // Offline with a preview available, the top table is moved to the preview's instant
            // index and yellow-line position so that it matches the cursor.
            if (m_IsAnalysis &&
    m_DataPreView != null)
            {
                int instantIndex;
                Algorithm.PreviewInfo preView = m_DataPreView.GetTimeArea();
                instantIndex = preView.InstantIndex;
                double startTime = preView.StartTime;
                double endTime = preView.EndTime;
                double yellowLinePos = m_DataPreView.GetYellowLinePos();

                m_MainPanel.GetTopTable().ChangeYellowPos(instantIndex, yellowLinePos);
            }
            // Refreshes the storing state after each rebuild so the new tables start out with the
            // right controls enabled.
            CheckIsStoringData();
            AddCurrentSignalEvent();
        }

        /// <summary>
        /// The mode is stored first; for balance values the balance data is fetched before the top
        /// table switches, so it has values to show.
        /// </summary>
        public void ChangeDisplayDataType(DisplayDataType displayType)
        {
            m_DisplayDataType = displayType;
            if (displayType == DisplayDataType.BalanceValue)
            {
                GetBalanceData();
            }
            m_MainPanel.GetTopTable().ChangeDisplayDataType(displayType);
        }

        public void GetBalanceData()
        {
            // Only online: the hardware is asked for every channel's zero value, and then the top
            // table reads the balance data. Offline nothing happens.
            if (!m_IsAnalysis)
            {
                m_MainController.GetHardWareCtrl().GetAllChannelZeroValue();
                m_MainPanel.GetTopTable().GetBalanceData();
            }
        }

        //刷新数据
        public void RefreshData()
        {
            m_MainPanel.GetTopTable().RefreshData();
        }

        //设置工控机是否正在采集数据,是则只允许查询历史数据
        public void CheckIsStoringData()
        {
            bool isStoring = false;
            // Storing means sampling that is not scope sampling; with no controller the view is
            // treated as not storing.
            if ((m_MainController != null) && (m_MainController.IsSampling()) && (!m_MainController.IsScopeSample()))
            {
                isStoring = true;
            }
            SetIsStoringData(isStoring);
        }

        public void SetIsStoringData(bool isStoring)
        {
            BottomTable bottomTable = m_MainPanel.GetBottomTable();
            // BeginInvoke queues the updates on each control's own dispatcher, so this can be
            // called from any thread, but the change takes effect later rather than on return.
            bottomTable.Dispatcher.BeginInvoke(new Action(() =>
                {
                    bottomTable.SetIsStoringData(isStoring);
                }));

            m_StaticView.Dispatcher.BeginInvoke(new Action(() =>
            {
                m_StaticView.SetIsStoring(isStoring);
            }));
        }
        #endregion

        #region 界面具体参数设置
        /// <summary>
        /// Each setter saves the value that Dispose will write to the parameter file; some also
        /// push the value to the table that shows it.
        /// </summary>
        public void SetDigitalCount(int digitalCount)
        {
            m_DigitalCount = digitalCount;
            m_MainPanel.GetTopTable().ChangeDigitalCount(digitalCount);
        }

        public void SetDataTakenWay(int dataTakenWay)
        {
            this.m_DataTakenWay = dataTakenWay;
            m_MainPanel.GetBottomTable().ChangeDataTakenWay(dataTakenWay);
        }

        public void SetValueType(int dataType)
        {
            this.m_ValueType = dataType;
        }

        public void SetDataTakenInterval(float dataTakenInterval)
        {
            this.m_DataTakenInterval = dataTakenInterval;
            m_MainPanel.GetBottomTable().ChangeDataTakenInterval(dataTakenInterval);
        }

        /// <summary>
        /// Receives an int but stores it into a float field, which is also the type read from and
        /// written to the parameter file.
        /// </summary>
        public void SetDataTakenTimes(int dataTakenTimes)
        {
            this.m_DataTakenTimes = dataTakenTimes;
        }

        public void SetAveDataTakenInterval(float aveDataTakenInterval)
        {
            this.m_AveDataTakenInterval = aveDataTakenInterval;
            m_MainPanel.GetBottomTable().ChangeAveDataTakenInterval(aveDataTakenInterval);
        }

        public void SetOutputIsVertical(bool IsVertical)
        {
            IsVerticalExport = IsVertical;
        }

        public void SetIsSetDataTakenTimes(bool IsSet)
        {
            IsSetDataTakenTimes = IsSet;
        }

        public void SetStyleParam(StyleParamter styleParamter)
        {
            // Converts the GDI+ colour to a WPF brush channel by channel, keeping alpha; both
            // tables share that one brush.
            System.Drawing.Color color = styleParamter.ClrChartPanel;
            System.Windows.Media.Color color11 =
                System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            System.Windows.Media.Brush brush1 = new SolidColorBrush(color11);
            m_MainPanel.GetTopTable().Background = brush1;
            m_MainPanel.GetBottomTable().Background = brush1;
        }

        public void SetIsUseDemarcateLib(bool _IsUseDemarcateLibWay)
        {
            this.m_IsUseDemarcateLibWay = _IsUseDemarcateLibWay;
        }
        public void SetDemarcateLibWay(DemarcateLibWay _DemarcateLibWay)
        {
            this.m_DemarcateLibWay = _DemarcateLibWay;
        }
        #endregion
        #region 文件相关
        #region 加载和保存

        /// <summary>
        /// Order matters: the old XML is migrated first, then the parameters overwrite the fields,
        /// then the last page of records is read, and only then are the tables built with those
        /// settings.
        /// </summary>
        private List<Algorithm.Signal> LoadLayOut(bool isShowTip)
        {
            #region 获取文件路径,如果没有获取新的XML,转为TXT
            string txtFilePath;
            // The return values are ignored; when no run directory exists the paths are empty
            // strings, File.Exists returns false for them, and nothing is read.
            GetLayOutFilePath(0, out txtFilePath);
            string xmlFilePath;
            GetLayOutFilePath(1, out xmlFilePath);
            string paramFilePath;
            GetLayOutFilePath(3, out paramFilePath);

            // Migration happens only while the text file is missing. The text file is written only
            // when the XML holds at least one record, so an XML without records is converted on
            // every load.
            if (!File.Exists(txtFilePath) && File.Exists(xmlFilePath))
            {
                CovertXmlToText(xmlFilePath, txtFilePath, paramFilePath);
            }
            #endregion

            #region 包括设置参数在内的全部参数的加载
            string strBalance;
            // Has to come before LoadTopTable, which reads m_DigitalCount, m_DisplayDataType and
            // the balance string that this step sets.
            LoadParamFile(paramFilePath, out strBalance);
            #endregion

            #region 从文件中加载记录
            int totalCount;
            List<string> lstRecords;
            LoadRecordFile(txtFilePath, isShowTip, out totalCount, out lstRecords);
            #endregion

            // The signal list returned here becomes the view's current signals, and the bottom
            // table receives the same list so its records line up with the columns.
            List<Algorithm.Signal> lst = LoadTopTable(strBalance);

            m_MainPanel.GetBottomTable().LoadLayOut(lstRecords, lst, totalCount);

            return lst;
        }

        /// <summary>
        /// Rebuilds the signal/channel pairs from the current source and fills the top table
        /// together with the saved balance string; the flag passed in is true online.
        /// </summary>
        private List<Algorithm.Signal> LoadTopTable(string strBalance)
        {
            List<Algorithm.Signal> lstSignal;
            List<HardChannel> lstHardChannel;
            GetChannelsAndSignals(out lstSignal, out lstHardChannel);
            m_MainPanel.GetTopTable().LoadLayOut(strBalance, lstHardChannel, lstSignal, !m_IsAnalysis, m_DigitalCount,
                m_DisplayDataType, m_IsSupportBalanceReresultDisplay);

            return lstSignal;
        }

        //转换表格历史记录文件格式
        private void CovertXmlToText(string xmlFilePath, string txtFilePath, string paramFilePath)
        {
            XmlNode root = Utility.GetXmlNode(xmlFilePath, XML_ROOT);
            if (root == null)
            {
                return;
            }
            int digitalCount = 0;
            // Values start at the defaults the view uses, so an element missing from the old file
            // keeps 0, false or 1.
            ObdeVio.ExtFun.GetValue(root, XML_DIGITALCOUNT, ref digitalCount);  //单位

            bool isUseDemarcateLibWay = false;
            ObdeVio.ExtFun.GetValue(root, XML_ISUSEDEMARCATELIBWAY, ref isUseDemarcateLibWay);

            int demarcateLibWay = 0;
            ObdeVio.ExtFun.GetValue(root, XML_DEMARCATELIBWAY, ref demarcateLibWay);


            int dataTakenWay = 0; //采样方式
            ObdeVio.ExtFun.GetValue(root, XML_DATATAKENWAY, ref dataTakenWay);

            int valueType = 0;
            ObdeVio.ExtFun.GetValue(root, XML_DATATYPE, ref valueType);

            float aveDataTakenInterval = 1;
            ObdeVio.ExtFun.GetValue(root, XML_AVEDATATAKENINTERVAl, ref aveDataTakenInterval);

            float dataTakenInterval = 1;
            ObdeVio.ExtFun.GetValue(root, XML_DATATAKENINTERVAl, ref dataTakenInterval);

            float dataTakenTimes = 1;
            ObdeVio.ExtFun.GetValue(root, XML_DATATAKENTIMES, ref dataTakenTimes);

            int displayDataType = 0;
            ObdeVio.ExtFun.GetValue(root, XML_DISPLAYDATATYPE, ref displayDataType);

            string strBalance = "";
            {
                XmlNode topTable = root.SelectSingleNode(XML_TOPTABLE);
                if (topTable != null)
                {
                    string strValue = ObdeVio.ExtFun.GetValue(topTable, XML_BALANCEVALUES);
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        strBalance = strValue;
                    }
                }
            }
            // Old files hold no sample-count flag or auto-get value, so these are written as true
            // and false.
            SaveParamFile(paramFilePath, digitalCount, dataTakenWay, valueType, dataTakenInterval, true, dataTakenTimes,
                aveDataTakenInterval, displayDataType, isUseDemarcateLibWay, demarcateLibWay, strBalance, false);

            XmlNode bottomTable = root.SelectSingleNode(XML_BOTTOMTABLE);
            if (bottomTable != null)
            {
                XmlNode recordsNode = bottomTable.SelectSingleNode(XML_RECORDS);
                if (recordsNode != null)
                {
                    XmlNodeList nodes = recordsNode.SelectNodes(XML_RECORD);
                    if (nodes != null && nodes.Count > 0)
                    {
                        // Opened in overwrite mode, so the text file holds only the converted
                        // records.
                        StreamWriter sw = new StreamWriter(txtFilePath, false);
                        for (int i = 0; i < nodes.Count; i++)
                        {
                            XmlNode node = nodes[i];
                            WpfRecord wpfRecord = new WpfRecord();
                            wpfRecord.LoadLayOut(node);
                            wpfRecord.SaveLayOut(sw);
                        }
                        sw.Close();
                        sw.Dispose();
                    }
                }
            }
        }

        //删除文件
        public void DeleteLayOutFile()
        {
            string filePath;
            if (!GetLayOutFilePath(0, out filePath))
            {
                return;
            }
            File.Delete(filePath);
            Utility.WriteLog("重新开始新的采集并且不是追加采集的时候导致的删除整个文件", Utility.LogLevel.Info);
        }

        //删除所有记录
        public void DeleteAllRecords()
        {
            string filePath;
            if (!GetLayOutFilePath(0, out filePath))
            {
                return;
            }
            File.Delete(filePath);
            Utility.WriteLog("点击了界面上的删除所有数据的按钮导致的所有取数数据的删除", Utility.LogLevel.Info);
        }

        //删除指定的记录
        public void DeleteRecords(List<long> lstTimeBinary)
        {
            string filePath;
            if (!GetLayOutFilePath(0, out filePath))
            {
                return;
            }
            string newFilePath = GetBackupFilePath(filePath);
            StreamWriter sw = new StreamWriter(newFilePath, false);
            using (StreamReader sr = new StreamReader(filePath))
            {
                string lineContent = sr.ReadLine();
                // Reading stops at the first empty line, so any lines after a blank line are not
                // copied and are lost when the file is replaced.
                while (!string.IsNullOrEmpty(lineContent))
                {
                    string[] words = lineContent.Split(new char[] { '|' });
                    long timeBinary;
                    long.TryParse(words[4], out timeBinary);
                    if (!lstTimeBinary.Contains(timeBinary))
                    {
                        sw.WriteLine(lineContent);
                    }
                    lineContent = sr.ReadLine();
                }
            }
            sw.Close();
            sw.Dispose();

            // The original is deleted before the move because File.Move does not overwrite an
            // existing target.
            File.Delete(filePath);
            File.Move(newFilePath, filePath);
            Utility.WriteLog("点击了界面上的删除数据的按钮导致的取数数据的删除", Utility.LogLevel.Info);
        }

        //添加记录
        public void AddRecord(WpfRecord wpfRecord)
        {
            string filePath;
            string tagFilePath;
            bool result1 = GetLayOutFilePath(0, out filePath);
            bool result2 = GetLayOutFilePath(2, out tagFilePath);
            if (!result1 || !result2)
            {
                return;
            }
            if (!File.Exists(tagFilePath))
            {
                CreateTagFile(tagFilePath);
            }
            // Opened in append mode, so existing records stay and the file is created if it is
            // missing.
            StreamWriter sw = new StreamWriter(filePath, true);
            wpfRecord.SaveLayOut(sw);
            sw.Close();
            sw.Dispose();
        }

        //修改工况名字
        public void ChangeGongKuangName(long AbsoluteTimeBinary, string gongKuangName)
        {
            string filePath;
            if (!GetLayOutFilePath(0, out filePath))
            {
                return;
            }
            string newFilePath = GetBackupFilePath(filePath);
            StreamWriter sw = new StreamWriter(newFilePath, false);
            using (StreamReader sr = new StreamReader(filePath))
            {
                string lineContent = sr.ReadLine();
                while (!string.IsNullOrEmpty(lineContent))
                {
                    string[] words = lineContent.Split(new char[] { '|' });
                    long timeBinary;
                    long.TryParse(words[4], out timeBinary);
                    if (AbsoluteTimeBinary == timeBinary)
                    {
                        words[0] = gongKuangName;
                        sw.WriteLine(string.Join("|", words));
                    }
                    else
                    {
                        sw.WriteLine(lineContent);
                    }
                    lineContent = sr.ReadLine();
                }
            }
            sw.Close();
            sw.Dispose();

            File.Delete(filePath);
            File.Move(newFilePath, filePath);
        }

        /// <summary>
        /// Adds "_bak" before the extension in the same directory, for example StaticChat.txt
        /// becomes StaticChat_bak.txt.
        /// </summary>
        private string GetBackupFilePath(string filePath)
        {
            string fileNmaeWithtOutExtension = Path.GetFileNameWithoutExtension(filePath);
            return Path.Combine(Path.GetDirectoryName(filePath), fileNmaeWithtOutExtension + "_bak" + Path.GetExtension(filePath));
        }
        //获取文件路径
        private bool GetLayOutFilePath(int filePathType, out string filePath)
        {
            bool result = false;
            filePath = "";
            if (m_Project != null)
            {
                Algorithm.RunInfo runInfo = m_Project.GetActiveRunInfo();
                string strRunPath = runInfo.RunPath;
                if (!string.IsNullOrEmpty(strRunPath))
                {
                    string directoryName = Path.GetDirectoryName(strRunPath);
                    if (System.IO.Directory.Exists(directoryName))
                    {
                        if (filePathType == 0)
                        {
                            filePath = Path.Combine(directoryName, LayOutTextFileName);
                        }
                        else if (filePathType == 1)
                        {
                            filePath = Path.Combine(directoryName, LayOutXmlFileName);
                        }
                        else if (filePathType == 2)
                        {
                            filePath = Path.Combine(directoryName, TagFileName);
                        }
                        else
                        {
                            filePath = Path.Combine(directoryName, ParamFileName);
                        }
                        result = true;
                    }

                }
            }
            return result;
        }
        //新建tag.ojb文件
        private void CreateTagFile(string filePath)
        {
            StreamWriter sw = new StreamWriter(filePath, false);
            sw.Close();
            sw.Dispose();
        }
        #region 标签系统的参数设置的保存和加载
        /// <summary>
        /// The old file is deleted before the new document is built, so if NewXmlDoc fails no
        /// parameter file remains. The file holds a Root element with one StaticParam child.
        /// </summary>
        private static void SaveParamFile(string filePath, int digitalCount, int dataTakenWay, int valueType, float dataTakenInterval, bool IsSetDataTakenTimes, float dataTakenTimes,
            float aveDataTakenInterval, int displayDataType, bool isUseDemarcateLibWay, int demarcateLibWay, string balacenResult, bool isAutoGetValue)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            XmlElement root = null;
            XmlDocument doc = Utility.NewXmlDoc("Root", out root);
            if (doc == null || root == null)
            {
                return;
            }
            WriteParamNode(root, digitalCount, dataTakenWay, valueType, dataTakenInterval, IsSetDataTakenTimes, dataTakenTimes, 
                aveDataTakenInterval, displayDataType, isUseDemarcateLibWay, demarcateLibWay, balacenResult, isAutoGetValue);
            doc.Save(filePath);
        }

        /// <summary>
        /// Writes the current settings into a caller-supplied element using the same layout as the
        /// file, and is the counterpart of LoadParamNode.
        /// </summary>
        public void WriteParamNode(XmlElement element)
        {
            WriteParamNode(element, m_DigitalCount, m_DataTakenWay, m_ValueType, m_DataTakenInterval, IsSetDataTakenTimes, 
                m_DataTakenTimes, m_AveDataTakenInterval, (int)m_DisplayDataType, m_IsUseDemarcateLibWay, (int)m_DemarcateLibWay, m_MainPanel.GetTopTable().GetBalacenResult(), m_IsAutoGetValue);
        }

        /// <summary>
        /// Element names here must match the ones LoadParamFile reads; renaming one on either side
        /// alone would lose that setting.
        /// </summary>
        private static void WriteParamNode(XmlElement element, int digitalCount, int dataTakenWay, int valueType,
            float dataTakenInterval, bool IsSetDataTakenTimes, float dataTakenTimes, float aveDataTakenInterval,
                int displayDataType, bool isUseDemarcateLibWay, int demarcateLibWay, string balacenResult, bool isAutoGetValue)
        {
            XmlElement childElement = element.OwnerDocument.CreateElement("StaticParam");

            ObdeVio.ExtFun.AddChild(childElement, XML_DIGITALCOUNT, digitalCount);

            ObdeVio.ExtFun.AddChild(childElement, "DataTakenWay", dataTakenWay);
            ObdeVio.ExtFun.AddChild(childElement, "ValueType", valueType);
            ObdeVio.ExtFun.AddChild(childElement, "DataTakenInterval", dataTakenInterval);
            ObdeVio.ExtFun.AddChild(childElement, "IsSetDataTakenTimes", IsSetDataTakenTimes);
            ObdeVio.ExtFun.AddChild(childElement, "DataTakenTimes", dataTakenTimes);
            ObdeVio.ExtFun.AddChild(childElement, "AveDataTakenInterval", aveDataTakenInterval);
            ObdeVio.ExtFun.AddChild(childElement, XML_DISPLAYDATATYPE, displayDataType);
            ObdeVio.ExtFun.AddChild(childElement, "IsUseDemarcateLibWay", isUseDemarcateLibWay);
            ObdeVio.ExtFun.AddChild(childElement, "DemarcateLibWay", demarcateLibWay);
            ObdeVio.ExtFun.AddChild(childElement, "BalacenResult", balacenResult);
            ObdeVio.ExtFun.AddChild(childElement, "IsAutoGetValue", isAutoGetValue);


            element.AppendChild(childElement);
        }

        /// <summary>
        /// When the file is missing or cannot be parsed, it returns early and leaves every field
        /// and the empty balance string as they were.
        /// </summary>
        private void LoadParamFile(string fileName, out string strBalance)
        {
            strBalance = "";
            if (!File.Exists(fileName))
            {
                return;
            }
            XmlNode root = null;
            {
                try
                {
                    root = Utility.GetXmlNode(fileName, "Root");
                }
                catch (Exception ex)
                {
                }
            }
            if (root == null)
            {
                return;
            }

            // These locals are passed by ref and then cast to the enums; if the StaticParam node
            // is absent they stay 0 and 1.
            int displayDataType = 0;
            int demarcateLibWay = 1;
            LoadParamFile(root, m_IsAnalysis, ref m_DigitalCount, ref m_DataTakenWay, ref m_ValueType, ref m_DataTakenInterval,
                ref IsSetDataTakenTimes, ref m_DataTakenTimes, ref m_AveDataTakenInterval, ref displayDataType, 
                ref m_IsUseDemarcateLibWay, ref demarcateLibWay, ref strBalance, ref m_IsAutoGetValue);
            m_DisplayDataType = (DisplayDataType)displayDataType;
            m_DemarcateLibWay = (DemarcateLibWay)demarcateLibWay;
        }

        /// <summary>
        /// Applies settings from an external node online only. The saved balance string is
        /// discarded, so the top table is rebuilt without it, and the bottom table's timer is reset
        /// to match the new intervals.
        /// </summary>
        public void LoadParamNode(XmlNode node)
        {
            if (m_IsAnalysis)
            {
                return;
            }
            string strBalance = "";
            int displayDataType = 0;
            int demarcateLibWay = 1;
            LoadParamFile(node, m_IsAnalysis, ref m_DigitalCount, ref m_DataTakenWay, ref m_ValueType, ref m_DataTakenInterval, 
                ref IsSetDataTakenTimes, ref m_DataTakenTimes, ref m_AveDataTakenInterval, ref displayDataType, 
                ref m_IsUseDemarcateLibWay, ref demarcateLibWay,ref strBalance, ref m_IsAutoGetValue);
            m_DisplayDataType = (DisplayDataType)displayDataType;
            m_DemarcateLibWay = (DemarcateLibWay)demarcateLibWay;
            strBalance = "";
            LoadTopTable(strBalance);

            m_MainPanel.GetBottomTable().ResetTimerInterval();
        }

        /// <summary>
        /// Shared by the file and node loaders; when StaticParam is absent every ref argument is
        /// left unchanged.
        /// </summary>
        private static void LoadParamFile(XmlNode node, bool isAnalysis, ref int digitalCount, ref int dataTakenWay,
            ref int valueType, ref float dataTakenInterval, 
            ref bool IsSetDataTakenTimes, ref float dataTakenTimes, ref float aveDataTakenInterval,
            ref int displayDataType, ref bool isUseDemarcateLibWay, ref int demarcateLibWay, ref string balacenResult,
            ref bool isAutoGetValue)
        {
            XmlNode childNode = node.SelectSingleNode("StaticParam");
            if (childNode == null)
            {
                return;
            }
            ObdeVio.ExtFun.GetValue(childNode, XML_DIGITALCOUNT, ref digitalCount);

            ObdeVio.ExtFun.GetValue(childNode, "DataTakenWay", ref dataTakenWay);
            // Offline, the take-way is always forced to 0 and the demarcation library to off,
            // whatever the file holds.
            if (isAnalysis)
            {
                dataTakenWay = 0;  //离线只能是自动获取数据
            }

            ObdeVio.ExtFun.GetValue(childNode, "ValueType", ref valueType);
            ObdeVio.ExtFun.GetValue(childNode, "DataTakenInterval", ref dataTakenInterval);
            // 下面几个参数是设置采样点次数的数据
            ObdeVio.ExtFun.GetValue(childNode, "IsSetDataTakenTimes", ref IsSetDataTakenTimes);
            ObdeVio.ExtFun.GetValue(childNode, "DataTakenTimes", ref dataTakenTimes);
            ObdeVio.ExtFun.GetValue(childNode, "AveDataTakenInterval", ref aveDataTakenInterval);
            ObdeVio.ExtFun.GetValue(childNode, XML_DISPLAYDATATYPE, ref displayDataType);

            ObdeVio.ExtFun.GetValue(childNode, "IsUseDemarcateLibWay", ref isUseDemarcateLibWay);
            if (isAnalysis)
            {
                isUseDemarcateLibWay = false;  //离线不使用标定库
            }


            ObdeVio.ExtFun.GetValue(childNode, "DemarcateLibWay", ref demarcateLibWay);
            ObdeVio.ExtFun.GetValue(childNode, "BalacenResult", ref balacenResult);

            ObdeVio.ExtFun.GetValue(childNode, "IsAutoGetValue", ref isAutoGetValue);
        }

        private void LoadRecordFile(string fileName, bool isShowTip, out int totalCount, out List<string> lstRecord)
        {
            totalCount = 0;
            lstRecord = new List<string>();
            if (!File.Exists(fileName))
            {
                return;
            }
            #region 获取总的记录个数
            totalCount = GetRecordCount(fileName);
            #endregion

            #region 从文件中加载记录
            if (totalCount > 0)
            {
                int maxPageIndex = (totalCount - 1) / MaxRowCount;
                 lstRecord = ReadRecord(CommonTipFormat, maxPageIndex, isShowTip);
            }
            #endregion
        }

        /// <summary>
        /// Counts lines up to the end of the file or the first empty line, the same stopping rule
        /// the record readers use.
        /// </summary>
        private int GetRecordCount(string fileName)
        {
            int recordCount = 0;

            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    string lineContent = sr.ReadLine();
                    while (!string.IsNullOrEmpty(lineContent))
                    {
                        recordCount++;
                        lineContent = sr.ReadLine();
                    }
                }
            }
            return recordCount;
        }

        /// <summary>
        /// Reads from the start of the stream and keeps lines in [startIndex, startIndex + count).
        /// Balance values in new-format lines are recomputed against the active run's signals with
        /// the current digit count before they are returned.
        /// </summary>
        private List<string> ReadRecord(string strFormat, int startIndex, int count, StreamReader sr, 
            bool isNewVersion, bool isShowTip)
        {
            List<Algorithm.Signal> lst;
            List<HardChannel> lstHardChannel;
            GetChannelsAndSignals(m_Project.GetActiveIRun(), true, out lst, out lstHardChannel);

            int endIndex = startIndex + count;

            List<string> lstRecords = new List<string>();

            {
                string lineContent = sr.ReadLine();
                int lineIndex = 0;
                bool isFirstPopTip = false;
                int tipValue = 0;

                while (!string.IsNullOrEmpty(lineContent))
                {
                    if (lineIndex >= startIndex && lineIndex < endIndex)
                    {
                        // Only new-format lines (tag file present) can be parsed by WpfRecord for
                        // the recomputation; old-format lines are returned unchanged.
                        if (m_DisplayDataType == DisplayDataType.BalanceValue)
                        {
                            if (isNewVersion)
                            {
                                WpfRecord wpfRecord = new WpfRecord();
                                wpfRecord.LoadLayOut(lineContent);
                                wpfRecord.ReCal(lst, m_DigitalCount);
                                lineContent = wpfRecord.GetFileStreamString();
                            }
                        }

                        lstRecords.Add(lineContent);
                        if (isShowTip)
                        {
                            // Progress is taken against the requested count: with startIndex 200,
                            // count 100 and lineIndex 249 it is 50 percent. The tip is shown again
                            // only when the whole percentage changes, so a short last page ends
                            // below 100.
                            float curValue = (lineIndex - startIndex + 1) * 100.0f / count;
                            if (!isFirstPopTip)
                            {
                                isFirstPopTip = true;
                                tipValue = (int)curValue;
                                m_MainController.ShowTip(string.Format(strFormat, tipValue), false);
                            }
                            else if (tipValue != (int)curValue)
                            {
                                tipValue = (int)curValue;
                                m_MainController.ShowTip(string.Format(strFormat, tipValue), false);
                            }
                        }
                    }
                    lineContent = sr.ReadLine();
                    lineIndex++;

                    // Stops once the range is passed, so the rest of a large file is not read.
                    if (lineIndex >= endIndex)
                    {
                        break;
                    }
                }
                // The tip is hidden whenever it was requested, even when no line fell within the
                // range.
                if (isShowTip)
                {
                    m_MainController.HideTip();
                }

            }
            return lstRecords;
        }

        /// <summary>
        /// Returns an empty list unless both the records path and the tag path resolve. The tag
        /// file's existence selects the new line format, and the page index becomes the offset
        /// pageIndex * MaxRowCount.
        /// </summary>
        public List<string> ReadRecord(string strFormat, int pageIndex, bool isShowTip)
        {
            string filePath;
            bool result1 = GetLayOutFilePath(0, out filePath);
            string tagFilePath;
            bool result2 = GetLayOutFilePath(2, out tagFilePath);
            if (!result1 || !result2)
            {
                return new List<string>(0);
            }
            bool isNewVersion = File.Exists(tagFilePath);
            using (StreamReader sr = new StreamReader(filePath))
            {
                List<string> lst = ReadRecord(strFormat, pageIndex * MaxRowCount, MaxRowCount, sr, isNewVersion, isShowTip);
                return lst;
            }
        }

        /// <summary>
        /// Same as the page overload, but takes an explicit start line and count.
        /// </summary>
        public List<string> ReadRecord(string strFormat, int startIndex, int count, bool isShowTip)
        {
            string filePath;
            bool result1 = GetLayOutFilePath(0, out filePath);
            string tagFilePath;
            bool result2 = GetLayOutFilePath(2, out tagFilePath);
            if (!result1 || !result2)
            {
                return new List<string>(0);
            }
            bool isNewVersion = File.Exists(tagFilePath);
            using (StreamReader sr = new StreamReader(filePath))
            {
                 List<string> lst = ReadRecord(strFormat, startIndex, count, sr, isNewVersion, isShowTip);
                 return lst;
            }
        }
        #endregion

        #endregion
        #endregion
        //释放静态工具,在界面关闭时调用
        
        public void Dispose()
        {
            // Settings are saved first because the balance result is read from the top table,
            // which m_MainPanel.Dispose tears down at the end.
            string filePath = "";
            if(GetLayOutFilePath(3, out filePath))
            {
                SaveParamFile(filePath, m_DigitalCount, this.m_DataTakenWay, m_ValueType, m_DataTakenInterval, IsSetDataTakenTimes, m_DataTakenTimes, m_AveDataTakenInterval, (int)m_DisplayDataType,
                   m_IsUseDemarcateLibWay, (int)m_DemarcateLibWay, m_MainPanel.GetTopTable().GetBalacenResult(), m_IsAutoGetValue);
            }
            DisposeTimer();
            RemoveCurrentSignalEvent();
            // Handlers are detached from the project and the hardware controller so neither can
            // call back into a closed view.
            if (m_Project != null)
            {
                m_Project.ActiveRunChanged -= m_Project_ActiveRunChanged;
            }
            if(m_MainController!=null)
            {
                m_MainController.GetHardWareCtrl().MacLinkChanged -= StaticGlobal_MacLinkChanged;
            }
            m_MainPanel.Dispose();
        }
    }
}
