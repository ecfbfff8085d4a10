/*
 * Shows one selection row per direction and reports which rows currently hold a selected signal.
 * SetParam rebuilds the rows from two parallel lists, one of selected signals and one of header
 * text ids, and gives every row the same list of candidates. Each row's property changes are
 * routed to one handler, which raises SelectionChanged when a row's SelectSignal changes.
 * ClearWpfSignals detaches that handler before the rows are removed, and both SetParam and Dispose
 * go through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Algorithm.ThreeDirection
{
    /// <summary>
    /// SignalSelect.xaml 的交互逻辑
    /// </summary>
    public partial class SignalSelect : UserControl
    {
        #region propertys

        /// <summary>
        /// Raised after any row's SelectSignal changes, and passes only the rows whose SelectSignal
        /// is not null.
        /// </summary>
        public event Action<List<WpfSignal>> SelectionChanged;

        /// <summary>
        /// Bound as the items control's ItemsSource, so adding or clearing rows here updates the
        /// displayed rows.
        /// </summary>
        private ObservableCollection<WpfSignal> WpfSignals;

        #endregion

        #region constructor

        public SignalSelect()
        {
            InitializeComponent();

            WpfSignals = new ObservableCollection<WpfSignal>();
            m_SignalItemsControl.ItemsSource = WpfSignals;
        }

        #endregion

        #region functions
        /// <summary>
        /// 把信号传入进来
        /// </summary>
        public void SetParam(List<Signal> lstSelectSignal, List<Signal> selSignals, List<int> selHeaders)
        {
            // Clearing runs before validation, so invalid input leaves the control empty instead
            // of still showing the previous rows.
            ClearWpfSignals();

            // The two lists are parallel, so an empty list, a null list or a count mismatch builds
            // no rows.
            if (selSignals == null || selSignals.Count == 0 || selHeaders == null || selHeaders.Count == 0 || selSignals.Count != selHeaders.Count)
            {
                return;
            }

            int count = selSignals.Count;
            for (int i = 0; i < count; i++)
            {
                var item = new WpfSignal();
                // The index is cast straight to DirectionEnum, so three pairs give direction
                // values 0, 1 and 2.
                item.m_Direction = (DirectionEnum)i;
                item.SelectSignal = selSignals[i];
                item.Header = ObdeVio.MultiLanguage.GetText(selHeaders[i]);

                // Every row holds a reference to the same candidate list.
                item.SelectSignals = lstSelectSignal;
                item.PropertyChanged += wpfSignal_PropertyChanged;

                WpfSignals.Add(item);
            }
        }

        void wpfSignal_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectSignal":
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(GetSelectSignals());
                    }

                    break;
                default:
                    // Changes to any other property are ignored.
                    return;
            }
        }

        /// <summary>
        /// 获取已经选择的信号
        /// </summary>
        private List<WpfSignal> GetSelectSignals()
        {
            List<WpfSignal> result = new List<WpfSignal>();
            foreach (var item in WpfSignals)
            {
                if (item.SelectSignal != null)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        private void ClearWpfSignals()
        {
            foreach (var item in WpfSignals)
            {
                // Detaching first means rows that are removed can no longer raise SelectionChanged
                // through this control.
                item.PropertyChanged -= wpfSignal_PropertyChanged;
            }

            WpfSignals.Clear();
        }
        #endregion

        public void Dispose()
        {
            ClearWpfSignals();
        }


    }
}
