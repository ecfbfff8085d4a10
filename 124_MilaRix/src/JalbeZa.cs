/*
 * Hosts a module that loads a project's data, shows either a tree view or an export view for its
 * menu entries, and regenerates data files from a toolbar button. The project and export settings
 * are created on the first menu opening and kept across menus, while views are created per menu
 * and disposed when the menu closes. Progress during loading and regeneration goes through the
 * static progress window helper, whose cancel event is forwarded to the project. Closing or
 * disposing the module releases the view, project, settings and progress window.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// Command and module identifiers that JalbeZa compares against menu and tool button command
    /// IDs.
    /// </summary>
    class ValrolorNodeDefine
    {
        public const string JALBEZA = "JalbeZa";
        public const string JALBEZA_ANALYSIS = "JalbeZaAnalysis";
        public const string VALROLOR_DATA = "ValrolorData";
        public const string VALROLOR_OUTPUT = "ValrolorOutPut";
        public const string CAL_MOOGDATA_FUNC = "CalValrolorDataFunc";
        public const string VALROLOR_OUTPUTSET = "OutPutSet";


    }

    class JalbeZa : DHBaseModule
    {
        IValrolorView m_ValrolorView;
        ValrolorProject m_ValrolorProject;
        MDExportParam m_ExportParam;
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public JalbeZa()
        {
            m_ModuleType = ValrolorNodeDefine.JALBEZA;
            m_ValrolorProject = null;
            m_ValrolorView = null;
            m_ExportParam = null;
        }
        #endregion

        /// <summary>
        /// Registers the command IDs this module handles: the two menu views, the analysis entry,
        /// the regeneration button and the output settings button.
        /// </summary>
        protected override void InitCalDealID()
        {
            m_CanDealID.Add(ValrolorNodeDefine.VALROLOR_DATA);
            m_CanDealID.Add(ValrolorNodeDefine.VALROLOR_OUTPUT);
            m_CanDealID.Add(ValrolorNodeDefine.JALBEZA_ANALYSIS);
            m_CanDealID.Add(ValrolorNodeDefine.CAL_MOOGDATA_FUNC);
            m_CanDealID.Add(ValrolorNodeDefine.VALROLOR_OUTPUTSET);
        }
        public override bool IsModuleVisible()
        {
            //快照回放模式 配置模式不显示
            if (m_MainController.IsSupportSnapShot() && m_MainController.GetCSControlMode() == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 对模块做初始化动作，系统定义
        /// </summary>
        /// <returns></returns>
        protected override bool OnInitModule()
        {
            return true;
        }
        /// <summary>
        /// 对模块做关闭动作，系统定义
        /// </summary>
        /// <returns></returns>
        protected override bool OnDisposeModule()
        {
            return OnCloseModule();
        }
        /// <summary>
        /// 对模块做显示动作，系统定义
        /// </summary>
        protected override void OnShowModule()
        {
            // Removing before adding keeps a repeated show from subscribing the cancel handler
            // twice.
            ShowTipHelper.CancleEvent -= new Action<List<string>>(ShowTipHelper_CancleEvent);
            ShowTipHelper.CancleEvent += new Action<List<string>>(ShowTipHelper_CancleEvent);
        }
        /// <summary>
        /// 对模块做隐藏动作，系统定义
        /// </summary>
        /// <returns></returns>
        protected override bool OnCloseModule()
        {
            // The view is released before the project that was passed to it in SetParam.
            DisposeValrolorView();

            if (m_ValrolorProject != null)
            {
                m_ValrolorProject.Dispose();
                m_ValrolorProject = null;
            }
            if (m_ExportParam != null)
            {
                m_ExportParam.Dispose();
                m_ExportParam = null;
            }

            ShowTipHelper.CancleEvent -= new Action<List<string>>(ShowTipHelper_CancleEvent);
            // Closes the shared progress window. A later menu opening calls Init, which creates a
            // new one.
            ShowTipHelper.Dispose();
            return true;
        }
        private void ShowTipHelper_CancleEvent(List<string> lst)
        {
            if (m_ValrolorProject != null)
            {
                // Passes the list of runs cancelled in the progress window to the project.
                m_ValrolorProject.CancleSave(lst);
            }
        }
        /// <summary>
        /// 显示菜单的调用接口
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            control = null;
            // Starts the progress window thread the first time. Later calls do nothing while the
            // window exists.
            ShowTipHelper.Init();
            if (m_ExportParam == null)
            {
                m_ExportParam = new MDExportParam();
            }

            // If loading fails, the exception is swallowed and the partly loaded project is
            // released, so no view is shown and the next menu opening loads it again. The hint is
            // always hidden.
            if (m_ValrolorProject == null)
            {
                try
                {
                    m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(38188), false);
                    m_ValrolorProject = new ValrolorProject(this.m_Project, ShowTip);
                    m_ValrolorProject.LoadHeaderFile();
                    m_ValrolorProject.LoadLayOut();
                }
                catch
                {
                    if (m_ValrolorProject != null)
                    {
                        m_ValrolorProject.Dispose();
                        m_ValrolorProject = null;
                    }
                }
                finally
                {
                    m_MainController.HideTip();
                }
            }
            if (m_ValrolorProject == null)
            {
                return true;
            }


            // Only these two command IDs create a view; for any other ID, m_ValrolorView keeps
            // whatever value it already has.
            if (menu.Menu.CmdID == ValrolorNodeDefine.VALROLOR_DATA)
            {
                m_ValrolorView = new TreeView();
            }
            if (menu.Menu.CmdID == ValrolorNodeDefine.VALROLOR_OUTPUT)
            {
                m_ValrolorView = new DataExportWindow();
            }

            if (m_ValrolorView != null)
            {
                // Every view receives the same project and export settings objects, so export
                // choices made in one view are still there when a later view opens.
                m_ValrolorView.SetParam(m_ValrolorProject, m_ExportParam, m_MainController);
                control = m_ValrolorView.GetUserControl();
            }
            return true;
        }
        /// <summary>
        /// Passed to the project as its progress callback. The four lists are forwarded unchanged
        /// to the progress window.
        /// </summary>
        private void ShowTip(List<string> lstRunName, List<string> lstRunSerial, List<float> lstPercent, List<bool> lstIsComplete)
        {
            ShowTipHelper.ShowTip(lstRunName, lstRunSerial, lstPercent, lstIsComplete);
        }
        /// <summary>
        /// 关闭菜单的调用接口
        /// </summary>
        /// <param name="menu"></param>
        /// <returns></returns>
        protected override bool OnCloseMenu(MenuInfo menu)
        {
            DisposeValrolorView();
            return true;
        }
        /// <summary>
        /// 处理工具按钮的处理函数
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            bool isToolDeal = false;
            // Only the regeneration command is reported as handled; every other ID returns false.
            if (info.CmdID == ValrolorNodeDefine.CAL_MOOGDATA_FUNC)
            {
                isToolDeal = true;
                try
                {
                    // Sizes the progress overlay to the main window before the regeneration
                    // starts.
                    ShowTipHelper.SetWindowSizeAndLocation();
                    if (m_ValrolorView is TreeView)
                    {
                        (m_ValrolorView as TreeView).ClearChartSignals();
                    }
                    // Order matters: the chart signals are cleared first, then the files are
                    // rebuilt, the header is reloaded, and the layout is saved and reloaded. Only
                    // then is the tree refreshed against the new data. Any exception stops the
                    // sequence without a message, but the progress window is still hidden.
                    m_ValrolorProject.CreateValrolorFile();
                    m_ValrolorProject.LoadHeaderFile();
                    m_ValrolorProject.SaveLayOut();
                    m_ValrolorProject.LoadLayOut();
                    if (m_ValrolorView is TreeView)
                    {
                        (m_ValrolorView as TreeView).Refresh();
                    }
                }
                catch
                {
                }
                finally
                {
                    ShowTipHelper.HideTip();
                }
            }
            return isToolDeal;
        }
        /// <summary>
        /// 更新工具按钮显示状态
        /// </summary>
        /// <param name="info"></param>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            if (info.CmdID == ValrolorNodeDefine.VALROLOR_OUTPUTSET)
            {
                // The output settings button is always disabled, while the selection status is
                // still applied to every button.
                info.ToolBarControl.IsEnabled = false;
            }
            SetToolButtonSelStatus(info.ToolBarControl, info.IsSelected);
        }

        private void DisposeValrolorView()
        {
            if (m_ValrolorView != null)
            {
                m_ValrolorView.Dispose();
                m_ValrolorView = null;
            }
        }
    }
}
