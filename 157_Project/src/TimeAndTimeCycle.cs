/*
 * Drives time-scheduled storage in repeating interval segments: each incoming data block is
 * checked against a start point (m_StartPos) and an end point (m_StopTrigCount), both in absolute
 * sample points. It raises start and stop trigger events on the shared m_TrigBase and marks
 * skipped ranges as no-data sections. Deal takes m_TrigBase.m_lock and calls Process, which runs
 * one-time setup, then either CheckStart or CheckStop depending on m_TrigBase.m_IsTrigger. Both of
 * those can cut the block and call Process again on the remainder. After each stop, the next start
 * is moved forward by one cycle, and the segment advances through m_lstCycSample once its trigger
 * quota is used up.
 */
using System;
using System.Text;
using Algorithm;
using Channel;

/********************************************************************************************\
    文件： TimeAndTimeCycle.cs
    用途： 时间与间隔触发功能类的定义
\********************************************************************************************/

namespace Project
{
	///<summary>
	///时间与间隔触发类
	///</summary>
	public class TimeAndTimeCycle:Trig
	{
		/// <summary>
		/// 第一次开启存储时的起始点
		/// </summary>
		protected long m_nFirstStartPos;

		/// <summary>
		/// 当前的存储开始点，和读存储读时间设置的单位一致
		/// </summary>
		protected long m_StartPos;

		/// <summary>
		/// 当前存储的截至点数
		/// </summary>
		protected long m_StopTrigCount;

		/// <summary>
		/// 当前正在存储的段数
		/// </summary>
		protected int m_nTaskIndex;

		/// <summary>
		/// 当前间隔数据段
		/// </summary>
		protected Channel.CycleSampleTask m_CurrenSampleTask;

		/// <summary>
		/// 当前间隔内存储的触发次数
		/// </summary>
		protected int m_nCurrentTaskTrigCount;

		/// <summary>
		/// 是否已经通过外部设置了触发信息
		/// </summary>
		protected bool m_ExtraSet=false;

		/// <summary>
		/// 用来记录当前处理的气体采集数据是否是采集的触发到结束档内的数据
		/// </summary>
		protected bool m_bSaveData;

		/// <summary>
		/// 记录触发结束的偏移量
		/// </summary>
		protected int m_TrigEndOffset;

		/// <summary>
		/// 标志是否准备设置触发结束偏移量
		/// </summary>
		protected bool m_bSetTrigEndOffset;

		/// <summary>
		/// 最近一次送入的数据块起始位置
		/// </summary>
		protected long m_SourcePos;

		/// <summary>
		/// 是否正在存储数据
		/// </summary>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsSaveData()
		{
			return m_bSaveData;
		}

		/// <summary>
		/// 获取触发结束的偏移量,从触发结束到当前数据块结束的偏移量
		/// </summary>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int GetTrigEndOffset()
		{
			// Measured from m_SourcePos, the start of the block last passed to Deal, to where the
			// tail after the stop point begins; it only has meaning while IsValidTrigEndOffset
			// returns true.
			return m_TrigEndOffset;
		}

		/// <summary>
		/// 是否有效的触发结束偏移量
		/// </summary>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsValidTrigEndOffset()
		{
			return m_bSetTrigEndOffset;
		}

		/// <summary>
		/// 重置触发结束偏移量
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ResetTrigEndOffset()
		{
			// Deal calls this before each block, so an offset set by CheckStop never carries over
			// to a later block.
			m_TrigEndOffset = 0;
			m_bSetTrigEndOffset = false;
		}
		#region implements from Trig
		///<summary>
		///切换触发状态
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ChangePauseState()
		{
			// While the first block has not yet been prepared, requests to pause or to switch
			// trigger state are ignored, because start and stop positions do not exist yet.
			if (m_TrigBase.m_IsFrist)
			{
				return;
			}
			base.ChangePauseState();
		}

		///<summary>
		///切换处理状态
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ChangeTriggerState()
		{
			if (m_TrigBase.m_IsFrist)
			{
				return;
			}
			base.ChangeTriggerState();
		}

		///<summary>
		///增加数据
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void PutInSampleData(SampleData _sampleData)
		{
 			// An offset of 0 means the whole block, as handed in, is processed.
 			Deal(_sampleData,0);
		}
		#endregion

