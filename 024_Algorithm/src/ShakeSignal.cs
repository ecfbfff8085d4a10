/*
 * Defines two stored result signals for the shake analysis: one typed as the comprehensive value
 * and one as the feeling value, whose code is otherwise the same. Outside real-time mode, each
 * keeps one value per analysis block. A requested sample range is mapped to the block range that
 * covers it, the values are read through AlgoUtil from the data operator, and each entry's x value
 * is the end time of its block in seconds. In real-time mode both read methods defer to the base
 * Signal.
 */
using ObdeVio;
using System.Collections.Generic;


namespace Algorithm
{
    class ShakeComprehensiveSignal : Signal
    {
        public ShakeComprehensiveSignal()
        {
            // The header's signal type is copied from the attributes, so both carry the same type
            // code.
            m_SignalAttri = new SignalAttri();
            m_Header = new SignalHeader();
            m_SignalAttri.m_SignalType = (int)SignalType.SIGNAL_Sickness_Comprehensive;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }

            //source analysisBlockSize
            int analysisBlockSize = m_SignalAttri.m_AnalysisBlockSize;
            // Maps samples to blocks, rounding the end up. With a block size of 1024, iStart 1000
            // and iCount 100, iStart1 is 0 and the end 1100 gives 1 - 0 = 1. Since 1100 % 1024 is
            // 76, the partial block adds one, giving blocks 0 and 1. A block size of zero throws
            // DivideByZeroException.
            long iStart1 = iStart / analysisBlockSize;
            long iCount1 = (iStart + iCount) / analysisBlockSize - iStart1;
            if ((iStart + iCount) % analysisBlockSize != 0)
            {
                iCount1++;
            }

            //用通用的方法
            iCount1 = ZalneBex.AlgoUtil.ReadStatDataFromFile(m_DataOperator, 0, iStart1, iCount1, out lstYData, out lstzdata);

            // The x values are computed for the block range just read, not for the original sample
            // range.
            lstXData = null;
            CalXData(iStart1, iCount1, ref lstXData);
            return iCount1;
        }

        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            //source analysisBlockSize
            int analysisBlockSize = m_SignalAttri.m_AnalysisBlockSize;
            // Uses the same sample-to-block mapping that ReadStatDataFromFile applies before
            // reading, without touching the file.
            long iStart1 = start / analysisBlockSize;
            long iCount1 = (start + count) / analysisBlockSize - iStart1;
            if ((start + count) % analysisBlockSize != 0)
            {
                iCount1++;
            }

            return iCount1;
        }

        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }

            //用通用的方法
            ZalneBex.AlgoUtil.ReadStatDataFromFileHandler ReadStatDataFromFileDelegate = new ZalneBex.AlgoUtil.ReadStatDataFromFileHandler(ReadStatDataFromFile);
            // The handler wraps this class's own ReadStatDataFromFile, so the extended read also
            // goes through the block mapping above.
            iCount = ZalneBex.AlgoUtil.ReadStatDataFromFileEx(ReadStatDataFromFileDelegate, m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            ReadStatDataFromFileDelegate = null;
            return iCount;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            float delta = m_SignalAttri.m_AnalysisBlockSize / GetSampleFreq();
            // Entry F gets (iStart + F + 1) * delta, the end of its block. With a block size equal
            // to the sample rate, delta is 1, so for iStart 5 the first x is 6 s.
            return ZalneBex.AlgoUtil.CalXData(null, iStart, nCount, ref lstXData, F => (iStart + F + 1) * delta);
        }
    }

    /// <summary>
    /// Same as ShakeComprehensiveSignal except for the signal type; the member order differs but
    /// each method body matches.
    /// </summary>
    class ShakeFeelingSignal : Signal
    {
        public ShakeFeelingSignal()
        {
            m_SignalAttri = new SignalAttri();
            m_Header = new SignalHeader();
            m_SignalAttri.m_SignalType = (int)SignalType.SIGNAL_Sickness_Feeling;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }

            //source analysisBlockSize
            int analysisBlockSize = m_SignalAttri.m_AnalysisBlockSize;
            // Same sample-to-block mapping as in ShakeComprehensiveSignal.ReadStatDataFromFile.
            long iStart1 = iStart / analysisBlockSize;
            long iCount1 = (iStart + iCount) / analysisBlockSize - iStart1;
            if ((iStart + iCount) % analysisBlockSize != 0)
            {
                iCount1++;
            }

            //用通用的方法
            iCount1 = ZalneBex.AlgoUtil.ReadStatDataFromFile(m_DataOperator, 0, iStart1, iCount1, out lstYData, out lstzdata);

            lstXData = null;
            CalXData(iStart1, iCount1, ref lstXData);
            return iCount1;
        }

        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }

            //用通用的方法
            ZalneBex.AlgoUtil.ReadStatDataFromFileHandler ReadStatDataFromFileDelegate = new ZalneBex.AlgoUtil.ReadStatDataFromFileHandler(ReadStatDataFromFile);
            iCount = ZalneBex.AlgoUtil.ReadStatDataFromFileEx(ReadStatDataFromFileDelegate, m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            ReadStatDataFromFileDelegate = null;
            return iCount;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            // Block length in seconds; x values mark block ends, as in ShakeComprehensiveSignal.
            float delta = m_SignalAttri.m_AnalysisBlockSize / GetSampleFreq();
            return ZalneBex.AlgoUtil.CalXData(null, iStart, nCount, ref lstXData, F => (iStart + F + 1) * delta);
        }

        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            //source analysisBlockSize
            int analysisBlockSize = m_SignalAttri.m_AnalysisBlockSize;
            long iStart1 = start / analysisBlockSize;
            long iCount1 = (start + count) / analysisBlockSize - iStart1;
            if ((start + count) % analysisBlockSize != 0)
            {
                iCount1++;
            }

            return iCount1;
        }
    }
}
