/*
 * Pairs a run record with the signals kept for that run.
 */
using System.Collections.Generic;
using Algorithm;

namespace MilaRix
{
    class RunItem
    {
        public List<Signal> m_lstSignal;//信号列表
        public RunInfo m_RunInfo;//运行记录信息

        public void ClearSignals()
        {
            m_lstSignal.Clear();
        }
    }
}
