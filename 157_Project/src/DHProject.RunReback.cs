/*
 * Builds playback ("reback") runs, either from data held by the acquisition hardware or from a run
 * file already on disk. The instance path turns the caller's machine entries into channel keys and
 * asks the hardware controller for the group XML, start time and free disk space. It checks the
 * groups with IsCanReback, settles on a run file path (asking the user when the file exists), then
 * creates, saves and hands the run to RebackData. The static path writes a .dhprj run beside an
 * existing run, moves that run's numbered data files into the REBACK_DATA folder, and patches
 * their header and names to match an existing .tm file there. ChangeRebackRunSampleTime later
 * rewrites the start time of the run held in m_RebackRunSerial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using Channel;
using Algorithm;
using Common;

namespace Project
{
	public partial class DHProject : ILookupSignal, IOnLineQuery, IProject,ICreatePrjGroup,ITrig, IFindSignal
	{
        /// <summary>
        /// Copies each entry's IP, channel group ID and channel ID into a Channel_Key in the same
        /// order, then delegates. Order matters because the private overload reads the first key
        /// for the run name suffix and the reback ID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool? CreateRunReback(int nInstrumentType, int nInterfaceType,string strRebackName, string strRunParentDir, string strRunName, List<RebackMacInfo> macInfo)
        {
            List<Channel_Key> lstMacInfo = new List<Channel_Key>();
            for(int i=0; i<macInfo.Count; i++)
            {
                Channel_Key pmKey = new Channel_Key();
                pmKey.m_strIP = macInfo[i].IP;
                pmKey.m_nChannelGroupID = macInfo[i].ChannelGroupID;
                pmKey.m_nChannelID = macInfo[i].ChannelID;
                lstMacInfo.Add(pmKey);
            }
            return this.CreateRunReback(nInstrumentType,nInterfaceType,strRebackName, strRunParentDir, strRunName, lstMacInfo);
        }


        /// <summary>
        /// Returns null when reback mode is already on, the project can't be created, the folder
        /// dialog is cancelled or the disk check fails. Returns false when the hardware query
        /// fails, the groups differ in sampling, NewRun fails or an exception is caught. Otherwise
        /// returns what RebackData returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool? CreateRunReback(int nInstrumentType, int nInterfaceType,string strRebackName, string strRunParentDir, string strRunName, List<Channel_Key> lstMacInfo)
        {
            if (this.IsRebackData)
                return null;

            string strGroupInfoXML = null;
            int nDiskFreeSpaceGB = 0;
            long tmSample = 0;

            // The three outputs feed later steps: the XML builds the channel groups, tmSample
            // becomes the start time, and the free space in GB goes to CheckDiskIsEnough.
            if (!m_MainController.GetHardWareCtrl().GetRebackPrjGroupInfo(nInstrumentType, nInterfaceType, strRebackName, lstMacInfo, out strGroupInfoXML, out tmSample, out nDiskFreeSpaceGB))
                return false;
            if (!IsCanReback(strGroupInfoXML))
                return false;

            // The project must exist before any path is built from m_PrjDirectory.
            if (!CheckAndCreateProject(true))
                return null;

            Run pmPrimaryRun = null;

            // 获取run的路径
            string strRunFullPath;
            string strMsg;
            // When the run name differs from the reback name, the run goes under strRunParentDir
            // inside the project directory. Otherwise it sits directly in the project directory.
            if (strRebackName != strRunName)
                strRunFullPath = CombineRunPath(SystemGlobalOption.GetDir(m_PrjDirectory) + strRunParentDir, strRunName);
            else
            {
                // For these instrument types the first key's group ID plus one is appended, so
                // name "A" with group ID 0 becomes "A(1)".
                if (nInstrumentType == 153 || nInstrumentType == 57)
                    strRunName = strRunName + "(" + (lstMacInfo[0].m_nChannelGroupID + 1) + ")";

                strRunFullPath = CombineRunPath(m_PrjDirectory, strRunName);
            }

            // If the prompt returns false, the loop keeps asking for another folder until the path
            // is free or a later prompt returns true. If the first prompt returns true, the
            // existing path is kept and passed to NewRun.
            if (System.IO.File.Exists(strRunFullPath))
            {
                strMsg = string.Format(ObdeVio.MultiLanguage.GetText(1152), strRunFullPath);
                if (DHMsgBox.Show(strMsg, MessageBoxIcon.Question, "") == false)
                {
                    while (System.IO.File.Exists(strRunFullPath))
                    {
                        System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                        string strPrjDir, strPrjName, strExtName;
                        // Opens the dialog at the current path's directory when ParseString can
                        // split it.
                        if (SystemGlobalOption.ParseString(strRunFullPath, out strPrjDir, out strPrjName, out strExtName))
                            folderBrowserDialog.SelectedPath = strPrjDir;

                        if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // Only the folder changes; the run name stays the same.
                            strRunFullPath = CombineRunPath(folderBrowserDialog.SelectedPath, strRunName);
                            if (System.IO.File.Exists(strRunFullPath))
                            {
                                strMsg = string.Format(ObdeVio.MultiLanguage.GetText(1152), strRunFullPath);
                                if (DHMsgBox.Show(strMsg, MessageBoxIcon.Question, "") == false)
                                    continue;
                                else
                                    break;
                            }
                            else
                                break;
                        }
                        else
                            return null;
                    }
                }
            }

            if (NewRun(strRunFullPath, false) == false)
                return false;

            try
            {
                // The new run is taken from GetActiveRun, not looked up by path.
                pmPrimaryRun = GetActiveRun();

                // Groups come from the hardware XML, with the grouping flag taken from the
                // hardware controller. The next line then marks every group as needing reback
                // data.
                pmPrimaryRun.GetChannelGroupManage().LoadAndCreateChannelGroup(strGroupInfoXML, true, m_MainController.GetHardWareCtrl().IsUseGrouping());
                pmPrimaryRun.GetChannelGroupManage().SetAllNeedRebackData(true);
                pmPrimaryRun.SetRebackName(strRebackName);
                // The reback ID is the first key's channel ID.
                pmPrimaryRun.m_SampleDataCollect.m_RebackID = lstMacInfo[0].m_nChannelID;

                // Analysis is cleared before CreateAllSignal so the signal list is rebuilt from
                // the newly loaded groups.
                pmPrimaryRun.GetAnalysisManage().ClearAnalysis();
                pmPrimaryRun.GetTimeAnalysis().CreateAllSignal(pmPrimaryRun.GetChannelGroupManage());

                // PrePareSample runs before the start time is set. The same tmSample goes to both
                // the collector and the time analysis, so they agree.
                pmPrimaryRun.PrePareSample(null, null, false, false, 0);
                pmPrimaryRun.m_SampleDataCollect.SetStartSample(0, tmSample, true);
                pmPrimaryRun.GetTimeAnalysis().SetSampleTime(tmSample);

                // The run is saved before the disk check, so the file stays on disk even when that
                // check returns null.
                pmPrimaryRun.SaveRun();

                if (this.CheckDiskIsEnough( pmPrimaryRun,(ulong)nDiskFreeSpaceGB) == false)
                    return null;

                // Playback is started by serial number, not by the Run object.
                return RebackData(pmPrimaryRun.m_RunSerialNumber);
            }
            catch (Exception e)
            {
                ObdeVio.Utility.WriteLog(e.Message + e.StackTrace, ObdeVio.Utility.LogLevel.Error);
                DHMsgBox.Show(e.Message, MessageBoxIcon.Error, "");
                return false;
            }
        }

        /// <summary>
        /// Returns true without doing anything when the target .dhprj already exists. Also returns
        /// true, with only part of the work done, when the first data file or a .tm file is
        /// missing. strNewRunPath is set first so it has a value on every return.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CreateRunReback(string strOldRunPath, string strGroupInfoXML, long tmSample, int headerSize, out string strNewRunPath)
        {
            strNewRunPath = "";

            string strDir;
            string strName;
            string strExtName;

            if (SystemGlobalOption.ParseString(strOldRunPath, out strDir, out strName, out strExtName) == false)
                return false;
            // The new run keeps ParseString's directory and name parts with a .dhprj extension:
            // parts D:\r and A give D:\r\A.dhprj.
            strNewRunPath = System.IO.Path.Combine(strDir, strName + ".dhprj");
            if (string.IsNullOrEmpty(strNewRunPath))
                return false;
            if (System.IO.File.Exists(strNewRunPath))
                return true;

            //创建文件Run
            Run pmRun = NewRunWithNewGroupMgrAndNewAnalysisMgr(strNewRunPath);
            if (pmRun == null)
                return false;
            // Unlike the instance path, grouping is always passed as false here.
            pmRun.GetChannelGroupManage().LoadAndCreateChannelGroup(strGroupInfoXML, true, false);

            pmRun.GetAnalysisManage().ClearAnalysis();
            AnalysisTime analysisTime = pmRun.GetTimeAnalysis();
            analysisTime.CreateAllSignal(pmRun.GetChannelGroupManage());

            pmRun.PrePareSample(null, null, false, false, 0);

            // 修改开始采样时间
            tmSample = tmSample * TimeSpan.TicksPerSecond + 621355968000000000L;
            pmRun.m_SampleDataCollect.SetStartSample(0, tmSample, true);
            pmRun.GetTimeAnalysis().SetSampleTime(tmSample);
            pmRun.SaveRun();
            // The run is closed before its data files are moved.
            pmRun.CloseRun();

            string strDataDir;
            strDataDir = SystemGlobalOption.GetDir(strDir) + REBACK_DATA;

            // 获取当前Run的所有数据文件
            string firstDataFile;
            List<string> lstOtherDataFile;
            GetAllDataFiles(strDir, strName, out firstDataFile, out lstOtherDataFile);

            //移动数据文件与拷贝原始文件
            string strNewFileName = MoveFile(firstDataFile, strDataDir);
            List<string> lstNewPath = MoveFiles(lstOtherDataFile, strDataDir);
            // If the first file didn't arrive, the method stops here and the other moved files
            // keep their original names.
            if (System.IO.File.Exists(strNewFileName) == false)
                return true;

            // The first .tm file that GetFiles lists serves as the reference for the header and
            // the name. GetFiles does not promise any order.
            System.IO.FileInfo[] fileInfoRef = new System.IO.DirectoryInfo(strDataDir).GetFiles("*.tm");
            if (fileInfoRef == null || fileInfoRef.Length <= 0)
                return true;
            string strRefFileName = fileInfoRef[0].FullName;

            // FileMode.Open with write access overwrites the first headerSize bytes of the moved
            // file in place, without truncating it.
            using (System.IO.FileStream fsread = new System.IO.FileStream(strRefFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            using (System.IO.FileStream fswrite = new System.IO.FileStream(strNewFileName, System.IO.FileMode.Open, System.IO.FileAccess.Write))
            {
                byte[] buffer = new byte[headerSize];
                fsread.Read(buffer, 0, buffer.Length);
                fswrite.Write(buffer, 0, buffer.Length);
                fsread.Close();
                fswrite.Close();
            }

            // The reference file is replaced: the patched first data file takes its name.
            System.IO.File.Delete(strRefFileName);
            System.IO.File.Move(strNewFileName, strRefFileName);
            // The other files are renamed after the reference name, numbered from 1.
            ReNameFileName(lstNewPath, strRefFileName);

            return true;
        }

        /// <summary>
        /// Probes strName, then strName1, strName2 and so on, stopping at the first gap. If A, A1
        /// and A2 exist but A3 doesn't, first is A and the others are [A1, A2]. If A is missing,
        /// both outputs stay empty even when A1 exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetAllDataFiles(string strDir, string strName, out string firstDataFile, out List<string> lstOtherDataFile)
        {
            firstDataFile = "";
            lstOtherDataFile = new List<string>();

            int i = 0;
            string path = System.IO.Path.Combine(strDir, strName);
            while (System.IO.File.Exists(path))
            {
                if (i == 0)
                    firstDataFile = path;
                else
                    lstOtherDataFile.Add(path);

                i++;
                path = System.IO.Path.Combine(strDir, strName + i.ToString());
            }
        }

        /// <summary>
        /// Returns one destination path per input, in the same order, which is the order
        /// ReNameFileName uses to number them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> MoveFiles(List<string> lstFile, string desFolder)
        {
            List<string> retSum = new List<string>();

            foreach (string file in lstFile)
            {
                string strnewpath = MoveFile(file, desFolder);
                retSum.Add(strnewpath);
            }

            return retSum;
        }

        /// <summary>
        /// Any file already at the destination is deleted first, even when the source doesn't
        /// exist. The source is moved by copying and then deleting it. The destination path is
        /// always returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string MoveFile(string sourceFilePath, string desFolder)
        {
            string fileName = System.IO.Path.GetFileName(sourceFilePath);
            string desFilePath = System.IO.Path.Combine(desFolder, fileName);
            if (System.IO.File.Exists(desFilePath))
                System.IO.File.Delete(desFilePath);

            if (System.IO.File.Exists(sourceFilePath))
            {
                System.IO.File.Copy(sourceFilePath, desFilePath);
                if (System.IO.File.Exists(sourceFilePath))
                    System.IO.File.Delete(sourceFilePath);
            }

            return desFilePath;
        }

        /// <summary>
        /// Builds a Run whose AnalysisManage shares the run's sample and event collectors but has
        /// no project, query or project-analysis links. The run is closed before it is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Run NewRunWithNewGroupMgrAndNewAnalysisMgr(string strRunPath)
        {
            string strName;
            string strExt;
            string strDir;

            // If the path can't be parsed, message 1119 is shown and null is returned.
            if (SystemGlobalOption.ParseString(strRunPath, out strName, out strExt, out strDir) == false)
            {
                DHMsgBox.Show(1119, MessageBoxIcon.Error, "");
                return null;
            }

            Run pmRun = new Run();

            // Stops with null if the run rejects the path.
            if (pmRun.SetRunPath(strRunPath) == false)
                return null;

            AnalysisManage pmAnalysisManage = new AnalysisManage(false, strName);
            pmAnalysisManage.m_SampleDataCollect = pmRun.m_SampleDataCollect;
            pmAnalysisManage.m_EventCollect = pmRun.m_EventCollect;
            pmAnalysisManage.m_PrjAnalysis = null;
            pmAnalysisManage.m_AnalysisPluginManage = new AnalysisPluginManage();
            pmAnalysisManage.m_lstAnalysisType = pmAnalysisManage.m_AnalysisPluginManage.AnalysisTypes;
            pmAnalysisManage.m_lstUnit = IniCfgQuery.m_lstUnit;
            pmAnalysisManage.m_Query = null;
            pmAnalysisManage.m_OnlineSignalQuery = null;
            pmAnalysisManage.m_Project = null;

            pmRun.SetAnalysisManage(pmAnalysisManage);
            pmRun.CloseRun();
            return pmRun;
        }

        /// <summary>
        /// Renames each path to refName(n) plus the reference extension, in the path's own
        /// directory, with n counting from 1 in list order. An existing target is deleted first.
        /// Reference R.tm and list [X\A1, X\A2] give X\R(1).tm and X\R(2).tm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ReNameFileName(List<string> lstPath, string refPath)
        {
            string PureName = System.IO.Path.GetFileNameWithoutExtension(refPath);   //20120702114006
            string Extension = System.IO.Path.GetExtension(refPath);                 //.TM

            for (int i = 0; i < lstPath.Count; i++)
            {
                string item = lstPath[i];
                string Dir = System.IO.Path.GetDirectoryName(item);
                string strnewpath = System.IO.Path.Combine(Dir, PureName + "(" + (i + 1).ToString() + ")" + Extension);
                if (System.IO.File.Exists(strnewpath))
                    System.IO.File.Delete(strnewpath);
                System.IO.File.Move(item, strnewpath);
            }
        }

        /// <summary>
        /// Returns false when no run matches m_RebackRunSerial. Otherwise the time is passed
        /// unchanged to the collector and the time analysis, and the run is saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ChangeRebackRunSampleTime(long time)
        {
            Run pmPrimaryRun = GetRun(m_RebackRunSerial);
            if (pmPrimaryRun == null)
                return false;

            pmPrimaryRun.m_SampleDataCollect.SetStartSample(0, time, true);
            pmPrimaryRun.GetTimeAnalysis().SetSampleTime(time);
            pmPrimaryRun.SaveRun();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsCanReback(string strGroupInfoXML)
        {
            // A declaration is put in front so the fragment can be parsed as a document.
            // XmlResolver is set to null so external resources are not resolved.
            string strXMLFilter = @"<?xml version=""1.0"" encoding=""utf-8"" ?> " + strGroupInfoXML;
            XmlDocument pmDocumen = new XmlDocument();
            pmDocumen.XmlResolver = null;
            pmDocumen.LoadXml(strXMLFilter);

            // The root must be GroupChannelManage, and a single GroupChannel passes straight away.
            XmlNode node = pmDocumen.SelectSingleNode("GroupChannelManage");
            if (node == null)
                return false;

            XmlNodeList lstGroupChannel = node.SelectNodes("GroupChannel");
            if (lstGroupChannel == null)
                return false;

            if (lstGroupChannel.Count == 1)
                return true;

            List<SampleParam> lstSimpleParam = new List<SampleParam>();
            foreach (XmlNode item in lstGroupChannel)
            {
                // A group without SampleParam fails the whole check. A missing frequency, mode or
                // block size defaults to 1000, 2 or 1024.
                XmlNode groupNode = item.SelectSingleNode("SampleParam");
                if (groupNode == null)
                    return false;

                SampleParam pmSampleParam = new SampleParam();

                XmlNode XmlFS = groupNode.SelectSingleNode("SampleFrequency");
                if (XmlFS != null)
                    pmSampleParam.SetSampleFreq(ObdeVio.ExtFun.ToFloat(XmlFS.InnerText));
                else
                    pmSampleParam.SetSampleFreq(1000);

                XmlNode XmlSM = groupNode.SelectSingleNode("SampleMode");
                if (XmlSM != null)
                    pmSampleParam.m_nSampleMode = Convert.ToByte(XmlSM.InnerText);
                else
                    pmSampleParam.m_nSampleMode = 2;

                XmlNode XmlSBS = groupNode.SelectSingleNode("SampleBlockSize");
                if (XmlSBS != null)
                    pmSampleParam.m_nSampleBlockSize = Convert.ToInt32(XmlSBS.InnerText);
                else
                    pmSampleParam.m_nSampleBlockSize = 1024;

                lstSimpleParam.Add(pmSampleParam);
            }

            // Reached with fewer than two entries only when there are no GroupChannel nodes, which
            // counts as a failure.
            if (lstSimpleParam.Count < 2)
                return false;

            float fltSampleFrequency = lstSimpleParam[0].GetSampleFreq();
            int nSampleMode = lstSimpleParam[0].m_nSampleMode;
            int nSampleBlockSize = lstSimpleParam[0].m_nSampleBlockSize;

            // Every group must match the first group's frequency and mode.
            bool bResultFs = lstSimpleParam.Where(p => p.GetSampleFreq() != fltSampleFrequency).Count<SampleParam>() == 0;
            bool bResultSM = lstSimpleParam.Where(p => p.m_nSampleMode != nSampleMode).Count<SampleParam>() == 0;

            if (!bResultFs || !bResultSM)
                return false;

            // Block sizes are compared only in mode 1. Two groups at mode 1 with blocks 1024 and
            // 2048 fail, while the same groups at mode 2 pass.
            if (nSampleMode != 1)
                return true;

            bool bResultBS = lstSimpleParam.Where(p => p.m_nSampleBlockSize != nSampleBlockSize).Count<SampleParam>() == 0;
            return bResultBS;
        }
    }
}
