/*
 * Reads stored peak-value statistic blocks and builds their time axis in seconds. Outside
 * real-time mode, a sample range is turned into block indices, using a block size of 40000 divided
 * by m_Fmax, and those blocks are read through the data operator. X values come from block
 * positions loaded by a separate position operator, and real-time reads go to the base Signal. If
 * SetPosOperator has not been called, X data is built from m_lstPos as it stands, which is empty
 * after construction.
 */
namespace Algorithm
{
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	public class PeakValueStatSignal : Signal
	{
		/// <summary>
		/// 构造器
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PeakValueStatSignal()
		{
            #region 设置默认通道属性
            
            this.m_SignalAttri = new PeakValueAttri();
			this.m_Header = new PeakValueHeader();
            // The header takes its signal type from the attribute, so both carry the same value,
            // 146.
            this.m_SignalAttri.m_SignalType = 146;
            this.m_Header.m_SignalType = this.m_SignalAttri.m_SignalType;
            this.m_SignalAttri.m_IsStoreData = true;
			this.m_SignalAttri.m_IsInside = false;
			this.m_DataBuffer = new DataBuffer(2);
            this.m_lstPos = new List<BLOCK_POS>();

            #endregion
        }

		/// <summary>
		/// 设置位置数据源数据访问器
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPosOperator(SourceDataOperator oper)
		{		             
            this.m_PosOperator = oper;
		}

		/// <summary>
		/// 得到通道属性
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PeakValueAttri GetPeakValueStatAttri()
		{
			return (PeakValueAttri) this.m_SignalAttri;
		}

		/// <summary>
		/// 获取头部属性
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PeakValueHeader GetThreeDirectionStatHeader()
		{
            return (PeakValueHeader) this.m_Header;
		}

		/// <summary>
		/// 统计峰值X轴单位
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetXUnit()
		{
			return "s";
		}

		/// <summary>
		/// 峰值统计信号区间大小
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetStatSignalBlockSize()
		{
			PeakValueParam paramLocal0 = (this.m_SignalAttri as PeakValueAttri).m_Param;
			// Integer division, so the result is truncated: an m_Fmax of 1000 gives blocks of 40
			// samples, and an m_Fmax of 0 throws DivideByZeroException.
			int iSize = 40000 / paramLocal0.m_Fmax;
            return iSize;
		}

        /// <summary>
        /// 读取统计数据
        /// </summary>
        /// <param name="nInstantIndex">数据标记</param>
        /// <param name="iStart">抽样起始点</param>
        /// <param name="iCount">抽样个数</param>
        /// <param name="lstYData">返回统计数据</param>
        /// <param name="lstXData">返回抽样横坐标数据</param>
        /// <returns>实际返回抽样个数</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override long ReadStatDataFromFile(int nInstantIndex,
			long iStart,long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
		{
            if (this.m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount,
                    out lstYData, out lstXData, out lstzdata);
            }
            int iBlockSize = GetStatSignalBlockSize();
            // Index of the block that contains iStart; with block size 40 and iStart 30 this is
            // block 0.
            long iPos = iStart / iBlockSize;
            long iReadCount = (iStart + iCount) / iBlockSize - iPos;
            // Rounding up depends on where the range ends, not on iCount alone. With block 40,
            // start 30 and count 50: 80/40 - 0 = 2 and 80%40 = 0, so 2 blocks are read.
            if ((iStart + iCount) % iBlockSize != 0)
            {
                iReadCount++;
            }
            lstYData = null;
            lstzdata = null;
            // The returned count is the number of blocks the utility actually read, which replaces
            // the count computed above.
            iReadCount = ZalneBex.AlgoUtil.ReadStatDataFromFile(m_DataOperator,
                0,
                iPos,
                iReadCount,
                out lstYData, out lstzdata);
            // X values are built from stored block positions over the original sample range,
            // separately from the block read.
            lstXData = GetXData(iStart, iCount);
            return iReadCount;
        }

