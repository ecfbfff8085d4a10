using System.Globalization;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 语言清晰度分析的参数(窗、平均方式、频率范围、声场类型)，随组与算法保存、克隆
    /// </summary>
    public class LanguageDefinitionParam
    {
        public WIN_TYPE m_WinType = WIN_TYPE.WIN_TYPE_HANNING;
        public AVERAGE_TYPE m_AverageType = AVERAGE_TYPE.AVERAGE_MODE_LINEAR;
        public float m_StartFreq = 200;
        public float m_EndFreq = 6300;
        public int m_SoundFieldType;

        public LanguageDefinitionParam Clone()
        {
            return (LanguageDefinitionParam)MemberwiseClone();
        }

        public void LoadParam(XmlNode node)
        {
            int value;
            XmlNode n = node.SelectSingleNode("WinType");
            if (n != null && int.TryParse(n.InnerText, out value)) m_WinType = (WIN_TYPE)value;
            n = node.SelectSingleNode("AverageType");
            if (n != null && int.TryParse(n.InnerText, out value)) m_AverageType = (AVERAGE_TYPE)value;
            n = node.SelectSingleNode("StartFreq");
            if (n != null) float.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_StartFreq);
            n = node.SelectSingleNode("EndFreq");
            if (n != null) float.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_EndFreq);
            n = node.SelectSingleNode("SoundFieldType");
            if (n != null) int.TryParse(n.InnerText, out m_SoundFieldType);
        }

        public void SaveParam(XmlElement node)
        {
            node.AddChild("WinType", ((int)m_WinType).ToString());
            node.AddChild("AverageType", ((int)m_AverageType).ToString());
            node.AddChild("StartFreq", m_StartFreq.ToString(CultureInfo.InvariantCulture));
            node.AddChild("EndFreq", m_EndFreq.ToString(CultureInfo.InvariantCulture));
            node.AddChild("SoundFieldType", m_SoundFieldType.ToString());
        }
    }
}
