using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 输出通道信号属性：放大倍数和传感器类型
    /// </summary>
    public class OutChnAttri : HardChnAttri
    {
        public const string XML_AMPVALUE = "AmpValue";
        public const string XML_SENSORTYPE = "SensorType";

        public float m_AmpValue = 1;
        public int m_SensorType;

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            ExtFun.AddChild(node, XML_AMPVALUE, m_AmpValue);
            ExtFun.AddChild(node, XML_SENSORTYPE, m_SensorType);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            base.LoadSignalAttri(node);
            ExtFun.GetValue(node, XML_AMPVALUE, ref m_AmpValue);
            ExtFun.GetValue(node, XML_SENSORTYPE, ref m_SensorType);
        }
    }
}
