/*
 * Bundles a source signal, its time signal and the statistic signals computed from it.
 * ResetStatSignalsBuffer resets each statistic signal. OrderSignalData also collects BodeResult
 * entries and clears them in the same reset, so the results and the statistic buffers start empty
 * together.
 */
using System.Collections.Generic;

using Algorithm;
using ZalneBex;
namespace CommonReport.GalnoNia
{
    class SignalData
    {
        public Signal m_SourceSignal;
        public Signal m_TimeSignal;

        public List<StatSignal> m_lstStatSignal;

        public SignalData(Signal sourceSignal, Signal timeSignal, List<StatSignal> lstStat)
        {
            m_SourceSignal = sourceSignal;
            m_TimeSignal = timeSignal;
            m_lstStatSignal = lstStat;
        }

        // 重置掉buffer.
        public virtual void ResetStatSignalsBuffer()
        {
            foreach (Signal s in m_lstStatSignal)
            {
                s.Reset();
            }
        }
    }

    class OrderSignalData : SignalData
    {
        public List<BodeResult> m_lstResult;

        public OrderSignalData(Signal sourceSignal, Signal timeSignal, List<StatSignal> lstStat)
            : base(sourceSignal, timeSignal, lstStat)
        {
            m_lstResult = new List<BodeResult>();
        }
        public override void ResetStatSignalsBuffer()
        {
            base.ResetStatSignalsBuffer();

            // The null check matters only if a caller replaced the public list, since the
            // constructor always creates it.
            if (m_lstResult != null)
            {
                m_lstResult.Clear();
            }
        }
    }
}
