/*
 * A WPF control for editing the settings of RS422 hardware channels. SetParam must run before
 * InitUI, because InitUI and the click handlers call the main controller it stores. InitUI builds
 * one radio button per RS422 channel, and selecting one fills ShowChannels with that channel's
 * used signals and shows its baud rate. Edits to name, unit, detail or baud rate are written into
 * both the row and the underlying parameter object. ChangeChannelInfo then stops sampling and
 * sends the whole channel to the hardware controller.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Channel;
using Algorithm;

namespace ParamSetup
{
    /// <summary>
    ///RS422View.xaml 的交互逻辑
    /// </summary>
    public partial class RS422View : UserControl, IParamSetup, IChat, INotifyPropertyChanged
    {
        private IHardWareCtrl m_HardWareCtrl = null;                    //硬件控制类，向此类发送命令控制仪器
        private IMainController m_MainController = null;                //主控制类
        private List<WPFRS422Param> m_Messages = null;

        private AnalysisTime m_AnalysisTime = null;                     //分析时间
        private HardChannel m_HardChannel = null;                       //硬件通道参数
        /// <summary>
        /// Together with m_ChnId, this keeps the selected channel between InitUI calls, so
        /// InitGroup can check the same button again when isLoad is false.
        /// </summary>
        private int m_MachineId;                                        //所选测量方式对应的机器Id
        /// <summary>
        /// This holds the channel's m_nChannelID, not m_nMacChnID, matching the second part of each
        /// radio button's Tag.
        /// </summary>
        private int m_ChnId;                                               //所选测量方式对应的通道Id
        /// <summary>
        /// The numeric entries are parsed with int.TryParse in ChangeBoteRate. The last, localized
        /// entry is not a number; selecting it shows tbBote so a custom rate can be typed.
        /// </summary>
        private ObservableCollection<string> m_BoteRates = new ObservableCollection<string>() { "4800", "9600", "19200", "38400", "57600", "115200", "128000", "256000", ObdeVio.MultiLanguage.GetText(51556) };

        /// <summary>
        /// 左侧通道信息
        /// </summary>
        private ObservableCollection<WPFRS422Param> _showChannels;
        public ObservableCollection<WPFRS422Param> ShowChannels
        {
            get { return _showChannels; }
            set
            {
                _showChannels = value;
                OnPropertyChanged("ShowChannels");
            }
        }
        public RS422View()
        {
            InitializeComponent();
            m_Messages = new List<WPFRS422Param>();
            _showChannels = new ObservableCollection<WPFRS422Param>();
            // The grid is given this one instance here, so the handlers clear and refill the
            // collection instead of replacing it through the setter.
            datagrid.ItemsSource = ShowChannels;
            cmbBoteRate.ItemsSource = m_BoteRates;
        }

        private bool _IsCanModifyParam = true;

        /// <summary>
        /// 设置界面参数
        /// </summary>
        /// <param name="maincontroller">主控制器</param>
        /// <param name="hardctrl">硬件控制器</param>
        /// <param name="_AnalysisTime">分析时间</param>
        public void SetParam(IMainController maincontroller, IHardWareCtrl hardctrl, AnalysisTime _AnalysisTime)
        {
            m_MainController = maincontroller;
            m_HardWareCtrl = hardctrl;
            m_AnalysisTime = _AnalysisTime;
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        /// <param name="isLoad">是否是加载界面，加载界面IsLoad=true,单击软件框体设置按钮IsLoad=false</param>
        public void InitUI(bool isLoad)
        {
            // This is reset so that a stale channel is not kept. If no RS422 channels exist, it
            // stays null and the baud rate handlers return early.
            m_HardChannel = null;
            List<HardChannel> listHardChannels = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.RS422_CHANNEL_STYLE);
            if (listHardChannels == null || listHardChannels.Count == 0)
            {
                return;
            }
            InitGroup(listHardChannels, isLoad);
            // Sampling is stopped after the buttons are built and the channel selected, which is
            // the state in which parameters are edited.
            m_MainController.StopSample(false);
            SetIsCanModifyParam();
        }

        /// <summary>
        /// 初始化测量方式
        /// </summary>
        /// <param name="listHardChannels">硬件通道集合</param>
        /// <param name="IsLoad">是否是加载界面，加载界面IsLoad=true,单击软件框体设置按钮IsLoad=false</param>
        private void InitGroup(List<HardChannel> listHardChannels, bool IsLoad)
        {
            spMachine.Children.Clear();
            spMachine.Visibility = Visibility.Collapsed;
            // The button panel is shown only when there is more than one channel. A single channel
            // still gets a button and is selected, but stays hidden.
            if (listHardChannels.Count > 1)
            {
                spMachine.Visibility = Visibility.Visible;
            }
            for (int i = 0; i < listHardChannels.Count; i++)
            {
                RadioButton planDropDown = new RadioButton();
                // The label shows one-based numbers and pads the channel number to two digits. For
                // example, machine 0 and channel 4 give "1-05", while channel 9 gives "1-10".
                string strText = string.Format((listHardChannels[i].m_nMacChnID + 1) > 9 ? "{0}-{1}" : "{0}-0{1}",
                listHardChannels[i].m_nMachineID + 1, listHardChannels[i].m_nMacChnID + 1);
                planDropDown.Content = strText;
                // The Tag holds the zero-based machine ID and channel ID as "machine,channel", for
                // example "0,3", and btnChangeMachine_Click splits it back.
                planDropDown.Tag = listHardChannels[i].m_nMachineID + "," + listHardChannels[i].m_nChannelID;
                planDropDown.Style = (Style)this.TryFindResource("RadioButtonStyle");
                planDropDown.Click += btnChangeMachine_Click;
                planDropDown.Height = 30;
                planDropDown.Width = 80;
                planDropDown.Margin = new Thickness(10, 0, 10, 2);
                spMachine.Children.Add(planDropDown);
                //加载到改方式默认第一个为点选中
                planDropDown.GroupName = "GpMachines";
                // Setting IsChecked from code does not raise Click, so the handler is called
                // directly to load the rows. It also replaces m_MachineId with the value from the
                // Tag.
                if (IsLoad && i == 0)
                {
                    m_MachineId = 0;
                    planDropDown.IsChecked = true;
                    this.btnChangeMachine_Click(planDropDown, null);
                }
                //之前选中的测量方式还选中
                else if (listHardChannels[i].m_nMachineID == m_MachineId && listHardChannels[i].m_nChannelID == m_ChnId)
                {
                    planDropDown.IsChecked = true;
                    this.btnChangeMachine_Click(planDropDown, null);
                }
            }
        }

        //显示波特率
        private void ShowBoteRate()
        {
            if (m_HardChannel == null)
            {
                return;
            }
            RS422Param param = m_HardChannel.m_MeasureInfo as RS422Param;
            if (param == null)
            {
                return;
            }
            // A known rate such as 9600 is shown in the combo box and the custom box is hidden. An
            // unlisted rate such as 1000000 selects the custom entry and shows tbBote.
            if (m_BoteRates.Contains(param.m_BaudRate.ToString()))
            {
                tbBote.Visibility = System.Windows.Visibility.Collapsed;
                cmbBoteRate.Text = param.m_BaudRate.ToString();
            }
            else
            {
                tbBote.Visibility = System.Windows.Visibility.Visible;
                cmbBoteRate.Text = ObdeVio.MultiLanguage.GetText(51556);
            }
            tbBote.Text = param.m_BaudRate.ToString();
        }

        /// <summary>
        /// 不同测量方式点选
        /// </summary>
        private void btnChangeMachine_Click(object sender, RoutedEventArgs e)
        {
            RadioButton btn = sender as RadioButton;
            string strMachainChannel = btn.Tag.ToString();
            // int.Parse expects the "machine,channel" Tag built in InitGroup.
            m_MachineId = int.Parse(strMachainChannel.Split(',')[0]);
            m_ChnId = int.Parse(strMachainChannel.Split(',')[1]);
            // The channel list is fetched again, so the row references point at the current
            // HardChannel objects. If none matches, m_HardChannel keeps its previous value.
            List<HardChannel> listHardChannels = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.RS422_CHANNEL_STYLE);
            foreach (var item in listHardChannels)
            {
                if (item.m_nMachineID == m_MachineId && item.m_nChannelID == m_ChnId)
                {
                    this.m_HardChannel = item;
                    break;
                }
            }
            if (m_HardChannel == null)
            {
                return;
            }
            RS422Param param = m_HardChannel.m_MeasureInfo as RS422Param;
            if (param != null)
            {
                // Only signals with m_Used set become rows, so SignalStatus is always 1 here.
                // Every row shows the same ID, the channel label.
                ShowChannels.Clear();
                foreach (var item in param.m_ChnParams)
                {
                    if (item.m_Used)
                    {
                        // Each row keeps the shared HardChannel and its own SignalBaseParam, so an
                        // edit can change the parameter and resend the channel.
                        WPFRS422Param tmpChn = new WPFRS422Param()
                        {
                            m_HardWareUser = m_HardWareCtrl,
                            m_HardChannel = m_HardChannel,
                            m_lstUnit = IniCfgQuery.m_lstUnit,
                            ID = string.Format((m_HardChannel.m_nMacChnID + 1) > 9 ? "{0}-{1}" : "{0}-0{1}",
                    m_HardChannel.m_nMachineID + 1, m_HardChannel.m_nMacChnID + 1),
                            Name = item.m_Name,
                            Unit = item.m_Unit,
                            SignalDetail = item.m_Detail,
                            SignalStatus = item.m_Used ? 1 : 0,
                            m_RS422BaseParam = item,
                        };
                        ShowChannels.Add(tmpChn);
                    }
                }
            }
            ShowBoteRate();
        }

        /// <summary>
        /// 停止采集，然后调用更新通道接口
        /// </summary>
        /// <param name="hardChannel">硬件参数</param>
        private void ChangeChannelInfo(HardChannel hardChannel)
        {
            //切换一般前先停止采集
            m_MainController.StopSample(false);
            m_HardWareCtrl.ChangeChannelInfo(new System.Collections.Generic.List<HardChannel>() { hardChannel });
        }
        #region IParamSetup 成员
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {

        }

        public void RefreshChat()
        {
        }

        public void WaitChatRefresh()
        {
        }
        #endregion

        #region IBaseControl 成员

        /// <summary>
        /// 启动采集之前调用
        /// </summary>
        /// <param name="sampleinfo"></param>
        /// <returns></returns>
        public bool PrepareSample(Sample_Info sampleinfo)
        {
            SetIsCanModifyParam();
            return true;
        }

        public bool EndSample()
        {
            return true;
        }

        public void StartReCal(List<string> ListRunNumber)
        {

        }

        public void EndReCal(List<string> ListRunNumber)
        {

        }

        /// <summary>
        /// 获取仪器最小数据块连续数量
        /// </summary>
        public void GetMinContinueDataCount(ref int nBlockSize)
        {
           
        }

        private void SetIsCanModifyParam()
        {
        }
        private bool IsCanModifyParam
        {
            get { return _IsCanModifyParam; }
            set
            {
                // The value is stored only when it changes, and no PropertyChanged event is raised
                // for it.
                if (_IsCanModifyParam != value)
                {
                    _IsCanModifyParam = value;
                }
            }
        }
        #endregion

        #region IDisposeAble 成员

        public UserControl GetUserControl()
        {
            return this;
        }

        public void DisposeControl()
        {
            // Only the rows are cleared; the radio buttons in spMachine remain until the next
            // InitGroup.
            DisposeChannels();
        }
        #endregion

        #region 支持界面绑定
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        private void DisposeChannels()
        {
            ShowChannels.Clear();
        }

        private void tbName_LostFocus(object sender, RoutedEventArgs e)
        {
            string name = (sender as TextBox).Text;
            WPFRS422Param chn = (sender as TextBox).DataContext as WPFRS422Param;
            // Nothing is sent when the text equals the row's Name. An unchanged field, or a
            // LostFocus after Enter has already committed the text, causes no hardware call.
            if (chn.Name != name)
            {
                // The chained assignment updates the row and the underlying parameter to the same
                // value before the channel is resent.
                chn.m_RS422BaseParam.m_Name = chn.Name = name;
                ChangeChannelInfo(chn.m_HardChannel);
            }
        }

        private void tbName_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter runs the same commit as losing focus, so an edit can be applied
            // without leaving the field.
            if (e.Key == Key.Return)
            {
                tbName_LostFocus(sender, e);
            }
        }
        private void tbUnit_LostFocus(object sender, RoutedEventArgs e)
        {
            // The unit is read from the combo box's text, so a typed value that is not in the list
            // is accepted.
            string name = (sender as ComboBox).Text;
            WPFRS422Param chn = (sender as ComboBox).DataContext as WPFRS422Param;
            if (chn.Unit != name)
            {
                chn.m_RS422BaseParam.m_Unit = chn.Unit = name;
                ChangeChannelInfo(chn.m_HardChannel);
            }
        }

        private void tbUnit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbUnit_LostFocus(sender, e);
            }
        }

        private void cmbUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox currentBox = sender as ComboBox;
            WPFRS422Param param = currentBox.DataContext as WPFRS422Param;
            // A null SelectedItem, such as when the selection is cleared, is ignored.
            if (currentBox.SelectedItem != null)
            {
                string name = currentBox.SelectedItem.ToString();
                if (param.Unit != name)
                {
                    param.m_RS422BaseParam.m_Unit = param.Unit = name;
                    ChangeChannelInfo(param.m_HardChannel);
                }
            }
        }

        private void tbDetail_LostFocus(object sender, RoutedEventArgs e)
        {
            string name = (sender as TextBox).Text;
            WPFRS422Param chn = (sender as TextBox).DataContext as WPFRS422Param;
            if (chn.SignalDetail != name)
            {
                chn.m_RS422BaseParam.m_Detail = chn.SignalDetail = name;
                ChangeChannelInfo(chn.m_HardChannel);
            }
        }

        private void tbDetail_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbDetail_LostFocus(sender, e);
            }
        }

        private void tbBote_LostFocus(object sender, RoutedEventArgs e)
        {
            int bote;
            // Non-numeric text such as "abc" is ignored, as is any input when no channel is
            // selected. The stored rate then stays unchanged.
            if (!int.TryParse(tbBote.Text.ToString(), out bote) || m_HardChannel == null)
            {
                return;
            }
            RS422Param param = m_HardChannel.m_MeasureInfo as RS422Param;
            if (param == null)
            {
                return;
            }
            if (param.m_BaudRate != bote)
            {
                // The tip is shown only when the rate really changes, and stays up while the
                // channel is resent.
                m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(51557), false);
                param.m_BaudRate = bote;
                ChangeChannelInfo(m_HardChannel);
                tbBote.Text = bote.ToString();
                m_MainController.HideTip();
            }
        }

        private void tbBote_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbBote_LostFocus(sender, e);
            }
        }
        private void cmbBoteRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing the custom entry only reveals tbBote. The rate changes later, when that
            // text is committed.
            if (cmbBoteRate.SelectedItem.ToString() == ObdeVio.MultiLanguage.GetText(51556))
            {
                tbBote.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            tbBote.Visibility = System.Windows.Visibility.Collapsed;
            ChangeBoteRate();
        }

        private void ChangeBoteRate()
        {
            int bote;
            // Only the numeric list entries reach this call, because the custom entry returns
            // earlier in the SelectionChanged handler.
            if (!int.TryParse(cmbBoteRate.SelectedItem.ToString(), out bote) || m_HardChannel == null)
            {
                return;
            }
            RS422Param param = m_HardChannel.m_MeasureInfo as RS422Param;
            if (param == null)
            {
                return;
            }
            if (param.m_BaudRate != bote)
            {
                m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(51557), false);
                param.m_BaudRate = bote;
                ChangeChannelInfo(m_HardChannel);
                tbBote.Text = bote.ToString();
                m_MainController.HideTip();
            }
        }
     }
}
