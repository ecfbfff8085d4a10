/*
 * Bundles a manual-reset event with a total and a progress index for one counted job. Start resets
 * the event, stores the total and zeroes the index. Dispose sets the event before freeing it.
 */
namespace MilaRix
{
    using System.Threading;

    internal class SyncControl
    {
        public ManualResetEvent m_Event;
        public long m_TotalCount;
        public long m_CurrentIndex;

        public SyncControl()
        {
            // Starts unsignaled with zero counts.
            this.m_Event = new ManualResetEvent(false);
            this.m_TotalCount = 0;
            this.m_CurrentIndex = 0;
        }

        /// <summary>
        /// 开始计算
        /// </summary>
        /// <param name="totalCount"></param>
        public void Start(int totalCount)
        {
            this.m_Event.Reset();
            this.m_TotalCount = totalCount;
            this.m_CurrentIndex = 0;
        }

        /// <summary>
        /// 状态释放
        /// </summary>
        public void Dispose()
        {
            this.m_Event.Set();
            this.m_Event.Dispose();
        }
    }
}
