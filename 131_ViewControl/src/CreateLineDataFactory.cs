/*
 * Chooses the LineData subtype for a signal with two tests: first real-time or not, then time
 * series or statistic series. Only the two analysis types receive instantIndex and yellowLineTime.
 * The method returns null for a null signal, and also when the signal is neither a time series nor
 * a statistic series.
 */
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 提供创建LineData方法
    /// </summary>
    class CreateLineDataFactory
    {
        /// <summary>
        /// 创建LineData方法
        /// </summary>
        public static LineData CreateLineData(Signal signal, int instantIndex, double yellowLineTime)
        {
            if (signal == null)
            {
                return null;
            }
            // Stays null when neither the time-series test nor the statistic-series test passes,
            // so callers must handle null even for a non-null signal.
            LineData lineData = null;

            if (signal.IsRealTime())
            {
                if (signal.IsTimeSerial())
                {
                    lineData = new RealTimeSerial(signal);
                }
                else if (signal.IsStatSerial())
                {
                    lineData = new RealTimeStat(signal);
                }
            }
            else
            {
                if (signal.IsTimeSerial())
                {
                    lineData = new AnalysisSerial(signal, instantIndex, yellowLineTime);
                }
                else if (signal.IsStatSerial())
                {
                    lineData = new AnalysisStat(signal, instantIndex, yellowLineTime);
                }
            }
            return lineData;
        }
    }
}
