/*
 * Shows one selectable signal row per status-line direction and reports the choice to listeners.
 * SetParam rebuilds the bound ObservableCollection and subscribes to each row's PropertyChanged.
 * When a row's SelectSignal changes, SelectionChanged fires with every row whose SelectSignal is
 * non-null. ClearWpfSignals, used by SetParam and Dispose, unsubscribes before clearing so
 * discarded rows raise no more events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Algorithm.StatusLine
{
    /// <summary>
    /// StatusLineSignalSelect.xaml 的交互逻辑
    /// </summary>
    public partial class StatusLineSignalSelect : UserControl
    {
        public event Action<List<WpfSignal>> SelectionChanged;

        private ObservableCollection<WpfSignal> WpfSignals;

        public StatusLineSignalSelect()
        {
            InitializeComponent();

            WpfSignals = new ObservableCollection<WpfSignal>();
            // Binding once means later Add and Clear calls refresh the items control without
            // rebinding.
            m_SignalItemsControl.ItemsSource = WpfSignals;
        }  

        #region -- SetParam --
        /// <summary>
        /// 设置状态线参数
        /// </summary>
        public void SetParam(List<Signal> lstSelectSignal, List<Signal> selSignals, List<int> selHeaders)//selSignals,selHeaders顺序和方向一致
        {
            // Clearing first leaves the control empty on invalid input instead of showing the
            // previous rows.
            this.ClearWpfSignals();
            if (selSignals == null || selSignals.Count == 0
                || selHeaders == null || selHeaders.Count == 0
                || selSignals.Count != selHeaders.Count)
            {
                return;
            }

            for (int i = 0, count = selSignals.Count; i < count; i++)
            {
                WpfSignal wpfsignal = new WpfSignal();
                // The direction is the list index cast to the enum, so selSignals[0] gets enum
                // value 0, selSignals[1] value 1, and so on. List order must follow the enum.
                wpfsignal.m_Direction = (StatusLineDirectionEnum)i;
                wpfsignal.SelectSignal = selSignals[i];
                wpfsignal.Header = ObdeVio.MultiLanguage.GetText(selHeaders[i]);
                // Every row shares the same candidate list instance.
                wpfsignal.SelectSignals = lstSelectSignal;
                wpfsignal.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(wpfSignal_PropertyChanged);
                this.WpfSignals.Add(wpfsignal);
            }
        }

        void wpfSignal_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            string propertyname = e.PropertyName;
            switch (propertyname)
            {
                case "SelectSignal":
                    if (this.SelectionChanged != null)
                    {
                        this.SelectionChanged(this.GetSelectSignals());
                    }
                    break;
            }
        }

        private List<WpfSignal> GetSelectSignals()
        {
            List<WpfSignal> result = new List<WpfSignal>();
            foreach (WpfSignal item in this.WpfSignals)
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
            foreach (WpfSignal singnal in this.WpfSignals)
            {
                // A new delegate for the same instance method matches the stored one, so this
                // removal works.
                singnal.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(wpfSignal_PropertyChanged);
            }
            this.WpfSignals.Clear();
        }
        #endregion

        #region Dispose

        public void Dispose()
        {
            this.ClearWpfSignals();
        }

        #endregion
    }
}
