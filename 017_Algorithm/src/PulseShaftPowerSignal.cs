/*
 * Serves per-revolution pulse power as statistics data whose samples sit at pulse positions rather
 * than on a uniform time grid. Each range query refreshes the cached position list from the
 * position operator, keeps the positions inside the requested sample window, and divides them by
 * the sample frequency to get X values. Y values come from the statistics file, starting at the
 * first kept position's record index. Real-time signals bypass all of this and use the base class
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalneBex;

namespace Algorithm
{
    /// <summary>
    /// 每转功率信号(脉冲)
    /// </summary>
    class PulseShaftPowerSignal : Signal
    {
        /// <summary>
        /// Cached positions, refreshed on every GetPos call when a position operator is set;
        /// without one, whatever the list last held is reused, empty at first.
        /// </summary>
        List<BLOCK_POS> m_lstPos;
        /// <summary>
        /// 节点信号的操作对象
        /// </summary>
        SourceDataOperator m_PosOperator;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PulseShaftPowerSignal()
        {
            m_lstPos = new List<BLOCK_POS>();

            m_SignalAttri = new SignalAttri();
            m_SignalAttri.m_IsStoreData = true;
            m_SignalAttri.m_SignalType = 185;
            m_SignalAttri.m_IsInside = false;

            m_DataBuffer = new DataBuffer(2);
            m_Header = new SignalHeader();
            // The header type is copied from the attribute so both report the same signal type.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }

        public void SetPosOperator(SourceDataOperator oper)
        {
            m_PosOperator = oper;
        }

        /// <summary>
        /// 本信号在统计数据文件中的序号：每条记录只存一个值时为0
        /// </summary>
        public virtual int GetSaveDataIndex()
        {
            return 0;
        }

        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData,
                                            out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);

            // This method's own ReadStatDataFromFile is passed as a delegate, so AlgoUtil's
            // multi-instant read uses the pulse-position windowing below.
            AlgoUtil.ReadStatDataFromFileHandler hand = new AlgoUtil.ReadStatDataFromFileHandler(ReadStatDataFromFile);

            iCount = AlgoUtil.ReadStatDataFromFileEx(hand, m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData,
                out lstXData, out lstZData);
            return iCount;
        }

        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            // Returns how many positions fall in the window, not the requested count: start 0 and
            // count 1000 with positions 100, 600 and 1200 gives 2.
            List<BLOCK_POS> lstPos = GetPos(start, count);

            return lstPos.Count;
        }

        /// <summary>
        /// 从本地文件读取统计数据
        /// </summary>
        /// <param name="nInstantIndex">瞬值编号</param>
        /// <param name="iStart">开始位置</param>
        /// <param name="iCount">数据个数</param>
        /// <param name="lstYData">Y轴数据</param>
        /// <param name="lstXData">X轴数据</param>
        /// <param name="lstzdata">Z轴数组</param>
        /// <returns>读取个数</returns>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount,
            out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);

            List<BLOCK_POS> lstPosition = GetPos(iStart, iCount);
            lstXData = GetXData(lstPosition);
            lstYData = null;
            lstzdata = new List<float[]>();

            if (lstPosition.Count > 0)
            {
                BLOCK_POS bofpos = lstPosition[0];
                // Reads as many consecutive records as there are matched positions, starting at
                // the first match's stored record index.
                AlgoUtil.ReadStatDataFromFile(m_DataOperator, GetSaveDataIndex(), bofpos.m_RealIndex, lstPosition.Count, out lstYData, out lstzdata);
            }

            if (lstYData == null)
            {
                lstYData = new float[0];
            }
            // Z output is always returned as an empty list here, whatever the file read produced.
            lstzdata = new List<float[]>();

            // A count mismatch between X and Y yields 0, though both arrays are still handed back
            // through the out parameters.
            if (lstXData.Length != lstYData.Length) return 0;

            return lstXData.Length;
        }

        /// <summary>
        /// 计算x轴数据
        /// </summary>
        /// <param name="iStart">开始点</param>
        /// <param name="nCount">点个数</param>
        /// <param name="lstXData">x轴数据</param>
        /// <returns>x轴数据个数</returns>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            List<BLOCK_POS> lstPos = GetPos(iStart, nCount);
            lstXData = GetXData(lstPos);
            return lstXData.Length;
        }

        /// <summary>
        /// 获得X轴的数据
        /// </summary>
        /// <param name="lstPos">节点信号位置</param>
        /// <returns>X轴数据</returns>
        private float[] GetXData(List<BLOCK_POS> lstPos)
        {
            float[] xdata = new float[lstPos.Count];
            float sampleFreq = GetSampleFreq();
            for (int indexP = 0; indexP < lstPos.Count; indexP++)
            {
                BLOCK_POS pos = lstPos[indexP];
                // The sample position becomes seconds: position 5000 at 1000 Hz gives 5.0.
                xdata[indexP] = pos.m_Pos / sampleFreq;
            }

            return xdata;
        }

        /// <summary>
        /// 获得需要处理的节点信号位置
        /// </summary>
        /// <param name="iStart">开始点</param>
        /// <param name="nCount">点个数</param>
        /// <returns>范围内的节点信号位置</returns>
        private List<BLOCK_POS> GetPos(long iStart, long nCount)
        {
            if (m_PosOperator != null)
            {
                // The operator refills m_lstPos before filtering, so results follow its current
                // contents.
                m_PosOperator.ReadStaticPos(m_lstPos);
            }

            // The window is half-open: start 1000 and count 500 keep positions 1000 through 1499,
            // in the order they appear in m_lstPos.
            long iEnd = iStart + nCount;
            List<BLOCK_POS> lstPos = new List<BLOCK_POS>();
            for (int indexP = 0; indexP < m_lstPos.Count; indexP++)
            {
                BLOCK_POS pos = m_lstPos[indexP];
                if (pos.m_Pos >= iStart && pos.m_Pos < iEnd)
                {
                    lstPos.Add(pos);
                }
            }
            return lstPos;
        }
    }
}
