/*
 * Provides a WPF control panel for one RS485 hardware channel. Its layout and behaviour depend on
 * the channel's MeasureType: 180 edits an RS485U8555PParam (a mode, three values and four TSL
 * selections), and 134 edits an RS485PBZ40Param (a program selection). InitUI attaches the change
 * handlers and loads the channel's parameter object into the controls. From then on, each handler
 * writes an edit straight back into that same object and disables Start. Download sends the whole
 * channel through the hardware controller. A successful Start then either starts the base timer
 * for 134, which drives RefreshDatas, or subscribes to the channel's signals for 180, which feed
 * the bound WPFCommonParam. Dispose removes the handlers and stops a running measurement.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Algorithm;
using Channel;

namespace MilaRix
{
    /// <summary>
    /// CommonControl.xaml 的交互逻辑
    /// </summary>
    public partial class CommonControl : RS485ViewBase
    {
        /// <summary>
        /// Parameter object of a type-180 channel, taken from m_HardChannel.m_MeasureInfo in
        /// InitUI. The edit handlers change it in place. It stays null for other types.
        /// </summary>
        private RS485U8555PParam m_RS485U8555PParam = null;

        /// <summary>
        /// Parameter object of a type-134 channel, taken from m_MeasureInfo in InitUI.
        /// cbProgramName_SelectionChanged edits it in place.
        /// </summary>
        private RS485PBZ40Param m_RS485PBZ40Param = null;

        /// <summary>
        /// View model set as DataContext. Signal events and RefreshDatas write the live readings
        /// into it.
        /// </summary>
        private WPFCommonParam m_WPFCommonParam = null;

        /// <summary>
        /// Signals of this hardware channel, filled for type 180 only. The data handler reads index
        /// 0 as the first reading and index 1 or 2 as the second, depending on mode.
        /// </summary>
        private List<Signal> m_ListSignal = new List<Signal>();

        /// <summary>
        /// Label texts as defined in XAML, captured in the constructor so that mode 1 can restore
        /// them after mode 2 has replaced them.
        /// </summary>
        private string m_DefaultTemp2Text = null;

        private string m_DefaultUnitText = null;
        public CommonControl()
        {
            InitializeComponent();
            // Must run after InitializeComponent and before any mode change overwrites the labels.
            m_DefaultTemp2Text = this.tblShowTemp2.Text;
            m_DefaultUnitText = this.tblShowUnit.Text;
            m_WPFCommonParam = new WPFCommonParam();
            TimeTickLoad();
            this.DataContext = this.m_WPFCommonParam;
        }
        protected override void InitUI()
        {
            base.InitUI();
            int type = this.m_HardChannel.MeasureType;
            // Only types 180 and 134 get a layout and handlers. Any other type keeps the XAML
            // defaults with no events attached.
            switch (type)
            {
                case 180:
                    // Handlers are attached before the controls are filled below. Setting
                    // cbMode.SelectedIndex can therefore already run cbMode_SelectionChanged,
                    // which also disables Start.
                    AddEvent();
                    this.epShowU8555PInfo.Visibility = System.Windows.Visibility.Visible;
                    this.epShowInfo.Visibility = System.Windows.Visibility.Collapsed;
                    this.epU8555P.Visibility = System.Windows.Visibility.Visible;
                    this.spParam2.Visibility = System.Windows.Visibility.Visible;
                    this.spParam3.Visibility = System.Windows.Visibility.Visible;
                    this.m_RS485U8555PParam = this.m_HardChannel.m_MeasureInfo as RS485U8555PParam;

                    // The stored mode is 1-based and the combo index is 0-based. For example,
                    // m_Mode 3 selects index 2, while m_Mode 0 or below clamps to index 0. If that
                    // changes the index, the attached handler then stores m_Mode 1.
                    this.cbMode.SelectedIndex = m_RS485U8555PParam.m_Mode - 1 < 0 ? 0 : m_RS485U8555PParam.m_Mode - 1;
                    // These are the same visibility rules as cbMode_SelectionChanged. Mode 2 hides
                    // parameter 3 and relabels the second reading. Mode 3 hides parameters 2 and 3
                    // and the second reading. Mode 1 hides parameter 2.
                    if (this.m_RS485U8555PParam.m_Mode == 2)
                    {
                        this.spParam3.Visibility = System.Windows.Visibility.Collapsed;
                        this.tblShowTemp2.Text = "温度2";
                        this.tblShowUnit.Text = "℃";
                    }
                    else if(m_RS485U8555PParam.m_Mode == 3)
                    {
                        this.spParam2.Visibility = System.Windows.Visibility.Collapsed;
                        this.spParam3.Visibility = System.Windows.Visibility.Collapsed;
                        spShowTemp2.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (m_RS485U8555PParam.m_Mode == 1)
                    {
                        this.spParam2.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    this.tbParam1.Value = m_RS485U8555PParam.m_Temp1;
                    this.tbParam2.Value = m_RS485U8555PParam.m_Temp2;
                    this.tbParam3.Value = m_RS485U8555PParam.m_Huminity;

                    // The stored TSL values are used directly as 0-based combo indices.
                    this.cbts1.SelectedIndex = m_RS485U8555PParam.m_TSL1;
                    this.cbts2.SelectedIndex = m_RS485U8555PParam.m_TSL2;
                    this.cbts3.SelectedIndex = m_RS485U8555PParam.m_TSL3;
                    this.cbts4.SelectedIndex = m_RS485U8555PParam.m_TSL4;

                    // The signals are collected here but only subscribed to in btnStart_Click.
                    AnalysisTime analysistime = this.m_MainController.GetOnlineAnalysisTime() as AnalysisTime;
                    m_ListSignal = analysistime.GetSignalsBaseHardChannel(m_HardChannel);
                  
                    break;
                case 134:
                    this.epShowU8555PInfo.Visibility = System.Windows.Visibility.Collapsed;
                    AddEvent();
                    this.epPBZ40.Visibility = System.Windows.Visibility.Visible;
                    this.epShowInfo.Visibility = System.Windows.Visibility.Visible;
                    this.m_RS485PBZ40Param = m_HardChannel.m_MeasureInfo as RS485PBZ40Param;
                    // Same 1-based-to-index clamp as the mode, e.g. program 1 selects index 0.
                    this.cbProgramName.SelectedIndex = this.m_RS485PBZ40Param.m_ProgramName-1 < 0 ? 0 : m_RS485PBZ40Param.m_ProgramName - 1;
                    break;
            }


        }

        /// <summary>
        /// Subscribes the data handler to every collected signal. It runs on each successful Start
        /// of a type-180 channel.
        /// </summary>
        private void AddSignalEvent()
        {
            
            if (this.m_ListSignal != null)
            {
                for (int i = 0; i < m_ListSignal.Count; i++)
                {
                    m_ListSignal[i].EventDataChanged += new EventHandler<DataChangedEventArgs>(m_ListSignal_EventDataChanged);
                }
            }
        }

        /// <summary>
        /// Called from DelEvent during Dispose. A new delegate still removes the earlier one
        /// because delegates to the same method on the same instance compare equal.
        /// </summary>
        private void DelSignalEvent()
        {
            for (int i = 0; i < m_ListSignal.Count; i++)
            {
                m_ListSignal[i].EventDataChanged -= new EventHandler<DataChangedEventArgs>(m_ListSignal_EventDataChanged);
            }
        }

         /// <summary>
         /// Ignores the sender and reads the signal list by position. Index 0 always sets
         /// CurrentTemp. The second reading comes from index 2 in mode 1 or index 1 in mode 2. Mode
         /// 3 updates only CurrentTemp.
         /// </summary>
         private void m_ListSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
                this.m_WPFCommonParam.CurrentTemp = GetDatas(m_ListSignal[0]).ToString();
                if (m_RS485U8555PParam.m_Mode == 1)
                {
                    this.m_WPFCommonParam.CurrentTemporShidu = GetDatas(m_ListSignal[2]).ToString();
                }
                else if (m_RS485U8555PParam.m_Mode == 2)
                {
                    this.m_WPFCommonParam.CurrentTemporShidu = GetDatas(m_ListSignal[1]).ToString();
                }
             
        }

         /// <summary>
         /// Returns the latest statistic for statistic series. For time series it reads a window of
         /// up to five points ending at the buffer end. Returns 0 when the signal is neither kind
         /// or nothing is read.
         /// </summary>
         private float GetDatas(Signal signal)
         {
             float value = 0.0f;
             if (signal.IsStatSerial() == true)
             {
                 value = signal.GetLastStatBufferValue();
             }
             else if (signal.IsTimeSerial() == true)
             {
                 long end_pos = signal.GetSerialBufferEndPos();//得到通道当前缓冲区数据结束位置
                 // Example: end_pos 12 gives start 7 and count 5. End_pos 3 clamps start to 0 with
                 // count 3. End_pos 0 gives count 0, which is raised to 1 so that one point is
                 // still requested.
                 long start_pos = end_pos-5;
                 if (start_pos < 0)
                 {
                     start_pos = 0;
                 }
                 long data_count = end_pos - start_pos;
                 if (data_count <= 0)
                 {
                     data_count = 1;
                 }
                 float[] pos = null;
                 float[] temp = null;
                 long readcount = signal.ReadSerialDataFromBuffer(0, start_pos, data_count, ref temp, ref pos, false);
                 if (readcount > 0 && temp != null && temp.Length > 0)
                 {
                     value = temp[0];//得到第一个数据
                 }
             }
            return value;
         }

        /// <summary>
        /// Switches the inputs of both device types together. The controls of the hidden type
        /// change too, but they are not visible.
        /// </summary>
        private void SetEnable(bool isenable)
        {
            this.cbMode.IsEnabled = isenable;
            this.tbParam1.IsEnabled = isenable;
            this.tbParam2.IsEnabled = isenable;
            this.tbParam3.IsEnabled = isenable;
            this.cbts1.IsEnabled = isenable;
            this.cbts2.IsEnabled = isenable;
            this.cbts3.IsEnabled = isenable;
            this.cbts4.IsEnabled = isenable;
            this.cbProgramName.IsEnabled = isenable;
        }
        /// <summary>
        /// 下传参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            // Used by both types, since it sends m_HardChannel as a whole.
            SetValueToRS485U8555PParam();
        }
        private void SetValueToRS485U8555PParam()
        {
            #region 下传设置
                // The channel's m_MeasureInfo is the same object the edit handlers have been
                // changing, so every edit made since the last download is sent in one call.
                m_MainController.ShowTip("正在下传参数，请稍后...", false);
                m_MainController.GetHardWareCtrl().ChangeChannelInfo(this.m_HardChannel);
                m_MainController.HideTip();

            // These steps run after the call returns, without checking any result from it.
            this.txbAlarm.Visibility = System.Windows.Visibility.Collapsed;
            this.IsDownLoad = true;
            #endregion
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // The view changes state only when the start command succeeds. Type 134 then polls via
            // the base timer, and type 180 listens to signal events.
            bool isstart = SendStart();
            if (isstart == true)
            {
                this.IsStart = true;
                this.btnStart.IsEnabled = false;
                this.btnStop.IsEnabled = true;
                if (this.m_HardChannel.MeasureType == 134)
                {
                    this.m_Timer.Start();
                }

                if (this.m_HardChannel.MeasureType == 180)
                {                   
                    AddSignalEvent();
                }
            }
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            // The buttons flip only if the stop was sent. Otherwise the view stays in the started
            // state.
            bool issend = this.SendStop();
            if (issend == true)
            {
                this.IsStart = false;
                this.btnStart.IsEnabled = true;
                this.btnStop.IsEnabled = false;
            }
        }

        public override bool SendStop()
        {
            return base.SendStop();
        }

        //设置下传按钮的使能设置
        public override void SetBtnEnable(bool isenable)
        {
            // True disables the inputs and Download and enables Start and Stop. False enables the
            // inputs and Download and disables both Start and Stop.
            this.SetEnable(!isenable);

            this.btnDownload.IsEnabled = !isenable;
            this.btnStart.IsEnabled = isenable;
            this.btnStop.IsEnabled = isenable;

        }
        public override void SetDownBtnEnable(bool isenable)
        {
            this.btnDownload.IsEnabled = isenable;
        }

        /// <summary>
        /// Requires m_HardChannel to be set. Paired with DelEvent, which removes the same handlers
        /// and, for type 180, also the signal subscriptions.
        /// </summary>
        private void AddEvent()
        {
            int type = this.m_HardChannel.MeasureType;
            switch (type)
            {
                case 180:
                    this.cbMode.SelectionChanged += new SelectionChangedEventHandler(cbMode_SelectionChanged);

                    this.tbParam1.ValueChanged += new RoutedEventHandler(tbParam1_ValueChanged);
                    this.tbParam2.ValueChanged += new RoutedEventHandler(tbParam2_ValueChanged);
                    this.tbParam3.ValueChanged += new RoutedEventHandler(tbParam3_ValueChanged);

                    this.cbts1.SelectionChanged += new SelectionChangedEventHandler(cbts1_SelectionChanged);
                    this.cbts2.SelectionChanged += new SelectionChangedEventHandler(cbts2_SelectionChanged);
                    this.cbts3.SelectionChanged += new SelectionChangedEventHandler(cbts3_SelectionChanged);
                    this.cbts4.SelectionChanged += new SelectionChangedEventHandler(cbts4_SelectionChanged);
                    break;
                case 134:
                    this.cbProgramName.SelectionChanged += new SelectionChangedEventHandler(cbProgramName_SelectionChanged);
                    break;
            }


            
        }
        private void DelEvent()
        {
            int type = this.m_HardChannel.MeasureType;
            switch (type)
            {
                case 180:
                    this.cbMode.SelectionChanged -= new SelectionChangedEventHandler(cbMode_SelectionChanged);
                  
                    this.tbParam1.ValueChanged -= new RoutedEventHandler(tbParam1_ValueChanged);
                    this.tbParam2.ValueChanged -= new RoutedEventHandler(tbParam2_ValueChanged);
                    this.tbParam3.ValueChanged -= new RoutedEventHandler(tbParam3_ValueChanged);
                  
                    this.cbts1.SelectionChanged -= new SelectionChangedEventHandler(cbts1_SelectionChanged);
                    this.cbts2.SelectionChanged -= new SelectionChangedEventHandler(cbts2_SelectionChanged);
                    this.cbts3.SelectionChanged -= new SelectionChangedEventHandler(cbts3_SelectionChanged);
                    this.cbts4.SelectionChanged -= new SelectionChangedEventHandler(cbts4_SelectionChanged);
                    DelSignalEvent();
                    break;
                case 134:
                    this.cbProgramName.SelectionChanged -= new SelectionChangedEventHandler(cbProgramName_SelectionChanged);
                    break;
            }

        }
        private void cbts4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Like every edit handler below, this stores the value in the shared parameter object
            // and disables Start. The change stays in memory only until Download sends the
            // channel.
            this.m_RS485U8555PParam.m_TSL4 = this.cbts4.SelectedIndex;

            this.btnStart.IsEnabled = false;
        }

        private void cbts3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.m_RS485U8555PParam.m_TSL3 = this.cbts3.SelectedIndex;

            this.btnStart.IsEnabled = false;
        }

        private void cbts2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.m_RS485U8555PParam.m_TSL2 = this.cbts2.SelectedIndex;

            this.btnStart.IsEnabled = false;
        }

        private void cbts1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.m_RS485U8555PParam.m_TSL1 = this.cbts1.SelectedIndex;

            this.btnStart.IsEnabled = false;
        }

        private void tbParam3_ValueChanged(object sender, RoutedEventArgs e)
        {
           
            this.m_RS485U8555PParam.m_Huminity = (float)tbParam3.Value;
             this.btnStart.IsEnabled = false;
        }

        private void tbParam2_ValueChanged(object sender, RoutedEventArgs e)
        {
           
            this.m_RS485U8555PParam.m_Temp2 = (float)tbParam2.Value;
             this.btnStart.IsEnabled = false;
        }

        private void tbParam1_ValueChanged(object sender, RoutedEventArgs e)
        {
           
            this.m_RS485U8555PParam.m_Temp1 = (float)tbParam1.Value;
             this.btnStart.IsEnabled = false;
        }

        private void cbMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
            // Combo index 0..2 maps to mode 1..3. Both optional panels are shown first and then
            // hidden per mode, so no panel stays hidden from the previous mode.
            this.m_RS485U8555PParam.m_Mode = this.cbMode.SelectedIndex + 1;
            this.spParam2.Visibility = System.Windows.Visibility.Visible;
            this.spParam3.Visibility = System.Windows.Visibility.Visible;
            if (this.m_RS485U8555PParam.m_Mode == 2)
            {
                this.spParam3.Visibility = System.Windows.Visibility.Collapsed;
                // Sets the labels for mode 2; mode 1 sets them back to their initial text.
                this.tblShowTemp2.Text = "温度2";
                this.tblShowUnit.Text = "℃";
                this.spShowTemp2.Visibility = System.Windows.Visibility.Visible;
            }
            else if (m_RS485U8555PParam.m_Mode == 3)
            {
                this.spParam2.Visibility = System.Windows.Visibility.Collapsed;
                this.spParam3.Visibility = System.Windows.Visibility.Collapsed;
                spShowTemp2.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (m_RS485U8555PParam.m_Mode == 1)
            {
                this.spParam2.Visibility = System.Windows.Visibility.Collapsed;
                // Restores the labels captured in the constructor, undoing the relabelling done
                // for mode 2.
                this.tblShowTemp2.Text = m_DefaultTemp2Text;
                this.tblShowUnit.Text = m_DefaultUnitText;
                this.spShowTemp2.Visibility = System.Windows.Visibility.Visible;
            }
            this.btnStart.IsEnabled = false;
        }
        private void cbProgramName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores a 1-based program number, e.g. index 0 becomes program 1.
            this.m_RS485PBZ40Param.m_ProgramName = this.cbProgramName.SelectedIndex + 1;
            this.btnStart.IsEnabled = false;
        }
        protected override void RefreshDatas()
        {
            base.RefreshDatas();
            // The display string is fetched on every refresh, but only type 134 parses it.
            string pbz40data = this.m_MainController.GetHardWareCtrl().GetRS422ShowData(this.m_HardChannel.MeasureType);
           if (this.m_HardChannel.MeasureType == 134)
            {
                // Needs at least seven comma-separated fields because fields 2 to 6 are read. An
                // empty or shorter string leaves the previous values on screen. Example:
                // "a,b,12.5,3.1,100,4,7" sets voltage 12.5, CurrentElectric 3.1, run time 100,
                // cycle 4 and step 7.
                int shuju = 7;
                if (string.IsNullOrEmpty(pbz40data) == false)
                {
                    string[] datas = pbz40data.Split(',');
                    if (datas.Length < shuju)
                    {
                        return;
                    }
                    this.m_WPFCommonParam.CurrentVoltage = datas[2];
                    this.m_WPFCommonParam.CurrentElectric = datas[3];
                    this.m_WPFCommonParam.PBZ40RunTime = datas[4];
                    this.m_WPFCommonParam.CurrentCycleCount = datas[5];
                    this.m_WPFCommonParam.CurrentStepNum = datas[6];
                }
            }
        }

        public override void Dispose()
        {
            // Base disposal runs first, then the handlers are removed. A running measurement is
            // stopped last, through this class's SendStop override.
            base.Dispose();
            DelEvent();
            if (this.IsStart == true)
            {
                this.SendStop();
            }
        }
    }
}
