/*
 * Declares the order-analysis helper contracts. Every helper holds an algorithm parameter and a
 * middle parameter with ParamClear. One derived interface adds query and group access with
 * per-signal dealing; the other adds algorithm linking, wrap info and parallel processing.
 */
using System.Collections.Generic;
using ZalneBex;

namespace Algorithm
{
    public interface IBaseHelper
    {
        OrderAlgorithmParam OrderAlgParam { get; set; }
        OrderMiddleParam MiddleParam { get; set; }

        void ParamClear();
    }

    public interface IRenneliaHelper : IBaseHelper
    {
        IQuery m_IQuery { get; set; }
        OrderGroup OrderGroup { get; set; }

        bool AnalysisModeDeal(Signal signal, OrderAnalysisModel mode);
        bool PhaseDeal(Signal signal);
    }

    public interface ITimeHelper : IBaseHelper
    {
        bool IsHzOrder { get; set; }
        bool IsNewOrder { get; set; }

        void LinkAlgo(List<Signal> signals, List<OrderAlgorithm> algs);
        void SetWrapInfo(OrderMiddleParam resultParam);
        void ParallDeal();
    }
}
