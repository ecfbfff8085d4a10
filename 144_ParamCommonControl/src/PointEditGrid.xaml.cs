/*
 * Edits a list of SpectrumSignal points in the dgOMA grid. InitDataGrid copies the points into
 * SpectrumSignals, subscribes each point's own handler to its PropertyChanged and binds the grid
 * through a ListCollectionView, which IncreaseTestNo also reads; Dispose reverses the
 * subscriptions and unbinds. A preview mouse handler makes a single click on a selected row start
 * editing the direction or coordinate combo box, and the TargetUpdated handlers then copy the
 * chosen value to the other selected rows. The test number column swaps a text block for a text
 * box inside a grid, and OutPutSignalEnable is a multi-binding converter that ANDs two flags.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Common;
using ZalneBex;
using ObdeVio;

namespace ParamCommonControl
{
    /// <summary>
    /// PointEditGrid.xaml 的交互逻辑
    /// </summary>
    public partial class PointEditGrid : UserControl
    {
        #region 变量
        /// <summary>
        /// Assigned only by InitDataGrid; IncreaseTestNo needs it set first.
        /// </summary>
        ListCollectionView omaListView;
        /// <summary>
        /// Own copy of the points passed to InitDataGrid, so clearing it does not touch the
        /// caller's list.
        /// </summary>
        List<SpectrumSignal> SpectrumSignals = new List<SpectrumSignal>();
        #endregion

 
        #region 构造函数
        public PointEditGrid()
        {
            this.InitializeComponent();
            this.dgOMA.PreviewMouseLeftButtonDown += dgOMA_PreviewMouseLeftButtonDown;
        }
        #endregion

 
        #region 公共方法
        /// <summary>
        /// A null or empty list still rebinds the grid, to an empty view.
        /// </summary>
        public void InitDataGrid(List<SpectrumSignal> lstSpectrumSignal)
        {
            SpectrumSignals.Clear();
            // 注册属性改变监听
            if (lstSpectrumSignal != null && lstSpectrumSignal.Count > 0)
            {
                foreach (SpectrumSignal item in lstSpectrumSignal)
                {
                    SpectrumSignals.Add(item);
                    // Each point handles its own change events; Dispose removes the same handler,
                    // so each subscription made here needs Dispose to undo it.
                    item.PropertyChanged += item.PropertyChangedHandler;
                }
            }

            omaListView = new ListCollectionView(SpectrumSignals);
            dgOMA.ItemsSource = omaListView;
        }

        /// <summary>
        /// 递增测试点的号码 
        /// </summary>
        public void IncreaseTestNo()
        {
            // Passes the whole source collection and the view's current item; the numbering rule
            // itself lives in SpectrumSignal.IncreaseTestNo.
            SpectrumSignal.IncreaseTestNo(omaListView.SourceCollection, omaListView.CurrentItem);
        }


        /// <summary>
        /// 重新为信息源设置测试号，测试号从1开始编号
        /// </summary>
        /// <param name="measureNo"></param>
        public void SetMeasureNo(int measureNo)
        {
            // Every point gets the same measure number through its SelectedSignal.
            foreach (SpectrumSignal item in SpectrumSignals)
            {
                item.SelectedSignal.SetMeasureNo(measureNo);
            }
        }


        #endregion

 
        #region 事件处理

        private void dgOMA_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Finds the cell and row around the clicked element by walking up the visual tree.
            DataGridCell selectedCell = VisualTreeTool.GetParentObject<DataGridCell>(e.OriginalSource as DependencyObject);

            // By operator precedence the test below reads (row found and not selected) or no cell,
            // so a click on an unselected row or outside any cell returns and the grid handles it
            // normally, for example by selecting that row.
            DataGridRow parentRow = VisualTreeTool.GetParentObject<DataGridRow>(e.OriginalSource as DependencyObject);

            // 如果选中的不是当前行或找不到包含实际位置的单元格，则不处理
            if (parentRow != null && !parentRow.IsSelected || selectedCell == null)
            {
                return;
            }

            //结束编辑
            foreach (object item in dgOMA.Items)
            {
                // Ends editing in every other cell of every row before the clicked cell is
                // considered, so other cells leave edit mode.
                DataGridRow tmpRow = (DataGridRow)dgOMA.ItemContainerGenerator.ContainerFromItem(item);

                List<DataGridCell> tmpCells = VisualTreeTool.GetChildObjects<DataGridCell>(tmpRow);
                foreach (DataGridCell tmpCell in tmpCells)
                {
                    if (tmpCell != selectedCell && tmpCell.IsEditing)
                    {
                        tmpCell.IsEditing = false;
                    }
                }
            }

            // Only template columns whose TextBlock is bound to Direction.Value or
            // Coordinate.Value are switched into edit mode here; other cells keep the grid's
            // default behavior.
            if (selectedCell.Column is DataGridTemplateColumn)
            {
                TextBlock tB = VisualTreeTool.GetChildObject<TextBlock>(selectedCell);

                if (tB != null)
                {
                    Binding binding = BindingOperations.GetBinding(tB, TextBlock.TextProperty);

                    if (binding != null && binding.Path != null)
                    {
                        if (binding.Path.Path.Equals("Direction.Value"))
                        {
                            if (!selectedCell.IsEditing)
                            {
                                // Removing before adding keeps repeated clicks from attaching the
                                // handler more than once to the same cell.
                                selectedCell.TargetUpdated -= DirectionValueCell_TargetUpdated;

                                selectedCell.TargetUpdated += DirectionValueCell_TargetUpdated;
                                selectedCell.IsEditing = true;
                                // Marking the click handled stops the grid's own mouse handling,
                                // so the existing multi-row selection survives and the edit opens
                                // on the first click.
                                e.Handled = true;
                                return;
                            }
                        }
                        else if (binding.Path.Path.Equals("Coordinate.Value"))
                        {
                            if (!selectedCell.IsEditing)
                            {
                                selectedCell.TargetUpdated -= CoordinateValueCell_TargetUpdated;

                                selectedCell.TargetUpdated += CoordinateValueCell_TargetUpdated;
                                selectedCell.IsEditing = true;
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When a row's direction combo box updates, copies the chosen direction to every selected
        /// row that has the same Coordinate as the edited row. Example: with rows A and B on
        /// coordinate 1 and C on coordinate 2 all selected, changing A updates A and B but leaves
        /// C.
        /// </summary>
        private void DirectionValueCell_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            ComboBox tmpComBoxDirection = e.TargetObject as ComboBox;

            DataGridRow parentRow = tmpComBoxDirection.GetParentElement<DataGridRow>();


            if (tmpComBoxDirection != null && tmpComBoxDirection.SelectedValue != null
                && parentRow != null && parentRow.Item != null && parentRow.Item is SpectrumSignal)
            {
                KeyValue tmpDirection = (KeyValue)tmpComBoxDirection.SelectedValue;

                // 获取修改行的相应端口号
                KeyValue tmpCoordinate = ((SpectrumSignal)parentRow.Item).Coordinate;
                foreach (object tmpRow in this.dgOMA.SelectedItems)
                {
                    SpectrumSignal tmpSpectrumSignal = tmpRow as SpectrumSignal;
                    if (tmpSpectrumSignal != null && tmpSpectrumSignal.Coordinate.Equals(tmpCoordinate))
                    {
                        // Assigns only when the value differs, so rows that already match get no
                        // setter call.
                        if (!tmpSpectrumSignal.Direction.Equals(tmpDirection))
                        {
                            tmpSpectrumSignal.Direction = tmpDirection;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Copies the chosen coordinate to every selected row, without the coordinate filter used
        /// for direction.
        /// </summary>
        private void CoordinateValueCell_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            ComboBox tmpComBoxCoordinate = e.TargetObject as ComboBox;

            if (tmpComBoxCoordinate != null && tmpComBoxCoordinate.SelectedValue != null)
            {
                KeyValue tmpCoordinate = (KeyValue)tmpComBoxCoordinate.SelectedValue;
                foreach (object tmpRow in this.dgOMA.SelectedItems)
                {
                    SpectrumSignal tmpSpectrumSignal = tmpRow as SpectrumSignal;
                    if (tmpSpectrumSignal != null)
                    {
                        if (!tmpSpectrumSignal.Coordinate.Equals(tmpCoordinate))
                        {
                            tmpSpectrumSignal.Coordinate = tmpCoordinate;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The test number cell is a Grid whose child 0 is the display TextBlock and child 1 the
        /// edit TextBox; a click swaps them.
        /// </summary>
        private void TestNumber_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null || textBlock.Parent == null)
            {
                return;
            }

            Grid parent = textBlock.Parent as Grid;

            textBlock.Visibility = Visibility.Collapsed;
            parent.Children[1].Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Swaps back to the TextBlock and commits the text: empty, non-numeric or negative input
        /// restores the current TestNumber, so "-3" or "abc" revert, while "7" sets 7 if it
        /// differs.
        /// </summary>
        private void TestNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null || textBox.DataContext == null || textBox.Parent == null)
            {
                return;
            }

            Grid parent = textBox.Parent as Grid;

            textBox.Visibility = Visibility.Collapsed;
            parent.Children[0].Visibility = Visibility.Visible;

            SpectrumSignal spectrumSignal = textBox.DataContext as SpectrumSignal;
            string strTestNumber = textBox.Text;
            if (string.IsNullOrEmpty(strTestNumber))
            {
                textBox.Text = spectrumSignal.TestNumber.ToString();
                return;
            }

            int testNumber = 0;
            if (int.TryParse(strTestNumber, out testNumber) && testNumber >= 0)
            {
                if (spectrumSignal.TestNumber != testNumber)
                {
                    spectrumSignal.TestNumber = testNumber;
                }
            }
            else
            {
                textBox.Text = spectrumSignal.TestNumber.ToString();
            }
        }

        /// <summary>
        /// Enter commits through the same path as losing focus, with null event args that are not
        /// read there.
        /// </summary>
        private void TestNumber_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TestNumber_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// Undoes InitDataGrid: removes the handler attached to each point, empties the list,
        /// unbinds the grid and detaches the mouse handler.
        /// </summary>
        public void Dispose()
        {
            // 注销事件
            for (int i = 0; i < SpectrumSignals.Count; i++)
            {
                SpectrumSignals[i].PropertyChanged -= SpectrumSignals[i].PropertyChangedHandler;
            }
            SpectrumSignals.Clear();
            dgOMA.ItemsSource = null;
            this.dgOMA.PreviewMouseLeftButtonDown -= dgOMA_PreviewMouseLeftButtonDown;
        }
    }

    #region 新端口编辑方式中使用的转换器
    /// <summary>
    /// 判断输出口是否能够使用的转换器
    /// </summary>
    internal class OutPutSignalEnable : IMultiValueConverter
    {
        /// <summary>
        /// Returns true only when values has the length Constant.LENGTH2 and the entries at INDEX0
        /// and INDEX1 are both bools that are true; any other shape or combination gives false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            bool targetValue = false;
            if (values != null && values.Length == ObdeVio.Constant.LENGTH2
                && values[ObdeVio.Constant.INDEX0] is bool
                && values[ObdeVio.Constant.INDEX1] is bool)
            {
                bool cmdOutput = (bool)values[ObdeVio.Constant.INDEX0];
                bool paramSeting = (bool)values[ObdeVio.Constant.INDEX1];
                if (cmdOutput)
                {
                    if (paramSeting)
                    {
                        targetValue = true;
                    }
                }
                else
                {
                    targetValue = false;
                }
            }

            return targetValue;
        }

        /// <summary>
        /// The converter is one-way; binding back throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion
}
