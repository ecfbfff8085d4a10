/*
 * Holds the Yu value as text in one shared instance. New values are checked before they are
 * stored, and the value can be written to or read from a child of an XML element.
 */
using System.Xml;

namespace MilaRix
{
    class StressComParam
    {
        const string XML_YUVALUE = "YuValue";
        public const string XML_StressComParam = "StressComParam";
        private string m_YuValue;//默认值88%

        static StressComParam _Instance;
        static StressComParam()
        {
            _Instance = new StressComParam();
        }

        public StressComParam()
        {
            // Default text is "88".
            m_YuValue = "88";
        }

        /// <summary>
        /// 设置Yu值
        /// </summary>
        /// <param name="strYuValue">保存的字符串</param>
        /// <returns>不为空时表示错误消息</returns>
        public string SetYuValue(string strYuValue)
        {
            if (string.IsNullOrEmpty(strYuValue))
            {
                return ObdeVio.MultiLanguage.GetText(36214);//Yu值未设置
            }
            float yuValue = 0;
            // The value must parse as a float greater than zero. It is stored in float form, so
            // "88.50" becomes "88.5". Inputs such as "abc", "0" or "-3" return the message and
            // keep the previous value.
            if (!float.TryParse(strYuValue, out yuValue) || yuValue <= 0)
            {
                return ObdeVio.MultiLanguage.GetText(36214);
            }

            m_YuValue = yuValue.ToString();
            return "";
        }

        public string GetYuValue()
        {
            return m_YuValue;
        }

        public static StressComParam Instance
        {
            get
            {
                return _Instance;
            }
        }

        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_YUVALUE, m_YuValue);
        }

        public void LoadLayOut(XmlNode node)
        {
            // The field is passed by reference, so the text read from the node is stored directly,
            // without the checks in SetYuValue.
            ObdeVio.ExtFun.GetValue(node, XML_YUVALUE, ref m_YuValue);
        }

    }
}
