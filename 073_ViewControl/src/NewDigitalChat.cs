/*
 * Charts a digital signal by putting a digital value reader and a digital graph drawer into the
 * base chart. GetCurrentDrawStr reads the latest value, notes whether it is text rather than a
 * number, and stores its length. SetToDraw passes both to the drawer before the base drawing runs,
 * so GetCurrentDrawStr should run first.
 */
using System.Windows.Forms;


namespace ViewControl
{
    class NewDigitalChat : BaseDrawChat
    {
        public NewDigitalChat()
            : base()
        {
            m_BaseGetSignalValue = new NewGetDigitalSignalValue();
            m_BaseDrawGraph = new NewDrawDigitalGraph();
        }

        /// <summary>
        /// Gives null if the base drawer field holds another type.
        /// </summary>
        public NewDrawDigitalGraph GetNewDrawDigitalGraph()
        {
            return m_BaseDrawGraph as NewDrawDigitalGraph;
        }

        public NewGetDigitalSignalValue GetNewGetDigitalSignalValue()
        {
            return m_BaseGetSignalValue as NewGetDigitalSignalValue;
        }

        int m_CurrentStrLength = 0;
        public void SetCurrentStrLength(int len)
        {
            m_CurrentStrLength = len;
        }

        bool m_IsDrawString = false;
        public bool DrawStrOrValue()
        {
            return m_IsDrawString;
        }

        public int GetCurrentStrLength()
        {
            return m_CurrentStrLength;
        }

        protected override void SetToDraw()
        {
            GetNewDrawDigitalGraph().SetIsShowSignalValue(m_IsDrawString);
            GetNewDrawDigitalGraph().SetStrValueLength(m_CurrentStrLength);
            base.SetToDraw();
        }

        private bool IsDrawString(string strValue)
        {
            bool bDrawString = false;

            double dValue = 0.0;
            // Text that double.TryParse accepts under the current culture, such as "3.5", hides
            // the time. Other text, such as "ON", uses the reader's time setting.
            if (double.TryParse(strValue, out dValue))
            {
                GetNewDrawDigitalGraph().SetShowTime(false);
            }
            else
            {
                bDrawString = true;
                GetNewDrawDigitalGraph().SetShowTime(GetNewGetDigitalSignalValue().CurrentShowTime());
            }

            return bDrawString;
        }

        public void GetCurrentDrawStr()
        {
            GetNewGetDigitalSignalValue().GetDataFromSignal();
            m_oCurrentValue = GetNewGetDigitalSignalValue().GetStrCurrentValue();
            m_IsDrawString = IsDrawString(m_oCurrentValue.ToString());
            // For example, "3.5" gives a length of 3.
            m_CurrentStrLength = m_oCurrentValue.ToString().Length;
        }
    }
}
