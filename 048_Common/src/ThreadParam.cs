/*
 * Bundles a main controller reference with hardware channel and signal lists for a thread; both
 * lists start empty and the controller null.
 */
using System.Collections.Generic;


using Channel;
using Algorithm;

namespace Common
{
    class ThreadParam
    {
        public IMainController m_MainController = null;
        public List<HardChannel> m_lstHardChannel = null;
        public List<Signal> m_lstSignal = null;

        public ThreadParam()
        {
            this.m_lstHardChannel = new List<HardChannel>();
            this.m_lstSignal = new List<Signal>();
        }
    }
}
