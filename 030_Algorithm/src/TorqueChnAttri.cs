using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 扭振信号属性：计数频率、每转脉冲数和绑定的键相通道
    /// </summary>
    public class TorqueChnAttri : HardChnAttri
    {
        public const string XML_FREQ = "Freq";
        public const string XML_PULSE = "Pulse";
        public const string XML_BINDKEYID = "BindKeyID";
        public const string XML_BINDCELLID = "BindCellID";

        public int m_Freq;              //计数频率
        public int m_nPulse = 1;        //每转脉冲数
        public int m_nBindKeyID = -1;   //绑定的键相通道
        public int m_nBindCellID = -1;

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            ExtFun.AddChild(node, XML_FREQ, m_Freq);
            ExtFun.AddChild(node, XML_PULSE, m_nPulse);
            ExtFun.AddChild(node, XML_BINDKEYID, m_nBindKeyID);
            ExtFun.AddChild(node, XML_BINDCELLID, m_nBindCellID);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            base.LoadSignalAttri(node);
            ExtFun.GetValue(node, XML_FREQ, ref m_Freq);
            ExtFun.GetValue(node, XML_PULSE, ref m_nPulse);
            ExtFun.GetValue(node, XML_BINDKEYID, ref m_nBindKeyID);
            ExtFun.GetValue(node, XML_BINDCELLID, ref m_nBindCellID);
        }
    }
}
