/*
 * Runs a WPF panel that shows output switches, an alarm lamp, two interval toggles, a process
 * chart and an export button, all over one shared WaterGasModel. Call SetParam before the panel is
 * used. Call InitSignal once the model's D and BP signals are resolved, because the handlers and
 * RefreshData read those signals and m_WriteIO stays null until then. Every write builds one 8-bit
 * mask from the current state of each output signal in the model's IO list, changes only the bits
 * it targets, and sends the whole mask through IWriteIO. RefreshData pushes switch text, colours
 * and alarm state through the Dispatcher. Reset turns outputs off and clears the recorded
 * intervals after sampling.
 */
using Algorithm;
using Channel;
using Common;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Forms.Integration;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Both texts are fixed at construction. RefreshData puts one of them on each switch, and
        /// the click handler compares a switch's Text against OnString to decide which way to
        /// toggle it.
        /// </summary>
        private readonly string OnString;
        private readonly string OFFString;

        /// <summary>
        /// Each SwitchBrush pairs an ellipse brush from resources with a text colour. The alarm
        /// brush reuses the green ellipse with white text.
        /// </summary>
        private SwitchBrush m_GreenBrush;
        private SwitchBrush m_RedBrush;
        private SwitchBrush m_GrayBrush;
        private SwitchBrush m_AlarmBrush;

        /// <summary>
        /// The alarm switch is kept out of m_lstWpfSwitch, so RefreshData never rewrites it; only
        /// CheckAlarmValue changes it.
        /// </summary>
        private WpfSwitch m_AlarmSwitch;
        private WpfSwitch m_D1Switch;
        private WpfSwitch m_D2Switch;
        private WpfSwitch m_D3Switch;
        private WpfSwitch m_D4Switch;
        private WpfSwitch m_AddPressureSwitch;

        private IMainController m_MainController;
        private IProject m_IProject;
        public WaterGasModel m_WaterGasModel;
        /// <summary>
        /// True while an interval is open in BP12Time (first flag) or BP34Time (second flag). The
        /// radio buttons are forced to mirror these flags.
        /// </summary>
        private bool m_bIsSampling1;
        private bool m_bIsSampling2;
        private IWriteIO m_WriteIO;
        private List<Algorithm.IOSignal> Designals;
        /// <summary>
        /// Holds the D1–D4 and add-pressure switches in the order RefreshData walks them.
        /// </summary>
        private List<WpfSwitch> m_lstWpfSwitch = new List<WpfSwitch>();

        public MainPanel()
        {
            InitializeComponent();

            Designals = new List<Algorithm.IOSignal>();
            this.OnString = MultiLanguage.GetText(50538);
            this.OFFString = MultiLanguage.GetText(50539);
            this.DataContext = m_WaterGasModel;
            // Starts the D4 label with a default name. RefreshName replaces it when the model has
            // a D4BackupName.
            tbD4Name.Text = string.Format(MultiLanguage.GetText(50536), MultiLanguage.GetText(50529));
            InitBrush();
            InitWpfSwitch();
            SetDataContext();
            AddEvent();
        }

        /// <summary>
        /// Stores the model, controller and project and gives the same model to the chart. The
        /// handlers, RefreshData and Reset all dereference m_WaterGasModel, so this must run before
        /// any of them.
        /// </summary>
        public void SetParam(WaterGasModel waterGas, IMainController _MainController, IProject project)
        {
            m_WaterGasModel = waterGas;
            m_ProcessChart.SetParam(m_WaterGasModel);
            m_MainController = _MainController;
            m_IProject = project;
            RefreshName();
        }

        //初始化Brush
        private void InitBrush()
        {
            //定义要使用的图形刷
            m_GreenBrush = new SwitchBrush();
            m_GreenBrush.EllipseBrush = this.TryFindResource("GreenBrush") as Brush;
            m_GreenBrush.TextBrush = Brushes.Green;

            m_RedBrush = new SwitchBrush();
            m_RedBrush.EllipseBrush = this.TryFindResource("RedBrush") as Brush;
            m_RedBrush.TextBrush = Brushes.Red;

            m_GrayBrush = new SwitchBrush();
            m_GrayBrush.EllipseBrush = this.TryFindResource("GrayBrush") as Brush;
            m_GrayBrush.TextBrush = Brushes.Gray;

            m_AlarmBrush = new SwitchBrush();
            m_AlarmBrush.EllipseBrush = this.TryFindResource("GreenBrush") as Brush;
            m_AlarmBrush.TextBrush = Brushes.White;
        }

        private void InitWpfSwitch()
        {
            m_AlarmSwitch = new WpfSwitch(m_AlarmBrush, MultiLanguage.GetText(50519), 0);
            // The output switches start red with the OFF text and no signal. They show real state
            // only after InitSignal assigns signals and RefreshData reads them.
            m_D1Switch = new WpfSwitch(m_RedBrush, this.OFFString, 1);
            m_D2Switch = new WpfSwitch(m_RedBrush, this.OFFString, 2);
            m_D3Switch = new WpfSwitch(m_RedBrush, this.OFFString, 3);
            m_D4Switch = new WpfSwitch(m_RedBrush, this.OFFString, 4);
            m_AddPressureSwitch = new WpfSwitch(m_RedBrush, this.OFFString, 5);

            m_lstWpfSwitch.Add(m_D1Switch);
            m_lstWpfSwitch.Add(m_D2Switch);
            m_lstWpfSwitch.Add(m_D3Switch);
            m_lstWpfSwitch.Add(m_D4Switch);
            m_lstWpfSwitch.Add(m_AddPressureSwitch);
        }

        /// <summary>
        /// Each button binds to its own WpfSwitch, so a click handler can get the switch back from
        /// the button's DataContext.
        /// </summary>
        private void SetDataContext()
        {
            this.btnAlarm.DataContext = m_AlarmSwitch;
            this.btnD1.DataContext = m_D1Switch;
            this.btnD2.DataContext = m_D2Switch;
            this.btnD3.DataContext = m_D3Switch;
            this.btnD4.DataContext = m_D4Switch;
            this.btnAddPressure.DataContext = m_AddPressureSwitch;
        }

        private void AddEvent()
        {
            this.btnStop.Click += new RoutedEventHandler(btnStop_Click);
            this.btnD1.EllipseMouseLeftButtonDown += new Action<SwitchButton>(btnIO_EllipseMouseLeftButtonDown);
            this.btnD2.EllipseMouseLeftButtonDown += new Action<SwitchButton>(btnIO_EllipseMouseLeftButtonDown);
            this.btnD3.EllipseMouseLeftButtonDown += new Action<SwitchButton>(btnIO_EllipseMouseLeftButtonDown);
            this.btnD4.EllipseMouseLeftButtonDown += new Action<SwitchButton>(btnIO_EllipseMouseLeftButtonDown);
            this.btnAddPressure.EllipseMouseLeftButtonDown += new Action<SwitchButton>(btnIO_EllipseMouseLeftButtonDown);
            this.rbIntercepte1.Click += new RoutedEventHandler(rbIntercepte1_Click);
            this.rbIntercepte2.Click += new RoutedEventHandler(rbIntercepte2_Click);
            this.btnExport.Click += new RoutedEventHandler(btnExport_Click);
        }

        /// <summary>
        /// Removing with new delegate instances works because delegates compare equal when they
        /// share a target and method.
        /// </summary>
        private void RemoveEvent()
        {
            this.btnStop.Click -= new RoutedEventHandler(btnStop_Click);
            this.btnD1.EllipseMouseLeftButtonDown -= new Action<SwitchButton>(btnIO_EllipseMouseLeftButtonDown);
            this.btnD2.EllipseMouseLeftButtonDown -= new Action<SwitchButton>(btnIO_EllipseMouseLeftButtonDown);
            this.btnD3.EllipseMouseLeftButtonDown -= new Action<SwitchButton>(btnIO_EllipseMouseLeftButtonDown);
            this.btnD4.EllipseMouseLeftButtonDown -= new Action<SwitchButton>(btnIO_EllipseMouseLeftButtonDown);
            this.btnAddPressure.EllipseMouseLeftButtonDown -= new Action<SwitchButton>(btnIO_EllipseMouseLeftButtonDown);
            this.rbIntercepte1.Click -= new RoutedEventHandler(rbIntercepte1_Click);
            this.rbIntercepte2.Click -= new RoutedEventHandler(rbIntercepte2_Click);
            this.btnExport.Click -= new RoutedEventHandler(btnExport_Click);
        }

        //停止
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            // If there are no output channels, or D1, D2 or D5 was not resolved from the ini file,
            // nothing is written. D3 is optional and only compared when it is set.
            if (m_WaterGasModel.IOChnParamItems.Count == 0
                || m_WaterGasModel.D1 == null || m_WaterGasModel.D2 == null || m_WaterGasModel.D5 == null )
            {
                return;
            }
            
            // Bit n of the mask is the state of the output whose data index is n. Every output
            // keeps its current value except the forced ones. Example: with D1 at index 0, D2 at
            // index 1, and only index 3 currently on, the mask is (1<<1)+(1<<3) = 10.
            int nIOOnLength = 0;
            //遍历所有输出通道
            foreach (WPFParam param in m_WaterGasModel.IOChnParamItems)
            {
                IOBaseSignal IOSignal = param.Signal as IOBaseSignal;
                int nValue = 0;
                if (IOSignal != null && IOSignal.IsOutSignal())
                {
                    float v;
                    IOSignal.GetNewIOData(out v);
                    nValue = (int)v;

                    //如果是D2,则为1打开
                    if (IOSignal.GetIOAttri().m_nDataIndex == m_WaterGasModel.D2.GetDataIndex())
                    {
                        nValue = 1;
                    }
                    if (IOSignal.GetIOAttri().m_nDataIndex == m_WaterGasModel.D1.GetDataIndex()     //D1
                        || (m_WaterGasModel.D3 != null && IOSignal.GetIOAttri().m_nDataIndex == m_WaterGasModel.D3.GetDataIndex())  //D3
                        || IOSignal.GetIOAttri().m_nDataIndex == m_WaterGasModel.D5.GetDataIndex()) //D5
                    {
                        nValue = 0;
                    }
                    // Only the low bit of each value counts, so a read value of 2 adds nothing.
                    nIOOnLength += (nValue & 0x1) << IOSignal.GetIOAttri().m_nDataIndex;
                }

            }

            //将顶部指定的IO通道给屏蔽掉
            nIOOnLength &= 0xFF;
            // The whole mask goes to the machine, IP, channel and cell taken from D1's attributes.
            // The final & 0xFF keeps only data indexes 0–7.
            if (m_WriteIO != null)
            {
                m_WriteIO.WriteIOChnOutputValue(m_WaterGasModel.D1.GetAttri().m_MachineID, m_WaterGasModel.D1.GetAttri().m_MachineIP, m_WaterGasModel.D1.GetAttri().m_MacChnID, m_WaterGasModel.D1.GetAttri().m_MacCellID, nIOOnLength);
            }
        }

        /// <summary>
        /// Clicking a switch's ellipse toggles that switch's own output. A switch showing OnString
        /// is written 0; any other text is written 1. Clicks do nothing before InitSignal has set
        /// m_WriteIO and the switch's signal.
        /// </summary>
        private void btnIO_EllipseMouseLeftButtonDown(SwitchButton obj)
        {
            if (obj == null || obj.DataContext == null || m_WriteIO == null)
            {
                return;
            }
            WpfSwitch data = obj.DataContext as WpfSwitch;
            if (data == null || data.Signal == null)
            {
                return;
            }
            int nValue = 1;
            if (data.Text == OnString)
            {
                nValue = 0;
            }
            WriteIOChnValue(data.Signal, nValue);
        }

        /// <summary>
        /// Rebuilds the full mask from every output's current value and replaces only the bit of
        /// the given signal, because the device takes all outputs in one value. Example: outputs 0
        /// and 2 are on (mask 5) and the signal at index 1 is set to 1, so the mask becomes 7. The
        /// write goes to the given signal's own address fields, not to D1's.
        /// </summary>
        private void WriteIOChnValue(Signal signal, int value)
        {
            int nIOOnLength = 0;
            //遍历所有输出通道
            foreach (WPFParam param in m_WaterGasModel.IOChnParamItems)
            {
                IOBaseSignal IOSignal = param.Signal as IOBaseSignal;
                int nValue = 0;
                if (IOSignal != null && IOSignal.IsOutSignal())
                {
                    float v;
                    IOSignal.GetNewIOData(out v);
                    nValue = (int)v;

                    //如果是指定通道,则设置为给定值
                    if (IOSignal.GetIOAttri().m_nDataIndex == signal.GetDataIndex())
                    {
                        nValue = value;
                    }
                    nIOOnLength += (nValue & 0x1) << IOSignal.GetIOAttri().m_nDataIndex;
                }

            }

            nIOOnLength &= 0xFF;
            if (m_WriteIO != null)
            {
                m_WriteIO.WriteIOChnOutputValue(signal.GetAttri().m_MachineID, signal.GetAttri().m_MachineIP, signal.GetAttri().m_MacChnID, signal.GetAttri().m_MacCellID, nIOOnLength);
            }
        }

        /// <summary>
        /// Handlers are removed first so no click reaches a disposed chart. The WinForms panel is
        /// emptied before it and its host are disposed.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
            m_Panel.Controls.Clear();
            m_ProcessChart.Dispose();
            m_Panel.Dispose();
            m_Host.Dispose();
        }

        //更新数据
        public void RefreshData()
        {
            // For a time-series signal, the switch value is the first x element returned when
            // reading from 0 to the buffer end minus one. For a statistics signal, it is the last
            // statistics value. If there is no data, the previous value stays.
            foreach (WpfSwitch item in m_lstWpfSwitch)
            {
                Signal sig = item.Signal;
                if (sig != null)
                {
                    //时域
                    if (sig.IsTimeSerial())
                    {
                        long nLength = sig.GetSerialBufferEndPos();
                        if (nLength > 0)
                        {
                            float[] x = null;
                            float[] y = null;
                            long nRev = sig.ReadSerialDataFromBuffer(0, nLength - 1, 1, ref x, ref y, false);
                            if (nRev > 0)
                            {
                                item.Value = x[0];
                            }
                        }
                    }
                    //统计
                    else if (sig.IsStatSerial())
                    {
                        item.Value = sig.GetLastStatBufferValue();
                    }

                    #region D1-D4更新控件
                    string sText;
                    SwitchBrush brush;
                    // Exactly 0 shows OFF in red; any other value, negative included, shows ON in
                    // green.
                    if (item.Value == 0)
                    {
                        sText = OFFString;
                        brush = m_RedBrush;
                    }
                    else
                    {
                        sText = OnString;
                        brush = m_GreenBrush;
                    }
                    // Invoke blocks until the UI thread applies the change, so this method can be
                    // called off the UI thread. sText and brush are fresh locals each loop pass,
                    // so each lambda applies its own switch's values.
                    Dispatcher.Invoke(new Action(() => 
                    {
                        item.Text = sText;
                        item.Init(brush);
                    }));
                    #endregion
                }
            }
            // The alarm lamp is checked after the switches and before the chart is asked to
            // repaint.
            CheckAlarmValue();
            m_ProcessChart.Invalidate();
        }

        /// <summary>
        /// Raises the alarm when BP1 is strictly above BP1AlarmValue or BP2 is strictly above
        /// BP2AlarmValue. Example: a limit of 5 with a reading of 5.0 stays green, and 5.1 turns
        /// red. When a BP signal is missing or sampling is off, it returns early and the lamp keeps
        /// its last state.
        /// </summary>
        private void CheckAlarmValue()
        {
            bool isAlarm = false;
            Signal BP1 = m_WaterGasModel.BP1;
            Signal BP2 = m_WaterGasModel.BP2;
             if (BP1 == null || BP2 == null || !m_MainController.IsSampling())
            {
                return;
            }

            float value1 = GetCurrentValue(BP1);
            float value2 = GetCurrentValue(BP2);

            if (value1 > m_WaterGasModel.BP1AlarmValue || value2 > m_WaterGasModel.BP2AlarmValue)
            {
                isAlarm = true;
            }

            this.Dispatcher.Invoke(new Action(() => 
            {
                if (!isAlarm)
                {
                    // Green comes from the shared green resource brush; red is set directly with
                    // Brushes.Red.
                    this.m_AlarmSwitch.EllipseBrush = m_GreenBrush.EllipseBrush;
                    this.m_AlarmSwitch.IsAlarm = false;
                }
                else
                {
                    this.m_AlarmSwitch.EllipseBrush = Brushes.Red;
                    this.m_AlarmSwitch.IsAlarm = true;
                }
            }));
        }

        /// <summary>
        /// Uses the same read as RefreshData but returns 0 when there is no data or the signal is
        /// neither time-series nor statistics.
        /// </summary>
        private float GetCurrentValue(Signal signal)
        {
            float value = 0.0f;
            //时域
            if (signal.IsTimeSerial())
            {
                long nLength = signal.GetSerialBufferEndPos();
                if (nLength > 0)
                {
                    float[] x = null;
                    float[] y = null;
                    long nRev = signal.ReadSerialDataFromBuffer(0, nLength - 1, 1, ref x, ref y, false);
                    if (nRev > 0)
                    {
                        value = x[0];
                    }
                }
            }
            //统计
            else if (signal.IsStatSerial())
            {
                value = signal.GetLastStatBufferValue();
            }
            return value;
        }

        /// <summary>
        /// Binds each output switch to its resolved D signal; D6 gets no switch. Export is disabled
        /// from here until Reset enables it again.
        /// </summary>
        public void InitSignal(IWriteIO _WriteIO)
        {
            m_ProcessChart.InitSignal();
            this.m_D1Switch.Signal = m_WaterGasModel.D1;
            this.m_D2Switch.Signal = m_WaterGasModel.D2;
            this.m_D3Switch.Signal = m_WaterGasModel.D3;
            this.m_D4Switch.Signal = m_WaterGasModel.D4;
            this.m_AddPressureSwitch.Signal = m_WaterGasModel.D5;            
            m_WriteIO = _WriteIO;

            this.btnExport.IsEnabled = false;
            ChangeChannelInfo();
        }

        /// <summary>
        /// D1 gets the BP1 band, D2 gets both bands with output type 1, and D5 gets only the BP2
        /// band. D3, D4 and D6 get no band but still have their data type and output type set.
        /// ChangeChannelInfo is then called once, on the first IO parameter only.
        /// </summary>
        private void ChangeChannelInfo()
        {
            ChangeIOParam(m_WaterGasModel.D1, true, false, 0);
            ChangeIOParam(m_WaterGasModel.D2, true, true, 1);
            ChangeIOParam(m_WaterGasModel.D3, false, false, 0);
            ChangeIOParam(m_WaterGasModel.D4, false, false, 0);
            ChangeIOParam(m_WaterGasModel.D5, false, true, 0);
            ChangeIOParam(m_WaterGasModel.D6, false, false, 0);
            if (m_WaterGasModel.IOChnParamItems.Count > 0)
            {
                m_WaterGasModel.IOChnParamItems[0].ChangeChannelInfo();
            }
        }

        /// <summary>
        /// The reference band is the BP value plus or minus its tolerance. Example: BP1Value 3 with
        /// BP1UplowValue 0.5 gives an upper bound of 3.5 and a lower bound of 2.5. Each property
        /// assignment is followed by ModifyOutTrigParam with the matching ParamType. Nothing
        /// changes if the signal has no matching parameter or if either BP signal is missing.
        /// </summary>
        private void ChangeIOParam(Signal ioSignal, bool IsSetBP1, bool IsSetBP2, int TrigOutOne)
        {
            if (ioSignal == null)
            {
                return;
            }
            float BPUpValue1 = m_WaterGasModel.BP1Value + m_WaterGasModel.BP1UplowValue;
            float BPLowValue1 = m_WaterGasModel.BP1Value - m_WaterGasModel.BP1UplowValue;

            float BPUpValue2 = m_WaterGasModel.BP2Value + m_WaterGasModel.BP2UplowValue;
            float BPLowValue2 = m_WaterGasModel.BP2Value - m_WaterGasModel.BP2UplowValue;
            WPFParam param = null;
            foreach (WPFParam p in m_WaterGasModel.IOChnParamItems)
            {
                if (p.DataIndex == ioSignal.GetDataIndex())
                {
                    param = p;
                    break;
                }
            }
            if (param == null || m_WaterGasModel.BP1 == null || m_WaterGasModel.BP2 == null)
            {
                return;
            }
            if (IsSetBP1)
            {
                param.RefChn1 = m_WaterGasModel.BP1.GetMacChnID();
                param.ModifyOutTrigParam(ParamType.RefChn1);
                param.RefUpValue1 = BPUpValue1;
                param.ModifyOutTrigParam(ParamType.RefUpValue1);
                param.RefLowValue1 = BPLowValue1;
                param.ModifyOutTrigParam(ParamType.RefLowValue1);
                param.AlarmValue1 = m_WaterGasModel.BP1AlarmValue;
                param.ModifyOutTrigParam(ParamType.AlarmValue1);
            }

            if (IsSetBP2)
            {
                param.RefChn2 = m_WaterGasModel.BP2.GetMacChnID();
                param.ModifyOutTrigParam(ParamType.RefChn2);
                param.RefUpValue2 = BPUpValue2;
                param.ModifyOutTrigParam(ParamType.RefUpValue2);
                param.RefLowValue2 = BPLowValue2;
                param.ModifyOutTrigParam(ParamType.RefLowValue2);
                param.AlarmValue2 = m_WaterGasModel.BP2AlarmValue;
                param.ModifyOutTrigParam(ParamType.AlarmValue2);
            }

            param.DataType = (int)WPFParam.enDataType.DT_BeyondRange;
            param.ModifyOutTrigParam(ParamType.DataType);
            param.OutputType = TrigOutOne;
            param.ModifyOutTrigParam(ParamType.OutputType);   
        }

        /// <summary>
        /// Turns every output off, closes both interval toggles, clears the alarm flag, drops the
        /// recorded intervals and re-enables export. The caller has to use BP12Time and BP34Time
        /// before this runs.
        /// </summary>
        public void Reset()
        {
            this.CloseAllChn();
            m_bIsSampling1 = false;
            m_bIsSampling2 = false;
            this.rbIntercepte1.IsChecked = false;
            this.rbIntercepte2.IsChecked = false;
            m_AlarmSwitch.IsAlarm = false;
            this.m_WaterGasModel.BP12Time.Clear();
            this.m_WaterGasModel.BP34Time.Clear();
            this.btnExport.IsEnabled = true;
        }


        /// <summary>
        /// Every output contributes a zero bit, so the value written to D1's address is always 0.
        /// </summary>
        private void CloseAllChn()
        {
            if (m_WaterGasModel.IOChnParamItems.Count == 0 || m_WaterGasModel.D1 == null)
            {
                return;
            }
            int nIOOnLength = 0;
            //遍历所有输出通道
            foreach (WPFParam param in m_WaterGasModel.IOChnParamItems)
            {
                IOBaseSignal IOSignal = param.Signal as IOBaseSignal;
                int nValue = 0;
                nIOOnLength += (nValue & 0x1) << IOSignal.GetIOAttri().m_nDataIndex;
            }

            nIOOnLength &= 0xFF;
            if (m_WriteIO != null)
            {
                m_WriteIO.WriteIOChnOutputValue(
                    m_WaterGasModel.D1.GetAttri().m_MachineID,
                    m_WaterGasModel.D1.GetAttri().m_MachineIP,
                    m_WaterGasModel.D1.GetAttri().m_MacChnID,
                    m_WaterGasModel.D1.GetAttri().m_MacCellID,
                    nIOOnLength);
            }
        }

        /// <summary>
        /// Only a non-empty D4BackupName replaces the label; otherwise the current text stays.
        /// </summary>
        public void RefreshName()
        {
            if (m_WaterGasModel != null && !string.IsNullOrEmpty(m_WaterGasModel.D4BackupName))
            {
                tbD4Name.Text = string.Format(MultiLanguage.GetText(50536), m_WaterGasModel.D4BackupName);
            }
        }

        /// <summary>
        /// Each permitted click opens or closes one interval in BP12Time. Times are seconds since
        /// the active run's start sample time for index 0; for example, a click 150 seconds after
        /// that start records 150. EndTime 0 marks the interval as still open. Without a project,
        /// an active run or sampling, the button is reset to the flag and nothing is recorded.
        /// </summary>
        private void rbIntercepte1_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (m_IProject == null || m_IProject.GetActiveIRun() == null || !m_MainController.IsSampling())
            {
                rb.IsChecked = m_bIsSampling1;
                return;
            }

            DateTime startDate = m_IProject.GetActiveIRun().GetStartSampleTime(0);
                       
            if (m_bIsSampling1 == false)//开始单缸研究
            {
                double Start = (DateTime.Now - startDate).TotalSeconds;
                StartEndTime item = new StartEndTime();
                item.StartTime = Start;
                item.EndTime = 0;
                m_WaterGasModel.BP12Time.Add(item);
            }
            else //停止单缸研究
            {
                double end = (DateTime.Now - startDate).TotalSeconds;
                // Closes the newest interval. Open and close alternate, so the last item is the
                // open one.
                m_WaterGasModel.BP12Time[m_WaterGasModel.BP12Time.Count - 1].EndTime = end;
            }
            m_bIsSampling1 = !m_bIsSampling1;
            rb.IsChecked = m_bIsSampling1;
        }

        /// <summary>
        /// Same open/close logic as the first toggle, but it records into BP34Time with its own
        /// flag.
        /// </summary>
        private void rbIntercepte2_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (m_IProject == null || m_IProject.GetActiveIRun() == null || !m_MainController.IsSampling())
            {
                rb.IsChecked = m_bIsSampling2;
                return;
            }

            DateTime startDate = m_IProject.GetActiveIRun().GetStartSampleTime(0);

            if (m_bIsSampling2 == false)//开始单缸研究
            {
                double Start = (DateTime.Now - startDate).TotalSeconds;
                StartEndTime item = new StartEndTime();
                item.StartTime = Start;
                item.EndTime = 0;
                m_WaterGasModel.BP34Time.Add(item);
            }
            else //停止单缸研究
            {
                double end = (DateTime.Now - startDate).TotalSeconds;
                m_WaterGasModel.BP34Time[m_WaterGasModel.BP34Time.Count - 1].EndTime = end;
            }
            m_bIsSampling2 = !m_bIsSampling2;
            rb.IsChecked = m_bIsSampling2;
        }

        /// <summary>
        /// Opens a non-modal export window over the same model, controller and project.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            ExportWindow exportWnd = new ExportWindow(this.m_WaterGasModel, this.m_MainController, this.m_IProject);
            exportWnd.Show();
        }
    }
}
