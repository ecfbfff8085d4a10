/*
 * Stores the heat-flow algorithm's pck, alpha and voltage values plus a position window, and
 * round-trips them through XML. SaveParam appends one child element per field, and LoadParam
 * passes each child to SetValue, which matches names against the same constants. Saving and
 * loading stay compatible only while those constants agree. IsSameParam and Clone let callers
 * compare or copy a parameter set.
 */
using System.Xml;

namespace Algorithm
{
	public class HeatFlowAlgParam
	{
		public const string XML_HEATFLOWALGPARAM = "HeatAlgParam";
		protected const string XML_PCK = "pck";
		protected const string XML_ALPHA = "alpha";
		protected const string XML_VOLT = "Vlotage";
		protected const string XML_INSTANTINDEX = "InstantIndex";
		protected const string XML_STARTPOS = "StartPos";
		protected const string XML_COUNT = "Count";

		public float m_fltpck = 1.0f;

		public float m_fltAlpha = 1.0f;

		public float m_fltVoltage = 1.0f;

		public int m_nInstantIndex;//当前位置

		public double m_dbStart;//开始位置

		public double m_dbEnd;//结束位置

		public HeatFlowAlgParam()
		{
		}

		/// <summary>
		/// Compares only alpha, voltage and pck through SignalAttri.IsValueEqual. The instant index
		/// and start/end positions are ignored, so sets differing only in position count as the
		/// same. A null argument throws.
		/// </summary>
		public bool IsSameParam(HeatFlowAlgParam param)
		{
			if (!SignalAttri.IsValueEqual(m_fltAlpha, param.m_fltAlpha))
			{
				return false;
			}

			if (!SignalAttri.IsValueEqual(m_fltVoltage, param.m_fltVoltage))
			{
				return false;
			}

			if (!SignalAttri.IsValueEqual(m_fltpck, param.m_fltpck))
			{
				return false;
			}

			return true;
		}

		public HeatFlowAlgParam Clone()
		{
			// Every field is a value type, so the shallow copy shares nothing with the original.
			HeatFlowAlgParam clonedparam = (HeatFlowAlgParam)this.MemberwiseClone();
			return clonedparam;
		}

		public void SaveParam(System.Xml.XmlElement node)
		{
			//压力
			XmlElement pckNode = node.OwnerDocument.CreateElement(XML_PCK);
			pckNode.InnerText = m_fltpck.ToString();
			node.AppendChild(pckNode);

			//比例值
			XmlElement alphaNode = node.OwnerDocument.CreateElement(XML_ALPHA);
			alphaNode.InnerText = m_fltAlpha.ToString();
			node.AppendChild(alphaNode);

			//电压
			XmlElement VoltNode = node.OwnerDocument.CreateElement(XML_VOLT);
			VoltNode.InnerText = m_fltVoltage.ToString();
			node.AppendChild(VoltNode);

			//当前位置
			XmlElement instantIndexNode = node.OwnerDocument.CreateElement(XML_INSTANTINDEX);
			instantIndexNode.InnerText = m_nInstantIndex.ToString();
			node.AppendChild(instantIndexNode);

			//开始位置
			XmlElement startNode = node.OwnerDocument.CreateElement(XML_STARTPOS);
			startNode.InnerText = m_dbStart.ToString();
			node.AppendChild(startNode);

			//结束位置
			XmlElement endNode = node.OwnerDocument.CreateElement(XML_COUNT);
			endNode.InnerText = m_dbEnd.ToString();
			node.AppendChild(endNode);
		}

		public void LoadParam(System.Xml.XmlNode node)
		{
			// Children with unknown names are skipped, and fields without an element keep their
			// current values.
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
			}
		}

		protected void SetValue(System.Xml.XmlNode node, string strName, string strValue)
		{
			switch (strName)
			{
				case XML_PCK:
					// On a parse failure TryParse writes 0, so malformed text yields 0 rather than
					// the 1.0 default.
					float.TryParse(strValue, out this.m_fltpck);
					break;
				case XML_ALPHA:
					float.TryParse(strValue, out this.m_fltAlpha);
					break;
				case XML_VOLT:
					float.TryParse(strValue, out this.m_fltVoltage);
					break;
				case XML_INSTANTINDEX:
					int.TryParse(strValue, out this.m_nInstantIndex);
					break;
				case XML_STARTPOS:
					double.TryParse(strValue, out this.m_dbStart);
					break;
				case XML_COUNT:
					double.TryParse(strValue, out this.m_dbEnd);
					break;
			}
		}
	} //HeatFlowAlgParam
}
