/*
 * Groups a string array and two strings as public fields with no initial values.
 */
namespace ViewControl
{
    public class PreviewRecord
    {
        public string[] m_strTotal;
        public string m_strWorkCondition;
        public string m_strWorkCount;
    }
}
