/*
 * Shows one signal in a Windows Forms chart control hosted inside this WPF user control. Init asks
 * the overridable CreateSignal for the signal, then CreateChart builds the chart, makes the signal
 * its selected line and sends a fixed set of chart commands through SendCmd. Subclasses supply the
 * signal, the commands and the data by overriding CreateSignal, SendCmd and FillData.
 */
using System.Collections.Generic;
using Display;
using PreviewControl;
using ObdeVio;
using Algorithm;
using ViewControl;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CalibrateSystem
{
    /// <summary>
    /// ChartView.xaml 的交互逻辑
    /// </summary>
    public partial class ChartView : System.Windows.Controls.UserControl
    {
        protected CommonPreview m_Chart = null;
		protected Signal m_Signal = null;

        public ChartView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The signal must exist before CreateChart runs, because CreateChart hands m_Signal to the
        /// chart; calling Init again keeps the existing chart and only swaps the line and resends
        /// the commands.
        /// </summary>
        public void Init(float sampleFreq, string signalName, int blockCount, string yUnit = "mv")
        {            
            m_Signal = CreateSignal(sampleFreq, signalName, blockCount,yUnit);
            CreateChart();
        }

        /// <summary>
        /// The base version returns null, so Init selects no line unless a subclass overrides it.
        /// </summary>
        protected virtual Signal CreateSignal(float sampleFreq, string signalName, int blockCount, string yUnit)
        {
            return null;
        }

        private void CreateChart()
        {
            if (null == m_Chart)
            {
                m_Chart = new CommonPreview();
                m_Chart.InitChat(null);
                Common.ChartStyleParamSet styleParam = new Common.ChartStyleParamSet();
                styleParam.SetStyle(Display.CHART_STYLE.DEFAULT, true);
                m_Chart.GetChat().SetStyleParam(styleParam.GetStyle());
                m_ChartPanel.Controls.Add(m_Chart);
                m_Chart.Dock = DockStyle.Fill;
            } 
            m_Chart.ChangeSelectLine(m_Signal, true);
		    SendCmd();
        }

        protected virtual void SendCmd()
        {
            ViewControl.ExtFun.SendCmd(m_Chart.GetChat(), 111, SCALE_TYPE.SCALE_TYPE_FIXED);
            ViewControl.ExtFun.SendCmd(m_Chart.GetChat(), 109, CURSOR_TYPE.CURSOR_TYPE_CROSS);
            ViewControl.ExtFun.SendCmd(m_Chart.GetChat(), 178, false);
            ViewControl.ExtFun.SendCmd(m_Chart.GetChat(), 561, true);
        }

        /// <summary>
        /// Passes a null signal to the chart so that no line stays selected.
        /// </summary>
        public void ClearChat()
        {
            m_Signal = null;
            m_Chart.ChangeSelectLine(m_Signal, true);
        }

        public virtual void FillData(List<float> data, bool isUseDefaultScale = true)
        {
        }

        public void SetXCoorMinMax(double min, double max)
        {
            ViewControl.ExtFun.SendCmd(m_Chart.GetChat(), 118, min,max);
        }

        public void Dispose()
        {
            // The chart is taken off the panel first, so the panel no longer holds it while it is
            // closed and disposed.
            m_ChartPanel.Controls.Clear();
            if (null != m_Chart)
            {
                m_Chart.CloseChat();
                m_Chart.Dispose();
            } 
            m_Host.Dispose();
        }


    }
}
