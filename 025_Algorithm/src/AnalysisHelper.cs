/*
 * Wraps a manual-reset event so one thread can block in Wait until another calls Set, and Reset
 * closes the gate again. It also carries the m_bNeedCal flag, which the shear wave group writes
 * before sampling.
 */
using System.Threading;

namespace Algorithm
{
    public class AnalysisHelper
    {
        #region Fields

        protected ManualResetEvent m_Event;
        /// <summary>
        /// 标志是否需要计算
        /// </summary>
        public bool m_bNeedCal;
        #endregion

        #region Constructors and Destructors

        public AnalysisHelper()
        {
            // Starts unsignaled, so a Wait before the first Set blocks.
            m_Event = new ManualResetEvent(false);
        }

        #endregion

        #region Public Methods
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
        #endregion

        #region Methods
        #endregion
    }
}
