/*
 * Reads a project XML file and lists the run files it points to, each resolved against the
 * project's folder. It also holds two small helpers that clear and show, or close, the recompute
 * window kept in m_RecomputeWindow. GetAllRunFullPath returns an empty list if the project file is
 * missing or its path can't be parsed, and shows any exception in a message box instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Windows.Threading;
using ObdeVio;
using FenroTia;
using Algorithm;

using Common;


namespace Project
{
    public partial class DHProject : ILookupSignal, IOnLineQuery, IProject, ICreatePrjGroup, ITrig, IFindSignal
    {
        /// <summary>
        /// Adds one entry for each Run child whose run-path text resolves to a file that exists.
        /// When bNeedRunName is false, the entry is cut back to its folder, so C:\p\r1\run1 becomes
        /// C:\p\r1.
        /// </summary>
        public List<string> GetAllRunFullPath(string strPrjPath, bool bNeedRunName)
        {
            List<string> nRunFullPath = new List<string>();
            if (!File.Exists(strPrjPath))
                return nRunFullPath;

            string strPrjFullPath = "";
            string strPrjName = "";
            string strPrjVersion = "";

            if (!Algorithm.SystemGlobalOption.ParseString(strPrjPath, out strPrjFullPath, out strPrjName, out strPrjVersion))
                return nRunFullPath;

            try
            {
                XmlNode xnProject = Utility.GetXmlNode(strPrjPath, PROJECT);
                if (null != xnProject)
                {
                    for (int i = 0; i < xnProject.ChildNodes.Count; i++)
                    {
                        if (xnProject.ChildNodes[i].Name == "Run")
                        {
                            XmlNode xn = xnProject.ChildNodes[i].SelectSingleNode(RUNPATH);
                            if (null != xn)
                            {
                                string strRunFullPath = m_MainController.MakeAbsolutePath(strPrjFullPath, xn.InnerText);
                                // Forward slashes become backslashes so that the LastIndexOf('\\')
                                // cut below finds the last folder separator.
                                strRunFullPath = strRunFullPath.Replace(@"/", @"\");
                                if (File.Exists(strRunFullPath))
                                {
                                    if (false == bNeedRunName)
                                        strRunFullPath = strRunFullPath.Substring(0, strRunFullPath.LastIndexOf('\\'));
                                    nRunFullPath.Add(strRunFullPath);
                                }
                            }
                        }
                    }
                }
                xnProject = null;
            }
            catch (Exception e)
            {
                // Paths found before the failure stay in the returned list.
                DHMsgBox.Show(e.Message, MessageBoxIcon.Error, "");

            }

            return nRunFullPath;
        }


        #region 重算窗口
        private void TresetRcmWindows()
        {
            // The tip text is set to empty before the window is shown.
            SetRcmWindowTips(m_RecomputeWindow, "");
            ShowRcmWindowTips(m_RecomputeWindow);
        }

        private void TcloseRcmWindows()
        {
            CloseRcmWindow(m_RecomputeWindow);
        }
        #endregion
    }
}
