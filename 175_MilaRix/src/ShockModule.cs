/*
 * Plugs the shock analysis into the host as a module. It registers its command ids, creates a
 * ShockManager the first time a menu is shown, and swaps in one view at a time for the view
 * commands. The save-source-data, calculate and report commands act on the current view or the
 * manager instead of replacing the view. Closing the module disposes the manager, which saves the
 * layout, and then the view.
 */
using CommonInterface;
using System.Windows.Controls;
using Algorithm;
using System.Windows;
using FenbeVel;
using System.Diagnostics;

namespace MilaRix
{
    public class ShockModule : DHBaseModule
    {
        #region 成员变量

        private IShockView m_ShockView;
        private ShockManager m_ShockManager;
        #endregion

        #region 构造函数
        public ShockModule()
        {
            m_ShockView = null;
            m_ShockManager = null;
            m_ModuleType = ShockDefine.Shock_Module;
        }
        #endregion

        #region 虚函数

        /// <summary>
        /// Registers every id the module answers to; commands not added here are not routed to this
        /// module.
        /// </summary>
        protected override void InitCalDealID()
        {
            m_CanDealID.Add(ShockDefine.Shock_Value);

            m_CanDealID.Add(ShockDefine.Shock_ParamSetup);
            m_CanDealID.Add(ShockDefine.Shock_DisplayResult);

            m_CanDealID.Add(ShockDefine.Load_ExportUI_Func);
            m_CanDealID.Add(ShockDefine.Save_SourceData_Func);
            m_CanDealID.Add(ShockDefine.Sensor_Param_Func);
            m_CanDealID.Add(ShockDefine.Deal_Param_Func);
            m_CanDealID.Add(ShockDefine.Cal_Func);
            m_CanDealID.Add(ShockDefine.ShowTable_Func);
            m_CanDealID.Add(ShockDefine.Time_Data_Func);
            m_CanDealID.Add(ShockDefine.EightK_Data_Func);
            m_CanDealID.Add(ShockDefine.FourK_Data_Func);
            m_CanDealID.Add(ShockDefine.Save_Report_Func);
       }

        protected override bool OnInitModule()
        {
            return true;
        }

        /// <summary>
        /// Disposing the module does the same cleanup as closing it.
        /// </summary>
        protected override bool OnDisposeModule()
        {
            return OnCloseModule();
        }

        protected override void OnShowModule()
        {

        }

        /// <summary>
        /// The manager is disposed before the view and set to null, so the next OnShowMenu builds a
        /// fresh one that reloads signals and layout.
        /// </summary>
        protected override bool OnCloseModule()
        {
            if (m_ShockManager != null)
            {
                m_ShockManager.Dispose();
                m_ShockManager = null;
            }
            DisposeShockView();
            return true;
        }
        
        private void DisposeShockView()
        {
            if (m_ShockView != null)
            {
                m_ShockView.Dispose();
                m_ShockView = null;
            }
        }

        /// <summary>
        /// Maps the seven view command ids to their views and hands each new view the current
        /// manager. Any other id returns null.
        /// </summary>
        private IShockView CreateShockView(string cmdId)
        {
            IShockView shockView = null;
            switch (cmdId)
            {
                case ShockDefine.Load_ExportUI_Func:
                    shockView = new ExportView();
                    break;
                case ShockDefine.Sensor_Param_Func:
                    shockView = new SensorParamView();
                    break;
                case ShockDefine.Deal_Param_Func:
                    shockView = new DealParam();
                    break;
                case ShockDefine.ShowTable_Func:
                    shockView = new TableView();
                    break;
                case ShockDefine.Time_Data_Func:
                    shockView = new TimeView();
                    break;
                case ShockDefine.EightK_Data_Func:
                    shockView = new EightKView();
                    break;
                case ShockDefine.FourK_Data_Func:
                    shockView = new FourKView();
                    break;
            }
            if (shockView != null)
            {
                shockView.SetParam(m_ShockManager);
            }
            return shockView;
        }

