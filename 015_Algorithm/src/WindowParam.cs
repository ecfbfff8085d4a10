using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 加窗参数：窗类型及窗的起止宽度(占分析块长度的比例，0到1)
    /// </summary>
    // laid out so that the FFT signal headers holding it (written by ObjectBytesMutualConvert) marshal it inline
    [StructLayout(LayoutKind.Sequential)]
    public class WindowParam
    {
        protected const string XML_WINTYPE = "WinType";
        protected const string XML_STARTWINWIDTH = "StartWinWidth";
        protected const string XML_ENDWINWIDTH = "EndWinWidth";

        public WIN_TYPE m_nWinType = WIN_TYPE.WIN_TYPE_HANNING;
        public float m_fltStartWinWidth = 0;
        public float m_fltEndWinWidth = 1;

        public WindowParam Clone()
        {
            return (WindowParam)MemberwiseClone();
        }

        public void CopyData(WindowParam param)
        {
            m_nWinType = param.m_nWinType;
            m_fltStartWinWidth = param.m_fltStartWinWidth;
            m_fltEndWinWidth = param.m_fltEndWinWidth;
        }

        /// <summary>
        /// 窗宽按绝对误差0.00001比较
        /// </summary>
        public bool IsSameParam(WindowParam param)
        {
            return m_nWinType == param.m_nWinType
                && Math.Abs(m_fltStartWinWidth - param.m_fltStartWinWidth) < 0.00001
                && Math.Abs(m_fltEndWinWidth - param.m_fltEndWinWidth) < 0.00001;
        }

        public void Save(XmlElement node)
        {
            AddChild(node, XML_WINTYPE, ((int)m_nWinType).ToString());
            AddChild(node, XML_STARTWINWIDTH, m_fltStartWinWidth.ToString());
            AddChild(node, XML_ENDWINWIDTH, m_fltEndWinWidth.ToString());
        }

        static void AddChild(XmlElement node, string name, string value)
        {
            XmlElement child = node.OwnerDocument.CreateElement(name);
            child.InnerText = value;
            node.AppendChild(child);
        }

        /// <summary>
        /// 缺少或无法解析的项保持原值
        /// </summary>
        public void Load(XmlNode node)
        {
            int winType;
            XmlNode child = node.SelectSingleNode(XML_WINTYPE);
            if (child != null && int.TryParse(child.InnerText, out winType))
                m_nWinType = (WIN_TYPE)winType;
            child = node.SelectSingleNode(XML_STARTWINWIDTH);
            if (child != null)
                float.TryParse(child.InnerText, out m_fltStartWinWidth);
            child = node.SelectSingleNode(XML_ENDWINWIDTH);
            if (child != null)
                float.TryParse(child.InnerText, out m_fltEndWinWidth);
        }
    }
}
