/*
 * Shows a table with two rows per group of signals: one row for signal names and one for their
 * current data. Each cell is bound one-way to a WpfSignal property, so the values update on their
 * own when the signal raises property change notices. At most eight signals fit in each group.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DisplayCommon;
using System.ComponentModel;
using Algorithm;

namespace ViewControl
{
	/// <summary>
	/// TopTable.xaml 的交互逻辑
	/// </summary>
	public partial class TopTable : UserControl, INotifyPropertyChanged
	{
        private const int MaxColumn = 8;//每行最大列数

        private DataMgr m_DataMgr;

        /// <summary>
        /// 构造
        /// </summary>
        public TopTable()
		{
			// 需要初始化此资源。
			this.InitializeComponent();
		}
        /// <summary>
        /// 初始化数据视图
        /// </summary>
        /// <param name="lstWpfSignal"></param>
        public void InitUI(List<WpfSignal> lstWpfSignal)
        {
            FillTable(lstWpfSignal);
        }

        private void FillTable(List<WpfSignal> lstSignal)
        {
            // Columns and row groups are cleared first, so calling InitUI again rebuilds the table
            // instead of appending to the old one; an empty or null list leaves the table blank.
            m_DataTable.Columns.Clear();
            m_DataTable.RowGroups.Clear();
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }
            // Column count is the signal count capped at MaxColumn: 5 signals give 5 columns,
            // while 10 or 16 signals give 8.
            int Count = 0;
            if (lstSignal.Count / MaxColumn >= 1)
            {
                Count = MaxColumn;
            }
            else
            {
                Count = lstSignal.Count;
            }
            for (int i = 0; i < Count; i++)
            {
                m_DataTable.Columns.Add(new TableColumn());//指定列数
            }
            List<WpfSignal> lstSignalTmp = new List<WpfSignal>();
            for (int i = 0; i < lstSignal.Count; i++)
            {
                lstSignalTmp.Add(lstSignal[i]);
                // A group is flushed when it reaches Count signals or at the last signal. For
                // example, 10 signals with 8 columns flush at i = 7 and i = 9, giving groups of 8
                // and 2.
                if ((i + 1) % Count == 0 || i == lstSignal.Count - 1)
                {
                    InitTableRows(lstSignalTmp);
                    // The temporary list can be reused because InitTableRows only reads it to
                    // create bindings and does not keep a reference to it.
                    lstSignalTmp.Clear();
                }
            }
        }
        /// <summary>
        /// 初始化行
        /// </summary>
        /// <param name="lstSignal"></param>
        private void InitTableRows(List<WpfSignal> lstSignal)
        {
            if (lstSignal == null || lstSignal.Count == 0)
                return;
            TableRowGroup group = new TableRowGroup();//行组
            m_DataTable.RowGroups.Add(group);
            // TryFindResource returns null when the resource is missing, and the name-row cells
            // then get no background.
            Brush cellBrush = TryFindResource("TableCellBrush") as Brush;
            // Row order inside each group is fixed: the names row comes first, then the data row
            // with a white background.
            InitTableRow(group, lstSignal, "SignalName", cellBrush);

            InitTableRow(group, lstSignal, "TopTableData", Brushes.White);

        }
        /// <summary>
        /// 初始化行
        /// </summary>
        /// <param name="group"></param>
        /// <param name="lstSignal"></param>
        /// <param name="propertyName"></param>
        /// <param name="cellBrush"></param>
        private void InitTableRow(TableRowGroup group, List<WpfSignal> lstSignal, string propertyName, Brush cellBrush)
        {
            TableRow row = new TableRow();//行
            group.Rows.Add(row);
            FontFamily fontFamily = new FontFamily("Microsoft YaHei");
            for (int i = 0; i < lstSignal.Count; i++)
            {
                WpfSignal wpfsignal = lstSignal[i];
                // The binding's source is the WpfSignal itself, and propertyName chooses which of
                // its properties the cell text shows.
                Binding binding = new Binding(propertyName);
                binding.Source = wpfsignal;
                binding.Mode = BindingMode.OneWay;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                Run run = new Run();
                run.FontFamily = fontFamily;
                run.FontSize = 12;
                run.SetBinding(Run.TextProperty, binding);

                Paragraph paragraph = new Paragraph();
                paragraph.Inlines.Add(run);

                TableCell cell = new TableCell();
                cell.Background = cellBrush;
                cell.TextAlignment = TextAlignment.Center;
                cell.BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                cell.BorderBrush = Brushes.Black;
                cell.Blocks.Add(paragraph);
                row.Cells.Add(cell);
            }
        }

        public void Dispose()
        {
        }
        /// <summary>
        /// Raises PropertyChanged only when someone has subscribed, so calling it with no listeners
        /// does nothing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
