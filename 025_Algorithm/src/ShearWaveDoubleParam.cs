/*
 * Holds the shear wave algorithm settings and the identity of the trigger source, and converts
 * them to and from XML child elements. Each value is read by element name, so element order does
 * not matter, and absent elements keep the constructor defaults. Clone produces an independent
 * copy, since every field is a value type or an immutable string.
 */
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 算法参数类
    /// </summary>
    public class ShearWaveDoubleParam
    {
        /// <summary>
        /// XML节点名称
        /// </summary>
        public const string XML_SHEARWAVEDoublePARAM = "ShearWaveDoubleParam";
        /// <summary>
        /// XML节点名称
        /// </summary>
        protected const string TrigValue = "TrigValue";
        /// <summary>
        /// XML节点名称
        /// </summary>
        protected const string DelayTime = "DelayTime";
        /// <summary>
        /// XML节点名称
        /// </summary>
        protected const string SampleTime = "SampleTime";
        /// <summary>
        /// XML节点名称
        /// </summary>
        protected const string Depth = "Depth";
        /// <summary>
        /// XML节点名称
        /// </summary>
        protected const string Distance = "Distance";
        /// <summary>
        /// XML节点名称
        /// </summary>
        protected const string CalValue = "CalValue";
        /// <summary>
        /// XML节点名称
        /// </summary>
        protected const string XML_SOURCESIGNALTYPE = "SourceSignalType";
        /// <summary>
        /// XML节点名称
        /// </summary>
        protected const string XML_STRSOURCESIGNALSERIALNUMBER = "strSourceSignalSerialNumber";
        /// <summary>
        /// 触发源的类型
        /// </summary>
        public int m_nSourceSignalType;
        /// <summary>
        /// 触发源的序列号
        /// </summary>
        public string m_strSourceSignalSerialNumber;
        /// <summary>
        /// 参数类最后使用的触发值，用于标定时将上次输入标定值自动带上去
        /// </summary>
        public int m_nTrigValue;
        /// <summary>
        /// 延时时间
        /// </summary>
        public float m_fltDelayTime;
        /// <summary>
        /// 采样时间
        /// </summary>
        public float m_fltSampleTime;
        /// <summary>
        /// 深度
        /// </summary>
        public int m_nDepth;
        /// <summary>
        /// 距离
        /// </summary>
        public float m_fltDistance;
        /// <summary>
        /// 标定值
        /// </summary>
        public float m_fltCalValue;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ShearWaveDoubleParam()
        {
            // Defaults used until XML or a setter replaces them.
            m_nTrigValue = 5;
            m_fltDelayTime = 0.1f;
            m_fltSampleTime = 0.6f;
            m_nDepth = 50;
            m_fltDistance = 1.0f;
            m_fltCalValue = 0.2f;
        }
        /// <summary>
        /// 判断是否是同一个参数类
        /// </summary>
        /// <param name="param">参数类</param>
        /// <returns>返回true表示同一个，否则返回false</returns>
        public bool IsSameParam(ShearWaveDoubleParam param)
        {
            // Compares trigger value, delay time, sample time, depth and calibration value with
            // exact equality; a float that differs by even one bit counts as different.
            if (this.m_nTrigValue != param.m_nTrigValue || this.m_fltDelayTime != param.m_fltDelayTime || this.m_fltSampleTime != param.m_fltSampleTime || this.m_nDepth != param.m_nDepth || this.m_fltCalValue != param.m_fltCalValue)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>参数类对象</returns>
        public ShearWaveDoubleParam Clone()
        {
            // A shallow copy is enough here: all fields are numbers or a string.
            ShearWaveDoubleParam pParam = (ShearWaveDoubleParam)this.MemberwiseClone();
            return pParam;
        }
        /// <summary>
        /// 从配置文档中读取参数类
        /// </summary>
        /// <param name="node">配置节点</param>
        public void ReadAlgParam(XmlNode node)
        {
            // Each child is matched by its element name; unknown names are ignored, and fields
            // with no element keep their current values.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                this.SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }
        /// <summary>
        /// 设置参数类的值
        /// </summary>
        /// <param name="node">配置节点</param>
        /// <param name="strName">节点名</param>
        /// <param name="strValue">节点值</param>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            // TryParse sets the field to 0 when parsing fails, so a Depth of "abc" gives 0 rather
            // than the default 50. Numbers are parsed with the current culture, matching the
            // ToString calls in SaveAlgParam.
            switch (strName)
            {
                case TrigValue:
                    int.TryParse(strValue, out this.m_nTrigValue);
                    break;
                case DelayTime:
                    float.TryParse(strValue, out this.m_fltDelayTime);
                    break;
                case SampleTime:
                    float.TryParse(strValue, out this.m_fltSampleTime);
                    break;
                case Depth:
                    int.TryParse(strValue, out this.m_nDepth);
                    break;
                case Distance:
                    float.TryParse(strValue, out this.m_fltDistance);
                    break;
                case CalValue:
                    float.TryParse(strValue, out this.m_fltCalValue);
                    break;
                case XML_SOURCESIGNALTYPE:
                    int.TryParse(strValue, out this.m_nSourceSignalType);
                    break;
                case XML_STRSOURCESIGNALSERIALNUMBER:
                    this.m_strSourceSignalSerialNumber = strValue;
                    break;
            }
        }
        /// <summary>
        /// 保存为配置文件
        /// </summary>
        /// <param name="node">配置节点</param>
        public void SaveAlgParam(XmlElement node)
        {
            // Writes all eight values as child elements. The order differs from the constants, but
            // reading is by name, so this has no effect on loading.
            XmlElement pChild = node.OwnerDocument.CreateElement(DelayTime);
            pChild.InnerText = this.m_fltDelayTime.ToString();
            node.AppendChild(pChild);
            pChild = node.OwnerDocument.CreateElement(TrigValue);
            pChild.InnerText = this.m_nTrigValue.ToString();
            node.AppendChild(pChild);
            pChild = node.OwnerDocument.CreateElement(SampleTime);
            pChild.InnerText = this.m_fltSampleTime.ToString();
            node.AppendChild(pChild);
            pChild = node.OwnerDocument.CreateElement(Depth);
            pChild.InnerText = this.m_nDepth.ToString();
            node.AppendChild(pChild);
            pChild = node.OwnerDocument.CreateElement(Distance);
            pChild.InnerText = this.m_fltDistance.ToString();
            node.AppendChild(pChild);
            pChild = node.OwnerDocument.CreateElement(CalValue);
            pChild.InnerText = this.m_fltCalValue.ToString();
            node.AppendChild(pChild);
            pChild = node.OwnerDocument.CreateElement(XML_SOURCESIGNALTYPE);
            pChild.InnerText = this.m_nSourceSignalType.ToString();
            node.AppendChild(pChild);
            pChild = node.OwnerDocument.CreateElement(XML_STRSOURCESIGNALSERIALNUMBER);
            pChild.InnerText = this.m_strSourceSignalSerialNumber;
            node.AppendChild(pChild);
        }
    }
}
