/*
 * Screen that pairs a preview tree with the deletion chart and carries out the delete. SetParam
 * must run before use. It stores the project, hooks the project's active-run event, and gives the
 * controller to the chart as its signal finder. It also wires the preview and the chart so that a
 * selection made in either is mirrored to the other. DeleteData reads the selected run and cursor
 * range from the chart, asks the user to confirm, deletes that time span from the project's run
 * and refreshes the chart.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalnoDor;
using PreviewControl;
using Algorithm;
using Common;
using ViewControl;
using FenbeVel;

namespace MilaRix
{
    /// <summary>
    /// DelDataView.xaml 的交互逻辑
    /// </summary>
    public partial class DelDataView : UserControl
    {
        private DelDataChart m_DelDataChart;
        private IProject m_Project;
        private DataPreview m_DataPreview;
        /// <summary>
        /// Set when the project's active run changes; the next preview selection event is then
        /// ignored and the flag is cleared.
        /// </summary>
        private bool m_IsActiveRunChanged;
        public DelDataView()
        {
            InitializeComponent();            
            m_DelDataChart = new DelDataChart();
        }

        public void SetParam(IMainController iMainController,IProject iProject)
        {
            m_Project = iProject;
            // Unsubscribing first stops a repeated SetParam from attaching the handler twice;
            // removing a handler that was never added does nothing.
            UnRegisterProjectEvent();
            RegisterProjectEvent();
            m_DelDataChart.SetParam(iMainController);
            treeChartControl.InitParam(iMainController, m_DelDataChart, null);
            // The preview is taken from the tree control, so InitParam must run before any events
            // are hooked on it.
            m_DataPreview = treeChartControl.DataPreView;
            UnRegisterEvent();
            RegisterEvent();

        }
        private void RegisterProjectEvent()
        {
            m_Project.ActiveRunChanged += new EventHandler<EventActiveRunArgs>(m_Project_ActiveRunChanged);
        }
        private void UnRegisterProjectEvent()
        {
            m_Project.ActiveRunChanged -= new EventHandler<EventActiveRunArgs>(m_Project_ActiveRunChanged);
        }

        private void RegisterEvent()
        {
            m_DataPreview.SignalSelectChanged += new Action<string, bool>(DataPreView_SignalSelectChanged);
            m_DelDataChart.EventSelSignalChanged += new Action(m_DelDataChart_EventSelSignalChanged);
        }
        private void UnRegisterEvent()
        {
            m_DataPreview.SignalSelectChanged -= new Action<string, bool>(DataPreView_SignalSelectChanged);
            m_DelDataChart.EventSelSignalChanged -= new Action(m_DelDataChart_EventSelSignalChanged);
        }

        void m_Project_ActiveRunChanged(object sender, EventArgs e)
        {
            m_IsActiveRunChanged = true;
        }

        private void DataPreView_SignalSelectChanged(string runSerial, bool isGetAllData)
        {
            if (m_IsActiveRunChanged)
            {
                m_IsActiveRunChanged = false;
                return;
            }

            Signal signal = m_DataPreview.GetSignal();
            if (signal != null)
            {   
                // Only signals not already drawn are forwarded, because ChangeSelectLine toggles
                // and would remove a line that is already shown.
                if (!m_DelDataChart.IsExistLine(signal))
                {
                    SignalInfo tempSignalInfo = new SignalInfo(signal);
                    // The run serial comes from the event argument, and the later delete uses it
                    // as the target run.
                    tempSignalInfo.RunSerialNumber = runSerial;
                    m_DelDataChart.ChangeSelectLine(tempSignalInfo);
                }
                
            }
        }
        void m_DelDataChart_EventSelSignalChanged()
        {            
            Signal signal = m_DelDataChart.GetSignal();
            if (signal != null)
            {                  
                // Skips pushing the selection back to the preview when it already holds the same
                // signal object; a cleared chart selection returns null and is not propagated.
                if (signal != m_DataPreview.GetSignal())
                {
                    m_DataPreview.ChangeSelectLine(m_DelDataChart.GetSelectSignalInfo());
                }
            }
        }
        //删除数据代码
        public void DeleteData()
        {
            string runSerial = m_DelDataChart.GetRunSerial();
            double startTime=0;
            double endTime=0;
            bool isOk = m_DelDataChart.GetStartEndTime(out startTime, out endTime);
            // No selection gives an empty run serial, and a failed position query gives false;
            // either way the user is told nothing can be deleted.
            if (!isOk || string.IsNullOrEmpty(runSerial))
            {                
                WpfUtil.WinMsgBox((int)CommonDefine.LanguageDefine.LANGUAGE_MODULE_NO_DELETE_DATA);
                return;
            }

            // If the user declines the confirmation, nothing is changed.
            if(!WpfUtil.WinMsgBox((int)CommonDefine.LanguageDefine.LANGUAGE_MODULE_DELETE_DATA,
                DHMsgBoxIcon.Question))
            {
                return;
            }

            m_Project.DeleteRunOwnData(runSerial,startTime,endTime);
            // Runs after the project delete, so the chart reloads its data without the range and
            // the preview end time shrinks by endTime minus startTime.
            m_DelDataChart.ReGetData(startTime, endTime);
            
            
        }

        /// <summary>
        /// Releases both event subscriptions before tearing down the tree control and clearing the
        /// grid.
        /// </summary>
        public void Dispose()
        {
            UnRegisterProjectEvent();
            UnRegisterEvent();
            rootGrid.Children.Clear();
            treeChartControl.Disepose();
        }

    }
}
