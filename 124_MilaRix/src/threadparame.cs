/*
 * Holds the arguments for worker threads that process an IValrolorFile. One type carries a list of
 * signals and the other a list of time values, and each carries a progress item. Each constructor
 * stores the references exactly as given, without copying the lists.
 */
namespace MilaRix
{
    using System.Collections.Generic;

    using Algorithm;

    internal class DataFileThreadParam
    {
        public IValrolorFile m_ValrolorFile;
        public List<Signal> m_lstSignal;
        public PercentItem m_WpfPercent;

        /// <summary>
        /// No argument is checked for null.
        /// </summary>
        public DataFileThreadParam(IValrolorFile iValrolorFile, List<Signal> lstSignal, PercentItem wpfPercent)
        {
            this.m_ValrolorFile = iValrolorFile;
            this.m_lstSignal = lstSignal;
            this.m_WpfPercent = wpfPercent;
        }
    }

    internal class TimeFileThreadParam
    {
        public IValrolorFile m_ValrolorFile;
        public List<TimeValue> m_lstTimeValue;
        public PercentItem m_WpfPercent;

        public TimeFileThreadParam(IValrolorFile iValrolorFile, List<TimeValue> lstTimeValue, PercentItem wpfPercent)
        {
            this.m_ValrolorFile = iValrolorFile;
            this.m_lstTimeValue = lstTimeValue;
            this.m_WpfPercent = wpfPercent;
        }
    }
}
