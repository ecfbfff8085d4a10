/*
 * Shows a resizable grid of per-channel values and lets the user choose which columns it shows,
 * with a tab for all channels plus one per channel group. SetParam receives channel and key/value
 * lists that correspond by index. It then runs a fixed sequence of virtual hooks, so a derived
 * window can supply the column manager, buttons and values. Width changes and column-checkbox
 * clicks recompute ColumnCount, which is always a whole multiple of the visible columns, and
 * rebuild the repeated header row. Results can be exported to an Excel sheet made of one header
 * row followed by the values, laid out row by row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Channel;
using Common;
using ObdeVio;
using FenbeVel;
using WF = System.Windows.Forms;

namespace ParamSetup
{
    public partial class BaseInfoWindow : DHWindow, INotifyPropertyChanged
    {

        #region Property & Field

        /// <summary>
        /// Items whose DisplayString values are written to the export, after the header row.
        /// </summary>
        public ObservableCollection<WpfColumn> Results { get; set; }

        /// <summary>
        /// Number of grid columns the header row spans. The window is its own DataContext, so
        /// change notification lets bindings follow it.
        /// </summary>
        public int ColumnCount
        {
            get { return _ColumnCount; }
            set
            {
                if (_ColumnCount != value)
                {
                    _ColumnCount = value;
                    OnPropertyChanged("ColumnCount");
                }
            }
        }
        private int _ColumnCount = 4;
        #endregion

        #region member variable
        /// <summary>
        /// Initial size shared by every instance, applied in the constructor.
        /// </summary>
        private static double m_LastWidth = 400;

        private static double m_LastHeight = 260;

        private const double itemWidth = 100;

        protected List<Channel_Key_Value> lstKeyValue;
        protected List<WPFChannel> m_lstWPFChannel;
        protected IHardWareCtrl m_HardWareCtrl;
        protected IMainController m_MainController;
        private Style m_ColumnHeaderStyle;

        #endregion

        #region constructor

        /// <summary>
        /// InitButtonPanel is virtual and called here, so a derived override runs before the
        /// derived constructor body has executed.
        /// </summary>
        public BaseInfoWindow()
        {
            InitializeComponent();

            this.DataContext = this;

            Width = m_LastWidth;
            Height = m_LastHeight;

            this.SizeChanged += StrainLeadWindow_SizeChanged;

            // A single handler on the panel catches the bubbling Click of every checkbox that
            // InitColumnControlPanel adds later.
            columnControlPanel.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(CheckBoxClick));

            this.Closed += StrainLeadWindow_Closed;

            m_ColumnHeaderStyle = (Style)TryFindResource("ColumnHeaderStyle");

            Results = new ObservableCollection<WpfColumn>();

            InitButtonPanel();
        }

        void StrainLeadWindow_Closed(object sender, EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// RemoveHandler succeeds with a new delegate because delegates with the same target and
        /// method compare equal.
        /// </summary>
        protected virtual void Dispose()
        {
            tabMachine.SelectionChanged -= tabMachine_SelectionChanged;
            this.SizeChanged -= StrainLeadWindow_SizeChanged;
            columnControlPanel.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(CheckBoxClick));
        }

        protected virtual void BeginInitUI()
        { 
        }
        #endregion
        #region 事件
        /// <summary>
        /// Only recomputes the column count and headers; cell values are not reloaded here.
        /// </summary>
        private void StrainLeadWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!(sender is Window)) return;
            CalColumnCount();
            InitUI();
        }
        #endregion

        #region 公有方法
        /// <summary>
        /// Item i of lstVal belongs to item i of lstWPFChannel, so lstVal needs at least as many
        /// items. The derived hooks run in this order: the column manager must exist
        /// (InitCommonColumnMgr) before the panel, column count and headers use it.
        /// </summary>
        public void SetParam(List<Channel_Key_Value> lstVal,
            List<WPFChannel> lstWPFChannel,
            IHardWareCtrl n_IHardWareCtrl,
            IMainController n_IMainController)
        {
            m_HardWareCtrl = n_IHardWareCtrl;
            m_MainController = n_IMainController;

            lstKeyValue = lstVal;
            m_lstWPFChannel = lstWPFChannel;
            BeginInitUI();
            SetVisibility();
            InitMachines();
            InitCommonColumnMgr();
            InitColumnControlPanel();
            CalColumnCount();
            InitValue();
            InitUI();
        }
        #endregion
        #region 内部方法
        private void InitMachines()
        {
            // The handler is detached while tabs are rebuilt, so clearing and reselecting does not
            // trigger InitValue; SetParam calls InitValue itself afterwards.
            tabMachine.SelectionChanged -= tabMachine_SelectionChanged;
            tabMachine.Items.Clear();
            tabMachine.Visibility = System.Windows.Visibility.Collapsed;
            if (m_lstWPFChannel == null || m_lstWPFChannel.Count == 0)
            {
                return;
            }
            // Groups are sorted by group ID, so the tabs appear in ascending ID order after the
            // first tab.
            var groups = m_lstWPFChannel.GroupBy(ch => ch.m_HardChannel.m_nChannelGroupID).OrderBy(g => g.Key);
            if (groups == null || groups.Count() == 0)
            {
                return;
            }

            string allText = MultiLanguage.GetText(7035);
            // Channels are dictionary keys, so the same channel object appearing twice in the list
            // would make Add throw.
            var dicTotal = new Dictionary<WPFChannel, Channel_Key_Value>();
            for (int i = 0; i < m_lstWPFChannel.Count; i++)
            {
                dicTotal.Add(m_lstWPFChannel[i], lstKeyValue[i]);
            }
            TabItem tiAll = CreateTabItem(dicTotal, allText);
            tabMachine.Items.Add(tiAll);

            string ChannelString;
            // The header format text depends on the instrument type of the first channel only.
            if (IniCfgQuery.IsExistControl(m_lstWPFChannel[0].m_HardChannel.m_nInstrumentType))
            {
                ChannelString = MultiLanguage.GetText(7358);
            }
            else
            {
                ChannelString = MultiLanguage.GetText(1109);
            }

            foreach (var group in groups)
            {
                int key = group.Key;
                Dictionary<WPFChannel, Channel_Key_Value> dic = new Dictionary<WPFChannel, Channel_Key_Value>();
                foreach (WPFChannel ch in group)
                {
                    // IndexOf finds the channel's position in the full list, which is also the
                    // position of its value in lstKeyValue.
                    int index = m_lstWPFChannel.IndexOf(ch);
                    if (index != -1)
                    {
                        dic.Add(ch, lstKeyValue[index]);
                    }
                }
                // Group IDs are shown 1-based: group 0 becomes "1" in the format text.
                TabItem ti = CreateTabItem(dic, string.Format(ChannelString, (key + 1).ToString()));
                tabMachine.Items.Add(ti);
            }

            // Selecting the first tab (built from every channel) makes it the default view.
            tabMachine.SelectedItem = tiAll;
            tabMachine.SelectionChanged += tabMachine_SelectionChanged;
            tabMachine.Visibility = System.Windows.Visibility.Visible;
        }

        private void tabMachine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            InitValue();
        }

        /// <summary>
        /// Returns the dictionary stored in the selected tab's Tag, or an empty dictionary, never
        /// null.
        /// </summary>
        protected Dictionary<WPFChannel, Channel_Key_Value> GetSelectChannel()
        {
            Dictionary<WPFChannel, Channel_Key_Value> dic = null;
            if (tabMachine.SelectedItem is TabItem)
            {
                TabItem ti = tabMachine.SelectedItem as TabItem;
                dic = ti.Tag as Dictionary<WPFChannel, Channel_Key_Value>;
            }
            if (dic == null)
            {
                dic = new Dictionary<WPFChannel, Channel_Key_Value>();
            }
            return dic;
        }

        private TabItem CreateTabItem(Dictionary<WPFChannel, Channel_Key_Value> dicChnValue, string header)
        {
            TabItem ti = new TabItem()
            {
                Header = header,
                Tag = dicChnValue
            };
            return ti;
        }

        /// <summary>
        /// Fits as many 100-pixel columns as the width allows, then rounds up to a multiple of the
        /// used columns. Example: width 730 gives 7, and with 3 used columns this rises to 9. A
        /// width of 150 gives 1, which is raised to 3.
        /// </summary>
        private void CalColumnCount()
        {
            var mgr = GetCommonColumnMgr();
            int commonColumnCount = mgr.GetUseColumn().Count;
            int columnCount = (int)(this.ActualWidth / itemWidth);
            if (columnCount < commonColumnCount)
            {
                columnCount = commonColumnCount;
            }
            while (columnCount % commonColumnCount != 0)
            {
                columnCount++;
            }
            ColumnCount = columnCount;
        }

        /// <summary>
        /// Removes only DataGridColumnHeader children, so other grid content stays.
        /// </summary>
        private void InitUI()
        {
            var mgr = GetCommonColumnMgr();
            grid1.ColumnDefinitions.Clear();
            foreach (var oldHeader in grid1.Children.OfType<DataGridColumnHeader>().ToList())
            {
                grid1.Children.Remove(oldHeader);
            }
            var lstColumn = mgr.GetUseColumn();
            if (lstColumn.Count == 0)
            {
                return;
            }
            int translationCount = ColumnCount;
            if (translationCount == 0)
            {
                return;
            }
            // The early returns leave the grid with no columns or headers.
            if (translationCount % lstColumn.Count != 0)
            {
                return;
            }
            // Each used column set repeats this many times across the row. With 9 columns and 3
            // used, the header for j=1, i=2 lands in grid column 7.
            int translationLine = translationCount / lstColumn.Count;
            for (int i = 0; i < translationCount; i++)
            {
                grid1.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            }
            for (int i = 0; i < translationLine; i++)
            {
                for (int j = 0; j < lstColumn.Count; j++)
                {
                    CommonColumn column = lstColumn[j];
                    string name = column.m_ColumnName;
                    DataGridColumnHeader bdrColumn = new DataGridColumnHeader();
                    bdrColumn.Content = name;
                    bdrColumn.Style = m_ColumnHeaderStyle;
                    Grid.SetColumn(bdrColumn, j + i * lstColumn.Count);
                    Grid.SetRow(bdrColumn, 0);
                    grid1.Children.Add(bdrColumn);
                }
            }
        }
        #endregion

        #region virtual method
        protected virtual void InitButtonPanel()
        {
        }

        protected virtual void SetVisibility()
        { 
        }

        /// <summary>
        /// Adds a 50-wide button with localized text to buttonPanel; meant to be called from
        /// InitButtonPanel overrides.
        /// </summary>
        protected void AddButton(int id, RoutedEventHandler eventHandler)
        {
            Button btn = new Button();
            btn.Content = MultiLanguage.GetText(id);
            btn.Width = 50;
            btn.Click += eventHandler;
            buttonPanel.Children.Add(btn);
        }

        /// <summary>
        /// The base returns null, and the layout and checkbox code use the result without a null
        /// check, so derived windows must override this.
        /// </summary>
        protected virtual CommonColumnMgr GetCommonColumnMgr()
        {
            return null;
        }

        protected virtual void InitValue()
        {
        }

        protected virtual void InitCommonColumnMgr()
        { 
        }
        #endregion

        #region 列头可视化
        private void InitColumnControlPanel()
        {
            var mgr = GetCommonColumnMgr();
            columnControlPanel.Children.Clear();

            var lstColumn = mgr.m_lstCommonColumn;
            foreach (CommonColumn column in lstColumn)
            {
                // Columns flagged m_bInside get no checkbox, so the user cannot hide them.
                if (column.m_bInside)
                {
                    continue;
                }
                var checkBox = new CheckBox();
                checkBox.Content = column.m_ColumnName;
                checkBox.IsChecked = column.m_bUse;
                columnControlPanel.Children.Add(checkBox);
            }
        }

        /// <summary>
        /// WPF toggles IsChecked before raising Click, so the box already shows the new state,
        /// while GetUseColumn still counts the old one.
        /// </summary>
        private void CheckBoxClick(object sender, RoutedEventArgs e)
        {
            var mgr = GetCommonColumnMgr();
            var checkBox = e.OriginalSource as CheckBox;
            if (checkBox == null)
            {
                return;
            }
            //需要至少剩余两个column
            var lstSelectColumn = mgr.GetUseColumn();
            // With 3 used columns an uncheck is allowed and leaves 2. Once only 2 remain, an
            // uncheck is reverted, so at least two columns stay visible.
            if (lstSelectColumn != null && lstSelectColumn.Count > 2)
            {
                //什么都不需要处理
            }
            else
            {
                //必须勾选
                if (checkBox.IsChecked.Value == false)
                {
                    checkBox.IsChecked = true;
                    return;
                }
            }
            string name = checkBox.Content.ToString();
            // The column is found by the checkbox text, which relies on column names being
            // distinct.
            var column = mgr.FindCommonColumn(name);
            if (column == null)
            {
                return;
            }
            // After the change, the column count, values and headers are rebuilt in that order, so
            // the headers match the new layout.
            column.m_bUse = checkBox.IsChecked.Value;
            CalColumnCount();
            InitValue();
            InitUI();
        }
        #endregion
        #region 导出结果

        protected void btnExport(object sender, RoutedEventArgs e)
        {
            // ExportResult is passed as a callback that receives the chosen file name.
            FenbeVel.WpfUtil.SaveFile(16207, ObdeVio.ValteRio.Desktop, ExportResult, 4066, false);
        }

        private void ExportResult(string fileName)
        {
            if (Results == null || Results.Count == 0)
            {
                FenbeVel.WpfUtil.WinMsgBox(ObdeVio.MultiLanguage.GetText(7089), FenbeVel.DHMsgBoxIcon.Information);
                return;
            }
            var mgr = GetCommonColumnMgr();
            if (mgr == null)
            {
                return;
            }
            var lstColumn = mgr.GetUseColumn();
            List<String> lstString = new List<String>();
            //Excel表头信息
            int totalColCount = lstColumn.Count;
            int titleTranslationCount = totalColCount;
            // This always equals 1, so the header names are written once.
            int titleTranslationLine = titleTranslationCount / lstColumn.Count;
            for (int i = 0; i < titleTranslationLine; i++)
            {
                foreach (var column in lstColumn)
                {
                    lstString.Add(column.m_ColumnName);
                }
            }
            List<String> lstResult = Results.Select(s => s.DisplayString).ToList();
            if (lstResult != null && lstResult.Count > 0)
            {
                lstString.AddRange(lstResult);
            }

            // Rows are the item count divided by the column width, rounded up, plus one. Example:
            // 3 columns and 7 results give 10 items, so 4 rows plus 1 makes 5. Cells past the last
            // item are filled with empty strings.
            int totalRowCount = lstString.Count / totalColCount;
            if (lstString.Count % totalColCount != 0)
            {
                totalRowCount++;
            }
            totalRowCount += 1;//增加标题行

            if (totalRowCount == 0 || totalColCount == 0)
            {
                return;
            }
            try
            {
                MSOffice.MSExcel.Create(false);
                // The window Title is written via SetMergeCellValue, separately from the data
                // block written below.
                MSOffice.MSExcel.SetMergeCellValue(1, 2, 6, Title);

                object[,] data = new object[totalRowCount, totalColCount];
                for (int i = 0; i < totalRowCount; i++)
                {
                    for (int j = 0; j < totalColCount; j++)
                    {
                        int nIndex = i * totalColCount + j;
                        string strData;
                        if (lstString.Count > nIndex)
                        {
                            // A leading apostrophe makes Excel keep the value as text rather than
                            // converting it.
                            strData = "'" + lstString[nIndex];
                        }
                        else
                        {
                            strData = "";
                        }
                        data[i, j] = strData;
                    }
                }
                MSOffice.MSExcel.SetRangeValue(2, 1, totalRowCount, totalColCount, data, true);
                MSOffice.MSExcel.Save(fileName, true);
            }
            catch
            {
            }
            finally
            {
                // Excel is closed in finally, so it is released even when writing or saving
                // throws.
                MSOffice.MSExcel.Close();
            }

            // The file is offered for opening only if it exists after the save. Process.Start then
            // opens it with the default application for its type.
            if (File.Exists(fileName) && DHMsgBox.Show(
                string.Format(ObdeVio.MultiLanguage.GetText(4064), fileName),
                DHMsgBoxIcon.Question, null, false, 9))
            {
                System.Diagnostics.Process.Start(fileName);
            }
        }
        #endregion
        #region 确定退出
        protected void btnSure(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region INotifyPropertyChanged 成员

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
