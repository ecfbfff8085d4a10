namespace Channel
{
    /// <summary>
    /// 静态热电阻测量通道参数
    /// </summary>
    public class AnalogStaticPTMeasure : SignalBaseParam
    {
        public int m_PTType;                //热电阻类型
        public bool m_bShowMV;              //显示电压值

        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "PtType", m_PTType.ToString());
            CalibrateParam.AddChild(node, "ShowMV", m_bShowMV.ToString());
        }

        public override void Load(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "PtType": int.TryParse(strValue, out m_PTType); break;
                    case "ShowMV": bool.TryParse(strValue, out m_bShowMV); break;
                }
            }
        }
    }
}
