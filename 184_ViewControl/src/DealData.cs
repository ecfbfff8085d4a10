/*
 * Reads signal values at a sample position, either the single value at one position or the mean
 * over a time window, for time-series and statistical signals. The abstract base keeps the signal
 * and caches its sample frequency. AnalysisDealData turns a stored yellow-line position into a
 * sample index through that frequency and hands the work to the static helpers. WpfRecord also
 * calls those helpers directly to recompute saved values.
 */
using System.Collections.Generic;
using System.Linq;

using Algorithm;
using Display;
using ObdeVio;

namespace ViewControl
{
    public abstract class DealData
    {
        protected Signal m_Signal;
        /// <summary>
        /// Cached once at construction; subclasses multiply a position by it to get a sample index.
        /// </summary>
        protected float m_SampleFreq;
        protected float[] m_YData;
        protected float[] m_XData;

        public abstract bool GetCurrentPosValue(out float val, out long pos);

        public abstract bool GetAveValue(long startPos, float dataTakenInterval, out float val);
       
        public DealData(Signal signal)
        {
            m_Signal = signal;
            m_SampleFreq = signal.GetSampleFreq();

            m_YData = new float[1];
            m_XData = new float[1];
        }

        /// <summary>
        /// Always reads channel 0. It returns false and leaves val untouched when the signal is
        /// neither time-serial nor statistical or the read yields nothing, which is why val is ref
        /// and the caller's default survives.
        /// </summary>
        public static bool GetPosValue(Signal signal, long pos, ref float val)
        {
            int chIndex = 0;

            bool isSucc = false;
            if (signal.IsTimeSerial())
            {
                float[] x = null;
                float[] y = null;
                // Asks for exactly one sample; it counts as success only if exactly one comes
                // back, and the value taken is the first entry of the x array.
                long readLen = signal.ReadSerialDataFromFile(chIndex, pos, 1, ref x, ref y, false);
                if (readLen == 1)
                {
                    isSucc = true;
                    val = x[0];
                }
            }
            else if (signal.IsStatSerial())
            {
                    float[] dotPos;
                    float[] fmt;
                    List<float[]> extrSamp;
                    // Reads from pos with the signal's total count as the length and keeps only
                    // the first formatted value.
                    signal.ReadStatDataFromFile(chIndex, pos, signal.GetTotalDataCount(), out fmt, out dotPos, out extrSamp);
                    if (fmt != null && fmt.Length > 0)
                    {
                        isSucc = true;
                        val = fmt[0];
                    }
            }

            return isSucc;
        }

        public static bool GetAveValue(Signal signal, long startPos, float dataTakenInterval, ref float val)
        {
            // The window length in samples is the interval times the sample rate, truncated; for
            // example 1.5 × 200 Hz gives 300 samples.
            long readCount = (long)(dataTakenInterval * signal.GetSampleFreq());
        
            bool isSucc = false;
            if (signal.IsTimeSerial())
            {                
                long totalCount = signal.GetTotalDataCount();
                // Clamps the window to the end of the data; with 1000 samples, start 950 and count
                // 100 it reads 50. A start at or past the end gives a count of zero or less, so
                // nothing is read.
                if (startPos + readCount > totalCount)
                {
                    readCount = totalCount - startPos;
                }

                if (readCount > 0)
                {
                    float[] x = null;
                    float[] y = null;
                    long readLen = signal.ReadSerialDataFromFile(0, startPos, readCount, ref x, ref y, false);


                    if (readLen > 0)
                    {
                        isSucc = true;
                        val = x.Average();
                    }
                }
            }
            else if (signal.IsStatSerial())
            {
                
                    float[] dotPos;
                    float[] fmt;
                    List<float[]> extrSamp;
                    // This branch averages every formatted value returned for the requested count.
                    signal.ReadStatDataFromFile(0,startPos, readCount, out fmt, out dotPos, out extrSamp);
                    if (fmt != null && fmt.Length > 0)
                    {
                        isSucc = true;
                        val = fmt.Average();
                    }
                
            }

            return isSucc;
        }
    }

    class AnalysisDealData : DealData
    {
        private int m_InstantIndex;
        private double m_YellowLinePos;
        public AnalysisDealData(Signal signal)
            : base(signal)
        {
        }

        /// <summary>
        /// Must be called before GetCurrentPosValue; otherwise the position is 0 and the first
        /// sample is read.
        /// </summary>
        public void SetPos(int instantIndex,double yellowLinePos)
        {
            m_InstantIndex = instantIndex;
            m_YellowLinePos = yellowLinePos;
        }

        public override bool GetCurrentPosValue(out float val, out long pos)
        {
            // Out parameters must be assigned, and the helper writes val only on success, so a
            // failed read reports 0.
            val = 0;
            //获取从瞬时点所在的位置
            pos = (long)(m_SampleFreq * m_YellowLinePos);

            bool isSucc = DealData.GetPosValue(m_Signal, pos, ref val);      

            return isSucc;
        }

        public override bool GetAveValue(long startPos, float dataTakenInterval, out float val)
        {
            val = 0;
            bool isSucc = DealData.GetAveValue(m_Signal, startPos, dataTakenInterval, ref val);

            return isSucc;
        }
    }
}
