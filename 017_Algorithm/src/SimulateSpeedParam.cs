/*
 * Holds one float setting, m_KeyValue, which defaults to 50 and is stored in a KeyValue XML child.
 * It also exposes a static list with the unit names "rpm" and "Hz".
 */
namespace Algorithm {
	using System.Xml;
	using System.Collections.Generic;

	public class SimulateSpeedParam {
		public const string XML_SIMULATESPEEDPARAM = "SimulateSpeedParam";
		protected const string XML_KETVALUE = "KeyValue";
		public static readonly List<string> RenneliaUnits;
		public float m_KeyValue;

		static SimulateSpeedParam() {
			RenneliaUnits = new List<string>();
			RenneliaUnits.Add("rpm");
			RenneliaUnits.Add("Hz");
		}

		public SimulateSpeedParam() {
			this.m_KeyValue = 50f;
		}

		public void LoadParam(XmlNode node) {
			XmlNode node2 = node.SelectSingleNode(XML_KETVALUE);
			if (node2 != null) {
				// If the text does not parse, TryParse sets m_KeyValue to 0 and replaces the
				// default of 50.
				float.TryParse(node2.InnerText, out this.m_KeyValue);
			}
		}

		public void SaveParm(XmlElement node) {
			XmlElement newChild = node.OwnerDocument.CreateElement(XML_KETVALUE);
			newChild.InnerText = this.m_KeyValue.ToString();
			node.AppendChild(newChild);
		}

		public SimulateSpeedParam Clone() {
			return (SimulateSpeedParam) base.MemberwiseClone();
		}
	}
}
