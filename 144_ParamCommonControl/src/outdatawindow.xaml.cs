/*
 * Shows three output-data views in tabs and ties them to one Refresh button and one Close button.
 * The constructor puts the views in a list and tells each which window owns it. SetParam must then
 * be called: it hands every view the controller and hardware objects, sets which tabs are shown
 * from the hardware configuration file, selects the first visible tab, and only then attaches the
 * button and tab handlers. Views report back through CheckRefreshButtonStatus. Close confirms
 * every view, and the Closed handler then disposes them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using Common;
using Channel;

namespace ParamCommonControl
{
    /// <summary>
    /// 数据输出管理窗口
    /// </summary>
    public partial class OutDataWindow : FenbeVel.DHWindow
    {
        /// <summary>
        /// The list is kept in the order landaren, valrolor, third. SetParam, the Close button and
        /// the Closed handler all walk it, so a view is wired, confirmed and disposed only if it is
        /// in this list.
        /// </summary>
        List<OutDataBase> lstOutDataBase;
        /// <summary>
        /// 构造函数
        /// </summary>
        public OutDataWindow()
        {
            InitializeComponent();
            this.Closed += OutDataWindow_Closed;
            lstOutDataBase = new List<OutDataBase>();
            lstOutDataBase.Add(landarenOutData);
            lstOutDataBase.Add(valrolorOutData);
            lstOutDataBase.Add(thirdOutData);
            lstOutDataBase.ForEach(F => F.m_Owner = this);//指示我属于那个Window,从而能够引导他的子类知道如何加载资源字典。
        }

        void OutDataWindow_Closed(object sender, EventArgs e)
        {
            // The button and tab handlers are detached first, so no late click or selection change
            // is routed to views that are being disposed.
            RemoveEvent();
            //子窗口的资源字典回收
            foreach (OutDataBase t in lstOutDataBase)
            {
                t.CheckRefreshButtonStatus -= CheckRefreshButtonStatus;
                t.Dispose();
            }
        }
        #region 外部接口

        /// <summary>
        /// 设置界面内容
        /// </summary>
        /// <param name="maincontrol">主控制接口IMainController</param>
        /// <param name="ctrl">硬件控制类</param>
        public void SetParam(Common.IMainController maincontrol,Common.IHardWareCtrl ctrl)
        {
            //工作模式切换的情况
            RemoveEvent();

            // Handlers stay detached while the views are set up and the tab is selected, so
            // SelectionChanged cannot fire halfway through; the refresh state is worked out
            // explicitly near the end instead.
            for (int i = 0; i < lstOutDataBase.Count; i++)
            {
                OutDataBase out_d = lstOutDataBase[i];
                out_d.CheckRefreshButtonStatus += CheckRefreshButtonStatus;
                lstOutDataBase[i].SetParam(maincontrol, ctrl);
            }

            // This must come before InitTabControlSelectIndex, which picks the first tab that is
            // already visible.
            SetVisibility(maincontrol, ctrl);
            InitTabControlSelectIndex();

            SetCurrentOutDataViewRefreshButtonEnable();
            // Handlers are attached last. Because RemoveEvent ran first, a second SetParam call,
            // such as on a work-mode switch, does not attach them twice.
            AddEvent();
        }
        /// <summary>
        /// 检查刷新按钮状态
        /// </summary>
        /// <param name="outdataView"></param>
        void CheckRefreshButtonStatus(OutDataBase outdataView)
        {
            // The state is taken from the view that reported it, which is not necessarily the view
            // in the selected tab.
            this.btnRefresh.IsEnabled = outdataView.IsRefreshButtonEnable();
        }

        /// <summary>
        /// 初始化界面选中索引
        /// </summary>
        void InitTabControlSelectIndex()
        {
            var tabItems = this.outDataTabControl.Items;
            // Tabs are scanned in order. For example, if tab 0 is collapsed and tab 1 is visible,
            // SelectedIndex becomes 1. If no tab is visible, the selection is left unchanged.
            for (int i = 0; i < tabItems.Count; i++)
            {
                var item = tabItems[i] as TabItem;
                if (item.Visibility == System.Windows.Visibility.Visible)
                {
                    this.outDataTabControl.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// 设置界面中Tab的显示情况
        /// </summary>
        private void SetVisibility(IMainController maincontrol, IHardWareCtrl ctrl)
        {
            CommonIniFile configFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            bool isSupportValrolor = configFile.ReadInt("SystemParameter", "SupportValrolor", 0) == 1;//特别读取
            // The valrolor tab also shows when the controller reports snapshot support, even if
            // the config flag is not 1.
            if (maincontrol.IsSupportSnapShot() || isSupportValrolor)
            {
                this.valrolorTabItem.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.valrolorTabItem.Visibility = System.Windows.Visibility.Collapsed;
            }


            bool isSupportThird = configFile.ReadInt("SystemParameter", "IsSupportSendDataToThirdParty", 0) == 1;//特别读取
            if (isSupportThird)
            {
                this.thirdTabItem.Visibility = Visibility.Visible;
            }
            else
            {
                this.thirdTabItem.Visibility = Visibility.Collapsed;
            }

            //数据输出设备配置
            int outsourcetype = configFile.ReadInt("SystemParameter", "OutSourceType", -1);
            // Only the value -1, the one passed in the read call, hides the output-device tab; any
            // other value, including 0, shows it.
            if (outsourcetype == -1)
            {
                this.landarenTabItem.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.landarenTabItem.Visibility = Visibility.Visible;
            }
        }


        #endregion

        #region 事件
        void RemoveEvent()
        {
            this.btnRefresh.Click -= btnRefreshClick;
            this.btnClose.Click -= btnCloseClick;
            this.outDataTabControl.SelectionChanged -= outDataTabControl_SelectionChanged;
        }

        void AddEvent()
        {
            this.btnRefresh.Click += btnRefreshClick;
            this.btnClose.Click += btnCloseClick;
            this.outDataTabControl.SelectionChanged += outDataTabControl_SelectionChanged;
        }

        void outDataTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetCurrentOutDataViewRefreshButtonEnable();
        }

        void btnRefreshClick(object sender, RoutedEventArgs e)
        {
            // Refresh acts only on the view behind the selected tab. If no tab matches, the button
            // state is left untouched.
            var outData = GetCurrentOutData();
            if (outData != null)
            {
                outData.Refresh();
                this.btnRefresh.IsEnabled = outData.IsRefreshButtonEnable();
            }
        }
        void btnCloseClick(object sender, RoutedEventArgs e)
        {
            // Every view is confirmed with Sure, including views on hidden tabs. Close then raises
            // Closed, and OutDataWindow_Closed disposes the views.
            foreach (OutDataBase data in lstOutDataBase)
            {
                if (data != null)
                {
                    data.Sure();
                }
            }
            this.Close();

        }
        #endregion

        #region 私有方法

        /// <summary>
        /// Maps the selected TabItem to its view and returns null when the selection is none of the
        /// three tabs.
        /// </summary>
        private OutDataBase GetCurrentOutData()
        {
            OutDataBase outData = null;
            if (this.outDataTabControl.SelectedItem == this.landarenTabItem)
            {
                outData= this.landarenOutData;
            }
            else if (this.outDataTabControl.SelectedItem == this.valrolorTabItem)
            {
                outData = this.valrolorOutData;
            }
            else if (this.outDataTabControl.SelectedItem == this.thirdTabItem)
            {
                outData = this.thirdOutData;
            }
            return outData;
        }

        void SetCurrentOutDataViewRefreshButtonEnable()
        {
            var outData = GetCurrentOutData();
            if (outData == null)
            {
                this.btnRefresh.IsEnabled = false;
                return;
            }
            this.btnRefresh.IsEnabled = outData.IsRefreshButtonEnable();
        }
        #endregion
    }
}
