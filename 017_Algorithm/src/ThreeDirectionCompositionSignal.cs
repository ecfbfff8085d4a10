/*
 * Defines a signal type for three-direction composition and reads its statistics block by block.
 * The constructor sets up a stored, non-inside THREEDIR attribute set and a header of the same
 * type. ReadStatDataFromFile turns a sample range into a range of analysis blocks, reads the
 * chosen statistic through AlgoUtil, then builds X values in seconds with CalXData.
 * ReadStatDataFromFileEx passes ReadStatDataFromFile to AlgoUtil as a callback for variable-length
 * reads. Both read methods fall back to the base class for real-time signals.
 */
using System.Collections.Generic;
using ZalneBex;

using ObdeVio;
using DHCompute;


namespace Algorithm
{
    /// <summary>
    /// *****************************************
    /// 
    /// 三向合成类
    /// 
    /// *****************************************
    /// </summary>
    internal class ThreeDirectionCompositionSignal : Signal
    {
        public ThreeDirectionCompositionSignal()
        {
            // 配置参数
            m_SignalAttri = new ThreeDirectionAttri();
            m_SignalAttri.m_SignalType = SignalType.THREEDIR;
            m_SignalAttri.m_IsStoreData = true;
            m_SignalAttri.m_IsInside = false;

            // 公共平表头
            m_Header = new ThreeDirectionHeader();
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_DataBuffer = new DataBuffer(2);
        }

        /// <summary>
        /// 获取三向参数
        /// </summary>
        public ThreeDirectionAttri GetThreeDirectionCompositionAttri()
        {
            // The "as" cast returns null if the attribute object is not a ThreeDirectionAttri; the
            // constructor sets one.
            return m_SignalAttri as ThreeDirectionAttri;
        }

        /// <summary>
        /// 获取三向平表头
        /// </summary>
        public ThreeDirectionHeader GetThreeDirectionCompositionHeader()
        {
            return m_Header as ThreeDirectionHeader;
        }

        /// <summary>
        /// 获取单位
        /// </summary>
        public override string GetXUnit()
        {
            // Matches CalXData, whose X values are times in seconds.
            return "s";
        }

        /// <summary>
        /// 返回统计数值类型
        /// </summary>
        public int GetStatType()
        {
            return GetThreeDirectionCompositionAttri().m_StatType;
        }

        /// <summary>
        /// 设置统计数值类型
        /// </summary>
        /// <param name="dataType">数据类型(最大值、最小值、均值、均方根值)</param>
        public void SetStatType(int dataType)
        {
            GetThreeDirectionCompositionAttri().m_StatType = dataType;
        }

        /// <summary>
        /// 通用读数据方法
        /// </summary>
        /// <param name="lstzdata">水平轮廓线、垂直轮廓线</param>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            // 实时数据不支持统计分析的情况
            if (m_SignalAttri.m_IsRealTime == true)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }

            int SPAN = m_SignalAttri.m_AnalysisBlockSize;
            // Sample positions become block indices; for example, SPAN 100, iStart 250 and iCount
            // 300 give iRealStart 2 and nCount 3, and since 550 % 100 is 50, nCount rises to 4.
            long iRealStart = iStart / SPAN;
            long nCount = iCount / SPAN;
            if ((iStart + iCount) % SPAN != 0)
            {
                nCount++;
            }

            // Statistic types 0 to 4 pass through unchanged, and any other stored value is sent as
            // -1.
            int type = -1;
            switch (GetStatType())
            {
                case 0:
                    type = 0;
                    break;
                case 1:
                    type = 1;
                    break;
                case 2:
                    type = 2;
                    break;
                case 3:
                    type = 3;
                    break;
                case 4:
                    type = 4;
                    break;
            }
            // nCount is replaced by the number of blocks that were actually read, and that count
            // is used for the X values and the return value.
            nCount = ZalneBex.AlgoUtil.ReadStatDataFromFile(m_DataOperator, type, iRealStart, nCount, out lstYData, out lstzdata);

            lstXData = null;
            // The X values start at block iRealStart, not at the sample start.
            CalXData(iRealStart, nCount, ref lstXData);

            return nCount;
        }

        /// <summary>
        /// 三向数据采用非定长读出
        /// </summary>
        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            // 暂不支持实时统计分析
            if (m_SignalAttri.m_IsRealTime == true)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }

            ZalneBex.AlgoUtil.ReadStatDataFromFileHandler readStatDataFromFile = null;
            // AlgoUtil calls back into the fixed-length reader above for each piece it reads.
            readStatDataFromFile = new ZalneBex.AlgoUtil.ReadStatDataFromFileHandler(this.ReadStatDataFromFile);
            iCount = ZalneBex.AlgoUtil.ReadStatDataFromFileEx(readStatDataFromFile, m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);

            return iCount;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            // One X step is the length of one analysis block: the block size divided by the sample
            // frequency.
            float intervalTime = m_SignalAttri.m_AnalysisBlockSize / GetSampleFreq();
            long iStartValue = iStart;

            // Index n maps to (n + start + 1) × interval, which is the end time of a block; with
            // start 2 and an interval of 0.5, the first value is 1.5.
            return ZalneBex.AlgoUtil.CalXData(null, iStartValue, nCount, ref lstXData, (int n) => { return (float)((n + iStartValue + 1) * intervalTime); });
        }

        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            int SPAN = m_SignalAttri.m_AnalysisBlockSize;
            long nResult = 0;
            // Uses the same rounding as ReadStatDataFromFile, so the count reported before a read
            // matches the count requested; for example, start 0, count 250 and SPAN 100 give 3.
            if ((start + count) % SPAN == 0)
            {
                nResult = count / SPAN;
            }
            else
            {
                nResult = count / SPAN + 1;
            }

            return nResult;
        }
    }
}
