/*
 * Signal whose attributes are a ShearWaveSingleAttri with type 193. The constructor sets that type
 * on both attributes and header, and marks the signal as inside and not storing data.
 * GetShearWaveSingleAttri casts the attributes back.
 */
using Algorithm;

namespace ViewControl
{
    public class ShearWaveSingleSignal: Signal
    {
        private const int SIGNAL_TYPE_SHEARWAVE_SINGLE = 193;

        public ShearWaveSingleSignal()
        {
            m_SignalAttri = new ShearWaveSingleAttri();
            m_Header = new Algorithm.SignalHeader();
            m_SignalAttri.m_SignalType = SIGNAL_TYPE_SHEARWAVE_SINGLE;
            // The header copies the type from the attributes so the two agree.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = true;
            m_SignalAttri.m_IsStoreData = false;
        }

        public ShearWaveSingleAttri GetShearWaveSingleAttri()
        {
            return (ShearWaveSingleAttri)m_SignalAttri;
        }
    }
}
