using System;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Common;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// The work-flow chart's view (WorkFlowControl shows it): the step table, loading and saving
    /// the work-flow file, and starting and stopping the run over UniteControlWorkFlow. Written in
    /// code: no markup of it ships. The run buttons are enabled only while a sampling that saves
    /// data runs (WorkFlowControl.PrepareSample / EndSample).
    /// </summary>
    public class WorkFlowView : UserControl, IDisposable
    {
        private IMainController m_MainController;
        private AnalysisTime m_AnalysisTime;
        private readonly UniteControlWorkFlow m_UniteControlWorkFlow = new UniteControlWorkFlow();
        private readonly ChnGridControl m_ChnGridControl = new ChnGridControl();
        private readonly Button m_btnImport = new Button() { Content = "导入", Width = 75, Margin = new Thickness(2) };
        private readonly Button m_btnExport = new Button() { Content = "导出", Width = 75, Margin = new Thickness(2) };
        private readonly Button m_btnAdd = new Button() { Content = "添加步骤", Width = 75, Margin = new Thickness(2) };
        private readonly Button m_btnDel = new Button() { Content = "删除步骤", Width = 75, Margin = new Thickness(2) };
        private readonly Button m_btnStopSet = new Button() { Content = "急停设置", Width = 75, Margin = new Thickness(2) };
        private readonly NumericBox m_Cycles = new NumericBox() { Width = 60, Margin = new Thickness(2), Min = 1, Value = 1 };
        private readonly Button m_btnStart = new Button() { Content = "开始", Width = 75, Margin = new Thickness(2) };
        private readonly Button m_btnStop = new Button() { Content = "停止", Width = 75, Margin = new Thickness(2) };
        private readonly TextBlock m_Status = new TextBlock() { Margin = new Thickness(6, 2, 2, 2), VerticalAlignment = VerticalAlignment.Center };
        private bool m_IsRunning;

        public WorkFlowView()
        {
            StackPanel bar = new StackPanel() { Orientation = Orientation.Horizontal };
            bar.Children.Add(m_btnImport);
            bar.Children.Add(m_btnExport);
            bar.Children.Add(m_btnAdd);
            bar.Children.Add(m_btnDel);
            bar.Children.Add(m_btnStopSet);
            bar.Children.Add(new TextBlock() { Text = "循环次数", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 2, 2, 2) });
            bar.Children.Add(m_Cycles);
            bar.Children.Add(m_btnStart);
            bar.Children.Add(m_btnStop);
            bar.Children.Add(m_Status);
            DockPanel dock = new DockPanel();
            DockPanel.SetDock(bar, Dock.Top);
            dock.Children.Add(bar);
            dock.Children.Add(m_ChnGridControl);
            Content = dock;

            m_btnImport.Click += btnImport_Click;
            m_btnExport.Click += btnExport_Click;
            m_btnAdd.Click += btnAdd_Click;
            m_btnDel.Click += btnDel_Click;
            m_btnStopSet.Click += btnStopSet_Click;
            m_btnStart.Click += btnStart_Click;
            m_btnStop.Click += btnStop_Click;
            m_UniteControlWorkFlow.GetCurreStepIDEvent += s => ShowStatus("步骤:" + s);
            m_UniteControlWorkFlow.GetCurreStatusEvent += status => ShowStatus(status == 3 ? "流程结束" : "流程中止(" + status + ")");
            SetAllBtnEnable(false);
        }

        public void SetParam(IMainController mainController, AnalysisTime analysisTime)
        {
            m_MainController = mainController;
            m_AnalysisTime = analysisTime;
            m_UniteControlWorkFlow.SetParam(mainController);
            m_ChnGridControl.SetParam(m_UniteControlWorkFlow.GetObsWPFWorkFlowParam(), mainController, analysisTime);
        }

        /// <summary>
        /// Enables the run buttons (a run needs a sampling that saves data); while it is off a
        /// run in progress is stopped.
        /// </summary>
        public void SetAllBtnEnable(bool isEnable)
        {
            m_btnStart.IsEnabled = isEnable;
            m_btnStop.IsEnabled = isEnable;
            m_btnImport.IsEnabled = !m_IsRunning;
            m_btnAdd.IsEnabled = !m_IsRunning;
            m_btnDel.IsEnabled = !m_IsRunning;
        }

        public void SetVisiblity(Visibility visibility)
        {
            Visibility = visibility;
        }

        /// <summary>
        /// Ends a run in progress (the sampling it needs ends).
        /// </summary>
        public void Dispose()
        {
            if (m_IsRunning && m_MainController != null)
            {
                m_UniteControlWorkFlow.StopAll();
            }
            m_IsRunning = false;
        }

        private void ShowStatus(string text)
        {
            Dispatcher.BeginInvoke(new Action(() => m_Status.Text = text));
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog() { Filter = "csv|*.csv" };
            if (dialog.ShowDialog() == true)
            {
                m_UniteControlWorkFlow.ImportFromFile(dialog.FileName);
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog() { Filter = "csv|*.csv" };
            if (dialog.ShowDialog() == true)
            {
                m_UniteControlWorkFlow.ExportToFile(dialog.FileName);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            m_UniteControlWorkFlow.AddWPFWorkFlowParam(new WPFWorkFlowParam(), false);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            WPFWorkFlowParam param = m_ChnGridControl.datagrid.SelectedItem as WPFWorkFlowParam;
            if (param != null)
            {
                m_UniteControlWorkFlow.DelWPFWorkFlowParam(param);
            }
        }

        private void btnStopSet_Click(object sender, RoutedEventArgs e)
        {
            AutoFaultStopWindow window = new AutoFaultStopWindow();
            window.SetParam(m_MainController, m_AnalysisTime, m_UniteControlWorkFlow.GetStopByHandParam());
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            if (m_UniteControlWorkFlow.GetObsWPFWorkFlowParam().Count == 0)
            {
                return;
            }
            m_IsRunning = true;
            SetAllBtnEnable(true);
            // the run starts at the first step (step numbers are 1-based)
            m_UniteControlWorkFlow.GetSetParam(1, (int)m_Cycles.Value);
            m_UniteControlWorkFlow.StartOperate(0);
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            m_UniteControlWorkFlow.StartOperate((int)UniteControlStatus.Stop);
            m_IsRunning = false;
            SetAllBtnEnable(true);
        }
    }
}
