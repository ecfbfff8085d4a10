/*
 * A window that lists ResistanceItem signal names and results under a row of column headers that
 * repeats the configured column set across the window width. SetParam must be called to show data.
 * It stores the items and interfaces, registers the columns once in a manager shared by every
 * instance, works out the column count, fills Results, and builds the headers. Resizing recomputes
 * the count and rebuilds the headers, but leaves Results as they are. Results holds one WpfColumn
 * per item per column, in item order and then column order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;

namespace DORVAREN.Demarcate
{
    public partial class BaseInfoWindow : FenbeVel.DHWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so every instance shares the same column set; the flag below makes
        /// InitCommonColumnMgr register the columns only once.
        /// </summary>
        private static CommonColumnMgr m_CommonColumnMgr = new CommonColumnMgr(); //显示列管理器
        private static bool m_bInitCommonColumnMgr = false;                       //显示列管理器是否已经初始化

        /// <summary>
        /// Starting size applied in the constructor.
        /// </summary>
        private static double m_LastWidth = 400f;
        private static double m_LastHeight = 260f;

        /// <summary>
        /// Width budget per column; CalColumnCount divides ActualWidth by it.
        /// </summary>
        private const double itemWidth = 100;             //每个标题的宽度
        protected Common.IHardWareCtrl m_HardWareCtrl;    //硬件控制接口
        protected Common.IMainController m_MainController; 

        private List<ResistanceItem> m_lstValue;

        private Style
            m_ColumnHeaderStyle; //标题的风格
        public ObservableCollection<WpfColumn> Results { get; set; }

        private int _ColumnCount = 4;
        /// <summary>
        /// PropertyChanged is raised only when the value actually changes.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                return _ColumnCount;
            }
            set
            {
                if (_ColumnCount != value)
                {
                    _ColumnCount = value;
                    this.OnPropertyChanged("ColumnCount");
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseInfoWindow()
        {
            this.InitializeComponent();

            Title = ObdeVio.MultiLanguage.GetText(7243); //动态电阻校准
            DataContext = this;
            Width = m_LastWidth;
            Height = m_LastHeight;
            // A resize recomputes the layout; Closed calls Dispose, which removes the resize
            // handler again.
            this.SizeChanged += new SizeChangedEventHandler(StrainLeadWindow_SizeChanged);
            this.Closed += new EventHandler(StrainLeadWindow_Closed);

            this.m_ColumnHeaderStyle = (Style)TryFindResource("ColumnHeaderStyle");

            Results = new ObservableCollection<WpfColumn>();

            InitButtonPanel();
        }

        void StrainLeadWindow_Closed(object sender, EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Subclasses can override this to add cleanup; the base version only unhooks SizeChanged.
        /// </summary>
        protected virtual void Dispose()
        {
            // Removing with a new delegate works because delegates with the same target and method
            // compare equal.
            this.SizeChanged -= new SizeChangedEventHandler(StrainLeadWindow_SizeChanged);
        }

        void StrainLeadWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!(sender is Window))
                return;
            CalColumnCount();
            // Only the headers are rebuilt here; Results are not refilled on resize.
            InitUI();
        }

        public void SetParam(List<ResistanceItem> dicValue, Common.IHardWareCtrl n_IHardWareCtrl, Common.IMainController n_IMainController)
        {
            this.m_lstValue = dicValue;
            this.m_HardWareCtrl = n_IHardWareCtrl;
            this.m_MainController = n_IMainController;
            // The column manager must be filled before CalColumnCount, since the count is taken
            // from the registered columns.
            InitCommonColumnMgr();
            CalColumnCount();
            InitValue();
            InitUI();
        }

        /// <summary>
        /// 计算列数
        /// </summary>
        private void CalColumnCount()
        {
            CommonColumnMgr mgr = GetCommonColumnMgr();
            int count = mgr.GetUseColumn().Count;

            // The width-based count is raised to at least the number of columns and then to the
            // next multiple of it. Example with 2 columns: width 450 gives 4, width 550 gives 5
            // and then 6, width 120 gives 1 and then 2.
            int count1 = (int)(ActualWidth / itemWidth);
            if (count1 < count)
                count1 = count;
            for (; ; count1++)
            {
                if (0 == count1 % count)
                {
                    break;
                }
            }
            ColumnCount = count1;
        }

        /// <summary>
        /// 初始化UI
        /// </summary>
        private void InitUI()
        {
            CommonColumnMgr mgr = GetCommonColumnMgr();
            grid1.ColumnDefinitions.Clear();
            grid1.Children.Clear();

            List<CommonColumn> lst = mgr.GetUseColumn();

            if (lst.Count == 0)
                return;
            int colCount = ColumnCount;
            if (colCount == 0)
                return;
            // Headers are built only when the count is an exact multiple of the column set;
            // otherwise the grid is left cleared.
            if (0 != colCount % lst.Count)
                return;
            int rows = colCount / lst.Count;

            for (int col = 0; col < colCount; col++)
            {
                grid1.ColumnDefinitions.Add(new ColumnDefinition());
            }

            // The loop variable counts repetitions, not grid rows: header i of repetition col goes
            // to grid column i + col * lst.Count, all in row 0. With 2 columns and ColumnCount 6,
            // that makes 3 repetitions filling columns 0 to 5.
            for (int col = 0; col < rows; col++)
            {
                for (int i = 0; i < lst.Count; ++i)
                {
                    CommonColumn c = lst[i];
                    string content = c.m_ColumnName; 

                    System.Windows.Controls.Primitives.DataGridColumnHeader column = new System.Windows.Controls.Primitives.DataGridColumnHeader();
                    column.Content = content;
                    column.Style = m_ColumnHeaderStyle;

                    Grid.SetColumn(column, i + col * lst.Count);
                    Grid.SetRow(column, 0);
                    grid1.Children.Add(column);    
                }
            }
        }

        /// <summary>
        /// Subclasses can override this to change the buttons; the base version adds a single
        /// button, text id 7195, that closes the window.
        /// </summary>
        protected virtual void InitButtonPanel()
        {
            buttonPanel.Children.Clear();
            AddButton(7195, new RoutedEventHandler(btnCancel_Click));
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected void AddButton(int id, RoutedEventHandler eventHandler)
        {
            Button button = new Button();
            button.Content = ObdeVio.MultiLanguage.GetText(id);
            button.Width = 50f;
            button.Click += eventHandler;
            buttonPanel.Children.Add(button);
        }

        /// <summary>
        /// 获取显示列管理器
        /// </summary>
        /// <returns></returns>
        protected CommonColumnMgr GetCommonColumnMgr()
        {
            return m_CommonColumnMgr;
        }

        protected void InitValue()
        {
            Results.Clear();

            List<CommonColumn> lst = m_CommonColumnMgr.GetUseColumn();
            if (lst.Count <= 0)
                return;
            string signalNameTitle = ObdeVio.MultiLanguage.GetText(7159); //信号名称
            string resultTitle = ObdeVio.MultiLanguage.GetText(438); //结果

            // An empty item list leaves Results empty.
            if (m_lstValue.Count == 0)
                return;
            foreach (ResistanceItem item in m_lstValue)
            {
                foreach (CommonColumn c in lst)
                {
                    string tmp = c.m_ColumnName;
                    string sValue = "";
                    Brush brush = System.Windows.Media.Brushes.Black;
                    // Columns are matched by comparing their header text with the localized
                    // titles; any other column gets empty black text, and result values are shown
                    // in green.
                    if (tmp == signalNameTitle) //信号名称
                    {
                        sValue = item.SignalName;
                    }
                    else if (tmp == resultTitle) //结果
                    {
                        sValue = item.Result;
                        brush = System.Windows.Media.Brushes.Green;
                    }
                    Results.Add(new WpfColumn(sValue, brush));
                }
            }
        }

        /// <summary>
        /// 初始化显示列管理器
        /// </summary>
        protected void InitCommonColumnMgr()
        {
            // The flag is static, so later windows reuse the columns registered by the first one.
            if (m_bInitCommonColumnMgr)
                return;
            m_bInitCommonColumnMgr = true;
            m_CommonColumnMgr.Add(ObdeVio.MultiLanguage.GetText(7159), true, false); //信号通道
            m_CommonColumnMgr.Add(ObdeVio.MultiLanguage.GetText(438), true, true); //结果
        }

        protected void btnSure(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #region 通知系统属性

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
