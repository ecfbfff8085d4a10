/*
 * A signal with type id 101 for total-sound statistics, whose stored values are per-block results
 * rather than raw samples. Reads convert an instant-sample start and count into stat-file indices
 * using the analysis block size and overlap, then build a time axis for those indices. Real-time
 * signals use the base Signal reads instead. The overlap comes from the attribute, but counts as 0
 * when no averaging is set.
 */
extern alias ZalneBexLib;
using System;
using System.Collections.Generic;
using ZalneBexLib::ZalneBex;

namespace Algorithm
{
    /// <summary>
    /// 总声信号类型
    /// </summary>
    public class SoundPressStatSignal : Signal
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SoundPressStatSignal()
        {
            // The attribute and header are created together, and the type id is copied into the
            // header so both report 101.
            m_SignalAttri = new SoundTtotalStatAttri();
            m_Header = new SoundTotalStatHeader();
            m_SignalAttri.m_SignalType = 101;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri.m_IsInside = false;
            // The signal is stored to file and is not marked as internal.
            m_SignalAttri.m_IsStoreData = true;
        }
        #endregion

        #region 方法

        /// <summary>
        /// 获取统计重叠率
        /// </summary>
        /// <returns>统计的重叠率</returns>
        public override int GetOverlap()
        {
            SoundTtotalStatAttri attri = GetStatAttri();
            // Without averaging, blocks are treated as non-overlapping whatever value m_nOverlap
            // holds.
            if (attri.m_nAverageType == AVERAGE_TYPE.AverageType_None)
            {
                return 0;
            }

            return attri.m_nOverlap;
        }

        /// <summary>
        /// 获取X轴单位
        /// </summary>
        /// <returns>X轴单位</returns>
        public override string GetXUnit()
        {
            return "s";
        }

        /// <summary>
        /// 获取声压信号属性
        /// </summary>
        /// <returns></returns>
        public SoundTtotalStatAttri GetStatAttri()
        {
            return (SoundTtotalStatAttri)m_SignalAttri;
        }
        /// <summary>
        /// 获取声压信号头部
        /// </summary>
        /// <returns></returns>
        public SoundTotalStatHeader GetStatHeader()
        {
            return (SoundTotalStatHeader)m_Header;
        }

        /// <summary>
        /// 从文件中获取statYData对应的Y轴数据，
        /// 为了提供恒温级声功率计算
        /// </summary>
        /// <param name="nInstantIndex">瞬时值的索引</param>
        /// <param name="iStart">起点</param>
        /// <param name="iCount">点数</param>
        /// <param name="lstYData">要从文件中读取Y轴数据的集合</param>
        /// <param name="lstXData">读取的XData数组</param>
        /// <param name="lstzdata">读取的三维数据</param>
        /// <returns>实际读取的个数</returns>
        public override Int64 ReadStatDataFromFile(int nInstantIndex,
                                    Int64 iStart, 
                                    Int64 iCount, 
                                    out float[] lstYData,
                                    out float[] lstXData,
                                    out List<float[]> lstzdata)
        {
            // Real-time signals skip the stat index conversion and read through the base class.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }

            // The requested sample range is mapped to block indices using the block size and
            // overlap.
            long iStatStart = GetStatFileStartIndex(iStart, GetAnalysisBlockSize(), GetOverlap());
            long iStatCount = GetStatFileDataCount(iStart, iCount, GetAnalysisBlockSize(), GetOverlap());

            // iStatCount is replaced by the number of values actually read, so the x axis matches
            // the data returned.
            iStatCount = AlgoUtil.ReadStatDataFromFile(this.m_DataOperator, 0, iStatStart, iStatCount, out lstYData, out lstzdata);

            lstXData = null;
            GetXData((int)iStatStart, (int)iStatCount, ref lstXData);

            return iStatCount;
        }

