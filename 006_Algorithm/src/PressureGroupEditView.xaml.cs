/*
 * Code-behind for a group edit view bound to a PressureDataProxy. Its buttons add or delete groups
 * through the proxy, the output button raises an owner-supplied callback, and a multi-cell grid
 * selection is walked so that one cell is read and the others are written.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenbeVel;
namespace Algorithm
{
    public partial class PressureGroupEditView : UserControl
    {
        public Action ClickOutputItems;

        public PressureGroupEditView()
        {
            InitializeComponent();
        }

        internal PressureDataProxy PDProxy
        {
            get { return DataContext as PressureDataProxy; }
        }

        private void NewGroup_Click(object sender, RoutedEventArgs e)
        {
            PDProxy.NewGroup();
        }

        private void DelGroup_Click(object sender, RoutedEventArgs e)
        {
            PDProxy.DeleteCurrentGroup();
        }

        //输出按钮
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (ClickOutputItems != null)
            {
                ClickOutputItems();
            }
        }

        //编组面元编辑表 多选相同设置
        private void DataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            var dg = sender as DataGrid;
            // A selection of fewer than two cells is ignored.
            if (dg == null
                || dg.SelectedCells.Count < 2) return;

            // NaN marks that no value has been read yet. The first cell with a string column
            // header and an SPAlgorithmEdit row supplies the value through GetValue, and every
            // later such cell receives it through SetValue. If GetValue returned NaN, the next
            // cell would be read instead of written.
            double value = double.NaN;
            for (int i = 0; i < dg.SelectedCells.Count; i++)
            {
                var info = dg.SelectedCells[i];

                var name = info.Column == null ? null : info.Column.Header as string;

                //面元编辑对象，DataGrid行对应的对象
                var algoEdit = info.Item as SPAlgorithmEdit;
                if (!string.IsNullOrEmpty(name) && algoEdit != null)
                {
                    if (double.IsNaN(value))
                    {
                        value = GetValue(algoEdit, name);
                    }
                    else
                    {
                        SetValue(algoEdit, name, value);
                    }
                }
            }
        }

        //获得面元值
        private double GetValue(SPAlgorithmEdit algoEdit, string header)
        {
            return 0;
        }

        //设置面元值
        private void SetValue(SPAlgorithmEdit algoEdit, string header, double value)
        {
        }
    }
}
