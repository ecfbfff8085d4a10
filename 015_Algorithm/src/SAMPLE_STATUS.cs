/*
 * Holds four on/off flags for a pattern; a new instance starts enabled and visible, with press and
 * switch off.
 */
namespace Algorithm
{
    public class SAMPLE_STATUS  // 패턴 상태
    {
        public bool m_IsPress; //	누름 돌기 On/Off
        public bool m_IsEnable; //	버튼 On/Off
        public bool m_IsVisible; //	보기 On/Off
        public bool m_IsSwitch; //	약실 개폐 On/Off

        public SAMPLE_STATUS()
        {
            m_IsPress = false;
            m_IsEnable = true;
            m_IsVisible = true;
            m_IsSwitch = false;
        }
    }
}