        /// <summary>
        /// 从文件中获取statYData对应的Y轴数据，
        /// 为了提供恒温级声功率计算
        /// </summary>
        /// <param name="nInstantIndex">瞬时值的索引</param>
        /// <param name="iStart">起点</param>
        /// <param name="iCount">点数</param>
        /// <param name="lstPos">起始位置</param>
        /// <param name="lstYData">要从文件中读取Y轴数据的集合</param>
        /// <param name="lstXData">读取的XData数组</param>
        /// <param name="lstZData">读取的ZData数组</param>
        /// <returns>实际读取的个数</returns>
        public override Int64 ReadStatDataFromFileEx(int nInstantIndex,
                                    Int64 iStart, 
                                    Int64 iCount,
                                    out List<DATAPOS> lstPos,
                                    out List<float[]> lstYData, 
                                    out List<float[]> lstXData, 
                                    out List<List<float[]>> lstZData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }

            // Passing this class's ReadStatDataFromFile means each segment read by AlgoUtil goes
            // through the stat index conversion above.
            AlgoUtil.ReadStatDataFromFileHandler handler = ReadStatDataFromFile;
            iCount = AlgoUtil.ReadStatDataFromFileEx(handler, this.m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            handler = null;

            return iCount;
        }

        /// <summary>
        /// 获取X轴数据
        /// </summary>
        /// <param name="iStart">起点</param>
        /// <param name="nCount">点数</param>
        /// <param name="lstXData">输出数组</param>
        /// <returns>返回的长度</returns>
        public override Int64 CalXData(Int64 iStart,
                                        Int64 nCount,
                                        ref float[] lstXData)
        {
            long iStatStart = GetStatFileStartIndex(iStart, GetAnalysisBlockSize(), GetOverlap());
            long iStatCount = GetStatFileDataCount(iStart, nCount, GetAnalysisBlockSize(), GetOverlap());
            
            return this.GetXData(iStatStart, (int)iStatCount, ref lstXData);
        }

        /// <summary>
        /// 获取总声计算X轴数据
        /// </summary>
        /// <param name="nIndex">数据开始索引</param>
        /// <param name="nReadCount">读出来点数</param>
        /// <param name="lstXData">输出数组</param>
        /// <returns>读出来点数</returns>
        public int GetXData(long nIndex, int nReadCount, ref float[] lstXData)
        {
            SoundTtotalStatAttri attri = GetStatAttri();

            int blockSize = m_SignalAttri.m_AnalysisBlockSize;
            int overlap = GetOverlap();
            double fdelay = 1f / GetSampleFreq();
            // An existing buffer is reused if it is long enough. A longer buffer keeps its old
            // values beyond nReadCount.
            if (lstXData == null || lstXData.Length < nReadCount)
            {
                lstXData = new float[nReadCount];
            }

            // This is the hop between blocks in samples, using integer division. For example,
            // block 1024 with overlap 50 gives 512.
            int increaseItems = blockSize * (100 - overlap) / 100;
            for (int i = 0; i < nReadCount; i++)
            {
                // Each time is the end of the first block plus one hop per index. For example, at
                // 1024 Hz, block 1024 and hop 512, index 0 gives 1.0 s and index 1 gives 1.5 s.
                lstXData[i] = (float)(m_SignalAttri.m_AnalysisBlockSize * fdelay + (nIndex + i) * increaseItems * fdelay);
            }
            return nReadCount;
        }

        /// <summary>
        /// 获取要读取的起始位置对应的点数
        /// </summary>
        /// <param name="instantIndex">瞬时的索引</param>
        /// <param name="start">读取起始位置对应瞬时的索引</param>
        /// <param name="count">读取对应瞬时信号的点数</param>
        /// <returns>成功返回读取的点数，失败返回0</returns>
        public override Int64 GetReadStatDataCount(int instantIndex, Int64 start, Int64 count)
        {
            // The count is in stat-file blocks, not samples; instantIndex does not affect it.
            return this.GetStatFileDataCount(start, count, GetAnalysisBlockSize(), GetOverlap());
        }
        #endregion
    }
}