		///<summary>
		///触发过程的处理函数
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Deal(SampleData _sampleData,int offset)
		{
			lock (m_TrigBase.m_lock)
			{
				// Recorded before Process runs so that CheckStop can express the end offset
				// relative to this outer block, even when it is working on a cloned sub-block.
				m_SourcePos = _sampleData.GetStartPos(0);
				ResetTrigEndOffset();
				Process(_sampleData, offset);
			}
		}

		///<summary>
		///增加外部操作的LOG记录调整起始位置
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void JudgeAndChangeStartPos(long start)
		{
			// Only moves forward: if the stored start already lies at or after start, nothing
			// changes; otherwise the start jumps to the next cycle grid point after start.
			if (m_StartPos < start)
			{
				SwithToNextTask(start);
			}
		}

		///<summary>
		///是否存在存储区域交叉
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsExistDealRange(long start,int nPerChnCount)
		{
			// True when the pending start point falls inside the half-open range [start,
			// start+nPerChnCount); for example, start 1000 with 500 points covers 1000 to 1499.
			if(m_StartPos>=start&&m_StartPos<(start+nPerChnCount))
			{
				return true;
			}
			return false;
		}

		///<summary>
		///获取触发信息
		///</summary>
		///<param name="taskIndex">任务中触发的序列号，有效值从0开始，小于0表示无此信息</param>
		///<param name="trigCount">当前任务中触发的次数，有效值从0开始</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void GetTrigInfo(out int taskIndex, out int trigCount)
		{
			taskIndex = m_nTaskIndex;
			trigCount = m_nCurrentTaskTrigCount;
		}

