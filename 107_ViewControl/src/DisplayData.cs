/*
 * Picks and drives a per-signal reader that fetches the newest value of a signal and its position
 * for display. DisplayDataFactory chooses the subclass from tests on the Signal: real-time signals
 * get an on-line reader over the live buffer, and other signals get an analysis reader that reads
 * from file at the preview's yellow-line position. Callers run CheckNewData to sample, then read
 * NewData and NewPos, which keep the last sampled pair until the next call. Analysis readers hold
 * a PreviewInfo that ChangePreviewInfo replaces, while on-line readers ignore it.
 */
using System.Collections.Generic;
using System.Linq;
using Algorithm;

namespace ViewControl
{
    class DisplayDataFactory
    {
        /// <summary>
        /// Real-time status is tested first, so a real-time signal never gets an analysis reader
        /// and info goes unused for it. Within each branch a time series wins over a stat series,
        /// and anything else falls to the block reader.
        /// </summary>
        public static DisplayData CreateDisplayData(Signal signal, PreviewInfo info)
        {
            DisplayData data = null;
            if (signal.IsRealTime())
            {
                if (signal.IsTimeSerial())
                {
                    data = new DisplayOnLineData_Serial(signal);
                }
                else if (signal.IsStatSerial())
                {
                    data = new DisplayOnLineData_Stat(signal);
                }
                else
                {
                    data = new DisplayOnLineData_Block(signal);
                }
            }
            else if (signal.IsTimeSerial())
            {
                data = new DisplayAnalysisData_Serial(signal, info);
            }
            else if (signal.IsStatSerial())
            {
                data = new DisplayAnalysisData_Stat(signal, info);
            }
            else
            {
                data = new DisplayAnalysisData_Block(signal, info);
            }

            return data;
        }
    }

    #region DisplayData
    public abstract class DisplayData
    {
        #region 字段
        protected Signal m_Signal;
        #endregion

        /// <summary>
        /// Cached result of the last CheckNewData; both stay 0 until the first call.
        /// </summary>
        private float m_NewData;
        private double m_NewPos;

        #region 属性
        public Signal Signal
        {
            get
            {
                return m_Signal;
            }
        }

        public float NewData
        {
            get
            {
                return m_NewData;
            }
        }

        public double NewPos
        {
            get
            {
                return m_NewPos;
            }
        }

        #endregion

        public DisplayData(Signal signal)
        {
            m_Signal = signal;
        }

        public virtual void Dispose()
        {

        }

        /// <summary>
        /// Does nothing here; only the analysis readers keep a PreviewInfo to replace.
        /// </summary>
        public virtual void ChangePreviewInfo(PreviewInfo previewInfo)
        {

        }

        /// <summary>
        /// Both cached fields are written by one subclass read, so NewData and NewPos always come
        /// from the same sample.
        /// </summary>
        public void CheckNewData()
        {
            m_NewData = GetNewData(out m_NewPos);
        }

        protected abstract float GetNewData(out double pos);
    }
    #endregion

    #region DisplayOnLineData_Serial
    class DisplayOnLineData_Serial : DisplayData
    {
        public DisplayOnLineData_Serial(Signal signal)
            : base(signal)
        {
        }

        /// <summary>
        /// Reads one value at the last filled slot of the live buffer: with an end position of 10
        /// it asks for 1 value starting at 9. An empty buffer or a read that returns no values
        /// leaves both value and position at 0.
        /// </summary>
        protected override float GetNewData(out double pos)
        {
            pos = 0;
            float fdata = 0;
            long buffEnd = m_Signal.GetSerialBufferEndPos();
            if(buffEnd > 0)
            {
                float[] fValues = null;
                float[] fRealTimeValues = null;
                long begin = buffEnd - 1;
                long iSize = m_Signal.ReadSerialDataFromBuffer(0, begin, 1, ref fValues, ref fRealTimeValues, false);
                if (iSize > 0)
                {
                    pos = begin;
                    fdata = fValues[0];
                }
            }

            return fdata;
        }
    }
    #endregion

    #region DisplayOnLineData_Stat
    class DisplayOnLineData_Stat : DisplayData
    {
        public DisplayOnLineData_Stat(Signal signal)
            : base(signal)
        {
        }

