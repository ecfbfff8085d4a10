/*
 * Plugs the main panel into the host module framework. It registers three command IDs and creates
 * the MainPanel lazily when a menu is shown, handing the panel the controller each time. Two
 * toolbar commands open file dialogs, and the chosen path goes to the panel. Closing a menu,
 * closing the module and disposing it all go through OnCloseModule, which disposes the panel and
 * clears the reference, so the next menu opening builds a fresh panel.
 */
using System.Windows.Controls;
using System.Windows.Forms;
using Algorithm;
using Common;
using ObdeVio;
using FenbeVel;

namespace MilaRix
{
    /// <summary>
    /// 模块常量
    /// </summary>
    internal class StressComDefine
    {
        /// <summary>
        /// 模块
        /// </summary>
        public const string STRESSCOM_MODULE = "StressComModule";
        /// <summary>
        /// These IDs are added to m_CanDealID at startup; the two function IDs are also compared
        /// with toolbar command IDs in OnProcessToolButton.
        /// </summary>
        public const string STRESSCOM_MODULE_ANALYSIS = "StressComModuleAnalysis";

        public const string LOAD_VESSEL_FUNC = "LoadVesselFunc";
        public const string SAVE_REPORT_FUNC = "SaveReportFunc";
    }
    /// <summary>
    /// 应力类模块（包括应变、应力、箱线图、S-N曲线）
    /// </summary>
    public class StressComModule : DHBaseModule
    {
        private MainPanel m_MainPanel;
        /// <summary>
        /// 构造函数
        /// </summary>
        public StressComModule()
        {
            m_ModuleType = StressComDefine.STRESSCOM_MODULE;
        }

        /// <summary>
        /// 虚函数:初始化处理的命令
        /// </summary>
        protected override void InitCalDealID()
        {
            // The two function IDs registered here are the same ones OnProcessToolButton compares
            // against info.CmdID.
            m_CanDealID.Add(StressComDefine.STRESSCOM_MODULE_ANALYSIS);
            m_CanDealID.Add(StressComDefine.LOAD_VESSEL_FUNC);
            m_CanDealID.Add(StressComDefine.SAVE_REPORT_FUNC);
        }

        /// <summary>
        /// 虚函数初始化
        /// 执行该函数后，模块应可以正常提供服务
        /// </summary>
        protected override bool OnInitModule()
        {
            return true;
        }
        /// <summary>
        /// 虚函数:模块关闭前的清理
        /// </summary>
        protected override bool OnDisposeModule()
        {
            // Disposal reuses the close path, so the panel is released and the reference cleared
            // whether the module is closed or disposed.
            return OnCloseModule();
        }
        /// <summary>
        /// 虚函数显示模块
        /// </summary>
        protected override void OnShowModule()
        {
        }
        /// <summary>
        /// 创建主界面
        /// </summary>
        private void CreateMainPanel()
        {
            // The panel is created only once and stays until OnCloseModule clears the field.
            if (this.m_MainPanel == null)
            {
                this.m_MainPanel = new MainPanel();//主界面
            }
        }
        /// <summary>
        /// 虚函数关闭模块
        /// 执行该函数后，模块应无法正常提供服务
        /// </summary>
        protected override bool OnCloseModule()
        {
            // A second call finds no panel and just returns true.
            if (this.m_MainPanel != null)
            {
                this.m_MainPanel.Dispose();
                // Clearing the field makes CreateMainPanel build a new panel on the next menu
                // opening instead of reusing a disposed one.
                this.m_MainPanel = null;
            }
            return true;
        }

        /// <summary>
        /// 虚函数：打开一个菜单
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        protected override bool OnShowMenu(MenuInfo menu, out System.Windows.Controls.UserControl control)
        {
            control = null;
            CreateMainPanel();
            if (this.m_MainPanel != null)
            {
                // SetParam runs on every opening, including for a reused panel, so the tree and
                // data view get the current controller each time.
                this.m_MainPanel.SetParam(this.m_MainController);
                control = this.m_MainPanel;
                return true;
            }

            return false;
        }
        /// <summary>
        /// 虚函数：关闭一个菜单
        /// </summary>
        /// <param name="menu"></param>
        /// <returns></returns>
        protected override bool OnCloseMenu(MenuInfo menu)
        {
            // Closing the menu disposes the whole panel instead of hiding it.
            return OnCloseModule();
        }
        /// <summary>
        /// 虚函数 : 处理工具栏按钮
        /// </summary>
        /// <param name="info"></param>
        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            // Any command ID other than the two function IDs returns false and is left
            // unprocessed.
            bool processed = false;
            if (info.CmdID == StressComDefine.LOAD_VESSEL_FUNC)
            {
                processed = true;
                LoadVesselNumber();
            }
            else if (info.CmdID == StressComDefine.SAVE_REPORT_FUNC)
            {
                processed = true;
                SaveReport();
            }
            return processed;
        }
        /// <summary>
        /// 载入文件
        /// </summary>
        private void LoadVesselNumber()
        {
            try
            {
                // Opens a file picker that starts on the desktop folder, and the callback passes
                // the chosen path to the panel. The empty catch below ends the call without any
                // message if an exception is raised.
                FenbeVel.WpfUtil.OpenFile(4059, 
                    ObdeVio.ValteRio.Desktop,
                    (A) =>
                    {
                        m_MainPanel.LoadVesselNumber(A);
                    },0);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 保存Excel报告
        /// </summary>
        private void SaveReport()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            // With overwrite prompting off, choosing an existing file goes straight to SaveExcel
            // without a warning.
            dialog.OverwritePrompt = false;
            dialog.Filter = ObdeVio.MultiLanguage.GetText(36215);
            dialog.Title = ObdeVio.MultiLanguage.GetText(4030);
            //目录不为空，则使用制定目录打开对话框
            string filePath = ValteRio.Desktop;
            // The desktop path is used as the start folder only when it is neither empty nor
            // whitespace; otherwise the dialog keeps its default folder.
            if (!string.IsNullOrEmpty(filePath) && filePath.Trim() != "")
            {
                dialog.InitialDirectory = filePath;
            }
            //保存文件
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                bool isSuccess = false;
                // The final name comes from CheckFilePath, given the chosen filter index and
                // filter string, not directly from the dialog.
                string fileName = ObdeVio.Utility.CheckFilePath(dialog.FilterIndex, dialog.Filter, dialog.FileName);
                //保存在本地文件
                try
                {
                    // isSuccess stays false if SaveExcel throws, so an exception leads to the
                    // error message and does not escape.
                    isSuccess = this.m_MainPanel.SaveExcel(fileName);
                }
                catch
                {
                }
                ShowTip(fileName, isSuccess);
            }
        }
        private static void ShowTip(string fileName, bool isSuccess)
        {
            // An empty file name shows no message at all.
            if (!string.IsNullOrEmpty(fileName))
            {
                if (isSuccess)
                {
                    // After a successful save the user is asked a question, and only a true answer
                    // opens the file with Process.Start, which hands it to the program associated
                    // with its type.
                    if (FenbeVel.DHMsgBox.Show(3711, DHMsgBoxIcon.Question, null, false))
                    {
                        System.Diagnostics.Process.Start(fileName);
                    }
                }
                else
                {
                    FenbeVel.DHMsgBox.Show(19411, DHMsgBoxIcon.Error, null, false);
                }
            }
        }
        /// <summary>
        /// 虚函数:更新工具栏按钮的状态
        /// </summary>
        /// <param name="info"></param>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
        }
    }
}
