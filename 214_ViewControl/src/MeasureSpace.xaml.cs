/*
 * A measuring step page that hosts two WinForms preview charts, one for the key-phase signal and
 * one for the wheel signal, and feeds the item's data into the algorithm. After construction, Init
 * must be called: it subscribes to the item's property changes, shows any signals already
 * selected, disables the calculate button and wires the three button handlers. The get-value
 * button either toggles acquisition on the item or, in analysis mode, pulls data, and it decides
 * whether calculating is allowed. Calculation runs on a worker thread, and its progress animation
 * and result message are sent back through the Dispatcher. Dispose unhooks everything and tears
 * down the chart hosts and charts.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Algorithm;
using Display;
using FenbeVel;
using PreviewControl;
using ObdeVio;
namespace ViewControl
{
    /// <summary>
    /// MeasureSpace.xaml 的交互逻辑
    /// </summary>
    public partial class MeasureSpace : IStep
    {
        /// <summary>
        /// Created in the constructor and set to null by Dispose, so chart calls are only valid
        /// between those two points.
        /// </summary>
        private CommonPreview m_KeyPhaseSignalChart;
        private CommonPreview m_WheelSignalChart;
        public MeasureSpace()
        {
            InitializeComponent();
            CreateChart();
        }

        /// <summary>
        /// Each chart fills its WinForms panel; Dispose later clears these panels and disposes the
        /// hosts that contain them.
        /// </summary>
        private void CreateChart()
        {
            m_KeyPhaseSignalChart = new CommonPreview();
            m_KeyPhaseSignalChart.Dock = DockStyle.Fill;
            m_KeyPhaseSignalChart.InitChat(null);
            m_KeyPhaseSignalPanel.Controls.Add(m_KeyPhaseSignalChart);

            m_WheelSignalChart = new CommonPreview();
            m_WheelSignalChart.Dock = DockStyle.Fill;
            m_WheelSignalChart.InitChat(null);
            m_WheelSignalPanel.Controls.Add(m_WheelSignalChart);
        }

        public override StepType GetStepType()
        {
            return StepType.MeasureSpace;
        }

        /// <summary>
        /// Handlers are removed before they are added so that calling Init again on the same page
        /// does not stack subscriptions; without this, one button click would run its handler
        /// twice.
        /// </summary>
        public override void Init(WpfWrestShake wrestShakeItem, WrestShakeAlgorithm alg)
        {
            base.Init(wrestShakeItem, alg);
            RemoveEvent();
            wrestShakeItem.PropertyChanged -= PropertyChangedEvent;
            wrestShakeItem.PropertyChanged += PropertyChangedEvent;

            var key = wrestShakeItem.KeyPhaseSignal;
            if (key != null)
            { 
                // The display flag passed here is the inverse of m_IsAnalysis; the chart then gets
                // a Y cursor and content scrolling turned off.
                m_KeyPhaseSignalChart.ChangeSelectLine(wrestShakeItem.KeyPhaseSignal, !m_IsAnalysis);
                ExtFun.SendCmd(m_KeyPhaseSignalChart.GetChat(), EM_COMMAND.SETCUSORTYPE, CURSOR_TYPE.eCUR_Y);
                ExtFun.SendCmd(m_KeyPhaseSignalChart.GetChat(), EM_COMMAND.PANELSCROLLCONTENT, false);
            }
            var sig = wrestShakeItem.WheelSignal;
            if (sig != null)
            { 
                m_WheelSignalChart.ChangeSelectLine(wrestShakeItem.WheelSignal, !m_IsAnalysis);
                ExtFun.SendCmd(m_WheelSignalChart.GetChat(), EM_COMMAND.SETCUSORTYPE, CURSOR_TYPE.eCUR_Y);
                ExtFun.SendCmd(m_WheelSignalChart.GetChat(), EM_COMMAND.PANELSCROLLCONTENT, false);
            }
       
            // Calculation stays disabled until btnGetValue_Click finds enough data or acquisition
            // is stopped.
            btnCal.IsEnabled = false;
            AddEvent();
        }

        /// <summary>
        /// The base class records the time area first, and then both charts receive the same range.
        /// </summary>
        public override void SetTimeArea(PreviewInfo info)
        {
            base.SetTimeArea(info);
            m_KeyPhaseSignalChart.SetTimeArea(info);
            m_WheelSignalChart.SetTimeArea(info);
        }

        /// <summary>
        /// A change to either data set reloads both arrays together, so the algorithm never holds
        /// one new set paired with one stale set.
        /// </summary>
        private void PropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            string propName = e.PropertyName;
            switch (propName)
            {
                case "KeyPhaseData":
                case "WheelData":
                    m_Alg.FillData(m_WrestShakeItem.m_KeyPhaseData, m_WrestShakeItem.m_WheelData);
                    break;
            }
        }

        public override void SetStyleParamter(StyleParamter param)
        {
            m_KeyPhaseSignalChart.GetChat().SetStyleParam(param);
            m_WheelSignalChart.GetChat().SetStyleParam(param);
            var backGround = ElriTix.GetColorBrush(param.ClrChartPanel);
            SetValue(BackgroundProperty, backGround);
            var foreGround = ElriTix.GetColorBrush(param.ClrTitle);
            SetValue(ForegroundProperty, foreGround);
        }

        private void AddEvent()
        {
            btnGetValue.Click += btnGetValue_Click;
            btnCal.Click += btnCal_Click;
            btnSave.Click += btnSave_Click;
        }

        private void RemoveEvent()
        {
            btnGetValue.Click -= btnGetValue_Click;
            btnCal.Click -= btnCal_Click;
            btnSave.Click -= btnSave_Click;
        }

        /// <summary>
        /// The save dialog's callback passes its result straight to SaveWheelSpaceData, so writing
        /// happens inside the dialog flow.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            WpfUtil.SaveFile(31435, ValteRio.Desktop, (A) =>
            {
                m_Alg.SaveWheelSpaceData(A);
            }, 4030, false);
        }

        /// <summary>
        /// A new thread runs Cal so the potentially long calculation does not block the UI thread.
        /// </summary>
        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            Thread thrd = new Thread(Cal);
            thrd.Start();
        }

        /// <summary>
        /// Runs off the UI thread, so every UI action is queued with BeginInvoke. An exception is
        /// treated as failure, and the finally block always stops the animation and shows the
        /// success or error message.
        /// </summary>
        private void Cal()
        {
            bool isSuccess = false;
            try
            {
                // Queued rather than awaited, so the animation may start after CalWheelSpaceData
                // has already begun.
                this.Dispatcher.BeginInvoke(() =>
                {
                    StartAnimationFun(31440);
                });
                isSuccess = m_Alg.CalWheelSpaceData();

            }
            catch(Exception)
            {
                isSuccess = false;
            }
            finally
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    StopAnimationFun();
                    if (isSuccess)
                    {
                        DHMsgBox.Show(31450, DHMsgBoxIcon.Success);
                    }
                    else
                    {
                        DHMsgBox.Show(31451, DHMsgBoxIcon.Error);
                    }
                });
            }
        }

        /// <summary>
        /// In analysis mode, the result of AnalysisGetData alone enables or disables calculation.
        /// Otherwise each click toggles m_IsGetValue: the first click sets it true, relabels the
        /// button and disables btnCal; the next click sets it false and enables btnCal.
        /// </summary>
        private void btnGetValue_Click(object sender, RoutedEventArgs e)
        {
            if (m_IsAnalysis)
            {
                var isDataEnough = AnalysisGetData();
                btnCal.IsEnabled = isDataEnough;
                return;
            }
            m_WrestShakeItem.m_IsGetValue = !m_WrestShakeItem.m_IsGetValue;
            if (m_WrestShakeItem.m_IsGetValue)
            {
                btnGetValue.Content = MultiLanguage.GetText(31438);
            }
            else
            {
                btnGetValue.Content = MultiLanguage.GetText(31416);
            }
            btnCal.IsEnabled = !m_WrestShakeItem.m_IsGetValue;
        }

        /// <summary>
        /// Hosts have their child detached before they are disposed, and the charts are closed and
        /// set to null last; m_WrestShakeItem is checked because Init may never have run.
        /// </summary>
        public override void Dispose()
        {
            RemoveEvent();
            if (m_WrestShakeItem != null)
            {
                m_WrestShakeItem.PropertyChanged -= PropertyChangedEvent;
            }

            m_KeyPhaseSignalPanel.Controls.Clear();
            m_WheelSignalPanel.Controls.Clear();
            m_KeyPhaseSignalHost.Child = null;
            m_KeyPhaseSignalHost.Dispose();
            m_WheelSignalHost.Child = null;
            m_WheelSignalHost.Dispose();
            if (m_KeyPhaseSignalChart != null)
            {
                m_KeyPhaseSignalChart.CloseChat();
                m_KeyPhaseSignalChart = null;
            }
            if(m_WheelSignalChart != null)
            {
                m_WheelSignalChart.CloseChat();
                m_WheelSignalChart = null;
            }
        }
    }
}
