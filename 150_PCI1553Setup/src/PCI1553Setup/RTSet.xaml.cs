/*
 * Edits the RT settings of a PCI1553 channel as 32 address checkboxes, of which at most one stays
 * checked. A PropertyChanged handler on every row clears the other rows whenever a row's IsChecked
 * changes. Each change made by the code detaches that row's handler first, so the clearing does
 * not run again. SetParam shows only the first set flag of the channel parameter, and FillParam
 * writes the flags and their count back, so m_nSelCount ends up 0 or 1.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;

using Channel;
using Algorithm;
using ObdeVio;
namespace PCI1553Setup
{
    /// <summary>
    /// Interaction logic for RTSet.xaml
    /// </summary>
    public partial class RTSet : UserControl,IParamUI
    {
        private const int IpAddressCount = 32;//定义UI的地址个数
        private PCI1553ChnParam m_PCI1553ChnParam;
        private ObservableCollection<WpfAddress> m_Addresses;
        public RTSet()
        {
            InitializeComponent();
            m_Addresses = new ObservableCollection<WpfAddress>();
            m_IpAddressListBox.ItemsSource = m_Addresses;

            for (int i = 0; i < IpAddressCount; i++)
            {
                WpfAddress wpfAddress = new WpfAddress();
                AddPropertyChangedEvent(wpfAddress);
                wpfAddress.IpAddress = MultiLanguage.GetText(34108) + (i + 1).ToString();
                wpfAddress.IsChecked = false;
                m_Addresses.Add(wpfAddress);
            }
        }
        #region UI中的勾选事件
        private void AddPropertyChangedEvent(WpfAddress item)
        {
            if (item != null)
            {
                item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Address_PropertyChanged);
            }
        }
        private void RemovePropertyChangedEvent(WpfAddress item)
        {
            if (item != null)
            {
                item.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Address_PropertyChanged);
            }
        }
        /// <summary>
        /// Example: checking row 3 while row 7 is checked clears row 7. Unchecking a row also runs
        /// the loop, but the other rows are already false, so nothing more fires.
        /// </summary>
        private void Address_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            WpfAddress senderAddress = sender as WpfAddress;
            //勾选框 切换事件 其他的 全部变成不选 ，使得只能有一个被选，有RT
            switch (e.PropertyName)
            {
                case "IsChecked":
                    foreach(WpfAddress item in m_Addresses)
                    {
                        //如果不是触发事件的这个控件 设置为未选中
                        if (item!=senderAddress)
                        {
                            // Detaching around the assignment keeps this handler from running
                            // again for each row it clears.
                            RemovePropertyChangedEvent(item);
                            item.IsChecked = false;
                            AddPropertyChangedEvent(item);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion
        #region 实现IParamUI接口
        /// <summary>
        /// 获取UserControl
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            return this;
        }
        /// <summary>
        /// 析构
        /// </summary>
        public void Dispose()
        {
            // Removes the handlers added in the constructor, so the rows stop calling back into
            // this control.
            foreach (WpfAddress item in m_Addresses)
            {
                RemovePropertyChangedEvent(item);
            }
        }
        /// <summary>
        /// 参数处理
        /// </summary>
        public void FillParam()
        {
            // Writes into the object stored by SetParam, which must run first.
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
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="midchnParam"></param>
        public void SetParam(PCI1553ChnParam midchnParam)
        {
            m_PCI1553ChnParam = midchnParam;
            // Index of the first set flag, or -1 when none is set; later flags are ignored. For
            // example, flags at 3 and 7 check only the fourth row.
            int visible = -1;
            for (int i = 0; i < IpAddressCount; i++)
            {
                if (midchnParam.m_bSel[i])
                {
                    visible = i;
                    break;
                }
            }
            // Clears every row with its handler detached, so no clear starts the one-selection
            // logic.
            for (int i = 0; i < m_Addresses.Count; i++)
            {
                WpfAddress wpfAddress = m_Addresses[i];
                RemovePropertyChangedEvent(wpfAddress);
                wpfAddress.IsChecked = false;
                AddPropertyChangedEvent(wpfAddress);
            }
            //选中的一种
            if (visible != -1)
            {
                WpfAddress wpfAddress = m_Addresses[visible];
                RemovePropertyChangedEvent(wpfAddress);
                wpfAddress.IsChecked = true;
                AddPropertyChangedEvent(wpfAddress);
            }
        }
        #endregion
    }
}
