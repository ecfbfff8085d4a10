/*
 * Samples a position-indexed float stream in blocks of m_IntervalCount positions and keeps the
 * first m_AnalysisSize values of each block as one output frame. FillData anchors the current
 * block, and CheckDataInfo trims the input so it starts at that block's start. PutInData then
 * fills m_buf, and each time it fills up it emits a copy with its aligned start and recurses for
 * later blocks in the same chunk. A partial frame carries over only if the next chunk starts where
 * the previous one ended.
 */
using System;

namespace Algorithm
{
	public class stat_section
	{
		private int m_IntervalCount;

		private int m_AnalysisSize;

		/// <summary>
		/// Frames from the latest FillData call, each a separate copy of m_buf. lsStartPos holds
		/// the matching block starts at the same indices.
		/// </summary>
		public System.Collections.Generic.List<float[]> m_lsoutdata = new System.Collections.Generic.List<float[]>();

		public System.Collections.Generic.List<long> lsStartPos = new System.Collections.Generic.List<long>();

		public int DataOutCount;

		private float[] m_buf;

		private long m_LastDealPos;

		private int m_nLastInantIndex;

		private int m_UseBufferSize;

		private bool m_bProcess;

		private long m_BlockIndex;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetIntervalCount(int IntervalCount)
		{
			m_IntervalCount = IntervalCount;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int GetIntervalCount()
		{
			return m_IntervalCount;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAnalysisSize(int size)
		{
			m_AnalysisSize = size;
			// The buffer is reallocated only when the size changes, so a call with the same size
			// keeps its contents.
			if (m_buf == null || m_buf.Length != m_AnalysisSize)
			{
				m_buf = null;
				m_buf = new float[m_AnalysisSize];
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Reset()
		{
			m_nLastInantIndex = 0;
			m_lsoutdata.Clear();
			lsStartPos.Clear();
			DataOutCount = 0;
			m_UseBufferSize = 0;
			m_nLastInantIndex = 0;
			m_LastDealPos = 0L;
			m_BlockIndex = 0L;
			m_bProcess = false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void FillData(int nInstantIndex, long srcPos, float[] srcSerial, int dataCount, int nSourceOffset)
		{
			if (m_IntervalCount <= 0)
			{
				return;
			}
			if (m_AnalysisSize <= 0)
			{
				return;
			}
			// A change of instant index discards all state and starts over.
			if (m_nLastInantIndex != nInstantIndex)
			{
				Reset();
			}
			m_nLastInantIndex = nInstantIndex;
			if (!m_bProcess)
			{
				m_BlockIndex = srcPos / m_IntervalCount;
				m_bProcess = true;
			}
			else if (srcPos >= (m_BlockIndex + 1) * m_IntervalCount)
			{
				// Input past the current block re-anchors one block after the block that holds
				// srcPos. With interval 100 and srcPos 250, the next frame starts at 300.
				Reset();
				m_bProcess = true;
				m_BlockIndex = srcPos / m_IntervalCount + 1;
			}
			DataOutCount = 0;
			lsStartPos.Clear();
			m_lsoutdata.Clear();
			long endPos = dataCount + srcPos;
			// Frames are built only when a block is longer than a frame. Otherwise nothing is
			// gathered and only the end position is recorded.
			if (m_AnalysisSize < m_IntervalCount)
			{
				int offset = 0;
				CheckDataInfo(ref srcPos, ref dataCount, ref offset);
				offset += nSourceOffset;
				PutInData(srcPos, srcSerial, dataCount, offset);
			}
			m_LastDealPos = endPos;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void PutInData(long srcPos, float[] srcSerial, int dataCount, int nOffset)
		{
			if (dataCount <= 0)
			{
				return;
			}
			// A gap or jump in position drops any partly filled frame.
			if (srcPos != m_LastDealPos)
			{
				m_UseBufferSize = 0;
			}
			if (dataCount + m_UseBufferSize < m_AnalysisSize)
			{
				Array.Copy(srcSerial, nOffset, m_buf, m_UseBufferSize, dataCount);
				m_UseBufferSize = dataCount + m_UseBufferSize;
				return;
			}
			int copyCount = m_AnalysisSize - m_UseBufferSize;
			Array.Copy(srcSerial, nOffset, m_buf, m_UseBufferSize, copyCount);
			float[] array = new float[m_AnalysisSize];
			Array.Copy(m_buf, array, m_AnalysisSize);
			m_lsoutdata.Add(array);
			// Rounds down to the block start: srcPos 105 with interval 100 gives 100.
			lsStartPos.Add(srcPos / m_IntervalCount * m_IntervalCount);
			DataOutCount++;
			m_UseBufferSize = 0;
			m_BlockIndex++;
			// With interval 100, size 10, srcPos 0 and count 150, the frame at 0 is emitted and
			// the block becomes 1. The check then skips 100 values, and the recursion fills the
			// frame that starts at 100.
			CheckDataInfo(ref srcPos, ref dataCount, ref nOffset);
			PutInData(srcPos, srcSerial, dataCount, nOffset);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CheckDataInfo(ref long srcPos, ref int dataCount, ref int nOffset)
		{
			long blockStart = m_BlockIndex * m_IntervalCount;
			long blockEnd = (m_BlockIndex + 1) * m_IntervalCount;
			// Data that ends before the block start holds nothing to sample.
			if (srcPos + dataCount <= blockStart)
			{
				dataCount = 0;
				return;
			}
			if (srcPos >= blockEnd)
			{
				Reset();
				m_bProcess = true;
				m_BlockIndex = srcPos / m_IntervalCount;
				return;
			}
			if (srcPos < blockStart)
			{
				int skip = (int)(blockStart - srcPos);
				srcPos = srcPos + skip;
				dataCount = dataCount - skip;
				nOffset = nOffset + skip;
			}
		}
	}
}
