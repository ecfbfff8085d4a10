/*
 * Window that lists sensors from the shared sensor manager in a data grid, filtered by the search
 * box text. Every search, add, delete or edit refreshes the grid by querying the manager again and
 * rebuilding the bound row collection, so the grid mirrors the manager and keeps no edits of its
 * own. Adding and editing open modal dialogs, and the list is reloaded after each one closes. The
 * LostFocus search handler is attached when the box gains focus and detached after each search.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CalibrateSystem
{
    /// <summary>
    /// Interaction logic for SensorListWindow.xaml
    /// </summary>
    public partial class SensorListWindow : Window, IDisposable
    {
        /// <summary>
        /// Rows picked for deletion; refilled on each delete click.
        /// </summary>
        private System.Collections.Generic.List<WpfSensor> m_SelectedSensors = new System.Collections.Generic.List<WpfSensor>();
        /// <summary>
        /// Bound to the grid as ItemsSource; it is cleared and refilled in place so the binding
        /// sees the changes.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<WpfSensor> m_WpfSensorParams = new System.Collections.ObjectModel.ObservableCollection<WpfSensor>();
        private SensorMgr m_SensorMgr;
        /// <summary>
        /// Result of the latest search; ResetLstSensorParam builds the rows from this list.
        /// </summary>
        private System.Collections.Generic.List<Sensor> m_Sensors = new System.Collections.Generic.List<Sensor>();
        private Common.IMainController m_MainController;
        public SensorListWindow()
        {
            InitializeComponent();
            // The manager must be set before Init, because the search that Init runs uses it.
            m_SensorMgr = CalibrateMgr.Instance.SensorMgr;
            Init();
            this.datagrid.ItemsSource = this.m_WpfSensorParams;
        }
        /// <summary>
        /// The controller is passed to SensorParamWindow on double-click; until this is called,
        /// that argument is null.
        /// </summary>
        public void SetParam(Common.IMainController iMainController)
        {
            this.m_MainController = iMainController;
        }
        public void ResetLstSensorParam(System.Collections.Generic.List<Sensor> lstSensor)
        {
            this.m_WpfSensorParams.Clear();
            // The count comes from the argument but the rows come from m_Sensors, so callers pass
            // m_Sensors itself; Index numbers the rows from 1.
            for (int i = 0; i < lstSensor.Count; i++)
            {
                WpfSensor deviceUnit = new WpfSensor(this.m_Sensors[i]);
                deviceUnit.Index = i + 1;
                this.m_WpfSensorParams.Add(deviceUnit);
            }
        }
        public void Init()
        {
            // Runs the search directly with the current box text, which also detaches the
            // LostFocus handler.
            txtSearch_LostFocus(txtSearch, null);
        }

        private void btnSensorAdd_Click(object sender, RoutedEventArgs e)
        {
            AddSensorWindow window = new AddSensorWindow();
            window.Owner = this;
            window.ShowDialog();
            Init();
        }

        private void btnSensorDelete_Click(object sender, RoutedEventArgs e)
        {
            this.m_SelectedSensors.Clear();
            foreach (object current in this.datagrid.SelectedItems)
            {
                WpfSensor deviceUnit = current as WpfSensor;
                this.m_SelectedSensors.Add(deviceUnit);
            }
            // With nothing selected, message 37955 is shown and the method stops; otherwise
            // message 37956 asks for confirmation.
            if (this.m_SelectedSensors.Count == 0)
            {
                FenbeVel.DHMsgBox.Show(37955, FenbeVel.DHMsgBoxIcon.Error, null, false, 9);
                return;
            }
            if (!FenbeVel.WpfUtil.WinMsgBox(37956, FenbeVel.DHMsgBoxIcon.Question))
            {
                return;
            }
            System.Collections.Generic.List<Sensor> list = new System.Collections.Generic.List<Sensor>();
            foreach (Sensor current in this.m_Sensors)
            {
                foreach (WpfSensor current2 in this.m_SelectedSensors)
                {
                    // Matches on factory and model, so every sensor sharing both with a selected
                    // row is removed, not only that row's own sensor.
                    if (current.GetFactory() == current2.Factory && current.GetModel() == current2.Model)
                    {
                        list.Add(current);
                    }
                }
            }
            this.m_SensorMgr.RemoveSensors(list);
            Init();
        }

        private void datagrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WpfSensor wpfSensor = this.datagrid.SelectedItem as WpfSensor;
            if (wpfSensor == null)
            {
                return;
            }
            SensorParamWindow sensorParamWindow = new SensorParamWindow();
            sensorParamWindow.Setparam(this.m_MainController, wpfSensor.Sensor, this.m_SensorMgr);
            sensorParamWindow.Owner = this;
            sensorParamWindow.ShowDialog();
            Init();
        }

        /// <summary>
        /// Clearing the row collection also empties the bound grid.
        /// </summary>
        public void Dispose()
        {
            m_Sensors.Clear();
            m_WpfSensorParams.Clear();
            m_SelectedSensors.Clear();
        }

        private void txtSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            string searchStr = this.txtSearch.Text;
            List<Sensor> lstSensor = m_SensorMgr.SearchSensor(searchStr);
            // An empty result clears the grid, so a search with no match shows no rows.
            m_Sensors = lstSensor ?? new List<Sensor>();
            this.ResetLstSensorParam(m_Sensors);
            // Detached after every search, so leaving the box searches again only after the box
            // has regained focus.
            RemoveTxtSearchEvent();
        }

        private void txtSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Enter runs the same search; the sender and event arguments are not used.
                txtSearch_LostFocus(null, null);
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            txtSearch_LostFocus(null, null);
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtSearch_LostFocus(null, null);
        }

        private void txtSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            AddTxtSearchEvent();
        }

        private void AddTxtSearchEvent()
        {
            // Removing first keeps the handler from being attached twice; removing a handler that
            // is not attached does nothing.
            RemoveTxtSearchEvent();
            txtSearch.LostFocus += txtSearch_LostFocus;
        }

        private void RemoveTxtSearchEvent()
        {
            txtSearch.LostFocus -= txtSearch_LostFocus;
        }
    }
}
