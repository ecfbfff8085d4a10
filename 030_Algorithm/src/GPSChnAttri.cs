using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// GPS信号属性：m_nGPSType为DHTypeDefine.GPS_SIGNAL_INDEX（经度、纬度、星数、速度、高度……）
    /// </summary>
    public class GPSChnAttri : HardChnAttri
    {
        public const string XML_GPSTYPE = "GPSType";

        public int m_nGPSType;

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            ExtFun.AddChild(node, XML_GPSTYPE, m_nGPSType);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            base.LoadSignalAttri(node);
            ExtFun.GetValue(node, XML_GPSTYPE, ref m_nGPSType);
        }
    }
}
