/*
 * Lists the sensor types held by the shared CalibrateMgr.Instance.SensorTypeMgr in a data grid and
 * lets the user search, add, edit and delete them. Every search trigger (Enter, the search button,
 * text changes and a one-shot LostFocus) goes through txtSearch_LostFocus. That handler replaces
 * m_SensorTypes with the search result and rebuilds the bound collection. Add, edit and delete
 * hand the work to the manager or to a modal SensorTypeParamWindow and then rerun the current
 * search, so the grid shows the change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using FenbeVel;
using Algorithm;

namespace CalibrateSystem
{
    /// <summary>
    /// SensorTypeListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SensorTypeListWindow : Window, IDisposable
    {
        /// <summary>
        /// 已配置的传感器列表
        /// </summary>
        private SensorType m_SelectedSensor = null;
        /// <summary>
        /// Holds the rows picked for deletion and is rebuilt on each delete click.
        /// </summary>
        private List<WpfSensorType> m_SelectedSensors = new List<WpfSensorType>();

        /// <summary>
        /// Bound once as the grid's ItemsSource and refilled in place, so the grid tracks changes
        /// without rebinding.
        /// </summary>
        private ObservableCollection<WpfSensorType> m_WpfSensorParams = new ObservableCollection<WpfSensorType>();

        private List<SensorType> m_SensorTypes = new List<SensorType>();

        private SensorTypeMgr m_SensorTypeMgr;

        public SensorTypeListWindow()
        {
            InitializeComponent();
            this.m_SensorTypeMgr = CalibrateMgr.Instance.SensorTypeMgr;
            Init();
            this.datagrid.ItemsSource = this.m_WpfSensorParams;
        }


        public void ResetLstSensorTypeParam(List<SensorType> lstSensorType)
        {
            m_WpfSensorParams.Clear();
            for (int i = 0; i < lstSensorType.Count; i++)
            {
                WpfSensorType sensorType = new WpfSensorType(this.m_SensorTypes[i]);
                // Rows are numbered from 1 in display order.
                sensorType.Index = i + 1;
                m_WpfSensorParams.Add(sensorType);
            }
        }

        public void Init()
        {
            // Calls the search handler directly, which reruns the current search text and detaches
            // any LostFocus subscription.
            txtSearch_LostFocus(this.txtSearch, null);
        }

        private void btnSensorTypeAdd_Click(object sender, RoutedEventArgs e)
        {
            SensorTypeParamWindow sensorTypeParamWnd = new SensorTypeParamWindow();
            SensorType sensorType = new SensorType();
            // true marks a new entry; the edit path passes false.
            sensorTypeParamWnd.Setparam(sensorType, true, this.m_SensorTypeMgr);
            sensorTypeParamWnd.Owner = this;
            sensorTypeParamWnd.ShowDialog();
            // ShowDialog blocks until the editor closes, so this refresh sees its changes.
            Init();
        }

        private void btnSensorTypeDelete_Click(object sender, RoutedEventArgs e)
        {
            m_SelectedSensors.Clear();
            foreach (var item in this.datagrid.SelectedItems)
            {
                WpfSensorType selectedSensors = item as WpfSensorType;
                m_SelectedSensors.Add(selectedSensors);
            }
            // With nothing selected, message 37955 is shown and nothing is removed; declining
            // prompt 37956 also cancels.
            if (m_SelectedSensors.Count == 0)
            {
                FenbeVel.DHMsgBox.Show(37955);
                return;
            }
            if (!FenbeVel.WpfUtil.WinMsgBox(37956, FenbeVel.DHMsgBoxIcon.Question)) return;

            List<SensorType> selectedSensorTypeList = new List<SensorType>();
            // Selected rows are matched back to SensorType objects by equal factory and model; two
            // selected rows with the same pair would add that type twice.
            foreach (var item in m_SensorTypes)
            {
                foreach (var item2 in m_SelectedSensors)
                {
                    if (item.GetFactory() == item2.Factory && item.GetModel() == item2.Model)
                    {
                        selectedSensorTypeList.Add(item);
                    }
                }
            }
             
            this.m_SensorTypeMgr.RemoveSensorTypes(selectedSensorTypeList);
            Init();
        }

        private void datagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SensorTypeParamWindow sensorTypeParamWindow = new SensorTypeParamWindow();
            sensorTypeParamWindow.Setparam(m_SelectedSensor, false, this.m_SensorTypeMgr);
            sensorTypeParamWindow.Owner = this;
            sensorTypeParamWindow.ShowDialog();
            Init();
        }

        private void datagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection keeps the previous m_SelectedSensor, which the double-click
            // editor uses; when several types share factory and model, the last match wins.
            if (this.datagrid.SelectedItem == null) return;
            WpfSensorType wpfSensorType = this.datagrid.SelectedItem as WpfSensorType;
            foreach (var item in m_SensorTypes)
            {
                if (item.GetFactory() == wpfSensorType.Factory && item.GetModel() == wpfSensorType.Model)
                {
                    this.m_SelectedSensor = item;
                }
            }
        }

        /// <summary>
        /// Only empties the three lists; the window itself is not closed.
        /// </summary>
        public void Dispose()
        {
            this.m_SensorTypes.Clear();
            this.m_WpfSensorParams.Clear();
            this.m_SelectedSensors.Clear();
        }

        private void txtSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            string searckStr = txtSearch.Text;
            var lstSearchSensors = this.m_SensorTypeMgr.SearchSensor(searckStr);
            // An empty search result clears the grid.
            this.m_SensorTypes = lstSearchSensors ?? new List<SensorType>();
            this.ResetLstSensorTypeParam(this.m_SensorTypes);
            // Detaching after each search means LostFocus triggers at most one search per focus
            // gain.
            RemoveTxtSearchEvent();
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                txtSearch_LostFocus(null, null);
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.txtSearch_LostFocus(null, null);
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every text change starts a new search at once.
            this.txtSearch_LostFocus(null, null);
        }

        private void txtSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            AddTxtSearchEvent();
        }

        private void AddTxtSearchEvent()
        {
            // Removing first keeps at most one LostFocus subscription from this path each time
            // focus is regained.
            RemoveTxtSearchEvent();
            this.txtSearch.LostFocus += txtSearch_LostFocus;
        }

        private void RemoveTxtSearchEvent()
        {
            this.txtSearch.LostFocus -= txtSearch_LostFocus;
        }
    }
}
