namespace Algorithm
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Drawing.Imaging;
	using System.Linq;

	/// <summary>
	/// 运行数据变更事件参数
	/// </summary>
	public class EventActiveRunArgs : EventArgs
	{
		public IRun m_IRun;

		/// <summary>
		/// 构造函数
		/// </summary>
		public EventActiveRunArgs(IRun iRun)
		{
			m_IRun = iRun;
		}
	}

	/// <summary>
	/// 声音计算准备事件参数
	/// </summary>
	public class PrepareCalEventArgs : EventArgs
	{
		public Sample_Info m_Info;

		/// <summary>
		/// 构造函数
		/// </summary>
		public PrepareCalEventArgs(Sample_Info info)
		{
			m_Info = info;
		}
	}

	public class CalEventArgs : EventArgs
	{
		public List<string> RunsSerial;
		public Boolean IsTerminal;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="isTerminal">是否在计算过程中终止</param>
		public CalEventArgs(List<string> calruns,Boolean isTerminal)
		{
			RunsSerial = calruns;
			IsTerminal = isTerminal;
		}
	}

	/// <summary>
	/// 计算进度
	/// </summary>
	public class CalSchedule : EventArgs
	{
		private float m_Schedule;
		public float Schedule
		{
			get { return m_Schedule; }
			set { m_Schedule = value; }
		}

		private float m_Time;
		public float Time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public CalSchedule(float schedule, float time)
		{
			Schedule = schedule;
			Time = time;
		}
	}

	/// <summary>
	/// 起始终止
	/// </summary>
	public struct Start_End
	{
		/// <summary>
		/// 起始 (秒)
		/// </summary>
		public float m_StartTime;
		/// <summary>
		/// 终止 (秒)
		/// </summary>
		public float m_EndTime;

		/// <summary>
		/// 获取起始坐标
		/// </summary>
		public long GetStartPos(float fltSampleFreq)
		{
			// Truncates toward zero, while GetEndPos rounds up, so a span always covers every
			// sample it touches. Example: 1000 Hz, 0.0025 s to 0.0071 s gives positions 2 and 8.
			return (long)(fltSampleFreq * m_StartTime);
		}

		/// <summary>
		/// 获取结束坐标
		/// </summary>
		public long GetEndPos(float fltSampleFreq)
		{
			// Math.Ceiling makes the end position exclusive of nothing partial: 1000 Hz at 0.0071
			// s gives 8, not 7.
			return (long)Math.Ceiling(fltSampleFreq * m_EndTime);
		}

		/// <summary>
		/// 获取数据数量
		/// </summary>
		public long GetDataCount(float fltSampleFreq)
		{
			// Because start rounds down and end rounds up, the count can exceed frequency times
			// duration by up to two samples; for 2 to 8 it is 6 although the span is 4.6 ms.
			return GetEndPos(fltSampleFreq) - GetStartPos(fltSampleFreq);
		}

		/// <summary>
		/// 获取时间长度
		/// </summary>
		public float GetTime()
		{
			return m_EndTime - m_StartTime;
		}

		/// <summary>
		/// 获取时间跨度内所有的数据
		/// </summary>
		public static long GetDelCount(List<Start_End> lstStartEnd, int count, float fltSampleFreq)
		{
			long tmpdel = 0;
			// Returns 0 when the list is null or empty or when count exceeds the list length;
			// count is never clamped, so a too-large count sums nothing instead of the whole list.
			if ((lstStartEnd != null) && (lstStartEnd.Count > 0) && (count <= lstStartEnd.Count))
			{
				// Only the first count spans are summed, so callers must keep the list ordered if
				// count marks a cut-off point.
				for (int i = 0; i < count; i++)
				{
					Start_End startend = lstStartEnd[i];
					tmpdel += startend.GetDataCount(fltSampleFreq);
				}
			}
			return tmpdel;
		}

		/// <summary>
		/// get delete time
		/// </summary>
		public static float GetDelTime(List<Start_End> lstStartEnd, int count)
		{
			float deltime = 0;
			// Same guards as GetDelCount: a null or empty list, or count past the end, yields 0.
			if (lstStartEnd != null && lstStartEnd.Count > 0 && count <= lstStartEnd.Count)
			{
				for (int i = 0; i < count; i++)
				{
					Start_End startend = lstStartEnd[i];
					deltime += startend.GetTime();
				}
			}
			return deltime;
		}

		/// <summary>
		/// 排序,小在前
		/// </summary>
		public static int Sort(Start_End startEnd1, Start_End startEnd2)
		{
			// Orders spans by position; touching spans (one ends where the next starts) count as
			// earlier. Overlapping spans compare equal, so List.Sort gives them no defined order.
			if (startEnd1.m_StartTime == startEnd2.m_StartTime && startEnd1.m_EndTime == startEnd2.m_EndTime)
			{
				return 0;
			}
			else if (startEnd1.m_EndTime <= startEnd2.m_StartTime)
			{
				return -1;
			}
			else if (startEnd1.m_StartTime >= startEnd2.m_EndTime)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// 工程类型定义
	/// </summary>
	public class ProjectGroupTypeDefine
	{
		/// <summary>
		/// 声功率
		/// </summary>
		public const int PROJECT_GROUP_SOUNDPOWER = 1;

		/// <summary>
		/// 声强map
		/// </summary>
		public const int PROJECT_GROUP_SOUNDSTRENGTHMAP = 2;

		/// <summary>
		/// 人耳疲劳
		/// </summary>
		public const int PROJECT_GROUP_FATIGUE = 3;

		/// <summary>
		/// 统计
		/// </summary>
		public const int STAT_GROUP = 4;

		/// <summary>
		/// 谐波分析
		/// </summary>
		public const int HARFVOL_GROUP = 5;

		/// <summary>
		/// 积分平均
		/// </summary>
		public const int INTEGRAL_GROUP = 6;

		/// <summary>
		/// EIS 
		/// </summary>
		public const int EIS_GROUP = 7;

		/// <summary>
		/// 光滑
		/// </summary>
		public const int SMOOTH_GROUP = 8;

		/// <summary>
		/// 过程记录
		/// </summary>
		public const int LOG_GROUP = 9;

		/// <summary>
		/// 通道采样
		/// </summary>
		public const int SampleChannel_Group = 10;

		/// <summary>
		/// 变量
		/// </summary>
		public const int VirtualValue_Group = 11;

		/// <summary>
		/// EIS DPS
		/// </summary>
		public const int EIS_DSP_GROUP = 12;

		/// <summary>
		/// 能量平均
		/// </summary>
		public const int ENERGY_GROUP = 13;

		/// <summary>
		/// 通道采样跳跃采样
		/// </summary>
		public const int SampleChannelJump_Group = 14;

		/// <summary>
		/// 积分平均跳跃积分
		/// </summary>
		public const int IntegralJump_GROUP = 15;

		/// <summary>
		/// 能量积分跳跃积分
		/// </summary>
		public const int EnergyJump_GROUP = 16;

		/// <summary>
		/// 幽默波和射流的瞬态工程
		/// </summary>
		public const int HUMOROUSWAVE_GROUP = 17;

		/// <summary>
		/// 构造函数
		/// </summary>
		public ProjectGroupTypeDefine()
		{ }
	}
}
