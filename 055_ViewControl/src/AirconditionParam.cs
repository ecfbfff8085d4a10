/*
 * Holds the settings for one air-conditioner test. ReadParam and SaveParam move only three of them
 * (judge value, work type and test-point index) to and from child elements of a given XML node.
 * The report number, machine position, machine type, work-type name and point count live only in
 * memory, with the defaults set by the constructor.
 */
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// 空调参数类
    /// </summary>
    public class AirconditionParam
    {
        #region XML属性

        /// <summary>
        /// 节点名称
        /// </summary>
        public const string XML_PARAM = "AirconditionParam";
        /// <summary>
        /// 判定阀值
        /// </summary>
        protected const string XML_JUDGEVLAUE = "JudgeValue";
        /// <summary>
        /// 工况类型
        /// </summary>
        protected const string XML_WORKTYPE = "WorkType";
        /// <summary>
        /// 检测点
        /// </summary>
        protected const string XML_LABINDEX = "LabIndex";

        #endregion


        /// <summary>
        /// 检测报告单号
        /// </summary>
        public string m_strReportNumber;

        /// <summary>
        /// 检测位置
        /// </summary>
        public string m_strMachinePos;

        /// <summary>
        /// 机组型号
        /// </summary>
        public string m_strMachineType;

        /// <summary>
        /// 工况类型
        /// </summary>
        public string m_strWorkTypeName;

        /// <summary>
        /// 检测点数量
        /// </summary>
        public int m_nLabCount;

        /// <summary>
        /// 不合格的判定值
        /// </summary>
        public double m_fltJumpValue;

        /// <summary>
        /// 工况类型
        /// </summary>
        public int m_nWorkType;

        /// <summary>
        /// 测点序号
        /// </summary>
        public int m_nLabIndex;

        /// <summary>
        /// 读取参数
        /// </summary>
        /// <param name="node"></param>
        public void ReadParam(XmlNode node)
        {
            XmlNode e = node.SelectSingleNode(XML_JUDGEVLAUE);
            if (e != null)
            {
                // TryParse writes 0 on unparseable text, so a malformed element replaces the
                // default 40.0 with 0. A missing element leaves the current value untouched.
                double.TryParse(e.InnerText, out m_fltJumpValue);
            }

            e = node.SelectSingleNode(XML_WORKTYPE);
            if (e != null)
            {
                int.TryParse(e.InnerText, out m_nWorkType);
            }

            e = node.SelectSingleNode(XML_LABINDEX);
            if (e != null)
            {
                int.TryParse(e.InnerText, out m_nLabIndex);
            }
        }

        /// <summary>
        /// 保持参数
        /// </summary>
        /// <param name="node"></param>
        public void SaveParam(XmlElement node)
        {
            // Elements are appended and never replaced, so saving twice into the same node leaves
            // duplicate children. ReadParam's SelectSingleNode would then read the first of them.
            XmlElement e = node.OwnerDocument.CreateElement(XML_JUDGEVLAUE);
            // ToString here and TryParse in ReadParam both use the current culture, so a value
            // reads back as written only under the same culture settings.
            e.InnerText = m_fltJumpValue.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_WORKTYPE);
            e.InnerText = m_nWorkType.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_LABINDEX);
            e.InnerText = m_nLabIndex.ToString();
            node.AppendChild(e);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AirconditionParam()
        {
            m_strReportNumber = "";
            m_strMachinePos = "";
            m_strMachineType = "";
            m_strWorkTypeName = "";
            // Five points per work type matches the five reading slots each DetectData keeps.
            m_nLabCount = 5;
            // Default threshold: a maximum reading of 40.0 or more counts as failing.
            m_fltJumpValue = 40.0;
        }
    }
}
