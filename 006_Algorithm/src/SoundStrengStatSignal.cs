/*
 * Sets up a statistics signal on top of SoundPressStatSignal, with its own attribute and header
 * objects, type code 102 copied into the header, and a DataBuffer built with 2.
 */
namespace Algorithm
{
    public class SoundStrengStatSignal: SoundPressStatSignal
    {
        public SoundStrengStatSignal()
		{
            m_SignalAttri = new SoundTtotalStatAttri();
            m_Header = new SoundTotalStatHeader();

            m_SignalAttri.m_SignalType = 102;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            // 占位空间
            m_DataBuffer = new DataBuffer(2);

        
            m_SignalAttri.m_IsInside = false;                
            m_SignalAttri.m_IsStoreData = true;  
        }

         
    }
}