        /// <summary>
        /// Uses the most recent stat record as is, with its time as the position and its stat value
        /// as the value.
        /// </summary>
        protected override float GetNewData(out double pos)
        {
            STATDATA data = m_Signal.GetLastStatBuffer();
            pos = data.time;
            return data.statValue;
        }
    }
    #endregion

    #region DisplayOnLineData_Block
    class DisplayOnLineData_Block : DisplayData
    {
        public DisplayOnLineData_Block(Signal signal)
            : base(signal)
        {
        }

        /// <summary>
        /// Block signals yield no single value here, so both outputs are always 0.
        /// </summary>
        protected override float GetNewData(out double pos)
        {
            pos = 0;
            return 0;
        }
    }
    #endregion

    #region DisplayAnalysisData
    abstract class DisplayAnalysisData : DisplayData
    {
        protected PreviewInfo m_PreviewInfo;
        /// <summary>
        /// Holds the preview settings the analysis readers sample at; swapping it does not trigger
        /// a new read.
        /// </summary>
        public DisplayAnalysisData(Signal signal, PreviewInfo previewInfo)
            : base(signal)
        {
            m_PreviewInfo = previewInfo;
        }

        public override void ChangePreviewInfo(PreviewInfo previewInfo)
        {
            m_PreviewInfo = previewInfo;
        }
    }
    #endregion

    #region DisplayAnalysisData_Serial
    class DisplayAnalysisData_Serial : DisplayAnalysisData
    {
        public DisplayAnalysisData_Serial(Signal signal, PreviewInfo previewInfo)
            : base(signal, previewInfo)
        {
        }

        /// <summary>
        /// Turns the yellow-line position into a sample index by multiplying by the sample
        /// frequency and truncating, so 1.5 × 1000 gives 1500, then reads that one value from file.
        /// On a null or empty result both outputs stay 0; otherwise pos is the sample index, not a
        /// time.
        /// </summary>
        protected override float GetNewData(out double pos)
        {
            pos = 0;
            long iPos = (long)(m_PreviewInfo.YellowLinePos * m_Signal.GetSampleFreq());
            float newFValue = 0;
            float[] fValues = null;
            float[] fRealTimeValues = null;
            m_Signal.ReadSerialDataFromFile(0, iPos, 1, ref fValues, ref fRealTimeValues, false);
            if (fValues != null && fValues.Length > 0)
            {
                pos = iPos;
                newFValue = fValues[0];
            }

            return newFValue;
        }
    }
    #endregion

    #region DisplayAnalysisData_Stat
    class DisplayAnalysisData_Stat : DisplayAnalysisData
    {
        public DisplayAnalysisData_Stat(Signal signal, PreviewInfo previewInfo)
            : base(signal, previewInfo)
        {
        }

        protected override float GetNewData(out double pos)
        {
            pos = 0;
            float newFValue = 0;

            float freq = m_Signal.GetSampleFreq();
            // The range runs from the yellow line to the preview end, both scaled by the
            // frequency: with YellowLinePos 2, EndTime 5 and frequency 100, from is 200, end is
            // 500 and len is 300. Only the first returned stat value and its time are kept.
            long from = (long)(m_PreviewInfo.YellowLinePos * freq);
            long end = (long)(m_PreviewInfo.EndTime * freq);
            long len = end - from;

            float[] fStatValues;
            float[] fTimes;
            List<float[]> lstStateTimeValues;
            m_Signal.ReadStatDataFromFile(m_PreviewInfo.InstantIndex, from, len, out fStatValues, out fTimes, out lstStateTimeValues); 
            if (fStatValues != null && fStatValues.Length > 0)
            {
                pos = fTimes[0];
                newFValue = fStatValues[0];
            }

            return newFValue;
        }
    }
    #endregion

    #region DisplayAnalysisData_Block
    class DisplayAnalysisData_Block : DisplayAnalysisData
    {
        public DisplayAnalysisData_Block(Signal signal, PreviewInfo previewInfo)
            : base(signal, previewInfo)
        {
        }

        /// <summary>
        /// Like the on-line block reader, both outputs are always 0.
        /// </summary>
        protected override float GetNewData(out double pos)
        {
            pos = 0;
            return 0;
        }
    }
    #endregion
}
