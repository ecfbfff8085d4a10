/*
 * Plugs the vessel-data panel into the host module framework. It registers the command IDs it
 * handles and creates the MainPanel lazily when its menu is shown. It routes the load-vessel and
 * save-report toolbar commands to that panel. Closing the menu, closing the module or disposing it
 * all dispose the panel and drop the reference.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Common;
using FenbeVel;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using ObdeVio;
using System.Diagnostics;

namespace MilaRix
{
    public class VesselDataModule : DHBaseModule
    {
        private MainPanel m_MainPanel;

        public VesselDataModule()
        {
            m_ModuleType = VesselDataDefine.VESSELDATA_MODULE;
        }

        /// <summary>
        /// Registers the analysis ID and the two tool command IDs; OnProcessToolButton acts on only
        /// the two tool commands.
        /// </summary>
        protected override void InitCalDealID()
        {
            m_CanDealID.Add(VesselDataDefine.VESSELDATA_MODULE_ANALYSIS);

            m_CanDealID.Add(VesselDataDefine.LOAD_VESSEL_FUNC);
            m_CanDealID.Add(VesselDataDefine.SAVE_REPORT_FUNC);
        }

        protected override bool OnInitModule()
        {
            return true;
        }

        protected override bool OnDisposeModule()
        {
            return OnCloseModule();
        }

        protected override void OnShowModule()
        {
        }

        /// <summary>
        /// Reuses an existing panel, so showing the menu again keeps its state until the module or
        /// menu is closed.
        /// </summary>
        private void CreateMainPanel()   //创建MainPanel窗口
        {
            if (m_MainPanel == null)
            {
                m_MainPanel = new MainPanel();
            }
        }

        /// <summary>
        /// Clears the reference after disposing, so the next menu show builds a new panel.
        /// </summary>
        protected override bool OnCloseModule()
        {
            if (m_MainPanel != null)
            {
                m_MainPanel.Dispose();
                m_MainPanel = null;
            }

            return true;
        }

        /// <summary>
        /// SetParam is called on every show, including when an existing panel is reused.
        /// </summary>
        protected override bool OnShowMenu(MenuInfo menu, out System.Windows.Controls.UserControl control)
        {
            control = null;
            CreateMainPanel();

            if(m_MainPanel != null)
            {
                m_MainPanel.SetParam(m_MainController);
                control = m_MainPanel;
                return true;
            }

            return false;
        }

        protected override bool OnCloseMenu(MenuInfo menu)
        {
            return OnCloseModule();
        }

        /// <summary>
        /// Returns true only for the two known command IDs, so other commands are reported as not
        /// handled.
        /// </summary>
        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            bool isDeal = false;
            if (info.CmdID == VesselDataDefine.LOAD_VESSEL_FUNC)
            {
                isDeal = true;
                LoadVesselNumber();
            }
            else if (info.CmdID == VesselDataDefine.SAVE_REPORT_FUNC)
            {
                isDeal = true;
                SaveReport();
            }

            return isDeal;
        }

        /// <summary>
        /// Any exception from the file picker or from loading is caught and ignored.
        /// </summary>
        private void LoadVesselNumber()
        {
            try
            {
                FenbeVel.WpfUtil.OpenFile(4059, ObdeVio.ValteRio.Desktop, delegate(String fileName)
                {
                    m_MainPanel.LoadVesselNumber(fileName);
                }, 0
                );
            }
            catch
            {
            }
        }

        /// <summary>
        /// The filter index picks the format: the Excel index writes an Excel file and any other
        /// index writes a Word file. The path from CheckFilePath, which takes the filter index and
        /// filter, is what gets saved and reported.
        /// </summary>
        private void SaveReport()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.OverwritePrompt = false;
            dialog.Filter = ObdeVio.MultiLanguage.GetText(33482); 
            dialog.Title = ObdeVio.MultiLanguage.GetText(4030);

            string path = ObdeVio.ValteRio.Desktop;
            if (!string.IsNullOrEmpty(path) && path.Trim() != "")
            {
                dialog.InitialDirectory = path;
            }
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                bool isSuccess = false;
                string fileName = ObdeVio.Utility.CheckFilePath(dialog.FilterIndex, dialog.Filter, dialog.FileName);
                int nFileType = dialog.FilterIndex;

                try
                {
                    if (nFileType == (int)FileType.TYPE_EXCEL)
                    {
                        isSuccess = m_MainPanel.SaveExcel(fileName);
                    }
                    else
                    {
                        isSuccess = m_MainPanel.SaveWord(fileName);
                    }
                }
                catch
                {
                }

                ShowTip(fileName, isSuccess);
            }
        }

        /// <summary>
        /// Shows nothing when the file name is empty. On success it asks whether to open the file
        /// and, on yes, starts it with Process.Start. On failure it shows an error box.
        /// </summary>
        private static void ShowTip(string fileName, bool isSuccess)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                if (isSuccess)
                {
                    if (FenbeVel.DHMsgBox.Show(3711, DHMsgBoxIcon.Question, null, false, 9) == true)
                    {
                        System.Diagnostics.Process.Start(fileName);
                    }
                }
                else
                {
                    FenbeVel.DHMsgBox.Show(19411, DHMsgBoxIcon.Error, null, false, 9);
                }
            }
        }


        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
        }
    }
}
