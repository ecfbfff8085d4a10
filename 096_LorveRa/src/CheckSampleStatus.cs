/*
 * Derives the visible, enabled, pressed and switch flags of the sampling buttons (sample, pause,
 * trigger, stop, and the snap, continue, high store, survey, clear-zero and store buttons) from a
 * few internal flags plus queries on the hardware control, the instrument manager and the main
 * controller. Each setter stores its flag and calls CheckStatus, which rebuilds every
 * SAMPLE_STATUS in a fixed order, applies the client-control and client-mode overrides, and then
 * raises SampleStatusChanged. CheckStatus does nothing until m_HardWareControl and
 * m_InstrumentManage are both assigned, and once they are it also dereferences m_MainControl
 * without a check.
 */
using Common;
using Channel;
using Algorithm;

namespace LorveRa
{
	public class CheckSampleStatus
	{
		protected bool m_bSampling;

		protected bool m_bPause;

		protected bool m_bTrig;

		protected bool m_bExistHandTrig;

		protected bool m_bScopeSample;

		public bool m_bAllowPause;

		public bool m_bCOMAllow;

		public bool m_bUser;

		public bool m_bValrolorTrig;

		public bool m_bSupportHLSample;

		/// <summary>
		/// The public configuration fields from here on can be assigned without triggering
		/// CheckStatus, so button states only reflect a change after the next CheckStatus call.
		/// m_CSControlType is only ever compared with 1 in the store-related visibility checks.
		/// </summary>
		public int m_CSControlType;

		public SAMPLE_STATUS m_SampleStatus;

		public SAMPLE_STATUS m_PauseStatus;

		public SAMPLE_STATUS m_TrigStatus;

		public SAMPLE_STATUS m_StopStatus;

		public SAMPLE_STATUS m_ValrolorSnapStatus;

		public SAMPLE_STATUS m_ValrolorContinueStatus;

		public SAMPLE_STATUS m_ValrolorHighStoreStatus;

		public SAMPLE_STATUS m_ValrolorSurveyStatus;

		public SAMPLE_STATUS m_ValrolorClearZeroStatus;

		public SAMPLE_STATUS m_ValrolorStoreStatus;

		public ValrolorFunStatus m_ValrolorStatus;

		public IMainController m_MainControl;

		public GroupChannelManage m_InstrumentManage;

		public AxDHHardWareLib.AxRenbeTo m_HardWareControl;

		public event System.EventHandler<System.EventArgs> SampleStatusChanged; //添加到实例事件列表里

		public CheckSampleStatus()
		{
			m_ValrolorStatus = new ValrolorFunStatus();
			m_bAllowPause = true;
			m_bPause = false;
			m_bExistHandTrig = false;
			m_StopStatus = new SAMPLE_STATUS();
			m_bTrig = false;
			m_ValrolorSnapStatus = new SAMPLE_STATUS();
			m_bScopeSample = true;
			m_TrigStatus = new SAMPLE_STATUS();
			m_ValrolorHighStoreStatus = new SAMPLE_STATUS();
			m_bSampling = false;
			m_ValrolorStoreStatus = new SAMPLE_STATUS();
			m_ValrolorSurveyStatus = new SAMPLE_STATUS();
			m_ValrolorClearZeroStatus = new SAMPLE_STATUS();
			m_SampleStatus = new SAMPLE_STATUS();
			m_PauseStatus = new SAMPLE_STATUS();
			m_ValrolorContinueStatus = new SAMPLE_STATUS();
			m_bCOMAllow = true;
			m_bUser = false;
			// Both hardware references are still null at this point, so this call returns at once
			// and raises no event; buttons first get real values when CheckStatus runs after the
			// fields are assigned.
			CheckStatus();
		}

		public void SetScopeSample(bool bScopeSample)
		{
			m_bScopeSample = bScopeSample;
			CheckStatus();
		}

		public bool IsScopeSample()
		{
			return m_bScopeSample;
		}

		public bool IsSampling()
		{
			return m_bSampling;
		}

