/*
 * Wraps a virtual-channel signal around a VirChnAlgorithm: CalResult and GetCalSignal pass
 * straight through to it. The table text comes from the base class only while the algorithm
 * reports success.
 */
using System.Collections.Generic;

using Algorithm;
using Channel;

namespace ViewControl
{
    internal class WpfVirSignal : WpfSignal
    {
        private VirChnAlgorithm m_VirChnAlgorithm;          //虚拟通道的计算算法
        public WpfVirSignal(HardChannel hardChannel, Signal signal, VirChnAlgorithm virChnAlgorithm)
            : base(hardChannel, signal)
        {
            m_VirChnAlgorithm = virChnAlgorithm;
        }

        public void CalResult(List<float> lst)
        {
            m_VirChnAlgorithm.CalResult(lst);
        }

        public List<Signal> GetCalSignal()
        {
            return m_VirChnAlgorithm.GetCalSignal();
        }

        override public string GetBottomTableData()
        {
            // When IsSucess is false, both tables get an empty string rather than a stale or
            // failed value.
            if (m_VirChnAlgorithm.IsSucess)
            {
                return base.GetBottomTableData();
            }
            return "";
        }

        protected override string GetTopTableData()
        {
            if (m_VirChnAlgorithm.IsSucess)
            {
                return base.GetTopTableData();
            }
            return "";
        }
    }
}
