/*
 * Builds a signal whose attribute object is a ShearWaveDoubleAttri, with type code 0xC1 shared by
 * the attribute and the header. It is marked as inside and as not storing data.
 */
using Algorithm;

namespace ViewControl
{
    public class ShearWaveDoubleSignal : Signal
    {
        #region 构造析构
        public ShearWaveDoubleSignal()
        {
            m_SignalAttri = new ShearWaveDoubleAttri();
            m_Header = new SignalHeader();
            m_SignalAttri.m_SignalType = 0xC1;
            // This copy runs after the attribute's type is set, so the header and the attribute
            // carry the same code.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = true;
            m_SignalAttri.m_IsStoreData = false;
        }
        #endregion

        /// <summary>
        /// The cast holds because the constructor stores a ShearWaveDoubleAttri in m_SignalAttri.
        /// </summary>
        public ShearWaveDoubleAttri GetShearWaveSingleAttri()
        {
            return (ShearWaveDoubleAttri)m_SignalAttri;
        }

    }
}