		/// <summary>
		/// 采样开始后待停止：即采样状态，StopSample 读后清除
		/// </summary>
		public bool IsSampleStop
		{
			get { return m_bSampling; }
			set { SetSampleStatus(value); }
		}

		/// <summary>
		/// 异常停止：软件处于采样中而硬件已不在采样
		/// </summary>
		public bool IsExceptStop()
		{
			// Reports an abnormal stop only when the software flag says sampling but the hardware
			// reports 0; when no hardware control is set it always returns false.
			if (!m_bSampling || null == m_HardWareControl)
				return false;
			int nSampling;
			m_HardWareControl.IsSampling(out nSampling);
			return nSampling == 0;
		}

		/// <summary>
		/// 采样中且停止按钮可用时才需要停止
		/// </summary>
		public bool IsNeedStopSample()
		{
			// Reads the enable flag computed by the last CheckStatus, so the result is only
			// current if CheckStatus ran after the last state change.
			return m_bSampling && m_StopStatus.m_IsEnable;
		}

		public void Reset()
		{
			m_bUser = false;
		}

		public void ChangeStatus(bool bSample)
		{
			// m_bUser ends up equal to bSample: true when the caller starts sampling, false when
			// it stops; Reset clears it without touching the sampling flag.
			bool flag = false;
			if (flag == bSample)
			{
				m_bUser = false;
			}
			else
			{
				m_bUser = true;
			}
			SetSampleStatus(bSample);
		}

		public void SetSampleStatus(bool bSampling)
		{
			m_bSampling = bSampling;
			CheckStatus();
		}

		public bool IsTrig()
		{
			return m_bTrig;
		}

		public void SetTrig(bool bTrig)
		{
			m_bTrig = bTrig;
			CheckStatus();
		}

		public void SetPause(bool bPause)
		{
			m_bPause = bPause;
			// Pausing cancels the trigger first, and SetTrig runs its own CheckStatus, so a pause
			// raises SampleStatusChanged twice.
			if (m_bPause)
			{
				SetTrig(false);
			}
			CheckStatus();
		}

		public bool IsPause()
		{
			return m_bPause;
		}

		public bool IsExistHandTrig()
		{
			return m_bExistHandTrig;
		}

		private void ChangeExistHandTrig(bool bExistHandTrig)
		{
			// When both hardware references are set, CheckStatus recomputes m_bExistHandTrig from
			// the instrument manager, so the value stored here does not survive; the same applies
			// to ResetStatus clearing it.
			m_bExistHandTrig = bExistHandTrig;
			CheckStatus();
		}

		public void FireSampleStatusEvent()
		{
			if (this.SampleStatusChanged == null)
			{
				return;
			}
			//通知事件执行
			SampleStatusChanged(this, new System.EventArgs());
		}

		public void CheckStatus()
		{
			if (null == m_HardWareControl || null == m_InstrumentManage)
			{
				return;
			}
			// Hand trigger is considered present only when storage is not using continuous
			// sampling; this feeds the trigger button's visibility in CheckTrig.
			m_bExistHandTrig = !m_InstrumentManage.IsStoreUseContinueSample();
			CheckSample();
			CheckPause();
			CheckTrig();
			CheckStop();
			CheckSnap();
			CheckContinueSnap();
			CheckHighStore();
			CheckSurvey();
			CheckZero();
			CheckStore();
			int nClientControl = 0;
			// A nonzero result means a client holds control, and every one of the ten buttons is
			// disabled regardless of what the Check methods computed.
			m_HardWareControl.IsExistClientControl(out nClientControl);
			if (0 != nClientControl)
			{
				m_SampleStatus.m_IsEnable = false;
				m_PauseStatus.m_IsEnable = false;
				m_TrigStatus.m_IsEnable = false;
				m_StopStatus.m_IsEnable = false;
				m_ValrolorSnapStatus.m_IsEnable = false;
				m_ValrolorContinueStatus.m_IsEnable = false;
				m_ValrolorHighStoreStatus.m_IsEnable = false;
				m_ValrolorSurveyStatus.m_IsEnable = false;
				m_ValrolorClearZeroStatus.m_IsEnable = false;
				m_ValrolorStoreStatus.m_IsEnable = false;
			}
			// In control mode 0 with KeepSameAsClient set, the sample and store-related buttons
			// are disabled while pause, trigger and stop keep their computed enable state.
			if (m_MainControl.GetCSControlMode() == 0 && m_MainControl.GetSystemParam().KeepSameAsClient)
			{
				m_SampleStatus.m_IsEnable = false;
				m_ValrolorSnapStatus.m_IsEnable = false;
				m_ValrolorContinueStatus.m_IsEnable = false;
				m_ValrolorHighStoreStatus.m_IsEnable = false;
				m_ValrolorSurveyStatus.m_IsEnable = false;
				m_ValrolorClearZeroStatus.m_IsEnable = false;
				m_ValrolorStoreStatus.m_IsEnable = false;
			}
			// The event fires after the overrides, so listeners always see the final flags.
			FireSampleStatusEvent();
		}

