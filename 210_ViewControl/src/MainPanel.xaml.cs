/*
 * Runs a staged water-pressure test panel. It shows the output channels as on/off switches, lights
 * an alarm when either pressure reading goes over a limit, and writes output bit words to the IO
 * device. SetParam supplies the model, controller and project. InitSignal then binds the switches
 * to the model's D1–D5 signals, stores the IO writer and subscribes to BP1/BP2 data events. Each
 * data event works through up to 30 pressure stages: it reads synchronised sample blocks, checks
 * each enabled channel's max and min against a band around the stage pressure, and starts a hold
 * timer once every enabled channel is in band. When the stage time has passed it moves to the next
 * stage. EndSample zeroes the outputs, unsubscribes and enables export.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Algorithm;
using Common;

namespace ViewControl
{
    public partial class MainPanel : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Localised on/off texts. The click handler decides a switch's state by comparing its Text
        /// with OnString, so the displayed text is the state it toggles from.
        /// </summary>
        private readonly string OnString;
        private readonly string OFFString;

        /// <summary>
        /// Each brush pairs an ellipse fill with a text colour. The alarm brush starts green with
        /// white text, and CheckAlarmValue later swaps only its ellipse.
        /// </summary>
        private SwitchBrush m_GreenBrush;
        private SwitchBrush m_RedBrush;
        private SwitchBrush m_GrayBrush;
        private SwitchBrush m_AlarmBrush;

        /// <summary>
        /// Switch view models bound to the buttons. Their Index is 0 for alarm, 1–4 for D1–D4 and 5
        /// for add-pressure, and btnIO_EllipseMouseLeftButtonDown uses it to block D1–D4 when their
        /// loop is disabled.
        /// </summary>
        private WpfSwitch m_AlarmSwitch;
        private WpfSwitch m_D1Switch;
        private WpfSwitch m_D2Switch;
        private WpfSwitch m_D3Switch;
        private WpfSwitch m_D4Switch;
        private WpfSwitch m_AddPressureSwitch;

        private IMainController m_MainController;
        private IProject m_IProject;

        //采集到的 BP1  BP2，计算偏差
        private SignalDeal[] m_lstSourceSignalDeal;
        /// <summary>
        /// Only the enabled pressure signals, BP1 before BP2. An empty list makes the data handler
        /// return at once. Slot 0 of m_lstSourceSignalDeal holds BP1 and slot 1 holds BP2.
        /// </summary>
        private List<Signal> SourceSignals = new List<Signal>();

        public WaterPressModel m_WaterPressModel;
        /// <summary>
        /// True while an interval opened by rbIntercepte1 has no end time yet in BP12Time.
        /// </summary>
        bool m_bIsSampling1 = false;

        /// <summary>
        /// Null until InitSignal. Every write below is skipped while it is null.
        /// </summary>
        IWriteIO m_WriteIO;
        /// <summary>
        /// Tracks how far the synchronised read across SourceSignals has got. It is reset on each
        /// stage change and in EndSample.
        /// </summary>
        ProcessData m_ProcessData;
        //增压开始时间
        DateTime m_StartTime;
        /// <summary>
        /// Index of the next stage to load from GetGongkuang(). It ranges from 0 to 31, and any
        /// value above 30 means every stage is done.
        /// </summary>
        private int m_CurrentGongkuangIndex = 0;
        private bool m_bFirstGongkuang = true;
        /// <summary>
        /// Per-channel in-band flags. ChangeGongkuang sets the flag of a disabled loop to true, so
        /// only enabled loops gate the hold timer.
        /// </summary>
        private bool m_bIsBP1OK = false;
        private bool m_bIsBP2OK = false;
        /// <summary>
        /// Hold time in seconds and band centre of the current stage. Both keep their previous
        /// values if a stage entry has a negative Time.
        /// </summary>
        private float m_CurrentStandTime = 0f;
        private float m_CurrentPressure = 0f;
        /// <summary>
        /// True while the hold timer that started at m_StartTime is running. Each new stage clears
        /// it.
        /// </summary>
        private bool m_bCanKeepPressure = false;
        /// <summary>
        /// Makes sure btnStop_Click runs only once after the last stage, even though data events
        /// keep arriving.
        /// </summary>
        private bool m_bIsSetStop = false;
        /// <summary>
        /// Stays false until OpenInCloseOut manages a write, so each data event retries it.
        /// </summary>
        private bool m_bIsOpenInCloseOut = false;

        /// <summary>
        /// Holds D1–D4 and add-pressure but not the alarm switch. RefreshData and CloseAllChn
        /// therefore never overwrite the alarm text or colour.
        /// </summary>
        List<WpfSwitch> m_lstWpfSwitch = new List<WpfSwitch>();
        public MainPanel()
        {
            InitializeComponent();
            OnString = ObdeVio.MultiLanguage.GetText(50538);
            OFFString = ObdeVio.MultiLanguage.GetText(50539);
            // Brushes must exist before InitWpfSwitch passes them to the switches. The switches
            // must exist before SetDataContext binds them, and OFFString must already be set.
            InitBrush();
            InitWpfSwitch();
            SetDataContext();
            AddEvent();
            // Both slots are always created, even if a loop is disabled. ResetGongkuangInfo fills
            // in their source signals later.
            this.m_lstSourceSignalDeal = new SignalDeal[2];
            for (int i = 0; i < this.m_lstSourceSignalDeal.Length; i++)
            {
                this.m_lstSourceSignalDeal[i] = new SignalDeal() ;
            }
            this.m_ProcessData = new ProcessData();
        }

        /// <summary>
        /// Must be called before InitSignal, RefreshData or any data event, because all of them
        /// dereference m_WaterPressModel and m_MainController.
        /// </summary>
        public void SetParam(WaterPressModel waterGas, IMainController _MainController, IProject project)
        {
            m_WaterPressModel = waterGas;
            m_ProcessChart.SetParam(m_WaterPressModel);
            m_MainController = _MainController;
            m_IProject = project;
        }

        /// <summary>
        /// TryFindResource returns null for a missing key, so a missing resource leaves that
        /// ellipse brush null instead of throwing.
        /// </summary>
        private void InitBrush()
        {
            m_GreenBrush = new SwitchBrush();
            m_GreenBrush.EllipseBrush = TryFindResource("GreenBrush") as Brush;
            m_GreenBrush.TextBrush = System.Windows.Media.Brushes.Green;

            m_RedBrush = new SwitchBrush();
            m_RedBrush.EllipseBrush = TryFindResource("RedBrush") as Brush;
            m_RedBrush.TextBrush = System.Windows.Media.Brushes.Red;

            m_GrayBrush = new SwitchBrush();
            m_GrayBrush.EllipseBrush = TryFindResource("GrayBrush") as Brush;
            m_GrayBrush.TextBrush = System.Windows.Media.Brushes.Gray;

            m_AlarmBrush = new SwitchBrush();
            m_AlarmBrush.EllipseBrush = TryFindResource("GreenBrush") as Brush;
            m_AlarmBrush.TextBrush = System.Windows.Media.Brushes.White;
        }

        /// <summary>
        /// The third constructor argument becomes the switch Index tested in the click handler. All
        /// output switches start red with the off text.
        /// </summary>
        private void InitWpfSwitch()
        {
            this.m_AlarmSwitch = new WpfSwitch(this.m_AlarmBrush, ObdeVio.MultiLanguage.GetText(50519), 0);
            this.m_D1Switch = new WpfSwitch(this.m_RedBrush, this.OFFString, 1);
            this.m_D2Switch = new WpfSwitch(this.m_RedBrush, this.OFFString, 2);
            this.m_D3Switch = new WpfSwitch(this.m_RedBrush, this.OFFString, 3);
            this.m_D4Switch = new WpfSwitch(this.m_RedBrush, this.OFFString, 4);
            this.m_AddPressureSwitch = new WpfSwitch(this.m_RedBrush, this.OFFString, 5);
            m_lstWpfSwitch.Add(m_D1Switch);
            m_lstWpfSwitch.Add(m_D2Switch);
            m_lstWpfSwitch.Add(m_D3Switch);
            m_lstWpfSwitch.Add(m_D4Switch);
            m_lstWpfSwitch.Add(m_AddPressureSwitch);
        }

        private void SetDataContext()
        {
            this.btnAlarm.DataContext = this.m_AlarmSwitch;
            this.btnD1.DataContext = this.m_D1Switch;
            this.btnD2.DataContext = this.m_D2Switch;
            this.btnD3.DataContext = this.m_D3Switch;
            this.btnD4.DataContext = this.m_D4Switch;
            this.btnAddPressure.DataContext = this.m_AddPressureSwitch;
        }

        /// <summary>
        /// D1–D4 and add-pressure share one click handler, which tells them apart through the
        /// DataContext switch.
        /// </summary>
        private void AddEvent()
        {
            this.btnStop.Click += new RoutedEventHandler(btnStop_Click);
            this.btnD1.EllipseMouseLeftButtonDown += new Action<SwitchButton>(this.btnIO_EllipseMouseLeftButtonDown);
            this.btnD2.EllipseMouseLeftButtonDown += new Action<SwitchButton>(this.btnIO_EllipseMouseLeftButtonDown);
            this.btnD3.EllipseMouseLeftButtonDown += new Action<SwitchButton>(this.btnIO_EllipseMouseLeftButtonDown);
            this.btnD4.EllipseMouseLeftButtonDown += new Action<SwitchButton>(this.btnIO_EllipseMouseLeftButtonDown);
            this.btnAddPressure.EllipseMouseLeftButtonDown += new Action<SwitchButton>(this.btnIO_EllipseMouseLeftButtonDown);
            this.rbIntercepte1.Click += new System.Windows.RoutedEventHandler(rbIntercepte1_Click);
            this.btnExport.Click += new RoutedEventHandler(btnExport_Click);
        }

        /// <summary>
        /// Removing a newly built delegate works because delegates compare equal when they have the
        /// same target and method.
        /// </summary>
        private void RemoveEvent()
        {
            this.btnStop.Click -= new RoutedEventHandler(btnStop_Click);
            this.btnD1.EllipseMouseLeftButtonDown -= new Action<SwitchButton>(this.btnIO_EllipseMouseLeftButtonDown);
            this.btnD2.EllipseMouseLeftButtonDown -= new Action<SwitchButton>(this.btnIO_EllipseMouseLeftButtonDown);
            this.btnD3.EllipseMouseLeftButtonDown -= new Action<SwitchButton>(this.btnIO_EllipseMouseLeftButtonDown);
            this.btnD4.EllipseMouseLeftButtonDown -= new Action<SwitchButton>(this.btnIO_EllipseMouseLeftButtonDown);
            this.btnAddPressure.EllipseMouseLeftButtonDown -= new Action<SwitchButton>(this.btnIO_EllipseMouseLeftButtonDown);
            this.rbIntercepte1.Click -= new System.Windows.RoutedEventHandler(rbIntercepte1_Click);
            this.btnExport.Click -= new RoutedEventHandler(btnExport_Click);
        }

        //停止采集
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            // Without any channel parameters or D1–D4 signals there is no word to build or address
            // to write to, so nothing is sent.
            if (m_WaterPressModel.IOChnParamItems.Count == 0 || m_WaterPressModel.D1 == null ||
                  m_WaterPressModel.D2 == null || m_WaterPressModel.D3 == null || m_WaterPressModel.D4 == null)
            {
                return;
            }

            // Builds one output word in which each output signal sets the bit at its data index.
            // Channels not named below keep their current value.
            int data = 0;
            foreach (WPFParam wpfParam in this.m_WaterPressModel.IOChnParamItems)
            {
                IOBaseSignal signal = wpfParam.Signal as IOBaseSignal;
                int value = 0;
                if (signal != null && signal.IsOutSignal())
                {
                    float valueTemp;
                    signal.GetNewIOData(out valueTemp);
                    value = (int)valueTemp;
                    // Later assignments override earlier ones. For enabled loops D1 and D3 end on
                    // and D2 and D4 end off, and D5 is always off. Example with D1=bit 0, D2=bit
                    // 1, D5=bit 4, only loop 1 enabled and the other outputs off: data = 1.
                    if (signal.GetIOAttri().m_nDataIndex == m_WaterPressModel.D2.GetDataIndex() && m_WaterPressModel.Zhushui1)
                    {
                        value = 0;
                    }
                    if (signal.GetIOAttri().m_nDataIndex == m_WaterPressModel.D4.GetDataIndex() && m_WaterPressModel.Zhushui2)
                    {
                        value = 0;
                    }

                    if (signal.GetIOAttri().m_nDataIndex == m_WaterPressModel.D5.GetDataIndex())
                    {
                        value = 0;
                    }
                    if (signal.GetIOAttri().m_nDataIndex == m_WaterPressModel.D1.GetDataIndex() && m_WaterPressModel.Zhushui1)
                    {
                        value = 1;
                    }
                    if (signal.GetIOAttri().m_nDataIndex == m_WaterPressModel.D3.GetDataIndex() && m_WaterPressModel.Zhushui2)
                    {
                        value = 1;
                    }
                    // Only bit 0 of each value is used. Bits at data index 8 or above are dropped
                    // by the mask that follows.
                    data += (value & 0x01) << (signal.GetIOAttri().m_nDataIndex);
                }
            }

            data = data & 0xff;

            if (m_WriteIO != null)
            {
                // The whole word goes to the machine, channel and cell taken from D1's attributes.
                m_WriteIO.WriteIOChnOutputValue(m_WaterPressModel.D1.GetAttri().m_MachineID, m_WaterPressModel.D1.GetAttri().m_MachineIP,
                    m_WaterPressModel.D1.GetAttri().m_MacChnID, m_WaterPressModel.D1.GetAttri().m_MacCellID, data);
            }
        }

        //开出模拟开关量
        private void btnIO_EllipseMouseLeftButtonDown(SwitchButton obj)
        {
            // Clicks before InitSignal has set the IO writer are ignored.
            if (obj == null || obj.DataContext == null || m_WriteIO == null)
            {
                return;
            }
            WpfSwitch da = obj.DataContext as WpfSwitch;

            // && binds tighter than ||. Clicks on D1/D2 are ignored while loop 1 is disabled, and
            // clicks on D3/D4 while loop 2 is disabled. Add-pressure (index 5) always passes.
            if (!m_WaterPressModel.Zhushui1 && da.Index == 1 || !m_WaterPressModel.Zhushui1 && da.Index == 2
                || !m_WaterPressModel.Zhushui2 && da.Index == 3 || !m_WaterPressModel.Zhushui2 && da.Index == 4)
            {
                return;
            }
            // Toggles from the displayed state: a switch showing the on text is written 0, and any
            // other is written 1. The display changes only on the next RefreshData.
            int value = 1;
            if (da.Text == OnString)
            {
                value = 0;
            }
            WriteIOChnValue(da.Signal, value);
        }

        /// <summary>
        /// Rebuilds the full output word from every output's current value and replaces only the
        /// target bit. Example: with outputs at bits 0 and 2 on (word 5), switching bit 2 off
        /// writes 1.
        /// </summary>
        private void WriteIOChnValue(Signal signal, int value)
        {
            int dataValue = 0;
            foreach (WPFParam wpfParam in this.m_WaterPressModel.IOChnParamItems)
            {
                IOBaseSignal signaltemp = wpfParam.Signal as IOBaseSignal;
                int da1 = 0;
                if (signaltemp != null && signaltemp.IsOutSignal())
                {
                    float valueTemp;
                    signaltemp.GetNewIOData(out valueTemp);
                    da1 = (int)valueTemp;
                    if (signaltemp.GetIOAttri().m_nDataIndex == signal.GetDataIndex())
                    {
                        da1 = value;
                    }
                    dataValue += (da1 & 0x01) << (signaltemp.GetIOAttri().m_nDataIndex);
                }
            }

            dataValue = dataValue & 0xff;

            if (m_WriteIO != null)
            {
                // The word is written to the address taken from the clicked signal's attributes.
                m_WriteIO.WriteIOChnOutputValue(signal.GetAttri().m_MachineID, signal.GetAttri().m_MachineIP,
                    signal.GetAttri().m_MacChnID, signal.GetAttri().m_MacCellID, dataValue);
            }
        }

        /// <summary>
        /// Detaches the handlers first, then disposes the WinForms content, the chart, the panel
        /// and the host in that order.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
            this.m_Panel.Controls.Clear();
            this.m_ProcessChart.Dispose();
            this.m_Panel.Dispose();
            this.m_Host.Dispose();
        }

        /// <summary>
        /// For each bound switch, reads the latest value: 0 shows the off text in red and any other
        /// value shows the on text in green. Switches with no signal are skipped.
        /// </summary>
        public void RefreshData()
        {
            Signal signal;
            foreach (WpfSwitch sss in m_lstWpfSwitch)
            {
                signal = sss.Signal;
                if (signal == null)
                {
                    continue;
                }
                sss.Value = GetCurrentValue(signal);
                String oldText;
                SwitchBrush oldBrush;
                if (sss.Value == 0)
                {
                    oldText = OFFString;
                    oldBrush = this.m_RedBrush;
                }
                else
                {
                    oldText = OnString;
                    oldBrush = this.m_GreenBrush;
                }
                // Dispatcher.Invoke runs the update on the UI thread synchronously, so this method
                // can be called from another thread. The loop-local captures keep each switch's
                // own text and brush.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    sss.Text = oldText;
                    sss.Init(oldBrush);
                }), null);
            }

            // Updates the alarm before the chart is redrawn.
            CheckAlarmValue();
            this.m_ProcessChart.Invalidate();
        }

        //检测报警逻辑
        private void CheckAlarmValue()
        {
            // Raises the alarm when either BP reading is strictly above AlarmValue. It does
            // nothing unless both BP signals exist and the controller is sampling, so the last
            // alarm colour stays while sampling is stopped.
            bool isAlarm = false;
            Signal bp1Signal = this.m_WaterPressModel.BP1;
            Signal bp2Signal = this.m_WaterPressModel.BP2;

            if (bp1Signal == null || bp2Signal == null)
            {
                return;
            }

            if (!m_MainController.IsSampling())
            {
                return;
            }

            float currentValue1 = GetCurrentValue(bp1Signal);
            float currentValue2 = GetCurrentValue(bp2Signal);

            if (currentValue1 > m_WaterPressModel.AlarmValue
                || currentValue2 > m_WaterPressModel.AlarmValue)
            {
                isAlarm = true;
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                if (!isAlarm)
                {
                    m_AlarmSwitch.EllipseBrush = m_GreenBrush.EllipseBrush;
                    this.m_AlarmSwitch.IsAlarm = false;
                }
                else
                {
                    m_AlarmSwitch.EllipseBrush = System.Windows.Media.Brushes.Red;
                    this.m_AlarmSwitch.IsAlarm = true;
                }
            }), null);
        }

        /// <summary>
        /// Returns the newest value of a signal. For a time series it reads one sample at position
        /// end−1, the last written sample. For a statistic series it returns the last statistic
        /// value. An empty buffer, a failed read or another signal kind gives 0.
        /// </summary>
        private float GetCurrentValue(Signal signal)
        {
            float k = 0f;
            if (signal.IsTimeSerial())
            {
                long ee = signal.GetSerialBufferEndPos();
                if (ee > 0L)
                {
                    float[] data = null;
                    float[] times = null;
                    long rData = signal.ReadSerialDataFromBuffer(0, ee - 1, 1L, ref data, ref times, false);
                    if (rData > 0L)
                    {
                        k = data[0];
                    }
                }
            }
            else
            {
                if (signal.IsStatSerial())
                {
                    k = signal.GetLastStatBufferValue();
                }
            }

            return k;
        }

        /// <summary>
        /// Requires SetParam first. Export stays disabled until EndSample. ResetGongkuangInfo
        /// subscribes the BP data handlers, and EndSample removes them again.
        /// </summary>
        public void InitSignal(IWriteIO _WriteIO)
        {
            m_ProcessChart.InitSignal();
            this.m_D1Switch.Signal = m_WaterPressModel.D1;
            this.m_D2Switch.Signal = m_WaterPressModel.D2;
            this.m_D3Switch.Signal = m_WaterPressModel.D3;
            this.m_D4Switch.Signal = m_WaterPressModel.D4;
            this.m_AddPressureSwitch.Signal = m_WaterPressModel.D5;
            this.btnExport.IsEnabled = false;
            this.m_WriteIO = _WriteIO;
            ResetGongkuangInfo();
        }

        /// <summary>
        /// 调整通道参数
        /// </summary>
        private void ChangeChannelInfo()
        {
            // Loop 1 gives D1 and D2 trigger references to BP1, with output types 1 and 0. Loop 2
            // does the same for D3 and D4 with BP2. D5 references both pressure channels and D6
            // neither, each with output type 0.
            if (m_WaterPressModel.Zhushui1)
            {
                ChangeIOParam(m_WaterPressModel.D1, true, false, 1);
                ChangeIOParam(m_WaterPressModel.D2, true, false, 0);
            }
            if (m_WaterPressModel.Zhushui2)
            {
                ChangeIOParam(m_WaterPressModel.D3, false, true,1);
                ChangeIOParam(m_WaterPressModel.D4, false, true,0);
            }

            //D5 默认常开，用于增压的开关
            ChangeIOParam(m_WaterPressModel.D5, true, true, 0);
            //D6 默认关闭，用于测试接收开关事件
            ChangeIOParam(m_WaterPressModel.D6, false, false, 0);
            // Each edit is staged with ModifyOutTrigParam(..., false), then ChangeChannelInfo is
            // called once on the first parameter item. With no items, nothing is called.
            if (this.m_WaterPressModel.IOChnParamItems.Count > 0)
            {
                this.m_WaterPressModel.IOChnParamItems[0].ChangeChannelInfo();
            }
            
        }

        /// <summary>
        /// Sets the trigger band to the current stage pressure ± UplowValue. Example: pressure 10
        /// and UplowValue 0.5 give 10.5 and 9.5. After a reset the pressure is 0, so the band is
        /// ±UplowValue.
        /// </summary>
        private void ChangeIOParam(Signal ioSignal, bool IsSetBP1, bool IsSetBP2, int TrigOutOne)
        {
            float upValue = m_CurrentPressure + m_WaterPressModel.UplowValue;
            float lowValue = m_CurrentPressure - m_WaterPressModel.UplowValue;
            WPFParam wPFParam = null;
            foreach (WPFParam wpfParam in this.m_WaterPressModel.IOChnParamItems)
            {
                // The first parameter whose data index matches the signal is used.
                if (wpfParam.DataIndex == ioSignal.GetDataIndex())
                {
                    wPFParam = wpfParam;
                    break;
                }
            }

            // Nothing is changed unless the channel has a parameter entry and both BP signals
            // exist, even if only one loop is enabled.
            if (wPFParam == null || m_WaterPressModel.BP1 == null || m_WaterPressModel.BP2 == null)
            {
                return;
            }

            if (IsSetBP1)
            {
                wPFParam.RefChn1 = m_WaterPressModel.BP1.GetMacChnID();
                wPFParam.ModifyOutTrigParam(ParamType.RefChn1, false);
                wPFParam.RefUpValue1 = upValue;
                wPFParam.ModifyOutTrigParam(ParamType.RefUpValue1, false);
                wPFParam.RefLowValue1 = lowValue;
                wPFParam.ModifyOutTrigParam(ParamType.RefLowValue1, false);
                wPFParam.AlarmValue1 = this.m_WaterPressModel.AlarmValue;
                wPFParam.ModifyOutTrigParam(ParamType.AlarmValue1, false);
            }

            if (IsSetBP2)
            {
                wPFParam.RefChn2 = m_WaterPressModel.BP2.GetMacChnID();
                wPFParam.ModifyOutTrigParam(ParamType.RefChn2, false);
                wPFParam.RefUpValue2 = upValue;
                wPFParam.ModifyOutTrigParam(ParamType.RefUpValue2, false);
                wPFParam.RefLowValue2 = lowValue;
                wPFParam.ModifyOutTrigParam(ParamType.RefLowValue2, false);
                wPFParam.AlarmValue2 = this.m_WaterPressModel.AlarmValue;
                wPFParam.ModifyOutTrigParam(ParamType.AlarmValue2, false);
            }

            //设置数据类型为瞬时值
            wPFParam.DataType = 1;
            wPFParam.ModifyOutTrigParam(ParamType.DataType, false);

            // TrigOutOne comes from ChangeChannelInfo: 1 for D1/D3 and 0 for the others.
            wPFParam.OutputType = TrigOutOne;
            wPFParam.ModifyOutTrigParam(ParamType.OutputType, false);
           
        }

        private bool OpenInCloseOut()
        {
            // Returns false without writing when the parameters or D1–D4 are missing. The caller
            // then retries on the next data event.
            if (m_WaterPressModel.IOChnParamItems.Count == 0 || m_WaterPressModel.D1 == null ||
                m_WaterPressModel.D2 == null || m_WaterPressModel.D3 == null || m_WaterPressModel.D4 == null)
            {
                return false;
            }

            // Stays true only while every output signal's GetNewIOData call returns true. Once a
            // read fails it remains false.
            bool bFirst = true;

            int data = 0;
            //D1打开， D2关闭，数据位， D3关闭，D4关闭
            foreach (WPFParam wpfParam in this.m_WaterPressModel.IOChnParamItems)
            {
                IOBaseSignal signal = wpfParam.Signal as IOBaseSignal;
                int value = 0;
                if (signal != null && signal.IsOutSignal())
                {
                    float valueTemp;
                    bool b = signal.GetNewIOData(out valueTemp);
                    value = (int)valueTemp;
                    bFirst = bFirst == false ? false : b;
                    // This word is the reverse of btnStop_Click. For enabled loops D2 and D4 end
                    // on and D1 and D3 end off, and D5 is on. Other outputs keep their current
                    // value.
                    if (signal.GetIOAttri().m_nDataIndex == m_WaterPressModel.D2.GetDataIndex() && m_WaterPressModel.Zhushui1)
                    {
                        value = 1;
                    }
                    if (signal.GetIOAttri().m_nDataIndex == m_WaterPressModel.D4.GetDataIndex() && m_WaterPressModel.Zhushui2)
                    {
                        value = 1;
                    }

                    //  D5常开
                    if (signal.GetIOAttri().m_nDataIndex == m_WaterPressModel.D5.GetDataIndex())
                    {
                        value = 1;
                    }
                    if (signal.GetIOAttri().m_nDataIndex == m_WaterPressModel.D1.GetDataIndex() && m_WaterPressModel.Zhushui1)
                    {
                        value = 0;
                    }
                    if (signal.GetIOAttri().m_nDataIndex == m_WaterPressModel.D3.GetDataIndex() && m_WaterPressModel.Zhushui2)
                    {
                        value = 0;
                    }
                    data += (value & 0x01) << (signal.GetIOAttri().m_nDataIndex);
                }
            }

            data = data & 0xff;

            if (m_WriteIO != null)
            {
                // The word is written only when every read succeeded, so an incomplete word built
                // from failed reads is never sent.
                if (bFirst)
                {
                    m_WriteIO.WriteIOChnOutputValue(m_WaterPressModel.D1.GetAttri().m_MachineID, m_WaterPressModel.D1.GetAttri().m_MachineIP,
                    m_WaterPressModel.D1.GetAttri().m_MacChnID, m_WaterPressModel.D1.GetAttri().m_MacCellID, data);
                }
            }

            return bFirst;
        }

        public void EndSample()
        {
            //所有开关全部置关
            CloseAllChn();
            // Clears the interval state without closing any open interval, then clears BP12Time.
            m_bIsSampling1 = false;
            this.rbIntercepte1.IsChecked = false;
            this.m_ProcessData.Reset();
            if (m_WaterPressModel.BP1 != null)
            {
                // Unsubscribing stops the stage logic from running after sampling ends.
                m_WaterPressModel.BP1.EventDataChanged -= m_Signal_EventDataChanged;
            }
            if (m_WaterPressModel.BP2 != null)
            {
                m_WaterPressModel.BP2.EventDataChanged -= m_Signal_EventDataChanged;
            }
            this.m_AlarmSwitch.IsAlarm = false;
            m_WaterPressModel.BP12Time.Clear();
            this.btnExport.IsEnabled = true;
        }

        private void CloseAllChn()
        {
            Signal signal;
            foreach (WpfSwitch da in m_lstWpfSwitch)
            {
                signal = da.Signal;
                if (signal == null)
                {
                    continue;
                }
                String oldText = OFFString;
                SwitchBrush oldBrush = this.m_RedBrush;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    da.Text = oldText;
                    da.Init(oldBrush);
                }), null);
            }

            if (m_WaterPressModel.IOChnParamItems.Count == 0)
            {
                return;
            }

            int data = 0;
            foreach (WPFParam wpfParam in this.m_WaterPressModel.IOChnParamItems)
            {
                IOBaseSignal signal1 = wpfParam.Signal as IOBaseSignal;
                int value = 0;
                // Every value here is 0, so data stays 0 whatever the data indices are.
                data += (value & 0x01) << (signal1.GetIOAttri().m_nDataIndex);
            }

            data = data & 0xff;

            if (m_WriteIO != null)
            {
                m_WriteIO.WriteIOChnOutputValue(m_WaterPressModel.D1.GetAttri().m_MachineID, m_WaterPressModel.D1.GetAttri().m_MachineIP,
                    m_WaterPressModel.D1.GetAttri().m_MacChnID, m_WaterPressModel.D1.GetAttri().m_MacCellID, data);
            }
        }

        /// <summary>
        /// Toggles a measurement interval measured in seconds since the active run started. Outside
        /// sampling, or with no project or run, the radio button reverts to its current state.
        /// Example: first click 100 s into the run adds {Start 100, End 0}; a click at 160 s sets
        /// that entry's End to 160.
        /// </summary>
        private void rbIntercepte1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton rb = sender as System.Windows.Controls.RadioButton;
            if (m_IProject == null || m_IProject.GetActiveIRun() == null || !m_MainController.IsSampling())
            {
                rb.IsChecked = m_bIsSampling1;
                return;

            }
            DateTime startTime = m_IProject.GetActiveIRun().GetStartSampleTime(0);
            if (!m_bIsSampling1)
            {
               
                double seconds = (DateTime.Now - startTime).TotalSeconds;
                StartEndTime  startEndTime = new StartEndTime();
                startEndTime.StartTime = seconds;
                startEndTime.EndTime = 0;
                m_WaterPressModel.BP12Time.Add(startEndTime);
            }
            else
            {
                double seconds = (DateTime.Now - startTime).TotalSeconds;
                // Closes the most recent interval. This branch is reached only after the first
                // branch has added one.
                this.m_WaterPressModel.BP12Time[m_WaterPressModel.BP12Time.Count - 1].EndTime = seconds;
            }

            m_bIsSampling1 = !m_bIsSampling1;
            rb.IsChecked = this.m_bIsSampling1;
          
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Show opens the window without blocking, so the panel stays usable.
            ExportWindow w = new ExportWindow(m_WaterPressModel, m_MainController, m_IProject);
            w.Show();
        }

        private void ResetGongkuangInfo()
        {
            // Re-registers the enabled pressure channels. Slot 0 is always BP1 and slot 1 is
            // always BP2, which is how CheckValue's Num maps to a flag.
            this.SourceSignals.Clear();
            if (m_WaterPressModel.Zhushui1 && m_WaterPressModel.BP1 != null)
            {
                m_WaterPressModel.BP1.EventDataChanged += m_Signal_EventDataChanged;
                this.m_lstSourceSignalDeal[0].SourceSignal = this.m_WaterPressModel.BP1;
                this.m_lstSourceSignalDeal[0].IsZhushui1 = true;
                this.SourceSignals.Add(this.m_WaterPressModel.BP1);
                
            }
            if (this.m_WaterPressModel.Zhushui2 && m_WaterPressModel.BP2 != null)
            {
                m_WaterPressModel.BP2.EventDataChanged += m_Signal_EventDataChanged;
                this.m_lstSourceSignalDeal[1].SourceSignal = this.m_WaterPressModel.BP2;
                this.m_lstSourceSignalDeal[1].IsZhushui1 = false;
                this.SourceSignals.Add(this.m_WaterPressModel.BP2);
            }
            // The channels are configured with a pressure of 0 until the first data event loads
            // stage 0 through m_bFirstGongkuang.
            this.m_CurrentGongkuangIndex = 0;
            this.m_CurrentPressure = 0f;
            ChangeChannelInfo();
            this.m_bFirstGongkuang = true;
            this.m_bIsOpenInCloseOut = false;
            this.m_bIsSetStop = false;
        }

        /// <summary>
        /// 更换工况
        /// </summary>
        private void ChangeGongkuang()
        {
            // Only an enabled loop's flag starts false and must be proven in band again. Clearing
            // m_bCanKeepPressure makes the new stage start with the strict lower bound in
            // CheckValue.
            m_bIsBP1OK = true;
            m_bIsBP2OK = true;
            m_bCanKeepPressure = false;
            if (m_WaterPressModel.Zhushui1)
            {
                m_bIsBP1OK = false;
            }
            if (m_WaterPressModel.Zhushui2)
            {
                m_bIsBP2OK = false;
            }
            // Only indices below 30 are loaded. A negative Time keeps the previous stage's time
            // and pressure.
            if (m_CurrentGongkuangIndex < 30)
            {
                if (m_WaterPressModel.GetGongkuang()[m_CurrentGongkuangIndex].Time >= 0f)
                {
                    this.m_CurrentStandTime = m_WaterPressModel.GetGongkuang()[m_CurrentGongkuangIndex].Time;
                    this.m_CurrentPressure = m_WaterPressModel.GetGongkuang()[m_CurrentGongkuangIndex].Pressure;
                }
            }

            this.m_CurrentGongkuangIndex ++;
            //转下一个增压值
            if (m_CurrentStandTime == 0 && this.m_CurrentGongkuangIndex <= 30)
            {
                ChangeGongkuang();
                return;
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                tbCurrentPressure.Text = this.m_CurrentPressure.ToString();
            }), null);

            // Triggers are reconfigured and the block buffers emptied only for a real stage, so
            // old samples from the previous pressure do not count.
            if (m_CurrentPressure > 0 && m_CurrentStandTime > 0)
            {
                ChangeChannelInfo();
                ResetOverlapBlockData();
            }
        }

        //重置
        private void ResetOverlapBlockData()
        {
            // Each block buffer's wrap is set from its signal's sample frequency, cast to int,
            // before it is reset.
            this.m_ProcessData.Reset();
            OverlapBlockData dSDataBlock;
            foreach (SignalDeal item in this.m_lstSourceSignalDeal)
            {
                if (item.SourceSignal != null)
                {
                    dSDataBlock = item.BlockData;
                    dSDataBlock.SetWrapInfo((int)item.SourceSignal.GetSampleFreq(), 0, 0);
                    dSDataBlock.ReSet();
                }

            }
        }

        //判断工况是否达到的条件（步序号=0（判断工况起始时间）的工况是否稳定，如果不稳定，则切入采集后开始时间单位清零重新计时）
        private void m_Signal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            try
            {
                //通道没有设置，增压口 BP1  BP2都没有设置，不进行任何处理
                if (this.SourceSignals.Count == 0)
                {
                    return;
                }

                
                // The first event after a reset loads stage 0.
                if (this.m_bFirstGongkuang)
                {
                    ChangeGongkuang();
                    this.m_bFirstGongkuang = false;
                }

                //满荷载采集配置的通道的状态后，再进行采集
                if (!this.m_bIsOpenInCloseOut)
                {
                    // The write is retried on each event until OpenInCloseOut reports that it
                    // wrote the word.
                    this.m_bIsOpenInCloseOut = OpenInCloseOut();
                }

                // After the last stage the stop word is written once. Later events return here.
                if (m_CurrentGongkuangIndex > 30)
                {
                    if (!this.m_bIsSetStop)
                    {
                        btnStop_Click(null, null);
                        this.m_bIsSetStop = true;
                    }
                    
                    return;
                }
                int thisIndex = 0;
                bool allUse;

                // GetSyncPos returns the block positions available on every source signal.
                // thisIndex is passed on to the buffer reads.
                List<DATAPOS> lstDataPos = this.m_ProcessData.GetSyncPos(this.SourceSignals, out thisIndex, out allUse);
                if (lstDataPos.Count == 0)
                {
                    return;
                }
                // Records where the next sync read starts. Example: a last block at 2000 holding
                // 500 samples gives 2500.
                long nSamplePos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(thisIndex, nSamplePos);

                int count = 0;
                for (int i = 0; i < lstDataPos.Count; i++)
                {
                    DATAPOS dataPos = lstDataPos[i];

                    for (int j = 0; j < this.m_lstSourceSignalDeal.Length; j++)
                    {
                        Signal sourceSignal = this.m_lstSourceSignalDeal[j].SourceSignal;
                        if (sourceSignal != null)
                        {
                            OverlapBlockData dataBlock = this.m_lstSourceSignalDeal[j].BlockData;
                            float[] data = null;
                            float[] timeData = null;
                            sourceSignal.ReadSerialDataFromBuffer(thisIndex, dataPos.nTotalDataPos, dataPos.nPerDataCount, ref data, ref timeData, false);
                            // count is overwritten for each slot, so it ends as the value returned
                            // by the last filled slot's FillData.
                            count = dataBlock.FillData(dataPos.nTotalDataPos, data, dataPos.nPerDataCount, 0);
                        }
                    }
                }

                if (count < 1)
                {
                    return;
                }

                // Each ready block's max and min are checked per slot. The flags are overwritten
                // each time, so the last block decides a slot's state.
                for (int i = 0; i < count; i++)
                {
                    for (int j = 0; j < this.m_lstSourceSignalDeal.Length; j++)
                    {
                        Signal sourceSignal = this.m_lstSourceSignalDeal[j].SourceSignal;
                        if (sourceSignal != null)
                        {
                            SignalDeal signalDeal = this.m_lstSourceSignalDeal[j];
                            OverlapBlockData dataBlock = signalDeal.BlockData;
                            List<float[]> list = dataBlock.GetProcessBlockData();
                            float[] f = list[i];
                            float fMaxValue = 0f;
                            float fMinValue = 0f;
                            ObdeVio.ExtFun.GetMax(f, out fMaxValue);
                            ObdeVio.ExtFun.GetMin(f, out fMinValue);
                            CheckValue(fMaxValue, fMinValue, j);
                        }

                    }
                }

                // Elapsed seconds only mean something once the hold timer is running. Before that,
                // the full hold time is shown.
                float seconds = (float)(DateTime.Now - m_StartTime).TotalSeconds;

                float lefTime = m_CurrentStandTime;
                if (m_bCanKeepPressure)
                {
                    lefTime = m_CurrentStandTime - seconds;
                }

                // Shows the remaining hold time rounded and clamped at 0. Example: hold 60 s and
                // 12.4 s elapsed shows 48.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (lefTime < 0)
                    {
                        lefTime = 0;
                    }
                    tbLeftTime.Text = Math.Round(lefTime, 0).ToString();
                }), null);

                // The first in-band event starts the timer. Later ones advance the stage once the
                // elapsed time reaches the hold time. Any out-of-band block stops the timer, so
                // the hold time must be met without a break.
                if (m_bIsBP1OK && m_bIsBP2OK)
                {
                    if (!m_bCanKeepPressure)
                    {
                        m_bCanKeepPressure = true;
                        m_StartTime = DateTime.Now;
                    }
                    else
                    {
                        if (m_CurrentStandTime <= seconds && m_CurrentGongkuangIndex <= 30 )
                        {
                            this.ChangeGongkuang();
                            // The open/close word is rewritten only when the new stage is a real
                            // stage, not the end of the list.
                            if (m_CurrentPressure>0 && m_CurrentStandTime>0)
                            {
                                OpenInCloseOut();
                            }
                        }
                    }
                }
                else
                {
                    m_bCanKeepPressure = false;
                }
            }
            catch (Exception ex)
            { }

        }

        private void CheckValue(float MaxValue,float MinValue,int Num)
        {
            // The upper bound is pressure + UplowValue. The lower bound is the pressure itself
            // until the hold starts, then pressure − UplowValue. Example: pressure 10 and
            // UplowValue 0.5 need min ≥ 10 and max ≤ 10.5 while building up, then min ≥ 9.5 while
            // holding.
            float upValue = m_CurrentPressure + m_WaterPressModel.UplowValue;
            float lowValue = m_CurrentPressure;
            if (m_bCanKeepPressure)
            {
                lowValue = m_CurrentPressure - m_WaterPressModel.UplowValue;
            }
            
            // Num 0 updates the BP1 flag and any other value updates BP2. A disabled loop's flag
            // is always set true.
            if (Num == 0)
            {
                if ((MaxValue <= upValue && MinValue >= lowValue) || !m_WaterPressModel.Zhushui1)
                {
                    m_bIsBP1OK = true;
                }
                else
                {
                    m_bIsBP1OK = false;
                }
            }
            else
            {
                if ((MaxValue <= upValue && MinValue >= lowValue) || !m_WaterPressModel.Zhushui2)
                {
                    m_bIsBP2OK = true;
                }
                else
                {
                    m_bIsBP2OK = false;
                }
            }
            
        }
    }
}
