/*
 * Runs a channel-parameter settings module. For a menu, it picks which plugin setup view to show,
 * and it shows or hides each plugin toolbar button depending on whether the matching channel or
 * hardware feature exists. Views whose plugin GUID is in a buffer list are kept alive across
 * switches. Views are built through ParamSetupPluginManage, which OnShowModule wires to the
 * controller and hardware before any view is requested. Hardware events refresh button visibility
 * and mark hidden buffered views for a rebuild on their next show. m_LastParamSetup and
 * m_LastPluginGuid record the current view, and DisposeCurrentView releases that view unless it is
 * buffered.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Algorithm;
using Channel;
using Common;

namespace MilaRix
{
    public class ChnSetupModule : DHBaseModule
    {
        /// <summary>
        /// 参数设置插件管理类
        /// </summary>
        private ParamSetup.ParamSetupPluginManage m_ParamSetupPluginManage = null;

        /// <summary>
        /// 上一次记录的参数界面信息
        /// </summary>
        private ParamSetup.IParamSetup m_LastParamSetup = null;

        /// <summary>
        /// 上一次的插件GUID
        /// </summary>
        private string m_LastPluginGuid = null;

        /// <summary>
        /// 保存缓存数据的插件界面列表
        /// </summary>
        private List<ParamUIModel> m_lstBuffer = null;

        /// <summary>
        /// 注册状态
        /// </summary>
        private bool m_IsRegister = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChnSetupModule()
        {
            // The buffer starts empty here and is filled in OnInitModule.
            m_ModuleType = ChnSetupDefine.CHNSETUP_MODULE;
            m_ParamSetupPluginManage = new ParamSetup.ParamSetupPluginManage();
            m_lstBuffer = new List<ParamUIModel>();
            m_IsRegister = false;
        }

        /// <summary>
        /// 初始化能处理的数据处理ID
        /// </summary>
        protected override void InitCalDealID()
        {
            // Only the module-level analysis ID is registered here; plugin buttons are accepted
            // separately by the plugin-type check in IsCanDeal.
            m_CanDealID.Add(ChnSetupDefine.CHNSETUP_MODULE_ANALYSIS);
        }

        /// <summary>
        /// 判斷當前模块是否能够处理数据
        /// </summary>
        /// <param name="info">数据处理信息</param>
        /// <returns>是否能够处理数据</returns>
        public override bool IsCanDeal(DHControlInfo info)
        {
            // A null info is rejected before IsPlugType sees it.
            if (info == null)
            {
                return false;
            }

            // Any control whose plug type is PluginParamSetupType is handled by this module,
            // whether or not its CmdID is in m_CanDealID; other controls fall back to the base
            // lookup.
            if (IsPlugType("PluginParamSetupType", info))
            {
                return true;
            }
            
            return base.IsCanDeal(info);
        }

        /// <summary>
        /// 初始化模块回调函数
        /// </summary>
        /// <returns>是否成功</returns>
        protected override bool OnInitModule()
        {
            // Clearing first means a repeated init leaves no duplicate entry and no view cached
            // from the previous run.
            m_lstBuffer.Clear();
            //判断是否需要缓存模拟通道设置界面
            bool isBufferAnalogSetup = GetBoolValue(m_MainController.GetQuery().GetDataValue("IsBufferAnalogSetup"));
            if (isBufferAnalogSetup)
            {
                // Registering a GUID here opts that plugin's view into caching: its ParamSetup
                // stays null until first shown, then GetPluginControl keeps reusing it and
                // DisposeCurrentView skips it.
                m_lstBuffer.Add(new ParamUIModel("575F7D0E-2283-49AA-AA17-E898F9BC5B32"));
            }

            return true;
        }

        /// <summary>
        /// 获取数据的Bool值
        /// </summary>
        /// <param name="str">需转换的值</param>
        /// <returns>bool的数据</returns>
        private static bool GetBoolValue(string str)
        {
            int result;
            // Null, empty and non-numeric text give false. So "true" gives false, "1" gives true,
            // and "0" or "2" give false; int.TryParse's default style also accepts leading or
            // trailing spaces.
            if (string.IsNullOrEmpty(str) || !int.TryParse(str, out result))
            {
                return false;
            }

            return result == 1;
        }

        /// <summary>
        /// 重置刷新状态
        /// </summary>
        private void ResetRefreshStatus()
        {
            // Only cached views that are hidden get the flag; the visible one is rebuilt directly
            // by Refresh(MenuInfo) when the link changes. Entries never shown have a null
            // ParamSetup and are skipped, since they are built fresh anyway.
            for (int i = 0; i < this.m_lstBuffer.Count; i++)
            {
                ParamSetup.IParamSetup paramSetup = this.m_lstBuffer[i].ParamSetup;
                if(paramSetup != null && !paramSetup.GetUserControl().IsVisible)
                {
                    this.m_lstBuffer[i].IsNeedRefresh = true;
                }
            }
        }

        /// <summary>
        /// 触发参数改变
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">数据</param>
        void m_HardWareCtrl_EventParamChanged(object sender, EventArgs e)
        {
            // A hardware parameter change only flags hidden cached views; each is rebuilt with
            // InitUI(true) the next time GetPluginControl returns it.
            ResetRefreshStatus();
        }

        /// <summary>
        /// 模拟环境信息变化事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件参数</param>
        void MainWindow_MacLinkChanged(object sender, EventArgs e)
        {
            // Button visibility and the visible view are refreshed first, then hidden cached views
            // are marked stale.
            this.Refresh();
            ResetRefreshStatus();
        }

        /// <summary>
        /// 刷新按钮环境
        /// </summary>
        private void Refresh()
        {
            MenuInfo menu;
            // The menu is looked up by the module analysis ID; if there is none, nothing is
            // refreshed.
            base.GetMenuInfo(ChnSetupDefine.CHNSETUP_MODULE_ANALYSIS, out menu);
            if (menu == null)
            {
                return;
            }

            Control toolbarControl = menu.Menu.ToolBarControl;
            // With no toolbar control, neither button visibility nor the current view is
            // refreshed.
            if (toolbarControl != null)
            {
                // Hardware events may arrive off the UI thread, so the refresh is posted to the
                // toolbar's dispatcher. BeginInvoke runs it asynchronously, so ResetRefreshStatus
                // in the caller can run before the refresh does.
                if (!toolbarControl.CheckAccess())//工具栏按钮是否在UI线程
                {
                    toolbarControl.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Refresh(menu);
                    }));
                }
                else
                {
                    this.Refresh(menu);
                }
            }
        }

        /// <summary>
        /// 刷新按钮环境
        /// </summary>
        private void Refresh(MenuInfo menu)
        {
            // ControlsID is a list of groups, each a list of controls; every plugin-type control
            // in every group is visited.
            for (int i = 0; i < menu.ControlsID.Count; i++)
            {
                for (int j = 0; j < menu.ControlsID[i].Count; j++)
                {
                    DHControlInfo info = menu.ControlsID[i][j];
                    bool isPlug = IsPlugType("PluginParamSetupType", info);
                    if (isPlug)
                    {
                        // Starting from collapsed means a CmdID not listed in IsExistChannel also
                        // hides its button.
                        Visibility vis = Visibility.Collapsed;

                        //有通道的情况下显示参数设置界面
                        if (IsExistChannel(info))
                        {
                            vis = Visibility.Visible;
                        }

                        if (info.ToolBarControl != null)
                        {
                            info.ToolBarControl.Visibility = vis;
                        }
                    }
                }
            }

            //用户界面刷新
            if ((m_LastParamSetup != null) && m_LastParamSetup.GetUserControl().IsVisible)
            {
                m_LastParamSetup.InitUI(true);
            }
        }

        /// <summary>
        /// 显示模块回调函数
        /// </summary>
        protected override void OnShowModule()
        {
            // These references reach the plugin manager before RegisterEvent runs and before any
            // view is built, since GetPluginControl creates views through it.
            m_ParamSetupPluginManage.m_HardWareCtrl = m_HardWareCtrl;
            m_ParamSetupPluginManage.m_MainController = m_MainController;
            m_ParamSetupPluginManage.m_ProcessChatEvent = m_MainController.GetOnLineProcessChatEvent();
            m_ParamSetupPluginManage.m_AnalysisTime = m_MainController.GetOnlineAnalysisTime() as IAnalysisTime;
            RegisterEvent();
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        private void RegisterEvent()
        {
            // The flag stops the handlers from being attached twice when both OnShowModule and
            // OnShowMenu call this; OnDisposeModule clears it.
            if (!m_IsRegister)
            {
                m_HardWareCtrl.MacLinkChanged += new EventHandler<EventArgs>(MainWindow_MacLinkChanged);
                m_HardWareCtrl.EventParamChanged += new EventHandler<EventArgs>(m_HardWareCtrl_EventParamChanged);

                m_IsRegister = true;
            }
        } 

        /// <summary>
        /// 关闭模块回调函数
        /// </summary>
        /// <returns>是否成功</returns>
        protected override bool OnCloseModule()
        {
            DisposeCurrentView();

            return true;
        }

        /// <summary>
        /// 释放UserControl的资源
        /// </summary>
        private void DisposeCurrentView()
        {
            if (m_LastParamSetup != null)
            {
                // The current view is kept when its GUID is in the buffer list, so cached views
                // survive a module close or a tool switch; otherwise it is disposed and the
                // reference cleared. m_LastPluginGuid stays set, so the last selection is still
                // remembered.
                bool isDispose = true;
                for (int i = 0; i < this.m_lstBuffer.Count; i++)
                {
                    if (this.m_lstBuffer[i].PluginGuid == m_LastPluginGuid)
                    {
                        isDispose = false;
                        break;
                    }
                }

                if (isDispose)
                {
                    m_LastParamSetup.DisposeControl();
                    m_LastParamSetup = null;
                }
            }
        }

        /// <summary>
        /// 释放模块回调函数
        /// </summary>
        /// <returns>是否成功</returns>
        protected override bool OnDisposeModule()
        {
            // Closing first releases an unbuffered current view before the handlers are detached.
            bool result = OnCloseModule();

            // Removing a newly created delegate works because delegates compare equal by target
            // and method; removing one that was never attached does nothing.
            m_HardWareCtrl.EventParamChanged -= new EventHandler<EventArgs>(m_HardWareCtrl_EventParamChanged);
            m_HardWareCtrl.MacLinkChanged -= new EventHandler<EventArgs>(MainWindow_MacLinkChanged);
            m_IsRegister = false;

            return result;
        }

        /// <summary>
        /// 显示菜单回调函数
        /// </summary>
        /// <param name="menu">菜单信息</param>
        /// <param name="control">要显示的用户控件</param>
        /// <returns>处理结果</returns>
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            // Handlers are attached here too, in case a menu is shown before OnShowModule has
            // registered them.
            RegisterEvent();

            control = null;
            // The previously chosen plugin is preferred while its channels still exist; otherwise
            // the first usable plugin in menu order is shown. control may stay null, and true is
            // returned either way.
            DHControlInfo lastInfo = FindLastSelectCanUsePluginControlInfo(menu);
            if (lastInfo != null)
            {
                control = GetPluginControl(lastInfo.PlugGuid);
            }
            else
            {
                DHControlInfo info = FindCanUsePluginControlInfo(menu);
                if (info != null)
                {
                    control = GetPluginControl(info.PlugGuid);
                }
            }

            return true;
        }

        /// <summary>
        /// 查找是上次使用的控件
        /// </summary>
        /// <param name="menu">界面菜单</param>
        /// <returns>插件信息对象</returns>
        private DHControlInfo FindLastSelectCanUsePluginControlInfo(MenuInfo menu)
        {
            if (string.IsNullOrEmpty(m_LastPluginGuid))
            {
                return null;
            }

            for (int i = 0; i < menu.ControlsID.Count; i++)
            {
                for (int j = 0; j < menu.ControlsID[i].Count; j++)
                {
                    DHControlInfo info = menu.ControlsID[i][j];
                    // The search stops at the first control with the remembered GUID: if that
                    // control is not usable, null is returned without checking later duplicates.
                    if (info.PlugGuid == m_LastPluginGuid)
                    {
                        if (IsCanUsePluginControlInfo(info))
                        {
                            return info;
                        }
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 查找能否使用当前通道的控件信息
        /// </summary>
        /// <param name="menu">菜单对象</param>
        /// <returns>控件信息</returns>
        private DHControlInfo FindCanUsePluginControlInfo(MenuInfo menu)
        {
            for (int i = 0; i < menu.ControlsID.Count; i++)
            {
                for (int j = 0; j < menu.ControlsID[i].Count; j++)
                {
                    DHControlInfo info = menu.ControlsID[i][j];
                    // Example: if the first group holds a video control with no video channel,
                    // followed by an analog control, the analog one is returned, because analog is
                    // always usable.
                    if (IsCanUsePluginControlInfo(info))
                    {
                        return info;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 能否使用当前控件信息
        /// </summary>
        /// <param name="info">控件信息</param>
        /// <returns>能否使用当前控件</returns>
        private bool IsCanUsePluginControlInfo(DHControlInfo info)
        {
            bool result = false;
            if (IsPlugType("PluginParamSetupType", info))
            {
                if (IsExistChannel(info))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// 是否存在对应通道类型
        /// </summary>
        /// <param name="info">控件信息</param>
        /// <returns>是否存在通道类型</returns>
        private bool IsExistChannel(DHControlInfo info)
        {
            // Each CmdID maps to one existence check; any CmdID not listed returns false.
            GroupChannelManage manage = m_MainController.GetOnLineGroupChannelManage();

            bool result = false;
            bool isVideo, isUseVideo;
            switch (info.CmdID)
            {
                case ChnSetupDefine.PARAM_DIO_MODULE_ANALYSIS:
                    if (manage.IsExistIOChn())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_ANALOG_MODULE_ANALYSIS:
                // Analog and calibration setup are always available, with no channel check.
                case ChnSetupDefine.PARAM_CALIBRATE_MODULE_ANALYSIS:
                    result = true;
                    break;
                case ChnSetupDefine.PARAM_RENNELIA_MODULE_ANALYSIS:
                    if (manage.IsExistRotateChn())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_SIGNAL_MODULE_ANALYSIS:
                    if (manage.IsExistSignalSource())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_GPS_MODULE_ANALYSIS:
                    if (manage.IsExistGPS())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_CAN_MODULE_ANALYSIS:
                    if (manage.IsExistCAN())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_VIDEO_MODULE_ANALYSIS:
                    // Video needs both a video channel and video use enabled on the controller.
                    isVideo = m_MainController.GetOnLineGroupChannelManage().IsExistVideoChn();
                    isUseVideo = m_MainController.IsUseVideo();
                    if (isVideo && isUseVideo)
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_COUNTER_MODULE_ANALYSIS:
                    if (manage.IsExistPlus())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_AUDIO_MODULE_ANALYSIS:
                    if (manage.IsExistAudio())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_OUTDATA_MODULE_ANALYSIS:
                    if (manage.IsExistOutDataChn())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_DIGITAL_MODULE_ANALYSIS:
                    if (manage.IsExistDigitalChn())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_FORCE_MODULE_ANALYSIS:
                    if (manage.IsExistForceSignal())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_MIC_MODULE_ANALYSIS:
                    if (manage.IsExistMIC())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_PCI1553_MODULE_ANALYSIS:
                    if (manage.IsExist1553())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_JalbeZa_ANALYSIS:
                    if (manage.IsExistValrolorIOChn())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_Axis_MODULE_ANALYSIS:
                    // Axis setup depends on hardware support, not on a channel in the group
                    // manager.
                    if (m_HardWareCtrl.IsSupportShafting())//支持轴系采集
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_RS485_MODULE_ANALYSIS:
                    if (manage.IsExist485Chn())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_SCALECLIQUE_MODULE_ANALYSIS:
                    if (manage.IsExistPWMChn())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_RS422_MODULE_ANALYSIS:
                    if (manage.IsExist422Chn())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_PFI_MODULE_ANALYSIS:
                    // PFI and NI share the same controller condition.
                    if (m_MainController.IsAmpSecond())
                    {
                        result = true;
                    }
                    break;
                case ChnSetupDefine.PARAM_NI_MODULE_ANALYSIS:
                    if (m_MainController.IsAmpSecond())
                    {
                        result = true;
                    }
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// 构造插件控件对象
        /// </summary>
        /// <param name="guid">插件控件GUID</param>
        /// <returns>插件控件对象</returns>
        private UserControl GetPluginControl(string guid)
        {
            UserControl control = null;
            // A buffered entry whose view is already built is reused. An entry with no view yet
            // breaks out, so a view is created below and then stored in that entry by
            // SetLastParamSetup.
            for (int i = 0; i < m_lstBuffer.Count; i++)
            {
                if (m_lstBuffer[i].PluginGuid == guid)
                {
                    if (m_lstBuffer[i].ParamSetup == null)
                    {
                        break;
                    }

                    ParamSetup.IParamSetup iParamSetup = m_lstBuffer[i].ParamSetup;
                    this.m_LastParamSetup = iParamSetup;
                    // A stale flag set while the view was hidden is consumed here: the flag is
                    // cleared and the view reinitialized before it is returned.
                    if (m_lstBuffer[i].IsNeedRefresh)
                    {
                        m_lstBuffer[i].IsNeedRefresh = false;
                        iParamSetup.InitUI(true);
                    }
                    control = iParamSetup.GetUserControl();
                    break;
                }
            }

            if (control == null)
            {
                ParamSetup.IParamSetup param = null;
                // If param or its user control is null, control stays null and m_LastPluginGuid is
                // not changed.
                m_ParamSetupPluginManage.GetPluginInfo(guid, ref param, false);
                if (param != null)
                {
                    control = param.GetUserControl();
                    if (control != null)
                    {
                        // Storing before InitUI makes the new view the current one and, for a
                        // buffered GUID, puts it into that GUID's cache slot.
                        SetLastParamSetup(guid, param);
                        param.InitUI(true);
                    }
                }
            }

            if (control != null)
            {
                // The GUID is remembered only when a control was obtained, so a failed build keeps
                // the previous selection for OnShowMenu and for button highlighting.
                m_LastPluginGuid = guid;
            }

            return control;
        }

        /// <summary>
        /// 设置上次参数的界面信息
        /// </summary>
        /// <param name="guid">插件的GUID</param>
        /// <param name="iParamSetup">参数界面信息</param>
        private void SetLastParamSetup(string guid, ParamSetup.IParamSetup iParamSetup)
        {
            this.m_LastParamSetup = iParamSetup;

            // For a GUID not in the buffer, only m_LastParamSetup is set, so DisposeCurrentView
            // will dispose that view on the next switch or close.
            for (int i = 0; i < m_lstBuffer.Count; i++)
            {
                if (this.m_lstBuffer[i].PluginGuid == guid)
                {
                    this.m_lstBuffer[i].ParamSetup = iParamSetup;
                    return;
                }
            }
        }

        /// <summary>
        /// 菜单关闭相应方法
        /// </summary>
        /// <param name="menu">菜单</param>
        /// <returns>菜单处理结果</returns>
        protected override bool OnCloseMenu(MenuInfo menu)
        {
            // Closing a menu releases the current view the same way closing the module does.
            OnCloseModule();

            return true;
        }

        /// <summary>
        /// 处理菜单按钮事件
        /// </summary>
        /// <param name="info">菜单按钮信息</param>
        /// <returns>处理结果</returns>
        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            // The outgoing view is released before the new one is built, so clicking the same
            // unbuffered plugin again disposes its view and creates a fresh one.
            DisposeCurrentView();

            bool result = false;
            // Non-plugin buttons return false and show nothing.
            if (IsPlugType("PluginParamSetupType", info))
            {
                UserControl control = GetPluginControl(info.PlugGuid);
                if (control != null)
                {
                    result = true;
                    m_Basewindow.ShowControl(control);
                }
            }

            return result;
        }

        /// <summary>
        /// 创建工具button
        /// </summary>
        /// <param name="menuid">所属菜单组 id</param>
        /// <param name="info">创建的工具button信息</param>
        /// <returns>工具button</returns>
        protected override Control CreateToolButton(string menuid, DHControlInfo info)
        {
            return base.CreateToolButton(menuid, info);
        }

        /// <summary>
        /// 更新工具button状态
        /// </summary>
        /// <param name="info">需要更新工具button信息</param>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            if (IsPlugType("PluginParamSetupType", info))
            {
                // Only the button of the plugin last shown successfully is marked selected.
                bool isSelect = info.PlugGuid == m_LastPluginGuid;

                SetToolButtonSelStatus(info.ToolBarControl, isSelect);

                // Visibility follows the same channel rule as Refresh(MenuInfo), so a button for a
                // plugin with no matching channel stays hidden.
                Visibility vis = Visibility.Collapsed;

                //有通道的情况下显示参数设置界面
                if (IsExistChannel(info))
                {
                    vis = Visibility.Visible;
                }

                info.ToolBarControl.Visibility = vis;
            }
        }
    }
}
