/*
 * Supplies signal samples for display. LineData keeps the signal, its sample rate (read once at
 * construction) and buffers that the GetData implementations fill and hand back. The analysis
 * variants read from file at a start position given by the yellow line time, which SetTimeArea can
 * move. They return their own buffers, not copies.
 */
using Algorithm;

namespace ViewControl
{
    public abstract class LineData
    {
        protected float[] m_YData;
        protected float[] m_XData;
        protected Signal m_Signal;
        protected float m_SampleFreq;

        public abstract void GetData(int dataCount, out float[] yData, out float[] xData);

        /// <summary>
        /// Reset gives both buffers empty arrays, so they are not null before the first read.
        /// </summary>
        public LineData(Signal signal)
        {
            this.m_Signal = signal;
            m_SampleFreq = signal.GetSampleFreq();
            Reset();
        }

        public void Reset()
        {
            m_YData = new float[0];
            m_XData = new float[0];
        }


    }
    public abstract class AnalysisData : LineData
    {
        protected int m_InstantIndex;
        protected double m_YellowLineTime;

        public AnalysisData(Signal signal, int instantIndex, double yellowLineTime) : base(signal)
        {
            m_InstantIndex = instantIndex;
            m_YellowLineTime = yellowLineTime;
        }

        public void SetTimeArea(int instantIndex, double yellowLineTime)
        {
            m_InstantIndex = instantIndex;
            m_YellowLineTime = yellowLineTime;
        }
    }
    public class AnalysisSerial : AnalysisData
    {
        public AnalysisSerial(Signal signal, int instantIndex, double yellowLineTime) : base(signal, instantIndex, yellowLineTime)
        {
        }
        public override void GetData(int dataCount, out float[] yData, out float[] xData)
        {
            // The time in seconds becomes a sample index and is truncated: 2.5 s at 1000 Hz starts
            // at sample 2500, and 0.0015 s at 1000 Hz starts at sample 1.
            long beginTime = (long)(m_YellowLineTime * m_SampleFreq);
            m_Signal.ReadSerialDataFromFile(m_InstantIndex, beginTime, dataCount, ref m_YData, ref m_XData, true);
            yData = m_YData;
            xData = m_XData;
        }
    }
    public class AnalysisStat : AnalysisData
    {
        public AnalysisStat(Signal signal, int instantIndex, double yellowLineTime) : base(signal, instantIndex, yellowLineTime)
        {
        }
        public override void GetData(int dataCount, out float[] yData, out float[] xData)
        {
            System.Collections.Generic.List<float[]> lstHFData;
            long beginTime = (long)(m_YellowLineTime * m_SampleFreq);
            // Only the x and y arrays are kept; the extra list filled by the read is discarded.
            m_Signal.ReadStatDataFromFile(m_InstantIndex, beginTime, dataCount, out m_YData, out m_XData, out lstHFData);
            yData = m_YData;
            xData = m_XData;
        }
    }

}
