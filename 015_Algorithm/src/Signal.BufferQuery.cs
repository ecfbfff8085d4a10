/*
 * Gives a signal's callers one query surface over its in-memory buffer, m_DataBuffer, which holds
 * serial (sample) data, block data and stat records. Nearly every method forwards straight to
 * m_DataBuffer. The save methods drop data while the signal status is off, unless the caller asks
 * to ignore status. The file reads have their own branch: a real-time signal with an associated
 * signal passes the read to that signal, and any other case gets empty buffers and a count of 0
 * unless a derived class overrides the read. Block counts come from a data operator when one is
 * reachable and otherwise from the buffer's highest block index.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;


namespace Algorithm
{
	public partial class Signal : ISignalInfoQuery
	{
		#region ISignalInfoQuery 成员

		/// <summary>
		/// Sets the X spacing of buffered samples. It returns quietly if m_DataBuffer is null,
		/// which is the only null check on m_DataBuffer in this file; every other method here needs
		/// the buffer to exist already.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void InitSignalDelta()
		{
			if (m_DataBuffer == null)
				return;

			var SampleFreq = GetSampleFreq();

			// Clock mode 0 gives a spacing of one sample period, so 1000 Hz becomes 1/1000 =
			// 0.001. Every other mode gives a fixed spacing of 1.
			if (GetSampleClockMode() == 0)
			{
				var delta = 1.0f / SampleFreq;
				m_DataBuffer.SetXDataDelta(delta);
			}
			else
			{
				var spacefreq = 1f;
				m_DataBuffer.SetXDataDelta(spacefreq);
			}
		}


		/// <summary>
		/// Forwards unchanged to m_DataBuffer. The double overload below differs only in the
		/// element type of the array it returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetBufferPointer(int instantIndex, long dataPos, long dataCount, out float[] buffer, out int offset, out int firstCount, out int secondCount)
		{

			return m_DataBuffer.GetBufferPointer(instantIndex, dataPos, dataCount, out buffer, out offset, out firstCount, out secondCount);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetBufferPointer(int instantIndex, long dataPos, long dataCount, out double[] buffer,
			out int offset, out int firstCount, out int secondCount)
		{

			return m_DataBuffer.GetBufferPointer(instantIndex, dataPos, dataCount, out buffer, out offset, out firstCount, out secondCount);
		}

		/// <summary>
		/// Returns m_DataBuffer's count along with the instant index, array and offset it reports;
		/// float and double overloads forward alike.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetValidBuffer(out int nInstantIndex, out float[] data, out int nOffset)
		{
			return m_DataBuffer.GetValidBuffer(out nInstantIndex, out data, out nOffset);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetValidBuffer(out int nInstantIndex, out double[] data, out int nOffset)
		{
			return m_DataBuffer.GetValidBuffer(out nInstantIndex, out data, out nOffset);
		}

		/// <summary>
		/// Trigger search over serial data by long sample position. The overload below adds an end
		/// position to bound the search; the stat trigger methods further down do the same with
		/// float times.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetSerialTrigData(int instantIndex, long dataStartPos, TrigInfo trigInfo, out long trigPos, out double outValue)
		{
			return m_DataBuffer.GetSerialTrigData(instantIndex, dataStartPos, trigInfo, out trigPos, out outValue);
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public bool GetSerialTrigData( int instantIndex, long dataStartPos, long dataEndPos,
			TrigInfo trigInfo, out long trigPos, out double outValue )
		{
			return m_DataBuffer.GetSerialTrigData( instantIndex, dataStartPos, dataEndPos, trigInfo, out trigPos, out outValue );
		}

		/// <summary>
		/// Uses GetProcessData for a read that also returns the list of DATAPOS positions. A local
		/// null array goes by ref in the X slot, along with 0 and false, so whatever GetProcessData
		/// writes there is thrown away.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public long ReadSerialDataFromBuffer(int instantIndex, long dataPos, long dataCount,
			out List<DATAPOS> lstpos, ref float[] lstYData, int offset = 0)
		{
			double[] t = null;
			return m_DataBuffer.GetProcessData(instantIndex, dataPos, dataCount, out lstpos, ref lstYData, offset, ref t, 0, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long ReadSerialDataFromBuffer(int instantIndex, long dataPos, long dataCount,
			out List<DATAPOS> lstpos, ref double[] lstYData, int offset = 0)
		{
			double[] t = null;
			return m_DataBuffer.GetProcessData(instantIndex, dataPos, dataCount, out lstpos, ref lstYData, offset, ref t, 0, false);
		}

		/// <summary>
		/// Returns GetSerialData's own return value. The actCount it reports through out is
		/// discarded, and X values are filled only when isNeedX is true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public long ReadSerialDataFromBuffer(int instantIndex, long dataPos, long dataCount, ref float[] lstYData, ref float[] lstXData, bool isNeedX = false)
		{
			long actCount;
			return m_DataBuffer.GetSerialData(instantIndex, dataPos, dataCount, out actCount, ref lstYData, ref lstXData, isNeedX);
		}

		/// <summary>
		/// 按信号序列号读取缓冲数据（同其他按序列号的查询，序列号即本信号；读第一个瞬时值通道）
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public long ReadSerialDataFromBuffer(string signalSerial, long dataPos, long dataCount, out float[] lstYData, ref float[] lstXData, bool isNeedX)
		{
			// lstYData is an out parameter, so it has to be assigned before it can go by ref to
			// the overload. signalSerial is never read.
			lstYData = null;
			return ReadSerialDataFromBuffer(0, dataPos, dataCount, ref lstYData, ref lstXData, isNeedX);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long ReadSerialDataFromBuffer(int instantIndex, long dataPos, long dataCount, ref double[] lstYData, ref double[] lstXData, bool isNeedX = false)
		{
			long actCount;
			return m_DataBuffer.GetSerialData(instantIndex, dataPos, dataCount, out actCount, ref lstYData, ref lstXData, isNeedX);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long ReadSerialDataFromBuffer(int instantIndex, long dataPos, long dataCount, ref float[] lstYData, ref double[] lstXData, bool isNeedX = false)
		{
			long actCount;
			return m_DataBuffer.GetSerialData(instantIndex, dataPos, dataCount, out actCount, ref lstYData, ref lstXData, isNeedX);
		}

		/// <summary>
		/// With isIgnoreSignalStatus false, data is silently dropped while IsSignalStatusON() is
		/// false. A dataCount of zero or less never reaches the buffer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveSerialDataToBuffer(int instantIndex, long dataPos, int dataCount, float[] lstData, int offset = 0, bool isIgnoreSignalStatus = false)
		{
			if (!isIgnoreSignalStatus)
			{
				if (!IsSignalStatusON())
				{
					return;
				}
			}
			if (dataCount > 0)
			{
				m_DataBuffer.AddSerialData(instantIndex, dataPos, dataCount, lstData, offset);
			}
		}

		/// <summary>
		/// Same gating as above, but it also passes double X values from xDatas starting at
		/// xoffset.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveSerialDataToBuffer(int instantIndex, long dataPos, int dataCount, float[] lstData,int offset ,double[] xDatas, int xoffset, bool isIgnoreSignalStatus = false)
		{
			if (!isIgnoreSignalStatus)
			{
				if (!IsSignalStatusON())
				{
					return;
				}
			}
			if (dataCount > 0)
			{
				m_DataBuffer.AddSerialData(instantIndex, dataPos, dataCount, lstData, offset, xDatas,xoffset);
			}
		}

		/// <summary>
		/// Double-typed version of the same gated save.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveSerialDataToBuffer(int instantIndex, long dataPos, int dataCount, double[] lstData, int offset = 0, bool isIgnoreSignalStatus = false)
		{
			if (!isIgnoreSignalStatus)
			{
				if (!IsSignalStatusON())
				{
					return;
				}
			}

			if (dataCount > 0)
			{
				m_DataBuffer.AddSerialData(instantIndex, dataPos, dataCount, lstData, offset);
			}
		}

		/// <summary>
		/// Unlike the other serial saves, this one has no option to ignore status and passes no
		/// data array, only position and count. It writes only when the status is on and dataCount
		/// is positive.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveSerialDataToBufferEx(int instantIndex, long dataPos, int dataCount)
		{
			if (IsSignalStatusON())
			{
				if (dataCount > 0)
				{
					m_DataBuffer.AddSerialDataEx(instantIndex, dataPos, dataCount);
				}
			}
		}

		/// <summary>
		/// Three outcomes. A real-time signal with an associated signal returns that signal's read.
		/// A real-time signal without one gets empty buffers and 0. Any other signal reads through
		/// the float overload and widens the result to double. The base float overload returns 0
		/// for a signal that is not real-time, so this path reads data only when that overload is
		/// overridden.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual long ReadSerialDataFromFile(int instantIndex, long start,
		long count, ref double[] lstYData, ref double[] lstXData, bool isNeedX = false)
		{
			if (m_SignalAttri.m_IsRealTime)
			{
				if (m_AssciateSignal != null)
				{
					return m_AssciateSignal.ReadSerialDataFromFile(instantIndex, start, count, ref lstYData, ref lstXData, isNeedX);
				}
				DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, isNeedX);
				return 0;
			}

			float[] yData = null;
			float[] xData = null;
			long readCount = ReadSerialDataFromFile(instantIndex, start, count, ref yData, ref xData, isNeedX);

			// An existing array is reused when it is long enough and is not trimmed. With
			// readCount 3 and a caller array of length 10, elements 3 to 9 keep their old values,
			// so callers must rely on the returned count.
			if (lstYData == null || lstYData.Length < readCount)
			{
				lstYData = new double[readCount];
			}
			for (int i = 0; i < readCount; i++)
			{
				lstYData[i] = yData[i];
			}

			// When X is not needed, an existing lstXData is left as it is, and a null one becomes
			// an empty array so the caller never gets null back.
			if (isNeedX)
			{
				if (lstXData == null || lstXData.Length < readCount)
				{
					lstXData = new double[readCount];
				}
				for (int i = 0; i < readCount; i++)
				{
					lstXData[i] = xData[i];
				}
			}
			else if (lstXData == null)
			{
				lstXData = new double[0];
			}
			return readCount;
		}

		/// <summary>
		/// Passes the read on only for a real-time signal that has an associated signal. Every
		/// other case resets the buffers through InitialBufferInfo with a count of 0 and returns 0,
		/// and a derived class can override this to read real file data.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual long ReadSerialDataFromFile(int instantIndex, long start,
			long count, ref float[] lstYData, ref float[] lstXData, bool isNeedX = false)
		{
			if (m_SignalAttri.m_IsRealTime)
			{
				if (m_AssciateSignal != null)
				{
					return m_AssciateSignal.ReadSerialDataFromFile(instantIndex, start, count, ref lstYData, ref lstXData, isNeedX);
				}
			}
			DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, isNeedX);
			return 0;
		}

		/// <summary>
		/// Follows the same rule as the float read, but the fallback also sets lstPOS to a new
		/// empty list so the out parameter is always assigned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual long ReadSerialDataFromFileEx(int instantIndex, long start, long count, out List<DATAPOS> lstPOS, ref double[] lstYData, ref double[] lstXData, bool isNeedX)
		{			
			if (m_SignalAttri.m_IsRealTime)
			{
				if (m_AssciateSignal != null)
					return m_AssciateSignal.ReadSerialDataFromFileEx(instantIndex, start, count, out lstPOS, ref lstYData, ref lstXData, isNeedX);
			}
			lstPOS = new List<DATAPOS>();
			DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, isNeedX);
			return 0;
		}

		/// <summary>
		/// Reports one serial buffer needed when the buffer is in block-serial mode and none
		/// otherwise.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int NeedSerialBufferCount()
		{
			if (IsBlcokSerial() == true)
			{
				return 1;
			}

			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsBlcokSerial()
		{
			return m_DataBuffer.IsBlockSerial();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetBufferMaxBlockIndex()
		{
			return m_DataBuffer.GetBlockMaxIndex();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetBufferMinBlockIndex()
		{
			return m_DataBuffer.GetBlockMinIndex();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetBlockBufferBlockSize()
		{
			return m_DataBuffer.GetBlockSize();
		}

		/// <summary>
		/// A signal that is not real-time asks its own data operator and reports 0 if it has none.
		/// A real-time signal prefers its associated signal's operator and otherwise falls back to
		/// the buffer's highest block index plus one, so a maximum index of 4 gives 5.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetBlockCount()
		{
			long nBlockCount = 0;

			if (!IsRealTime())
			{
				if (m_DataOperator != null)
				{
					nBlockCount = m_DataOperator.GetTotalBlockCount();
				}
			}
			else
			{
				if (m_AssciateSignal != null && m_AssciateSignal.m_DataOperator != null)
				{
					nBlockCount = m_AssciateSignal.m_DataOperator.GetTotalBlockCount();
				}
				else
				{
					nBlockCount = m_DataBuffer.GetBlockMaxIndex() + 1;
				}
			}

			return nBlockCount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetBlockBufferSize(int blockSize, int serialType)
		{
			m_DataBuffer.SetBlockBufferSize(blockSize, serialType);
		}

		/// <summary>
		/// Returns a byte size of analysis block size × sizeof(float) × 2 in block-serial mode, so
		/// a block size of 1024 gives 1024 × 4 × 2 = 8192. Otherwise it returns 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int NeedOneBlockBufferSize(ref int tempBufferSize)
		{
			if (this.m_DataBuffer.IsBlockSerial())
			{
				return GetAnalysisBlockSize()* sizeof(float) * 2;
			}

			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DelBufferBlockData(int blockIndex)
		{
			m_DataBuffer.DelBufferBlockData(blockIndex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ReadBlockDataFromBuffer(int blockIndex, int start, int count, ref float[] lstYData, ref float[] lstXData)
		{
			return m_DataBuffer.GetBlockData(blockIndex, start, count, ref lstYData, ref lstXData);
		}

		/// <summary>
		/// Same fallback rule as the serial file reads, except that the empty-buffer reset always
		/// includes X, because isNeedX is passed as true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int ReadBlockDataFromFile(int blockIndex, int start, int count, ref float[] lstYData, ref float[] lstXData)
		{
			if (m_SignalAttri.m_IsRealTime)
			{
				if (m_AssciateSignal != null)
				{
					return m_AssciateSignal.ReadBlockDataFromFile(blockIndex, start, count, ref lstYData, ref lstXData);
				}
			}

			DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, true);
			return 0;
		}

		/// <summary>
		/// Uses the same status gate as the serial saves. Unlike them, it passes dataCount on even
		/// when it is zero or negative, and isDircectAdd is forwarded unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveBlockDataToBuffer(int blockIndex, int dataCount, float[] lstYData, float[] lstXData,
			 bool isIgnoreStatus = false, bool isDircectAdd = false)
		{
			if (!isIgnoreStatus)
			{
				if (!IsSignalStatusON())
				{
					return;
				}
			}
			m_DataBuffer.AddBlockData(blockIndex, dataCount, lstYData, lstXData, isDircectAdd);	
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetAndRemoveWillInvalidBlockData(int dataCount, out float[] yData, out float[] xData)
		{
			return m_DataBuffer.GetAndRemoveWillInvalidBlockData(dataCount, out yData, out xData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsStatSerial()
		{
			return m_DataBuffer.IsStatSerial();
		}

		/// <summary>
		/// Reports one stat buffer needed when the buffer holds stat data and none otherwise.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int NeedStatBufferCount()
		{
			if (m_DataBuffer.IsStatSerial())
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetStatBufferSize(int statBufferSize)
		{
			m_DataBuffer.SetStatBufferSize(statBufferSize);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetMinStatPos()
		{
			return m_DataBuffer.GetStatMinPos();
		}

	
		/// <summary>
		/// This method, GetStatBufferMaxTime and GetLastStatBuffer each fetch the last stat record
		/// separately. Separate calls can therefore see different records if data arrives between
		/// them, and GetLastStatBuffer returns value and time from one fetch.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetLastStatBufferValue()
		{
			STATDATA stat= m_DataBuffer.GetLastStatData();
			
			return stat.statValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double GetStatBufferMaxTime()
		{
			STATDATA stat = m_DataBuffer.GetLastStatData();

			return stat.time;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public STATDATA GetLastStatBuffer()
		{
			STATDATA stat = m_DataBuffer.GetLastStatData();

			return stat;

		}

		/// <summary>
		/// Returns a List&lt;int&gt; of positions, the same type GetStatData(List&lt;int&gt;) takes
		/// to fetch the matching records.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<int> GetStatSaveIndex(int instantIndex, int saveIndex)
		{
			return m_DataBuffer.GetStatSavePos(instantIndex, saveIndex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<STATDATA> GetStatData(List<int> indexs)
		{
	
			return m_DataBuffer.GetStatData(indexs);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetLastStatData(int count, out List<STATDATA> lstStatData)
		{
			return m_DataBuffer.GetLastStatData(count, out lstStatData);
		}

		/// <summary>
		/// Stat trigger search by float start time. The overload below also bounds the search with
		/// an end time.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetStatTrigData(int instantindex, float startTime, TrigInfo trigInfo, out STATDATA statData)
		{
		
			return m_DataBuffer.GetStatTrigData(instantindex, startTime, trigInfo, out statData);
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public bool GetStatTrigData( int instantindex, float startTime, float endTime,
			TrigInfo trigInfo, out STATDATA statData )
		{
		
			return m_DataBuffer.GetStatTrigData( instantindex, startTime, endTime, trigInfo, out statData );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetStatData(float checkTime, int count, out List<STATDATA> lstStatData)
		{
			return m_DataBuffer.GetStatData(checkTime, count, out lstStatData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetNextStatData(double checkTime, out STATDATA nextStat)
		{

			return m_DataBuffer.GetNextStatData(checkTime, out nextStat);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<STATDATA> GetAllStatData()
		{
			return m_DataBuffer.GetAllStatData();
		}

		/// <summary>
		/// Reads stat data between the float times start and end. The three overloads differ only
		/// in output shape: float X, whole STATDATA records, or double X.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ReadStatDataFromBuffer(int instantIndex, float start, float end, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
		{
		
			return m_DataBuffer.GetStatData(instantIndex, start, end, out lstYData, out lstXData, out lstzdata);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public  int ReadStatDataFromBuffer(int instantIndex, float start, float end, out STATDATA[] statDatas)
		{
			return m_DataBuffer.GetStatData(instantIndex, start, end, out statDatas);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ReadStatDataFromBuffer(int instantIndex, float start, float end, out float[] lstYData, out double[] lstXData, out List<float[]> lstzdata)
		{
		
			return m_DataBuffer.GetStatData(instantIndex, start, end, out lstYData, out lstXData, out lstzdata);
		}

		/// <summary>
		/// Always returns 0 here; it is virtual so a derived signal can count stat records held in
		/// a file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int GetStatDataCountFromFile(int instantIndex, double start, double end)
		{
			return 0;
		}

		#endregion
	}



}
