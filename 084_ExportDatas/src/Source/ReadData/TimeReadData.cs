/*
 * Reads a span of one signal's samples for time-domain export, returning values and x positions as
 * double arrays plus the count read. ReadData picks the source by the signal's real-time flag:
 * real-time signals come from the live buffer as floats and are widened to double, others are read
 * from file straight into double arrays. Both paths store the count in the inherited readDataCount
 * and, when the export considers block data time, replace it with GetRangeData's result, which
 * works on the arrays by ref.
 */
using System;
using System.Collections.Generic;
using Algorithm;


namespace ExportDatas.Source.ReadData
{
    public class TimeReadData : ReadData
    {
        public TimeReadData(ExportParam exportParam)
        {
            m_ExportParam = exportParam;
        }

        public long ReadData(Signal signal, int nInstanceIndex, long nStartPos, long datacount, out double[] pYData,out double[] pXData)
        {
            if (signal.GetAttri().m_IsRealTime)
            {
               return ReadRealTimeData(signal, nInstanceIndex, nStartPos, datacount, out pYData, out pXData);
            }
            else
            {
               return ReadAfterTimeData(signal, nInstanceIndex, nStartPos, datacount, out pYData, out pXData);
            }
        }

        protected long ReadRealTimeData(Signal signal, int nInstanceIndex, long nStartPos, long datacount, out double[] pYData, out double[] pXData)
        {
            float[] yDataIn = null;
            float[] xDataIn = null;

            readDataCount = signal.ReadSerialDataFromBuffer(nInstanceIndex, nStartPos, datacount, ref yDataIn, ref xDataIn, true);

            // The float arrays are widened element by element, and the float references are
            // dropped right after.
            pYData = Array.ConvertAll(yDataIn, C => (double)C);
            pXData = Array.ConvertAll(xDataIn, C => (double)C);

            yDataIn = null;
            xDataIn = null;

            if (m_ExportParam.m_IsConsiderBlockDataTime)
            {
                readDataCount = GetRangeData(ref pYData, ref pXData);
            }

            return readDataCount;
        }

        protected long ReadAfterTimeData(Signal signal, int nInstanceIndex, long nStartPos, long datacount, out double[] pYData, out double[] pXData)
        {
            pYData = null;
            pXData = null;
            List<DATAPOS> datapos;

            // Only the first datacount samples that fit in an int are requested, since the count
            // is cast before the call.
            readDataCount = (int)signal.ReadSerialDataFromFileEx(nInstanceIndex, nStartPos, (int)datacount, out datapos, ref pYData, ref pXData, true);

            if (m_ExportParam.m_IsConsiderBlockDataTime)
            {
                readDataCount = GetRangeData(ref pYData, ref pXData);
            }
            
            return readDataCount;
        }
    }
}
