/*
 * Edits a shared collection of act-parameter rows and a relation string in a dialog. SetParam must
 * be called before the window is shown: it keeps references to the caller's WPFActJudgementParam
 * and its row collection, binds the grid to that same collection and snapshots a clone of every
 * row. Cell handlers write each edit straight into the bound row, so changes are live. OK stores
 * only the relation text, while Cancel replaces every row with a clone from the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// ActJudgementWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ActJudgementWindow : DHWindow
    {
        /// <summary>
        /// Same collection instance as the caller's m_ObsWPFActParam, so edits and Cancel's
        /// replacements show up in the caller's object.
        /// </summary>
        private ObservableCollection<WPFActParam> m_ObsWPFActParam;
        private WPFActJudgementParam m_WPFActJudgementParam;
        protected IMainController m_MainController;
        private Algorithm.AnalysisTime m_AnalysisTime;
        /// <summary>
        /// Clones of the rows as they were when the dialog opened; the only source Cancel restores
        /// from.
        /// </summary>
        private List<WPFActParam> m_TempLstParam = new List<WPFActParam>();

        public ActJudgementWindow()
        {
            InitializeComponent();
        }

        public void SetParam(IMainController maincontroller, Algorithm.AnalysisTime analysisTime, WPFActJudgementParam wpfActJudgementParam)
        {
            m_MainController = maincontroller;
            m_AnalysisTime = analysisTime;
            m_WPFActJudgementParam = wpfActJudgementParam;
            m_ObsWPFActParam = wpfActJudgementParam.m_ObsWPFActParam;
            
            InitUI();
        }

        private void InitUI()
        {
            dataGrid.ItemsSource = m_ObsWPFActParam;
            cbRelation.Text = m_WPFActJudgementParam.ActRelation;
            DataContext = m_WPFActJudgementParam;
            // Cloning instead of copying references keeps the snapshot unchanged while the
            // handlers mutate the live rows.
            foreach (WPFActParam param in m_ObsWPFActParam)
            {
                m_TempLstParam.Add(param.Clone());
            }    
        }

        private void WPFSelectSignal_DropDownOpened(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox == null || comboBox.DataContext == null)
            {
                return;
            }

            var wpfParam = comboBox.DataContext as WPFActParam;

            var selectSignal = wpfParam.WPFSelectSignal; //当前控件选择中的信号

            var source = new List<Algorithm.Signal>();
            // The row's own signal goes first so it stays selectable. A signal named "None" or
            // with an empty name is not repeated here, because a fresh "None" entry is added at
            // the end.
            if (selectSignal != null && selectSignal.GetName() != "None" && selectSignal.GetName() != "")
            {
                source.Add(selectSignal);
            }

            var allselectSignal = new List<Algorithm.Signal>();
            foreach (var param in m_ObsWPFActParam)
            {
                allselectSignal.Add(param.WPFSelectSignal);
            }


            // Signals already chosen by any row are left out, so two rows cannot pick the same
            // one. Example: with rows holding A and B, the drop-down of the A row lists A, then
            // every queried signal except A and B, then None.
            foreach (var r in GetAllSignal())
            {
                if (r != null && !allselectSignal.Contains(r))
                {
                    source.Add(r);
                }
            }
            
            // A new "None" signal is built on every open; choosing it stores this object, so the
            // row's signal is non-null but named "None".
            Algorithm.Signal NONEsignal = new Algorithm.Signal() ;
            NONEsignal.ChangeSignalName("None");
            source.Add(NONEsignal);

            comboBox.ItemsSource = source;
        }

        private List<Algorithm.Signal> GetAllSignal()
        {
            List<int> types = new List<int>();
            types.Add(32);
            types.Add(174);

            List<Algorithm.Signal> signals = new List<Algorithm.Signal>();
            // Asks the main controller's online query for signals of types 32 and 174, filling the
            // list passed by reference.
            m_MainController.GetOnlineQuery().FindSignal(types, ref signals, true, false);

            return signals;
        }


        private void WPFSelectSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox == null || comboBox.DataContext == null)
            {
                return;
            }

            var wpfParam = comboBox.DataContext as WPFActParam;
            // A selected item that is not a Signal sets the row's signal to null.
            wpfParam.WPFSelectSignal = comboBox.SelectedItem as Algorithm.Signal;
        }

        private void WPFErrorNumericBox_ValueChanged(object sender, RoutedEventArgs e)
        {
            FenbeVel.NumericBox numericBox = sender as FenbeVel.NumericBox;
            if (numericBox == null || numericBox.DataContext == null)
            {
                return;
            }

            var wpfParam = numericBox.DataContext as WPFActParam;
            wpfParam.WPFError = (float)numericBox.Value;
        }

        private void WPFValueNumericBox_ValueChanged(object sender, RoutedEventArgs e)
        {
            FenbeVel.NumericBox numericBox = sender as FenbeVel.NumericBox;
            if (numericBox == null || numericBox.DataContext == null)
            {
                return;
            }

            var wpfParam = numericBox.DataContext as WPFActParam;
            wpfParam.WPFValue = (float)numericBox.Value;
        }

        private void cbRelation_DropDownOpened(object sender, EventArgs e)
        {
            cbItem1.Visibility = System.Windows.Visibility.Visible;
            cbItem2.Visibility = System.Windows.Visibility.Visible;
            // Expects at least two rows. Both items are made visible first so an earlier collapse
            // does not persist; then item 1 is hidden when the first row has no signal, and item 2
            // when the second row has none.
            if (m_ObsWPFActParam[0].WPFSelectSignal == null)
            {
                cbItem1.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (m_ObsWPFActParam[1].WPFSelectSignal == null)
            {
                cbItem2.Visibility = System.Windows.Visibility.Collapsed;
            }

        }

        private void WPFUnit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits the unit text the same way as leaving the box.
                WPFUnit_LostFocus(sender, e);
            }
        }

        private void WPFUnit_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null || textBox.DataContext == null)
            {
                return;
            }

            var param = textBox.DataContext as WPFActParam;
            if (param.WPFUnit != textBox.Text)
            {
                param.WPFUnit = textBox.Text;
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Row edits are already in the shared rows, so only the relation needs copying here;
            // the selected item must be a ComboBoxItem, whose content text becomes ActRelation.
            m_WPFActJudgementParam.ActRelation = (cbRelation.SelectedItem as System.Windows.Controls.ComboBoxItem).Content.ToString();
            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Each slot gets a fresh clone so the snapshot stays reusable; nothing is restored if
            // the row count no longer matches the snapshot.
            if (m_TempLstParam.Count == m_ObsWPFActParam.Count)
            {
                for (int i = 0; i < m_ObsWPFActParam.Count; i++)
                {
                    m_ObsWPFActParam[i] = m_TempLstParam[i].Clone();
                }
            }
            Close();
        }

        private void dataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching the grid from the shared collection stops it tracking changes once the
            // window is unloaded.
            dataGrid.ItemsSource = null;
        }
    }
}
