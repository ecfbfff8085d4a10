/*
 * Settings panel for the strain value of a PCB strain-value chart. SetParam loads the chart's
 * current value into the number box, and user edits are written back to the chart. The change
 * handler is detached whenever the box is set from code, so that those assignments do not re-enter
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using PreviewControl;

namespace CommonReport.Pcb
{
    /// <summary>
    /// 应变值设置界面
    /// </summary>
    public partial class StrainValueView : UserControl, IPcbView
    {
        ReportParam m_ReportParam;
        PcbStrainValueChart m_PcbStrainValueChart = null;
        public StrainValueView()
        {
            InitializeComponent();
        }

        #region UserControlPreview 成员

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="reportParam"></param>
        /// <param name="pcbCommonChart"></param>
        public void SetParam(ReportParam reportParam, PcbCommonChart pcbCommonChart)
        {
            // Detaching before attaching keeps exactly one subscription even when SetParam is
            // called more than once.
            RemoveEvent();
            m_ReportParam = reportParam;
            // The chart passed in must be a PcbStrainValueChart; otherwise the cast gives null and
            // the next line fails.
            m_PcbStrainValueChart = pcbCommonChart as PcbStrainValueChart;
            nbStrainValue.Value = m_PcbStrainValueChart.GetStrainValue();
            AddEvent();
        }

        /// <summary>
        /// 反注册事件
        /// </summary>
        private void RemoveEvent()
        {
            // A newly created delegate for the same method still removes the existing
            // subscription, since delegates compare by target and method.
            nbStrainValue.ValueChanged -= new RoutedEventHandler(nbStrainValue_ValueChanged);
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            nbStrainValue.ValueChanged += new RoutedEventHandler(nbStrainValue_ValueChanged);
        }

        /// <summary>
        /// 应变值更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbStrainValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Converts the number through its string form to a float, then resets the box to
            // whatever the chart reports, so any change the chart makes to the value is shown. The
            // handler is detached around that reset so the reset does not trigger it again.
            m_PcbStrainValueChart.SetStrainValue(nbStrainValue.Value.ToString().ToFloat());         
            nbStrainValue.ValueChanged -= new RoutedEventHandler(nbStrainValue_ValueChanged);
            nbStrainValue.Value = m_PcbStrainValueChart.GetStrainValue();
            nbStrainValue.ValueChanged += new RoutedEventHandler(nbStrainValue_ValueChanged);
        }
        /// <summary>
        /// 返回UI。
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            return this;
        }
        /// <summary>
        /// 反注册
        /// </summary>
        public void Dispose()
        {
            // Leaves the handler detached so the disposed view no longer writes to the chart.
            RemoveEvent();
        }
        #endregion
    }
}