        /// <summary>
        /// Ensures the manager exists before any view is created, because every view receives it
        /// through SetParam.
        /// </summary>
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            control = null;
            if (m_ShockManager == null)
            {
                m_ShockManager = new ShockManager(m_MainController);
            }
            // For the result menu, result data is read before the view is built, so the table and
            // chart views see the current output.
            if (menu.Menu.CmdID == ShockDefine.Shock_DisplayResult)
            {
                m_ShockManager.ReadResultData();
            }
            DHControlInfo controlInfo=null;
            DHControlInfo lastInfo = menu.GetLastSelectInfo();
            // Reopens the last selected control, falling back to the first existing one. If
            // neither exists, control stays null.
            if (lastInfo == null)
            {
                DHControlInfo firstInfo = menu.FindFirstExistControlInfo();
                if (firstInfo != null)
                {
                    controlInfo = firstInfo;
                }
            }
            else
            {
                controlInfo = lastInfo;
            }
            if (controlInfo != null)
            {
                IShockView shockView = CreateShockView(controlInfo.CmdID);
                if (shockView != null)
                {
                    controlInfo.IsSelected = true;
                    m_ShockView = shockView;
                    control = shockView.GetUserControl();
                }
            }
            return true;
        }

        protected override bool OnCloseMenu(MenuInfo menu)
        {
            DisposeShockView();
            return true;
        }

        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            bool found = false;
            // The seven view commands dispose the current view before creating the new one.
            if (info.CmdID == ShockDefine.Load_ExportUI_Func || info.CmdID == ShockDefine.Sensor_Param_Func || info.CmdID == ShockDefine.Deal_Param_Func 
                 || info.CmdID == ShockDefine.ShowTable_Func || info.CmdID == ShockDefine.Time_Data_Func || info.CmdID == ShockDefine.EightK_Data_Func
                 || info.CmdID == ShockDefine.FourK_Data_Func)
            {
                DisposeShockView();
                UserControl control = null;

                IShockView shockView = CreateShockView(info.CmdID);
                if (shockView != null)
                {
                    found = true;
                    info.IsSelected = true;
                    control = shockView.GetUserControl();
                    m_ShockView = shockView;
                }
                // Called even when no view was created, in which case null is passed to
                // ShowControl.
                m_Basewindow.ShowControl(control);
            }
            else if (info.CmdID == ShockDefine.Save_SourceData_Func)
            {
                found = true;
                SaveSourceData();
            }
            else if (info.CmdID == ShockDefine.Cal_Func)
            {
                found = true;
                CalResult();
            }
            else if (info.CmdID == ShockDefine.Save_Report_Func)
            {
                found = true;
                SaveWordReport();
            }
            return found;
        }

        private void SaveSourceData()
        {
            // Does something only while the current view is an ExportView; otherwise the command
            // has no effect.
            if (m_ShockView != null)
            {
                ExportView exportView = m_ShockView as ExportView;
                if (exportView != null)
                {
                    exportView.SaveSourceData();
                }
            }
        }

        /// <summary>
        /// Relies on m_ShockManager, which is created by OnShowMenu. On failure, the first
        /// precondition message from ShockManager.CalResult is shown.
        /// </summary>
        private void CalResult()
        {
            string errorMessage;
            if (!m_ShockManager.CalResult(out errorMessage))
            {
                System.Windows.MessageBox.Show(errorMessage);
            }
        }

        private void SaveWordReport()
        {
            System.Windows.Forms.SaveFileDialog saveFileDlg = new System.Windows.Forms.SaveFileDialog();
            // The overwrite prompt is turned off; ShockManager.SaveWordReport deletes any existing
            // file itself.
            saveFileDlg.OverwritePrompt = false;
            saveFileDlg.Filter = ObdeVio.MultiLanguage.GetText(3286);
            saveFileDlg.Title = ObdeVio.MultiLanguage.GetText(4030);
            saveFileDlg.InitialDirectory = m_ShockManager.GetShockParam().GetInputDataFolder();
            if (saveFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filePath = ObdeVio.Utility.CheckFilePath(saveFileDlg.FilterIndex, saveFileDlg.Filter, saveFileDlg.FileName);
                bool result = m_ShockManager.SaveWordReport(filePath);
                ShowTip(filePath, result);
            }

        }

        /// <summary>
        /// Shows nothing for an empty path. On success, it asks the user and, if confirmed, opens
        /// the report through Process.Start with the file path.
        /// </summary>
        private static void ShowTip(string fileName, bool isSuccess)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                if (isSuccess)
                {
                    bool succeed = DHMsgBox.Show(3711, DHMsgBoxIcon.Question, null, false, 9);
                    if (succeed)
                    {
                        System.Diagnostics.Process.Start(fileName);
                    }
                }
                else
                {
                    DHMsgBox.Show(19411, DHMsgBoxIcon.Error, null, false, 9);
                }
            }
        }

        /// <summary>
        /// Keeps the toolbar button's selection state in line with the control info's IsSelected
        /// flag.
        /// </summary>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            SetToolButtonSelStatus(info.ToolBarControl, info.IsSelected);
        }
        #endregion

    }
}
