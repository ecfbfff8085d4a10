/*
 * Holds a curve's x/y arrays and, for file-backed signals, re-reads them from the signal's
 * recorded data. LineData on its own keeps whatever arrays are assigned, because its GetData does
 * nothing. AnalysisData records an instant index and start/end times from SetTimeArea, and a block
 * index from SetYellowLinePos; each subclass turns that state into one read call. Callers set the
 * window before the yellow line, because the block lookup uses the stored instant index, and call
 * GetData last.
 */
using System.Collections.Generic;
using Algorithm;

namespace ViewControl
{
    public class LineData
    {
        public float[] m_YData ;
        public float[] m_XData ;
        public virtual void GetData()
        {

        }

        public void Reset()
        {
            m_YData = new float[0];
            m_XData = new float[0];
        }
    }
    public class AnalysisData : LineData
    {
        protected Signal m_Signal;
        protected float m_SampleFreq;
        protected int m_IndexIndex;
        protected int m_BlockIndex;
        protected float m_StartTime;
        protected float m_EndTime;
        public AnalysisData(Signal signal)
        {
            m_Signal = signal;
            // The sample rate is captured once here and later turns times into sample indices.
            m_SampleFreq = signal.GetSampleFreq();
        }

        public void SetTimeArea(int instantIndex, float startTime, float endTime)
        {
            m_IndexIndex = instantIndex;
            m_StartTime = startTime;
            m_EndTime = endTime;
        }
        public void SetYellowLinePos(float yellowTime)
        {
            // Depends on m_IndexIndex from an earlier SetTimeArea; until then that index is 0.
            m_BlockIndex = m_Signal.GetBlockDataIndex(m_IndexIndex, yellowTime);
        }
    }
    public class AnalysisSerial : AnalysisData
    {
        public AnalysisSerial(Signal signal)
            : base(signal)
        {

        }
        public override void GetData()
        {
            //get the file content
            long fileBeginIndex = (long)(m_StartTime * m_SampleFreq);
            // Times are truncated to whole sample indices. Example: 0.25 to 1.0 at a rate of 800
            // reads 600 samples starting at 200.
            long fileEndIndex = (long)(m_EndTime * m_SampleFreq);

            m_Signal.ReadSerialDataFromFile(m_IndexIndex, fileBeginIndex, fileEndIndex - fileBeginIndex,
                ref m_YData, ref m_XData, true);
        }
    }
    public class AnalysisBlock : AnalysisData
    {
        public AnalysisBlock(Signal signal)
            : base(signal)
        {

        }
        public override void GetData()
        {
            // Reads one block at m_BlockIndex, from offset 0 up to the signal's screen-size limit;
            // the time window is not used.
            int maxEveShow = m_Signal.GetMaxScreenSize();
            m_Signal.ReadBlockDataFromFile(m_BlockIndex, 0, maxEveShow, ref m_YData, ref m_XData);
        }
    }
    public class AnalysisStat : AnalysisData
    {
        public AnalysisStat(Signal signal)
            : base(signal)
        {

        }
        public override void GetData()
        {
            List<float[]> lstYdatas = null;
            long fileBeginIndex = (long)(m_StartTime * m_SampleFreq);
            long fileEndIndex = (long)(m_EndTime * m_SampleFreq);
            m_Signal.ReadStatDataFromFile(m_IndexIndex, fileBeginIndex, fileEndIndex - fileBeginIndex,
                out m_YData, out m_XData, out lstYdatas);
        }
    }
}
