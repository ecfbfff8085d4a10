/*
 * Hosts the calibration page, where a header raises button clicks that swap the panel between
 * parameter setup, value acquisition and result views supplied by CalibrateControlManager.
 * SetParam is expected to run before any click, because it stores the lookup signal, main
 * controller and hardware control and wires both managers to the single WPFDemarcateParam that the
 * setup and result views share. The value view instead gets the parameters, standard signals and
 * receive channels read back from the setup step. Dispose hands channel data back, empties the
 * parameter list and releases the managers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Common;
using Channel;
using ViewControl;
using System.Timers;
using Display;


namespace DemarcateChat
{
    /// <summary>
    /// DemarcateMain.xaml 的交互逻辑
    /// </summary>
    public partial class DemarcateMain : UserControl
    {
        #region 属性

        /// <summary>
        /// Set by SetParam and used only when the setup view is configured.
        /// </summary>
        private ILookupSignal m_OnLineQuery;

        #endregion

        #region 临时属性

        /// <summary>
        /// 标定显示参数
        /// </summary>
        WPFDemarcateParam m_WPFDemarcateParam;

        /// <summary>
        /// 标定参数管理
        /// </summary>
        CalibrateParamManager m_CalibrateParamManager;

        /// <summary>
        /// 标定窗口管理
        /// </summary>
        CalibrateControlManager m_CalibrateControlManager;

        IMainController m_MainController;
        IHardWareCtrl m_IHardWareCtrl;
        #endregion

        #region 初始化

        public DemarcateMain()
        {
            InitializeComponent();

            // One instance created here is shared by the parameter manager, the header and the
            // setup and result views, so edits made in one are seen by the others.
            m_WPFDemarcateParam = new WPFDemarcateParam();

            m_CalibrateParamManager = new CalibrateParamManager();

            m_CalibrateControlManager = new CalibrateControlManager();

            // All view switching starts from this header event.
            m_DemarcateHeader.BtnClick += new Action<UIStatus>(demarcateHeaderControl1_BtnClick);
        }


        /// <summary>
        /// 设置各个标定的参数
        /// </summary>
        public void SetParam(ILookupSignal _OnLineQuery, IMainController _MainController)
        {
            m_OnLineQuery = _OnLineQuery;

            m_MainController = _MainController;

            // Fetched once here and reused by both managers and by the result view.
            m_IHardWareCtrl = _MainController.GetHardWareCtrl();

            m_CalibrateParamManager.SetParam(m_IHardWareCtrl, _MainController, m_WPFDemarcateParam);

            // Fresh setup, value and result views are created on each SetParam call, together with
            // the header and this page.
            m_CalibrateControlManager.SetParam(new DemarcateParam(), new DemarcateValue(), new DemarcateResult(), m_DemarcateHeader,this);

            m_CalibrateControlManager.SetDemarcateHeaderParam(m_WPFDemarcateParam, m_CalibrateControlManager, _MainController, m_IHardWareCtrl, m_CalibrateParamManager);

        }

        /// <summary>
        /// 释放内存
        /// </summary>
        public void Dispose()
        {
            // Order matters: channel data is handed back before the parameter list is emptied and
            // the result host is disposed, and the parameter manager is released last.
            m_CalibrateControlManager.SetOrigionDataToHardChannel();

            // An empty list rather than null is passed to clear the channel list.
            m_CalibrateControlManager.InitDemarcateParamList(new List<WPFChannel>());

            m_CalibrateControlManager.DisposeDemarcateResultWinHost();

            m_CalibrateParamManager.Dispose();
        }

        #endregion

        #region 事件

        /// <summary>
        /// 标定参数界面的几个按键的响应
        /// </summary>
        /// <param name="_UIStatus"></param>
        void demarcateHeaderControl1_BtnClick(UIStatus _UIStatus)
        {
            // Stays null for any status other than the three handled, so ResetStackPanle then just
            // empties the panel.
            FrameworkElement element = null;

            switch (_UIStatus)
            {
                case UIStatus.SetParam:
                {
                    // The setup view is reconfigured from the current shared parameters on every
                    // click.
                    m_CalibrateControlManager.SetDemarcateParamParam(m_OnLineQuery, m_WPFDemarcateParam, m_CalibrateControlManager, m_CalibrateParamManager, m_MainController);
                    element = m_CalibrateControlManager.GetDemarcateParam();
                    HideDemarcateFucRank(true);
                }
                    break;
                case UIStatus.DemarcateGetValue:
                    {
                        WPFDemarcateParam _WPFDemarcateParam;
                        List<Signal> _StandardSignalList;
                        List<HardChannel> _HardReceiveChannelList;

                        // The value view is fed from the setup view's current state, not from
                        // m_WPFDemarcateParam directly.
                        m_CalibrateControlManager.GetDemarcateParamInfo(out _WPFDemarcateParam, out _StandardSignalList, out _HardReceiveChannelList);

                        m_CalibrateControlManager.SetDemarcateValueParam(_WPFDemarcateParam, _StandardSignalList, _HardReceiveChannelList, m_CalibrateControlManager, m_CalibrateParamManager);

                        HideDemarcateFucRank(true);
                        element = m_CalibrateControlManager.GetDemarcateValue();
                    }
                    break;
                case UIStatus.DemarcateResult:
                    {
                        m_CalibrateControlManager.SetDemarcateResultParam(m_WPFDemarcateParam, m_CalibrateControlManager, m_MainController, m_IHardWareCtrl, m_CalibrateParamManager);

                        element = m_CalibrateControlManager.GetDemarcateResult();

                        // Only the result view shows the function rank; the setup and value views
                        // hide it.
                        HideDemarcateFucRank(false);
                    }
                    break;
            }
            ResetStackPanle(element);
        }

        /// <summary>
        /// 隐藏面形标定功能（非面形标定最后结果界面）
        /// </summary>
        /// <param name="isHide"></param>
        void HideDemarcateFucRank(bool isHide)
        {
            m_CalibrateControlManager.HideDemarcateFucRank(isHide);
        }


        /// <summary>
        /// 用于展示各个标定界面
        /// </summary>
        /// <param name="element"></param>
        void ResetStackPanle(FrameworkElement element)
        {
            // Clearing first keeps at most one view in the panel at a time.
            changePanel.Children.Clear();

            if (element == null) return;

            changePanel.Children.Add(element);
        }


        /// <summary>
        /// 重置大小
        /// </summary>
        /// <param name="h"></param>
        /// <param name="w"></param>
        public void ResetSize(double h, double w)
        {
            // Forwarded unchanged to the control manager, height first.
            m_CalibrateControlManager.ResetSize(h,w);
        }
       

        public void SetStyleParam(StyleParamter obj)
        {
            // The control manager applies the style to its views.
            m_CalibrateControlManager.SetStyleParam(obj);
        }


        #endregion
    }
}
