/*
 * Defines a non-steady-state harmonic signal whose stored data are read as statistics, each
 * covering one analysis block. Sample positions and counts are therefore divided by the block size
 * before reading. Non-real-time single reads go through a shared utility, and the multi-file read
 * hands that utility a delegate to this class's single read. CalXData builds the X axis in seconds
 * from the sample frequency, block size and overlap. Overlap comes from the base class for
 * time-series sources and from the stored parameter otherwise. Real-time signals fall back to the
 * base implementations throughout.
 */
using System.Collections.Generic;
using TalveDor;
using AnalysisInterface;

namespace Algorithm
{
    /// <summary>
    /// 非稳态谐波
    /// </summary>
    class DistortionSignal : Signal
    {
        /// <summary>
        /// 得到非稳态谐波信号属性
        /// </summary>
        /// <returns></returns>
        public DistortionAttri GetDistortionAttri()
        {
            DistortionAttri cDistortionAttri = (DistortionAttri)m_SignalAttri;
            return cDistortionAttri;
        }

        /// <summary>
        /// 得到非稳态谐波信号头
        /// </summary>
        /// <returns></returns>
        public DistortionHeader GetDistortionHeader()
        {
            DistortionHeader cDistortionHeader = (DistortionHeader)m_Header;
            return cDistortionHeader;
        }

        /// <summary>
        /// 获取叠加率
        /// </summary>
        /// <returns></returns>
        public override int GetOverlap()
        {
            int nOverlap;

            DistortionAttri cDistortionAttri = GetDistortionAttri();

            // A flag of exactly 1 marks a time-series source; any other value uses the overlap
            // percentage stored in the distortion parameters.
            if (cDistortionAttri.m_param.isSourceSignalTimeSerial == 1)
            {
                nOverlap = base.GetOverlap();
            }
            else
            {
                nOverlap = cDistortionAttri.m_param.m_nOverlap;
            }

            return nOverlap;
        }

        /// <summary>
        /// 获取统计时间单位
        /// </summary>
        /// <returns></returns>
        public override string GetXUnit()
        {
            string strUnit;

            strUnit = "s";
           

            return strUnit;
        }
        /// <summary>
        /// 从文件中读取统计数据
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <param name="lstYData"></param>
        /// <param name="lstXData"></param>
        /// <param name="lstzdata"></param>
        /// <returns></returns>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount,
            out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            long nStart = 0;
            long nCount = 0;
            int nBlockSize = 0;
            long nBlockSizeCount = 0;//统计次数

            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }

            // Worked example: with block size 1024, iStart 2048 and iCount 5000, nStart is 2 and
            // nBlockSizeCount is 4. Integer division drops the partial block, and a block size of
            // zero throws DivideByZeroException.
            nBlockSize = m_SignalAttri.m_AnalysisBlockSize;
            // 需要计算的统计次数
            nBlockSizeCount = iCount / nBlockSize;
            // 需要计算的开始统计点
            nStart = iStart / nBlockSize;

            // 计算Y轴，指定要计算的统计次数和统计区间

            nCount = ZalneBex.AlgoUtil.ReadStatDataFromFile(
                m_DataOperator, // 数据读接口
                0, // 指定通道通道层数
                nStart, // 要读取的开始点
                nBlockSizeCount, // 要读取的统计次数
                out lstYData, // 读出来的数据放在这个列表里
                out lstzdata);  // 读出来的数据放在这个列表里

            // 计算X轴
            lstXData = null;
            // lstXData was set to null, so CalXData allocates a fresh array sized to the count
            // actually read, indexed from statistic nStart.
            CalXData(nStart, nCount, ref lstXData);

            return nCount;
        }

        /// <summary>
        /// 计算读取数据统计数
        /// </summary>
        /// <param name="instantIndex"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            // Uses the same integer division as ReadStatDataFromFile, so the count matches what
            // that method requests, e.g. 5000 samples with block 1024 gives 4.
            int nBlockSize = m_SignalAttri.m_AnalysisBlockSize;
            // 需要计算的统计次数
            return (count / nBlockSize);
        }

        /// <summary>
        /// 读取多文件状态数据，从文件中读取统计事件
        /// </summary>
        /// <param name="nInstantIndex">瞬时值通道索引</param>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <param name="lstPos"></param>
        /// <param name="lstYData"></param>
        /// <param name="lstXData"></param>
        /// <param name="lstZData"></param>
        /// <returns></returns>
        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos,
            out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            ZalneBex.AlgoUtil.ReadStatDataFromFileHandler pHandler = null;

            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }

            // The delegate lets the utility call back into this class's ReadStatDataFromFile, so
            // reads made through the handler use the block-based indexing above rather than the
            // base read.
            pHandler = new ZalneBex.AlgoUtil.ReadStatDataFromFileHandler(this.ReadStatDataFromFile);
            iCount = ZalneBex.AlgoUtil.ReadStatDataFromFileEx(
                        pHandler,
                        m_DataOperator,
                        nInstantIndex, iStart, iCount,
                        out lstPos, out lstYData, out lstXData, out lstZData);
            pHandler = null;
            return iCount;
        }

        /// <summary>
        /// 计算X轴
        /// </summary>
        /// <param name="iStart"></param>
        /// <param name="nCount"></param>
        /// <param name="lstXData"></param>
        /// <returns></returns>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            float fXStart;
            float fXStep;
            long i;

            // The first statistic is placed one block length after zero. The step is block size
            // times (100 minus overlap) divided by 100, computed in integer arithmetic before the
            // division by sample frequency. For example, block 1024 with overlap 50 gives 512,
            // which is 0.5 s at 1024 Hz.
            fXStart = this.m_SignalAttri.m_AnalysisBlockSize / GetSampleFreq();
            fXStep = this.m_SignalAttri.m_AnalysisBlockSize * (100 - GetOverlap()) / 100 / GetSampleFreq();

            // The caller's array is reused when it is long enough; otherwise it is replaced by one
            // of exactly nCount entries. Entries beyond nCount in a reused array are left
            // untouched.
            if (lstXData==null || lstXData.Length < nCount)
            {
                lstXData = new float[nCount];
            }

            for (i = 0; i < nCount; i++)
            {
                // Each entry uses its absolute statistic index iStart + i. With start 1 s, step
                // 0.5 s and iStart 2, entry 0 is 2 s and entry 1 is 2.5 s.
                lstXData[i] = fXStart + (iStart + i) * fXStep;
            }

            return nCount;// 计算有多少次统计
        }
    }
}
