/*
 * Reads a range of stat data for one signal and returns its values and times as double arrays,
 * together with the count read. Real-time signals are read from the buffer by time, and other
 * signals are read from file by sample position. When m_IsConsiderBlockDataTime is set,
 * GetRangeData reworks both arrays and its count replaces the count read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ObdeVio;
using Algorithm;

namespace ExportDatas.Source.ReadData
{
    public class StatReadData : ReadData
    {
        public StatReadData(Algorithm.ExportParam exportParam)
        {
            m_ExportParam = exportParam;
        }

        #region IReadData 成员

        public Int64 ReadData(Algorithm.Signal signal, int nInstanceIndex, Int64 nStartPos, Int64 datacount, out double[] pYData, out double[] pXData)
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

        #endregion

        protected long ReadRealTimeData(Algorithm.Signal signal, int nInstanceIndex, Int64 nStartPos, Int64 datacount, out double[] pYData, out double[] pXData)
        {
            List<float[]> valueTime;
            float[] dataBuffer = null;
            float[] timeSripe = null;
            // Sample positions become seconds by dividing by the rate, so a start of 200 and a
            // count of 50 at 100 Hz read from 2.0 s to 2.5 s.
            double dEnd = (nStartPos + datacount) / signal.GetSampleFreq();
            double dStart = nStartPos / signal.GetSampleFreq();
            readDataCount = signal.ReadStatDataFromBuffer(
                nInstanceIndex,
                (float)dStart,
                (float)dEnd,
                out dataBuffer,
                out timeSripe,
                out valueTime);
            valueTime = null;

            // The float buffers are widened to double for the caller, and the value-time list from
            // the read is not used.
            pYData = Array.ConvertAll<float, double>(dataBuffer, delegate(float C) { return C; });

            pXData = Array.ConvertAll<float, double>(timeSripe, delegate(float C) { return C; });

            dataBuffer = null;
            timeSripe = null;

            if (m_ExportParam.m_IsConsiderBlockDataTime)
            {
                readDataCount = GetRangeData(ref pYData, ref pXData);
            }

            return readDataCount;
        }

        protected long ReadAfterTimeData(Algorithm.Signal signal, int nInstanceIndex, Int64 nStartPos, Int64 datacount, out double[] pYData, out double[] pXData)
        {
            List<DATAPOS> valueTime;
            List<float[]> arrData, arrTime;
            List<List<float[]>> DateTimeStrip; // 根据中间有无数据，分成几段，每段里进一步分成几块区域 

            // The file read takes the sample position and count directly, and ArrayListToArray
            // then joins the returned blocks into the two output arrays using readDataCount.
            readDataCount = (int)signal.ReadStatDataFromFileEx( nInstanceIndex, nStartPos, datacount, out valueTime, out arrData, out arrTime, out DateTimeStrip);

            ArrayListToArray(valueTime, arrData, arrTime, readDataCount, out pYData, out pXData);
            if (m_ExportParam.m_IsConsiderBlockDataTime)
            {
                readDataCount = GetRangeData(ref pYData, ref pXData);
            }
            return readDataCount;
        }
        
    }
}
