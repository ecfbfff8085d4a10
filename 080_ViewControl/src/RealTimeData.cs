/*
 * Live counterparts of the analysis data classes. Each GetData reads the newest data from the
 * signal's buffer instead of a file, and uses no time window or yellow line. RealTimeSerial takes
 * up to one sample-rate's worth of the latest samples, and RealTimeBlock takes the newest block.
 * RealTimeStat requests the last statistics entries and builds the arrays itself. LineControl
 * calls GetData on every data-changed event.
 */
using System.Collections.Generic;
using Algorithm;

namespace ViewControl
{
    public class RealTimeData : LineData 
    {
        protected Signal m_Signal;
        protected float m_SampleFreq;
          public RealTimeData(Signal signal)
          {
              m_Signal = signal;
              m_SampleFreq = signal.GetSampleFreq();
          }   
    }
    public class RealTimeSerial : RealTimeData
    {
          public RealTimeSerial(Signal signal)
              : base(signal)
          {

          }
        public override void GetData()
        {
            long allData = m_Signal.GetTotalDataCount();
            // With no data yet, the previous arrays are kept.
            if (allData <= 0L)
            {
                return;
            }
            long bufBeginIndex = 0L;
            long bufCount = 0L;
            // Takes the last m_SampleFreq samples, or all of them while fewer exist. Example: at
            // rate 1000 with 4500 samples it reads 1000 starting at 3500; with 300 samples it
            // reads 300 starting at 0.
            if (allData >= m_SampleFreq)
            {
                bufBeginIndex = (long)(allData - m_SampleFreq);
                bufCount = (long)m_SampleFreq;
            }
            else
            {
                bufBeginIndex = 0;
                bufCount = allData;
            }
            m_Signal.ReadSerialDataFromBuffer(0, bufBeginIndex, bufCount, ref m_YData, ref m_XData, true);
        }
    }
    public class RealTimeBlock : RealTimeData
    {
          public RealTimeBlock(Signal signal)
            : base(signal)
          {

          }
        public override void GetData()
        {
            long hasBlock = m_Signal.GetBlockCount();
            if (hasBlock <= 0L)
            {
                return;
            }
            // The newest block is count minus one, so a count of 1 gives index 0.
            int index = (int)(hasBlock - 1L);

            int maxEveShow = m_Signal.GetMaxScreenSize();
            m_Signal.ReadBlockDataFromBuffer(index, 0, maxEveShow, ref m_YData, ref m_XData);
        }
    }
    public class RealTimeStat : RealTimeData
    {
         public RealTimeStat(Signal signal)
            : base(signal)
         {

         }
        public override void GetData()
        {
            // Cleared first, so an empty result leaves an empty curve instead of the previous
            // points.
            Reset();
            List<STATDATA> statDatas;
            // Requests the last 10 entries; each entry's time becomes x and its statValue becomes
            // y.
            m_Signal.GetLastStatData(10, out statDatas);
            if (statDatas == null || statDatas.Count == 0)
            {
                return;
            }
            m_YData = new float[statDatas.Count];
            m_XData = new float[statDatas.Count];
            for (int i = 0; i < statDatas.Count; i++)
            {
                m_XData[i] = (float)statDatas[i].time;
                m_YData[i] = statDatas[i].statValue;
            }
            
        }
    }
}
