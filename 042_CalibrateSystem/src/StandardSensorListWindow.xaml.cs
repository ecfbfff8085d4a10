/*
 * Dialog that lists the standard sensors held by CalibrateMgr.Instance.StandardSensorMgr in a data
 * grid. The user can add, edit, delete and mark one sensor as used. Init reloads the sensors from
 * the manager and rebuilds the WpfStandardSensor rows bound to the grid; every add, edit and
 * delete ends with Init so the grid shows the manager's current state. Rows are matched back to
 * StandardSensor objects by factory and model. Dispose only clears the lists.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenbeVel;
using System.Collections.ObjectModel;
namespace CalibrateSystem
{
    /// <summary>
    /// StandardSensorListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StandardSensorListWindow : Window, IDisposable
    {
        /// <summary>
        /// Rows chosen for deletion, refilled on each delete click.
        /// </summary>
        private List<WpfStandardSensor> m_SelectedSensors = new List<WpfStandardSensor>();
        /// <summary>
        /// Set when the grid selection changes and handed to the editor on double-click.
        /// </summary>
        private StandardSensor m_SelectedSensor;
        private StandardSensorMgr m_StandardSensorMgr;

        /// <summary>
        /// The collection bound to the grid. The same instance is cleared and refilled, so the
        /// ItemsSource binding set in the constructor stays valid.
        /// </summary>
        private ObservableCollection<WpfStandardSensor> m_WpfSensorParams = new ObservableCollection<WpfStandardSensor>();
        List<StandardSensor> m_StandardSensors = new List<StandardSensor>();

        public StandardSensorListWindow()
        {
            InitializeComponent();
            // The manager must be assigned before Init, which reads from it.
            m_StandardSensorMgr = CalibrateMgr.Instance.StandardSensorMgr;

            Init();
            datagrid.ItemsSource = m_WpfSensorParams;
        }

        public void ResetLstStandardSensorParam(List<StandardSensor> lstSensorType)
        {
            m_WpfSensorParams.Clear();
            for (int i = 0; i < lstSensorType.Count; i++)
            {
                WpfStandardSensor param = new WpfStandardSensor(m_StandardSensors[i]);
                // Index is one-based for display; for example, the third row gets 3.
                param.Index = i + 1;
                m_WpfSensorParams.Add(param);
            }
        }

        public void Init()
        {
            m_StandardSensors = m_StandardSensorMgr.GetAllStandardSensor();
            ResetLstStandardSensorParam(m_StandardSensors);
        }


        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking a row's image toggles that row and clears every other row, so at most one
            // sensor is marked used. Clicking the row that is already used leaves none used.
            var imgae = sender as Image;

            var param = imgae.DataContext as WpfStandardSensor;


            foreach (var item in m_WpfSensorParams)
            {
                //排除自己
                if (!param.Equals(item))
                {
                    item.IsUse = 0;

                    // Both the row's IsUse and the underlying StandardSensor are updated, keeping
                    // the view and the model flag in step.
                    item.StandardSensor.SetUse(false);
                }
            }

            if (param.IsUse == 1)
            {
                param.IsUse = 0;
                param.StandardSensor.SetUse(false);

            }
            else
            {
                param.IsUse = 1;

                param.StandardSensor.SetUse(true);
            }
        }

        private void btnStandardSensorAdd_Click(object sender, RoutedEventArgs e)
        {
            StandardSensorParamWindow win = new StandardSensorParamWindow();
            StandardSensor item = new StandardSensor();
            win.Setparam(item, true, m_StandardSensorMgr);
            win.Owner = this;
            // ShowDialog blocks until the editor closes. Init then reloads the list whatever the
            // outcome.
            win.ShowDialog();
            Init();
        }

        /// <summary>
        /// 删除选中的标准传感器
        /// </summary>
        private void btnStandardSensorDelete_Click(object sender, RoutedEventArgs e)
        {
            m_SelectedSensors.Clear();
            // Collects every selected row, so a multi-selection deletes several sensors in one
            // step.
            foreach (var item in datagrid.SelectedItems)
            {
                WpfStandardSensor param = item as WpfStandardSensor;

                m_SelectedSensors.Add(param);
            }

            if (m_SelectedSensors.Count == 0)
            {
                DHMsgBox.Show(37955, DHMsgBoxIcon.Information);
                return;
            }

            // The user must confirm; a negative answer returns without changing anything.
            if (!WpfUtil.WinMsgBox(37956, DHMsgBoxIcon.Question))
            {
                return;
            }

            List<StandardSensor> sensors = new List<StandardSensor>();
            // Each manager sensor whose factory and model equal those of a selected row is queued
            // for removal.
            foreach (var item in m_StandardSensors)
            {
                foreach (var select in m_SelectedSensors)
                {
                    if (item.GetFactory() == select.Factory && item.GetModel() == select.Model)
                    {
                        sensors.Add(item);
                    }
                }
            }

            // Removal goes through the manager, and Init then rebuilds the rows from its updated
            // list.
            m_StandardSensorMgr.RemoveStandardSensor(sensors);
            Init();
        }

        /// <summary>
        /// 双击弹出详细编辑框
        /// </summary>
        private void datagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            StandardSensorParamWindow win = new StandardSensorParamWindow();
            // Opens the editor modally on the sensor recorded by the last selection change, then
            // reloads the list.
            win.Setparam(m_SelectedSensor, false, m_StandardSensorMgr);
            win.Owner = this;
            win.ShowDialog();
            Init();
        }

        private void datagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the selection is cleared, m_SelectedSensor keeps its previous value.
            if (datagrid.SelectedItem == null)
            {
                return;
            }

            WpfStandardSensor param = datagrid.SelectedItem as WpfStandardSensor;

            // The loop does not stop at the first match, so if several sensors share a factory and
            // model, the last one wins.
            foreach (var item in m_StandardSensors)
            {
                if (item.GetFactory() == param.Factory && item.GetModel() == param.Model)
                {
                    m_SelectedSensor = item;
                }
            }
        }

        /// <summary>
        /// Only empties the lists; it does not close the window.
        /// </summary>
        public void Dispose()
        {
            m_StandardSensors.Clear();
            m_WpfSensorParams.Clear();
            m_SelectedSensors.Clear();
        }
    }
}
