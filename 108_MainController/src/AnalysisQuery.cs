/*
 * Implements Algorithm.IQuery by answering analysis modules' questions about buffer sizes, freeze
 * state, data-reback support and stored system parameters. The constructor sets defaults, and Init
 * later replaces the serial, statistics and jump counts with values derived from m_GlobalOption's
 * memory buffer count. So m_GlobalOption must be assigned before Init, InitBufferCount or
 * GetShowSerialReadRealDataMaxCount run. Named parameters are read and written in the
 * "SystemParameter" section of the file at ObdeVio.ValteRio.HardWareCfgPath, opened anew on each
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MainController
{
	public class AnalysisQuery : Algorithm.IQuery
	{
		public event EventHandler<EventArgs> FreezeChanged;
		public Algorithm.SystemGlobalOption m_GlobalOption;
		public Common.IMainController m_MainControl;
		public Project.DHProject m_Project;
		protected int m_MaxBufferCount;
		//标准串口原始数据緩存 ～inf
		protected int m_SerialBufferCount;
		protected int m_BlockCount;
		//统计特征backup数据緩存  ～200M
		protected int m_StatBufferCount;
		//跳数检测backup数据緩存  ～200M
		protected int m_JumpBufferCount;

		public bool m_IsHighSpeedSample;
		public bool m_IsRebackDataOnLine;
		public List<int> m_RebackMacID;
		public bool m_IsMultiHardWareManage;

		public int m_MacMaxContinueDataCount;

		// 仪器号码
		public string m_InstruSerialNumber;

		public int m_RotateValue;

		protected bool m_IsFreeze;
		public bool m_IsAnalysis;

		public AnalysisQuery()
		{
			//标准串口原始数据緩存	 ～ 32768
			m_SerialBufferCount = 32768;
			m_MaxBufferCount = 200;
			m_IsRebackDataOnLine = true;
			m_MacMaxContinueDataCount = 1024;
			m_RebackMacID = new List<int>();
			m_JumpBufferCount = 2000;
			//统计特征backup数据緩存  ～200M
			m_StatBufferCount = 2048;
			m_RotateValue = 1000;
			m_InstruSerialNumber = "";
		}

		public int GetSerialBufferCount()
		{
			return m_SerialBufferCount;
		}

		// 获得分块数据缓存大小
		public int GetBlockBufferCount()
		{
			// Stays 0 until Init sets it to 50.
			return m_BlockCount;
		}
		//获得统计时的最大缓存。必须比同时统计的通道数大，否则会出现ALarm。
		public int GetStatBufferCount()
		{
			return m_StatBufferCount;
		}
		//获得跳数时的最大缓存。必须比同时统计的通道数大，否则会出现ALarm。
		public int GetJumpBufferCount()
		{
			return m_JumpBufferCount;
		}
		public bool IsFillZero()
		{
			return true;
		}
		//读取串口数据过程中，界面上最大显示的数值点数。
		public int GetShowSerialReadRealDataMaxCount()
		{
			// Needs m_GlobalOption and its m_SystemOption to be assigned.
			return m_GlobalOption.m_SystemOption.MaxCountReadFromFile;
		}
		//读取面板统计数据时的最大数据量,这个数量不能够太大，否则时间会很长。
		public int GetShowStatGetReadReadDataMaxCount()
		{
			return 4000;
		}

		//内存限制，初始化信号的最小buffer空间。buffer没有那么大的时候，就说命没有那么多内存，提前分析，提前退出。
		public void Init()
		{
			m_SerialBufferCount = m_GlobalOption.m_SystemOption.GetMemoryBufferCount();
			// One twentieth of the memory count, raised to at least 4096: a count of 40000 gives
			// 2000, which is raised to 4096, while 200000 gives 10000.
			m_StatBufferCount = m_GlobalOption.m_SystemOption.GetMemoryBufferCount() / 20;
			if (m_StatBufferCount < 4096)
				m_StatBufferCount = 4096;
			// One quarter of the memory count, so 40000 gives 10000.
			m_JumpBufferCount = m_GlobalOption.m_SystemOption.GetMemoryBufferCount() / 4;
			m_BlockCount = 50;
		}

		//对下面一个个模块进行分析，给每个模块合理分配所需要的buffer空间。
		public void InitBufferCount(float fltSampleFreq, Algorithm.IAnalysisManage analysismanage)
		{
			analysismanage.NeedSerialBufferCount();
			analysismanage.NeedStatBufferCount();
			analysismanage.NeedJumpBufferCount();
			int oneBlockBufferSize = 0;
			analysismanage.NeedOneBlockBufferSize(ref oneBlockBufferSize);
			m_GlobalOption.m_SystemOption.GetMemoryBufferCount();
			// The stored counts end up coming from Init, which scales them from the memory buffer
			// count.
			Init();
		}

		//机器是否支持数据回播
		public bool IsRebackDataOnLine(int machineID)
		{
			// With a single hardware set, the global flag answers for every machine. With several,
			// a machine listed in m_RebackMacID is unsupported and any other is supported: with
			// the list [3, 7], machine 7 gives false and machine 5 gives true.
			if (!m_IsMultiHardWareManage)
				return m_IsRebackDataOnLine;
			int nIndex = 0;
			while (nIndex < m_RebackMacID.Count)
			{
				if (m_RebackMacID[nIndex] == machineID)
					return false;
				nIndex++;
			}
			return true;
		}

		/// <summary>
		/// 高速采集。采样频率大于维默纳及。（如果为高速，那么就一律计算出FFT，且转速参考芯片为RT）
		/// </summary>
		/// <returns></returns>
		public bool IsHighSpeedSample()
		{
			return m_IsHighSpeedSample;
		}

		#region IQuery 成员

		public int GetMaxContinueDataCount()
		{
			return m_MacMaxContinueDataCount;
		}

		// 返回仪器序列
		public string GetInstrumentSerialNumber()
		{
			return m_InstruSerialNumber;
		}
		
		public bool IsFreeze()
		{
			// While m_IsAnalysis is set, the query reports not frozen, whatever m_IsFreeze holds.
			if (m_IsAnalysis)
				return false;
			return m_IsFreeze;
		}

		public void SetFreeze(bool bFreeze)
		{
			m_IsFreeze = bFreeze;
			// Listeners are notified on every call, even when the value is unchanged.
			if (FreezeChanged != null)
			{
				FreezeChanged(this, new EventArgs());
			}
		}

		public int GetRotateValidValue()
		{
			return m_RotateValue;
		}

		public bool GetAlgLimitCount(string strAnalysisSerial, int nAlgorithmID, out int nLimitCount)
		{
			ObdeVio.CommonIniFile commonIni = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
			// The key is the serial text followed by the algorithm number, so "A1" and 5 read
			// "A15". A missing key and a stored 0 both yield false.
			nLimitCount = commonIni.ReadInt("SystemParameter", strAnalysisSerial + nAlgorithmID.ToString(), 0);
			if (nLimitCount == 0)
				return false;
			return true;
		}

		public string GetDataValue(string strValue)
		{
			ObdeVio.CommonIniFile commonIni = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
			return commonIni.ReadString("SystemParameter", strValue, "");
		}

		public void WriteDataValue(string keyValue, string value)
		{
			ObdeVio.CommonIniFile commonIni = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
			commonIni.WriteString("SystemParameter", keyValue, value);
		}

		#endregion

		public bool IsRebackData(int nSignalType, string strSerialNumber)
		{
			return m_Project.IsSignalRebackData(nSignalType, strSerialNumber);
		}

		public void ShowTip(string text)
		{
			m_MainControl.ShowTip(text, true);
		}
		//只选一个通道（可测）AD数据，只选一个通道统计，只选一个通道跳数统计，RT统计时，可预见
		//是否可以用AD缓存信号
		//是否可以用跳数信号.1ks采样频率42s ，5ks 采样频率都是 7.2s
		public bool IsSingleChnReceiveAllData()
		{
			// Low-speed sampling always reports true. Otherwise control modes 0 and 2 defer to
			// GetIsCSSendDataType, and any other mode defers to IsManySampleSelChnShow.
			if (!IsHighSpeedSample())
				return true;
			if (m_MainControl.GetCSControlMode() != 0 && m_MainControl.GetCSControlMode() != 2)
				return m_MainControl.IsManySampleSelChnShow();
			return m_MainControl.GetIsCSSendDataType();
		}
	}
}
