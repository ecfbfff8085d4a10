/*
 * Reads the newest samples of a live signal, either raw series values from its buffer or the
 * latest statistic points.
 */
using System.Collections.Generic;
using Algorithm;

namespace ViewControl
{
    public class RealTimeSerial : LineData
    {
        public RealTimeSerial(Signal signal) : base(signal)
        {
        }
        public override void GetData(int dataCount, out float[] yData, out float[] xData)
        {
            yData = null;
            xData = null;
            long bufferNewPos = m_Signal.GetSerialBufferEndPos();
            // An empty buffer leaves both outputs null.
            if (bufferNewPos <= 0)
                return;
            long nextPos = 0;
            // Takes the last dataCount samples. An end of 1000 with a count of 1 starts at 999; an
            // end of 3 with a count of 10 starts at 0 and reads 3.
            if (bufferNewPos >= dataCount)
                nextPos = bufferNewPos - dataCount;
            else
            {
                nextPos = 0;
                dataCount = (int)bufferNewPos;
            }
            m_Signal.ReadSerialDataFromBuffer(0, nextPos, dataCount, ref m_YData, ref m_XData, true);
            yData = m_YData;
            xData = m_XData;
        }
    }
    public class RealTimeStat : LineData
    {
        public RealTimeStat(Signal signal) : base(signal)
        {
        }
        public override void GetData(int dataCount, out float[] yData, out float[] xData)
        {
            yData = null;
            xData = null;
            // The buffers are emptied first, so when no statistics come back the outputs are null
            // and the old points are gone.
            Reset();
            List<STATDATA> lstData;
            m_Signal.GetLastStatData(dataCount, out lstData);
            if (null == lstData || lstData.Count==0)
                return;
            m_YData = new float[lstData.Count];
            m_XData = new float[lstData.Count];
            for (int i = 0; i < lstData.Count; i++)
            {
                m_XData[i] = (float)lstData[i].time;
                m_YData[i] = lstData[i].statValue;
            }
            yData = m_YData;
            xData = m_XData;
        }
    }




}
