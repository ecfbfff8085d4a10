/*
 * Shows the two source signals of a combined signal in two embedded charts, one per panel. The
 * constructor builds both charts with the same default style, then loads the signals and moves
 * each chart's timeline. When the window closes, the panels are emptied, the charts are shut down
 * and both hosts are disposed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using PreviewControl;

namespace MilaRix
{
    /// <summary>
    /// ModifyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyWindow : Window
    {
        private Algorithm.Signal m_StressComSignal;
        private CommonPreview m_Chart1;
        private CommonPreview m_Chart2;

        public ModifyWindow(Algorithm.Signal stressComSignal)
        {
            InitializeComponent();
            this.m_StressComSignal = stressComSignal;
            InitChart();
            ChangeSelectLines();
            this.Closed += ModifyWindow_Closed;
        }

        private void InitChart()
        {
            // One style set is built and applied to both charts so they look alike.
            ChartStyleParamSet chartStyleParamSet = new ChartStyleParamSet();
            chartStyleParamSet.SetStyle(Display.CHART_STYLE.DEFAULT, true);
            //图形1
            m_Chart1 = new CommonPreview();
            m_Chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Chart1.InitChat(null);
            m_Chart1.GetChat().SetStyleParam(chartStyleParamSet.GetStyle());
            m_Panel1.Controls.Add(m_Chart1);
            //图形2
            m_Chart2 = new CommonPreview();
            m_Chart2.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Chart2.InitChat(null);
            m_Chart2.GetChat().SetStyleParam(chartStyleParamSet.GetStyle());
            m_Panel2.Controls.Add(m_Chart2);
        }

        private void ChangeSelectLines()
        {
            var lstSourceSignal = m_StressComSignal.GetSourceSignals();
            // Only a combined signal with exactly two sources is shown; a null list or any other
            // count leaves both charts empty.
            if (lstSourceSignal == null || lstSourceSignal.Count != 2)
            {
                return;
            }
            // The duration is the first source's data count divided by its sample frequency. It is
            // sent to both charts, so both timelines cover the same range, from 0 to that value.
            double fTotalTime = lstSourceSignal[0].GetTotalDataCount() / lstSourceSignal[0].GetSampleFreq();

            Algorithm.Signal s1 = lstSourceSignal[0];
            m_Chart1.ChangeSelectLine(s1, false);
            ViewControl.ExtFun.SendCmd(m_Chart1.GetChat(), (int)Display.CHART_INFOR.CI_TIMELINE_VIEW_LINE_MOVE, 0.0, fTotalTime);
            Algorithm.Signal s2 = lstSourceSignal[1];
            m_Chart2.ChangeSelectLine(s2, false);
            ViewControl.ExtFun.SendCmd(m_Chart2.GetChat(), (int)Display.CHART_INFOR.CI_TIMELINE_VIEW_LINE_MOVE, 0.0, fTotalTime);
        }

        /// <summary>
        /// Each chart is closed and its reference set to null, so a repeated call skips CloseChat.
        /// Each panel is cleared before its chart is closed, so the panel no longer holds the
        /// control.
        /// </summary>
        private void ModifyWindow_Closed(object sender, EventArgs e)
        {
            m_Panel1.Controls.Clear();
            if (m_Chart1 != null)
            {
                m_Chart1.CloseChat();
                m_Chart1 = null;
            }
            m_Host1.Dispose();
            m_Host1.Child = null;
            m_Panel2.Controls.Clear();
            if (m_Chart2 != null)
            {
                m_Chart2.CloseChat();
                m_Chart2 = null;
            }
            m_Host2.Dispose();
            m_Host2.Child = null;
        }
    }
}
