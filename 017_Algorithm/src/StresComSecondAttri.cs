/*
 * Keeps the stress-method fatigue second-level calculation parameters for a channel alongside the
 * inherited channel attributes, and stores them in an XML child element named StressAlgParam.
 * Loading and saving handle that child first and then pass the same node to the base class, and
 * cloning gives the copy its own parameter object.
 */
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using PhrasesAnalysis;
using TalveDor;


namespace Algorithm
{
    /// <summary>
    /// 应力疲劳二级分析的通道参数类
    /// </summary>
    public class StresComSecondAttri : SignalAttri
    {
        /// <summary>
        /// 应力法疲劳二级计算参数
        /// </summary>
        public StressComAlgParam m_StatAlgParam = new StressComAlgParam(); 
  

        /// <summary>
        /// 从XML节点加载通道参数对象信息
        /// </summary>
        /// <param name="node">XML节点</param>
        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode StressAlgParamNode;
            // When the node has no StressAlgParam child, the parameters keep their prior values,
            // which for a new object are the field's defaults.
            StressAlgParamNode = node.SelectSingleNode("StressAlgParam");
            if (StressAlgParamNode != null)
            {

                m_StatAlgParam.ReadAlgParamEx(StressAlgParamNode);
            }

            base.LoadSignalAttri(node);
        }

        /// <summary>
        /// 通道参数信息写入到XML节点
        /// </summary>
        /// <param name="node">XML节点</param>
        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement e;
            e = node.OwnerDocument.CreateElement("StressAlgParam");
            m_StatAlgParam.SaveAlgParamEx(e);
            node.AppendChild(e);
            base.SaveSignalAttri(node);
        }

        /// <summary>
        /// 分析通道参数对象克隆
        /// </summary>
        /// <returns>克隆对象</returns>
        public override SignalAttri Clone()
        {
            // The cast requires base.Clone() to return an object of this runtime type.
            StresComSecondAttri attri = (StresComSecondAttri)base.Clone();
            attri.m_StatAlgParam = m_StatAlgParam.Clone();
            return attri;
        }
    }
}
