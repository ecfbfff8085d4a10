/*
 * Shows a model's X/Y curve in a WinForms line chart hosted inside a WPF WindowsFormsHost, and
 * redraws it each time the model raises EventCaldata. SetParam must run before SetControlData or
 * Dispose, because both read the stored model. Each refresh builds a new chart control and
 * replaces the host's child with it.
 */
using System.Windows.Forms;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// BottomRightTable.xaml 的交互逻辑
    /// </summary>
    public partial class BottomRightTable
    {

        private PreviewControl.LineControl lineControl;

        private WaveSpeedTestModel m_WaveSpeedTestModel;
        public BottomRightTable()
        {
            InitializeComponent();
        }

        public void SetParam(WaveSpeedTestModel model)
        {
            m_WaveSpeedTestModel = model;
            m_WaveSpeedTestModel.EventCaldata += model_EventCaldata;
        }

        void model_EventCaldata()
        {
            SetControlData();
        }

        public void SetControlData()
        {
            // With no X data yet, the method leaves whatever chart is already hosted in place.
            if (m_WaveSpeedTestModel.m_Xdata == null)
            {
                return;
            }
            // A new chart is built on every refresh rather than updating the previous one.
            lineControl = new PreviewControl.LineControl();
            lineControl.ResetControlParam("", "");

            var num = m_WaveSpeedTestModel.m_Xdata.Length;
            lineControl.Count = num;
            lineControl.m_fltCalCoef = m_WaveSpeedTestModel.m_Calibration.m_fCoefficient;

            // Every point is marked visible, and the X values are moved element by element into a
            // double array. The Y data is passed through as it is.
            var visible = new bool[num];
            var xdata = new double[num];

            for (var i = 0; i < num; i++)
            {
                visible[i] = true;
                xdata[i] = m_WaveSpeedTestModel.m_Xdata[i];
            }
            lineControl.SetData(1, m_WaveSpeedTestModel.m_Rank, xdata, m_WaveSpeedTestModel.m_Ydata, visible);
            this.windowsFormsHost1.Child = lineControl;
        }

        public void Dispose()
        {
            // Unsubscribing stops the model from calling back into a view whose host has been
            // disposed.
            m_WaveSpeedTestModel.EventCaldata -= model_EventCaldata;

            if (windowsFormsHost1 != null)
            {
                windowsFormsHost1.Child = null;
                windowsFormsHost1.Dispose();
            }
        }
    }
}
