/*
 * Holds the settings of one cycle-sampling task (trigger time, cycle value, sample time and
 * trigger count) and round-trips them through XML. Save appends one child element per field under
 * a caller-supplied element. Load walks that element's children and hands each name and text pair
 * to SetValue, which matches the name against the same constants, so Save and SetValue must keep
 * using the same element names. Children that are absent leave their field unchanged, so loading
 * into a new task keeps the constructor defaults for them.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Channel
{
    /// <summary>
    /// 循环采集任务
    /// </summary>
    public class CycleSampleTask
    {
        /// <summary>
        /// 循环采集任务对应的XML文档元素("CycleSampleInfo")
        /// </summary>
        public const string XML_CYCLESAMPLE = "CycleSampleInfo";
        /// <summary>
        /// 触发时间的XML文档元素("TrigTime")
        /// </summary>
        protected const string XML_TRIGTIME = "TrigTime";
        /// <summary>
        /// 循环数值的XML文档元素("CycValue")
        /// </summary>
        protected const string XML_CYCVALUE = "CycValue";
        /// <summary>
        /// 采集时间的XML文档元素("Time")
        /// </summary>
        protected const string XML_TIME = "Time";
        /// <summary>
        /// 循环计数的XML文档元素("TrigCount")
        /// </summary>
        protected const string XML_TRIGCOUNT = "TrigCount";

        /// <summary>
        /// 该循环采集任务的触发时间
        /// </summary>
        public DateTime m_TrigTime;
        /// <summary>
        /// 该循环采集任务的循环值
        /// </summary>
        public float m_fltCycValue;
        /// <summary>
        /// 该循环采集任务的采集时间
        /// </summary>
        public float m_fltTime;
        /// <summary>
        /// 该循环采集任务的触发计数
        /// </summary>
        public int m_nTrigCount;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public CycleSampleTask()
        {
            // These defaults stay in place until Load replaces them, and Load replaces only the
            // fields whose element is present.
            m_TrigTime = DateTime.Now;
            m_fltCycValue = 2048;
            m_fltTime = 1024;
            m_nTrigCount = 1;
        }

        /// <summary>
        /// 克隆循环采集任务
        /// </summary>
        /// <returns>该循环采集任务的克隆副本</returns>
        public CycleSampleTask Clone()
        { 
            return (CycleSampleTask)MemberwiseClone();
        }

        /// <summary>
        /// 保存该循环采集任务到XML结点
        /// </summary>
        /// <param name="node">负责保存该循环采集任务的XML结点</param>
        public void Save(XmlElement node)
        {
            XmlElement nodeValue;

            // Elements are created through the owner document of node, and each Save appends new
            // children. Saving twice into one element therefore leaves duplicates, which Load
            // applies in order so the last one wins.
            nodeValue = node.OwnerDocument.CreateElement(XML_TRIGTIME);
            // ToBinary packs the ticks and the DateTime Kind into one long, stored as decimal
            // text, so FromBinary in SetValue restores the same instant and Kind.
            nodeValue.InnerText = m_TrigTime.ToBinary().ToString();
            node.AppendChild(nodeValue);

            nodeValue = node.OwnerDocument.CreateElement(XML_CYCVALUE);
            nodeValue.InnerText = m_fltCycValue.ToString();
            node.AppendChild(nodeValue);
      
            nodeValue = node.OwnerDocument.CreateElement(XML_TIME);
            nodeValue.InnerText = m_fltTime.ToString();
            node.AppendChild(nodeValue);

            nodeValue = node.OwnerDocument.CreateElement(XML_TRIGCOUNT);
            nodeValue.InnerText = m_nTrigCount.ToString();
            node.AppendChild(nodeValue);
        }

        /// <summary>
        /// 从XML结点加载该循环采集任务
        /// </summary>
        /// <param name="node">负责保存该循环采集任务的XML结点</param>
        public void Load(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
			{
			    // ChildNodes can include text or comment nodes; their names, such as "#text",
			    // match no case in SetValue and are skipped.
			    SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
			}
        }

        /// <summary>
        /// 设置一组值
        /// </summary>
        /// <param name="strName">名字</param>
        /// <param name="strValue">值</param>
        private void SetValue(string strName, string strValue)
        {
            long lValue;
            switch (strName)
            {
                case XML_TRIGTIME:
                    lValue = 0;
                    // Text that does not parse as a long gives the current time rather than a
                    // fixed value.
                    if (!long.TryParse(strValue, out lValue))
                        m_TrigTime = DateTime.Now;
                    else
                        m_TrigTime = DateTime.FromBinary(lValue);
                    break;
                case XML_CYCVALUE:
                    // TryParse writes its out argument even when it fails, so bad text sets this
                    // field to 0 rather than keeping its earlier value; the two cases below behave
                    // the same way.
                    float.TryParse(strValue, out m_fltCycValue);
                    break;
                case XML_TIME:
                    float.TryParse(strValue, out m_fltTime);
                    break;
                case XML_TRIGCOUNT:
                    int.TryParse(strValue, out m_nTrigCount);
                    break;
                default:
                    break;
            }
        }
    }
}
