namespace Channel
{
    /// <summary>
    /// 距离测量通道参数
    /// </summary>
    public class DistanceChnParam : SignalBaseParam
    {
        public bool m_bNewVersion;          //新版本的距离数据格式

        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "NewVersion", m_bNewVersion.ToString());
        }

        public override void Load(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode version = node.SelectSingleNode("NewVersion");
            if (version != null)
                bool.TryParse(version.InnerText, out m_bNewVersion);
        }
    }
}
