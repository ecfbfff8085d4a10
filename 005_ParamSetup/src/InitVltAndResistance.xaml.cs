/*
 * Builds three parameter-setup windows and a cell template selector. MessureStyleSelector picks a
 * cell template from a MeterageProperty's Type. InitVltAndResistance creates a table object from
 * HeatFlowAnalysis.dll at runtime, uses it as the window content, and ShowTable later fills it
 * with rows read from Excel files, calling it only through reflection. BalanceZeroWindow lists
 * each selected channel with its live value: InitValue builds the rows, and a one-second
 * DispatcherTimer makes every BalanceZeroResult re-read the newest sample of its signal until
 * InitValue runs again or Dispose stops it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Channel;
using ObdeVio;
using FenbeVel;

namespace ParamSetup
{
    /// <summary>
    /// 模拟量测量方式下拉选择
    /// </summary>
    public class MessureStyleSelector : DataTemplateSelector
    {
        public DataTemplate ComboxStyle
        {
            get;
            set;
        }
        public DataTemplate EidtComboxStyle
        {
            get;
            set;
        }

        public DataTemplate TextBoxStyle
        {
            get;
            set;
        }


        /// <summary>
        /// Type 0 gives ComboxStyle and 1 gives EidtComboxStyle; any other value, such as 2 or -1,
        /// gives TextBoxStyle. Items that are not a MeterageProperty fall back to the base
        /// selector.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            //找到对应的类
            MeterageProperty meterageProperty = item as MeterageProperty;
            if (meterageProperty == null)
            {
                return base.SelectTemplate(item, container);
            }
            switch (meterageProperty.Type)
            {
                case 0:
                    return ComboxStyle;
                case 1:
                    return EidtComboxStyle;
                default:
                    return TextBoxStyle;
            }
        }
    }


    /// <summary>
    /// InitVltAndResistance.xaml 的交互逻辑
    /// </summary>
    public partial class InitVltAndResistance : DHWindow
    {
        /// <summary>
        /// Has no compile-time type, so every call on it goes through Type.InvokeMember by method
        /// name. It stays null if creation fails, and then both InitSensorInfo and ShowTable skip
        /// their calls on it.
        /// </summary>
        private object m_SensorInfo;

        public InitVltAndResistance()
        {
            InitializeComponent();

            Title = MultiLanguage.GetText(7082);

            // Must run before the Content assignment below; otherwise the window content would be
            // set to null.
            InitSensorInfo();

            //填充表格
            Content = m_SensorInfo;
        }

        //初始化中发电压表格
        private void InitSensorInfo()
        {
            // Loads the type by file and type name at runtime; the null check below covers the
            // case where no instance comes back.
            m_SensorInfo = Utility.CreateInstance(System.IO.Path.Combine(Utility.BaseDir, "HeatFlowAnalysis.dll"), "HeatFlowAnalysis.SensorInfoData");
            if (m_SensorInfo != null)
            {
                Type type = m_SensorInfo.GetType();
                if (type != null)
                {
                    //设置表格中箭头为不显示
                    type.InvokeMember("HideEditButton", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, m_SensorInfo, new object[] { });
                    // Both calls bind to public methods by name, so if the loaded type has no such
                    // method, InvokeMember throws MissingMethodException here, inside the
                    // constructor.
                    type.InvokeMember("SetSelectIndex", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, m_SensorInfo, new object[] { 1 });
                }
            }
        }

        /// <summary>
        /// 壁热流校核常数读入
        /// </summary>
        public void ShowTable(Common.IMainController _MainController)
        {
            List<MSOffice.MeasureTempChanInfo> m_lstOneTable;
            List<MSOffice.MeasureTempChanInfo> m_lstTwoTable;
            List<MSOffice.MeasureTempChanInfo> m_lstAll = new List<MSOffice.MeasureTempChanInfo>();
            string path = MSOffice.HeatFlowParamHelper.SecondAmpExcelFilePath;
            // The helper receives the controller's tip callbacks and the configured measure type
            // before any file is read.
            MSOffice.HeatFlowParamHelper heatFlowParamHelper = new MSOffice.HeatFlowParamHelper(_MainController.ShowTip, _MainController.HideTip, Channel.IniCfgQuery.SecondAmpMeasureType);
            // The tip stays visible for the duration of the synchronous read and is hidden right
            // after it.
            _MainController.ShowTip(MultiLanguage.GetText(18105), false);
            heatFlowParamHelper.Read(MSOffice.HeatFlowParamHelper.Get8301Files(path), false);
            _MainController.HideTip();
            // The first out list is the second table and the second is the first table, so the
            // names on the receiving side are swapped relative to the call order.
            heatFlowParamHelper.GetExcelData(out m_lstTwoTable, out m_lstOneTable);

            // The merged list holds every second-table row first, then every first-table row; for
            // 3 and 5 rows that gives 8 entries in that order.
            m_lstAll.AddRange(m_lstTwoTable);
            m_lstAll.AddRange(m_lstOneTable);

            if (m_SensorInfo != null)
            {
                Type type = m_SensorInfo.GetType();
                if (type != null)
                {
                    // Passes the merged list, then each table on its own, then the source path;
                    // nothing is passed if the table object was never created.
                    type.InvokeMember("SetParam", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, m_SensorInfo, new object[] {
                        m_lstAll,m_lstOneTable,m_lstTwoTable,path});
                }
            }
        }
    }




    /// <summary>
    /// 平衡调零窗口
    /// </summary>
    internal class BalanceZeroWindow : BaseInfoWindow
    {
        /// <summary>
        /// Static, so the flag and the column manager are shared by every BalanceZeroWindow; the
        /// two columns are added once, and a second window reuses them instead of adding them
        /// again.
        /// </summary>
        static bool m_bInitCommonColumnMgr;
        static CommonColumnMgr m_CommonColumnMgr;
        /// <summary>
        /// Created in the constructor and started only by InitValue, once at least one row exists.
        /// </summary>
        DispatcherTimer m_Timer;        //定时器

        private static readonly string ConstSignalName;     //通道名称
        private static readonly string ConstVal;            //通道值

        static BalanceZeroWindow()
        {
            m_bInitCommonColumnMgr = false;
            m_CommonColumnMgr = new CommonColumnMgr();
            ConstSignalName = MultiLanguage.GetText(7159);
            ConstVal = MultiLanguage.GetText(7307);
        }

        public BalanceZeroWindow()
        {
            Title = MultiLanguage.GetText(7306);
            WindowState = WindowState.Maximized;        //窗口最大化显示
            InitTimer();
        }

        //新建定时器
        void InitTimer()
        {
            m_Timer = new DispatcherTimer();
            m_Timer.Interval = TimeSpan.FromSeconds(1);      //定时器触发时间设置为1秒
            m_Timer.Tick += m_Timer_Tick;       //定时器开始触发
        }

        //定时器触发事件
        void m_Timer_Tick(object sender, EventArgs e)
        {
            // Results also holds plain name cells, which are skipped; only value cells re-read
            // their signal.
            foreach (WpfColumn column in Results)
            {
                if (column is BalanceZeroResult)
                {
                    BalanceZeroResult dataResult = column as BalanceZeroResult;
                    dataResult.RefreshData();       //刷新显示
                }
            }
        }

        /// <summary>
        /// 传递之前界面中选中的通道号以及必要参数
        /// </summary>
        /// <param name="lstWPFChannel"></param>
        /// <param name="n_IHardWareCtrl"></param>
        /// <param name="n_IMainController"></param>
        public new void SetParam(List<WPFChannel> lstWPFChannel, Common.IHardWareCtrl n_IHardWareCtrl, Common.IMainController n_IMainController)
        {
            // Each WPFChannel's m_HardChannel is wrapped in the same order, then the four-argument
            // overload receives both lists.
            List<Channel_Key_Value> lstHardChan = new List<Channel_Key_Value>();
            foreach (WPFChannel wPFChannel in lstWPFChannel)
            {
                lstHardChan.Add(new Channel_Key_Value(wPFChannel.m_HardChannel));
            }

            SetParam(lstHardChan, lstWPFChannel, n_IHardWareCtrl, n_IMainController);
        }

        /// <summary>
        /// 初始化底部按钮
        /// </summary>
        protected override void InitButtonPanel()
        {
            // Cleared first, so the panel ends up with exactly the export and confirm buttons.
            buttonPanel.Children.Clear();
            AddButton(7086, btnExport);     //导出
            AddButton(7085, btnSure);       //确定
        }

        /// <summary>
        /// 设置提示信息“注意
        /// </summary>
        protected override void SetVisibility()
        {
            tbTip.Visibility = Visibility.Collapsed;     //提示信息不可见
        }

        /// <summary>
        /// 获取显示项目的集合
        /// </summary>
        /// <returns></returns>
        protected override CommonColumnMgr GetCommonColumnMgr()
        {
            return m_CommonColumnMgr;
        }

        /// <summary>
        /// 初始化显示项目
        /// </summary>
        protected override void InitCommonColumnMgr()
        {
            // Because the manager is static, this guard keeps a second window from adding
            // duplicate columns.
            if (m_bInitCommonColumnMgr)
                return;
            m_bInitCommonColumnMgr = true;
            m_CommonColumnMgr.Add(ConstSignalName, true, true);
            m_CommonColumnMgr.Add(ConstVal, true, true);
        }

        /// <summary>
        /// 初始化值
        /// </summary>
        protected override void InitValue()
        {
            // Stopping first keeps a tick from refreshing while Results is being cleared and
            // rebuilt.
            m_Timer.Stop();     //码表停止
            Results.Clear();
            List<CommonColumn> lstColumn = m_CommonColumnMgr.GetUseColumn();
            if (lstColumn.Count <= 0)
            {
                return;
            }
            Dictionary<WPFChannel, Channel_Key_Value> dicWpfChannel2Channel = GetSelectChannel();
            if (dicWpfChannel2Channel.Count == 0)
            {
                return;
            }
            // Rows come out channel by channel in column order; for 2 channels and both columns,
            // Results becomes name, value, name, value.
            foreach (WPFChannel channel in dicWpfChannel2Channel.Keys)
            {
                foreach (CommonColumn column in lstColumn)
                {
                    string columnName = column.m_ColumnName;
                    if (columnName == ConstSignalName)
                    {
                        Results.Add(new WpfColumn(channel.ChannelName, Brushes.Black));
                    }
                    else if (columnName == ConstVal)
                    {
                        BalanceZeroResult result = new BalanceZeroResult(channel.Signal, Brushes.Green, "");
                        // Read once immediately, so the value shows before the first one-second
                        // tick.
                        result.RefreshData();
                        Results.Add(result);
                    }

                }
            }
            // With no rows, the timer stays stopped and nothing refreshes.
            if (Results.Count > 0)
            {
                m_Timer.Start();
            }
        }

        protected override void Dispose()
        {
            base.Dispose();
            // The null check makes a second Dispose skip the timer cleanup; unsubscribing Tick
            // drops the timer's reference to this window.
            if (m_Timer == null)
                return;
            m_Timer.Stop();
            m_Timer.Tick -= m_Timer_Tick;
            m_Timer = null;
        }
    }

    /// <summary>
    /// A display cell bound to one signal. It shows that signal's latest sample rounded to m_Dot
    /// places, and 0 when nothing can be read.
    /// </summary>
    internal class BalanceZeroResult : WpfColumn
    {
        const int m_Dot = 3;        //保留位数
        Algorithm.Signal m_Signal;      //通道信号
        float[] m_YData;                //数据数组
        float[] m_XData;                //数据数组

        public BalanceZeroResult(Algorithm.Signal signal, Brush brush, string val)
            : base(val, brush)
        {
            m_Signal = signal;
            // One-element buffers are allocated once and reused by every refresh, since only a
            // single point is read.
            m_XData = new float[1];
            m_YData = new float[1];         //存储已保存数据
        }

        /// <summary>
        /// 定时刷新值
        /// </summary>
        public void RefreshData()
        {
            float value = 0;    //结果值
            long lEndPos = m_Signal.GetSerialBufferEndPos();     //通道中采集的信号数据
            // An end position of 0 means the buffer has no data, so the value stays 0.
            if (lEndPos >= 1)
            {
                // Asks for one point at the last index, lEndPos - 1; for an end position of 10
                // that is index 9.
                long getnum = m_Signal.ReadSerialDataFromBuffer(0, lEndPos - 1, 1, ref m_YData, ref m_XData, false);
                if (getnum == 1)
                {
                    // Rounded to 3 places; for example, 1.23456 is shown as 1.235.
                    value = ExtFun.Round(m_YData[0], m_Dot);
                }
            }
            // Any failed or empty read still overwrites the cell, so it shows 0 rather than the
            // previous value.
            DisplayString = value.ToString();
        }
    }
}
