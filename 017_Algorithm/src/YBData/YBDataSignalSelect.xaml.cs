/*
 * A WPF user control that lists one selectable row per channel and reports the user's choices.
 * SetParam rebuilds the bound ObservableCollection and wires each row's PropertyChanged handler.
 * When a row's SelectSignal or IsAvg changes, SelectionChanged is raised with every row that
 * currently has a signal selected. ClearWpfYBDataSignals detaches those handlers before emptying
 * the list, and both SetParam and Dispose go through it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace Algorithm.YBData
{
    public partial class YBDataSignalSelect : UserControl
    {
        public YBDataSignalSelect()
        {
            InitializeComponent();
            WpfYBDataSignals = new ObservableCollection<WpfYBDataSignal>();
            m_SignalItemsControl.ItemsSource = WpfYBDataSignals;
        }

        //信道数据
        private ObservableCollection<WpfYBDataSignal> WpfYBDataSignals;

        public event Action<List<WpfYBDataSignal>> SelectionChanged;

        /// <summary>
        /// 设置可用信道数据
        /// </summary>
        /// <param name="lstSelectSignal"></param> 可用信道
        /// <param name="selSignals"></param> 对应可用信道时域数据对象
        /// <param name="selHeaders"></param> 序列名称
        /// <param name="lstAve"></param> 闭值（+1，-1）
        public void SetParam(List<Signal> lstSelectSignal, List<Signal> selSignals, List<int> selHeaders, List<int> lstAve)
        {
            //先清除之前的WpfSignal信道
            ClearWpfYBDataSignals();
            // Empty or mismatched signal and header lists leave the control empty; lstAve is not
            // checked and must have at least selSignals.Count entries.
            if (selSignals == null || selSignals.Count == 0 || selHeaders == null || selHeaders.Count == 0 || selSignals.Count != selHeaders.Count)
            {
                return;
            }

            int count = selSignals.Count;
            for (int counter = 0; counter < count; counter++)
            {
                var wpfSignal = new WpfYBDataSignal();
                // A zero entry in lstAve marks the row as averaged; any other value, such as 1 or
                // -1, clears IsAvg.
                wpfSignal.IsAvg = (lstAve[counter] == 0);
                wpfSignal.SelectSignal = selSignals[counter];
                wpfSignal.Header = ObdeVio.MultiLanguage.GetText(selHeaders[counter]);
                // Every row shares the same list of choosable signals.
                wpfSignal.SelectSignals = lstSelectSignal;
                wpfSignal.PropertyChanged += wpfSignal_PropertyChanged;
                WpfYBDataSignals.Add(wpfSignal);
            }
        }

        //选择改变时执行
        private void wpfSignal_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string name = e.PropertyName;
            if ((name == "SelectSignal") || (name == "IsAvg"))
            {
                if (SelectionChanged != null)
                    SelectionChanged(GetSelectSignals());
            }
        }


        //获取选中数据
        private List<WpfYBDataSignal> GetSelectSignals()
        {
            List<WpfYBDataSignal> lst = new List<WpfYBDataSignal>();
            foreach (var item in WpfYBDataSignals)
            {
                // Rows with no signal chosen are left out of the reported selection.
                if (item.SelectSignal != null)
                {
                    lst.Add(item);
                }
            }

            return lst;
        }

        //摧毁控件
        private void ClearWpfYBDataSignals()
        {
            // Unsubscribing first keeps removed rows from raising SelectionChanged after they
            // leave the list.
            foreach (var con in WpfYBDataSignals)
            {
                con.PropertyChanged -= wpfSignal_PropertyChanged;
            }

            WpfYBDataSignals.Clear();
        }

        //停止的时候摧毁控件
        public void Dispose()
        {
            ClearWpfYBDataSignals();
        }

    }
}
