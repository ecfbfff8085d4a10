/*
 * Shows a CAN signal in both the top and bottom tables as one display string, built by CANSignal
 * from the signal name, its current value and m_Dot.
 */
using Algorithm;
using Channel;
using System;

namespace ViewControl
{
    internal class WpfCanSignal : WpfSignal
    {
        public WpfCanSignal(HardChannel hardChannel, Signal signal)
            : base(hardChannel, signal)
        {
            
        }

        protected override String GetTopTableData()
        {
            String sTopTableData = CANSignal.GetCanSiganlDisplayString(m_Signal.GetName(), m_SignalVal, m_Dot);
            return sTopTableData;
        }

        override public String GetBottomTableData()
        {
            return CANSignal.GetCanSiganlDisplayString(m_Signal.GetName(), m_SignalVal, m_Dot);
        }
    }
}
