/*
 * Edits the trigger-signal rows and two selector indexes of a WPFIOSignalParam in a dialog.
 * SetParam binds the grid directly to the caller's m_ListWPFTrigSignalParam, so adding, deleting
 * and editing rows change the caller's collection at once. Each signal drop-down is rebuilt on
 * open from an online query, minus the signals already used. Choosing a signal switches the row
 * between a list-picked value and a numeric value according to its type. OK copies the relation
 * and output-value indexes back, and both OK and Cancel drop rows that never got a signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// AddIOParamWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddIOParamWindow : DHWindow
    {
        /// <summary>
        /// The caller's collection itself, not a copy.
        /// </summary>
        private ObservableCollection<WPFTrigSignalParam> m_ObsWPFIOParam;
        private WPFIOSignalParam m_WPFIOWorkSetParam;
        private Common.IMainController m_MainController;

        public AddIOParamWindow()
        {
            InitializeComponent();
        }

        public void SetParam(Common.IMainController maincontroller ,WPFIOSignalParam wpfIOWorkSetParam)
        {
            m_MainController = maincontroller;
            m_WPFIOWorkSetParam = wpfIOWorkSetParam;
            m_ObsWPFIOParam = wpfIOWorkSetParam.m_ListWPFTrigSignalParam;

            InitUI();
        }

        private void InitUI()
        {
            dataGrid.ItemsSource = m_ObsWPFIOParam;
            // Both combo boxes are positioned by index, so nRelation and OutValue must follow the
            // order of their items.
            cbRelation.SelectedIndex = m_WPFIOWorkSetParam.nRelation;
            cbOutValue.SelectedIndex = m_WPFIOWorkSetParam.OutValue;
        }

        private void btnAddSignal_Click(object sender, RoutedEventArgs e)
        {
            // Only the newest row is checked: another row can be added once the last one has a
            // signal.
            if (m_ObsWPFIOParam.Count > 0 && m_ObsWPFIOParam[m_ObsWPFIOParam.Count - 1].SelectSignal == null)
            {
                MessageBox.Show("当前存在未选中信号的项，再进行添加");
                return;
            }
            WPFTrigSignalParam wpfParam = new WPFTrigSignalParam();
            m_ObsWPFIOParam.Add(wpfParam);
        }

        private void btnDelSignal_Click(object sender, RoutedEventArgs e)
        {
            WPFTrigSignalParam wpfParam = dataGrid.SelectedItem as WPFTrigSignalParam;
            if (wpfParam == null)
            {
                return;
            }

            m_ObsWPFIOParam.Remove(wpfParam);
        }

        private void comSelectedSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox == null || comboBox.DataContext == null)
            {
                return;
            }

            var wpfParam = comboBox.DataContext as WPFTrigSignalParam;
            wpfParam.SelectSignal = comboBox.SelectedItem as Algorithm.Signal;
            // A type 55 signal takes its value from the selection list, starting at 0; any other
            // signal, or none, shows the numeric box and starts at 2.5. Only the matching
            // visibility flag is set here.
            if (wpfParam.SelectSignal != null && wpfParam.SelectSignal.GetSignalType() == 55)
            {
                wpfParam.WPFSelectValueVisible = System.Windows.Visibility.Visible;
                wpfParam.WPFValue = 0.0f;
            }
            else
            {
                wpfParam.WPFValueVisible = System.Windows.Visibility.Visible;
                wpfParam.WPFValue = 2.5f;
            }
            

        }

        private void comSelectedSignal_DropDownOpened(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox == null || comboBox.DataContext == null)
            {
                return;
            }
            var wpfParam = comboBox.DataContext as WPFTrigSignalParam;

            var selectSignal = wpfParam.SelectSignal;
            var source = new List<Algorithm.Signal>();
            // The current signal leads the list so the row can keep it; the signals of all other
            // rows are excluded below.
            if (selectSignal != null)
            {
                source.Add(selectSignal);
            }

            var allSelectSignal = new List<Algorithm.Signal>();
            foreach (var t in m_ObsWPFIOParam)
            {
                allSelectSignal.Add(t.SelectSignal);
            }
            foreach (var r in GetAllSelectSignal())
            {
                if (r != null && !allSelectSignal.Contains(r))
                {
                    source.Add(r);
                }
            }
            comboBox.ItemsSource = source;
        }

        private List<Algorithm.Signal> GetAllSelectSignal()
        {
            List<Algorithm.Signal> lstSig = new List<Algorithm.Signal>();
            List<int> lstType = new List<int>();
            lstType.Add(1);
            lstType.Add(55);
            lstType.Add(32);
            lstType.Add(174);
            m_MainController.GetOnlineQuery().FindSignal(lstType, ref lstSig, true, false);
            // Walks backwards so a removal does not shift the indexes still to be visited. Type 55
            // signals whose IsOutSignal returns true are dropped, so only the non-output ones of
            // that type remain.
            for (int i = lstSig.Count - 1; i >= 0; i--)
            {
                if (lstSig[i].GetSignalType() == 55)
                {
                    Algorithm.IOBaseSignal baseSig = lstSig[i] as Algorithm.IOBaseSignal;
                    if (baseSig.IsOutSignal())
                    {
                        lstSig.Remove(lstSig[i]);
                    }
                }
            }
            return lstSig;
        }

        private void dataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches the grid from the caller's collection once it is unloaded.
            dataGrid.ItemsSource = null;
        }

        private void nbValue_ValueChanged(object sender, RoutedEventArgs e)
        {

            FenbeVel.NumericBox numericBox = sender as FenbeVel.NumericBox;
            if (numericBox == null || numericBox.DataContext == null)
            {
                return;
            }

            var wpfParam = numericBox.DataContext as WPFTrigSignalParam;
            // The numeric box drives only non-55 signals and the selection list only type 55, so
            // the two editors never overwrite each other; the row must already have a signal.
            if (wpfParam.SelectSignal.GetSignalType() != 55)
                wpfParam.WPFValue = (float)numericBox.Value;
        }

        private void cbValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null || comboBox.DataContext == null)
            {
                return;
            }

            var wpfParam = comboBox.DataContext as WPFTrigSignalParam;
            if (wpfParam.SelectSignal.GetSignalType() == 55)
                wpfParam.WPFValue = comboBox.SelectedIndex;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            m_WPFIOWorkSetParam.nRelation = cbRelation.SelectedIndex;
            m_WPFIOWorkSetParam.OutValue = cbOutValue.SelectedIndex;
            RemoveNull();
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves nRelation and OutValue untouched, but rows added, deleted or edited
            // stay in the caller's collection; only rows without a signal are removed.
            RemoveNull();
            Close();
        }

        //清除掉空的控件，免得传到控件上时遇到空而报错
        private void RemoveNull()
        {
            // Backwards iteration keeps the remaining indexes valid while rows are removed.
            for (int i = m_ObsWPFIOParam.Count - 1; i >= 0; i--)
            {                
                if (m_ObsWPFIOParam[i].SelectSignal == null)
                {
                    m_ObsWPFIOParam.Remove(m_ObsWPFIOParam[i]);
                }
            }
        }
    }
}