		/// <summary>
		/// 读取统计数据
		/// </summary>
		/// <param name="nInstantIndex">数据标记</param>
		/// <param name="iStart">抽样起始点</param>
		/// <param name="iCount">抽样个数</param>
		/// <param name="lstPos">返回统计通道位置如果不是统计通道则列表不被写入数据</param>
		/// <param name="lstYData">返回统计数据</param>
		/// <param name="lstXData">返回抽样横坐标数据</param>
		/// <returns>实际返回抽样个数</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override long ReadStatDataFromFileEx(int nInstantIndex,
			long iStart, long iCount,out List<DATAPOS> lstPos,
                out List<float[]> lstYData,
                out List<float[]> lstXData,
                out List<List<float[]>> lstZData)
		{
			if (this.m_SignalAttri.m_IsRealTime)
			{
                iCount = base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount,
                    out lstPos, out lstYData, out lstXData, out lstZData);
                return iCount;
			}
			// Wraps this class's ReadStatDataFromFile in a handler, so the utility's extended read
			// calls back into the block arithmetic above.
			ZalneBex.AlgoUtil.ReadStatDataFromFileHandler handler = new
				ZalneBex.AlgoUtil.ReadStatDataFromFileHandler(ReadStatDataFromFile);
            iCount = ZalneBex.AlgoUtil.ReadStatDataFromFileEx(handler, m_DataOperator, nInstantIndex, iStart, iCount,
            out lstPos, out lstYData,out lstXData, out lstZData);
            handler = null;
            return iCount;
		}

		/// <summary>
		/// 获取统计数据缓存中返回的统计个数，该函数返回当前信号设置条件下读取统计数据函数返回的统计个数
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override long GetReadStatDataCount(int instantIndex, long start, long count)
		{
			int iSize = this.GetStatSignalBlockSize();
			// Same block-count rule as ReadStatDataFromFile: block 40, start 50, count 100 gives
			// 150/40 - 50/40 = 3 - 1 = 2, and since 150 % 40 = 30 the result becomes 3.
			long iLen = (start + count) / iSize - start / iSize;
			if((start + count) % iSize != 0)
			{
				iLen++;				
			}
			return iLen;
		}

		/// <summary>
		/// 获取X轴数据
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private float[] GetXData(long iStart, long readCount)
		{
            int i;
			if(this.m_PosOperator != null)
			{
                // Each call refills m_lstPos from the position operator, so X data tracks whatever
                // positions are stored at the time of the call.
                m_PosOperator.ReadStaticPos(m_lstPos);
            }
            long lastPos = iStart + readCount;
            List<float> lst = new List<float>();
            float freq = GetSampleFreq();
            for (i = 0; i < this.m_lstPos.Count; i++)
            {
                BLOCK_POS pos = this.m_lstPos[i];
                // Keeps positions in the inclusive range from iStart to iStart + readCount; with
                // start 100 and count 50, positions 100 and 150 are kept and 151 is skipped.
                if (pos.m_Pos >= iStart)
                {
                    if (pos.m_Pos > lastPos)
                    {
                        continue;
                    }
                    // Divides the sample position by the sample frequency to get seconds, in line
                    // with GetXUnit: position 8000 at 4000 Hz gives 2.0.
                    lst.Add(pos.m_Pos / freq);
                }
            }
            float[] lstXData = lst.ToArray();
            return lstXData;
		}

		/// <summary>
		/// 重写父类，根据用户参数读取的抽样数据个数，返回实际的抽样数据个数
		/// 注释：峰值统计信号的抽样个数是由可变值的，由两个参数决定（统计首尾脉冲个数统计间隔时间）
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override long CalXData(long iStart,long iCount,ref float[] lstXData)
		{
			int iBlockSize = GetStatSignalBlockSize();
			long start = iStart / iBlockSize;
			long readCount = (iStart + iCount) / iBlockSize - start;
			if((iStart + iCount) % iBlockSize != 0)
			{
				readCount++;
			}
			// The X array is built from the sample range, not from the block count worked out
			// above.
			lstXData = GetXData(iStart, iCount);
			// The count returned is the number of stored block positions inside the range.
			return lstXData.Length;
		}

        /// <summary>
        /// 统计块位置列表
        /// </summary>
        private List<BLOCK_POS> m_lstPos;

        /// <summary>
        /// 位置数据源数据访问器
        /// </summary>
        private SourceDataOperator m_PosOperator;
    }
}
