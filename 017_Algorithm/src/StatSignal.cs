/*
 * Maps sample positions of a source signal onto indices of statistic values, reads those values
 * from file and builds their time axis in seconds. The sample spacing between statistics depends
 * on the calculation type: types 0 and 2 derive it from block size and overlap, type 1 from a time
 * interval times the sample frequency. In real-time mode, reads go to the base class instead.
 * SetParamValue stores a start position and count that GetParamValue later turns into a start
 * index and a value count, so the setters must be called first.
 */
using System.Collections.Generic;
using ZalneBex;

namespace Algorithm
{
	/// <summary>
	/// 统计量信号
	/// </summary>
	public class StatSignal : Signal
	{
		//起始位置
		private long m_StartPos;
		//采集数量
		private long m_DataCount;

		public StatSignal()
		{
			m_DataBuffer = new DataBuffer(2);
			m_SignalAttri = new StatAttri();
			m_Header = new StatHeader();
			m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_STAT;
			m_Header.m_SignalType = m_SignalAttri.m_SignalType;
			m_SignalAttri.m_IsInside = false;
			m_SignalAttri.m_IsStoreData = true;
		}
  
		/// <summary>
		/// Calculation types 0 and 2 use their own overlap percentage. Any other type falls back to
		/// the base overlap.
		/// </summary>
		public override int GetOverlap()
		{
			StatAttri stattri = GetStatAttri();
			switch (stattri.m_StatAlgParam.m_nCalType)
			{
				case 0:
				case 2:
					return stattri.m_StatAlgParam.m_nOverlap;
				default:
					break;
			}
			
			return base.GetOverlap();
		}

		public override string GetXUnit()
		{
			return "s";
		}

		public StatAttri GetStatAttri()
		{
			return (StatAttri)m_SignalAttri;
		}

		public StatHeader GetStatHeader()
		{
			return (StatHeader)m_Header;
		}

		protected void GetFileOffsetBasePos(long iStart, int nCount, out int nFilePos, out int nStatCount)
		{
	nFilePos = 0;
	nStatCount = 0;
	return;
		}

		protected int GetStartIndex(long iStart)
		{
			StatAttri stattri = GetStatAttri();

			int len = m_SignalAttri.m_AnalysisBlockSize;

			int nOverlap = GetOverlap();

			// The first statistic needs a full block, so positions inside it map to index 0. Later
			// positions are measured from the end of that block.
			if (iStart < len)
			{
				iStart = 0;
			}
			else
			{
				iStart -= len;
			}

			// Kept for calculation types other than 0, 1 and 2.
			int nInterval = 1024;

			switch (stattri.m_StatAlgParam.m_nCalType)
			{
				case 0:
				case 2:
					// With a block of 1024 and 50% overlap, the interval is 512, so iStart 2048
					// becomes (2048-1024)/512 = 2.
					nInterval = len * (100 - nOverlap) / 100;
					break;
				case 1:
					nInterval = (int)(stattri.m_StatAlgParam.m_nInterval * GetSampleFreq());
					break;

				default:
					break;
			}

			return (int)(iStart / nInterval);
		}

		protected long GetStatCount(long iStart, long nCount)
		{
			StatAttri stattri = GetStatAttri();
			int len = m_SignalAttri.m_AnalysisBlockSize;
			int nOverlap = GetOverlap();
			int nInterval = 1024;

			switch (stattri.m_StatAlgParam.m_nCalType)
			{
				case 0:
				case 2:
					nInterval = len * (100 - nOverlap) / 100;
					break;
				case 1:
					nInterval = (int)(stattri.m_StatAlgParam.m_nInterval * GetSampleFreq());
					break;
				default:
					break;
			}
			// Counts whole intervals in the range, then adds one for a partial interval beyond the
			// first block. For example, with iStart 0, count 2100, len 1024 and interval 512:
			// 2100/512 = 4, and 1076 % 512 = 52 is non-zero, so the result is 5.
			long nResult = nCount / nInterval;

			if (iStart + nCount > len)
			{
				if ((iStart + nCount - len) % nInterval != 0)
				{
					nResult++;
				}
			}

			// Any result of 0 or 1 is raised to 2.
			if (nResult <= 1)
			{
				nResult = 2;
			}

			return nResult;
		}

		public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
		{
			if (m_SignalAttri.m_IsRealTime)
			{
				return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
			}

			// Wraps the single-range reader as a delegate that AlgoUtil calls.
			AlgoUtil.ReadStatDataFromFileHandler handle = new AlgoUtil.ReadStatDataFromFileHandler(this.ReadStatDataFromFile);
			iCount = AlgoUtil.ReadStatDataFromFileEx(handle, m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);

handle = null;
			return iCount;
		}

