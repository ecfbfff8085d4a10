/*
 * Holds the extended strain zero template settings, each with a default (delay 1000, average count
 * 50, precision and warm-up minutes 0), and writes them to or reads them from named XML values.
 * FromXmlNode reads only these four values and passes the same defaults as fallbacks, so a node
 * without a value gets the field's initial value.
 */
using System.Xml;
using DH.Xml;

namespace DORVAREN.Demarcate.StrainZero
{
    public sealed class StrainZeroExtendParameter : ExtendTemplateParameter
    {
        private int m_delay = 1000;

        public int Delay
        {
            get { return m_delay; }
            set { m_delay = value; }
        }

        private int m_averageCount = 50;

        public int AverageCount
        {
            get { return m_averageCount; }
            set { m_averageCount = value; }
        }

        private int _Precision;
        public int Precision
        {
            get { return _Precision; }
            set { _Precision = value; }
        }

        private int _warmupMinutes;
        public int WarmupMinutes
        {
            get { return _warmupMinutes; }
            set { _warmupMinutes = value; }
        }

        #region ITemplateParameterData 成员

        /// <summary>
        /// 填充xml节点数据
        /// </summary>
        /// <param name="node">填充的节点</param>
        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);
            // The keys Warmup and Average differ from the property names; saved files depend on
            // these exact keys.
            node.WriteValue("Precision", this._Precision);
            node.WriteValue("Warmup", _warmupMinutes);
            node.WriteValue("Average", m_averageCount);
            node.WriteValue("Delay", m_delay);
        }

        /// <summary>
        /// 转换数据
        /// </summary>
        /// <param name="node">指定的节点</param>
        public override void FromXmlNode(XmlNode node)
        {
            this._Precision = node.ReadInt32("Precision", 0);
            _warmupMinutes = node.ReadInt32("Warmup", 0);
            m_delay = node.ReadInt32("Delay", 1000);
            m_averageCount = node.ReadInt32("Average", 50);
        }

        #endregion
    }
}
