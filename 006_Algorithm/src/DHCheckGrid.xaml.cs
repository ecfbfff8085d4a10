/*
 * A WPF grid control that lays out a matrix of StrengMapChannel items as radio buttons, with "X"
 * column headers along row 0 and "Y" row headers down column 0. Setting RowCount or ColumnCount
 * adds or removes grid definitions and header buttons for the difference from the current count,
 * and then BuildContent fills any empty data cell that has a matching channel. Setting DataContent
 * builds nothing by itself, so it must be set before the counts for cells to appear. Checking a
 * cell reports its channel through SelectItemChanged, and Clear resets everything to the single
 * header row and column.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// 这个表格显示会用一个 Grid 并循环逐列逐行添加记录
    /// </summary>
    public partial class DHCheckGrid : UserControl
    {
        #region Property

        /// <summary>
        /// Only BuildContent reads this. When it is null, cells are skipped, and no header is
        /// affected.
        /// </summary>
        ObservableCollection<StrengMapChannel> dataContent;
        public ObservableCollection<StrengMapChannel> DataContent
        {
            set { if (dataContent != value) dataContent = value; }
            get { return dataContent; }
        }

        /// <summary>
        /// Called with the channel bound to whichever cell radio button becomes checked. The
        /// buttons share one parent panel, so checking one unchecks the others.
        /// </summary>
        public Action<StrengMapChannel> SelectItemChanged;

        int rowCount;
        /// <summary>
        /// 通过行数显示表格的行
        /// </summary>
        public int RowCount
        {
            set
            {
                // Equal values are ignored, so assigning the same count twice does not rebuild
                // anything.
                if (rowCount != value)
                {
                    // BuildRow runs before rowCount is updated because it uses the old value to
                    // work out how many rows to add or remove and how to number the new headers.
                    BuildRow(value);

                    rowCount = value;
                }
            }
            get { return rowCount; }
        }

        int columnCount;
        /// <summary>
        /// 通过列数显示表格的列
        /// </summary>
        public int ColumnCount
        {
            set
            {
                if (columnCount != value)
                {
                    // As with rows, BuildColumn relies on columnCount still holding the old count.
                    BuildColumn(value);

                    columnCount = value;
                }
            }
            get { return columnCount; }
        }

        #endregion Property

        #region Construction

        public DHCheckGrid()
        {
            InitializeComponent();
        }
        #endregion Construction

        #region Method

        public void Clear()
        {
            // The counts are zeroed directly, bypassing the setters. The next RowCount or
            // ColumnCount assignment then builds everything again from zero.
            columnCount = 0;
            rowCount = 0;
            dataContent = null;

            grdChannelInfo.Children.Clear();
            // Definition 0 is kept because it holds the header row and header column. Removing
            // from index 1 leaves only that one.
            if (grdChannelInfo.ColumnDefinitions.Count > 1)
                grdChannelInfo.ColumnDefinitions.RemoveRange(1, grdChannelInfo.ColumnDefinitions.Count - 1);

            if (grdChannelInfo.RowDefinitions.Count > 1)
                grdChannelInfo.RowDefinitions.RemoveRange(1, grdChannelInfo.RowDefinitions.Count - 1);
        }

        /// <summary>
        /// Rows use grid indices 1..n, because index 0 is the header row. Data row r maps to grid
        /// row r + 1.
        /// </summary>
        void BuildRow(int tempRowCount)
        {
            // For example, going from rowCount 2 to 4 gives changeValue 2. The loop then adds "Y3"
            // and "Y4" headers at grid rows 3 and 4.
            int changeValue = tempRowCount - rowCount;

            if (changeValue > 0)
            {
                // Before growing, existing row definitions past the header are set back to
                // enabled.
                for (int i = 1; i < grdChannelInfo.RowDefinitions.Count; i++)
                    grdChannelInfo.RowDefinitions[i].IsEnabled = true;

                for (int i = 1; i <= changeValue; i++)
                {
                    RowDefinition rowDef = new RowDefinition();
                    rowDef.Height = new GridLength(30);

                    grdChannelInfo.RowDefinitions.Add(rowDef);

                    Button button = new Button();
                    button.Style = (Style)FindResource("gridHeader");
                    button.Content = string.Format("Y{0}", rowCount + i);

                    grdChannelInfo.Children.Add(button);

                    // The header is placed at rowCount + i, which is the index of the definition
                    // just added, since old rows occupy 1..rowCount.
                    Grid.SetRow(button, rowCount + i);
                    Grid.SetColumn(button, 0);
                }
            }
            else if (changeValue < 0)
            {
                // Shrinking removes the trailing definitions and the elements placed in them. For
                // example, going from 5 to 3 removes indices 5 and 4.
                for (int i = 0; i < Math.Abs(changeValue); i++)
                {
                    grdChannelInfo.RowDefinitions.RemoveAt(rowCount - i);
                }
                // Anything placed below the new last row is dropped, headers and radio buttons
                // alike. ToList takes a snapshot first so the Children collection is not changed
                // while it is being enumerated.
                foreach (UIElement child in grdChannelInfo.Children.OfType<UIElement>().Where(x => Grid.GetRow(x) > tempRowCount).ToList())
                    grdChannelInfo.Children.Remove(child);
            }

            // This runs after both growing and shrinking. After a shrink it adds nothing new,
            // because existing cells are skipped by name.
            BuildContent();
        }

        /// <summary>
        /// Mirrors BuildRow for columns: data column c maps to grid column c + 1, and headers are
        /// labelled "X1", "X2", and so on.
        /// </summary>
        void BuildColumn(int tempColumnCount)
        {
            int changeValue = tempColumnCount - columnCount;

            if (changeValue > 0)
            {
                foreach (ColumnDefinition columnDef in grdChannelInfo.ColumnDefinitions)
                    columnDef.IsEnabled = true;

                for (int i = 1; i <= changeValue; i++)
                {
                    ColumnDefinition columnDef = new ColumnDefinition();
                    columnDef.MinWidth = 50;

                    grdChannelInfo.ColumnDefinitions.Add(columnDef);

                    Button button = new Button();
                    button.Style = (Style)FindResource("gridHeader");
                    button.Content = string.Format("X{0}", columnCount + i);
                    button.Width += 5;

                    grdChannelInfo.Children.Add(button);

                    Grid.SetRow(button, 0);
                    Grid.SetColumn(button, i + columnCount);
                }

                // Unlike BuildRow, content is only rebuilt here when columns are added, not when
                // they are removed.
                BuildContent();
            }
            else if (changeValue < 0)
            {
                // For example, going from 4 columns to 2 removes column indices 4 and 3, from the
                // end backwards.
                for (int i = 0; i < Math.Abs(changeValue); i++)
                {
                    grdChannelInfo.ColumnDefinitions.RemoveAt(columnCount - i);
                }
                foreach (UIElement child in grdChannelInfo.Children.OfType<UIElement>().Where(x => Grid.GetColumn(x) > tempColumnCount).ToList())
                    grdChannelInfo.Children.Remove(child);
            }
        }

        /// <summary>
        /// Walks every grid cell outside the header row and column and creates a radio button for
        /// each cell that has no button yet and has a matching channel. Calling it repeatedly only
        /// fills gaps.
        /// </summary>
        private void BuildContent()
        {
            if (dataContent == null)
                return;

            // The bounds come from the grid definitions, not from rowCount or columnCount. Those
            // fields have not yet been updated when this runs from a setter.
            for (int iRow = 1; iRow < grdChannelInfo.RowDefinitions.Count; iRow++)
            {
                for (int iColumn = 1; iColumn < grdChannelInfo.ColumnDefinitions.Count; iColumn++)
                {
                    int rIndex = iRow - 1;
                    int cIndex = iColumn - 1;

                    // The name encodes zero-based data indices. For example, grid cell (2, 3)
                    // looks for "R_1_2", so cells that already exist are not duplicated.
                    object objUI = grdChannelInfo.Children.OfType<RadioButton>().FirstOrDefault(x => x.Name == string.Format("R_{0}_{1}", rIndex, cIndex));
                    if (objUI != null)
                        continue;

                    // If several channels share the same RowIndex and ColumnIndex, only the first
                    // one is used. A cell with no channel stays empty.
                    var temp1 = dataContent.Where(x => x.RowIndex == iRow - 1 && x.ColumnIndex == iColumn - 1).ToArray();
                    if (temp1 == null || temp1.Count() <= 0)
                        continue;

                    RadioButton rad = new RadioButton();
                    rad.Style = (Style)FindResource("ToggleButtonLeft");
                    rad.Checked += (rad_Checked);
                    rad.DataContext = temp1[0];
                    // The name matches the lookup pattern used above, because the channel's
                    // indices equal rIndex and cIndex.
                    rad.Name = string.Format("R_{0}_{1}", temp1[0].RowIndex, temp1[0].ColumnIndex);

                    grdChannelInfo.Children.Add(rad);

                    Grid.SetRow(rad, iRow);
                    Grid.SetColumn(rad, iColumn);
                }
            }
        }

        /// <summary>
        /// Does nothing if no handler is attached. If the DataContext is not a StrengMapChannel,
        /// the handler receives null.
        /// </summary>
        private void rad_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rad = sender as RadioButton;
            if (SelectItemChanged != null && rad != null)
                SelectItemChanged(rad.DataContext as StrengMapChannel);
        }

        #endregion Method
    }
}
