/*
 * Once FaceCount is set, builds a read-only DataGrid with one column per face. Each column binds
 * to that face's entry in the row's FaceDatas list and shows its IsManZu value. A cell turns red
 * when IsAbsOfLw1SubLw2LessThanσValue is false, and the header is built from plain and subscript
 * runs. The subscript style is looked up once in the constructor, so columns created later can use
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// ScanWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ScanWindow : Window
    {
        Style m_SubscriptStyle;  //下标的样式

        public ScanWindow()
        {
            InitializeComponent();
            // TryFindResource returns null when the key is not found, so the header runs then keep
            // the default style instead of throwing.
            m_SubscriptStyle = TryFindResource("SubscriptStyle") as Style;
        }

        /// <summary>
        /// 设置面数
        /// </summary>
        int _FaceCount;
        public int FaceCount
        {
            set
            {
                _FaceCount = value;
                InitColumn();
            }
        }

        /// <summary>
        /// 根据面数初始化列
        /// </summary>
        private void InitColumn()
        {
            // For example, a value of 3 adds columns bound to FaceDatas[0], FaceDatas[1] and
            // FaceDatas[2], appended after any columns already in the grid.
            for (int i = 0; i < _FaceCount; i++)
            {
                DataGridTextColumn column = CreateColumn(i);
                datagrid.Columns.Add(column);
            }
        }

        /// <summary>
        /// 创建列
        /// </summary>
        /// <param name="faceIndex">第几个面</param>
        /// <returns></returns>
        private DataGridTextColumn CreateColumn(int faceIndex)
        {
            // Indexer path into the row item, e.g. faceIndex 2 gives "FaceDatas[2]"; the column
            // binding and the cell-style trigger each append their own member name to it.
            string faceDatasProperties = "FaceDatas[" + faceIndex.ToString() + "]";
            DataGridTextColumn column = new DataGridTextColumn();
            column.IsReadOnly = true;
            column.Width = 150;
            column.Binding = new Binding(faceDatasProperties + ".IsManZu"); ;
            column.CellStyle = CreateDataGridCellStyle(faceDatasProperties + ".IsAbsOfLw1SubLw2LessThanσValue");
            TextBlock txt = CreateTextBlock(faceIndex);
            column.Header = txt;
            return column;
        }

        private TextBlock CreateTextBlock(int faceIndex)
        {
            TextBlock txt = new TextBlock();
            txt.HorizontalAlignment = HorizontalAlignment.Center;
            txt.Inlines.Add(new Run("|L"));
            txt.Inlines.Add(new Run("Wi") { Style = m_SubscriptStyle });
            txt.Inlines.Add(new Run("(1)-L"));
            txt.Inlines.Add(new Run("Wi") { Style = m_SubscriptStyle });
            txt.Inlines.Add(new Run("(2)|≤σ"));
            // The localized format receives the one-based face number, so faceIndex 0 is shown as
            // face 1.
            txt.Inlines.Add(new Run(string.Format(MultiLanguage.GetText(8221), faceIndex + 1)));
            return txt;
        }

        private Style CreateDataGridCellStyle(string path)
        {
            Style style = new Style();
            style.TargetType = typeof(DataGridCell);

            // The trigger binding resolves against the cell's data context, which is the row item,
            // so the red foreground applies only in rows where that face's flag is false; true
            // leaves the default colour.
            DataTrigger trigger = new DataTrigger();
            trigger.Binding = new Binding(path);
            trigger.Value = false;
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, Brushes.Red));

            style.Triggers.Add(trigger);
            return style;
        }
    }



}
