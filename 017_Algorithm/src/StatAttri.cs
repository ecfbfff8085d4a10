/*
 * Adds a numeric data type and a StatAlgParam to the signal attributes. Both are stored as child
 * XML elements, handled before the base attributes on load and on save. A clone gets its own copy
 * of the parameter object.
 */
using System.Xml;

namespace Algorithm
{
	public class StatAttri : SignalAttri
	{
		protected const string XML_DATATYPE = "DataType";

		public StatAlgParam m_StatAlgParam;
		public int m_nDataType;  //数据类型

		public override void LoadSignalAttri(XmlNode node)
		{
			XmlNode statNode = node.SelectSingleNode(XML_DATATYPE);
			if (statNode != null)
			{
				// On a non-numeric value TryParse sets the data type to 0. A missing element
				// leaves the current value as it is.
				int.TryParse(statNode.InnerText, out m_nDataType);
			}

			statNode = node.SelectSingleNode("StatAlgParam");
			if (statNode != null)
			{
				m_StatAlgParam.ReadAlgParamEx(statNode);
			}

			base.LoadSignalAttri(node);
		}

		public override void SaveSignalAttri(XmlElement node)
		{
			XmlElement statTypeNode = node.OwnerDocument.CreateElement(XML_DATATYPE);
			statTypeNode.InnerText = m_nDataType.ToString();
			node.AppendChild(statTypeNode);

			XmlElement statNode = node.OwnerDocument.CreateElement("StatAlgParam");
			m_StatAlgParam.SaveAlgParamEx(statNode);
			node.AppendChild(statNode);

			base.SaveSignalAttri(node);
		}

		public override SignalAttri Clone()
		{
			StatAttri attri = (StatAttri)base.Clone();
			// Gives the copy its own parameter object, not the one held by this instance.
			attri.m_StatAlgParam = m_StatAlgParam.Clone();
			return attri;
		}

		public StatAttri()
		{
			m_StatAlgParam = new StatAlgParam();
			base.StartTimeMode();
		}
	}
}
