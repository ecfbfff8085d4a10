/*
 * Edits the BC table settings of a PCI1553 channel: a fixed set of 32 address checkboxes and a
 * list of table entries, each shown as one summary string. SetParam loads the checkbox flags and
 * clones of the channel's tables into two observable collections bound to list boxes. The user
 * then adds, deletes and inspects entries through the form fields. FillParam writes the checkbox
 * flags and the edited list back into the PCI1553ChnParam that SetParam stored, so SetParam must
 * run first. UI handlers are attached at the end of SetParam and detached by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Channel;
using Algorithm;
using ObdeVio;
namespace PCI1553Setup
{
    /// <summary>
    /// One row of an address checkbox list: IpAddress is the label and IsChecked is the bindable
    /// state that raises PropertyChanged.
    /// </summary>
    internal class WpfAddress : NotifyPropertyChanged
    {
        /// <summary>
        /// Set once before the row is added to a list; it raises no change notification, so a bound
        /// view would not see later changes.
        /// </summary>
        public string IpAddress
        {
            get;
            set;
        }
        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set 
            {
                // Notifying only on a real change matters to RTSet, whose handler clears the other
                // rows: assigning false to a row that is already false raises nothing.
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public WpfAddress()
        {
        }
    }
    /// <summary>
    /// the BC table that be displayed to user
    /// </summary>
    internal class WpfBCTable : NotifyPropertyChanged
    {
        /// <summary>
        /// Public so that SetParam can replace it with a cloned table and FillParam can read it
        /// back. RefreshDisplayString must be called after it changes, because DisplayString does
        /// not follow it on its own.
        /// </summary>
        public BCTable m_BCTable;

        private string _DisplayString;

        public WpfBCTable()
        {
            m_BCTable = new BCTable();
        }
        public string DisplayString
        {
            get { return _DisplayString; }
            set
            {
                if (_DisplayString != value)
                {
                    _DisplayString = value;
                    OnPropertyChanged("DisplayString");
                }
            }
        }

        /// <summary>
        /// Example: send 1:2, receive 3:4, cycle 100, count 10 and m_bSelA 1 give "(1:2)-&gt;(3:4)
        /// , 频率：100 , 数据长度：10 , 通道：A"; any m_bSelA other than 1 shows B.
        /// </summary>
        public void RefreshDisplayString()
        {
            string strSel="";
            if (m_BCTable.m_bSelA==1)
            {
                 strSel="A";
            }
            else
            {
                 strSel="B";
            }
            DisplayString = "(" + m_BCTable.m_nSendAddress + ":"+m_BCTable.m_nSendSubAddress+")"
             + "->" + "(" + m_BCTable.m_nReceiveAddress + ":" + m_BCTable.m_nReceiveSubAddress+")"
             + " , 频率：" + m_BCTable.m_nCycTime + " , 数据长度：" + m_BCTable.m_nDataCount + " , 通道：" + strSel;

        }

    }
    /// <summary>
    /// Interaction logic for BCSet.xaml
    /// </summary>
    public partial class BCSet : UserControl,IParamUI
    {
        /// <summary>
        /// Sets both the number of address rows and the largest number of table entries
        /// Button_Add_Click will accept.
        /// </summary>
        private const int IpAddressCount = 32;//定义UI的地址个数
        private PCI1553ChnParam m_PCI1553ChnParam;
        /// <summary>
        /// Bound to m_IpAddressListBox; index i matches m_bSel[i] in SetParam and FillParam.
        /// </summary>
        private ObservableCollection<WpfAddress> m_Addresses;
        /// <summary>
        /// Bound to TxtListBox; the list order is the order FillParam writes into m_Table.
        /// </summary>
        private ObservableCollection<WpfBCTable> m_Tables;
        public BCSet()
        {
            InitializeComponent();
            m_Addresses = new ObservableCollection<WpfAddress>();
            m_IpAddressListBox.ItemsSource = m_Addresses;
            m_Tables = new ObservableCollection<WpfBCTable>();
            TxtListBox.ItemsSource = m_Tables;

            // The first row is labelled with the looked-up text followed by 1 and the last with
            // 32; all start unchecked.
            for (int i = 0; i < IpAddressCount; i++)
            {
                WpfAddress wpfAddress = new WpfAddress();
                wpfAddress.IpAddress = MultiLanguage.GetText(34108) + (i + 1).ToString();
                wpfAddress.IsChecked = false;
                m_Addresses.Add(wpfAddress);
            }
        }
        #region 设置参数
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="midchnParam"></param>
        public void SetParam(PCI1553ChnParam midchnParam)
        {
            // Detaching first keeps a repeated SetParam from subscribing the handlers twice, and
            // keeps the selection handler from running while the list is rebuilt.
            RemoveEvent();
            m_PCI1553ChnParam = midchnParam;
            // Reads IpAddressCount flags, so m_bSel needs at least 32 entries.
            for (int i=0;i<IpAddressCount;i++)
            {
                if (!midchnParam.m_bSel[i])
                {
                    m_Addresses[i].IsChecked = false;
                }
                else
                {
                    m_Addresses[i].IsChecked = true;
                }
            }
            // Each row holds the result of Clone(); edits made here reach the channel parameter
            // only when FillParam copies them back.
            m_Tables.Clear();
            for(int i=0;i<midchnParam.m_nTableCount;i++)
            {
                WpfBCTable wpfTable = new WpfBCTable();
                wpfTable.m_BCTable = midchnParam.m_Table[i].Clone();
                wpfTable.RefreshDisplayString();
                m_Tables.Add(wpfTable);
            }
            // The selection handler is detached at this point, so it is called directly to fill
            // the form fields from the first entry.
            if (m_Tables.Count > 0)
            {
                TxtListBox.SelectedIndex = 0;
                TxtListBox_SelectionChanged(null, null);
            }

            // Attached last so that loading the values above raises none of these handlers.
            AddEvent();
        }
        #endregion
        /// <summary>
        /// 增加UI事件
        /// </summary>
        private void AddEvent()
        {
            // Each text box is checked both on losing focus and on Return; RemoveEvent detaches
            // exactly this set.
            Button_Add.Click += new RoutedEventHandler(Button_Add_Click);
            Button_Delete.Click += new RoutedEventHandler(Button_Delete_Click);
            TxtListBox.SelectionChanged += new SelectionChangedEventHandler(TxtListBox_SelectionChanged);
            txtSendAddress.KeyDown += new KeyEventHandler(txtSendAddress_KeyDown);
            txtSendAddress.LostFocus += new RoutedEventHandler(txtSendAddress_LostFocus);
            txtSendSubAddress.KeyDown += new KeyEventHandler(txtSendSubAddress_KeyDown);
            txtSendSubAddress.LostFocus += new RoutedEventHandler(txtSendSubAddress_LostFocus);
            txtRecAddress.KeyDown += new KeyEventHandler(txtRecAddress_KeyDown);
            txtRecAddress.LostFocus += new RoutedEventHandler(txtRecAddress_LostFocus);
            txtRecSubAddress.KeyDown += new KeyEventHandler(txtRecSubAddress_KeyDown);
            txtRecSubAddress.LostFocus += new RoutedEventHandler(txtRecSubAddress_LostFocus);
            txtCycTime.KeyDown += new KeyEventHandler(txtCycTime_KeyDown);
            txtCycTime.LostFocus += new RoutedEventHandler(txtCycTime_LostFocus);
            txtDataCount.KeyDown += new KeyEventHandler(txtDataCount_KeyDown);
            txtDataCount.LostFocus += new RoutedEventHandler(txtDataCount_LostFocus);
        }
        /// <summary>
        /// 增加事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Button_Add_Click(object sender, RoutedEventArgs e)
        {
            // The form values go into the BCTable made by the WpfBCTable constructor; nothing is
            // added once 32 entries exist.
            WpfBCTable wpfTable = new WpfBCTable();
            BCTable table = wpfTable.m_BCTable;
            //判断 是否已超过最大容量
            if (m_Tables.Count < IpAddressCount)
            {
                 table.m_bSelA =  RadioButton_A.IsChecked.Value ? 1 : 0;
                 table.m_bSelA = RadioButton_B.IsChecked.Value ? 0 : 1; 
                 // ExtFun.ToInt converts the text with no range check here; the LostFocus checks
                 // only show a message and do not stop an out-of-range value from reaching the
                 // table.
                 table.m_nSendAddress = ExtFun.ToInt(txtSendAddress.Text);
                 table.m_nSendSubAddress = ExtFun.ToInt(txtSendSubAddress.Text);
                 table.m_nReceiveAddress = ExtFun.ToInt(txtRecAddress.Text);
                 table.m_nReceiveSubAddress = ExtFun.ToInt(txtRecSubAddress.Text);
                 table.m_nCycTime = ExtFun.ToInt(txtCycTime.Text);
                 table.m_nDataCount = ExtFun.ToInt(txtDataCount.Text);

                 // Refreshing before Add makes the new row show its summary at once; selecting it
                 // then runs the selection handler, which writes the same values back into the
                 // form.
                 wpfTable.RefreshDisplayString();
                 m_Tables.Add(wpfTable);
                 TxtListBox.SelectedItem = wpfTable;
            }
                       
        }
        /// <summary>
        /// 删除事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing without a selection. A removed entry drops out of the next FillParam,
            // and the form fields keep its values.
            if (TxtListBox.SelectedItem == null)
            {
                return;
            }
            WpfBCTable item = TxtListBox.SelectedItem as WpfBCTable;
            m_Tables.Remove(item);
        }
        /// <summary>
        /// 方便对数据进行修改增加删除 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null when the list is empty or the selected entry has just been removed; the form
            // fields then keep their last values.
            if (TxtListBox.SelectedItem == null)
            {
                return;
            }
            WpfBCTable item = TxtListBox.SelectedItem as WpfBCTable;
            // Only fills the form from the entry. Editing the fields later does not change this
            // entry, because only Button_Add_Click reads them, and it makes a new entry.
            BCTable table = item.m_BCTable;
            txtSendAddress.Text = table.m_nSendAddress.ToString();
            txtSendSubAddress.Text = table.m_nSendSubAddress.ToString();
            txtRecAddress.Text = table.m_nReceiveAddress.ToString();
            txtRecSubAddress.Text = table.m_nReceiveSubAddress.ToString();
            txtCycTime.Text = table.m_nCycTime.ToString();
            txtDataCount.Text = table.m_nDataCount.ToString();

            // Only 1 and 0 set a radio button; any other m_bSelA leaves both as they were.
            if (table.m_bSelA==1)
            {
                RadioButton_A.IsChecked = true;
            }
            if (table.m_bSelA == 0)
            {
                RadioButton_B.IsChecked = true;
            }
        }
        /// <summary>
        /// 发送RT地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSendAddress_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only warns: the text stays in place and nothing is stored. Empty text, non-numeric
            // text, a negative value or a value above 0x7fff (32767) fails, for example "40000" or
            // "-1".
            string strValue = txtSendAddress.Text;
            int nValue;
            if (string.IsNullOrEmpty(strValue) || !int.TryParse(strValue, out nValue) 
                || nValue < 0 || nValue > 0x7fff)
            {
                MessageBox.Show(MultiLanguage.GetText(34122));
            }
            
        }
        /// <summary>
        /// 发送RT地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSendAddress_KeyDown(object sender, KeyEventArgs e)
        {
            // Return runs the same check as leaving the box.
            if (e.Key == Key.Return)
            {
                txtSendAddress_LostFocus(sender, e);
            }
        }
        /// <summary>
        /// 发送子地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSendSubAddress_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same 0 to 0x7fff check and message as the send address.
            string strValue = txtSendSubAddress.Text;
            int nValue;
            if (string.IsNullOrEmpty(strValue) || !int.TryParse(strValue, out nValue) 
                || nValue < 0 || nValue > 0x7fff)
            {
                MessageBox.Show(MultiLanguage.GetText(34122));
            }
            
        }
        /// <summary>
        /// 发送子地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSendSubAddress_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtSendSubAddress_LostFocus(sender, e);
            }
        }
        /// <summary>
        /// 接收RT地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRecAddress_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same range and message as the send address fields.
            string strValue = txtRecAddress.Text;
            int nValue;
            if (string.IsNullOrEmpty(strValue) || !int.TryParse(strValue, out nValue) 
                || nValue < 0 || nValue > 0x7fff)
            {
                MessageBox.Show(MultiLanguage.GetText(34122));
            }
        }
        /// <summary>
        /// 接收RT地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRecAddress_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtRecAddress_LostFocus(sender, e);
            }
        }
        /// <summary>
        /// 接收子地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRecSubAddress_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same range and message as the other address fields.
            string strValue = txtRecSubAddress.Text;
            int nValue;
            if (string.IsNullOrEmpty(strValue) || !int.TryParse(strValue, out nValue) 
                || nValue < 0 || nValue > 0x7fff)
            {
                MessageBox.Show(MultiLanguage.GetText(34122));
            }
        }
        /// <summary>
        /// 接收子地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRecSubAddress_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtRecSubAddress_LostFocus(sender, e);
            }
        }
        /// <summary>
        /// 时间周期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCycTime_LostFocus(object sender, RoutedEventArgs e)
        {
            // Cycle time must be at least 1, unlike the other fields, so "0" fails here and shows
            // its own message.
            string strValue = txtCycTime.Text;
            int nValue;
            if (string.IsNullOrEmpty(strValue) || !int.TryParse(strValue, out nValue) 
                || nValue < 1 || nValue > 0x7fff)
            {
                MessageBox.Show(MultiLanguage.GetText(34123));
            }
        }
        private void txtCycTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtCycTime_LostFocus(sender, e);
            }
        }
        /// <summary>
        /// Data count accepts 0 to 0x7fff and has its own message.
        /// </summary>
        private void txtDataCount_LostFocus(object sender, RoutedEventArgs e)
        {
            string strValue = txtDataCount.Text;
            int nValue;
            if (string.IsNullOrEmpty(strValue) || !int.TryParse(strValue, out nValue) 
                || nValue < 0 || nValue > 0x7fff)
            {
                MessageBox.Show(MultiLanguage.GetText(34124));
            }
        }
        /// <summary>
        /// 数据个数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDataCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtDataCount_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// 去除事件
        /// </summary>
        private void RemoveEvent()
        {
            // Removing a handler that is not attached has no effect, so SetParam can call this
            // before the first AddEvent.
            Button_Add.Click -= new RoutedEventHandler(Button_Add_Click);
            Button_Delete.Click -= new RoutedEventHandler(Button_Delete_Click);
            TxtListBox.SelectionChanged -= new SelectionChangedEventHandler(TxtListBox_SelectionChanged);
            txtSendAddress.KeyDown -= new KeyEventHandler(txtSendAddress_KeyDown);
            txtSendAddress.LostFocus -= new RoutedEventHandler(txtSendAddress_LostFocus);
            txtSendSubAddress.KeyDown -= new KeyEventHandler(txtSendSubAddress_KeyDown);
            txtSendSubAddress.LostFocus -= new RoutedEventHandler(txtSendSubAddress_LostFocus);
            txtRecAddress.KeyDown -= new KeyEventHandler(txtRecAddress_KeyDown);
            txtRecAddress.LostFocus -= new RoutedEventHandler(txtRecAddress_LostFocus);
            txtRecSubAddress.KeyDown -= new KeyEventHandler(txtRecSubAddress_KeyDown);
            txtRecSubAddress.LostFocus -= new RoutedEventHandler(txtRecSubAddress_LostFocus);
            txtCycTime.KeyDown -= new KeyEventHandler(txtCycTime_KeyDown);
            txtCycTime.LostFocus -= new RoutedEventHandler(txtCycTime_LostFocus);
            txtDataCount.KeyDown -= new KeyEventHandler(txtDataCount_KeyDown);
            txtDataCount.LostFocus -= new RoutedEventHandler(txtDataCount_LostFocus);
        }
        #region 实现IParamUI接口
        /// <summary>
        /// 生成新的设置
        /// </summary>
        public void FillParam()
        {
            // Example: with rows 1 and 5 checked, m_bSel[0] and m_bSel[4] become true, every other
            // flag becomes false, and m_nSelCount becomes 2.
            int count = 0;
            for (int i = 0; i < IpAddressCount; i++)
            {
                if (!m_Addresses[i].IsChecked)
                {
                    m_PCI1553ChnParam.m_bSel[i] = false;
                }
                else
                {
                    count++;
                    m_PCI1553ChnParam.m_bSel[i] = true;
                }
            }
            m_PCI1553ChnParam.m_nSelCount = count;
            
            // Only the first Count slots of m_Table are overwritten, and the slots after them keep
            // their old data; m_nTableCount marks how many are in use. m_Table must already hold
            // that many tables, since CopyData writes into existing ones.
            m_PCI1553ChnParam.m_nTableCount = m_Tables.Count;
            for(int i=0;i<m_Tables.Count;i++)
            {
                WpfBCTable item = m_Tables[i];
                BCTable table = m_PCI1553ChnParam.m_Table[i];
                table.CopyData(item.m_BCTable);
            }
        }

        /// <summary>
        /// 获取界面UserControl
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            return this;
        }
        /// <summary>
        /// Detaches the UI handlers; PCI1553View calls this before it drops the control.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
        }
        #endregion


    }
}
