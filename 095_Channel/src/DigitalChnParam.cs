namespace Channel
{
    /// <summary>
    /// 数字信号输入通道参数：信号的名称、单位和说明
    /// </summary>
    public class DigitalChnParam : SignalBaseParam
    {
        public string m_strName = "";
        public string m_strUnit = "";
        public string m_strDetail = "";

        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "Name", m_strName);
            CalibrateParam.AddChild(node, "Unit", m_strUnit);
            CalibrateParam.AddChild(node, "Detail", m_strDetail);
        }

        public override void Load(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "Name": m_strName = child.InnerText; break;
                    case "Unit": m_strUnit = child.InnerText; break;
                    case "Detail": m_strDetail = child.InnerText; break;
                }
            }
        }
    }
}
