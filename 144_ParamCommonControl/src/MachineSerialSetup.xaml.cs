/*
 * Lists each chassis with its IP and serial number from the hardware control in a grid, and writes
 * edited serial numbers back for the rows the user marks. SetParam stores the controller and calls
 * Init, which refills m_lstWpfMachine, the list bound to datagrid in the constructor. Edits pass
 * through tbSerialNo_LostFocus, which limits them to 10 characters, and clicking a row's image
 * toggles IsUse between 0 and 1. btnWriteSerialNo_Click copies each marked row's serial into its
 * Channel_Key_Value and sends them together in one ChangeAllMacSerialNo call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using ObdeVio;
using Channel;
using Common;

namespace ParamCommonControl
{
    /// <summary>
    /// MachineSerialSetup.xaml 的交互逻辑
    /// 机箱序列号设置对话框
    /// </summary>
    public partial class MachineSerialSetup : Window, IDisposable
    {
        /// <summary>
        /// Grid rows, one per entry from GetAllMacSerialNo, in the same order.
        /// </summary>
        private List<WpfMachine> m_lstWpfMachine = new List<WpfMachine>();

        /// <summary>
        ///  主控制器接口
        ///  包括当前模块相关配置信息
        /// </summary>
        private IMainController m_IMainController;

        public MachineSerialSetup()
        {
            InitializeComponent();

            // Bound before any data exists; Init later fills this same list object.
            datagrid.ItemsSource = m_lstWpfMachine;
        }

        /// <summary>
        ///  初始化当前模块控件
        /// </summary>
        /// <param name="maincontroller"></param>
        public void SetParam(IMainController maincontroller)
        {
            m_IMainController = maincontroller;

            // Init reads through m_IMainController, so the controller must be stored before this
            // call.
            Init();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Only empties the row list; the controller reference is kept.
            m_lstWpfMachine.Clear();
        }

        /// <summary>
        ///  初始化数据
        /// </summary>
        public void Init()
        {
            List<Channel_Key_Value> lstChannel = m_IMainController.GetHardWareCtrl().GetAllMacSerialNo();

            // Clearing first makes a second Init replace the rows rather than append to them.
            m_lstWpfMachine.Clear();

            for (int i = 0; i < lstChannel.Count; i++)
            {
                Channel_Key_Value chn = lstChannel[i];
                WpfMachine wpfMachine = new WpfMachine(i, chn);
                m_lstWpfMachine.Add(wpfMachine);
            }
        }

        private void tbSerialNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the text the same way losing focus does, passing no event args.
            if (e.Key == Key.Enter)
            {
                this.tbSerialNo_LostFocus(sender, null);
            }
        }

        private void tbSerialNo_LostFocus(object sender, EventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            WpfMachine wpfMachine = txtBox.DataContext as WpfMachine;
            if (txtBox == null || wpfMachine == null)
            {
                return;
            }
            string newSerialNo = txtBox.Text;

            // Example: an 11-character entry is refused and the box shows the stored serial again;
            // 10 characters are accepted.
            if (newSerialNo.Length > 10)
            {//最多10个字符
                MessageBox.Show(MultiLanguage.GetText(31251));
                txtBox.Text = wpfMachine.SerialNo;
                return;
            }
            wpfMachine.SerialNo = txtBox.Text;
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            WpfMachine wpfMachine = img.DataContext as WpfMachine;

            // Flips the mark; any value other than 1 becomes 1.
            if (wpfMachine.IsUse == 1)
            {//0=不选  1=选中
                wpfMachine.IsUse = 0;
            }
            else
            {
                wpfMachine.IsUse = 1;
            }
        }

        private void btnWriteSerialNo_Click(object sender, RoutedEventArgs e)
        {
            List<Channel_Key_Value> lstChannel = new List<Channel_Key_Value>();
            foreach (WpfMachine wpfmachine in m_lstWpfMachine)
            {
                if (wpfmachine.IsUse == 1)//0=不选  1=选中
                {
                    // The serial is copied into ChannelKey only for marked rows, just before
                    // sending.
                    wpfmachine.ChannelKey.m_strInfo = wpfmachine.SerialNo;
                    lstChannel.Add(wpfmachine.ChannelKey);
                }
            }

            // With no row marked, a message is shown and nothing is written.
            if (lstChannel.Count <= 0)
            {//没有选择系统
                MessageBox.Show(MultiLanguage.GetText(31250));
                return;
            }

            // The result says whether the write succeeded, and each outcome gets its own message.
            bool bret = m_IMainController.GetHardWareCtrl().ChangeAllMacSerialNo(lstChannel);

            if (bret == true)
            {//写系统编号成功
                MessageBox.Show(MultiLanguage.GetText(31249));
            }
            else
            {//写系统编号失败 
                MessageBox.Show(MultiLanguage.GetText(31250));
            }
        }
    }

    /// <summary>
    ///  表格显示类
    /// </summary>
    public class WpfMachine : INotifyPropertyChanged
    {
        /// <summary>
        /// Each row starts unmarked (IsUse 0); MachineId holds the text form of m_nMachineID.
        /// </summary>
        public WpfMachine(int index, Channel_Key_Value chn)
        {
            this.ChannelKey = chn;

            this.MachineId = chn.m_nMachineID.ToString();
            this.IPAddress = chn.m_strIP;
            this.SerialNo = chn.m_strInfo;
            this.IsUse = 0;
        }

        public int Index { get; set; }

        /// <summary>
        /// 机箱号
        /// </summary>
        public string MachineId { get; set; }

        /// <summary>
        /// IP
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// 系统编号
        /// </summary>
        private string serialNo;
        public string SerialNo
        {
            set
            {
                // PropertyChanged is raised only on a real change, so assigning the same serial
                // sends no notification.
                if (this.serialNo != value)
                {
                    this.serialNo = value;
                    this.OnPropertyChanged("SerialNo");
                }
            }

            get
            {
                return serialNo;
            }
        }

        /// <summary>
        ///  是否写入系统编号  0=不选  1=选中
        /// </summary>
        private int isuse;
        public int IsUse
        {
            get { return this.isuse; }
            set
            {
                // As with SerialNo, only a changed value notifies the grid.
                if (this.isuse != value)
                {
                    this.isuse = value;
                    this.OnPropertyChanged("IsUse");
                }
            }
        }

        /// <summary>
        /// Kept so the write button can send back the entry this row came from, carrying the edited
        /// serial.
        /// </summary>
        public Channel_Key_Value ChannelKey;

        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no listener is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