		public void ResetStatus()
		{
			// Clears trigger and pause together without going through SetPause or SetTrig, so only
			// one CheckStatus and one event result.
			m_bTrig = false;
			m_bPause = false;
			m_bExistHandTrig = false;
			CheckStatus();
		}

		private void CheckSnap()
		{
			m_ValrolorSnapStatus.m_IsVisible = false;
			// All the store-related buttons except high store share this rule: only shown while a
			// triggered run samples outside the scope view and the control type is 1; enable and
			// press come from m_ValrolorStatus regardless of visibility.
			if (m_bValrolorTrig && m_bSampling && !m_bScopeSample && m_CSControlType == 1)
			{
				m_ValrolorSnapStatus.m_IsVisible = true;
			}
			m_ValrolorSnapStatus.m_IsPress = false;
			m_ValrolorSnapStatus.m_IsEnable = m_ValrolorStatus.IsSanpEnable();
		}

		private void CheckContinueSnap()
		{
			m_ValrolorContinueStatus.m_IsVisible = false;
			if (m_bValrolorTrig && m_bSampling && !m_bScopeSample && m_CSControlType == 1)
			{
				m_ValrolorContinueStatus.m_IsVisible = true;
			}
			m_ValrolorContinueStatus.m_IsEnable = m_ValrolorStatus.IsSnapContinueEnable();
			m_ValrolorContinueStatus.m_IsPress = m_ValrolorStatus.IsSnapContinuePress();
		}

		private void CheckHighStore()
		{
			m_ValrolorHighStoreStatus.m_IsVisible = false;
			// Unlike the other store buttons, high store also appears without m_bValrolorTrig when
			// high-low sampling is supported and the sample parameters select the high sample
			// frequency.
			if ((m_bValrolorTrig || (m_bSupportHLSample && m_InstrumentManage.GetSampleParam().m_IsUseHighSampleFreq)) && m_bSampling && !m_bScopeSample && m_CSControlType == 1)
			{
				m_ValrolorHighStoreStatus.m_IsVisible = true;
			}
			m_ValrolorHighStoreStatus.m_IsEnable = m_ValrolorStatus.IsHighStoreEnable();
			m_ValrolorHighStoreStatus.m_IsPress = m_ValrolorStatus.IsHighStorePress();
		}

		private void CheckSurvey()
		{
			m_ValrolorSurveyStatus.m_IsVisible = false;
			if (m_bValrolorTrig && m_bSampling && !m_bScopeSample && m_CSControlType == 1)
			{
				m_ValrolorSurveyStatus.m_IsVisible = true;
			}
			m_ValrolorSurveyStatus.m_IsEnable = m_ValrolorStatus.IsSurveyEnable();
			m_ValrolorSurveyStatus.m_IsPress = m_ValrolorStatus.IsSurveyPress();
		}

		private void CheckZero()
		{
			m_ValrolorClearZeroStatus.m_IsVisible = false;
			if (m_bValrolorTrig && m_bSampling && !m_bScopeSample && m_CSControlType == 1)
			{
				m_ValrolorClearZeroStatus.m_IsVisible = true;
			}
			m_ValrolorClearZeroStatus.m_IsEnable = m_ValrolorStatus.IsClearEnable();
			m_ValrolorClearZeroStatus.m_IsPress = m_ValrolorStatus.IsClearPress();
		}

