
/*
 * Keeps a statistic-type integer as an extra signal attribute. It is read from and written to a
 * child XML element named StatType, and then the base class handles the remaining attributes.
 */
using FlowDesigner;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 密集表样本参数类
    /// </summary>
     public class DensityStatAttri : SignalAttri
    {

        public const string         STATTYPE      =   "StatType";
        public int m_nStatType = 0;

        /// <summary>
        /// 读取密集表样本参数
        /// </summary>
        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode StatTypeNode = node.SelectSingleNode(STATTYPE);
            if (StatTypeNode != null)
            {
                // If the text is not an integer, TryParse sets m_nStatType to 0, so any earlier
                // value is lost.
                int.TryParse(StatTypeNode.InnerText,out m_nStatType);
            }

            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            XmlNode rAvgIntensityNode=node.OwnerDocument.CreateElement(STATTYPE);
            rAvgIntensityNode.InnerText = m_nStatType.ToString();
            node.AppendChild(rAvgIntensityNode);

            base.SaveSignalAttri(node);
        }
    }

   
}
