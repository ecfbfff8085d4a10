/*
 * Builds a signal whose statistic is one long held in its CycleCounterAttri. The Set and Get
 * methods both go through GetCycleCounterAttri, so the cast assumes m_SignalAttri still holds that
 * type. When the signal is not real-time, both read methods skip the file and return that one
 * value, paired with a single X value computed from the requested range. When it is real-time,
 * they hand everything to the base signal. The count of stat data always reports 1 whatever range
 * is asked for.
 */
using System.Collections.Generic;
namespace Algorithm
{
    class CycleCounterSignal : Signal
    {
        public CycleCounterSignal()
        {
            m_SignalAttri = new CycleCounterAttri();
            m_Header = new SignalHeader();
            m_SignalAttri.m_SignalType = 138;
            // The header copies the type from the attribute so both describe the same signal type.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public override void InitMemoryBufferCount()
        {
            // One stat slot is enough, since this signal only ever holds a single statistic.
            m_DataBuffer.SetStatBufferSize(1);
        }

        public CycleCounterAttri GetCycleCounterAttri()
        {
            return (CycleCounterAttri)m_SignalAttri;
        }

        public void SetStatValue(long val)
        {
            GetCycleCounterAttri().m_nCycleCount = val;
        }

        public long GetStatValue()
        {
            return GetCycleCounterAttri().m_nCycleCount;
        }
        /// <summary>
        /// 从文件中读取统计值。如果只是同一个实例中读取，应该使用ReadStatData。 
        /// </summary>
        /// <param name="nInstantIndex">实例索引，起始值为0</param>
        /// <param name="iStart">读取在文件中的位置（最大到MAX_INT64，这样，文件最大可达8E大）</param>
        /// <param name="iCount">读取的数据个数</param>
        /// <param name="lstYData">读取的Y数据列表</param> 
        /// <param name="lstXData">读取的X数据列表</param> 
        /// <param name="lstzdata">读取的Z数据列表</param> 
        /// <returns>1</returns>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            lstYData = new float[1];
            lstYData[0] = GetStatValue();

            // lstYData has already been filled, but the real-time branch lets the base call assign
            // every out parameter again, replacing it.
            if (!m_SignalAttri.m_IsRealTime)
            {
                lstXData = new float[1];

                // X is the end of the requested range divided by the sample rate. For example,
                // iStart 1500, iCount 500 and a frequency of 1000 give (1500+500)/1000 = 2.
                lstXData[0] = (iStart + iCount) / GetSampleFreq();
            }
            else
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }
            // Z is handed back as an empty list rather than null in the non-real-time path.
            lstzdata = new List<float[]>();
            return 1;
        }

        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            lstPos = new List<DATAPOS>();
            // A single position entry records the requested start and count, matching the one Y
            // and X pair added below.
            lstPos.Add(new DATAPOS(){nPerDataCount = iCount, nTotalDataPos = iStart});
            lstYData = new List<float[]>();
            lstXData = new List<float[]>();

            if (!m_SignalAttri.m_IsRealTime)
            {
                lstYData.Add(new float[]{GetStatValue()});
                lstXData.Add(new float[]{(iStart + iCount) / GetSampleFreq()});
            }
            else
            {
                // The base call assigns lstPos, lstYData and lstXData again, so the lists created
                // above are thrown away in real-time mode.
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }
            lstZData = new List<List<float[]>>();
            return 1;
        }

        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            // This matches the single-element results of the non-real-time paths, whatever start
            // and count are passed.
            return 1;
        }
    }

}
