/*
 * Handles menu and toolbar commands for math-processing analysis plugins. It accepts items by
 * plugin type or by registered command ID. When a menu is shown it picks a plugin GUID and module
 * name, then has CreateAnalysisMainForm get the plugin's form from the plugin manager. That form
 * is bound to an analysis and a signal lookup, which come from the active run in analysis mode or
 * from the main controller online. On success the GUID and module name are remembered, and later
 * menu shows and toolbar selection highlighting use them. OnInitModule has to run before any form
 * is created, because it is the only place the plugin manager is built.
 */
using System;
using System.Windows.Controls;
using Algorithm;
using FenbeVel;

namespace MilaRix
{
    /// <summary>
    /// 数学处理设置模块
    /// </summary>
    public class MathSetupModule : DHBaseModule
    {
        /// <summary>
        /// 数学分析界面
        /// </summary>
        private AnalysisMainForm m_AnalysisMainForm;
        /// <summary>
        /// 插件管理对象
        /// </summary>
        private AnalysisPluginManage m_AnalysisPluginManage;
        /// <summary>
        /// 当前的插件Guid
        /// </summary>
        private string m_CurrentAnalysisGuid = "";
        /// <summary>
        /// 当前的插件ModuleName
        /// </summary>
        private string m_CurrentModuleName = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public MathSetupModule()
        {
            m_ModuleType = MilaRix.MathSetupDefine.MATHSETUP_MODULE;
        }

        /// <summary>
        /// 初始化要处理的报文
        /// </summary>
        protected override void InitCalDealID()
        {
            // These IDs include every command ID that OnShowMenu and OnProcessToolButton branch on
            // by name.
            this.m_CanDealID.Add(MilaRix.MathSetupDefine.MATHSETUP_MODULE_ANALYSIS);
            this.m_CanDealID.Add("MathGeneralModuleAnalysis");
            this.m_CanDealID.Add("MathSelfDefinePartModuleAnalysis");
            this.m_CanDealID.Add("MathSetupUpFunc");
            this.m_CanDealID.Add("MathSetupDownFunc");
            this.m_CanDealID.Add("MathSetupDelFunc");
            this.m_CanDealID.Add("MathSaveCurrentAlgParamFunc");
        }

        /// <summary>
        /// 是否可以处理该数据项
        /// </summary>
        /// <param name="info">数据项</param>
        /// <returns>true-可以处理，false-不可以处理</returns>
        public override bool IsCanDeal(DHControlInfo info)
        {
            // Math setup and math child setup plugin items are accepted whatever their command ID;
            // only other items fall through to the base decision.
            if (DHBaseModule.IsPlugType("PluginMathSetupType", info))
            {
                return true;
            }

            if (DHBaseModule.IsPlugType("PluginMathChildSetupType", info))
            {
                return true;
            }

            return base.IsCanDeal(info);
        }

        /// <summary>
        /// 初始化模块
        /// </summary>
        protected override bool OnInitModule()
        {
            // CreateAnalysisMainForm calls into this manager without a null check, so no menu or
            // button may open a form before this has run.
            this.m_AnalysisPluginManage = new AnalysisPluginManage();
            return true;
        }

