using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;

namespace Project
{
	/// <summary>
	///
	/// </summary>
	public partial class DHProject: Algorithm.ILookupSignal
		, Algorithm.IOnLineQuery
		, Algorithm.IProject
		, Algorithm.ICreatePrjGroup
		, Common.ITrig
		, Algorithm.IFindSignal
	{
		/// <summary>
		/// convert an old run and add it to the project
		/// </summary>
		/// <param name="strOldRunPath">old run path</param>
		/// <returns>openResult;TRUE：open success;FALSE:open fail</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool AddOldRun(string strOldRunPath)
		{
			// Conversion is refused while real sampling is running; scope sampling alone does not
			// block it.
			if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
			{
				return false;
			}
			if (!IsOpenProject())
			{
				return false;
			}
			string strRunPath;
			string strTemp;
			string strMark;
			if (!Algorithm.SystemGlobalOption.ParseString(strOldRunPath, out strRunPath, out strTemp, out strMark))
			{
				return false;
			}
			// Sampling stops here; every later early return leaves it stopped, and only the paths
			// that reach ScopSample restart it.
			m_MainController.StopSample();
			string strOldDataFilePath = "";
			long nAutoSampleInterval = 0;
			if (!m_MainController.GetHardWareCtrl().GetOldRunInfo(strOldRunPath, out strOldDataFilePath, out nAutoSampleInterval))
			{
				return false;
			}

            strTemp = GetCoverHeadByDate("Convert_", strTemp);
			strRunPath = System.IO.Path.Combine(m_PrjDirectory, strTemp);
			if (System.IO.File.Exists(strRunPath))
			{
				// A null result is not a plain refusal: false cancels the conversion, and any
				// other non-true answer lets the user pick a different run path.
				bool? bOK = ShowDialog(ObdeVio.MultiLanguage.GetText(1114) + strRunPath);
				if (bOK != true)
				{
					if (bOK == false)
					{
						strRunPath = "";
					}
					else
					{
						strRunPath = GetUseSelectRunFilePath(GetProjectDir());
					}
				}
			}
			if (string.IsNullOrEmpty(strRunPath))
			{
				return false;
			}

			Run oldRun = NewRun(strRunPath, m_OnLineAnalysisManage, m_MainController.GetOnLineGroupChannelManage(), true, false, false);
			if (oldRun == null)
			{
				return false;
			}
			// Assumes NewRun leaves the created run active; the following steps work on the active
			// run, not on oldRun directly.
			Run activeRun = GetActiveRun();
			activeRun.GetChannelGroupManage().SetDataFileInfo(strOldDataFilePath, true, m_MainController.GetHardWareCtrl().IsUseGrouping());

			activeRun.GetAnalysisManage().ClearAnalysis();
			Algorithm.AnalysisTime analysisTime = activeRun.GetTimeAnalysis();
			analysisTime.CreateAllSignal(activeRun.GetChannelGroupManage());

			activeRun.PrePareSample(null, null, false, false, 0);

			//Convert old seconds since 1970 to dotnet tick,so can save run file report to access
			nAutoSampleInterval = nAutoSampleInterval * 10000000L + 621355968000000000L;
			activeRun.m_SampleDataCollect.SetStartSample(0, nAutoSampleInterval, true);
			activeRun.GetTimeAnalysis().SetSampleTime(nAutoSampleInterval);

			activeRun.SaveRun(true);
			List<Channel.Channel_Key_Value> lstKeyValue = analysisTime.GetAllGroupFileInfo(activeRun.GetChannelGroupManage());
			// The run created above served only to write the channel layout and file info used by
			// the conversion; it is saved, its group file list is read, and only then is it
			// dropped from the project before the converted files are written.
			RemoveRun(activeRun.m_RunSerialNumber);

			// On a failed conversion the sampling state is still restored by ScopSample, which
			// balances the StopSample call above.
			if (!m_MainController.GetHardWareCtrl().ConvertOldDataToNewFile(lstKeyValue))
			{
				m_MainController.ScopSample();
				return false;
			}

			// The converted run is reopened from disk as a new entry, so it goes through the same
			// open path as any other run.
			AddRun(strRunPath, true, -1);
            m_MainController.ScopSample();//更新状态栏

			return true;
		}
		/// <summary>
		/// open old project's run without add to project
		/// </summary>
		/// <param name="strRunPath">old run path</param>
		/// <param name="bPrjExist">result: true: run exists in project, false: not exist</param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Algorithm.IRun OpenRunWithoutAddToProject(string strRunPath, out bool bPrjExist)
		{
			bPrjExist = true;
			if (IsExistRun(strRunPath))
			{
				return GetRunFromPath(strRunPath);
			}
			bPrjExist = false;
			Run tempRun = new Run();
			tempRun.SetRunPath(strRunPath);
			InitRunAfterOpen(tempRun);
			if (!tempRun.OpenRun(strRunPath))
			{
				return null;
			}
			tempRun.ReplaceSouceSignal(tempRun);
            tempRun.Init();
			return tempRun;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool OpenRun(string strRunPath)
		{
			if (!IsExistRun(strRunPath))
			{
				// The project prompt is shown only for runs not yet in the project.
				CheckOpenPrjStatus();
			}

			return AddRun(strRunPath, true);
		}

		/// <summary>
		/// open run for run path list
		/// </summary>
		/// <param name="lstPath">run path list</param>
		/// <returns>whether operate SUCCESS or not,TRUE:SUCCESS;FALSE:FAIL</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool OpenRun(List<string> lstPath)
		{
			//if prj is not open,need ask, before open run,need save prj
			CheckOpenPrjStatus();

            string strTips = ObdeVio.MultiLanguage.GetText(1771);

			bool bResult = false;

			try
			{
				// One failed path does not stop the batch; the result is true when at least one
				// run was added.
				for (int nIndex = 0; nIndex < lstPath.Count; nIndex++)
				{
					m_MainController.ShowTip(strTips + lstPath[nIndex], false);
					if (AddRun(lstPath[nIndex], true))
					{
						bResult = true;
					}
				}
				m_MainController.HideTip();
			}
			catch (Exception ex)
			{
				ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
				m_MainController.HideTip();
			}
			//whether operate SUCCESS or not,TRUE:SUCCESS;FALSE:FAIL
			return bResult;
		}
		/// <summary>
		/// ask whether save prj before open run or added nes run
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CheckOpenPrjStatus()
		{
			//whether save project
			if (IsOpenProject() || m_IsOpenRun)
			{
				// Answering No closes the current project, so the runs are then opened as a fresh
				// set.
				System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(1190), ObdeVio.AuthQuery.GetValue(ObdeVio.AuthQuery.CfgOption.SoftName), MessageBoxButton.YesNo, MessageBoxImage.Question);
				if (result == MessageBoxResult.No)
				{
					//open prj ,close prj, if not add result,will close added prj
					CloseProject();
				}
			}
			// With no project open, opening runs is treated like opening the first run.
			if (!IsOpenProject())
			{
				//no project open,add new run almost be the same as open first run
				m_IsOpenRun = true;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool AddRun(string strRunPath, bool bHand, int nIndex = -1)
		{
			// A path already in the project counts as success without opening it again.
			if (IsExistRun(strRunPath))
			{
				return true;
			}
			Run oldActiveRun = GetActiveRun();
			Run newRun = new Run();
			newRun.SetRunPath(strRunPath);
			InitRunAfterOpen(newRun);
			if (!newRun.OpenRun(strRunPath))
			{
				return false;
			}

			// Serial numbers must be unique in the project; a duplicate is closed again before
			// reporting the error.
			if (CheckExistRunSerial(newRun.m_RunSerialNumber))
			{
				CloseRun(newRun);
				DHMsgBox.Show(1181, System.Windows.Forms.MessageBoxIcon.Hand, "");
				return false;
			}

			// -1 appends; any other value is used as a list position, which keeps a renamed run at
			// its old place.
			if (nIndex != -1)
			{
				m_Runs.Insert(nIndex, newRun);
			}
			else
			{
				m_Runs.Add(newRun);
			}
			// Without bHand the run is only listed, not bound to the project, initialized or
			// announced.
			if (!bHand)
			{
				return true;
			}
			newRun.ReplaceSouceSignal(this);
			newRun.Init();
			// Only the first run of an empty project becomes active; later runs are added outside
			// collection.
			if (oldActiveRun != null)
			{
				newRun.Active = false;
			}
			else
			{
				ActiveRun(newRun.m_RunSerialNumber);
			}
			if (EventOpenRun != null)
			{
				EventOpenRun(this, new Algorithm.EventPrj(newRun.m_RunSerialNumber, false));
			}

			return true;
		}

		/// <summary>
		/// clone other run's analysis to all run
		/// </summary>
		/// <param name="serialNumber">run serial number</param>
		/// <param name="analysis">the analysis clone to all run</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CloneAnalysisToAllRun(string serialNumber, Algorithm.Analysis analysis)
		{
			bool bModify = false;
			Run run = GetRun(serialNumber);
			// Analyses of this type are never cloned, and the call returns false for them.
			if ((run == null) || (analysis.AnalysisType == "437EBEBE-DD9B-4F54-96AC-752878ED376B"))
			{
				return false;
			}

			System.Xml.XmlElement elem = null;
			ObdeVio.Utility.NewXmlDoc("Clone", out elem);
			System.Xml.XmlElement analysisElem = elem.OwnerDocument.CreateElement("Analysis");
			// The source analysis is serialized once and the same element is loaded into every
			// matching run.
			if (!analysis.SaveAnaLysis(analysisElem))
			{
				return false;
			}
			run.GetTimeAnalysis();
			Algorithm.Analysis tempAnalysis;
			StringBuilder strBuilder = null;
			for (int nIndex = 0; nIndex < m_Runs.Count; nIndex++)
			{
				if (run == m_Runs[nIndex])
				{
					//the same run no need clone
					continue;
				}

				Channel.GroupChannelManage grpMn= run.GetChannelGroupManage();
				// Only runs whose channel groups report the same parameters (result 1) take the
				// cloned settings; runs without an analysis of that type are skipped.
				if (grpMn.IsKeepContinueSameParam(m_Runs[nIndex].GetChannelGroupManage(), false, out strBuilder) == 1)
				{
					tempAnalysis = m_Runs[nIndex].GetAnalysis(analysis.AnalysisType);
					if (tempAnalysis != null)
					{
						// The target analysis is stopped before loading so the new settings do not
						// mix with a running analysis.
						tempAnalysis.StopSample();
						if (tempAnalysis.LoadAnalysis(m_Runs[nIndex].RunDir, analysisElem, false, false))
						{
							m_Runs[nIndex].CloneAnalysisRepalceSourceSignal(run.GetTimeAnalysis(), tempAnalysis);
							m_Runs[nIndex].SaveRun(false);
							bModify = true;
						}
					}
				}
			}
			// True when at least one other run was changed and saved.
			return bModify;
		}
		/// <summary>
		/// remove a run
		/// </summary>
		/// <param name="strRunSerialNumber">run serial number</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool RemoveRun(string strRunSerialNumber)
		{
			Run tempRun = GetRun(strRunSerialNumber);
			if (tempRun == null)
			{
				return false;
			}
			bool bIsActive = tempRun.Active;
			// Only the active run is protected during real sampling; other runs may be removed.
			if (m_MainController.IsSampling() && !m_MainController.IsScopeSample() && bIsActive)
			{
				return false;
			}
			if (IsRebackData)
			{
				DHMsgBox.Show(1126, System.Windows.Forms.MessageBoxIcon.Hand, "");
				return false;
			}

			// The run is saved before closing so changes survive removal; its files stay on disk.
			tempRun.SaveRun(false);
			CloseRun(tempRun);
			m_Runs.Remove(tempRun);
			if (bIsActive && m_Runs.Count != 0)
			{
				ActiveRun(m_Runs[0].m_RunSerialNumber);
			}

			if (EventRunRemoved != null)
			{
				EventRunRemoved(this, new Algorithm.EventPrj(tempRun.m_RunSerialNumber, false));
			}

			return true;
		}
		/// <summary>
		/// delete run of run list
		/// </summary>
		/// <param name="strRunSerialNumber">run serial number</param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool DeleteRun(string strRunSerialNumber)
		{
			Run tempRun = GetRun(strRunSerialNumber);
			if (tempRun == null)
			{
				return false;
			}
			bool bIsActive = tempRun.Active;
			if (m_MainController.IsSampling() && !m_MainController.IsScopeSample() && bIsActive)
			{
				return false;
			}
			if (IsRebackData)
			{
				DHMsgBox.Show(1126, System.Windows.Forms.MessageBoxIcon.Hand, "");
				return false;
			}

			//DELETE RUN
			tempRun.DeleteRunFile();
			m_Runs.Remove(tempRun);
			// When another run takes over, ActiveRun is left to announce the change; otherwise
			// listeners get a null active run.
			if (bIsActive && m_Runs.Count != 0)
			{
				ActiveRun(m_Runs[0].m_RunSerialNumber);
				return true;
			}

			if (ActiveRunChanged != null)
			{
				ActiveRunChanged(this, new Algorithm.EventActiveRunArgs(null));
			}

			return true;
		}
		/// <summary>
		/// closea a single run
		/// </summary>
		/// <param name="run">the run to close</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void CloseRun(Run run)
		{
			run.CloseRun();
		}
		/// <summary>
		/// rename run name
		/// </summary>
		/// <param name="strRunSerialNumber">run serial number</param>
		/// <param name="strNewRunName">new run name</param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool ReNameRun(string strRunSerialNumber, string strNewRunName)
		{
			// The original name is kept to detect any substitution; a name with an illegal
			// character is rejected, not cleaned.
			string strOldName = strNewRunName;
			//init illegal char
			char[] illegalChar = System.IO.Path.GetInvalidFileNameChars();
			foreach (char ch in illegalChar)
			{
				//set name
				strNewRunName = strNewRunName.Replace(ch.ToString(), "_");
			}
			//name with illegal char is refused
			if (strOldName != strNewRunName)
			{
				return false;
			}
			int nRunIndex = 0;
			Run renameRun = null;
			//find the run to rename
			foreach (Run tempRun in m_Runs)
			{
				if (tempRun.m_RunSerialNumber == strRunSerialNumber)
				{
					renameRun = tempRun;
					break;
				}
				// The index is recorded so the renamed run goes back into the same list position.
				nRunIndex++;
			}
			if (renameRun == null)
			{
				return false;
			}
			string strNewPath = renameRun.GetRenameDir(strNewRunName);
			// Renaming never overwrites an existing run file.
			if (System.IO.File.Exists(strNewPath))
			{
				return false;
			}
			// The run must leave the project before its files are renamed; a failure here leaves
			// the run unchanged.
			if (!RemoveRun(strRunSerialNumber))
			{
				return false;
			}
			string strPathFileName = renameRun.ReNameRun(strNewRunName);

			//add run
			if (strPathFileName != "")
			{
				AddRun(strPathFileName, true, nRunIndex);
			}
			return true;
		}
	}
}
