/*
 * Produces the stress-method fatigue second-level statistics of a channel, where each stored value
 * stands for one statistics block and the X axis is time in seconds. The constructor installs
 * attribute and header objects of this class's own kinds, and the typed getters later cast them
 * back. In real-time mode, reads fall through to the base class. Otherwise a requested raw-sample
 * range is turned into a block range with GetStatFileStartIndex and GetStatFileDataCount, read
 * through AlgoUtil with m_DataOperator, and given times by GetXData. ReadStatDataFromFileEx hands
 * ReadStatDataFromFile to AlgoUtil as a callback, so both read paths share the same block mapping.
 */
using System;
using System.Data.Odbc;
using System.Collections.Generic;

using ZalneBex;

namespace Algorithm
{
    /// <summary>
    /// 应力法疲劳二级分析的数据计算类
    /// </summary>
    public class StressComSecondSignal : Signal
    {
        public StressComSecondSignal()
        {
            m_SignalAttri = new StresComSecondAttri();
            m_Header = new StresComHeader();
            m_SignalAttri.m_SignalType = 99;
            // The header carries the same signal type as the attributes, so both describe this
            // channel as type 99.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        /// <summary>
        /// 取得通道信号的X轴单位
        /// </summary>
        /// <returns>s</returns>
        public override string GetXUnit()
        {

            return "s";
        }

        /// <summary>
        /// 取得该通道分析参数
        /// </summary>
        public StresComSecondAttri GetStatAttri()
        {

            // The cast holds only while m_SignalAttri is still the StresComSecondAttri set by the
            // constructor; any other object there makes it throw.
            return (StresComSecondAttri)m_SignalAttri;
        }

        /// <summary>
        /// 取得该通道分析参数
        /// </summary>
        public StresComHeader GetStatHeader()
        {

            return (StresComHeader)m_Header;
        }

  

        /// <summary>
        /// 从数据文件中读取统计数据(统计数据以统计块为单位)
        /// </summary>
        /// <param name="nInstantIndex">实例索引(对于Sweep数据有用,其它情况传入0即可)</param>
        /// <param name="iStart">起始索引，即从该子文件的第几个数据开始读取</param>
        /// <param name="iCount">读取数据个数，实际读出的数据可能没有请求的这么多（不要小于统计块的大小）</param>
        /// <param name="lstPos">输出的DATAPOS组成的List，可以为null</param>
        /// <param name="lstYData">输出的Y轴数据List</param>
        /// <param name="lstXData">输出的X轴数据List</param>
        /// <param name="lstZData">输出的Z轴数据List</param>
        /// <returns>统计数据(统计数据以统计块为单位)</returns>
        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount,
             out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            ZalneBex.AlgoUtil.ReadStatDataFromFileHandler peadStatFunc = null;
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }

            // The delegate routes AlgoUtil's reads back through this class's override of
            // ReadStatDataFromFile, so the real-time check and the block mapping apply there too.
            peadStatFunc = new ZalneBex.AlgoUtil.ReadStatDataFromFileHandler(this.ReadStatDataFromFile);
            iCount = ZalneBex.AlgoUtil.ReadStatDataFromFileEx(peadStatFunc, m_DataOperator, nInstantIndex
                , iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            peadStatFunc = null;
            return iCount;
        }

