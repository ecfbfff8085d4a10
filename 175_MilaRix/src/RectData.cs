/*
 * Groups a brush, a float value, a flag and a text string into one value type, and the single
 * constructor sets all four together.
 */
namespace MilaRix
{
    internal struct RectData
    {
        public System.Windows.Media.Brush m_Brush;
        public float m_Value;

        public bool m_IsAllRectMax;
        public string m_DrawString;

        public RectData(System.Windows.Media.Brush brush, float val, bool isAllRectMax, string drawString)
        {
            m_Brush = brush;
            m_Value = val;
            m_IsAllRectMax = isAllRectMax;
            m_DrawString = drawString;
        }
    }

}
