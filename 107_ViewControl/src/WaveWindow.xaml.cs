/*
 * A WPF window that hosts a WinForms chart in m_Panel and plots a list of signals. ShowSignals
 * selects the lines, sets the cursor mode, sets the time range from 0 to the latest buffered time,
 * and then asks the chart to read the data. Closing the window empties the panel, disposes the
 * host and closes the chart.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using ObdeVio;
using Algorithm;
using PreviewControl;
using Display;


namespace ViewControl
{
    /// <summary>
    /// WaveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WaveWindow : Window
    {
        /// <summary>
        /// Static, so it is shared by every WaveWindow. Only the first ShowSignals call in the
        /// process forces the no-cursor mode; later calls keep the chart's current cursor type.
        /// </summary>
        private static bool m_IsFirst = true;
        
        private CommonPreview m_Chart;

        private List<Signal> m_lstSignal;

        public WaveWindow()
        {
            InitializeComponent();
            m_lstSignal = new List<Signal>();
            CreateChart();
            this.Closed +=new EventHandler(WaveWindow_Closed);
        }

        public static string GetTitle(string chartName)
        {
            string result = MultiLanguage.GetText(34537);

            if (string.IsNullOrEmpty(chartName))
            {
                return result;
            }

            return result + "---" + chartName;
        }

        private void CreateChart()
        {
            m_Chart = new CommonPreview();
            m_Chart.Dock = DockStyle.Fill;
            m_Chart.InitChat(null);
            this.m_Panel.Controls.Add(m_Chart);
        }

        public void ShowSignals(List<Signal> signals)
        {
            // m_lstSignal is cleared before signals is copied in, so signals must not be
            // m_lstSignal itself; ReShowSignal passes a copy for this reason.
            m_lstSignal.Clear();
            foreach (var item in signals)
            {
                m_lstSignal.Add(item);
            }

            m_Chart.ChangeSelectLine(signals,true);
           
            ExtFun.SendCmd(m_Chart.GetChat(), 178, false);

            CURSOR_TYPE cursorType;
            if (m_IsFirst)
            {
                m_IsFirst = false;
                cursorType = CURSOR_TYPE.CURSOR_NONE_ENABLE;
            }
            else
            {
                // If the cursor query fails, the no-cursor mode is used.
                cursorType = CURSOR_TYPE.CURSOR_NONE_ENABLE;
                QueryCommand cmdQueryCurType = new QueryCommand((int)UI_COMMAND_ID.REQ_CUR_TYPE);
                if (m_Chart.GetChat().Query(cmdQueryCurType))
                {
                    CURSOR cursor = (CURSOR)cmdQueryCurType.m_wParam;
                    cursorType = cursor.GetCursorType();
                }
            }
            ExtFun.SendCmd(m_Chart.GetChat(), (int)UI_COMMAND_ID.SETCURSORENABLE, cursorType);

            GetOriginData();
        }

        private void GetOriginData()
        {
            // With no signals the time range is left unchanged.
            if (m_lstSignal.Count == 0)
            {
                return;
            }
            // The first signal's sample rate is used for the whole range.
            float sampleFreq = m_lstSignal[0].GetSampleFreq();

            PreviewInfo previewInfo = new PreviewInfo();
            previewInfo.InstantIndex = 0;
            previewInfo.StartTime = 0;
            previewInfo.EndTime = GetEndTime(m_lstSignal);
            previewInfo.SampleFreq = sampleFreq;
            m_Chart.SetTimeArea(previewInfo);

            Command cmdOptimizeShow = new Command((int)UI_COMMAND_ID.READSIGNALSDATA);
            m_Chart.GetChat().ReceiveOperateID(cmdOptimizeShow);
        }

        public void ReShowSignal()
        {
            ShowSignals(new List<Signal>(m_lstSignal));
        }

        /// <summary>
        /// Returns the latest last-stat time among the signals, but never less than 100. For
        /// example, end times of 40 and 250 give 250, and 40 alone gives 100.
        /// </summary>
        private double GetEndTime(List<Signal> signals)
        {
            double maxTime = 100.0;
            foreach(var item  in signals)
            {
                double tempEndTime = item.GetLastStatBuffer().time;
                if(tempEndTime>maxTime)
                {
                    maxTime = tempEndTime;
                }
            }

            return maxTime;
        }

        public void SetStyleParamter(Display.StyleParamter param)
        {
            this.m_Chart.GetChat().SetStyleParam(param);
            this.m_Chart.GetChat().ReSetStyleParam();
            this.m_Chart.Refresh();
        }

        private void WaveWindow_Closed(object sender, EventArgs e)
        {
            // The WinForms chart is removed from its panel and the host disposed before the chart
            // is closed and released.
            m_Panel.Controls.Clear();
            m_Host.Child = null;
            m_Host.Dispose();
            if (m_Chart != null)
            {
                m_Chart.CloseChat();
                m_Chart = null;
            }
        }



      
    }
}
