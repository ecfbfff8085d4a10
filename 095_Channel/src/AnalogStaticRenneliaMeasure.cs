namespace Channel
{
    /// <summary>
    /// 静态转速测量通道参数：每转脉冲数、传动比和显示方式
    /// </summary>
    public class AnalogStaticRenneliaMeasure : SignalBaseParam
    {
        public int m_nPulse = 1;            //每转脉冲数
        public float m_fltRatio;            //传动比
        public int m_nShowType;             //显示方式

        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "Pulse", m_nPulse.ToString());
            CalibrateParam.AddChild(node, "Ratio", m_fltRatio.ToString("R"));
            CalibrateParam.AddChild(node, "ShowType", m_nShowType.ToString());
        }

        public override void Load(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "Pulse": int.TryParse(strValue, out m_nPulse); break;
                    case "Ratio": float.TryParse(strValue, out m_fltRatio); break;
                    case "ShowType": int.TryParse(strValue, out m_nShowType); break;
                }
            }
        }
    }
}
