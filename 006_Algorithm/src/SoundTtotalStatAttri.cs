/*
 * An attribute for total-sound statistic signals that adds an overlap percentage and an averaging
 * type. Both are saved to XML as child elements and loaded back, and then the base attributes are
 * handled.
 */
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 总声信号属性类
    /// </summary>
    public class SoundTtotalStatAttri : SignalAttri
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SoundTtotalStatAttri()
        {
        }
        #endregion

        #region 常量
        /// <summary>
        /// 重叠率节点名称
        /// </summary>
        public const string XML_OVERLAP = "Overlap";
        /// <summary>
        /// 平均类型节点名称
        /// </summary>
        public const string XML_AVERAGE_TYPE = "AverageType";
        #endregion

        #region 变量
        /// <summary>
        /// 持续平均时重叠率
        /// </summary>
        public int m_nOverlap;
        /// <summary>
        /// 平均类型
        /// </summary>
        public AVERAGE_TYPE m_nAverageType;
        #endregion

        #region 方法
        /// <summary>
        /// 从XML文件中加载信号属性
        /// </summary>
        /// <param name="node">包含要加载的信号属性的XML节点</param>
        public override void LoadSignalAttri(XmlNode node)
        {
            //将数据给各变量赋值
            XmlNode tempNode = node.SelectSingleNode(XML_OVERLAP);
            // A missing node keeps the current value. Text that does not parse sets m_nOverlap to
            // 0, because TryParse writes 0 on failure.
            if (tempNode != null)
            {
                int.TryParse(tempNode.InnerText, out m_nOverlap);
            }

            tempNode = node.SelectSingleNode(XML_AVERAGE_TYPE);
            if (tempNode != null)
            {
                int valueType = 0;
                // Text that does not parse becomes 0, and any integer is cast to the enum without
                // a range check.
                int.TryParse(tempNode.InnerText, out valueType);
                m_nAverageType = (AVERAGE_TYPE)valueType;
            }

            //调用基类LoadSignalAttri将数据给各变量赋值
            base.LoadSignalAttri(node);
        }

        /// <summary>
        /// 将信号属性保存到XML文档中
        /// </summary>
        /// <param name="node">满足条件的节点</param>
        public override void SaveSignalAttri(XmlElement node)
        {
            //将变量的值赋值给数据
            XmlElement tempNode = node.OwnerDocument.CreateElement(XML_OVERLAP);
            // Both values are written as integer text, which matches what LoadSignalAttri parses.
            tempNode.InnerText = m_nOverlap.ToString();
            node.AppendChild(tempNode);

            tempNode = node.OwnerDocument.CreateElement(XML_AVERAGE_TYPE);
            tempNode.InnerText = ((int)m_nAverageType).ToString();
            node.AppendChild(tempNode);

            //调用基类的SaveSignalAttri将变量的值赋值给数据
            base.SaveSignalAttri(node);
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>克隆对象</returns>
        public override SignalAttri Clone()
        {
            // This relies on base.Clone returning a SoundTtotalStatAttri; any other type makes the
            // cast throw.
            SoundTtotalStatAttri newAttri = (SoundTtotalStatAttri)base.Clone();
            return newAttri;
        }
        #endregion
    }
}
