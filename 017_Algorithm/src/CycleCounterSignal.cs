/*
 * Signal type preset to SIGNAL_CycleCounter that carries a single statistic value.
 */
using System.Windows.Forms;
using ObdeVio;

namespace Algorithm
{
    public class CycleCounterSignal:Signal
    {
        public CycleCounterSignal()
            : base()
        {
            this.m_SignalType = SignalType.SIGNAL_CycleCounter;
            this.m_StatNumber = 1;
        }
    }
}
