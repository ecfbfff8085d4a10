/*
 * Drives a nonlinear voltage calibration run from incoming signal data. The first valid data event
 * creates a NonlinearDecmarcateStatus, drives the sources to zero, then balances and zeroes the
 * hardware. Each time every selected channel has finished a standard, the next standard is read
 * from the status and the source is switched to it. Readings are averaged per serial number and
 * handed to the grid helper. When the status reports completion and every channel is done, the run
 * raises OnDemarcated and resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using DORVAREN.Demarcate;
using ObdeVio;

namespace DORVAREN.Demarcate.VoltageNonlinear
{
	sealed class NolinearEventHandler : AIntVoltageDemarcateEventHandler
	{
		#region 窗体成员

		/// <summary>
		/// Shared with the grid helper: the status, completed-channel count and switch flag live on
		/// the helper and are read and written here.
		/// </summary>
		private VoltageNonlinearGridDisplayHelper m_gridHelper;
		/// <summary>
		/// 网格助手
		/// </summary>
		public VoltageNonlinearGridDisplayHelper GridHelper
		{
			get { return m_gridHelper; }
			set { m_gridHelper = value; }
		}

		#region 公有字段

		private int _resultPrecision = 2;
		/// <summary>
		/// 结果精度
		/// </summary>
		public int ResultPrecision
		{
			get { return _resultPrecision; }
			set { _resultPrecision = value; }
		}

		private int _errorPrecision = 3;
		/// <summary>
		/// 误差精度
		/// </summary>
		public int ErrorPrecision
		{
			get { return _errorPrecision; }
			set { _errorPrecision = value; }
		}
		#endregion
		#endregion
		/// <summary>
		///处理数据变化

		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
		{
			// 判断通道是否合法
			if (!IsLegalSignal(e.datachangesignal))
			{
				return;
			}

			#region
			// 重置当前信号
			ResetSignalBuffer(e.datachangesignal);

			// End of run: the status is complete and every selected channel has reported, so
			// calibration finishes and all state is cleared before this data is used.
			if (m_gridHelper.m_decmarcateStatus != null && m_gridHelper.m_decmarcateStatus.Completed && m_gridHelper.m_completedChnCount >= SelectedChannel.Count)
			{
				OnDemarcated(EventArgs.Empty);
				Reset();
				return;
			}

			// A null status means a new run, either the first data event or the first after Reset;
			// it starts from the zero standard.
			if (m_gridHelper.m_decmarcateStatus == null)
			{
				m_gridHelper.m_decmarcateStatus = new NonlinearDecmarcateStatus(m_gridHelper.Standards);
				m_gridHelper.m_switchStandard = true;
				m_gridHelper.m_completedChnCount = 0;

				#region 交换到零值
				// Agilent and internal sources are switched once, through the first selected
				// channel, so at least one channel must be selected here; other sources are
				// switched per channel.
				if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Agilent)
				{
					Channel.Channel_Key channelKey = SelectedChannel[0];
					SwitchSource(channelKey.m_nMachineID, channelKey.m_nMacChnID, 0);
				}
				else if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Inside)
				{
                    Channel.Channel_Key channelKey = SelectedChannel[0];
                    SwitchSource(channelKey.m_nMachineID, channelKey.m_nMacChnID, 0);
				}
				else
				{
					//同时进行标定
					foreach (var channel in SelectedChannel)
					{
						SwitchSource(channel.m_nMachineID, channel.m_nMacChnID, 0);
					}
				}
				#endregion

				// 平衡并清零所有通道
				StopSample();
				DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35448), false);
				DemarcateEnv.Instance.HardWare.AllChnBalance();
				DemarcateEnv.Instance.HardWare.AllChnClearZero(false);
				DemarcateEnv.Instance.SysMainController.HideTip();

				if (CurrentDemarcateItem.Opsonic)
				{
					// Range 0 selects check type 1; any other range selects type 2.
					int checkType = DemarcateScope == 0 ? 1 : 2;
					DemarcateEnv.Instance.HardWare.SelectAutoCheckType(true, checkType, SelectedChannel);
				}
				StartSample();
			}
			else  //为下一次标定做标记
			{
				// All channels have finished the current standard, so the next one is requested
				// and the count starts again.
				if (m_gridHelper.m_completedChnCount >= SelectedChannel.Count)
				{
					m_gridHelper.m_switchStandard = true;
					m_gridHelper.m_completedChnCount = 0;
				}
			}
			#endregion
			//处理切换源，以及获取标定值

			if (m_gridHelper.m_switchStandard)
			{
				// 开始标定
				DemarcatingStandardValue = m_gridHelper.DemarcatingStandard = m_gridHelper.m_decmarcateStatus.ReadStandard();
				m_gridHelper.m_switchStandard = false;
				IsNegative = m_gridHelper.IsNegative = m_gridHelper.m_decmarcateStatus.IsNegative;

				int machineId = e.datachangesignal.GetMachineID();
				int channelId = e.datachangesignal.GetMacChnID();

				// Only the channel of the signal that triggered the switch is passed on here.
				SwitchSource(machineId, channelId, DemarcatingStandardValue);

				m_gridHelper.MarkDecmarcating(machineId, channelId);
				// Clearing the buffers keeps readings taken before the switch out of the average
				// for the new standard.
				ResetSignalDataBuffer();
				
			}
			SaveMeasureValue(e);
		}

		/// <summary>
		/// Drives the active source to standardValue and records in RevisoryValues the value
		/// actually applied. For example, on an Agilent source a standard of 500 is sent as 0.5 in
		/// DC mode, and the read-back value is kept only when a multimeter is in use.
		/// </summary>
		private void SwitchSource(int machineId, int channelId, int standardValue)
		{
			float currentStandard = standardValue;

			if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Agilent)
			{
				SwitchAglient(AgilentWaveType.DC, 100F,
					standardValue / 1000.0F, out currentStandard);
				if (!DemarcateEnv.Instance.HardWare.IsUseMultimeter())
				{
					currentStandard = standardValue;
				}
			}
			else if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Inside)
			{
				SwitchInside(false, 1, DemarcatingStandardValue, true);
			}
			else
			{
				SwitchStrainSourceValue(machineId, channelId, standardValue);
			}

			// The applied value is stored under DemarcatingStandardValue, replacing any earlier
			// entry.
			if (GridHelper.RevisoryValues.ContainsKey(DemarcatingStandardValue))
			{
				GridHelper.RevisoryValues[DemarcatingStandardValue] = currentStandard;
			}
			else
			{
				GridHelper.RevisoryValues.Add(DemarcatingStandardValue, currentStandard);
			}
		} 

		/// <summary>
		/// 保存测量值并在达到平均次数后填写网格
		/// </summary>
		/// <param name="e"></param>
		private void SaveMeasureValue(DataChangedEventArgs e)
		{
			PrepairDataBuffer(e.datachangesignal);

			AnalyzeDataBuffer(e.datachangesignal);
				
			string serialNumber = e.datachangesignal.GetSerialNumber();
			// No buffer exists for this serial number, so there is nothing to average yet.
			if (!m_DataBuffer.ContainsKey(serialNumber))
			{
				return;
			}
			MeasureValueBuffer buffer = m_DataBuffer[serialNumber];

			// Once AverageBatch readings have been collected, the buffer is dropped so the next
			// reading starts a fresh average. The average is then passed to the grid together with
			// the current precisions and item.
			if (buffer.MeasureCount >= CurrentDemarcateItem.AverageBatch)
			{
				//丢弃之前的值

				m_DataBuffer.Remove(serialNumber);

				GridHelper.ResultPrecision = _resultPrecision;
				GridHelper.ErrorPrecision = _errorPrecision;
				GridHelper.DemarcateItem = CurrentDemarcateItem;
				GridHelper.FillGrid(e.datachangesignal, buffer.AverageValue);
			}
		}

		
		#region IVoltageDemarcateEventHandler 成员

		Algorithm.ProcessData processdata = new Algorithm.ProcessData();

		//释放内存重置成员

		public override void Reset()
		{
			base.Reset();

			// Clearing the helper's status makes the next data event start a new run from zero.
			m_gridHelper.Reset();

		}

		/// <summary>
		/// 清除网格的视觉元素

		/// </summary>
		public override void ClearGrid()
		{
			// 清除网格内容
			GridHelper.ClearGrid();
		}


		public override void Stop()
		{
			base.Stop();

			// An internal source is switched back to 0 when calibration stops.
			if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Inside)
			{
				SwitchInside(true, 1, 0F, false);
			}
			
		}
		#endregion
	}
}
