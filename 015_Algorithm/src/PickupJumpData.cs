/*
 * Reduces a stream of samples to one max/min pair per fixed-size block, either by sample position
 * (PickJumpData) or by timestamp windows (PickStatJumpData). SetJumpCount must be called first,
 * usually with a block size from CalJumpCount; otherwise PickJumpData returns empty. The open
 * block lives in m_OnceJumpData and carries over between calls, so a block can span several
 * buffers. ResetJumpDataBuffer, or a change of instant index in PickJumpData, makes the next call
 * start a fresh block.
 */
#define TRACE
using System;
using System.Diagnostics;
namespace Algorithm
{
	public class PickupJumpData
	{
		/// <summary>
		/// The block still being filled: its end position or end time, and its running max and min.
		/// </summary>
		protected ONCEJUMPDATA m_OnceJumpData;
		private bool m_isFirstInAddJumpData;
		protected int m_nJumpCount;
		protected bool m_bContinue;
		/// <summary>
		/// Used in nIndex so that block numbers of later instants follow those of earlier ones.
		/// </summary>
		protected int m_nOneInstantTotal;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetJumpCount(int count, bool bContinue, int instanttotal)
		{
			m_nJumpCount = count;
			m_bContinue = bContinue;
			m_nOneInstantTotal = instanttotal;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public JUMPDATA[] PickJumpData(int nInstantIndex, long dataPos, int dataCount, float[] fltData, int offset, float sampleFreq)
		{
			JUMPDATA[] result = new JUMPDATA[0];
			int i = 0;
			int j = 0;
			long samplePos = dataPos;
			bool blockClosed = false;
			if (m_nJumpCount < 1)
			{
				return result;
			}
			// A new instant index restarts blocking, so blocks never mix instants.
			if (!m_isFirstInAddJumpData && m_OnceJumpData.InstantIndex != nInstantIndex)
			{
				m_isFirstInAddJumpData = true;
			}
			try
			{
				if (m_isFirstInAddJumpData)
				{
					m_OnceJumpData.InstantIndex = nInstantIndex;
					// Pos is the last sample index of the block holding dataPos, aligned to
					// multiples of the jump count; e.g. count 4 and dataPos 5 give Pos 7, so the
					// block covers samples 4 to 7.
					m_OnceJumpData.Pos = dataPos / m_nJumpCount * m_nJumpCount + m_nJumpCount - 1L;
					m_OnceJumpData.Max = fltData[offset];
					m_OnceJumpData.Min = fltData[offset];
					m_isFirstInAddJumpData = false;
				}
				// If the first new sample is already past the open block, that block closes in
				// this call and adds one entry.
				if (dataPos > m_OnceJumpData.Pos)
				{
					i++;
				}
				// Adds the block boundaries crossed inside this buffer; e.g. count 4, Pos 7,
				// samples 5 to 14 give 14/4 - 5/4 = 2 entries, for the blocks ending at 7 and 11.
				if (dataPos > m_OnceJumpData.Pos - m_nJumpCount)
				{
					i += (int)((dataPos + dataCount - 1L) / m_nJumpCount - dataPos / m_nJumpCount);
				}
				else
				{
					i += (int)((dataPos + dataCount - 1L) / m_nJumpCount - m_OnceJumpData.Pos / m_nJumpCount);
				}
				// A negative estimate means the buffer lies before the open block; state is reset
				// and nothing is returned.
				if (i < 0)
				{
					Trace.WriteLine("PickJumpData Error");
					m_isFirstInAddJumpData = true;
					return result;
				}
				result = new JUMPDATA[i];
				for (int k = 0; k < dataCount; k++)
				{
					samplePos = dataPos + k;
					// Samples at or before the open block's start belong to a block that has
					// already been emitted.
					if (samplePos <= m_OnceJumpData.Pos - m_nJumpCount)
					{
						continue;
					}
					if (samplePos > m_OnceJumpData.Pos)
					{
						blockClosed = true;
					}
					if (blockClosed)
					{
						result[j].fltPos = m_OnceJumpData.Pos / sampleFreq;
						result[j].fltMax = m_OnceJumpData.Max;
						result[j].fltMin = m_OnceJumpData.Min;
						result[j].nIndex = (int)(m_OnceJumpData.Pos / m_nJumpCount + nInstantIndex * m_nOneInstantTotal);
						j++;
						// The next block is aligned to the closing sample, so a gap in positions
						// skips the empty blocks between.
						m_OnceJumpData.Pos = samplePos / m_nJumpCount * m_nJumpCount + m_nJumpCount - 1L;
						m_OnceJumpData.Max = fltData[k + offset];
						m_OnceJumpData.Min = fltData[k + offset];
						blockClosed = false;
					}
					else
					{
						if (fltData[k + offset] > m_OnceJumpData.Max)
						{
							m_OnceJumpData.Max = fltData[k + offset];
						}
						if (fltData[k + offset] < m_OnceJumpData.Min)
						{
							m_OnceJumpData.Min = fltData[k + offset];
						}
					}
				}
				// The estimate can differ from the real count; the result is cut to the entries
				// actually filled.
				if (j != i)
				{
					JUMPDATA[] trimmed = new JUMPDATA[j];
					Array.Copy(result, trimmed, j);
					result = trimmed;
					Trace.WriteLine("DataBuffer.AddJumpData方法的返回数组长度预算！！！！！");
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			return result;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ResetJumpDataBuffer()
		{
			m_isFirstInAddJumpData = true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static int CalJumpCount(float sampleFreq, bool bContinue)
		{
			int result;
			if (bContinue)
			{
				if (sampleFreq < 10f)
				{
					result = (int)(sampleFreq * 2f);
					if (result < 4)
					{
						result = 4;
					}
				}
				else if (sampleFreq <= 100f)
				{
					result = (int)sampleFreq;
				}
				else if (sampleFreq < 1000f)
				{
					result = (int)(sampleFreq / 3f);
				}
				else if (sampleFreq < 10000f)
				{
					result = (int)(sampleFreq / 5f);
				}
				else
				{
					result = (int)(sampleFreq / 10f);
				}
			}
			else
			{
				if (sampleFreq <= 1000f)
				{
					result = (int)(sampleFreq / 10f);
				}
				else if (sampleFreq < 50000f)
				{
					result = (int)(sampleFreq / 100f);
				}
				else if (sampleFreq < 500000f)
				{
					result = (int)(sampleFreq / 1000f);
				}
				else
				{
					result = (int)(sampleFreq / 10000f);
				}
				if (result < 10)
				{
					result = 10;
				}
			}
			if (result < 2)
			{
				result = 2;
			}
			return result;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public JUMPDATA[] PickStatJumpData(int dataCount, double[] fltTimeDatas, float[] fltyDatas, float sampleFreq, double timeOffset = 1.0)
		{
			JUMPDATA[] result = new JUMPDATA[0];
			int i = 0;
			int j = 0;
			bool blockClosed = false;
			if (dataCount < 1)
			{
				return result;
			}
			double firstTime = fltTimeDatas[0];
			double lastTime = fltTimeDatas[dataCount - 1];
			try
			{
				if (m_isFirstInAddJumpData)
				{
					// Time holds the end of the open window.
					m_OnceJumpData.Time = firstTime + timeOffset;
					m_OnceJumpData.Max = fltyDatas[0];
					m_OnceJumpData.Min = fltyDatas[0];
					m_isFirstInAddJumpData = false;
				}
				if (lastTime > m_OnceJumpData.Time)
				{
					i++;
				}
				// The count is estimated from the whole window lengths between the last timestamp
				// and the current window end.
				i += (int)((lastTime - m_OnceJumpData.Time) / timeOffset);
				if (i < 0)
				{
					Trace.WriteLine("PickJumpData Error");
					m_isFirstInAddJumpData = true;
					return result;
				}
				result = new JUMPDATA[i];
				for (int k = 0; k < dataCount; k++)
				{
					if (fltTimeDatas[k] <= m_OnceJumpData.Time - timeOffset)
					{
						continue;
					}
					if (fltTimeDatas[k] > m_OnceJumpData.Time)
					{
						blockClosed = true;
					}
					if (blockClosed)
					{
						result[j].fltPos = (float)m_OnceJumpData.Time;
						result[j].fltMax = m_OnceJumpData.Max;
						result[j].fltMin = m_OnceJumpData.Min;
						j++;
						// Windows advance by exactly one timeOffset per close, unlike the position
						// variant's realignment; e.g. times 0, 0.5, 1, 1.5, 2.2 with offset 1 emit
						// windows ending at 1 and 2.
						m_OnceJumpData.Time = m_OnceJumpData.Time + timeOffset;
						m_OnceJumpData.Max = fltyDatas[k];
						m_OnceJumpData.Min = fltyDatas[k];
						blockClosed = false;
					}
					else
					{
						if (fltyDatas[k] > m_OnceJumpData.Max)
						{
							m_OnceJumpData.Max = fltyDatas[k];
						}
						if (fltyDatas[k] < m_OnceJumpData.Min)
						{
							m_OnceJumpData.Min = fltyDatas[k];
						}
					}
				}
				if (j != i)
				{
					JUMPDATA[] trimmed = new JUMPDATA[j];
					Array.Copy(result, trimmed, j);
					result = trimmed;
					Trace.WriteLine("DataBuffer.AddJumpData方法的返回数组长度预算！！！！！");
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			return result;
		}
	}
}
