/*
 * Holds the one signal a button chat shows, with its run serial, display name and fill colour.
 * Only the signal reference decides whether the item is bound.
 */
using Algorithm;
namespace ViewControl
{
    /// <summary>
    /// 显示的一个对象
    /// </summary>
    internal class SignalItem
    {
        public Signal m_Signal;
        public string m_RunSerial;
        public System.Drawing.Color m_Color = System.Drawing.Color.Aqua;
        public string m_Name;

        public void Init(Signal signal, string runSeiral)
        {
            m_Signal = signal;

            m_Name = signal.GetName();
            m_RunSerial = runSeiral;
        }

        public void Reset()
        {
            // Colour is not reset, so a newly bound signal keeps the colour last chosen.
            m_Signal = null;
            m_RunSerial = "";
            m_Name = "";
        }


        public bool IsExistSignal()
        {
            return m_Signal != null;
        }
    }
}
