/*
 * Holds the parameter object for a frequency-data-clear signal and carries it through XML load,
 * XML save and cloning. In each case the parameter object is handled first, and the rest of the
 * attributes are then handed to SignalAttri.
 */
using System.Xml;

namespace Algorithm
{
    public class FreqDatasClearAttri:SignalAttri
    {
        #region 公有变量
        public FreqDatasClearAlgParam m_FreqDatasClearAlgParam;
        #endregion
        #region 公用方法
        /// <summary>
        /// 从参数文件加载
        /// </summary>
        /// <param name="node"></param>
        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode valuenode;
            // The parameters live in a child element; when that element is absent, the current
            // parameter values stay as they are and only the base attributes load.
            valuenode = node.SelectSingleNode("FreqDatasClearParam");
            if (valuenode != null)
            {
                m_FreqDatasClearAlgParam.LoadAlgParam(valuenode);
            }
           
            base.LoadSignalAttri(node);
        }

        /// <summary>
        /// 保存本身到参数文件
        /// </summary>
        /// <param name="node"></param>
        public override void SaveSignalAttri(System.Xml.XmlElement node)
        {
            XmlElement valuenode = node.OwnerDocument.CreateElement("FreqDatasClearParam");
            m_FreqDatasClearAlgParam.SaveAlgParam(valuenode);
            node.AppendChild(valuenode);
            base.SaveSignalAttri(node);
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public override SignalAttri Clone()
        {
            FreqDatasClearAttri newAttri = (FreqDatasClearAttri)base.Clone();
            // The copy is given the object returned by the parameter's own Clone, so it does not
            // hold the same parameter instance as the original.
            newAttri.m_FreqDatasClearAlgParam = m_FreqDatasClearAlgParam.Clone();
            return newAttri;
        }
        #endregion
    }
}