		private void CheckStore()
		{
			m_ValrolorStoreStatus.m_IsVisible = false;
			if (m_bValrolorTrig && m_bSampling && !m_bScopeSample && m_CSControlType == 1)
			{
				m_ValrolorStoreStatus.m_IsVisible = true;
			}
			m_ValrolorStoreStatus.m_IsEnable = m_ValrolorStatus.IsStoreEnable();
			m_ValrolorStoreStatus.m_IsPress = m_ValrolorStatus.IsStorePress();
		}

		private void CheckSample()
		{
			m_SampleStatus.m_IsVisible = true;
			// The sample button shows pressed only while sampling outside scope mode, e.g.
			// sampling true and scope false gives pressed, sampling true and scope true gives not
			// pressed.
			if (!m_bSampling)
			{
				m_SampleStatus.m_IsPress = false;
			}
			else if (!m_bScopeSample)
			{
				m_SampleStatus.m_IsPress = true;
			}
			else
			{
				m_SampleStatus.m_IsPress = false;
			}
			m_SampleStatus.m_IsEnable = true;
			bool flag = true;
			// With IsAmpSecond true and no channel groups, enable depends only on a linked
			// external data source having at least one channel group, and the method returns
			// before the connection and channel checks below.
			if (m_MainControl.IsAmpSecond() && 0 == m_InstrumentManage.GetAllChannelGroup().Count)
			{
				flag = false;
				if (!m_InstrumentManage.IsOutDataSourceLink() || 0 == m_InstrumentManage.GetAllOutDataSourceChnGroup().Count)
				{
					m_SampleStatus.m_IsEnable = false;
				}
			}
			if (!flag)
			{
				return;
			}
			int num = 0;
			// A result of 0 means no machine connection and disables the button; each later check
			// can only clear enable, never restore it.
			m_HardWareControl.IsConnectMachine(out num);
			if (0 == num)
			{
				m_SampleStatus.m_IsEnable = false;
			}
			if (!m_InstrumentManage.IsAllInstrExistChn())
			{
				m_SampleStatus.m_IsEnable = false;
			}
			if (!m_InstrumentManage.IsAllLink())
			{
				m_SampleStatus.m_IsEnable = false;
			}
			if (m_InstrumentManage.IsAllChnSignalSource())
			{
				m_SampleStatus.m_IsEnable = false;
			}
		}

		private void CheckPause()
		{
			// When pause is not allowed the button is hidden and disabled, and m_IsSwitch is left
			// untouched.
			bool flag = m_bAllowPause;
			m_PauseStatus.m_IsPress = false;
			if (!flag)
			{
				m_PauseStatus.m_IsVisible = false;
				m_PauseStatus.m_IsEnable = false;
				return;
			}
			m_PauseStatus.m_IsVisible = false;
			// Pause is shown only while sampling outside scope mode; in every other case it is
			// hidden, disabled and not switched.
			if (!m_bSampling || m_bScopeSample)
			{
				m_PauseStatus.m_IsSwitch = false;
				m_PauseStatus.m_IsEnable = false;
				return;
			}
			m_PauseStatus.m_IsVisible = true;
			SampleParam sampleParam = m_InstrumentManage.GetSampleParam();
			switch (sampleParam.m_nSampleMode)
			{
			// In record mode pause becomes usable only after a trigger has occurred, and its
			// switch state mirrors m_bPause; in trigger mode it is always enabled.
			case MODE_TYPE.MODE_TYPE_RECORD:
				if (!m_bTrig)
				{
					m_PauseStatus.m_IsEnable = false;
					m_PauseStatus.m_IsSwitch = false;
				}
				else
				{
					m_PauseStatus.m_IsEnable = true;
					m_PauseStatus.m_IsSwitch = m_bPause;
				}
				break;
			case MODE_TYPE.MODE_TYPE_TRIGER:
				m_PauseStatus.m_IsSwitch = m_bPause;
				m_PauseStatus.m_IsEnable = true;
				break;
			default:
				m_PauseStatus.m_IsEnable = false;
				m_PauseStatus.m_IsSwitch = false;
				break;
			}
		}

