/*
 * Holds one table row of signal data: index, time, sample status and two values as strings, plus
 * two public float backups; ChangeValue replaces only Value.
 */
namespace ViewControl
{
    public class SignalValue
    {
        public float m_BackUpValue;
        public float m_BackUpValue2;
        public SignalValue()
        {
        }
        public int Index { get; set; }
        public string ValueTime { get; set; }
        public string SampleStatus { get; set; }
        public string Value { get; set; }
        public string Value2 { get; set; }

        public void ChangeValue(string val)
        {
            Value = val;
        }
    }
}
