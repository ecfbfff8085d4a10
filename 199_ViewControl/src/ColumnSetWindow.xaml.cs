/*
 * Dialog for choosing which signals appear as table columns, in what order, and with how many
 * decimal places. SetParam fills the bound collection of WpfColumn rows from parallel lists of
 * selected signals and decimal counts, and copies the pool of all signals. The caller then shows
 * the window, checks IsOK once it closes, and reads the result with GetCurrentSelect. The add,
 * remove, up and down buttons edit the rows and renumber them after each change. Each row's combo
 * box offers only signals that no other row has taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Algorithm;
using System.Windows.Markup;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Window = System.Windows.Window;

using WindowsForms = System.Windows.Forms;


namespace ViewControl
{
    /// <summary>
    /// ColumnSetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ColumnSetWindow : Window
    {

        #region 私有参数
        
        /// <summary>
        /// Pool of signals offered in the drop-downs; the references are copied into this list, so
        /// later changes to the caller's list do not alter it.
        /// </summary>
        private List<Signal> m_lstAllSignal;
        /// <summary>
        /// Set as the grid's ItemsSource, so every add, remove or move in this collection shows in
        /// the grid at once.
        /// </summary>
        private ObservableCollection<WpfColumn> m_Columns;

        #endregion
        #region 属性
        /// <summary>
        /// Set to true only by the confirm button; closing in any other way leaves it false.
        /// </summary>
        public bool IsOK
        {
            get;set;
        }
        #endregion

        #region  公共方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public ColumnSetWindow()
        {
            InitializeComponent();

            IsOK = false;

            m_lstAllSignal = new List<Signal>();

            m_Columns = new ObservableCollection<WpfColumn>();
            m_DataGrid.ItemsSource = m_Columns;

            // The whole window listens for left-button presses, but dragging starts only inside
            // the top band (see EditChannal_MouseLeftButtonDown).
            this.MouseLeftButtonDown += EditChannal_MouseLeftButtonDown;           

            // Detaches the button handlers when the window closes.
            this.Closed += ColumnSetWindow_Closed;
        }
       

        /// <summary>
        /// 全部通道为选择中的通道及其上下的地址
        /// 列选项选择的通道
        /// 精度
        /// </summary>
        /// <param name="lstSelectSignal"></param>
        /// <param name="lstDot"></param>
        /// <param name="lstAllSignal"></param>
        public void SetParam(List<Signal> lstSelectSignal, List<int> lstDot, List<Signal> lstAllSignal)
        {
            // Detaching first means that calling SetParam again does not attach each button
            // handler twice; removing a handler that is not attached does nothing.
            RemoveEvent();
            m_Columns.Clear();

            // lstDot is read by the same index, so it needs at least as many entries as
            // lstSelectSignal.
            for (int i = 0; i < lstSelectSignal.Count; i++)
            {             
               WpfColumn column = new WpfColumn(lstSelectSignal[i], lstDot[i]);
               m_Columns.Add(column);
            }
            SetId();
            
            m_lstAllSignal.Clear();
            foreach (Signal signal in lstAllSignal)
            {
                m_lstAllSignal.Add(signal);
            }

            AddEvent();
        }

        /// <summary>
        /// Rows with no chosen signal are skipped together with their decimal count, so both output
        /// lists stay the same length and aligned, in grid order.
        /// </summary>
        public void GetCurrentSelect(out List<Signal> lstSelect, out List<int> lstDot)
        {
            lstSelect = new List<Signal>();
            lstDot = new List<int>();
            foreach (var column in m_Columns)
            {
                if (column.SelectSignal != null)
                {
                    lstSelect.Add(column.SelectSignal);
                    lstDot.Add(column.Dot);
                }
            }
        }

        #endregion
        #region 私有方法

        /// <summary>
        /// Numbers rows from 1 as strings in display order; three rows get "1", "2" and "3". It
        /// runs after every change so the numbers never skip or repeat.
        /// </summary>
        private void SetId()
        {
            for (int i = 0; i < m_Columns.Count; i++)
            {
                m_Columns[i].Id = (i + 1).ToString();
            }
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            this.btnAdd.Click += new RoutedEventHandler(btnAdd_Click);
            this.btnRemove.Click += new RoutedEventHandler(btnRemove_Click);
            this.btnUp.Click += new RoutedEventHandler(btnUp_Click);
            this.btnDown.Click += new RoutedEventHandler(btnDown_Click);
            this.btnSure.Click += new RoutedEventHandler(btnSure_Click);
            this.btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
        }

        private void RemoveEvent()
        {
            this.btnAdd.Click -= new RoutedEventHandler(btnAdd_Click);
            this.btnRemove.Click -= new RoutedEventHandler(btnRemove_Click);
            this.btnUp.Click -= new RoutedEventHandler(btnUp_Click);
            this.btnDown.Click -= new RoutedEventHandler(btnDown_Click);
            this.btnSure.Click -= new RoutedEventHandler(btnSure_Click);
            this.btnCancel.Click -= new RoutedEventHandler(btnCancel_Click);

        }

        /// <summary>
        /// 返回选中的记录
        /// </summary>
        /// <returns></returns>
        private List<WpfColumn> GetSelectRecords()
        {
            List<WpfColumn> lstRecords = new List<WpfColumn>();
            foreach (WpfColumn record in m_DataGrid.SelectedItems)
            {
                lstRecords.Add(record);
            }
            return lstRecords;
        }
        #endregion

        #region 按钮事件
        void btnAdd_Click(object sender, RoutedEventArgs e)
        {          
            // A new row starts with no signal and 3 decimal places, and GetCurrentSelect leaves it
            // out until a signal is picked.
            WpfColumn column = new WpfColumn(null, 3);
            m_Columns.Add(column);
            SetId();
        }

        void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // The selection is copied before removing rows, because removing rows also changes the
            // grid's own selection.
            List<WpfColumn> lstRecords = GetSelectRecords();
            if (lstRecords.Count == 0)
            {
                return;
            }
            foreach (WpfColumn column in lstRecords)
            {
                m_Columns.Remove(column);
            }
            SetId();
        }

        void btnUp_Click(object sender, RoutedEventArgs e)
        {
            List<WpfColumn> lstRecords = GetSelectRecords();
            // Moves happen only when exactly one row is selected; zero or several selected rows do
            // nothing.
            if (lstRecords.Count != 1)
            {
                return;
            }
            WpfColumn column = lstRecords[0];
            int index = m_Columns.IndexOf(column);
            int newIndex = index - 1;
            // At the top row the new index clamps to 0, so the row is removed and put back in the
            // same place.
            if (newIndex < 0)
            {
                newIndex = 0;
            }

            m_Columns.Remove(column);
            m_Columns.Insert(newIndex, column);
            // Selects the moved row again, because removing it from the collection drops it from
            // the grid selection.
            m_DataGrid.SelectedItem = column;
            SetId();
        }

        void btnDown_Click(object sender, RoutedEventArgs e)
        {
           List<WpfColumn> lstRecords = GetSelectRecords();
            if (lstRecords.Count != 1)
            {
                return;
            }
            WpfColumn column = lstRecords[0];
            int index = m_Columns.IndexOf(column);
            int newIndex = index + 1;
            // For the last of 5 rows, index 4 gives 5, which clamps to 4. After the remove there
            // are 4 rows, so inserting at 4 puts it back at the end.
            if (newIndex > m_Columns.Count - 1)
            {
                newIndex = m_Columns.Count - 1;
            }

            m_Columns.Remove(column);
            m_Columns.Insert(newIndex, column);
            m_DataGrid.SelectedItem = column;
            SetId();
        }

        void btnSure_Click(object sender, RoutedEventArgs e)
        {
            IsOK = true;
            this.Close(); ;
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Rebuilds the choices each time the list opens: the row's own signal first, then every
        /// pooled signal that no row has selected yet.
        /// </summary>
        private void SelectSiganl_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cbx = sender as ComboBox;
            if (cbx == null || cbx.DataContext == null)
            {
                return;
            }
            Signal select = (cbx.DataContext as WpfColumn).SelectSignal;

            List<Signal> lstChoiceSignal = new List<Signal>();
            lstChoiceSignal.Add(select);//添加自身

            List<Signal> lstSelect;
            List<int> lstDot;
            // The current selection includes this row's own signal, so the loop skips it and it
            // appears only once, at the head of the list.
            GetCurrentSelect(out lstSelect, out lstDot);
            foreach (var signal in m_lstAllSignal)
            {
                if (lstSelect.Contains(signal) == false)
                {
                    lstChoiceSignal.Add(signal);
                }
            }

            cbx.ItemsSource = lstChoiceSignal;
        }
        #endregion

        #region 菜单栏关闭按钮        

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {            
            Close();
        }

        private void ColumnSetWindow_Closed(object sender, EventArgs e)
        {
            RemoveEvent();
        }
        #endregion

        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cbx = sender as ComboBox;
            if (cbx == null)
            {
                return;
            }
            // Opens the drop-down as soon as a combo box loads, so a row's signal list is shown
            // right away.
            cbx.IsDropDownOpen = true;
        }

        #region moved

        /// <summary>
        /// 用于实现自定义窗口的拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The drag area is the top 20 pixels across the full window width.
            Rect rectDrag = new Rect(0, 0, this.Width, 20);
            if (rectDrag.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }
        #endregion
    }
}
