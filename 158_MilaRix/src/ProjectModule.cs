/*
 * Serves the project toolbar: it registers the command IDs it handles, builds one
 * AnalysisSetupFilesView when its menu is first shown, and forwards new, open, rename and delete
 * commands to that view. Toolbar commands act on the view only after OnShowMenu has created it.
 * When the view raises OpenSolution, the module opens that project through m_Project with a tip
 * shown, then switches to the node configured for the open command. Closing or disposing unhooks
 * the event and drops the view, so a later show builds a new one.
 */
using System.Windows.Controls;

using Algorithm;
using FenbeVel;
using ObdeVio;
using CommonInterface;

namespace MilaRix
{
	public class ProjectModule : DHBaseModule
	{
		#region 数据成员
        private AnalysisSetupFilesView m_AnalysisSetupFilesView;
		#endregion

		#region 构造函数
		public ProjectModule()
		{
            m_ModuleType = ProjectDefine.PROJECT_MODULE;
		}
		#endregion

		#region 模块基础
		protected override void InitCalDealID()
		{
			// Lists the analysis toolbar and the four project command IDs as the ones this module
			// declares it can deal with.
			m_CanDealID.Add(ProjectDefine.PROJECT_MODULE_ANALYSIS);
            m_CanDealID.Add(ProjectDefine.PROJECT_NEW_FUNC);
            m_CanDealID.Add(ProjectDefine.PROJECT_OPEN_FUNC);
            m_CanDealID.Add(ProjectDefine.PROJECT_RENAME_FUNC);
            m_CanDealID.Add(ProjectDefine.PROJECT_DEL_FUNC);
        }

        protected override bool OnInitModule()
		{
			return true;
		}

		protected override void OnShowModule()
		{
            
		}

        protected override bool OnCloseModule()
        {
            if (null != m_AnalysisSetupFilesView)
            {
                // Unsubscribing before Dispose means the discarded view no longer holds a handler
                // that points at this module.
                m_AnalysisSetupFilesView.OpenSolution -= AnDefaultView_OpenSolution;

                m_AnalysisSetupFilesView.Dispose();
                // Clearing the field lets CreateAnalysisSetupFileView build a new view on the next
                // menu show.
                m_AnalysisSetupFilesView = null;
            }

            return true;
        }

        protected override bool OnDisposeModule()
        {
            // Dispose reuses the close path; a second call finds the field null and does nothing.
            return OnCloseModule();
        }
		#endregion

        #region 接口函数
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            // An existing view is reused, so every show returns the same instance until the module
            // closes.
            CreateAnalysisSetupFileView();
            control = m_AnalysisSetupFilesView;

            return true;
        }

        protected override bool OnCloseMenu( MenuInfo menu )
        {
            return true;
        }

        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            // Stays false when the view does not exist or the ID matches none of the four cases,
            // so the command reports as unhandled.
            bool processed = false; 
            switch (info.CmdID)
            {
                case ProjectDefine.PROJECT_NEW_FUNC:
                {
                    if (null != m_AnalysisSetupFilesView)
                    {
                        // A new project counts as handled only when NewProject returns true.
                        bool bRt = m_AnalysisSetupFilesView.NewProject();
                        if (bRt)
                        {
                            processed = true;
                        }
                    }

                    break;
				}
                case ProjectDefine.PROJECT_OPEN_FUNC:
                {
                    if (null != m_AnalysisSetupFilesView)
                    {
                        m_AnalysisSetupFilesView.LoadOnExecute(null, null);
                    }

                    // Success is judged by whether a project is open afterwards, so an already
                    // open project reports handled even when the view is null.
                    if (m_Project.IsOpen())
                    {
                        processed = true;
                    }

                    break;
                }
                case ProjectDefine.PROJECT_RENAME_FUNC:
                {
                    if (null != m_AnalysisSetupFilesView)
                    {
                        // Rename and delete report handled as soon as the view exists, whatever
                        // their handlers then do.
                        processed = true;
                        m_AnalysisSetupFilesView.RenameOnExecute(null, null);
                    }

                    break;
                }
                case ProjectDefine.PROJECT_DEL_FUNC:
                {
                    if(null != m_AnalysisSetupFilesView)
                    {
                        processed = true;
                        m_AnalysisSetupFilesView.DeleteOnExecute(null, null);
                    }

                    break;
                }
			}

            return processed;
		}

        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {

        }
        #endregion

        #region 辅助函数
        private void CreateAnalysisSetupFileView()
        {
            if (null != m_AnalysisSetupFilesView)
                return;

            m_AnalysisSetupFilesView = new AnalysisSetupFilesView();
            m_AnalysisSetupFilesView.IsAnalysis = true;
            m_AnalysisSetupFilesView.SetQuery(m_MainController);
            m_AnalysisSetupFilesView.OpenSolution += AnDefaultView_OpenSolution;
        }

        private void AnDefaultView_OpenSolution(object sender, FileEventArgs e)
        {
            if (OpenProject(e.FileName))
            {
                //获得打开工程之后需要跳转的界面
                var controlInfo = FindShowMenuControlInfo(ProjectDefine.PROJECT_OPEN_FUNC);
                // Without a menu entry configured for the open command, the project stays open but
                // the screen does not switch.
                if (controlInfo != null)
                {
                    try
                    {
                        // Any exception from SwitchNode is swallowed, and the finally block hides
                        // the tip in every case.
                        m_MainController.ShowTip(MultiLanguage.GetText((int)MultiLanguage.PreDefTextIDDef.PreProjectSwith), false);

                        SwitchNode(controlInfo.SwichNode);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        m_MainController.HideTip();
                    }
                }
            }
        }

        private bool OpenProject( string path = null)
        {
            if (path == null)
            {
                // With no path given, a file dialog is shown; its callback stores the chosen path
                // and closes every file in the view before Open runs.
                WpfUtil.OpenFile((int)MultiLanguage.PreDefTextIDDef.SUB_OBVETIX_MODULE_ANALYSIS_OPEN_FILE_FILTER, "",
                    (A) =>
                    {
                        path = A;
                        if (m_AnalysisSetupFilesView != null)
                        {
                            m_AnalysisSetupFilesView.CloseAllFile();
                        }
                    }, 
                (int)MultiLanguage.PreDefTextIDDef.SUB_OBVETIX_MODULE_ANALYSIS_DEF_STR_3);
            }

            bool bRt = false;
            try
            {
                m_MainController.ShowTip(MultiLanguage.GetText((int)MultiLanguage.PreDefTextIDDef.PreProjectOpen), false);

                // An exception from Open becomes false, and the tip is hidden whether Open
                // succeeds or throws.
                bRt = m_Project.Open(path);
            }
            catch
            {
                bRt = false;
            }
            finally
            {
                m_MainController.HideTip();
            }

            return bRt;
        }
        #endregion
    }
}
