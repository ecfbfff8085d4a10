/*
 * Holds a level trigger setting for one channel and copies it or round-trips it through XML. The
 * setting covers the channel style, group, machine IP, channel, cell and signal, plus the trigger
 * levels and a deal type. Save appends one child element for each stored field to an element the
 * caller creates. Load passes each child of such an element to SetValue, which maps the element
 * name back to a field.
 */
using System.Xml;

namespace Channel
{
	public class LevelTrigCondition
	{
		public int m_nChannelStyle;
		public int m_nGroupChannelID;
		public string m_strIP;
		public int m_nChannelID;
		public int m_nCellID;
		public int m_SignalType;
		public int m_nSignalIndex;
		public int m_TrigType;
		public float m_fltTriggerLevel;
		public float m_fltDbTriggerLevel;
		public int m_DealType;
		public const string LEVELTRIGCONDITION = "LevelTrigCondition";
		protected const string CHANNELSTYLE = "ChannelStyle";
		protected const string GROUPCHANNELID = "GroupChannelID";
		protected const string MACHINEIP = "MachineIP";
		protected const string CHANNELID = "ChannelID";
		protected const string CELLID = "CellID";
		protected const string TRIGGER_LEVEL = "TriggerLevel";
		protected const string DB_TRIGGER_LEVEL = "DBTriggerLevel";
		protected const string DEAL_TYPE = "DealType";
		protected const string SIGNAL_INDEX = "SignalIndex";
		protected const string SIGNAL_TYPE = "SignalType";
		public LevelTrigCondition Clone()
		{
			// A shallow copy is enough here because every field is a value type or an immutable
			// string.
			LevelTrigCondition levelTrigCondition = (LevelTrigCondition)base.MemberwiseClone();
			return levelTrigCondition;
		}
		public void Save(XmlElement node)
		{
			// Elements are appended, not replaced, so saving twice into one node gives duplicate
			// children. On Load, the later duplicate wins.
			XmlElement xmlElement = node.OwnerDocument.CreateElement("ChannelStyle");
			xmlElement.InnerText = this.m_nChannelStyle.ToString();
			node.AppendChild(xmlElement);
			xmlElement = node.OwnerDocument.CreateElement("GroupChannelID");
			xmlElement.InnerText = this.m_nGroupChannelID.ToString();
			node.AppendChild(xmlElement);
			xmlElement = node.OwnerDocument.CreateElement("MachineIP");
			xmlElement.InnerText = this.m_strIP.ToString();
			node.AppendChild(xmlElement);
			xmlElement = node.OwnerDocument.CreateElement("ChannelID");
			xmlElement.InnerText = this.m_nChannelID.ToString();
			node.AppendChild(xmlElement);
			xmlElement = node.OwnerDocument.CreateElement("CellID");
			xmlElement.InnerText = this.m_nCellID.ToString();
			node.AppendChild(xmlElement);
			xmlElement = node.OwnerDocument.CreateElement("TriggerLevel");
			// Floats are formatted with the current culture, and Load reads them back with
			// float.TryParse, which also uses the current culture.
			xmlElement.InnerText = this.m_fltTriggerLevel.ToString();
			node.AppendChild(xmlElement);
			xmlElement = node.OwnerDocument.CreateElement("DBTriggerLevel");
			xmlElement.InnerText = this.m_fltDbTriggerLevel.ToString();
			node.AppendChild(xmlElement);
			xmlElement = node.OwnerDocument.CreateElement("DealType");
			xmlElement.InnerText = this.m_DealType.ToString();
			node.AppendChild(xmlElement);
			xmlElement = node.OwnerDocument.CreateElement("SignalIndex");
			xmlElement.InnerText = this.m_nSignalIndex.ToString();
			node.AppendChild(xmlElement);
			xmlElement = node.OwnerDocument.CreateElement("SignalType");
			xmlElement.InnerText = this.m_SignalType.ToString();
			node.AppendChild(xmlElement);
		}
		public void Load(XmlNode node)
		{
			// Children are matched by name, so their order does not matter. Fields with no
			// matching element keep their current values.
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				this.SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
			}
		}
		protected void SetValue(XmlNode node, string strName, string strValue)
		{
			string a;
			// A null name matches nothing and leaves the object as it is.
			if ((a = strName) != null)
			{
				if (a == "ChannelStyle")
				{
					int.TryParse(strValue, out this.m_nChannelStyle);
					return;
				}
				if (a == "GroupChannelID")
				{
					int.TryParse(strValue, out this.m_nGroupChannelID);
					return;
				}
				if (a == "MachineIP")
				{
					// The IP text is stored exactly as read, with no format check.
					this.m_strIP = strValue;
					return;
				}
				if (a == "ChannelID")
				{
					int.TryParse(strValue, out this.m_nChannelID);
					return;
				}
				if (a == "CellID")
				{
					int.TryParse(strValue, out this.m_nCellID);
					return;
				}
				if (a == "SignalType")
				{
					int.TryParse(strValue, out this.m_SignalType);
					return;
				}
				if (a == "SignalIndex")
				{
					int.TryParse(strValue, out this.m_nSignalIndex);
					return;
				}
				if (a == "DealType")
				{
					int.TryParse(strValue, out this.m_DealType);
					return;
				}
				if (a == "DBTriggerLevel")
				{
					// On bad text, TryParse stores 0. For example, "abc" sets m_fltDbTriggerLevel
					// to 0, while "2.5" gives 2.5 where the culture uses a dot as the decimal
					// separator.
					float.TryParse(strValue, out this.m_fltDbTriggerLevel);
					return;
				}
				if (a == "TriggerLevel")
				{
					float.TryParse(strValue, out this.m_fltTriggerLevel);
					return;
				}
			}
		}
	}
}