        private void MacLinkChanged(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 显示模块
        /// </summary>
        protected override void OnShowModule()
        {
        }

        /// <summary>
        /// 关闭模块
        /// </summary>
        protected override bool OnCloseModule()
        {
            return true;
        }

        /// <summary>
        /// 退出程序
        /// </summary>
        protected override bool OnDisposeModule()
        {
            // With the form reference cleared, the child-plugin branches of OnProcessToolButton do
            // nothing, since null is not an AnalysisChildPlugin.
            this.m_AnalysisMainForm = null;
            return true;
        }

        /// <summary>
        /// 按菜单项显示窗口
        /// </summary>
        /// <param name="menu">菜单项</param>
        /// <returns>true-显示成功，false-显示失败</returns>
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            base.WriteLog("MathSetupModule OnShowMenu(MenuInfo menu, out UserControl control)");
            // control stays null unless a form is both created and bound to an analysis.
            control = null;
            DHControlInfo info = menu.Menu;
            string pluginId = "";
            string moduleName = "";
            // Picks the plugin in one of four ways. General and self-defined commands use a fixed
            // GUID with the command ID as module name. A math setup plugin item uses its own GUID.
            // Otherwise the last loaded plugin is reused, or else the menu's first plugin.
            if (info.CmdID == "MathGeneralModuleAnalysis" || info.CmdID == "MathSelfDefinePartModuleAnalysis")
            {
                base.WriteLog("info.CmdID == ModuleAnalysisDefine.MATHGENERAL_MODULE_ANALYSIS");
                pluginId = "ADA510AF-AF13-4B86-A8AE-F58B40DE9012";
                moduleName = info.CmdID;
            }
            else
            {
                base.WriteLog("info.CmdID != ModuleAnalysisDefine.MATHGENERAL_MODULE_ANALYSIS");
                if(DHBaseModule.IsPlugType("PluginMathSetupType", info))
                {
                    base.WriteLog("IsPlugType(PlugInTypeDefine.PLUGIN_MATHSETUP_TYPE, info)");
                    pluginId = info.PlugGuid;
                    moduleName = info.CmdID;
                }
                else
                {
                    base.WriteLog("!IsPlugType(PlugInTypeDefine.PLUGIN_MATHSETUP_TYPE, info)");
                    bool isCanLoadLastPlugin = false;
                    // Both remembered values are set together only after a successful creation.
                    // The last plugin is reused only if the menu still holds a control for that
                    // module name.
                    if (!string.IsNullOrEmpty(m_CurrentAnalysisGuid) && !string.IsNullOrEmpty(m_CurrentModuleName))
                    {
                        base.WriteLog("!string.IsNullOrEmpty(m_CurrentAnalysisGuid) && !string.IsNullOrEmpty(m_CurrentModuleName)");
                        isCanLoadLastPlugin = menu.IsExistControl(m_CurrentModuleName);
                        base.WriteLog("isCanLoadLastPlugin = menu.IsExistControl(m_CurrentModuleName);");
                    }

                    if(isCanLoadLastPlugin)
                    {
                        base.WriteLog("isCanLoadLastPlugin");
                        pluginId = m_CurrentAnalysisGuid;
                        moduleName = m_CurrentModuleName;
                    }
                    else
                    {
                        base.WriteLog("!isCanLoadLastPlugin");
                        // If the menu has no plugin item, pluginId stays empty, no form is created
                        // and the method returns false.
                        DHControlInfo pluginControlInfo = menu.GetFirstPluginControlInfo();
                        if (pluginControlInfo != null)
                        {
                            base.WriteLog("if (pluginControlInfo != null)");
                            pluginId = pluginControlInfo.PlugGuid;
                            moduleName = pluginControlInfo.CmdID;
                        }   
                    }
                }
            }

            base.WriteLog("准备创建控件");
            bool isSuccess = false;
            // If either value is empty, creation is skipped, so isSuccess stays false and control
            // stays null.
            if(!string.IsNullOrEmpty(pluginId) && !string.IsNullOrEmpty(moduleName))
            {
                base.WriteLog("!string.IsNullOrEmpty(pluginId) && !string.IsNullOrEmpty(moduleName)");
                AnalysisMainForm analysisMainForm = null;
                isSuccess = CreateAnalysisMainForm(pluginId, moduleName, info.IsAnalysis, out analysisMainForm);
                if (isSuccess)
                {
                    base.WriteLog("if (isSuccess)");
                    control = analysisMainForm.GetUserControl();
                }
            }

            // In online mode ScopSample is called whether or not the form was created.
            if(!info.IsAnalysis)
            {
                base.WriteLog("!info.IsAnalysis");
                m_MainController.ScopSample();
                base.WriteLog("m_MainController.ScopSample();");
            }

            return isSuccess;
        }

