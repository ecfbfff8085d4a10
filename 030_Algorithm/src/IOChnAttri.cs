using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// IO信号属性：位序号、输入/输出、触发源信号、触发方式/电平、保持时间
    /// </summary>
    public class IOChnAttri : HardChnAttri
    {
        public const string XML_ISOUT = "IsOut";
        public const string XML_SOURCESIGNALTYPE = "SourceSignalType";
        public const string XML_SOURCESERIALNUMBER = "SourceSerialNumber";
        public const string XML_MACCONTROL = "MacControl";
        public const string XML_TRIGOUTONE = "TrigOutOne";
        public const string XML_KEEPTIME = "KeepTime";
        public const string XML_TRIGGERLEVEL = "TriggerLevel";
        public const string XML_TRIGMODE = "TrigMode";
        public const string XML_VALUETYPE = "ValueType";

        public int m_nDataIndex;                    //IO位序号
        public bool m_IsOut;                        //是否输出
        public int m_SourceSignalType;              //触发源信号类型
        public string m_SourceSerialNumber = "";    //触发源信号序列号
        public bool m_bMacControl;                  //整机控制
        public bool m_bTrigOutOne;                  //触发时输出1
        public float m_fltKeepTime;                 //保持时间(ms)
        public float m_fltTriggerLevel;             //触发电平
        public int m_nTrigMode;                     //触发方式
        public int m_nValueType;                    //输出值类型

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            ExtFun.AddChild(node, XML_DATAINDEX, m_nDataIndex);
            ExtFun.AddChild(node, XML_ISOUT, m_IsOut);
            ExtFun.AddChild(node, XML_SOURCESIGNALTYPE, m_SourceSignalType);
            ExtFun.AddChild(node, XML_SOURCESERIALNUMBER, m_SourceSerialNumber);
            ExtFun.AddChild(node, XML_MACCONTROL, m_bMacControl);
            ExtFun.AddChild(node, XML_TRIGOUTONE, m_bTrigOutOne);
            ExtFun.AddChild(node, XML_KEEPTIME, m_fltKeepTime);
            ExtFun.AddChild(node, XML_TRIGGERLEVEL, m_fltTriggerLevel);
            ExtFun.AddChild(node, XML_TRIGMODE, m_nTrigMode);
            ExtFun.AddChild(node, XML_VALUETYPE, m_nValueType);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            base.LoadSignalAttri(node);
            ExtFun.GetValue(node, XML_DATAINDEX, ref m_nDataIndex);
            ExtFun.GetValue(node, XML_ISOUT, ref m_IsOut);
            ExtFun.GetValue(node, XML_SOURCESIGNALTYPE, ref m_SourceSignalType);
            ExtFun.GetValue(node, XML_SOURCESERIALNUMBER, ref m_SourceSerialNumber);
            ExtFun.GetValue(node, XML_MACCONTROL, ref m_bMacControl);
            ExtFun.GetValue(node, XML_TRIGOUTONE, ref m_bTrigOutOne);
            ExtFun.GetValue(node, XML_KEEPTIME, ref m_fltKeepTime);
            ExtFun.GetValue(node, XML_TRIGGERLEVEL, ref m_fltTriggerLevel);
            ExtFun.GetValue(node, XML_TRIGMODE, ref m_nTrigMode);
            ExtFun.GetValue(node, XML_VALUETYPE, ref m_nValueType);
        }
    }
}
