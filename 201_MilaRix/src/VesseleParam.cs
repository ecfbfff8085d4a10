/*
 * Holds two numeric settings kept as strings, a minimum amplitude and a value named YuValue, plus
 * a find-from-max flag. They are shared through a static Instance that the static constructor
 * creates. Each setter validates the text input and returns either a localized error message,
 * looked up by a text id, or an empty string on success. Callers therefore treat a nonempty return
 * as failure. Only the two strings are written to and read from the XML layout; the flag is not.
 */
using System.Xml;
using ObdeVio; 

namespace MilaRix
{
    /// <summary>
    /// vesse参数集
    /// </summary>
    class VesseleParam
    {
        private const string XML_MINAMP = "MinAmp";
        private const string XML_YUVALUE = "YuValue";
        public const string XML_VesseleParam = "VesseleParam";
        private const int MinAmpErrorTextId = 33467;
        private const int YuValueErrorTextId = 33469;
        private string m_MinAmp;
        private string m_YuValue;
        private bool m_IsFindFromMax;

        private static VesseleParam _Instance;

        static VesseleParam()
        {
            _Instance = new VesseleParam();
        }

        /// <summary>
        /// Defaults are "1" and "88" with find-from-max on. The constructor is public, so instances
        /// other than Instance can exist.
        /// </summary>
        public VesseleParam()
        {
            m_MinAmp = "1";
            m_YuValue = "88";
            m_IsFindFromMax = true;
        }

        public string SetMinAmp(string strMinAmp)
        {
            if (string.IsNullOrEmpty(strMinAmp))
            {
                return MultiLanguage.GetText(MinAmpErrorTextId);
            }

            float minAmp = 0;
            bool ret = float.TryParse(strMinAmp,out minAmp);
            // Rejects unparsable text and zero or negative values, leaving the stored value
            // unchanged. A valid entry is re-formatted from the parsed float, so trailing zeros as
            // in "2.50" are dropped.
            if (!ret || minAmp <= 0)
            {
                return MultiLanguage.GetText(MinAmpErrorTextId);
            }

            m_MinAmp = minAmp.ToString();
            return "";
        }

        public string GetMinAmp()
        {
            return m_MinAmp;
        }

        public string SetYuValue(string strYuValue)
        {
            if (string.IsNullOrEmpty(strYuValue))
            {
                return MultiLanguage.GetText(YuValueErrorTextId);
            }

            float yuValue = 0;
            bool ret = float.TryParse(strYuValue, out yuValue);
            if (!ret || yuValue <= 0)
            {
                return MultiLanguage.GetText(YuValueErrorTextId);
            }

            m_YuValue = yuValue.ToString();
            // A successful YuValue update also sets the find-from-max flag back to true.
            m_IsFindFromMax = true;
            return "";
        }

        public string GetYuValue()
        {
            return m_YuValue;
        }
        
        public void SetIsFindFromMax(bool b)
        {
            m_IsFindFromMax = b;
        }

        public bool GetIsFindFromMax()
        {
            return m_IsFindFromMax;
        }

        public static VesseleParam Instance
        {
            get
            {
                return _Instance;
            }
        }

        public void SaveLayOut(XmlElement element)
        {
            element.AddChild(XML_MINAMP, m_MinAmp);
            element.AddChild(XML_YUVALUE, m_YuValue);
        }

        public void LoadLayOut(XmlNode node)
        {
            node.GetValue(XML_MINAMP, ref m_MinAmp);
            node.GetValue(XML_YUVALUE, ref m_YuValue);
        }
    }
}
