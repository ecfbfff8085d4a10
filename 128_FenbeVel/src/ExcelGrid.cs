/*
 * A spreadsheet-like WPF grid that shows a RowLength by ColumnLength matrix and colors each cell
 * from an IExcelGridCell item placed by its RowIndex and ColumnIndex. Any change to the lengths
 * rebuilds a backing DataTable and the template columns, then reapplies DataSource. Reapplying
 * sets the matching DataGridCell's DataContext to the item, so the cell style's triggers can color
 * it as completed or selected. A value snapshot of the last applied source lets the next apply
 * clear cells that were completed before. Selection changes are written back into the items'
 * IsSelected. A context menu helper drives row and column insert, remove and cancel-completed
 * actions, which shift item indices, resize the grid and then raise the public events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace FenbeVel
{
    public class ExcelGrid : DataGrid
    {
        #region Event 匯集
        /// <summary>
        /// Raised after a row was inserted and the grid grew, with the index the new row took;
        /// items at or below that index have already been moved down by one.
        /// </summary>
        public event Action<int> InsertRow;
        public event Action<int> InsertColumn;
        /// <summary>
        /// Raised after a row was removed, with its index and the live items that sat in it; those
        /// items have already been taken out of DataSource when it is an IList.
        /// </summary>
        public event Action<int, IEnumerable<IExcelGridCell>> RemoveRow;
        /// <summary>
        /// Raised with the single item behind the right-clicked cell; the grid does not change
        /// IsCompleted itself, so the handler decides what cancelling means.
        /// </summary>
        public event Action<IEnumerable<IExcelGridCell>> CancelCompleted;
        /// <summary>
        /// Raised after a column was removed, with its index and the live items that sat in it, in
        /// the same way as RemoveRow.
        /// </summary>
        public event Action<int, IEnumerable<IExcelGridCell>> RemoveColumn;
        #endregion

        #region Fields
        /// <summary>
        /// Backing table refilled in place on every rebuild: a RowHeader column holding the Y
        /// labels plus one column per visible grid column. Its DefaultView is the ItemsSource.
        /// </summary>
        private DataTable dataTable;
        /// <summary>
        /// Value copies of the items applied last time, used to find the cells that must lose their
        /// completed coloring on the next apply. Index shifts from the context menu are applied to
        /// it too, so its positions keep matching the grid.
        /// </summary>
        private IEnumerable cachedDataSource;
        private ExcelGridContextMenuHelper contextMenuHelper;
        /// <summary>
        /// These three hold the element under the pointer when the context menu last opened; the
        /// menu handlers read them to know which column, row or cell an action targets.
        /// </summary>
        private DataGridColumnHeader contextColumnHeader;
        private DataGridRowHeader contextRowHeader;
        private DataGridCell contextCell;
        #endregion

        #region Constructor
        static ExcelGrid()
        {
            // Defaults give a 10 by 10 grid. Every callback forwards to an instance method, so
            // changing any of these properties restyles or rebuilds the grid.
            ExcelGrid.DataSourceProperty = DependencyProperty.
                Register("DataSource", typeof(IEnumerable), typeof(ExcelGrid),
                new PropertyMetadata(new PropertyChangedCallback(OnDataSourceChanged)));

            ExcelGrid.RowLengthProperty = DependencyProperty.
                Register("RowLength", typeof(int), typeof(ExcelGrid),
                new PropertyMetadata(10, new PropertyChangedCallback(OnRowLengthChanged)));

            ExcelGrid.ColumnLengthProperty = DependencyProperty.
                Register("ColumnLength", typeof(int), typeof(ExcelGrid),
                new PropertyMetadata(10, new PropertyChangedCallback(OnColumnLengthChanged)));

            ExcelGrid.SelectedColorProperty = DependencyProperty.
                Register("SelectedColor", typeof(Color), typeof(ExcelGrid),
                new PropertyMetadata(Color.FromRgb(175, 215, 234), new PropertyChangedCallback(OnSelectedColorChanged)));

            ExcelGrid.CompletedColorProperty = DependencyProperty.
                Register("CompletedColor", typeof(Color), typeof(ExcelGrid),
                new PropertyMetadata(Color.FromRgb(0, 128, 0), new PropertyChangedCallback(OnCompletedColorChanged)));

            ExcelGrid.UnCompletedColorProperty = DependencyProperty.
                Register("UnCompletedColor", typeof(Color), typeof(ExcelGrid),
                new PropertyMetadata(Colors.White, new PropertyChangedCallback(OnUnCompletedColorChanged)));
        }

        public ExcelGrid()
            : base()
        {
            // Must exist before UpdateRowsAndColumns below, which clears and refills it.
            this.dataTable = new DataTable();

            this.CanUserAddRows = false;
            this.CanUserDeleteRows = false;
            // Columns are built by hand in UpdateRowsColumns, one template column per X column, so
            // the RowHeader table column never becomes a visible grid column.
            this.AutoGenerateColumns = false;
            this.CanUserSortColumns = false;
            // Cell lookup uses a column's DisplayIndex as its position among the cell containers,
            // which holds only while columns cannot be reordered. Disabling sorting likewise keeps
            // each row at the position it was added in, so GetIndex matches its Y label.
            this.CanUserReorderColumns = false;
            this.SelectionMode = DataGridSelectionMode.Extended;
            // Cell-unit selection makes SelectedCells list single cells, which
            // ProcessSelectedCells maps back to items.
            this.SelectionUnit = DataGridSelectionUnit.Cell;
            // Set before the first build because each template column copies ColumnWidth when it
            // is created.
            this.ColumnWidth = 40;
            this.RowHeight = 26;

            this.SelectedCellsChanged += new SelectedCellsChangedEventHandler(ExcelGrid_SelectedCellsChanged);                      

            this.StyleRowHeader();
            this.StyleCells();
            // Property defaults do not fire change callbacks, so the initial grid is built
            // explicitly here, after the styles are in place.
            this.UpdateRowsAndColumns();

            this.LoadContextMenu();
        }
        #endregion

        #region 公開屬性 RowLength
        /// <summary>
        /// Number of rows. Any change rebuilds the whole table and reapplies DataSource, and items
        /// whose RowIndex falls outside 0..RowLength-1 are not shown.
        /// </summary>
        public int RowLength
        {
            get { return (int)this.GetValue(RowLengthProperty); }
            set { this.SetValue(RowLengthProperty, value); }
        }

        public static readonly DependencyProperty RowLengthProperty;
        #endregion

        #region 公開屬性 ColumnLength
        /// <summary>
        /// Number of columns, with the same rebuild behavior as RowLength, applied to ColumnIndex.
        /// </summary>
        public int ColumnLength
        {
            get { return (int)this.GetValue(ColumnLengthProperty); }
            set { this.SetValue(ColumnLengthProperty, value); }
        }

        public static readonly DependencyProperty ColumnLengthProperty;
        #endregion

        #region 公開屬性 SelectedColor
        /// <summary>
        /// Background of a selected cell. A cell that is both selected and completed shows
        /// CompletedColor, because the completed trigger is added later and wins.
        /// </summary>
        public Color SelectedColor
        {
            get { return (Color)this.GetValue(SelectedColorProperty); }
            set { this.SetValue(SelectedColorProperty, value); }
        }       

        public static readonly DependencyProperty SelectedColorProperty;
        #endregion

        #region 公開屬性 UnCompletedColor
        public Color UnCompletedColor
        {
            get { return (Color)this.GetValue(UnCompletedColorProperty); }
            set { this.SetValue(UnCompletedColorProperty, value); }
        }

        public static readonly DependencyProperty UnCompletedColorProperty;
        #endregion

        #region 公開屬性 CompletedColor
        public Color CompletedColor
        {
            get { return (Color)this.GetValue(CompletedColorProperty); }
            set { this.SetValue(CompletedColorProperty, value); }
        }

        public static readonly DependencyProperty CompletedColorProperty;
        #endregion

        #region 公開屬性 DataSource
        /// <summary>
        /// Only IExcelGridCell entries are placed; other objects are skipped. The callback fires
        /// only when a different collection is assigned. Editing the same collection is picked up
        /// only on the next rebuild or reassignment.
        /// </summary>
        public IEnumerable DataSource
        {
            get { return (IEnumerable)this.GetValue(DataSourceProperty); }
            set { this.SetValue(DataSourceProperty, value); }
        }

        public static readonly DependencyProperty DataSourceProperty;
        #endregion

        #region PropertyChanged
        private static void OnColumnLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExcelGrid)d).UpdateRowsAndColumns();
        }

        private static void OnRowLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExcelGrid)d).UpdateRowsAndColumns();
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExcelGrid)d).OnSelectedColorChanged(e);
        }

        private static void OnCompletedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExcelGrid)d).OnCompletedColorChanged(e);
        }

        private static void OnUnCompletedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExcelGrid)d).OnUnCompletedColorChanged(e);
        }

        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExcelGrid)d).OnDataSourceChanged(e);
        }


        private void OnSelectedColorChanged(DependencyPropertyChangedEventArgs e)
        {
            this.StyleCells();
        }

        /// <summary>
        /// Unlike the other colors, this also rebuilds the rows and columns, which regenerates the
        /// cells and reapplies DataSource.
        /// </summary>
        private void OnCompletedColorChanged(DependencyPropertyChangedEventArgs e)
        {
            this.StyleCells();
            this.UpdateRowsAndColumns();
        }

        private void OnUnCompletedColorChanged(DependencyPropertyChangedEventArgs e)
        {
            this.StyleCells();
        }

        private void OnDataSourceChanged(DependencyPropertyChangedEventArgs e)
        {
            this.OnDataSourceChanged();
        }


        /// <summary>
        /// Swallows any exception thrown while rebuilding, so the constructor and the property
        /// callbacks never throw from it.
        /// </summary>
        private void UpdateRowsAndColumns()
        {
            try
            {
                this.UpdateRowsColumns();
            }
            catch
            {
                return;
            }
        }

        private void UpdateRowsColumns()
        {

            // Order matters. Grid columns and table are emptied first so the new layout does not
            // mix with the old one. DataSource is reapplied last because the old cells and their
            // DataContexts are gone after the rebuild.
            DataColumn rowHeaderColumn;
            this.Columns.Clear();
            this.dataTable.Columns.Clear();
            this.dataTable.Rows.Clear();
            
            // Holds only the Y labels for the row headers; no grid column is made for it.
            rowHeaderColumn = new DataColumn("RowHeader");
            this.dataTable.Columns.Add(rowHeaderColumn);

            for (int c = 0; c < this.ColumnLength; c++)
            {
                // Example: ColumnLength 3 gives table columns RowHeader, X1, X2, X3 and grid
                // columns headed X1 to X3 at positions 0 to 2, so an item with ColumnIndex 0 lands
                // under X1.
                DataColumn column = new DataColumn("X" + (c + 1));
                this.dataTable.Columns.Add(column);

                DataGridTemplateColumn templateColumn = new DataGridTemplateColumn();
                templateColumn.Width = this.ColumnWidth;
                templateColumn.Header = column.ColumnName;
                templateColumn.CellTemplate = CreateTemplate();

                this.Columns.Add(templateColumn);
            }

            for (int r = 0; r < this.RowLength; r++)
            {
                DataRow row = this.dataTable.NewRow();
                // Row labels are 1-based: RowLength 2 gives rows Y1 and Y2 at indices 0 and 1. The
                // row header style displays this value.
                row["RowHeader"] = "Y" + (r + 1);
                this.dataTable.Rows.Add(row);
            }

            this.ItemsSource = this.dataTable.DefaultView;

            // Cell containers for the new view are not generated yet; GetRow forces them with
            // UpdateLayout when the DataContexts are assigned.
            this.OnDataSourceChanged();
        }

        private void StyleRowHeader()
        {
            Style rowHeaderStyle = new Style(typeof(DataGridRowHeader));
            // Binds to the DataRowView's RowHeader column, so each row header shows its Y label.
            rowHeaderStyle.Setters.Add(new Setter(ContentControl.ContentProperty, new Binding("RowHeader")));
            rowHeaderStyle.Setters.Add(new Setter(DataGridRowHeader.WidthProperty, 30d));

            this.RowHeaderStyle = rowHeaderStyle;
        }

        /// <summary>
        /// A new Style is built from the current color values each time, since the brushes are
        /// fixed when created; assigning CellStyle replaces the old one.
        /// </summary>
        private void StyleCells()
        {
            Style cellStyle = new Style(typeof(DataGridCell));

            cellStyle.Setters.Add
                (new Setter(DataGridCell.BackgroundProperty, new SolidColorBrush(this.UnCompletedColor)));

            Trigger checkSelectedCell = new Trigger();
            checkSelectedCell.Property = DataGridCell.IsSelectedProperty;
            checkSelectedCell.Value = true;
            checkSelectedCell.Setters.Add
                (new Setter(DataGridCell.BackgroundProperty, new SolidColorBrush(this.SelectedColor)));

            cellStyle.Triggers.Add(checkSelectedCell);

            // Binds IsCompleted on the cell's DataContext. Only cells given an IExcelGridCell by
            // ChangeDataSource can match; cells still on their DataRowView keep UnCompletedColor.
            DataTrigger isCompleted = new DataTrigger();

            isCompleted.Binding = new Binding("IsCompleted");

            isCompleted.Value = true;

            isCompleted.Setters.Add
                (new Setter(DataGridCell.BackgroundProperty, new SolidColorBrush(this.CompletedColor)));

            // Added after the selection trigger, so when both conditions hold the completed color
            // wins.
            cellStyle.Triggers.Add(isCompleted);

            this.CellStyle = cellStyle;
        }

        private DataTemplate CreateTemplate()
        {
            // The TextBlock has no binding, so cells show no text and are told apart by their
            // background alone.
            DataTemplate template = new DataTemplate();

            FrameworkElementFactory content =
              new FrameworkElementFactory(typeof(TextBlock), "Part_Content");

            template.VisualTree = content;

            return template;
        }


        private void OnDataSourceChanged()
        {
            try
            {
                this.ChangeDataSource();
            }
            catch
            {
                return;
            }
        }

        private void ChangeDataSource()
        {
            // First pass: cells that held a completed item last time get their DataContext
            // cleared, so they drop the completed color even if the new source has nothing there.
            // Only cached items flagged completed are looked up.
            if (this.cachedDataSource != null)
            {
                foreach (object data in this.cachedDataSource)
                {
                    if (data is IExcelGridCell)
                    {
                        IExcelGridCell cell = data as IExcelGridCell;
                        DataGridCell dataGridCell;

                        if (cell.IsCompleted)
                        {
                            dataGridCell = FindDataGridCell(cell.RowIndex, cell.ColumnIndex);

                            if (dataGridCell != null)
                            {
                                // A local null also stops the cell inheriting its row's
                                // DataRowView, so the IsCompleted trigger no longer matches.
                                dataGridCell.DataContext = null;
                            }
                        }
                    }
                }
            }

            if (this.DataSource != null)
            {
                // Second pass: each item's cell, if in range and realizable, gets the item as
                // DataContext. When two items share a position the later one wins. Out-of-range
                // items are skipped because FindDataGridCell returns null for them.
                foreach (object data in this.DataSource)
                {
                    if (data is IExcelGridCell)
                    {
                        IExcelGridCell cell = data as IExcelGridCell;
                        DataGridCell dataGridCell = FindDataGridCell(cell.RowIndex, cell.ColumnIndex);

                        if (dataGridCell != null)
                        {
                            // The style's IsCompleted trigger now reads from this item.
                            dataGridCell.DataContext = cell;
                        }
                    }
                }
            }

            // The snapshot is taken after applying, so the next call clears the cells whose items
            // were completed at this point.
            this.cachedDataSource = CacheDataSource(this.DataSource);
        }

        /// <summary>
        /// Copies position and flags into new CachedExcelGridCell objects instead of keeping the
        /// live items, so later changes to the items do not alter the record. A null source gives
        /// an empty list.
        /// </summary>
        private IEnumerable CacheDataSource(IEnumerable dataSource)
        {
            List<CachedExcelGridCell> cachedDataSource = new List<CachedExcelGridCell>();
            IExcelGridCell cell;
            CachedExcelGridCell cachedCell;

            if (dataSource != null)
            {
                foreach (object data in dataSource)
                {
                    if (data is IExcelGridCell)
                    {
                        cell = data as IExcelGridCell;
                        cachedCell = new CachedExcelGridCell();
                        cachedCell.RowIndex = cell.RowIndex;
                        cachedCell.ColumnIndex = cell.ColumnIndex;
                        cachedCell.IsCompleted = cell.IsCompleted;
                        cachedCell.IsSelected = cell.IsSelected;
                        cachedDataSource.Add(cachedCell);
                    }
                }
            }

            return cachedDataSource;
        }

        /// <summary>
        /// Resolves a grid position to its cell container. It rejects rows outside 0..RowLength-1,
        /// realizes the row through GetRow, then looks up the column within it. Realizing can
        /// scroll the grid.
        /// </summary>
        private DataGridCell FindDataGridCell(int rowIndex, int columnIndex)
        {
            DataGridRow rowContainer;

            if (rowIndex < 0)
            {
                return null;
            }
            if (rowIndex >= this.RowLength)
            {
                return null;
            }

            rowContainer = this.GetRow(rowIndex);

            if (rowContainer != null)
            {
                return this.FindDataGridCell(rowContainer, columnIndex);
            }

            return null;
        }

        private DataGridCell FindDataGridCell(DataGridRow rowContainer, int columnIndex)
        {
            DataGridCellsPresenter presenter;
            DataGridCell cell;

            if (rowContainer == null)
            {
                return null;
            }
            if (columnIndex < 0)
            {
                return null;
            }
            if (columnIndex >= this.ColumnLength)
            {
                return null;
            }

            // The row's cells are children of its DataGridCellsPresenter, found by a depth-first
            // search of the row's visual tree.
            presenter = GetVisualChild<DataGridCellsPresenter>(rowContainer);

            if (presenter == null)
            {
                return null;
            }
            if (presenter.ItemContainerGenerator == null)
            {
                return null;
            }
            // Cell containers are indexed by column position, which equals the column index here
            // because reordering is off.
            cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);

            // A virtualized column may have no container yet. Scrolling it into view generates
            // one, and the lookup is tried once more.
            if (cell == null)
            {
                this.ScrollIntoView(rowContainer.Item, this.Columns[columnIndex]);
                cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
            }

            return cell;
        }

        /// <summary>
        /// Returns the row container at the index, or null when the index is outside 0..RowLength-1
        /// or the row still cannot be generated.
        /// </summary>
        public DataGridRow GetRow(int rowIndex)
        {
            DataGridRow dataGridRow;

            if (rowIndex >= this.RowLength)
            {
                return null;
            }
            if (rowIndex < 0)
            {
                return null;
            }
            dataGridRow = (DataGridRow)this.ItemContainerGenerator.ContainerFromIndex(rowIndex);

            // When the row has been virtualized away, a layout pass and a scroll to its item make
            // WPF generate the container before asking again.
            if (dataGridRow == null)
            {
                this.UpdateLayout();

                if (RowLength > rowIndex &&
                    this.Items[rowIndex] != null)
                {
                    this.ScrollIntoView(this.Items[rowIndex]);
                    dataGridRow = (DataGridRow)this.ItemContainerGenerator.ContainerFromIndex(rowIndex);
                }
            }
            return dataGridRow;
        }

        /// <summary>
        /// Depth-first, pre-order search returning the first descendant of type T, or null. The
        /// parent itself is not tested.
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            int visualChildrenCount;
            T child = default(T);
            visualChildrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < visualChildrenCount; i++)
            {
                Visual visual = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = visual as T;

                if (child == null)
                {
                    child = GetVisualChild<T>(visual);
                }

                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// Walks up the visual tree, starting with the given element itself, and returns the first
        /// element of type T, or null once the root is passed.
        /// </summary>
        public static T GetVisualParent<T>(Visual child) where T : Visual
        {
            T parent = default(T);

            if (child is T)
            {
                return child as T;
            }
            if (child == null)
            {
                return null;
            }
            Visual visualParent = VisualTreeHelper.GetParent(child) as Visual;
            parent = visualParent as T;

            if (parent == null)
            {
                parent = GetVisualParent<T>(visualParent);
                return parent;
            }

            return parent;
        }

        /// <summary>
        /// Selection is rebuilt from scratch on every change. Clearing every item first, then
        /// marking the current selection, means deselected cells lose IsSelected without tracking
        /// what changed.
        /// </summary>
        private void ExcelGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            this.CancelAllSelectedCells();
            this.ProcessSelectedCells();
        }

        private void CancelAllSelectedCells()
        {
            // Visits every position, realizing rows and columns as needed, so this can scroll and
            // generate containers across the whole grid.
            for (int columnIndex = 0; columnIndex < ColumnLength; columnIndex++)
            {
                for (int rowIndex = 0; rowIndex < RowLength; rowIndex++)
                {
                    DataGridCell dataGridCell = FindDataGridCell(rowIndex, columnIndex);

                    if (dataGridCell != null && dataGridCell.DataContext is IExcelGridCell)
                    {
                        IExcelGridCell cell = (IExcelGridCell)dataGridCell.DataContext;
                        cell.IsSelected = false;
                    }
                }
            }
        }

        private void ProcessSelectedCells()
        {
            IList<DataGridCellInfo> selectedCells = this.SelectedCells;

            DataGridRow dataGridRow = null;

            foreach (DataGridCellInfo dataGridCellInfo in selectedCells)
            {
                DataGridCell dataGridCell;
                IExcelGridCell cell;

                // The row container comes from the selected item, a DataRowView, and the column's
                // DisplayIndex gives the cell's position in that row.
                dataGridRow = this.ItemContainerGenerator.ContainerFromItem(dataGridCellInfo.Item) as DataGridRow;
                dataGridCell = FindDataGridCell(dataGridRow, dataGridCellInfo.Column.DisplayIndex);

                if (dataGridCell != null)
                {
                    cell = dataGridCell.DataContext as IExcelGridCell;

                    if (cell != null)
                    {
                        cell.IsSelected = true;
                    }
                }
            }
        }


        /// <summary>
        /// The helper raises parameterless actions, so each handler takes its target from the
        /// context fields recorded when the menu opened.
        /// </summary>
        private void LoadContextMenu()
        {
            this.contextMenuHelper = new ExcelGridContextMenuHelper();
            this.contextMenuHelper.InsertRow += new Action(contextMenuHelper_InsertRow);
            this.contextMenuHelper.RemoveRow += new Action(contextMenuHelper_RemoveRow);

            this.contextMenuHelper.InsertColumn += new Action(contextMenuHelper_InsertColumn);
            this.contextMenuHelper.RemoveColumn += new Action(contextMenuHelper_RemoveColumn);

            this.contextMenuHelper.CancelCompleted += new Action(contextMenuHelper_CancelCompleted);
            this.ContextMenu = contextMenuHelper.CreateContextMenu();
            this.ContextMenuOpening += new ContextMenuEventHandler(ExcelGrid_ContextMenuOpening);

        }

        /// <summary>
        /// Tells the helper what was clicked by testing, in order, for a column header, a row
        /// header, and a cell backed by an IExcelGridCell; anything else counts as empty space.
        /// Each opening overwrites the context fields it reaches.
        /// </summary>
        private void ExcelGrid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            Visual contextVisual = e.OriginalSource as Visual;

            if (contextVisual != null)
            {
                this.contextColumnHeader = GetVisualParent<DataGridColumnHeader>(contextVisual);

                if (contextColumnHeader != null)
                {
                    this.contextMenuHelper.OnColumnHeader();
                    return;
                }

                this.contextRowHeader = GetVisualParent<DataGridRowHeader>(contextVisual);

                // A row header takes precedence over a cell; the cell is only looked up when
                // neither header was hit.
                if (this.contextRowHeader == null)
                {
                    this.contextCell = GetVisualParent<DataGridCell>(contextVisual);

                    if (this.contextCell != null && this.contextCell.DataContext is IExcelGridCell)
                    {
                        this.contextMenuHelper.OnCell();
                    }
                    else
                    {
                        this.contextMenuHelper.OnEmpty();
                    }
                    return;
                }

                this.contextMenuHelper.OnRowHeader();
            }
        }

        private void contextMenuHelper_InsertRow()
        {
            int rowIndex;
            Action<IExcelGridCell> replaceAction;
            // Only a right-click on a row header can insert. The new row takes the clicked row's
            // index, pushing the clicked row down.
            if (this.contextRowHeader != null)
            {
                DataGridRow contextRow = GetVisualParent<DataGridRow>(this.contextRowHeader);
                if (contextRow != null)
                {                
                    rowIndex = contextRow.GetIndex();
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            if (this.DataSource != null)
            {
                // Example: inserting at row 2 moves an item at RowIndex 2 to 3 and one at 5 to 6,
                // while RowIndex 1 stays. The cache is shifted the same way, so its positions keep
                // matching the items.
                replaceAction = (F) =>
                {
                    if (F.RowIndex >= rowIndex)
                    {
                        F.RowIndex++;
                    }
                };

                this.ChangedData(this.DataSource, replaceAction);
                this.ChangedData(this.cachedDataSource, replaceAction);
            }

            // The RowLength callback rebuilds the table and reapplies DataSource with the shifted
            // indices, so the event is raised only after the grid shows the new layout.
            this.RowLength += 1;

            if (this.InsertRow != null)
            {
                this.InsertRow(rowIndex);
            }
        }

        private void contextMenuHelper_CancelCompleted()
        {
            object currentData;
            IExcelGridCell cell;

            // Uses the cell recorded when the menu opened; the helper is told OnCell only when
            // that cell holds an IExcelGridCell.
            currentData = this.contextCell.DataContext;

            if (currentData is IExcelGridCell)
            {
                cell = currentData as IExcelGridCell;
                if (this.CancelCompleted != null)
                    this.CancelCompleted(new IExcelGridCell[] { cell });
            }
        }

        private void contextMenuHelper_RemoveColumn()
        {
            Action<IExcelGridCell> removeAction = null;

            if (this.contextColumnHeader != null)
            {
                int columnIndex;
                List<IExcelGridCell> removeCells;

                removeCells = new List<IExcelGridCell>();

                // DisplayIndex equals the column's position because reordering is disabled.
                columnIndex = this.contextColumnHeader.DisplayIndex;

                if (DataSource != null)
                {
                    // Example: removing column 1 moves items in column 3 to 2 and takes items in
                    // column 1 out of an IList source, while column 0 stays. The same action also
                    // runs over the cache.
                    removeAction = F =>
                    {
                        if (F.ColumnIndex > columnIndex)
                        {
                            F.ColumnIndex -= 1;
                        }
                        else if (F.ColumnIndex == columnIndex)
                        {
                            if (this.DataSource is IList)
                            {
                                (this.DataSource as IList).Remove(F);
                            }
                            // Cache copies pass through this same action, so only live items are
                            // reported to RemoveColumn handlers.
                            if (!(F is CachedExcelGridCell))
                                removeCells.Add(F);
                        }
                    };

                    this.ChangedData(this.DataSource, removeAction);
                    this.ChangedData(this.cachedDataSource, removeAction);
                }

                // Shrinking rebuilds the grid and reapplies DataSource; this happens even when
                // DataSource is null.
                this.ColumnLength -= 1;

                if (this.RemoveColumn != null)
                {
                    this.RemoveColumn(columnIndex, removeCells);
                }
            }

        }

        private void contextMenuHelper_InsertColumn()
        {
            int columnIndex;
            Action<IExcelGridCell> replaceAction = null;

            if (this.contextColumnHeader == null) return;

            columnIndex = this.contextColumnHeader.DisplayIndex;

            if (this.DataSource != null)
            {
                replaceAction = F =>
                {
                    if (F.ColumnIndex >= columnIndex)
                    {
                        F.ColumnIndex = F.ColumnIndex + 1;
                    }
                };

                this.ChangedData(this.DataSource, replaceAction);
                this.ChangedData(this.cachedDataSource, replaceAction);
            }

            this.ColumnLength += 1;

            if (this.InsertColumn != null)
            {
                this.InsertColumn(columnIndex);
            }
        }

        private void contextMenuHelper_RemoveRow()
        {
            int rowIndex;
            Action<IExcelGridCell> removeAction = null;

            // Only a right-click on a row header can remove a row; the row index comes from the
            // header's DataGridRow.
            if (this.contextRowHeader == null) return;

            List<IExcelGridCell> removeCells = new List<IExcelGridCell>();

            DataGridRow dataGridRow = GetVisualParent<DataGridRow>(this.contextRowHeader);

            if (dataGridRow == null)
            {
                return;
            }
            rowIndex = dataGridRow.GetIndex();

            if (this.DataSource != null)
            {
                // Same shifting as column removal, applied to rows: items below the removed row
                // move up by one, and items in it are removed and reported.
                removeAction = F =>
                {
                    if (F.RowIndex > rowIndex)
                    {
                        F.RowIndex -= 1;
                    }
                    else if (F.RowIndex == rowIndex)
                    {
                        if (this.DataSource is IList)
                        {
                            (DataSource as IList).Remove(F);
                        }
                        if (!(F is CachedExcelGridCell))
                            removeCells.Add(F);
                    }
                };

                this.ChangedData(this.DataSource, removeAction);
                this.ChangedData(this.cachedDataSource, removeAction);
            }

            RowLength -= 1;

            if (this.RemoveRow != null)
            {
                this.RemoveRow(rowIndex, removeCells);
            }
        }


        /// <summary>
        /// Copies the matching items into a list before running the action, so the action can
        /// remove items from an IList source without breaking the enumeration. Null data does
        /// nothing.
        /// </summary>
        private void ChangedData(IEnumerable data, Action<IExcelGridCell> action)
        {
            if (data == null) return;

            List<IExcelGridCell> excelAllCells = new List<IExcelGridCell>();
            IExcelGridCell excelCell;

            foreach (object current in data)
            {
                if (current is IExcelGridCell)
                {
                    excelCell = current as IExcelGridCell;
                    excelAllCells.Add(excelCell);
                }
            }

            foreach (IExcelGridCell excelGridCell in excelAllCells)
            {
                action(excelGridCell);
            }
        }
        #endregion

        #region 靜態函數: 透過 DataGridCellInfo 尋找所對應的 DataGridCell
        /// <summary>
        /// Gets the cell from the content the column generated for the row item. Returns null for
        /// an invalid info or when no content exists for that item.
        /// </summary>
        public static DataGridCell GetCell(DataGridCellInfo dataGridCellInfo)
        {
            if (dataGridCellInfo.IsValid)
            {
                FrameworkElement cellContent =
                    dataGridCellInfo.Column.GetCellContent(dataGridCellInfo.Item);

                if (cellContent != null)
                {
                    return (DataGridCell)cellContent.Parent;
                }
            }

            return null;
        }
        #endregion

        #region 靜態函數: 透過 DataGridCell 尋找所在位置的 Row index
        /// <summary>
        /// Reads DataGridCell's non-public RowDataItem property by reflection to get the row's
        /// item. It then returns that item's position in the owning grid's Items, or -1 when the
        /// item is not there.
        /// </summary>
        public static int GetRowIndex(DataGridCell dataGridCell)
        {
            PropertyInfo rowDataItemPropertyInfo =
             dataGridCell.GetType().GetProperty("RowDataItem", BindingFlags.NonPublic | BindingFlags.Instance);

            DataGrid dataGrid =
            GetDataGridFromChild(dataGridCell);

            return
             dataGrid.Items.IndexOf(rowDataItemPropertyInfo.GetValue(dataGridCell, null));
        }
        #endregion

        #region 靜態函數: 透過 Child 尋找 Parent 的 DataGrid
        /// <summary>
        /// Recursively climbs visual parents until one is a DataGrid; reaching the root without one
        /// throws NullReferenceException.
        /// </summary>
        public static DataGrid GetDataGridFromChild(DependencyObject dataGridPart)
        {
            if (VisualTreeHelper.GetParent(dataGridPart) == null)
            {
                throw new NullReferenceException("Control is null.");
            }
            if (VisualTreeHelper.GetParent(dataGridPart) is DataGrid)
            {
                return (DataGrid)VisualTreeHelper.GetParent(dataGridPart);
            }
            return GetDataGridFromChild(VisualTreeHelper.GetParent(dataGridPart));
        }
        #endregion
    }
}
