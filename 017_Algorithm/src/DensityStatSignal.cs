/*
 * Reads density statistics stored per analysis block and builds their X values in seconds. In
 * non-realtime mode, sample-based start and count become block indices, the block data is read
 * through AlgoUtil, and realtime signals use the base Signal instead. The Ex read reuses the
 * single read as a callback.
 */
using System;
using System.Collections.Generic;
using ZalneBex;


namespace Algorithm
{
	public class DensityStatSignal : Signal
	{
		public DensityStatAttri GetStatAttri() 
		{
			return m_SignalAttri as DensityStatAttri;
		}

		public override string GetXUnit()
		{
			return "s";
		}

		public override Int64 ReadStatDataFromFile(int nInstantIndex, Int64 iStart, Int64 iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
		{
			Int64 iStartSection, iCountSection;

			if (m_SignalAttri.m_IsRealTime)
			{
				return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
			}

			Int32 BlockSize = m_SignalAttri.m_AnalysisBlockSize;

			iStartSection = iStart / BlockSize;

			// For example, with BlockSize 1000, iStart 0 and iCount 2500 this gives 2 whole
			// blocks, and since 2500 % 1000 is 500 the count becomes 3.
			iCountSection = iCount / BlockSize;

			// make sure end point is located on packet edge.
			if ((iStart + iCount) % BlockSize != 0)
			{
				iCountSection++;
			}

			Int32 nStatType = 0;

			DensityStatAttri data = m_SignalAttri as DensityStatAttri;

			// Any stat type other than 1 is read as type 0.
			if(data.m_nStatType == 1)
			{
				nStatType = 1;
			}

			iCountSection = ZalneBex.AlgoUtil.ReadStatDataFromFile(m_DataOperator, nStatType, iStartSection, iCountSection, out lstYData, out lstzdata);
			// An out parameter must be assigned before it can be passed by ref to CalXData.
			lstXData = null;

			CalXData(iStartSection, iCountSection, ref lstXData);
			return iCountSection;
		}

		public override Int64 ReadStatDataFromFileEx
			(   int nInstantIndex,
				Int64 iStart,
				Int64 iCount,
				out List<DATAPOS> lstPos,
				out List<float[]> lstYData,
				out List<float[]> lstXData,
				out List<List<float[]>> lstZData
			)
		{
			AlgoUtil.ReadStatDataFromFileHandler fpReadFromFile = null;

			if (m_SignalAttri.m_IsRealTime)
			{
				return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
			}

			// AlgoUtil reads through this delegate, so the block conversion in
			// ReadStatDataFromFile applies here too.
			fpReadFromFile = new AlgoUtil.ReadStatDataFromFileHandler(ReadStatDataFromFile);

			iCount = AlgoUtil.ReadStatDataFromFileEx(fpReadFromFile, m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);

			return iCount;
		}

		public override Int64 GetReadStatDataCount(int instantIndex, Int64 start, Int64 count) 
		{
			Int32 BlockSize = m_SignalAttri.m_AnalysisBlockSize;

			Int64 iStartSection = start / BlockSize;
			Int64 iCountSection = count / BlockSize;

			if ((start + count) % BlockSize != 0)
			{
				iCountSection++;
			}
			return iCountSection;
		}

		public override Int64 CalXData(Int64 iStart, Int64 nCount, ref float[] lstXData)
		{
			// Each block spans BlockSize divided by the sample rate, in seconds. With 1024-sample
			// blocks at 1024 Hz, delta is 1 s, and point F 0 of a read starting at block 2 maps to
			// 3 s.
			float delta = m_SignalAttri.m_AnalysisBlockSize / ((float)(GetSampleFreq()));
			return AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData, (F) => (float)((iStart + F + 1) * delta));
		}
	}
}
