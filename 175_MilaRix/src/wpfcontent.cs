/*
 * Bindable model for one grid cell, holding its row and column index, text, border and background
 * brushes, and a cell type fixed at construction. Property setters raise PropertyChanged, so WPF
 * bindings on these properties refresh when the cell is updated. The static brushes are shared
 * instances for the default border, the maximum-value border, the plain background and the
 * column-header background.
 */
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media;

namespace MilaRix
{
    class WpfContent : INotifyPropertyChanged
    {
        // 默认的边框颜色
        public static readonly Brush DefaultBorderBrush =
            new SolidColorBrush(Color.FromRgb(212, 210, 211));

        /// <summary>
        /// 最大值的边框颜色
        /// </summary>
        public static readonly Brush MaxValueBorderBrush = Brushes.Blue;

        /// <summary>
        /// 默认加亮色
        /// </summary>
        public static readonly Brush DefaultBackground = Brushes.Transparent;

        /// <summary>
        /// 列标题背景色
        /// </summary>
        public static readonly Brush ColumnHeaderBackground =
            new SolidColorBrush(Color.FromRgb(235, 235, 235));

        private int _RowIndex;

        private int _ColumnIndex;

        private Brush _BorderBrush;

        private Brush _Background;

        private string _Content;

        // 该单元格的类型，共有三种，列标题行、行标题列和数据三种。默认为数据，以减少传参。
        private CellType m_CellType;

        #region 构造方法
        /// <summary>
        /// Fields are assigned directly here, so no change notifications are raised during
        /// construction.
        /// </summary>
        public WpfContent(CellType cellType, int rowIndex, int columnIndex, string content, Brush borderBrush, Brush background)
        {
            m_CellType = cellType;
            _RowIndex = rowIndex;
            _ColumnIndex = columnIndex;
            _Content = content;
            _BorderBrush = borderBrush;
            _Background = background;
        }
        #endregion

        #region 属性...
        /// <summary>
        /// 行索引
        /// </summary>
        public int RowIndex
        {
            get { return _RowIndex; }
            set
            {
                // Raises a notification only when the index actually changes, so setting the same
                // value is silent.
                if (_RowIndex != value)
                {
                    _RowIndex = value;
                    OnPorpertyChanged("RowIndex");
                }
            }
        }

        /// <summary>
        /// 列索引
        /// </summary>
        public int ColumnIndex
        {
            get { return _ColumnIndex; }
            set
            {
                if (_ColumnIndex != value)
                {
                    _ColumnIndex = value;
                    OnPorpertyChanged("ColumnIndex");
                }
            }
        }

        /// <summary>
        /// 边框颜色
        /// </summary>
        public Brush BorderBrush
        {
            get { return _BorderBrush; }
            set
            {
                // Unlike the index and content setters, there is no equality check: assigning the
                // same brush still raises a notification.
                _BorderBrush = value;
                OnPorpertyChanged("BorderBrush");
            }
        }

        /// <summary>
        /// 背景色
        /// </summary>
        public Brush Background
        {
            get { return _Background; }
            set
            {
                _Background = value;
                OnPorpertyChanged("Background");
            }
        }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            get { return _Content; }
            set
            {
                if (_Content != value)
                {
                    _Content = value;
                    OnPorpertyChanged("Content");
                }
            }
        }

        /// <summary>
        /// Read-only with no notification, because the cell type can only be set through the
        /// constructor.
        /// </summary>
        public CellType CellType
        {
            get
            {
                return m_CellType;
            }
        }

        #endregion
        // 设置变化，通知变化
        #region 事件处理..
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is read and invoked in two steps, so any subscriber at invocation time
        /// receives the sender and property name.
        /// </summary>
        public void OnPorpertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
