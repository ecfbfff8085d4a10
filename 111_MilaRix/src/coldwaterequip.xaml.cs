/*
 * Drives a WPF panel for an RS485 water-parameter channel. It edits target temperature and flux,
 * or humidity when the channel's measure type is humidity, and downloads them to the hardware.
 * While running it shows live values from two signals. InitUI binds m_RS485WaterParam and picks
 * the signals, and edits in the boxes are written straight into that parameter object. Download
 * pushes the channel to the hardware controller. Start subscribes to both signals' data-changed
 * events, and each event pulls the newest statistics into the WPFWaterEquip data context. The two
 * signals share one read-cursor field, which the event handler swaps around the flux read.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
namespace MilaRix
{
    ///<summary>
    /// ColdWaterEquip.xaml 的交互逻辑
    ///</summary>
    public partial class ColdWaterEquip : RS485ViewBase
    {
        /// <summary>
        /// Both start as standalone Signal objects. InitUI replaces them with the channel's first
        /// two signals only when more than one exists, so AddSignalEvent and DelSignalEvent always
        /// have objects to attach to.
        /// </summary>
        private Algorithm.Signal m_TemperSignal = new Algorithm.Signal();
        private Algorithm.Signal m_FluxSignal = new Algorithm.Signal();

        private Channel.RS485WaterParam m_RS485WaterParam;
        private WPFWaterEquip m_WPFWaterEquip;

        private Algorithm.MultiStatProcessData m_StatProcess;

        /// <summary>
        /// Read cursor for GetDatas: the stat-buffer time up to which data was last consumed. It
        /// holds the temperature cursor between events, while m_fltFluxLastTime keeps the flux one.
        /// </summary>
        protected float m_fltLastTime;
        private float m_fltFluxLastTime;
        public ColdWaterEquip()
        {
            InitializeComponent();
            m_WPFWaterEquip = new WPFWaterEquip();
            m_StatProcess = new Algorithm.MultiStatProcessData();
            m_fltLastTime = 0;
            AddEvent();
            this.DataContext = m_WPFWaterEquip;
        }
        protected override void InitUI()
        {
            base.InitUI();
            // The cast result is used on the next lines without a check, so the channel's measure
            // info must be an RS485WaterParam.
            m_RS485WaterParam = m_HardChannel.m_MeasureInfo as Channel.RS485WaterParam;

            tbTemperature.Value = m_RS485WaterParam.m_Temperature;
            tbFlux.Value = m_RS485WaterParam.m_Flux;
            // In humidity mode the flux box is reused for humidity. The labels change, the box
            // shows m_Humidity and is limited to 0..100, and the temperature maximum becomes 150.
            if(m_HardChannel.MeasureType == (int)Channel.MEASURETYPE.TC_RS485WATER_HUMIDITY)
            {
                txName.Text = "当前湿度：";
                txUnit.Text = "%";
                txSetName.Text = "湿度：";
                txSetUnit.Text = "%";
                tbFlux.Value = m_RS485WaterParam.m_Humidity;
                tbTemperature.Max = 150;
                tbFlux.Min = 0;
                tbFlux.Max = 100;
            }

            Algorithm.AnalysisTime onLineAnalysisTime = m_MainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime;
            List<Algorithm.Signal> signalLst = onLineAnalysisTime.GetSignalsBaseHardChannel(m_HardChannel);
            // Signal 0 is taken as temperature and signal 1 as flux. With fewer than two signals
            // the stat processor is not set up and the initial signals stay in place.
            if (signalLst.Count > 1)
            {
                m_StatProcess.SetSourceSignal(signalLst);
                m_StatProcess.Reset();
                m_TemperSignal = signalLst[0];
                m_FluxSignal = signalLst[1];
            }
        }
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            SetValueToRS485WaterParam();
        }

        /// <summary>
        /// Copies the box values into the parameter object and pushes the whole channel to the
        /// hardware. The flux box value goes to both m_Flux and m_Humidity because one box serves
        /// both modes. The tip is shown before and hidden after the change call.
        /// </summary>
        void SetValueToRS485WaterParam()
        {
            m_RS485WaterParam.m_Temperature = (float)tbTemperature.Value;
            m_RS485WaterParam.m_Flux = (float)tbFlux.Value;
            m_RS485WaterParam.m_Humidity = (float)tbFlux.Value;
            m_MainController.ShowTip("正在下传参数，请稍后...", false);
            m_MainController.GetHardWareCtrl().ChangeChannelInfo(m_HardChannel);
            m_MainController.HideTip();
            txbAlarm.Visibility = Visibility.Collapsed;
            IsDownLoad = true;
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // Events are attached only when the start command succeeds, so a failed start leaves
            // buttons and subscriptions as they were.
            if (SendStart())
            {
                AddSignalEvent();
                IsStart = true;
                btnStart.IsEnabled = false;
                btnStop.IsEnabled = true;
            }
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            if (SendStop())
            {
                IsStart = false;
                btnStart.IsEnabled = true;
                btnStop.IsEnabled = false;
                DelSignalEvent();
            }
        }
        public override bool SendStop()
        {
            return base.SendStop();
        }

        private void SetEnable(bool isenable)
        {
            tbTemperature.IsEnabled = isenable;
            tbFlux.IsEnabled = isenable;
        }
        /// <summary>
        /// The flag is inverted for the edit controls. Passing true enables Start and Stop and
        /// locks the value boxes and Download; false does the opposite.
        /// </summary>
        public override void SetBtnEnable(bool isenable)
        {
            SetEnable(!isenable);
            btnDownload.IsEnabled = !isenable;
            btnStart.IsEnabled = isenable;
            btnStop.IsEnabled = isenable;
        }
        public override void SetDownBtnEnable(bool isenable)
        {
            btnDownload.IsEnabled = isenable;
        }

        void AddEvent()
        {
            tbTemperature.ValueChanged += tbTemperature_ValueChanged;
            tbFlux.ValueChanged += tbFlux_ValueChanged;
        }
        private void AddSignalEvent()
        {
            m_TemperSignal.EventDataChanged += m_Signal_EventDataChanged;
            m_FluxSignal.EventDataChanged += m_Signal_EventDataChanged;
        }
        private void DelSignalEvent()
        {
            m_TemperSignal.EventDataChanged -= m_Signal_EventDataChanged;
            m_FluxSignal.EventDataChanged -= m_Signal_EventDataChanged;
        }

        void DelEvent()
        {
            tbTemperature.ValueChanged -= tbTemperature_ValueChanged;
            tbFlux.ValueChanged -= tbFlux_ValueChanged;

            DelSignalEvent();
           
        }

        /// <summary>
        /// GetDatas reads and advances the single field m_fltLastTime, so the flux read swaps in
        /// the flux cursor and both cursors are put back afterwards. Example: temperature cursor
        /// 4.0, flux cursor 3.0. The temperature read advances m_fltLastTime, and that value is
        /// saved. The flux read starts at 3.0 and its new end time goes to m_fltFluxLastTime.
        /// m_fltLastTime then gets the saved temperature value back.
        /// </summary>
        void m_Signal_EventDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            m_WPFWaterEquip.CurrentTemperature = GetDatas(m_TemperSignal);
            float fltTemperLastTime = m_fltLastTime;
            m_fltLastTime = m_fltFluxLastTime;
            m_WPFWaterEquip.CurrentFlux = GetDatas(m_FluxSignal);
            m_fltFluxLastTime = m_fltLastTime;
            m_fltLastTime = fltTemperLastTime;
        }
        /// <summary>
        /// Reads stat data from the current cursor up to the signal's buffer max time and returns
        /// the newest sample. Example: cursor 2.0, max time 3.5 reads 2.0..3.5, moves the cursor to
        /// 3.5 and returns the last element. When nothing is read, the cursor stays and 0 is
        /// returned.
        /// </summary>
        private float GetDatas(Algorithm.Signal signal)
        {
            float result = 0.0f;
            float nSampleTime = (float)signal.GetStatBufferMaxTime();
            float[] timeDatas = null;
            float[] datas = null;
            List<float[]> minMaxData = null;
            int nCount = signal.ReadStatDataFromBuffer(0, m_fltLastTime, nSampleTime, out datas, out timeDatas, out minMaxData);
            if (nCount > 0)
            {
                m_fltLastTime = nSampleTime;
                result = datas[datas.Length-1];
            }
            return result;
        }
        private void tbFlux_ValueChanged(object sender, RoutedEventArgs e)
        {
            float fltFlux = (float)tbFlux.Value;
            // Updates within 0.000001 of the stored value are ignored. A real edit is stored and
            // disables Start. In humidity mode this still compares with and writes m_Flux.
            if(CompareTwoValue(fltFlux,m_RS485WaterParam.m_Flux) == true)
                return;

            m_RS485WaterParam.m_Flux = fltFlux;
            btnStart.IsEnabled = false;
        }
        private void tbTemperature_ValueChanged(object sender, RoutedEventArgs e)
        {
            float fltTemperature = (float)tbTemperature.Value;
            if(CompareTwoValue(fltTemperature , m_RS485WaterParam.m_Temperature) == true)
                return;

            m_RS485WaterParam.m_Temperature = fltTemperature;
            btnStart.IsEnabled = false;

        }
        /// <summary>
        /// Treats values as equal when they differ by less than 0.000001; for example, 1.0 and
        /// 1.0000005 are equal.
        /// </summary>
        private bool CompareTwoValue(float a, float b)
        {
            bool result = false;
            if (Math.Abs(a - b) < 0.000001)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Unsubscribes first, then sends the stop command only if acquisition was started.
        /// </summary>
        public override void Dispose()
        {
            DelEvent();
            if(IsStart)
            {
                SendStop();
            }
        }
    }
}
