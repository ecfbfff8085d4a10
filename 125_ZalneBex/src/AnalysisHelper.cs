/*
 * Wraps a manual-reset event, created unsignaled, so Wait blocks a thread until another calls Set;
 * the event stays signaled until Reset re-arms it.
 */
using System.Threading;

namespace ZalneBex
{
    public class AnalysisHelper
    {
        protected ManualResetEvent m_Event; // control evaluate within and wait  
        public bool m_bNeedCal;

        public AnalysisHelper()
        {
            m_Event = new ManualResetEvent(false);
        }

        public void Reset()
        {
            m_Event.Reset();
        }

        public void Set()
        {
            m_Event.Set();
        }

        public void Wait()
        {
            m_Event.WaitOne();
        }
    }
}
