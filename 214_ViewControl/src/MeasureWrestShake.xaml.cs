/*
 * Implements the measurement step, where two preview charts show the key-phase and wheel signals,
 * a get-value button collects data and a calculate button runs the algorithm. Data reaches the
 * algorithm in two ways. In analysis mode the button reads stored signals through AnalysisGetData;
 * otherwise the step listens for KeyPhaseData and WheelData property changes on the item and
 * forwards its arrays to FillData. Calculation runs on a worker thread, and the animation and
 * result messages are posted back through the Dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using Display;
using PreviewControl;
using ObdeVio;
using FenbeVel;
using Algorithm;
using System.ComponentModel;

namespace ViewControl
{
    /// <summary>
    /// 测量扭角
    /// </summary>
    public partial class MeasureWrestShake : IStep
    {
        CommonPreview m_KeyPhaseSignalChart;
        CommonPreview m_WheelSignalChart;

        public MeasureWrestShake()
        {
            InitializeComponent();
            CreateChart();
        }

        #region 创建曲线
        /// <summary>
        /// Each chart is a Forms control docked to fill its panel, and Dispose empties the panels
        /// before the hosts are released.
        /// </summary>
        private void CreateChart()
         {
              m_KeyPhaseSignalChart = new CommonPreview();
              m_KeyPhaseSignalChart.Dock = System.Windows.Forms.DockStyle.Fill;
              m_KeyPhaseSignalChart.InitChat(null);
              m_KeyPhaseSignalPanel.Controls.Add(m_KeyPhaseSignalChart);

              m_WheelSignalChart = new CommonPreview();
              m_WheelSignalChart.Dock = System.Windows.Forms.DockStyle.Fill;
              m_WheelSignalChart.InitChat(null);
              m_WheelSignalPanel.Controls.Add(m_WheelSignalChart);
        }
        #endregion

        public override StepType GetStepType()
         {
            return StepType.MeasureWrestShake;
        }

        #region 初始化界面
        public override void Init(WpfWrestShake wrestShakeItem, WrestShakeAlgorithm alg)
         {
             base.Init(wrestShakeItem, alg);
             // Removing handlers before adding them keeps Init repeatable, since a second call
             // would otherwise attach each handler twice. The -= with a new delegate works because
             // delegates compare by target and method.
             RemoveEvent();

             wrestShakeItem.PropertyChanged -= PropertyChangedEvent;
             wrestShakeItem.PropertyChanged += PropertyChangedEvent;

             // A missing signal leaves its chart untouched, so one chart can stay empty while the
             // other shows data.
             Signal keyPhaseSignal = wrestShakeItem.KeyPhaseSignal;
             if (keyPhaseSignal != null)
             {
                 m_KeyPhaseSignalChart.ChangeSelectLine(wrestShakeItem.KeyPhaseSignal, !m_IsAnalysis);
                 ExtFun.SendCmd(m_KeyPhaseSignalChart.GetChat(), 109, CURSOR_TYPE.CURSOR_NORMAL);
                 ExtFun.SendCmd(m_KeyPhaseSignalChart.GetChat(), 178, false);
             }

             Signal wheelSignal = wrestShakeItem.WheelSignal;
             if (wheelSignal != null)
             {
                 m_WheelSignalChart.ChangeSelectLine(wrestShakeItem.WheelSignal, !m_IsAnalysis);
                 ExtFun.SendCmd(m_WheelSignalChart.GetChat(), 109, CURSOR_TYPE.CURSOR_NORMAL);
                 ExtFun.SendCmd(m_WheelSignalChart.GetChat(), 178, false);
             }

             // Calculation stays disabled until the get-value button succeeds or stops collection.
             btnCal.IsEnabled = false;
             AddEvent();
         }
         public override void SetTimeArea(PreviewInfo info)
         {
             base.SetTimeArea(info);
             // The base call stores the window for AnalysisGetData, and both charts are given the
             // same window.
             m_KeyPhaseSignalChart.SetTimeArea(info);
             m_WheelSignalChart.SetTimeArea(info);
         }

         private void PropertyChangedEvent(object sender, PropertyChangedEventArgs e)
         {
             switch (e.PropertyName)
             {
                 case "KeyPhaseData":
                 case "WheelData":
                     {
                         // Either property change refills the algorithm with both current arrays,
                         // not just the one that changed.
                         m_Alg.FillData(m_WrestShakeItem.m_KeyPhaseData, m_WrestShakeItem.m_WheelData);
                         break;
                     }
             }
         }

         #endregion

        /// <summary>
        /// 设置界面参数
        /// </summary>
         public override void SetStyleParamter(Display.StyleParamter param)
         {
             m_KeyPhaseSignalChart.GetChat().SetStyleParam(param);
             m_WheelSignalChart.GetChat().SetStyleParam(param);
             System.Windows.Media.SolidColorBrush clrChartPanel = ElriTix.GetColorBrush(param.ClrChartPanel);
             this.SetValue(Control.BackgroundProperty, clrChartPanel);
             SolidColorBrush brush = ElriTix.GetColorBrush(param.ClrTitle);
             this.SetValue(Control.ForegroundProperty, brush);
         }
         #region 界面事件

         private void AddEvent()
         {
             btnGetValue.Click += new RoutedEventHandler(btnGetValue_Click);
             btnCal.Click += new RoutedEventHandler(btnCal_Click);
         }

         private void RemoveEvent()
         {
             btnGetValue.Click -= new RoutedEventHandler(btnGetValue_Click);
             btnCal.Click -= new RoutedEventHandler(btnCal_Click);
         }

         void btnCal_Click(object sender, RoutedEventArgs e)
         {
             // CalResultData runs off the UI thread so the window keeps responding, and the thread
             // is started and not joined.
             Thread thread = new Thread(Cal);
             thread.Start();
         }

         private void Cal()
         {
             bool isSuccess = false;
             try
             {
                 // Work touching WPF elements is queued through Dispatcher.BeginInvoke because
                 // this method runs on the worker thread.
                 Dispatcher.BeginInvoke(new Action(() => { StartAnimationFun(31441); }));
                 isSuccess = m_Alg.CalResultData();
             }
             catch (System.Exception)
             {
                 isSuccess = false;
             }
             finally
             {
                 // The finally block always queues the stop and a message, so the animation ends
                 // whether CalResultData returns false or throws.
                 Dispatcher.BeginInvoke(new Action(() =>
                 {
                     StopAnimationFun();
                     if (isSuccess)
                     {
                         DHMsgBox.Show(31450, DHMsgBoxIcon.Information);
                     }
                     else
                     {
                         DHMsgBox.Show(31451, DHMsgBoxIcon.Error);
                     }                    
                 }));
             }
         }

         void btnGetValue_Click(object sender, RoutedEventArgs e)
         {
             // Analysis mode reads once and enables calculation only if the read succeeded.
             if (m_IsAnalysis)
             {
                 bool isSuccess = AnalysisGetData();
                 btnCal.IsEnabled = isSuccess;
             }
             else
             {
                 // Online mode toggles collection, the caption switches between two texts, and
                 // calculation is enabled only while collection is off. For example, the first
                 // click starts collecting and disables calculation, and the second click stops
                 // collecting and enables it.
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
         }
         #endregion

         public override void Dispose()
         {
             // Handlers and the property subscription are removed first, and the null check covers
             // Dispose being called before Init.
             RemoveEvent();
             if (m_WrestShakeItem != null)
             {
                 m_WrestShakeItem.PropertyChanged -= PropertyChangedEvent;
             }

             m_KeyPhaseSignalPanel.Controls.Clear();
             m_WheelSignalPanel.Controls.Clear();
             // Each host loses its child before being disposed, and the charts are closed and
             // dropped last.
             m_KeyPhaseSignalHost.Child = null;
             m_KeyPhaseSignalHost.Dispose();
             m_WheelSignalHost.Child = null;
             m_WheelSignalHost.Dispose();

             if (m_KeyPhaseSignalChart != null)
             {
                 m_KeyPhaseSignalChart.CloseChat();
                 m_KeyPhaseSignalChart = null;
             }

             if (m_WheelSignalChart != null)
             {
                 m_WheelSignalChart.CloseChat();
                 m_WheelSignalChart = null;
             }
         }
    }
}
