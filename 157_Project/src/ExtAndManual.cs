/*
 * Starts storing on the first sample block, then lets callers toggle pause and trigger state while
 * blocks keep arriving, with all shared flags in m_TrigBase guarded by its m_lock. PutInSampleData
 * reads the flags that ChangePauseState and ChangeTriggerState set. While paused or not triggered,
 * it marks each block as a no-data section and stops the trigger. Otherwise it stores the block,
 * and a pending toggle records one start event.
 */
using Algorithm;
using Channel;
using System;

namespace Project
{
	public class ExtAndManual : Trig
	{
		#region Fun_PutInSampleData
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		override public void ChangePauseState()
		{
			lock (m_TrigBase.m_lock)
			{
				// Toggles are ignored until the first sample block has been handled.
				if (m_TrigBase.m_IsFrist == true)
					return;
				m_TrigBase.m_IsPause = !m_TrigBase.m_IsPause;
				// Any pause change also clears the trigger, so storing resumes only after a later
				// trigger toggle.
				m_TrigBase.m_IsTrigger = false;
				// Marks a change so that the next stored block records a start event.
				m_TrigBase.m_IsPending = true;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		override public void ChangeTriggerState()
		{
			lock (m_TrigBase.m_lock)
			{
				if (m_TrigBase.m_IsFrist == true)
					return;
				m_TrigBase.m_IsTrigger = !m_TrigBase.m_IsTrigger;
				m_TrigBase.m_IsPending = true;
			}
		}
		#endregion

		#region Fun_PutInSampleData
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void AddStartExtraTrigEventInfo(System.Int32 nTrigBlockIndex, System.Int64 pos)
		{
			m_TrigBase.m_IsLastIsStopState = false;
			// Event type 1 carries the external-trigger label, timed from the block's start sample
			// read as a binary DateTime.
			m_TrigBase.m_EventCollect.AddEvent(
			     new SampleEvent
			     {
				     m_fltSampleFreq = m_TrigBase.m_SampleFrequency,
				     m_bManual = false,
				     m_DateTime = System.DateTime.FromBinary(
					     m_TrigBase.m_dataCollect.GetStartSample(nTrigBlockIndex)
				     ),
				     m_bStart = true,
				     m_nEventPos = pos,
				     m_nEventType = 1,
				     m_strEvent = m_TrigBase.l_ExtTrig
			     }
			);
		}
		#endregion

		#region PutInSampleData
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		override public void PutInSampleData(SampleData _sampleData)
		{
			lock (m_TrigBase.m_lock)
			{
				if (m_TrigBase.m_IsFrist == true)
				{
					// The first block switches the trigger on and records the external start
					// event, then returns before the pending check.
					m_TrigBase.m_IsFrist = false;
					m_TrigBase.ChangeTrigger(true);
					m_TrigBase.StoreDataTip();
					AddStartExtraTrigEventInfo(_sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0));
					return;
				}

				if (m_TrigBase.m_IsPause == true || m_TrigBase.m_IsTrigger == false)
				{
					m_TrigBase.WaitTrigTip();
					m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0));
					m_TrigBase.StopTrig(_sampleData,
					                    _sampleData.m_nTrigBlockIndex,
					                    _sampleData.GetStartPos(0),
					                    true,
					                    null
					);
					return;
				}

				m_TrigBase.StoreDataTip();
				// With no pending toggle, blocks are stored without a new event.
				if (m_TrigBase.m_IsPending == false)
					return;
				m_TrigBase.m_IsPending = false;
				// A maximum of zero means no cap; with a maximum of 3 and a count of 3, no further
				// start event is recorded.
				if (m_TrigBase.m_MaxTriggerCount != 0 && m_TrigBase.m_TriggerCount >= m_TrigBase.m_MaxTriggerCount)
					return;
				m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), true, null);
			}
		}
		#endregion

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ExtAndManual()
		{
		}
	}
}