		///<summary>
		///设置触发信息
		///</summary>
		///<param name="taskIndex">任务中触发的序列号，有效值从0开始，小于0表示无此信息</param>
		///<param name="trigCount">当前任务中触发的次数，有效值从0开始</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void SetTrigInfo(int taskIndex, int trigCount)
		{ 
			// An index past the end of m_lstCycSample is ignored and leaves all state unchanged;
			// -1 passes this check and selects the default segment below.
			if (m_TrigBase.m_TriggerParam.m_lstCycSample.Count <= taskIndex)
			{
				return;
			}
			// m_ExtraSet makes FirstDataComePrepare rebuild positions from this index and count
			// through CalStartPosAndStopPos instead of starting fresh.
			m_ExtraSet = true;
			m_nTaskIndex = taskIndex;
			m_nCurrentTaskTrigCount = trigCount;

			int nMaxTrigCount;
			if (m_TrigBase.m_TriggerParam.m_bAllowMultiTrig)
			{
				nMaxTrigCount = m_TrigBase.m_TriggerParam.m_nTrigCount;
			}
			else
			{
				nMaxTrigCount = 1;
			}
			// Refreshes m_TrigBase.m_MaxTriggerCount from the base count plus every segment's
			// count, the same way FirstDataComePrepare does.
			CalTotalTrigCount(nMaxTrigCount);

			if (taskIndex != -1)
			{
				m_CurrenSampleTask = m_TrigBase.m_TriggerParam.m_lstCycSample[m_nTaskIndex];
			}
			else
			{
				// Index -1 stands for the initial segment, built from the start time condition and
				// the stop parameter just as FirstDataComePrepare builds it.
				m_CurrenSampleTask = new CycleSampleTask();
				m_CurrenSampleTask.m_fltCycValue = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.GetValue();
				m_CurrenSampleTask.m_fltTime = this.GetStopStoreParamValue();
				m_CurrenSampleTask.m_nTrigCount = nMaxTrigCount;
			}
		}
		///<summary>
		///计算起始触发有效数据开始位置和停止位置
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CalStartPosAndStopPos()
		{
			long blocksize;
			double starttime = 0;
			DateTime exitTime = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.m_TrigTime;
			bool bAbtime;
			// Recomputes, as seconds after the configured trigger time, where storage should
			// resume for a given segment index and trigger count.
			if (m_nTaskIndex != -1)
			{
				long cycSamplecount;
				int totaltrigcount;
				if (!m_TrigBase.m_TriggerParam.m_bAllowMultiTrig)
				{
					totaltrigcount = 1;
				}
				else
				{
					totaltrigcount = m_TrigBase.m_TriggerParam.m_nTrigCount;
				}
				// Time spent in the initial segment: (n-1) full start blocks plus one stop block.
				// For example, a block of 1000 points, n=2 and a stop block of 200 points give
				// 1200 points, which is 12 s at 100 points per second.
				blocksize = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.GetBlockSize(m_TrigBase.m_SampleFrequency);
				blocksize *= totaltrigcount - 1;
				blocksize += GetStopStoreBlockSize();
				starttime = blocksize / m_TrigBase.m_SampleFrequency;
				// Adds the full span of each earlier list segment, its cycle points times its
				// trigger count.
				for (int j = 0; j < m_nTaskIndex; j++)
				{
					cycSamplecount = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.GetSecondeDot(m_TrigBase.m_SampleFrequency,m_TrigBase.m_TriggerParam.m_lstCycSample[j].m_fltCycValue);
					cycSamplecount *= m_TrigBase.m_TriggerParam.m_lstCycSample[j].m_nTrigCount;
					starttime += cycSamplecount / m_TrigBase.m_SampleFrequency;
				}
				// Inside the current segment, steps over (count+1) cycles and then backs off by
				// one stop duration.
				cycSamplecount = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.GetSecondeDot(m_TrigBase.m_SampleFrequency,m_TrigBase.m_TriggerParam.m_lstCycSample[m_nTaskIndex].m_fltCycValue);
				cycSamplecount *= m_nCurrentTaskTrigCount + 1;
				cycSamplecount -= GetStopStoreSecondeDot(m_TrigBase.m_TriggerParam.m_lstCycSample[m_nTaskIndex].m_fltTime);
				starttime += cycSamplecount / m_TrigBase.m_SampleFrequency;
			}
			else
			{
				// In the initial segment, only whole start blocks are skipped, one per trigger
				// already counted.
				blocksize = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.GetBlockSize(m_TrigBase.m_SampleFrequency);
				blocksize *= m_nCurrentTaskTrigCount;
				starttime = blocksize / m_TrigBase.m_SampleFrequency;
			}
			Console.WriteLine("CalStartPosAndStopPos TaskIndex " + m_nTaskIndex.ToString() + " CurrentTaskTrigCount " + m_nCurrentTaskTrigCount.ToString() + " exitTime " + starttime.ToString());
			bAbtime = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.m_bUseAbTime;
			// Block index 0 is passed here, while FirstDataComePrepare passes the real block
			// index.
			m_StartPos = m_TrigBase.m_dataCollect.CalKeepDataPos(bAbtime, exitTime.AddSeconds(starttime), m_TrigBase.m_SampleFrequency, 0);
			// When relative time is in use, the start is moved forward by one cycle length minus
			// the stop duration of the current segment.
			if (!bAbtime)
			{
				long tt = GetStopStoreSecondeDot(m_CurrenSampleTask.m_fltTime);
				blocksize = GetCyclePoint();
				m_StartPos += blocksize - tt;
			}
			//获取当前第一次开始存储的起始点和终点
			m_nFirstStartPos = m_StartPos;
			// This becomes the anchor of the cycle grid that SwithToNextTask steps along.
			m_StopTrigCount = GetStopCountEx(m_StartPos);
		}

		///<summary>
		///计算触发总数近似值，方便界面显示
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private int CalTotalTrigCount(int nMaxTrigCount)
		{
			// A count of 0 means no limit; Process and CheckStop only enforce the limit when
			// m_MaxTriggerCount is non-zero.
			if (nMaxTrigCount == 0)
			{
				m_TrigBase.m_MaxTriggerCount = 0;
				return nMaxTrigCount;
			}
			bool iz = false;
			for (int i = 0; i < m_TrigBase.m_TriggerParam.m_lstCycSample.Count; i++)
			{
				// A single unlimited segment makes the whole run unlimited. For example, a base
				// count of 2 with segment counts [3, 4] gives 9, while [3, 0] gives 0.
				if (m_TrigBase.m_TriggerParam.m_lstCycSample[i].m_nTrigCount == 0)
				{
					iz = true;
					m_TrigBase.m_MaxTriggerCount = 0;
					break;
				}
				else
				{
					nMaxTrigCount += m_TrigBase.m_TriggerParam.m_lstCycSample[i].m_nTrigCount;
				}
			}
			if (!iz)
			{
				m_TrigBase.m_MaxTriggerCount = nMaxTrigCount;
			}
			return nMaxTrigCount;
		}