        /// <summary>
        /// 从数据文件中读取统计数据(统计数据以统计块为单位)
        /// </summary>
        /// <param name="nInstantIndex">实例索引(对于Sweep数据有用,其它情况传入0即可)</param>
        /// <param name="iStart">起始索引，即从该子文件的第几个数据开始读取</param>
        /// <param name="iCount">读取数据个数，实际读出的数据可能没有请求的这么多（不要小于统计块的大小）</param>
        /// <param name="lstYData">输出的统计(如平均值、最值、均方根值)Y轴数据列表,有最小值列表,平均值列表,最大值列表,均方根值列表</param>
        /// <param name="lstXData">输出的X轴数据</param>
        /// <param name="lstZData">输出的位置Z轴数据</param>
        /// <returns>实际输出的数据个数</returns>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData,
                                                    out float[] lstXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                //显示的时候,都用原始数据计算,保存的时候再算统计数据  分析中，都用统计数据
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }
            int blockSize = GetStatAttri().m_StatAlgParam.GetBlockSize(); //统计块个数
            long tStart = GetStatFileStartIndex(iStart, blockSize, 0);
            long tCount;
            int blockNum = 0;
            // blockNum is 0, the same value that GetReadStatDataCount and CalXData pass, so all
            // three arrive at the same block count for a given range.
            tCount = GetStatFileDataCount(iStart, iCount, blockSize, blockNum);
            // tCount is replaced by the count actually read, which can be smaller than requested,
            // and the X data is sized from that count.
            tCount = ZalneBex.AlgoUtil.ReadStatDataFromFile(m_DataOperator, 2, tStart, tCount, out lstYData, out lstzdata);
            // Because lstXData is null, GetXData always allocates a fresh array of exactly tCount
            // entries.
            lstXData = null;
            GetXData((int)tStart, (int)tCount, GetStatAttri().m_StatAlgParam.GetBlockSize(), GetSampleFreq(), ref lstXData);
            return tCount;
        }

        /// <summary>
        /// 取得要读取的统计数据个数
        /// </summary>
        /// <param name="instantIndex">实例索引</param>
        /// <param name="start">起始索引</param>
        /// <param name="count">读取数据个数</param>
        /// <returns>统计数据个数</returns>
        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            int blockSize = GetStatAttri().m_StatAlgParam.GetBlockSize();
            // Gives callers the block count that ReadStatDataFromFile will request, so they can
            // size buffers before reading.
            return GetStatFileDataCount(start, count, blockSize, 0);
        }

        /// <summary>
        /// 根据索引号和读取个数计算X轴数据
        /// </summary>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            int blockSize = GetStatAttri().m_StatAlgParam.GetBlockSize(); //统计块个数
            long tStart = GetStatFileStartIndex(iStart, blockSize, 0);
            long tCount;
            tCount = GetStatFileDataCount(iStart, nCount, blockSize, 0);
            // Unlike the read path, this fills the caller's array and reuses it when it is long
            // enough.
            return GetXData(tStart, (int)tCount, GetStatAttri().m_StatAlgParam.GetBlockSize(), GetSampleFreq(), ref lstXData);
        }

        /// <summary>
        /// 根据索引号和读取Count值计算出时间轴数据
        /// </summary>
        /// <param name="nIndex">开始计算索引号</param>
        /// <param name="nReadCount">读取的个数</param>
        /// <param name="nBlockSize">统计块大小</param>
        /// <param name="fltSampleFreq">通道参数-》硬件信息-》采样频率</param>
        /// <param name="lstXData">X轴数据(时间)</param>
        /// <returns>计算出时间轴数据的个数</returns>
        public static int GetXData(long nIndex, int nReadCount, int nBlockSize, Single fltSampleFreq, ref float[] lstXData)
        {
            //通过起始Index和原始数据（测量点）个数的采样频率，得到起始Index和终止Index
            double dblDisTime = 1.0f / fltSampleFreq; //单位：s
            int i = 0;
            // A buffer that is already long enough is reused as is, so entries past nReadCount
            // keep their old values.
            if (lstXData == null || lstXData.Length < nReadCount)
            {
                lstXData = new float[nReadCount];
            }
            for (i = 0; i < nReadCount; i++)
            {
                // Each time is the end of its block, (nIndex + i + 1) * nBlockSize /
                // fltSampleFreq. With nIndex 2, nBlockSize 100 and 1000 Hz, the first value is
                // 2*100*0.001 + 100*0.001 = 0.3 s and the next is 0.4 s.
                lstXData[i] = (float)((nIndex + i) * nBlockSize * dblDisTime + nBlockSize * dblDisTime);
            }
            return nReadCount;
        }
    }
}
