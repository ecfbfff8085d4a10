/*
 * Prompt window that offers measure, analysis and interface choices and closes itself once the
 * hardware reports no link errors. SetParam subscribes to the hardware controller's
 * MacLinkChanged, and the Unloaded handler removes that subscription. On each change it queries
 * GetLinkErrorMacInfo and closes when that list is null or empty. The buttons only raise events
 * carrying this window, leaving the action to the subscriber, and HiddenDemo and DisplayDemo hide
 * or show a demo column by resizing the window and its grid columns.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using Channel;
using ObdeVio;
using FenbeVel;
using Algorithm;

namespace ParamCommonControl
{
    /// <summary>
    /// TipWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TipWindow : DHWindow
    {

        #region 成员变量

        private IMainController m_IMainController;
        private bool m_IsBinhaiOnline;

        #endregion

        #region 构造函数
        public TipWindow()
        {
            InitializeComponent();
            this.Title = AuthQuery.GetValue(AuthQuery.CfgOption.chi_soft_name);
            InitHardWareCfg();
            this.Unloaded += new RoutedEventHandler(TipWindow_Unloaded);
        }

        void InitHardWareCfg()
        {
            CommonIniFile pCommonIniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            // The BinhaiOnline key in the SystemParameter section of the hardware config; 1 allows
            // AllLinkEvent to be raised, and any other value or a missing key (default 0) does
            // not.
            m_IsBinhaiOnline = pCommonIniFile.ReadInt("SystemParameter", "BinhaiOnline", 0) == 1;
            pCommonIniFile = null;
        }

        void TipWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (m_IMainController == null)
            {
                return;
            }
            // Removes the handler added in SetParam; there is nothing to remove if SetParam never
            // received a controller.
            IHardWareCtrl pHardWareController = m_IMainController.GetHardWareCtrl();
            pHardWareController.MacLinkChanged -= new EventHandler<EventArgs>(TipWindow_MacLinkChanged);
        }

        #endregion

        #region 外部方法

        public void SetParam(IMainController mIMainController)
        {
            if (mIMainController != null)
            {
                m_IMainController = mIMainController;
                IHardWareCtrl pHardWareController = mIMainController.GetHardWareCtrl();
                pHardWareController.MacLinkChanged += new EventHandler<EventArgs>(TipWindow_MacLinkChanged);
            }
        }

        /// <summary>
        /// Runs on each link change; the window stays open while any link error remains.
        /// </summary>
        void TipWindow_MacLinkChanged(object sender, EventArgs e)
        {
            List<Channel_Key_Value> lstLinkErr = m_IMainController.GetOnLineGroupChannelManage().GetLinkErrorMacInfo();
            if (lstLinkErr == null || lstLinkErr.Count == 0)
            {
                this.Close();
                // AllLinkEvent fires after Close only when the config flag is set and a subscriber
                // is attached.
                if (m_IsBinhaiOnline && AllLinkEvent != null)
                {
                    AllLinkEvent();
                }
            }
            lstLinkErr = null;
        }

        public void HiddenDemo()
        {
            this.Width = 235;
            // Zero-width columns hide the demo button and its caption; the window narrows from the
            // 310 used by DisplayDemo to 235 to match.
            btnDemoColumn.Width = new GridLength(0, GridUnitType.Pixel);
            textBlockDemoColumn.Width = new GridLength(0, GridUnitType.Pixel);
        }

        public void DisplayDemo()
        {
            this.Width = 310;
            btnDemoColumn.Width = new GridLength(0.33, GridUnitType.Star);
            textBlockDemoColumn.Width = new GridLength(0.33, GridUnitType.Star);
        }

        #endregion

        #region 事件
        public event Action<TipWindow> MeasureEvent;
        public  event Action<TipWindow> AnalysisEvent;
        public event Action<TipWindow> InterfaceEvent;
        public event Action AllLinkEvent;

        private void btnMeasure_Click(object sender, RoutedEventArgs e)
        {
            if (MeasureEvent != null)
            {
                MeasureEvent(this);
            }
        }

        private void btnAnalysis_Click(object sender, RoutedEventArgs e)
        {
            if (AnalysisEvent != null)
            {
                AnalysisEvent(this);
            }
        }

        private void btnInterface_Click(object sender, RoutedEventArgs e)
        {
            if (InterfaceEvent != null)
            {
                InterfaceEvent(this);
            }
        }

        #endregion
  
    }
}
