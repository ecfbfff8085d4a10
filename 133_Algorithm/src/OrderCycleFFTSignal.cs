// Written from its callers (OrderAlgorithm: the cycle FFT output it creates, sets up and hands its parameters to):
// no file holds it. It is AnalysisMath's FFT signal that also keeps the order positions and parameters.
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 阶次谱(定转速)信号：the FFT of each analysed block, stored with the order positions it was taken at.
    /// </summary>
    public class OrderCycleFFTSignal : FFTSignal
    {
        public List<OrderPostion> PositionList { get; set; }

        public OrderAlgorithmParam OrderParam { get; set; }

        public OrderCycleFFTSignal()
        {
            m_SignalAttri.m_SignalType = SignalType.ORDERCYCLEFFT;
            m_Header.m_SignalType = SignalType.ORDERCYCLEFFT;
        }
    }
}