		public override long GetReadStatDataCount(int instantIndex, long start, long count)
		{
			return GetStatCount(start, count);
		}

		public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
		{
	if (m_SignalAttri.m_IsRealTime)
	{
		return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
	}

			// Converts the sample range into a statistic index and count. After the read, the X
			// axis is built from the returned count.
			long nStartPoint = GetStartIndex(iStart);
		    long nReadCount = GetStatCount(iStart, iCount);
		    StatAttri stattri = GetStatAttri();

	nReadCount = AlgoUtil.ReadStatDataFromFile(m_DataOperator,
	stattri.m_nDataType, nStartPoint, nReadCount, out lstYData, out lstzdata);
	lstXData = null;
	GetXData((int)nStartPoint, (int)nReadCount, ref lstXData);

			return nReadCount;
		}

		public override long CalXData(long iStart, long nCount, ref float[] lstXData)
		{
			long nStart = GetStartIndex(iStart);
			int iCount = (int)GetStatCount(iStart, nCount);

			return GetXData(nStart, iCount, ref lstXData);
		}

		public override int GetCurrentIndexBaseBlockIndex(int nInstantIndex, int nBlockIndex)
		{
			int nCalIndex = 0;

			do 
			{
				StatAttri stattri = GetStatAttri();
				// Only calculation type 1 has its own mapping here.
				if (stattri.m_StatAlgParam.m_nCalType != 1)
				{
					return base.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
				}

				// In continuous sample mode the block index is returned unchanged.
				if (IsContinueSampleMode())
				{
					break;
				}
				
				int nInterval = (int)(stattri.m_StatAlgParam.m_nInterval * GetSampleFreq());
				nCalIndex = GetSampleBlockSize();
				// Each sample block yields block size / interval + 1 statistics. With a block of
				// 10000 and an interval of 2000 that is 6, so instant 2, block 3 gives 6*2+3 = 15.
				int nResult = nCalIndex / nInterval + 1;

				return nResult * nInstantIndex + nBlockIndex;
			} while (false);


			return nBlockIndex;
		}
		
		public int GetXData(long nIndex, int nReadCount, ref float[] lstXData)
		{
			 StatAttri stattri = GetStatAttri();

			int nAppendBlockSize = m_SignalAttri.m_AnalysisBlockSize;
			int nReadOverlap = GetOverlap();
			int nInterval = 1024;
			double d = 1.0f / GetSampleFreq();

			// A caller array that is long enough is reused, so it may hold more entries than
			// nReadCount.
			if (lstXData == null || lstXData.Length < nReadCount)
			{
				lstXData = new float[nReadCount];
			}

			switch (stattri.m_StatAlgParam.m_nCalType)
			{
				case 0:
				case 2:
					nInterval = nAppendBlockSize * (100 - nReadOverlap) / 100;
					break;
				case 1:
					for (int i = 0; i < nReadCount; ++i)
					{
						// For type 1, statistic k sits at (k+1) intervals in seconds.
						lstXData[i] = (nIndex + 1 + i) * stattri.m_StatAlgParam.m_nInterval;
					}
					return nReadCount;
				default:
					return nReadCount;
			}

			for (int i = 0; i < nReadCount; ++i)
			{
				// Times are the end of the first block plus whole intervals. With block 1024, 1024
				// Hz and interval 512, indices 0 and 1 give 1.0 s and 1.5 s.
				lstXData[i] = (float)(m_SignalAttri.m_AnalysisBlockSize * d + (nIndex + i) * nInterval * d);
			}

			return nReadCount;
		}

		public override bool SetParamValue(string paramName, object value)
		{
			bool bOK = false;

			switch (paramName)
			{
// Values must be boxed longs. Unboxing any other type throws InvalidCastException.
case "SetTimeSerialStartPos":
m_StartPos = (long)value;
bOK = true;
break;

		 case "SetTimeSerialDataCount":
		  m_DataCount = (long)value;
		  bOK = true;
		  break;

				default:
					{
						break;
					}
			}

		   
			return bOK;
		}

		public override bool GetParamValue(string paramName, object param, out object value)
		{
			bool bOK = false;

			value = null;

			switch (paramName)
			{
				// Both results use the position and count stored by SetParamValue.
				case "GetStatStartBlockIndex":
					value = GetStartIndex(m_StartPos);
					bOK = true;
					break;
				case "GetStatValueCount":
					int nCount = (int)GetStatCount(m_StartPos, m_DataCount);
					value = nCount;
					bOK = true;
					break;
				default:
		    return false;
			}

			return bOK;
		}

		
	}
}