        /// <summary>
        /// 创建插件的AnalysisMainForm
        /// </summary>
        /// <param name="pluginId">插件Guid</param>
        /// <param name="moduleName">模块名称</param>
        /// <param name="isAnalysis">true-分析状态, false-在线状态</param>
        /// <param name="analysisMainForm">控件对象</param>
        /// <returns></returns>
        private bool CreateAnalysisMainForm(string pluginId, string moduleName, bool isAnalysis, out AnalysisMainForm analysisMainForm)
        {
            base.WriteLog("CreateAnalysisMainForm");
            analysisMainForm = null;
            bool isSuccess = false;
            if(!string.IsNullOrEmpty(pluginId))
            {
                base.WriteLog("!string.IsNullOrEmpty(pluginId)");
                // The manager fills analysisMainForm by reference. The form is used only when both
                // it and its user control are non-null.
                this.m_AnalysisPluginManage.GetPluginInfo(pluginId, ref analysisMainForm, false, moduleName);
                if (analysisMainForm != null && analysisMainForm.GetUserControl() != null)
                {
                    base.WriteLog("analysisMainForm != null && analysisMainForm.GetUserControl() != null");
                    Analysis analysis = null;
                    ILookupSignal iLookupSignal = null;
                    // In analysis mode the active run supplies both the analysis and the signal
                    // lookup, since the run itself is passed as the ILookupSignal. With no active
                    // run both stay null and creation fails.
                    if (isAnalysis)
                    {
                        IRun iRun = this.m_Project.GetActiveIRun();
                        if (iRun != null)
                        {
                            analysis = iRun.GetAnalysis(pluginId);
                            iLookupSignal = iRun;
                        }
                    }
                    else
                    {
                        // Online mode takes the analysis and the signal query from the main
                        // controller instead of a run.
                        analysis = this.m_MainController.GetOnlineAnalysis(pluginId);
                        iLookupSignal = this.m_MainController.GetOnlineQuery();
                    }

                    if (analysis != null && iLookupSignal != null)
                    {
                        base.WriteLog("if (analysis != null && iLookupSignal != null)");
                        // The remembered plugin changes only on success. A failed attempt leaves
                        // the previous GUID in place for OnShowMenu's reuse and for toolbar
                        // highlighting.
                        m_CurrentAnalysisGuid = pluginId;
                        m_CurrentModuleName = moduleName;
                        // The form gets its analysis, its signal source and the project before it
                        // becomes the current form that toolbar commands act on.
                        analysisMainForm.SetInterface(analysis, iLookupSignal, this.m_Project);
                        base.WriteLog("analysisMainForm.SetInterface(analysis, iLookupSignal, m_Project);");
                        m_AnalysisMainForm = analysisMainForm;
                        isSuccess = true;
                    }
                }
            }
            // This is logged whether or not creation succeeded.
            base.WriteLog("CreateAnalysisMainForm Success");
            return isSuccess;
        }

        /// <summary>
        /// 按菜单项关闭窗口
        /// </summary>
        /// <param name="menu">菜单项</param>
        /// <returns>true-关闭成功，false-关闭失败</returns>
        protected override bool OnCloseMenu(MenuInfo menu)
        {
            return true;
        }