		/// <summary>
		/// 处理数据并判断触发条件
		/// </summary>
		/// <param name="_sampleData">数据采样集合</param>
		/// <param name="nOffset">控制偏移量</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void Process(SampleData _sampleData, int nOffset)
		{
			FirstDataComePrepare(_sampleData.m_nTrigBlockIndex);
			// Once the total quota is reached, every later block is recorded only as a no-data
			// section.
			if (m_TrigBase.m_MaxTriggerCount != 0 && m_TrigBase.m_TriggerCount >= m_TrigBase.m_MaxTriggerCount)
			{
				m_TrigBase.StopSampleTip();
				m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
				return;
			}
            if (m_TrigBase.m_IsTrigger)
            {
                m_TrigBase.StoreDataTip();
                // m_IsPending while triggered means an outside start request: storage begins at
                // this block's start, and the stop point is measured from there.
                if (m_TrigBase.m_IsPending)
                {
                    m_TrigBase.m_IsPending = false;
                    m_StartPos = _sampleData.GetStartPos(nOffset);
                    m_StopTrigCount = GetStopCountEx(m_StartPos);
                    StringBuilder sb = new StringBuilder();
                    sb.Append(m_TrigBase.l_ManualStart);
                    sb.Append(":");
                    sb.Append(m_TrigBase.l_TRIG_1);
                    sb.Append((m_TrigBase.m_TriggerCount + 1).ToString());
                    sb.Append(m_TrigBase.l_TRIG_2);
                    string s = sb.ToString();
                    m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(nOffset), true, s);
                    // A manual start also uses up one trigger of the current segment's quota.
                    m_nCurrentTaskTrigCount++;
                }
                // Runs for every triggered block, including the one just started manually.
                CheckStop(_sampleData, nOffset);
            }
            else
            {
                m_TrigBase.WaitTrigTip();
                // m_IsPending while idle ends storage at this block's start, then re-aligns the
                // next start on the cycle grid.
                if (m_TrigBase.m_IsPending)
                {
                    m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(nOffset),true, null);
                    // If the cycle length is not positive, the block is dropped with no start
                    // check.
                    bool bOver = SwithToNextTask(_sampleData.GetStartPos(nOffset));
                    if (!bOver)
                    {
                        return;
                    }
                }
                // Decides whether this block reaches m_StartPos and whether to start storing.
                CheckStart(_sampleData, nOffset);
            }
		}

		/// <summary>
		/// 转换到下一个段，如果正在运行的段已经结束则转换到下一段，否则找到当前数据块所在段的段
		/// </summary>
		/// <param name="pos">当前数据块的起始位置</param>
		/// <returns>true 成功 false 失败</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected bool SwithToNextTask(long pos)
		{
            long blocksize;
            // The cycle length is read before CheckTrigToNextTask may switch segments, so the grid
            // step uses the segment just finished.
            blocksize = GetCyclePoint();
			CheckTrigToNextTask();
            if (blocksize <= 0)
            {
                return false;
            }
            // Re-anchors at the first start point and steps in whole cycles until it passes pos.
            // For example, a first start of 1000, a step of 400 and pos 1900 give 1000, 1400, 1800
            // and then 2200.
            m_StartPos = m_nFirstStartPos;
			while (m_StartPos <= pos)
			{
				m_StartPos += blocksize;
			}
			// The stop point is computed from the possibly new segment's m_fltTime.
			m_StopTrigCount = GetStopCountEx(m_StartPos);
			return true;
		}

		///<summary>
		///首次处理数据前的准备工作
		///</summary>
		///<remarks>可能会调用该函数两次，注意判断</remarks>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void FirstDataComePrepare(int nTrigBlockIndex)
		{
            int maxTrigCount;
            bool bAbtime;
            // Guarded by m_IsFrist, so repeat calls from Process return at once.
            if (!m_TrigBase.m_IsFrist)
            {
                return;
            }
            // Positions set up through SetTrigInfo take priority; this is the path that uses the
            // default segment.
            if (m_ExtraSet)
            {
                CalStartPosAndStopPos();
                m_TrigBase.m_IsFrist = false;
                return;
            }
            // Builds the default segment from the start time condition's value and the stop
            // parameter.
            m_CurrenSampleTask = new CycleSampleTask();
            m_CurrenSampleTask.m_fltCycValue = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.GetValue();
			m_CurrenSampleTask.m_fltTime = this.GetStopStoreParamValue();
            m_nCurrentTaskTrigCount = 0;
			if (m_TrigBase.m_TriggerParam.m_bAllowMultiTrig)
			{
				maxTrigCount = m_TrigBase.m_TriggerParam.m_nTrigCount;
			}
			else
			{
				maxTrigCount = 1;
			}
            m_CurrenSampleTask.m_nTrigCount = maxTrigCount;
            bAbtime = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.m_bUseAbTime;
            // m_StartPos is derived from the configured trigger time, the absolute-time flag, the
            // frequency and the block index.
            m_StartPos = m_TrigBase.m_dataCollect.CalKeepDataPos(bAbtime, m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.m_TrigTime, m_TrigBase.m_SampleFrequency, nTrigBlockIndex);
            Console.WriteLine("FirstDataComePrepare************** " + m_StartPos.ToString());
			m_nFirstStartPos = m_StartPos;
			m_StopTrigCount = GetStopCountEx(m_StartPos);
            //计算当总触发个数,赋值给数据采集类
            CalTotalTrigCount(maxTrigCount);
			// The flag is only cleared after all positions are set, which also unlocks
			// ChangePauseState and ChangeTriggerState.
			m_TrigBase.m_IsFrist = false;
		}

		/// <summary>
		/// 检查是否达到截至条件
		/// </summary>
		/// <param name="_sampleData">当前数据块</param>
		/// <param name="nOffset">数据块偏移量</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CheckStop(SampleData _sampleData, int nOffset)
		{
			// The stop point has not been reached while this block ends before m_StopTrigCount.
			if (_sampleData.GetStartPos(nOffset) + _sampleData.GetPerChnCount(nOffset) < m_StopTrigCount)
			{
				return;
			}
			// The stop event is placed exactly at m_StopTrigCount, not at the block boundary, and
			// its text comes from GetTimeStopInfoEx.
			m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, m_StopTrigCount, false, GetTimeStopInfoEx());
			m_TrigBase.ChangeTrigger(false);
			m_bSaveData = false;
			if (m_TrigBase.m_MaxTriggerCount != 0 && m_TrigBase.m_TriggerCount >= m_TrigBase.m_MaxTriggerCount)
			{
				m_TrigBase.StopSampleTip();
			}
			else
			{
				m_TrigBase.WaitTrigTip();
			}
			#region 计算结束触发学习闭合曲线偏移量
			// The tail is the part of the block after the stop point, capped at the block length.
			// For example, a start of 1000, 500 points and a stop at 1200 give a 300-point tail
			// from 1200; a stop at 800 is capped to all 500 points from 1000.
			int nMaxDealTrigEndDotCount = (int)(_sampleData.GetPerChnCount(nOffset) + _sampleData.GetStartPos(nOffset) - m_StopTrigCount);
			if (nMaxDealTrigEndDotCount > _sampleData.GetPerChnCount(nOffset))
			{
				nMaxDealTrigEndDotCount = _sampleData.GetPerChnCount(nOffset);
			}
			long backupStartPos = _sampleData.GetPerChnCount(nOffset) + _sampleData.GetStartPos(nOffset) - nMaxDealTrigEndDotCount;
			SampleData backupsampleData = _sampleData.Clone();
			backupsampleData.SetPerChnCount(nMaxDealTrigEndDotCount);
			backupsampleData.SetStartPos(backupStartPos);
			#endregion
			#region 记录结束触发学习闭合曲线偏移量
			// Relative to the outer block given to Deal, so callers can find the tail inside their
			// own data.
			m_TrigEndOffset = (int)(backupsampleData.GetStartPos(0) - m_SourcePos);
			m_bSetTrigEndOffset = true;
			#endregion
            long blocksize;
			// The step is taken before a possible segment change, so the gap after this stop uses
			// the finished segment's cycle.
			blocksize = GetCyclePoint();
			CheckTrigToNextTask();
			if (blocksize <= 0)
			{
				return;
			}
			//调整存储开始位置
			m_StartPos += blocksize;
			// The start is advanced at least once, and further until it lies after this block's
			// start; for example, 1000 with a step of 400 and a block start of 1700 ends at 1800.
			while (m_StartPos <= _sampleData.GetStartPos(nOffset))
			{
				m_StartPos += blocksize;
			}
			m_StopTrigCount = GetStopCountEx(m_StartPos);
			// The tail goes back through Process in the now idle state, so a start falling inside
			// it is found in the same block.
			Process(backupsampleData, 0);
		}

		/// <summary>
		/// 判断当前的间隔是否已经采集完
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool CheckTrigToNextTask()
		{
            // A segment trigger count of 0 keeps the current segment indefinitely.
            if (m_CurrenSampleTask.m_nTrigCount == 0)
            {
                return false;
            }
            if (m_nCurrentTaskTrigCount < m_CurrenSampleTask.m_nTrigCount)
            {
                return false;
            }
            // After the last list segment, the index moves past the end, but the current segment
            // and its count stay as they were.
            m_nTaskIndex++;
            if (m_TrigBase.m_TriggerParam.m_lstCycSample.Count <= m_nTaskIndex)
            {
                return false;
            }
            m_CurrenSampleTask = m_TrigBase.m_TriggerParam.m_lstCycSample[m_nTaskIndex];
            m_nCurrentTaskTrigCount = 0;
			return true;
		}

		/// <summary>
		/// 检查起始触发
		/// </summary>
		/// <remarks>此处应在触发的时候准备间隔的结束点</remarks>
		/// <param name="_sampleData">当前数据块</param>
		/// <param name="nOffset">数据块偏移量</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CheckStart(SampleData _sampleData, int nOffset)
		{
			StringBuilder sb;
			string msg;
			SampleData _sampleData2;

            // Blocks ending before the start point are recorded as no-data and produce no event.
            if (_sampleData.GetStartPos(nOffset) + _sampleData.GetPerChnCount(nOffset) < m_StartPos)
            {
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
                return;
            }
			sb = new StringBuilder();
			sb.Append(m_TrigBase.l_AutoStart);
			sb.Append(":");
			sb.Append(m_TrigBase.l_TRIG_1);
			sb.Append((m_TrigBase.m_TriggerCount + 1).ToString());
			sb.Append(m_TrigBase.l_TRIG_2);
			msg = sb.ToString();
            // The start event carries m_StartPos, which can lie inside the block, not only at its
            // start.
            m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, m_StartPos, false, msg);
            m_nCurrentTaskTrigCount++;
            m_TrigBase.ChangeTrigger(true);
            m_bSaveData = true;
            m_TrigBase.StoreDataTip();

            // If the block starts at or after m_StartPos, it is reprocessed whole in the triggered
            // state, which leads to CheckStop.
            if (_sampleData.GetStartPos(nOffset) >= m_StartPos)
            {
                Process(_sampleData, nOffset);
                return;
            }

            // The points before m_StartPos become a no-data section; if the block ends exactly at
            // m_StartPos, the remaining clone has zero points.
            int addLength = (int)(m_StartPos-_sampleData.GetStartPos(nOffset));
            m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), addLength);
            //检查起始触发成功之后的数据处理情况，起始触发成功后，判断剩余的数据块
            int maxDataCount = _sampleData.GetPerChnCount(nOffset) - addLength;
            #region 启动检查截至触发之后
            //先把以后的通道数据提取出来
            long pos = m_StartPos;
            // A clone starting at m_StartPos carries the rest of the block into the triggered
            // path.
            _sampleData2 = _sampleData.Clone();
            _sampleData2.SetPerChnCount(maxDataCount);
            _sampleData2.SetStartPos(pos);

            Process(_sampleData2, 0);
            #endregion
		}

		/// <summary>
		///设置停止信息
		/// </summary>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected string GetTimeStopInfoEx()
		{
			string str;
            // Builds the stop description as the stop label followed by "[stop time+unit
            // cycle-label cycle value+unit]", using the current segment.
            str = string.Format("{0}[{1} {2}{3}]", m_TrigBase.l_TimeStop, m_CurrenSampleTask.m_fltTime.ToString() + GetStopStoreStringBytype(), m_TrigBase.l_Cyc, m_CurrenSampleTask.m_fltCycValue.ToString() + m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.GetStringBytype());
			return str;
		}

		///<summary>
		///获取循环点数
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private long GetCyclePoint()
		{
			long blocksize, stoptime;
            // The cycle is never shorter than the stop duration; for example, a 100-point cycle
            // with a 150-point stop duration becomes 150, so one storage window ends before the
            // next begins.
            blocksize = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.GetSecondeDot(m_TrigBase.m_SampleFrequency,m_CurrenSampleTask.m_fltCycValue);
            //得到终点存储的点数
            stoptime = GetStopStoreSecondeDot(m_CurrenSampleTask.m_fltTime);
            if (blocksize < stoptime)
			{
                blocksize=stoptime;
            }
			return blocksize;
		}

		///<summary>
		///获取当前的截至位置绝对点数,该函数会影响到m_StopTrigCount值
		///</summary>
		///<param name="startpos">触发开始绝对点数起始位置</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected long GetStopCountEx(long startpos)
		{
			long tcompare;

			// The stop point is the start plus the current segment's stop duration in points,
			// clamped so it is never negative.
			tcompare = GetStopStoreSecondeDot(m_CurrenSampleTask.m_fltTime) + startpos;
			if (tcompare < 0)
			{
				tcompare = 0;
			}
            return tcompare;
        }

		///<summary>
		///获取终点存储参数的数据
		///</summary>
		///<returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected float GetStopStoreParamValue()
		{
			EndStoreParam endType = m_TrigBase.m_TriggerParam.m_StopStoreParam;
			
			// Each stop-store helper reads team condition 0 of the stop parameter and trigger type
			// 0 of the start parameter.
			int iTeamType = m_TrigBase.m_TriggerParam.m_StartStoreParam.GetTeamTrigType(0);
			float time = endType.GetCycStopStoreParamValue(endType.GetTeamCondition(0), iTeamType);
            return time;
		}

		///<summary>
		///获取终点存储的字符块数
		///</summary>
		///<returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected long GetStopStoreBlockSize()
		{
			EndStoreParam endType = m_TrigBase.m_TriggerParam.m_StopStoreParam;
			int iTeamType=m_TrigBase.m_TriggerParam.m_StartStoreParam.GetTeamTrigType(0);
			long size = m_TrigBase.m_TriggerParam.m_StopStoreParam.GetCycStopStoreBlockSize(endType.GetTeamCondition(0), iTeamType, m_TrigBase.m_SampleFrequency);
			return size;
		}

		/// <summary>
		/// 根据时间参数获取时间点数
		/// </summary>
		/// <param name="fltValue"></param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected long GetStopStoreSecondeDot(float fltValue)
		{
			EndStoreParam endType = m_TrigBase.m_TriggerParam.m_StopStoreParam;
			int iTeamType = m_TrigBase.m_TriggerParam.m_StartStoreParam.GetTeamTrigType(0);
			long size = m_TrigBase.m_TriggerParam.m_StopStoreParam.GetCycStopStoreSecondeDot(endType.GetTeamCondition(0), iTeamType, m_TrigBase.m_SampleFrequency, fltValue);
			return size;
		}

		///<summary>
		///获取终点存储的类型字符串
		///</summary>
		///<returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected string GetStopStoreStringBytype()
		{
			EndStoreParam endType = m_TrigBase.m_TriggerParam.m_StopStoreParam;

			int iTeamType = m_TrigBase.m_TriggerParam.m_StartStoreParam.GetTeamTrigType(0);

			string typestr = m_TrigBase.m_TriggerParam.m_StopStoreParam.GetCycStopStoreStringBytype(endType.GetTeamCondition(0), iTeamType);

			return typestr;
		}
	}
}
