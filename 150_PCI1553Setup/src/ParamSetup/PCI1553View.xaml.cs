/*
 * Hosts the PCI1553 channel page. It finds the first online channel of the PCI1553 style and shows
 * the BCSet, RTSet or MTSet editor for it according to the bus mode. InitUI picks the channel and
 * mode and builds the editor. GroupRadioButton_Click swaps editors when another mode is chosen.
 * DownPassParamButton_Click stores the mode, lets the editor fill the parameter and hands the
 * channel to the hardware controller while sampling is stopped. The current editor is disposed
 * before any replacement and when the page unloads.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Channel;
using Algorithm;
using ObdeVio;
using Common;
using PCI1553Setup;
namespace ParamSetup
{
    /// <summary>
    /// Interaction logic for PCI1553View.xaml
    /// </summary>
    public partial class PCI1553View : UserControl, IParamSetup
    {
        private IMainController m_MainController;
        private IHardWareCtrl m_HardWareCtrl;
        /// <summary>
        /// The editor shown in m_ChildContainer; null when there is no channel or the mode is not
        /// known.
        /// </summary>
        private IParamUI m_IParamUI;
        /// <summary>
        /// The first PCI1553 channel found by InitUI; null when none is online, which makes mode
        /// changes and the status checkbox do nothing.
        /// </summary>
        private HardChannel m_HardChannel;
                   
        public PCI1553View()
        {
            InitializeComponent();
            // Unloading disposes the editor and detaches the handlers; a later InitUI attaches
            // them again.
            this.Unloaded += new RoutedEventHandler(PCI1553View_Unloaded);
        }
        #region 当前界面
        /// <summary>
        /// 析构界面参数
        /// </summary>
        private void DisposeCurrentParamUI()
        {
            if (m_IParamUI != null)
            {
                m_IParamUI.Dispose();
                m_IParamUI = null;
            }
        }
        /// <summary>
        /// Unloaded事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PCI1553View_Unloaded(object sender, RoutedEventArgs e)
        {
            DisposeCurrentParamUI();
            RemoveEvent();
        }

        #endregion
        #region 实现IParamSetup接口
        
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="mIMainController"></param>
        /// <param name="mIHardWareCtrl"></param>
        public void SetParam(IMainController mIMainController, IHardWareCtrl mIHardWareCtrl)
        {
            m_HardWareCtrl = mIHardWareCtrl;
            m_MainController = mIMainController;
            InitUI(true);
        }
        /// <summary>
        /// 增加事件
        /// </summary>
        private void AddEvent()
        {
            MTGroupRadioButton.Click += new RoutedEventHandler(GroupRadioButton_Click);
            RTGroupRadioButton.Click += new RoutedEventHandler(GroupRadioButton_Click);
            BCGroupRadioButton.Click += new RoutedEventHandler(GroupRadioButton_Click);
            DownPassParamButton.Click += new RoutedEventHandler(DownPassParamButton_Click);
            cbChannelStatus.Click += new RoutedEventHandler(cbChannelStatus_Click);
        }
        /// <summary>
        /// 去掉事件
        /// </summary>
        private void RemoveEvent()
        {
            MTGroupRadioButton.Click -= new RoutedEventHandler(GroupRadioButton_Click);
            RTGroupRadioButton.Click -= new RoutedEventHandler(GroupRadioButton_Click);
            BCGroupRadioButton.Click -= new RoutedEventHandler(GroupRadioButton_Click);
            DownPassParamButton.Click -= new RoutedEventHandler(DownPassParamButton_Click);
            cbChannelStatus.Click -= new RoutedEventHandler(cbChannelStatus_Click);
        }
        /// <summary>
        /// 通道状态修改事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbChannelStatus_Click(object sender, RoutedEventArgs e)
        {
            if (m_HardChannel == null)
            {
                return;
            }
            // Sampling is stopped before the change and restarted after ChangeChannelInfo, in the
            // same order DownPassParamButton_Click uses.
            m_MainController.StopSample(false);

            bool bUsed = cbChannelStatus.IsChecked.Value;

            m_HardChannel.m_bChanUsedFlag = bUsed;
            m_HardWareCtrl.ChangeChannelInfo(new List<HardChannel>() { m_HardChannel });

            m_MainController.ScopSample();
        }
        /// <summary>
        /// 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // The Tag of each mode radio button holds the mode number that ChangeMode expects.
            RadioButton rb = e.OriginalSource as RadioButton;
            ChangeMode(ExtFun.ToInt(rb.Tag.ToString()));
        }
        /// <summary>
        /// 根据Tag值改变当前模式
        /// </summary>
        /// <param name="mode">当前模式</param>
        private void ChangeMode(int mode)
        {
            // The old editor is disposed and removed before the channel check, so with no channel
            // the container stays empty.
            DisposeCurrentParamUI();
            m_ChildContainer.Child = null;
            if (m_HardChannel == null)
            {
                return;
            }
            IParamUI paramUI=null;
            //改用TAG标记
            if (mode == 3)
            {
                paramUI = new MTSet();
            }
            else if (mode == 2)
            {
                paramUI = new RTSet();
            }
            else if (mode == 1)
            {
                paramUI = new BCSet();
            }
            if (paramUI == null)
            {
                return;
            }
            // Switching the editor here does not change m_nBusMode, which is written only when the
            // parameters are sent.
            paramUI.SetParam(GetPCI1553ChnParam());
            m_IParamUI = paramUI;
            m_ChildContainer.Child = paramUI.GetUserControl();

        }
        
        
        public void DownPassParamButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_IParamUI!=null)
            {
		        m_MainController.StopSample(false);
                // Stays 0 when no mode button is checked. The loop casts every child of modePanel
                // to RadioButton and reads its Tag, so the panel may hold only radio buttons with
                // numeric Tags.
                int nSel = 0;
                //需要重新设定各个模式设置
                foreach (RadioButton  item in modePanel.Children)
                {
                    if (item.IsChecked == true)
                    {
                        nSel = ExtFun.ToInt(item.Tag.ToString());
                        break;
                    }
                }
                GetPCI1553ChnParam().m_nBusMode = nSel;
                //1553要求当前设置参数立即生效
                m_IParamUI.FillParam();

		    	//更新需要更新的对象为最新结果
		    	m_HardWareCtrl.ChangeChannelInfo(new List<HardChannel>() { m_HardChannel });
                m_MainController.ScopSample();
            }
        }

 
        public void DisposeControl()
        {
            
        }
        public UserControl GetUserControl()
        {
            return this;
        }
        /// <summary>
        /// 获取1553通道的参数
        /// </summary>
        /// <returns></returns>
        private PCI1553ChnParam GetPCI1553ChnParam()
        {
            // Requires m_HardChannel to be set; the as-cast gives null when m_MeasureInfo is not a
            // PCI1553ChnParam.
            return m_HardChannel.m_MeasureInfo as PCI1553ChnParam;
        }

        #endregion
        #region 实现IParamSetup接口
        /// <summary>
        /// 初始化界面
        /// </summary>
        public void InitUI(bool isLoad)
        {
            // Detaching and resetting first lets InitUI run again without subscribing the handlers
            // twice.
            RemoveEvent();
            // 界面析构
            DisposeCurrentParamUI();

            m_ChildContainer.Child = null;
            m_HardChannel = null;
            cbChannelStatus.IsChecked = false;

            List<HardChannel> HardChannelList = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.PCI1553_CHANNEL_STYLE);

            // Without a PCI1553 channel the page stays empty and its handlers stay detached.
            if (HardChannelList == null || HardChannelList.Count == 0)
            {
                return;
            }

            m_HardChannel = HardChannelList[0];

            // Example: a stored mode of 2 checks only the button tagged 2, and ChangeMode shows
            // RTSet.
            int mode = GetPCI1553ChnParam().m_nBusMode;
            bool bChecked;
            //设置测量模式
            foreach (RadioButton item in modePanel.Children)
            {
                bChecked = false;
                if (ExtFun.ToInt(item.Tag.ToString()) == mode)
                {
                    bChecked = true;
                }
                item.IsChecked = bChecked;
            }
            //改变模式
            ChangeMode(mode);

			//通道使能设置，必须在具体设备之后
            cbChannelStatus.IsChecked = m_HardChannel.IsChannelUsed();

            // Attached last, so the setup above runs without triggering the page's handlers.
            AddEvent();
        }

        #endregion
    }
}
