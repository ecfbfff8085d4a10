/*
 * Receives acquisition blocks from two SourceDataQueue instances and passes them to an
 * AnalysisTime object for display, processing and saving. It also keeps a per-group receive
 * position and last-receive time. Start resets these, sets the backlog limit and runs a 10 ms
 * timer that drains m_AnalysisDataQueue through PickShowAndProcessData. Stop ends sampling, waits
 * for a pass in progress and, when GPS or IO signals exist, runs a 1 s timer that drains
 * m_GPSDataQueue through PickShowStaticData. Both timer handlers share m_LockValue, so only one
 * pass runs at a time. Start dereferences m_AnalysisTime and m_GroupChannelManage unguarded, so
 * both must be assigned first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Diagnostics;
using Channel;
using ObdeVio;

namespace Algorithm
{
	/// <summary>
	/// 采集数据接收与处理
	/// </summary>
	public class Sensor
	{
		#region 内部成员

		/// <summary>
		/// 数据处理定时器
		/// </summary>
		public System.Timers.Timer m_Timer;

		/// <summary>
		/// GPS数据处理定时器
		/// </summary>
		public System.Timers.Timer m_GPSTime;

		/// <summary>
		/// 处理锁
		/// </summary>
		protected int m_LockValue;

		/// <summary>
		/// 分析数据队列
		/// </summary>
		public SourceDataQueue m_AnalysisDataQueue;

		/// <summary>
		/// 分析对象
		/// </summary>
		public AnalysisTime m_AnalysisTime;

		/// <summary>
		/// 通道组管理
		/// </summary>
		public GroupChannelManage m_GroupChannelManage;

		/// <summary>
		/// 最大缓存数量
		/// </summary>
		protected int m_nMaxBufferCount;

		/// <summary>
		/// 是否需要外部数据源通道组
		/// </summary>
		protected bool m_bNeedOutGroup;

		/// <summary>
		/// 是否正在采样
		/// </summary>
		protected bool m_bSample;

		/// <summary>
		/// 是否正在处理
		/// </summary>
		protected bool m_bProcess;

		/// <summary>
		/// GPS数据队列
		/// </summary>
		public SourceDataQueue m_GPSDataQueue = new SourceDataQueue();

		/// <summary>
		/// 各通道组接收数量
		/// </summary>
		public Dictionary<int, long> m_DicReceiveCount = new Dictionary<int, long>();

		/// <summary>
		/// 各通道组最后接收时间
		/// </summary>
		public Dictionary<int, DateTime> m_DicReceiveTime = new Dictionary<int, DateTime>();

		/// <summary>
		/// 各通道组待处理数量
		/// </summary>
		public Dictionary<int, int> m_DicDealCount = new Dictionary<int, int>();
		#endregion

		/// <summary>
		/// 构造函数
		/// </summary>
		public Sensor()
		{
			m_AnalysisDataQueue = new SourceDataQueue();
		}

		/// <summary>
		/// 取得接收总数
		/// </summary>
		/// <returns></returns>
		public long GetReceiveCount()
		{
			try
			{
				long nCount = 0;
				// Sums the stored end position of every group. If another thread changes the
				// dictionary during enumeration, the exception is logged and 0 is returned.
				foreach (KeyValuePair<int, long> aPair in m_DicReceiveCount)
				{
					nCount += aPair.Value;
				}
				return nCount;
			}
			catch (Exception ex)
			{
				Utility.WriteLog(ex.Message + ex.Source, Utility.LogLevel.Error);
				return 0;
			}
		}

		/// <summary>
		/// 所有已连接的通道组是否都在接收数据
		/// </summary>
		/// <returns></returns>
		public bool IsAllMacReceiveData()
		{
			try
			{
				// Only groups that are found and linked are checked; the rest are ignored. A group
				// last heard 31 s ago makes the result false, while exactly 30 s still passes. An
				// exception yields true.
				foreach (KeyValuePair<int, DateTime> aPair in m_DicReceiveTime)
				{
					int nGroupID = aPair.Key;
					ChannelGroup aGroup;
					if (m_GroupChannelManage.GetGroupChannel(nGroupID, "", out aGroup) && aGroup.IsLink())
					{
						if ((DateTime.Now - aPair.Value).TotalSeconds > 30)
						{
							return false;
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Utility.WriteLog(ex.Message + ex.Source, Utility.LogLevel.Error);
				return true;
			}
		}

		/// <summary>
		/// 开始
		/// </summary>
		/// <param name="bCheckMaxBufferCount"></param>
		/// <param name="bNeedOutGroup"></param>
		public void Start(bool bCheckMaxBufferCount, bool bNeedOutGroup)
		{
			// Clearing the queue also releases the GPS blocks left over from the previous run.
			m_GPSDataQueue.Clear();
			m_bNeedOutGroup = bNeedOutGroup;
			if (m_GPSTime != null)
			{
				m_GPSTime.Enabled = false;
			}
			m_AnalysisTime.m_nSaveCount = 0;
			m_AnalysisTime.m_fltSampleFreq = m_GroupChannelManage.GetSampleFreq();
			List<ChannelGroup> aGroupList = m_GroupChannelManage.GetAllChannelGroup();
			// Receive counts are rebuilt from scratch. Receive times are only overwritten for the
			// current groups, so stale entries for removed groups remain.
			m_DicReceiveCount.Clear();
			for (int i = 0; i < aGroupList.Count; i++)
			{
				int nGroupID = aGroupList[i].GetChannelGroupID();
				m_DicReceiveCount[nGroupID] = 0;
				m_DicReceiveTime[nGroupID] = DateTime.Now;
			}
			if (bNeedOutGroup)
			{
				// Out-data-source groups get a receive-count entry only if linked, and never a
				// receive time. SaveMachineData checks for this key before writing.
				List<ChannelGroup> aOutGroupList = m_GroupChannelManage.GetAllOutDataSourceChnGroup();
				for (int i = 0; i < aOutGroupList.Count; i++)
				{
					if (aOutGroupList[i].IsLink())
					{
						m_DicReceiveCount[aOutGroupList[i].GetChannelGroupID()] = 0;
					}
				}
			}
			// The default limit is 200000 samples. A query's serial buffer count replaces it,
			// rounded down to a multiple of 4 with a floor of 1024. For example, 5003 becomes
			// 5000, and 1000 is raised to 1024.
			m_nMaxBufferCount = 200000;
			if (m_AnalysisTime != null && m_AnalysisTime.m_Query != null)
			{
				m_nMaxBufferCount = m_AnalysisTime.m_Query.GetSerialBufferCount();
				m_nMaxBufferCount = m_nMaxBufferCount / 4 * 4;
				if (m_nMaxBufferCount < 1024)
				{
					m_nMaxBufferCount = 1024;
				}
			}
			if (!bCheckMaxBufferCount)
			{
				// int.MaxValue effectively disables backlog skipping in PickShowAndProcessData.
				m_nMaxBufferCount = int.MaxValue;
			}
			m_bSample = true;
			// Each Start creates a fresh timer. Its Elapsed handler runs on pool threads, so ticks
			// can overlap; m_LockValue serializes them.
			m_Timer = new System.Timers.Timer(10);
			m_Timer.Elapsed += new ElapsedEventHandler(DealMachineData);
			m_Timer.Start();
		}

		/// <summary>
		/// 停止
		/// </summary>
		public void Stop()
		{
			// Cleared first, so any further DealMachineData tick skips work even before the timer
			// is disabled.
			m_bSample = false;
			if (m_AnalysisTime == null)
			{
				return;
			}
			if (m_Timer != null)
			{
				m_Timer.Enabled = false;
			}
			if (m_GPSTime != null)
			{
				m_GPSTime.Enabled = false;
				m_GPSTime = null;
			}
			// Polls m_bProcess at most 51 times at 100 ms, about 5.1 s, then continues even if a
			// pass is still running.
			int nWaitCount = 0;
			while (m_bProcess)
			{
				nWaitCount++;
				Thread.Sleep(100);
				if (nWaitCount > 50)
				{
					break;
				}
			}
			if (m_AnalysisTime.IsExistGPSSignal() || m_AnalysisTime.IsExistIOSignal())
			{
				// After sampling stops, static GPS and IO data keeps being shown once per second.
				m_GPSTime = new System.Timers.Timer(1000);
				m_GPSTime.Elapsed += new ElapsedEventHandler(DealGPSData);
				m_GPSTime.Start();
			}
		}

		/// <summary>
		/// 显示静态数据
		/// </summary>
		public void PickShowStaticData()
		{
			try
			{
				// Draining takes ownership of the blocks. Every block is released in the loop,
				// whether picked or not.
				List<SampleData> lstData = m_GPSDataQueue.GetAllData();
				if (lstData.Count == 0)
				{
					return;
				}
				bool bPicked = false;
				for (int i = 0; i < lstData.Count; i++)
				{
					SampleData data = lstData[i];
					if (data.m_nMessageID == 1)
					{
						// Only message ID 1 with channel style 4, 8, 7 or 12 is passed on; other
						// blocks are just released.
						if (data.m_nChannelStyle == 4 || data.m_nChannelStyle == 8 || data.m_nChannelStyle == 7 || data.m_nChannelStyle == 12)
						{
							bPicked = true;
							m_AnalysisTime.PickStaticData(data.m_nChannelGroupID, data.m_nChannelStyle, data.m_nMachineID, data.m_nMacChnID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData, data.m_nTotalBytesCount, true);
						}
					}
					data.ReleaseData();
				}
				// Recalculation and change events fire only when at least one block was picked.
				if (bPicked)
				{
					m_AnalysisTime.CalProcessData();
					m_AnalysisTime.FireAllAlgDataChangeEvent();
				}
			}
			catch (Exception ex)
			{
				Trace.Write("PickShowStaticData " + ex.Message);
				Utility.WriteLog("PickShowStaticData " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
			}
		}

		/// <summary>
		/// 显示并处理数据
		/// </summary>
		/// <param name="lstData"></param>
		public void PickShowAndProcessData(List<SampleData> lstData)
		{
			// An empty batch returns before recalculation, so no change events fire for it.
			if (lstData.Count == 0)
			{
				return;
			}
			try
			{
				// Scratch totals are rebuilt for each batch. They hold the total samples per group
				// for message ID 5.
				m_DicDealCount.Clear();
				long nAnalogCount = 0;
				for (int i = 0; i < lstData.Count; i++)
				{
					SampleData data = lstData[i];
					// The first pass picks most message types immediately and releases them. IDs 5
					// and 0 are only totalled and skipped with continue, so they stay alive for
					// the second pass. ID 20 does not refresh the receive time.
					switch (data.m_nMessageID)
					{
						case 19:
							m_AnalysisTime.PickMultiFreqGroupData(data.m_nChannelGroupID, 0, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData);
							m_DicReceiveTime[data.m_nChannelGroupID] = DateTime.Now;
							break;
						case 21:
							m_AnalysisTime.PickMultiChannelData(data.m_nChannelGroupID, 0, data.m_lstNoDataGroupID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData);
							m_DicReceiveTime[data.m_nChannelGroupID] = DateTime.Now;
							break;
						case 17:
							m_AnalysisTime.PickOneChannelData(data.m_nChannelGroupID, 0, data.m_nMacChnID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData);
							m_DicReceiveTime[data.m_nChannelGroupID] = DateTime.Now;
							break;
						case 20:
							m_AnalysisTime.PickMultiFreqChannelData(data.m_nChannelGroupID, 0, data.m_lstNoDataGroupID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData);
							break;
						case 5:
							if (m_DicDealCount.ContainsKey(data.m_nChannelGroupID))
							{
								m_DicDealCount[data.m_nChannelGroupID] += data.GetPerChnCount(0);
							}
							else
							{
								m_DicDealCount[data.m_nChannelGroupID] = data.GetPerChnCount(0);
							}
							// Skips the ReleaseData call below; the second pass releases this
							// block.
							continue;
						case 10:
							m_AnalysisTime.PickOneChannelGroupData(data.m_nChannelGroupID, data.m_nMachineID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData);
							break;
						case 0:
							nAnalogCount += data.GetPerChnCount(0);
							continue;
						case 14:
							m_AnalysisTime.PickComputerTime(data.GetStartPos(0), data.m_SampleData, data.m_nTotalBytesCount);
							break;
						case 1:
							m_AnalysisTime.PickStaticData(data.m_nChannelGroupID, data.m_nChannelStyle, data.m_nMachineID, data.m_nMacChnID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData, data.m_nTotalBytesCount, true);
							break;
						case 6:
							m_AnalysisTime.PickStaticData(data.m_nChannelGroupID, data.m_nChannelStyle, data.m_nMachineID, data.m_nMacChnID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData, data.m_nTotalBytesCount, false);
							break;
						case 7:
							m_AnalysisTime.PickOutDataSourceData(data.m_nChannelGroupID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData);
							break;
						case 8:
							m_AnalysisTime.PickDigitalDataSourceData(data.m_nChannelGroupID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData);
							break;
						case 12:
							m_AnalysisTime.PickValrolorIOSourceData(data.m_nChannelGroupID, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData);
							break;
					}
					data.ReleaseData();
				}

				// The second pass turns each total into the backlog still queued behind each
				// block. ID 10 blocks, already picked above, only update counters here.
				long nLastStartPos = 0;
				int nLastSaveCount = 0;
				bool bAnalogDealed = false;
				for (int i = 0; i < lstData.Count; i++)
				{
					SampleData data = lstData[i];
					switch (data.m_nMessageID)
					{
						case 5:
							{
								bool bPick = true;
								if (m_DicDealCount.ContainsKey(data.m_nChannelGroupID))
								{
									// The remainder is the number of this group's samples later in
									// the batch. For three 1000-sample blocks with a limit of
									// 1024: 2000 skips the first block, then 1000 and 0 pick the
									// second and third. Only the newest data is shown when the
									// batch backs up.
									m_DicDealCount[data.m_nChannelGroupID] -= data.GetPerChnCount(0);
									if (m_DicDealCount[data.m_nChannelGroupID] > m_nMaxBufferCount)
									{
										bPick = false;
									}
								}
								if (bPick)
								{
									m_AnalysisTime.PickOneChannelGroupData(data.m_nChannelGroupID, 0, data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData);
								}
								// The receive position advances to start plus count even for
								// skipped blocks.
								m_DicReceiveCount[data.m_nChannelGroupID] = data.GetStartPos(0) + data.GetPerChnCount(0);
								m_DicReceiveTime[data.m_nChannelGroupID] = DateTime.Now;
								data.ReleaseData();
								break;
							}
						case 0:
							{
								nAnalogCount -= data.GetPerChnCount(0);
								// Analog blocks use the same backlog rule, with one total across
								// all analog blocks.
								if (nAnalogCount <= m_nMaxBufferCount)
								{
									m_AnalysisTime.PickAnalogData(data.m_nTrigBlockIndex, data.GetStartPos(0), data.GetPerChnCount(0), data.m_SampleData, data.m_lstNoDataGroupID);
								}
								List<ChannelGroup> aGroupList = m_GroupChannelManage.GetAllChannelGroup();
								List<int> aGroupIDList = new List<int>();
								for (int j = 0; j < aGroupList.Count; j++)
								{
									aGroupIDList.Add(aGroupList[j].GetChannelGroupID());
								}
								// Groups listed in m_lstNoDataGroupID are excluded, so only groups
								// that actually sent data get a fresh receive time.
								List<int> aDataGroupIDList = aGroupIDList.Except(data.m_lstNoDataGroupID).ToList();
								for (int j = 0; j < aDataGroupIDList.Count; j++)
								{
									m_DicReceiveTime[aDataGroupIDList[j]] = DateTime.Now;
								}
								bAnalogDealed = true;
								// The last analog block's start and saved channel count set every
								// group's receive position after the loop.
								nLastStartPos = data.GetStartPos(0);
								nLastSaveCount = data.GetSaveChnCount();
								data.ReleaseData();
								break;
							}
						case 10:
							{
								m_DicReceiveCount[data.m_nChannelGroupID] += data.GetPerChnCount(0);
								List<ChannelGroup> aGroupList = m_GroupChannelManage.GetAllChannelGroup();
								List<int> aGroupIDList = new List<int>();
								for (int j = 0; j < aGroupList.Count; j++)
								{
									aGroupIDList.Add(aGroupList[j].GetChannelGroupID());
								}
								List<int> aDataGroupIDList = aGroupIDList.Except(data.m_lstNoDataGroupID).ToList();
								for (int j = 0; j < aDataGroupIDList.Count; j++)
								{
									m_DicReceiveTime[aDataGroupIDList[j]] = DateTime.Now;
								}
								break;
							}
					}
				}
				if (bAnalogDealed)
				{
					List<ChannelGroup> aGroupList = m_GroupChannelManage.GetAllChannelGroup();
					for (int i = 0; i < aGroupList.Count; i++)
					{
						int nGroupID = aGroupList[i].GetChannelGroupID();
						m_DicReceiveCount[nGroupID] = nLastStartPos + nLastSaveCount;
					}
				}
				// Recalculation and change events run once per batch, after all blocks are picked.
				m_AnalysisTime.CalProcessData();
				m_AnalysisTime.FireAllAlgDataChangeEvent();
			}
			catch (Exception ex)
			{
				Trace.Write("PickShowAndProcessData " + ex.Message);
				Utility.WriteLog("PickShowAndProcessData " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
			}
		}

		/// <summary>
		/// 显示并处理队列中的数据
		/// </summary>
		public void PickShowAndProcessData()
		{
			// GetAllData empties the queue. Blocks added after this call wait for the next tick.
			List<SampleData> lstData = m_AnalysisDataQueue.GetAllData();
			PickShowAndProcessData(lstData);
		}

		/// <summary>
		/// 保存丢失数据
		/// </summary>
		/// <param name="analysis"></param>
		/// <param name="machinedata"></param>
		public void SaveLostData(Analysis analysis, SampleData machinedata)
		{
			try
			{
				// A non-null analysis that is not an AnalysisTime falls back to m_AnalysisTime.
				// With neither available, nothing is saved.
				AnalysisTime aAnalysisTime = null;
				if (analysis == null)
				{
					aAnalysisTime = m_AnalysisTime;
				}
				else
				{
					aAnalysisTime = analysis as AnalysisTime;
					if (aAnalysisTime == null)
					{
						aAnalysisTime = m_AnalysisTime;
					}
				}
				if (aAnalysisTime == null)
				{
					return;
				}
				// Only message IDs 9 and 13 are saved here; other IDs are ignored.
				switch (machinedata.m_nMessageID)
				{
					case 9:
						aAnalysisTime.SaveAnalogRebackData(machinedata.m_nChannelGroupID, 0, machinedata.m_nTrigBlockIndex, machinedata.GetStartPos(0), machinedata.GetPerChnCount(0), machinedata.m_SampleData);
						break;
					case 13:
						aAnalysisTime.SaveStaticLostData(machinedata.m_nChannelGroupID, machinedata.m_nChannelStyle, machinedata.m_nMachineID, machinedata.m_nMacChnID, machinedata.m_nTrigBlockIndex, machinedata.GetStartPos(0), machinedata.m_SampleData, machinedata.m_nTotalBytesCount, true);
						break;
				}
			}
			catch (Exception ex)
			{
				Trace.Write("SaveLostData " + ex.Message);
				Utility.WriteLog("SaveLostData " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
			}
		}

		/// <summary>
		/// 保存采集数据
		/// </summary>
		/// <param name="machinedata"></param>
		/// <param name="bSave"></param>
		/// <returns>错误信息</returns>
		public string SaveMachineData(SampleData machinedata, bool bSave)
		{
			// Returns an empty string on success or the exception message on failure. bSave gates
			// only the sample payloads of IDs 10, 17, 19, 5 and 0. IDs 12, 1, 14, 6, 7 and 8 are
			// saved regardless.
			try
			{
				switch (machinedata.m_nMessageID)
				{
					case 12:
						m_AnalysisTime.SaveValrolorIOSourceData(machinedata.m_nChannelGroupID, machinedata.m_nTrigBlockIndex, machinedata.GetStartPos(0), machinedata.GetPerChnCount(0), machinedata.m_SampleData);
						break;
					case 10:
						if (bSave)
						{
							m_AnalysisTime.SaveAnalogRebackData(machinedata.m_nChannelGroupID, machinedata.m_nMachineID, machinedata.m_nTrigBlockIndex, machinedata.GetStartPos(0), machinedata.GetPerChnCount(0), machinedata.m_SampleData);
						}
						break;
					case 17:
						{
							// The saved data position uses the per-channel count, while the
							// receive position uses the saved channel count. These positions are
							// updated even when bSave is false.
							long nEndPos = machinedata.GetStartPos(0) + machinedata.GetPerChnCount(0);
							float fltSampleFreq = m_AnalysisTime.GetHardSampleFreq(machinedata.m_nChannelGroupID);
							m_AnalysisTime.SaveDataPos(fltSampleFreq, nEndPos);
							m_DicReceiveCount[machinedata.m_nChannelGroupID] = (int)(machinedata.GetStartPos(0) + machinedata.GetSaveChnCount());
							if (bSave)
							{
								m_AnalysisTime.SaveAnalogRebackData(machinedata.m_nChannelGroupID, machinedata.m_nMacChnID, 0, machinedata.m_nTrigBlockIndex, machinedata.GetStartPos(0), machinedata.GetPerChnCount(0), machinedata.m_SampleData);
							}
							break;
						}
					case 19:
						if (bSave)
						{
							// For ID 19, the end position comes from the save call itself, so the
							// position is updated only when bSave is true.
							long nEndPos = m_AnalysisTime.SaveAnalogMultiFreqData(machinedata.m_nChannelGroupID, 0, machinedata.m_nTrigBlockIndex, machinedata.GetStartPos(0), machinedata.GetPerChnCount(0), machinedata.m_SampleData);
							float fltSampleFreq = m_AnalysisTime.GetHardSampleFreq(machinedata.m_nChannelGroupID);
							m_AnalysisTime.SaveDataPos(fltSampleFreq, nEndPos);
							m_DicReceiveCount[machinedata.m_nChannelGroupID] = nEndPos;
						}
						break;
					case 5:
						{
							long nEndPos = machinedata.GetStartPos(0) + machinedata.GetPerChnCount(0);
							float fltSampleFreq = m_AnalysisTime.GetHardSampleFreq(machinedata.m_nChannelGroupID);
							m_AnalysisTime.SaveDataPos(fltSampleFreq, nEndPos);
							m_DicReceiveCount[machinedata.m_nChannelGroupID] = machinedata.GetStartPos(0) + machinedata.GetSaveChnCount();
							m_DicReceiveTime[machinedata.m_nChannelGroupID] = DateTime.Now;
							if (bSave)
							{
								m_AnalysisTime.SaveAnalogRebackData(machinedata.m_nChannelGroupID, 0, machinedata.m_nTrigBlockIndex, machinedata.GetStartPos(0), machinedata.GetPerChnCount(0), machinedata.m_SampleData);
							}
							break;
						}
					case 0:
						{
							// Analog data shares one timeline: its end position uses the manager's
							// global sample frequency and is written to every group.
							long nEndPos = machinedata.GetStartPos(0) + machinedata.GetSaveChnCount();
							m_AnalysisTime.SaveDataPos(m_GroupChannelManage.GetSampleFreq(), nEndPos);
							List<ChannelGroup> aGroupList = m_GroupChannelManage.GetAllChannelGroup();
							for (int i = 0; i < aGroupList.Count; i++)
							{
								int nGroupID = aGroupList[i].GetChannelGroupID();
								m_DicReceiveCount[nGroupID] = nEndPos;
							}
							if (bSave)
							{
								m_AnalysisTime.SaveAnalogData(machinedata.m_nTrigBlockIndex, machinedata.GetStartPos(0), machinedata.GetPerChnCount(0), machinedata.GetSaveChnCount(), machinedata.m_SampleData, machinedata.m_lstNoDataGroupID);
							}
							break;
						}
					case 1:
						m_AnalysisTime.SaveStaticData(machinedata.m_nChannelGroupID, machinedata.m_nChannelStyle, machinedata.m_nMachineID, machinedata.m_nMacChnID, machinedata.m_nTrigBlockIndex, machinedata.GetStartPos(0), machinedata.GetPerChnCount(0), machinedata.m_SampleData, machinedata.m_nTotalBytesCount, true);
						break;
					case 14:
						m_AnalysisTime.SaveComputerTime(machinedata.GetStartPos(0), machinedata.m_SampleData, machinedata.m_nTotalBytesCount);
						break;
					case 6:
						m_AnalysisTime.SaveStaticData(machinedata.m_nChannelGroupID, machinedata.m_nChannelStyle, machinedata.m_nMachineID, machinedata.m_nMacChnID, machinedata.m_nTrigBlockIndex, machinedata.GetStartPos(0), machinedata.GetPerChnCount(0), machinedata.m_SampleData, machinedata.m_nTotalBytesCount, false);
						break;
					case 7:
						m_AnalysisTime.SaveOutDataSouceData(machinedata.m_nChannelGroupID, machinedata.m_nTrigBlockIndex, machinedata.GetStartPos(0), machinedata.GetPerChnCount(0), machinedata.m_SampleData);
						// Positions for out-data-source blocks are tracked only when Start was
						// told to include those groups.
						if (m_bNeedOutGroup)
						{
							if (m_DicReceiveCount.Keys.Contains(machinedata.m_nChannelGroupID))
							{
								m_DicReceiveCount[machinedata.m_nChannelGroupID] = machinedata.GetStartPos(0) + machinedata.GetSaveChnCount();
							}
							long nEndPos = machinedata.GetStartPos(0) + machinedata.GetPerChnCount(0);
							float fltSampleFreq = m_AnalysisTime.GetNIGroupSampleFreq(machinedata.m_nChannelGroupID);
							m_AnalysisTime.SaveDataPos(fltSampleFreq, nEndPos);
						}
						break;
					case 8:
						m_AnalysisTime.SaveDigitalData(machinedata.m_nChannelGroupID, machinedata.m_nTrigBlockIndex, machinedata.GetStartPos(0), machinedata.GetPerChnCount(0), machinedata.m_SampleData);
						break;
				}
				return String.Empty;
			}
			catch (Exception ex)
			{
				Utility.WriteLog(ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Error);
				return ex.Message;
			}
		}

		/// <summary>
		/// 处理GPS数据
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="es"></param>
		protected void DealGPSData(object sender, ElapsedEventArgs es)
		{
			// CompareExchange takes the lock only if it is free. A busy tick is dropped, not
			// queued.
			if (Interlocked.CompareExchange(ref m_LockValue, 1, 0) == 0)
			{
				try
				{
					PickShowStaticData();
				}
				catch (Exception ex)
				{
					Trace.Write("DealGPSData " + ex.Message);
				}
				// Releases the lock by resetting it from 1 to 0.
				Interlocked.CompareExchange(ref m_LockValue, 0, 1);
			}
		}

		/// <summary>
		/// 处理采集数据
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="es"></param>
		protected void DealMachineData(object sender, ElapsedEventArgs es)
		{
			// Sampling is checked before taking the lock, so ticks after Stop do nothing.
			if (m_bSample && Interlocked.CompareExchange(ref m_LockValue, 1, 0) == 0)
			{
				try
				{
					// m_bProcess marks a running pass so Stop can wait for it; it is reset on both
					// the success and exception paths.
					m_bProcess = true;
					PickShowAndProcessData();
					m_bProcess = false;
				}
				catch (Exception ex)
				{
					m_bProcess = false;
					Trace.Write("DealMachineData " + ex.Message);
					Utility.WriteLog("DealMachineData " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
				}
				Interlocked.CompareExchange(ref m_LockValue, 0, 1);
			}
		}
	}
}
