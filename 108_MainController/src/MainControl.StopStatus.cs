/*
 * Stops sampling and finishes the active run. It halts the instrument, online and task-center
 * sampling, then notifies listeners and saves the run, and may offer to restore data or start a
 * new run after an automatic stop. The other members route tips, record the module and menu
 * selection, switch lock, trigger, pause and freeze flags, and run zero and balance operations.
 * Zero and balance stop sampling, act on the hardware, then restart scope sampling. Stop shares
 * m_EnterStopSampleCount, m_IsSamplingOrStoping and m_bAllowStopSample with other members of the
 * class, and nothing here resets the counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using static ObdeVio.Utility;
using Common;
using Project;
using Channel;
using System.Windows.Controls;
using FenbeVel;
using System.Windows;
using System.Threading;
using System.Windows.Threading;
using LorveRa;

namespace MainController
{
    public partial class MainControl : ICreateManage, IMainController, IFindSignal
    {
        #region ²ÉÑù¡¢×èÄ¥ºóÐèÒªÖ´ÐÐµÄÄÚÈÝ
		/// <summary>
		/// The pass counter controls later steps. First call: it is 0, so status is refreshed and
		/// it becomes 1, and with bStop but no autoStop ValidateActiveRun runs. Second call: it is
		/// 1, so there is no refresh and no validation, and it becomes 2. From the third call on,
		/// the method only increments and returns.
		/// </summary>
		private void Stop(bool bRebackData = true, bool autoStop = false)
		{
			bool bStop;
			string strLog;
			List<Channel_Key_Value> lstReback;
			Action act = null;
            SampleStopState state;
            Run run;
            Run spRun;
            int type;
            int value;
            bool bLoaded;
            try
            {
                if (m_EnterStopSampleCount >= 2)
                {
                    m_EnterStopSampleCount++;
                    return;
                }

                // When IsUseSample is true, only the sampling flag and status are cleared, and the
                // counter is left unchanged.
                if (IsUseSample())
                {
                    m_IsSamplingOrStoping = false;
                    ChangeSampleStatus(false);
                    return;
                }

                // Set through ChangeAllowStopSampleStatus; when false the call does nothing at
                // all.
                if (!m_bAllowStopSample)
                {
                    return;
                }
                m_IsSamplingOrStoping = true;
                bStop = false;
                // Run finalization happens only for real sampling; during scope sampling the
                // sources below are still stopped but no run is saved.
                if (IsSampling() && !IsScopeSample())
                {
                    bStop = true;
                }

                // These steps run whether or not bStop is set, so listeners to SampleStopped are
                // also told of scope-sample stops.
                m_SearchInstrument.StopSample();
                StopOnlineSample(m_OnLineController);
                StopTaskCenterSample(m_RealTimeTaskCenter);
                if (SampleStopped != null)
                {
                    SampleStopped(this, null);
                }
                ChangeLockViewStatus(false);

                if (bStop)
                {
                    state = new SampleStopState();
                    state.Owner = this;
                    FireSignalChange();
                    state._run = m_Project.GetActiveRun();

                    if (state._run != null)
                    {
                        strLog = string.Concat("StopSample ", GetCurrentTime().ToString(), " RunName: ", state._run.RunName);
                        WriteLogEntry(strLog, LogLevel.Info);

                        state._run.StopSample();
                        IsSupportSnapShot();
                        // Total data count is checked only when no channel group has data waiting
                        // to be restored.
                        if (!state._run.GetChannelGroupManage().IsExistNeedRebackData())
                        {
                            ValidateTotalDataCount(state._run);
                        }
                        SaveRunRecord(state._run, false);
                        ResetTimeFileForSpectrum(m_Project, state._run);

                        if (ProjectEventHandler != null)
                        {
                            ProjectEventHandler(this, new EventPrj(state._run.m_RunSerialNumber, autoStop));
                        }

                        if (m_FrameWindow != null)
                        {
                            // Dispatcher.Invoke runs StoreEndWithSaving on the UI thread and
                            // blocks until it returns; without a frame window this step is
                            // skipped.
                            act = new Action(state.StoreEndWithSaving);
                            m_FrameWindow.Dispatcher.Invoke(act);
                        }

                        // The conditions are evaluated left to right, so the restore message box
                        // appears only after every cheaper check has passed.
                        if (bRebackData && (m_CSControlType != 0) && !m_SearchInstrument.IsExistClientControl()
                            && GetSystemParam().RebackPrompt
                            && state._run.GetChannelGroupManage().IsExistNeedRebackData()
                            && ShowMessageBoxByCode(1127, DHMsgBoxIcon.Question, null, true, 9))
                        {
                            bool bSampled;
                            long len;
                            float fTemperature;
                            // The kept sample length selects which machines need restored data,
                            // and restoring runs only when at least one is found.
                            state._run.m_SampleDataCollect.GetKeepSampleInfo(out bSampled, out len, out fTemperature);
                            lstReback = state._run.GetChannelGroupManage().GetNeedRebackDataMachineInfo(len);

                            if (lstReback.Count != 0)
                            {
                                RestoreRebackData(m_Project, state._run.m_RunSerialNumber);
                            }
                        }
                    }
                }

                // Cleared here on normal completion and again in the catch block, so an exception
                // cannot leave the flag set.
                m_IsSamplingOrStoping = false;
                if (m_EnterStopSampleCount == 0)
                {
                    RefreshSampleStatus(m_SearchInstrument);
                }
				m_EnterStopSampleCount++;
                run = m_Project.GetActiveRun();

                // On an automatic stop the trigger type and value are read from the old run,
                // defaulting to -1 and 0 when it has no trigger. PrepareSample is evaluated last,
                // so it runs only when auto-create is on and a new run is due. The active run is
                // then read again, and the same trigger settings are applied to it before sampling
                // starts.
                if (bStop && autoStop)
                {
                    if (run == null)
                    {
                        return;
                    }

                    type = -1;
                    value = 0;
                    if (run.m_TrigController.m_Triggercon != null)
                    {
                        run.m_TrigController.m_Triggercon.GetTrigInfo(out type, out value);
                    }

                    if (GetProjectRunParam().IsAutoCreateRun
                        && IsNewRunStarted(GetOnLineGroupChannelManage().m_SoftSampleParam, type, value)
                        && PrepareSample("", false, out bLoaded))
                    {
                        spRun = m_Project.GetActiveRun();
                        ApplyTrigInfo(spRun.m_TrigController, type, value);
                        StartSample(bLoaded, true, true);
                    }
                }
                else if (bStop && (m_EnterStopSampleCount == 1))
                {
                    ValidateActiveRun(m_Project);
                }
			}
			catch (Exception ex)
			{
				// Errors are logged with their stack trace and not rethrown, so callers never see
				// a failure.
				m_IsSamplingOrStoping = false;
				WriteLogEntry(ex.Message + "\r\n" + ex.StackTrace, LogLevel.Error);
			}
        }
		#endregion
 
		#region ¸ÉÔ¤´¥·¢ÊÂ¼þ
		
		/// <summary>
		/// The event arguments are wrapped in a context and processed synchronously on the UI
		/// thread; without a frame window the event is dropped.
		/// </summary>
		void MainWindow_EventTrigEnd(object sender, TrigSampleEndEventArgs e)
		{
			SampleEndContext context = new SampleEndContext();
			context.TrigArgs = e;
			context.Owner = this;
			if (m_FrameWindow == null)
			{
				return;
			}
			m_FrameWindow.Dispatcher.Invoke(new Action(context.ProcessSampleEnd), new object[0]);
		}
		#endregion

        #region ¹Ø»ú
        /// <summary>
        /// ShutdownComputer is marshalled to the UI thread, and the caller blocks until it returns.
        /// </summary>
        public void PowerOffSystem()
        {
            m_FrameWindow.Dispatcher.Invoke(new Action(ShutdownComputer), new object[0]);
        }
        #endregion
 
		#region ½âÎöÊÂ¼þ
        public bool IsWaitAutoCreatFile()
        {
            return m_bIsWaitAutoCreatFile;
        }

        public void SetIsWaitAutoCreatFile(bool isWait)
        {
            m_bIsWaitAutoCreatFile = isWait;
        }
		#endregion
		
		#region ÌáÊ¾
		
		/// <summary>
		/// Before the instrument is initialized, or when bInstrumentShow is set, text goes to the
		/// instrument display, even when empty. Otherwise nothing happens without a wait window,
		/// and empty text hides the tip. For example, ShowTip("") after initialization calls
		/// HideTip.
		/// </summary>
		public void ShowTip(string strText, bool bInstrumentShow = false)
		{
			if (!m_SearchInstrument.m_bInit || bInstrumentShow)
			{
				DisplayTip(m_SearchInstrument, strText);
				return;
			}
			if (m_Wait == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(strText))
			{
				HideTip();
				return;
			}
			ShowWaitTip(m_Wait, strText);
		}
		
		public void HideTip()
		{
			if (m_Wait == null)
			{
				return;
			}
			CloseWaitTip(m_Wait);
		}
		#endregion
		
		#region ÇÐ»»²å¼þ¼°½çÃæ
		
		public void SetSoftType(string type, string name)
		{
			SetSoftType2(m_SoftInfo, type);
			SetSoftName(m_SoftInfo, name);
		}
		
		public void SetPacketType(string type, string name)
		{
			SetPackageType(m_SoftInfo, type);
			SetPackageName(m_SoftInfo, name);
		}
        /// <summary>
        /// Ä£¿é³õÊ¼»¯Ê±µ÷ÓÃ
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
		public void SwitchModule(string type, string name)
		{
			// Type and name are stored in the shared soft info, but only the type is forwarded to
			// the online controller.
			SetModuleType(m_SoftInfo, type);
			
			SetModuleName(m_SoftInfo, name);
			
			m_OnLineController.SwitchModule(type);
		}
        /// <summary>
        /// ²Ëµ¥³õÊ¼»¯Ê±µ÷ÓÃ
        /// </summary>
        /// <param name="menuName"></param>
		public void SwitchMenu(string menuName)
		{
			SetMenuName(m_SoftInfo, menuName);
			m_OnLineController.SwitchMenu(menuName);
		}
		#endregion

		#region ÌØÊâ´¥·¢×´Ì¬ÇÐ»»
		
		private void TrigPauseStatusChange()
		{
			GetActiveRunOfProject(m_Project);
			// Passes the project's trigger-active and paused states to the instrument's sample
			// status.
			m_SearchInstrument.ChangeSampleStatus(IsTriggerActive(m_Project), IsPaused(m_Project));
		}
		
		private void TrigEnd()
		{
			StopSample(false);
		}

		private void ShowTrigTip(string strTip)
		{
			// Empty or null text hides the tip, and any other text goes through ShowTip to the
			// wait window once the instrument is initialized.
			if (string.IsNullOrEmpty(strTip))
			{
				HideTip();
			}
			else
			{
				ShowTip(strTip, false);
			}
		}
		#endregion
		
        #region °åÃæ¿¨¶¨ÉèÖÿª¹Ø×´Ì¬
        public void SetChannelLock(bool bLock)
		{
			// The flag is stored and the event raised on every call, even when the value has not
			// changed.
			m_IsChannelLock = bLock;
			if (ChannelLockChanged == null)
			{
				return;
			}
			ChannelLockChanged(bLock);
		}

        public void SetRuleLock(bool bLock)
        {
            m_RuleLock = bLock;
            if (RuleLockChanged == null)
			{
				return;
			}
            RuleLockChanged(bLock);
        }

        public void SetTrig(bool bTrig)
        {
            // Trigger and pause act on the status object returned by the instrument, not on fields
            // of this class.
            SetTriggerFlag(m_SearchInstrument.GetCheckSampleStatus(), bTrig);
        }

        public void SetPause(bool bPause)
        {
            m_SearchInstrument.GetCheckSampleStatus().SetPause(bPause);
        }

        public void SetFreeze(bool bFreeze)
        {
            m_Query.SetFreeze(bFreeze);
        }
        #endregion

        #region ´òÓ¡ÉèÖÃÍ¨µÀ
 
        public void FireSignalChange()
        {
            if (DataReadyHandler != null)
            {
                DataReadyHandler(this, new EventArgs());
            }
        }
		#endregion
		
		#region ¶³½á½âÎö
		
		public void Freeze()
		{
			SetAnalysisFrozen(m_Query, true);
		}
		#endregion

		#region ½âÎöµÈ×´Ì¬¸Ä±äÊÂ¼þ
        public void ChangeAllowStopSampleStatus(bool bAllow)
        {
            m_bAllowStopSample = bAllow;
        }

        public void ChangeCheckMacSampleStatus(bool bCheck)
        {
            m_bCheckMacSampleStatus = bCheck;
        }

		public void ChangeAnalysisStatus(bool bAnalysis)
		{
			// Returning early on an unchanged value keeps AnalysisStatusChanged from firing twice
			// for the same state.
			if( bAnalysis == m_IsAnalysisStatus )
			{
				return;
			}
			m_IsAnalysisStatus = bAnalysis;
			m_Query.m_IsAnalysis = bAnalysis;

            if (AnalysisStatusChanged != null)
            {
                AnalysisStatusChanged(this, new EventArgs());
            }
			// Entering analysis stops sampling after listeners have been notified.
			if (bAnalysis)
			{
				StopSample(false);
			}
		}

		#endregion

		#region ½âÎöÏà¹Ø³éÏóº¯Êý

        public bool ClearZero()
        {
            bool ret = false;

            // With client control present this returns true without zeroing anything.
            if (m_SearchInstrument.IsExistClientControl())
            {
                return true;
            }

            // Zeroing is refused during real sampling; a scope sample is stopped, zeroed, and
            // restarted with ScopSample.
            if (IsSampling() && !IsScopeSample())
            {
                return false;
            }

            StopSample(false);
            ret = GetHardWareCtrl().AllChnClearZero(false);
            ScopSample();

            return ret;
        }

        /// <summary>
        /// Each unsupported case returns silently, so callers cannot tell whether balancing ran.
        /// </summary>
        public void Balance()
        {
            if (m_SearchInstrument.IsExistClientControl())
            {
                return;
            }

            if (!IsBalanceSupported(m_SearchInstrument))
            {
                return;
            }

            if (!IsZeroOrBalanceFreqSupport())
            {
                return;
            }

            if (IsSampling() && !IsScopeSample())
            {
                return;
            }

            StopSample(false);
            GetHardWareCtrl().AllChnBalance();
            ScopSample();
        }
        
        public bool BalanceAndClearZero(bool bGND)
        {
            bool bRet = false;
            bool bZero;

            if (m_SearchInstrument.IsExistClientControl())
            {
                return false;
            }

            if (IsSampling() && !IsScopeSample())
            {
                return false;
            }

            if (!IsZeroOrBalanceFreqSupport())
            {
                return false;
            }

            StopSample(false);
            // The result starts true, so when balancing is unsupported only the zero result
            // counts.
            bRet = true;

            if (IsBalanceSupported(m_SearchInstrument))
            {
                ShowTip(GetLocalizedText(7293) as string, false);
                if (bGND)
                {
                    bRet = AreAllChannelsGroundBalanced(GetHardWareCtrl());
                }
                else
                {
                    bRet = AreAllChannelsBalanced(GetHardWareCtrl());
                }
            }

            ShowTip(GetLocalizedText(7371) as string, false);
            if (IsBalanceSupported(m_SearchInstrument))
            {
                // Blocks the calling thread for two seconds between balancing and zeroing, and
                // only when balancing ran.
                System.Threading.Thread.Sleep(2000);
            }

            bZero = ClearAllChannelsToZero(GetHardWareCtrl(), bGND);
            ScopSample();
            HideTip();

            // Zeroing runs even after a failed balance. Balance fails and zero succeeds: false.
            // Balance unsupported and zero succeeds: true. Zero fails: false in every case.
            if (!bZero)
            {
                return false;
            }
            return bRet;
        }
		#endregion
    }
}
