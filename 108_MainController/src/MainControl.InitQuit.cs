/*
 * Starts up and shuts down the main controller, and reacts to project, hardware and task events.
 * Init passes the display window to the sub-processes and prepares the layout and query files. It
 * then reads hardware settings and builds one online analysis manager that the controller,
 * parameter operator and project all share, and only after that starts the hardware layer. Quit
 * undoes this in reverse order. EndStoreSample finishes a stored run. The event handlers move work
 * onto the window's dispatcher thread before they touch the task center.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Common;
using Project;
using Algorithm;
using LorveRa;

using Channel;
using ObdeVio;

namespace MainController
{
	public partial class MainControl : ICreateManage ,IMainController,IFindSignal
	{
		/// <summary>
		/// MainController
		/// </summary>
		/// <param name="bDemo">是否使用虚拟采集</param>
		/// <param name="control">传递一个控件用于信息显示</param>
		/// <param name="analysismultiRun">传递一个CM2.0中分析的算法管理器（多场形式使用）</param>
		/// <returns>
		/// 是否Init成功
		/// </returns>
		public bool Init(bool bDemo, System.Windows.Window control, AnalysisMultiRun analysismultiRun)
		{
			// The same window goes to both sub-processes, so all three show information in one
			// place.
			m_FrameWindow = control;
			m_AutoCreateRunProcess.m_FrameWindow = control;
			m_CSProcess.m_FrameWindow = control;

			ObdeVio.Utility.RemoveFileReadOnlyProp(ObdeVio.ValteRio.LayoutFilePath);

			// The measure layout is copied from the base layout only when it is missing, so an
			// existing copy and its edits are kept.
			if (!File.Exists(ValteRio.LayoutFilePath_Measure))
			{
				File.Copy(ValteRio.LayoutFilePath, ValteRio.LayoutFilePath_Measure);
			}

			var stopwatch = new Stopwatch();
			stopwatch.Start();

			m_AppPath = AppDomain.CurrentDomain.BaseDirectory;

			// The query file path depends on the current language: base directory, then
			// config\<language>\QueryInfo.xml.
			string strQueryPath = m_AppPath + "config\\" + ObdeVio.MultiLanguage.LanguageType + "\\QueryInfo.xml";
			SetIniFilePath(strQueryPath);

			//取得采集器参数
			var iniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
			ReadCfg(iniFile, bDemo);

			InitAnalysisQuery(m_Query);
			InitProjectMultiRun(GetProject(), analysismultiRun);
			LoadLastInitSoftParam(m_ParamOperator);

			//在线分析路径
			string strRunPath = m_AppPath + "OnLine\\";

			//分析参数
			var passparam = new PassParam();

			passparam.query = m_Query;
			passparam.datacollect = m_OnlineDataCollect;
			passparam.eventcollect = new EventCollect();

			// Only one online analysis manager is created. It is stored in the controller,
			// parameter operator and project, so the SaveAnalysis call in Quit covers the state
			// all three change.
			var analysisManage = (AnalysisManage)CreateAnalysisManage(true, strRunPath, passparam, (Analysis)GetMultiRunAnalysis(m_Project));

			m_OnLineController.m_AnalysisManage = analysisManage;
			m_ParamOperator.m_OnlineAnalysisManage = m_OnLineController.m_AnalysisManage;
			m_Project.m_OnLineAnalysisManage = analysisManage;

			// The time analysis is fetched by its fixed identifier and then configured from the
			// plugin configuration node.
			m_OnlineAnalysisTime = (AnalysisTime)FindAnalysisByCreate(analysisManage, "437EBEBE-DD9B-4F54-96AC-752878ED376B");
			InitAnalysisFromXml(m_OnlineAnalysisTime, m_AnalysisPluginManage.m_CfgNode);

			// A missing key reads as 0. Only an MTS value of exactly 1 adds the extra analysis.
			m_nAppointedBlockSizeSec = iniFile.ReadInt("SystemParameter", "AppointedBlockSizeSec", 0);
			int nMts = iniFile.ReadInt("SystemParameter", "MTS", 0);
			if (nMts == 1)
				FindAnalysisByCreate(analysisManage, "BE2BAE12-A7F0-4F71-909D-64003DD06C92");

			stopwatch.Stop();
			// The logged time covers configuration and analysis setup, not hardware start-up.
			Console.WriteLine("InitMainControl " + stopwatch.ElapsedMilliseconds.ToString());

			// Instrument type 148 or Valrolor snapshot mode switches the time service from Windows
			// Time to Network Time Protocol before the hardware starts.
			if (m_DefaultInstrument == 148 || m_bValrolorSnapShot)
			{
				CloseSystemService("Windows Time");
				OpenSystemService("Network Time Protocol");
			}

			// Hardware start-up needs the analysis manager created above. Its result is what Init
			// returns, and the data cleanup and space check below run either way.
			bool result = InitHardWareUser(m_SearchInstrument, m_AppPath + "config\\", ObdeVio.MultiLanguage.LanguageType, analysisManage, m_OnlineGroupChannelManage, bDemo);

			DHSystemParam param = GetSystemParam();

			if (param.m_IsDelMacOverdueData)
			{
				// Old instrument data is deleted using the configured number of retention days,
				// and only when the system parameter enables it.
				RemoveInstrumentData(GetHardWareUser(), param.m_MacSaveDay);
			}

			List<Channel_Key> listSpaceKeys;
			GetHardWareUser().GetInstrumentSpaceNotEnough(out listSpaceKeys);
			// All instruments short of space are listed in one message, and nothing is shown when
			// the list is empty.
			if (listSpaceKeys.Count > 0)
			{
				FenbeVel.DHMsgBox.Show(Channel_Key.GetMacSpaceNotEngoughInfo(listSpaceKeys), FenbeVel.DHMsgBoxIcon.Information, null, false, 9);
			}

			return result;
		}


		public bool Quit()
		{
			// Sampling stops before anything is saved, and the hardware shuts down last. Quit
			// returns true whatever happens.
			StopSample(false);

			QuitAndSaveParam(m_ParamOperator);

			PersistProject(m_Project);
			TerminateProject(m_Project);

			m_OnLineController.m_AnalysisManage.SaveAnalysis(false);

			QuitHardWare(m_SearchInstrument);
			return true;
		}

		/// <summary>
		/// 结束保存直接采集波形数据及参数趋势数据
		/// </summary>
		/// <param name="bStoreStop">是否是保存时引发的停止</param>
		private void EndStoreSample(string strRunSerial, bool bStoreStop)
		{
			// Only control type 1 goes on; any other type returns without doing anything.
			if (m_CSControlType != 1)
				return;//CM2.0

			try
			{
				var run = (Run)FindRunByName(GetProject(), strRunSerial);

				if (bStoreStop && run != null)
				{
					GroupChannelManage groupManage = run.GetChannelGroupManage();

					// Audio is restored only when no reback data is pending, every instrument is
					// one of the four listed types, all of them have audio, and audio data exists
					// for the run's reback name.
					if (!HasPendingRebackData(groupManage)
						&& (groupManage.IsAllInstrumentType(13) || groupManage.IsAllInstrumentType(94)
							|| groupManage.IsAllInstrumentType(126) || groupManage.IsAllInstrumentType(93))
						&& HasAllInstrumentAudio(groupManage)
						&& HasAudioData(GetHardWareCtrl(), run.GetRebackName()))
					{
						bool bKeepSample;
						long nKeepSize;
						float fKeepTime;
						// The keep-sample state is read from the run's data collection and applied
						// to its time analysis before the restore.
						run.m_SampleDataCollect.GetKeepSampleInfo(out bKeepSample, out nKeepSize, out fKeepTime);
						SetKeepSampleState(GetRunTimeAnalysis(run), bKeepSample);

						RestoreAudioData(GetHardWareCtrl(), run.GetRebackName());
						ShowTip((string)GetLocalizedText(347), false);
						Thread.Sleep(1000);

						bool bTimeOut = false;
						DateTime DateStart = default(DateTime);

						//等待最后一个块数据获得
						while (true)
						{
							// The loop checks once a second until the last block arrives. If the
							// start time it gets back is more than 20 seconds away in either
							// direction (for example 21 s), a message is shown and the wait ends
							// as a timeout.
							if (!GetHardWareCtrl().CheckGetAudioDataEnd(out DateStart))
							{
								TimeSpan TsSpan = DateTime.Now - DateStart;
								if (Math.Abs(TsSpan.TotalSeconds) > 20)
								{
									FenbeVel.DHMsgBox.Show(348, FenbeVel.DHMsgBoxIcon.Information, null, false, 9);
									bTimeOut = true;
									break;
								}
								System.Threading.Thread.Sleep(1000);
								ShowTip((string)GetLocalizedText(347), false);
							}
							else
							{
								break;
							}
						}

						((AnalysisTime)GetRunTimeAnalysis(run)).RebackDataEnd();

						// Data on the instruments is deleted only after a wait that did not time
						// out, with all online channels linked and the device allowing deletion.
						if (!bTimeOut && AreAllChannelsLinked(GetOnLineGroupChannelManage()) && IsLinuxDataDeletable(GetHardWareCtrl()))
						{
							RemoveAllInstrumentInfo(GetHardWareCtrl(), run.GetRebackName());
						}

						HideTip();
					}

					string strRailRoad = (string)ReadDataValue(m_Query, "OnlineRailroad");
					bool bRebackLost = true;

					int nDefine;

					// An OnlineRailroad value of 1 turns off lost-data reback. An empty value,
					// text that is not a number, or any other number leaves it on.
					if (!string.IsNullOrEmpty(strRailRoad) && int.TryParse(strRailRoad, out nDefine) && nDefine == 1)
						bRebackLost = false;

					if (run.GetChannelGroupManage().IsExistLostData() && bRebackLost)
						GetProject().RebackLostData();
				}

				// When wireless is in use and any of the four types is defined, the space check
				// below is skipped.
				bool bShowReback = true;
				if (IsUseWireless())
				{
					if (IsExistDefInstrumentType(13) || IsExistDefInstrumentType(94)
						|| IsExistDefInstrumentType(126) || IsExistDefInstrumentType(93))
						bShowReback = false;
				}

				if (bShowReback && GetOnLineGroupChannelManage().IsExistDataRebackFunc() && !IsExistDefInstrumentType(63))
				{
					ShowTip((string)GetLocalizedText(350), false);

					List<Channel_Key> listSpaceKeys;
					GetHardWareUser().GetInstrumentSpaceNotEnough(out listSpaceKeys);

					HideTip();

					if (listSpaceKeys.Count > 0)
					{
						FenbeVel.DHMsgBox.Show(Channel_Key.GetMacSpaceNotEngoughInfo(listSpaceKeys), FenbeVel.DHMsgBoxIcon.Information, null, false, 9);
					}
				}
			}
			catch (Exception ex)
			{
				// On any failure the tip is hidden so it does not stay on screen, and the error is
				// logged as a warning instead of being rethrown.
				HideTip();
				Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Warn);
			}
		}

		void m_SearchInstrument_ChangeSampleParam(object sender, EventArgs e)
		{
			// Changes are ignored while sampling, except in scope sampling. The data is cleared
			// only when sampling is idle, so scope sampling only drops the association.
			if (IsSampling() && !IsScopeSample())
				return;

			if (m_Assicate)
			{
				ClearAssociation(m_OnLineController);
				m_Assicate = false;
			}

			if (!IsSampling())
				m_OnLineController.ClearData();
		}

		private void m_Project_PrepareCalc(object sender, PrepareCalEventArgs e)
		{
			StartTaskCenter(m_AfterWardsTaskCenter, e.m_Info);
		}
		void project_EventBeginCalc(object sender, CalEventArgs e)
		{
			// StartReCal runs on the window's thread, either directly or through the dispatcher.
			if (!m_FrameWindow.CheckAccess())
				m_FrameWindow.Dispatcher.Invoke(new Action(() => m_AfterWardsTaskCenter.StartReCal(e.RunsSerial)));
			else
				m_AfterWardsTaskCenter.StartReCal(e.RunsSerial);
		}
		void project_EventFinishCalc(object sender, CalEventArgs e)
		{
			if (!m_FrameWindow.CheckAccess())
			{
				// The handler calls itself again on the window's thread and returns, so the code
				// below always runs there.
				m_FrameWindow.Dispatcher.Invoke(new Action(() => project_EventFinishCalc(sender, e)));
				return;
			}

			m_AfterWardsTaskCenter.EndReCal(e.RunsSerial);

			// Only the first run in the list is checked. Its signal status is reset to 0 unless
			// the calculation was terminal.
			if (e.RunsSerial.Count > 0)
			{
				var run = (Run)FindRunByName(m_Project, e.RunsSerial[0]);
				if (run != null && !e.IsTerminal)
					ApplyAllSignalStatus(GetRunAnalysisManage(run), 0);
			}
		}
		void RealTimeTaskCenter_FreezeChanged(object sender, EventArgs e)
		{
			// The freeze change is passed on with this controller as the sender; with no
			// subscribers nothing happens.
			if (freezeChangedHandler != null)
				freezeChangedHandler(this, e);
		}
		private void MainWindow_RebackDataEnd(object sender, EventPrj e)
		{
			if (!m_FrameWindow.CheckAccess())
			{
				// Passing false skips the store-stop branch, so only the data-reback space check
				// runs.
				m_FrameWindow.Dispatcher.Invoke(new Action(() => { EndStoreSample(e.m_strRunSerial, false); }));
			}
			else
			{
				EndStoreSample(e.m_strRunSerial, false);
			}
		}
	}
}