		private void CheckTrig()
		{
			// Pressed mirrors m_bTrig even when the button ends up hidden or disabled.
			if (m_bTrig)
			{
				m_TrigStatus.m_IsPress = true;
			}
			else
			{
				m_TrigStatus.m_IsPress = false;
			}
			m_TrigStatus.m_IsEnable = false;
			m_TrigStatus.m_IsSwitch = false;
			m_TrigStatus.m_IsVisible = false;
			SampleParam sampleParam = m_InstrumentManage.GetSampleParam();
			if (MODE_TYPE.MODE_TYPE_TRIGER == sampleParam.m_nSampleMode)
			{
				// Visible only in trigger mode with a hand trigger, and hidden again when there
				// are no channel groups.
				m_TrigStatus.m_IsVisible = m_bExistHandTrig;
			}
			if (0 == m_InstrumentManage.GetAllChannelGroup().Count)
			{
				m_TrigStatus.m_IsVisible = false;
			}
			if (m_bSampling && !m_bScopeSample && MODE_TYPE.MODE_TYPE_TRIGER == sampleParam.m_nSampleMode)
			{
				m_TrigStatus.m_IsEnable = true;
				// A start trigger type of 6 for index 0 keeps the button disabled even during
				// trigger-mode sampling.
				if (6 == m_InstrumentManage.m_SoftSampleParam.GetStartTrigType(0))
				{
					m_TrigStatus.m_IsEnable = false;
				}
			}
		}

		private void CheckStop()
		{
			m_StopStatus.m_IsVisible = true;
			m_StopStatus.m_IsPress = false;
			// While sampling, stop is always enabled with no switch state, subject only to the
			// m_bCOMAllow check at the end and the overrides in CheckStatus.
			if (m_bSampling)
			{
				m_StopStatus.m_IsSwitch = false;
				m_StopStatus.m_IsEnable = true;
			}
			else
			{
				SampleParam sampleParam = m_InstrumentManage.GetSampleParam();
				// When idle, only trigger mode enables stop and marks it as a switch; other modes
				// leave it disabled.
				if (MODE_TYPE.MODE_TYPE_TRIGER != sampleParam.m_nSampleMode)
				{
					m_StopStatus.m_IsSwitch = false;
					m_StopStatus.m_IsEnable = false;
				}
				else
				{
					m_StopStatus.m_IsSwitch = true;
					m_StopStatus.m_IsEnable = true;
				}
				bool flag = true;
				// Same external data source gating as CheckSample: with IsAmpSecond and no channel
				// groups, the link and channel checks below are skipped.
				if (m_MainControl.IsAmpSecond() && 0 == m_InstrumentManage.GetAllChannelGroup().Count)
				{
					flag = false;
					if (!m_InstrumentManage.IsOutDataSourceLink() || 0 == m_InstrumentManage.GetAllOutDataSourceChnGroup().Count)
					{
						m_StopStatus.m_IsEnable = false;
					}
				}
				if (flag)
				{
					if (!m_InstrumentManage.IsAllInstrExistChn())
					{
						m_StopStatus.m_IsEnable = false;
					}
					if (!m_InstrumentManage.IsAllLink() || 0 == m_InstrumentManage.GetAllChannelGroup().Count)
					{
						m_StopStatus.m_IsEnable = false;
					}
					if (m_InstrumentManage.IsAllChnSignalSource())
					{
						m_StopStatus.m_IsEnable = false;
					}
					// When idle, m_bValrolorTrig keeps stop disabled even if every instrument
					// check passed.
					if (m_bValrolorTrig)
					{
						m_StopStatus.m_IsEnable = false;
					}
				}
			}
			// Applies in both the sampling and idle branches, so clearing m_bCOMAllow always
			// disables stop.
			if (!m_bCOMAllow)
			{
				m_StopStatus.m_IsEnable = false;
			}
		}
	}
}