        /// <summary>
        /// 处理按钮命令
        /// </summary>
        /// <param name="info">数据项</param>
        /// <returns>true-有响应，false-无响应</returns>
        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            bool isCanResponse = false;
            string cmdId = info.CmdID;
            // The branches are tested in order: child-setup plugin type, then the up/down/delete
            // IDs, then save, then the math setup plugin type. A math setup item whose command ID
            // matches an earlier branch is handled there and never opens a form.
            if (DHBaseModule.IsPlugType("PluginMathChildSetupType", info))
            {
                // Child commands work only when the current form is an AnalysisChildPlugin.
                // Otherwise isCanResponse stays false.
                if(this.m_AnalysisMainForm is AnalysisChildPlugin)
                {
                    isCanResponse = (this.m_AnalysisMainForm as AnalysisChildPlugin).ShowChildPlugin(info.AssicateGuid);
                }
            }
            else if(cmdId == "MathSetupUpFunc" || cmdId == "MathSetupDownFunc" || cmdId == "MathSetupDelFunc")
            {
                if (this.m_AnalysisMainForm is AnalysisChildPlugin)
                {
                    isCanResponse = (this.m_AnalysisMainForm as AnalysisChildPlugin).ProcessToolButton(cmdId);
                }
            }
            else if(cmdId == "MathSaveCurrentAlgParamFunc")
            {
                // Save counts as handled even with no active run. In that case nothing is saved
                // and no message box appears.
                isCanResponse = true;
                IRun iRun = this.m_Project.GetActiveIRun();
                if(iRun != null)
                {
                    iRun.SaveRun(false);
                    // Message 7002 is shown as information only after SaveRun returns.
                    WpfUtil.WinMsgBox(7002, FenbeVel.DHMsgBoxIcon.Information);
                }
            }
            else if (DHBaseModule.IsPlugType("PluginMathSetupType", info))
            {
                // The plugin's form opens in the base window, but isCanResponse stays false on
                // this path even when creation succeeds.
                string pluginId = info.PlugGuid;
                if (!string.IsNullOrEmpty(pluginId))
                {
                    AnalysisMainForm analysisMainForm = null;
                    bool isSuccess = CreateAnalysisMainForm(pluginId, cmdId, info.IsAnalysis, out analysisMainForm);
                    if (isSuccess)
                    {
                        UserControl userControl = analysisMainForm.GetUserControl();
                        base.m_Basewindow.ShowControl(userControl);
                    }
                }
            }

            return isCanResponse;
        }

        /// <summary>
        /// 创建ToolButton
        /// </summary>
        /// <param name="menuid">父菜单ID</param>
        /// <param name="info">菜单显示的数据项</param>
        /// <returns>TollBar控件</returns>
        protected override System.Windows.Controls.Control CreateToolButton(string menuid, DHControlInfo info)
        {
            // Items whose plugin is not visible get no toolbar button at all.
            if (!info.IsPluginVisible())
            {
                return null;
            }

            return base.CreateToolButton(menuid, info);
        }

        /// <summary>
        /// 更新工具栏状态
        /// </summary>
        /// <param name="info">工具栏ID的数据项</param>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            try
            {
                if (DHBaseModule.IsPlugType("PluginMathSetupType", info))
                {
                    // Every math setup button is first deselected, and only one whose GUID equals
                    // the current plugin is selected again. For example, with current GUID X,
                    // button X ends selected and button Y cleared. When no plugin has loaded yet,
                    // all of them stay cleared.
                    base.SetToolButtonSelStatus(info.ToolBarControl, false);
                    if (!string.IsNullOrEmpty(this.m_CurrentAnalysisGuid) && info.PlugGuid == m_CurrentAnalysisGuid)
                    {
                        base.SetToolButtonSelStatus(info.ToolBarControl, true);
                    }
                }
                else
                {
                    switch (info.CmdID)
                    {
                        // Each time the save button's status updates, the MultiScreenFunc button
                        // is shown in analysis mode and collapsed online.
                        case "MathSaveCurrentAlgParamFunc":
                            MenuButton menuButton = null;
                            base.FindMenuButton("MultiScreenFunc", out menuButton);
                            if (menuButton != null)
                            {
                                menuButton.Visibility = info.IsAnalysis ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                            }
                            break;
                    }
                }
            }
            catch(Exception e)
            {
                // The exception is logged with its message and stack trace and not rethrown, so a
                // failing status update goes no further than this method.
                ObdeVio.Utility.WriteLog(e.Message + e.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }
    }
}
