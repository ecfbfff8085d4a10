/*
 * Sets up the shared state of the parameter operator (hardware ini reader, global options, channel
 * map) and then loads configuration. It also switches scope sampling on or off, copies run files
 * into a directory, and empties a directory except for its run files. The methods share the global
 * options and the main controller reference.
 */
using Common;
using System;
using System.Windows;
using System.Windows.Controls;
using MSOffice;
using System.IO;
using System.Collections.Generic;
using Algorithm;
using System.Linq;
using Channel;

namespace MainController
{
    public partial class ParamOperator : IParamOperator
    {
        #region 構造函數
        public ParamOperator()
        {
            // The ini reader, options and channel dictionary are created before the two load calls
            // run, in this order.
            m_SysIni = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            m_GlobalOption = new SystemGlobalOption();
            m_DicChannekStatus = new Dictionary<Channel_Key, List<Channel_Key>>();
            LoadSysInfoCfg();
            ReadSystemIni();
        }
        #endregion
        /// <summary>
        /// 設置能否更新波形
        /// </summary>
        /// <param name="bStatus"></param>
        public void SetAllowScopeStatus(bool bStatus)
        {
            m_GlobalOption.m_SystemOption.AllowScopeSample = bStatus;
        }

        #region 系統存檔
        public void SaveOnlineParamToRun(string strDir)
        {
            // When IsAmpSecond is false, the method does nothing.
            if (m_MainConroller.IsAmpSecond())
            {
                try
                {
                    // The path is given a trailing backslash before being passed to CopyFiles as
                    // the target directory.
                    if (!strDir.EndsWith("\\"))
                    {
                        strDir += "\\";
                    }

                    HeatFlowParamHelper.CopyFiles(HeatFlowParamHelper.SecondAmpExcelFilePath, strDir, HeatFlowParamHelper.Get8301Files(HeatFlowParamHelper.SecondAmpExcelFilePath), HeatFlowParamHelper.GetRun8301Files(strDir), true, true);
                }
                catch(Exception ex)
                {
                    // Copy errors are shown to the user and not rethrown.
                    MessageBox.Show(ex.Message);
                }
            }
        }
        /// <summary>
        /// 刪除單次下載文件
        /// </summary>
        /// <param name="strDir"></param>
        /// <returns></returns>
        public bool Delete288File(string strDir)
        {
            // The run files form a keep-list: files listed here survive the deletion below.
            string[] strRunFiles = HeatFlowParamHelper.GetRun8301Files(strDir);
            string[] strFileName = Directory.GetFiles(strDir);
            if (strFileName != null)
            {
                for (int nCount = 0; nCount < strFileName.Length; nCount++)
                {
                    // Matching uses exact string equality on the full paths returned by
                    // Directory.GetFiles.
                    if (strRunFiles != null && strRunFiles.Length > 0 && strRunFiles.Contains(strFileName[nCount]))
                    {
                        continue;
                    }
                    try
                    {
                        File.Delete(strFileName[nCount]);
                    }
                    catch
                    {
                        string strTip = String.Format(ObdeVio.MultiLanguage.GetText(18186), strDir);
                        FenbeVel.DHMsgBox.Show(strTip, FenbeVel.DHMsgBoxIcon.Warning, null, false, 9);
                        // The method stops at the first failed delete. Files already deleted stay
                        // deleted and subdirectories are left untouched.
                        return false;
                    }
                }
            }

            String[] aDir;
            // Subdirectories are removed only after every top-level file has been handled.
            if ((aDir = ObdeVio.FileOperator.GetSubDirList(strDir)) != null)
            {
                foreach (String s in aDir)
                {
                    ObdeVio.FileOperator.DeleteDir(s, true);
                }
            }
            // The method also returns true when the directory holds no files or subdirectories.
            return true;
        }
        #endregion
    }
}
