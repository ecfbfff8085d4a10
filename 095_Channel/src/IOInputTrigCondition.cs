/*
 * Holds an IO input trigger setting (an index, a Channel_Key and a trigger type) and copies it or
 * round-trips it through XML. Save writes three child elements under an element the caller
 * creates. Load walks the children of such an element and hands each one to SetValue, which
 * matches it by name.
 */
using System.Xml;
namespace Channel
{
	public class IOInputTrigCondition
	{
		public const string XML_IOINPUTTRIG = "IOInputTrigCondition";
		protected const string XML_IOINDEX = "IOIndex";
		protected const string XML_TRIGGER_TYPE = "TriggerType";
		protected const string XML_IOCHN = "IOChn";
		public int m_IOIndex;
		public Channel_Key m_IOChn = new Channel_Key();
		public int m_TrigType;
		public const int INPUT_TRIG_LOW = 0;
		public const int INPUT_TRIG_HIGH = 1;
		public IOInputTrigCondition Clone()
		{
			// MemberwiseClone shares the m_IOChn reference, so the next two lines give the copy
			// its own Channel_Key, filled from this one.
			IOInputTrigCondition iOInputTrigCondition = (IOInputTrigCondition)base.MemberwiseClone();
			iOInputTrigCondition.m_IOChn = new Channel_Key();
			iOInputTrigCondition.m_IOChn.Init(this.m_IOChn);
			return iOInputTrigCondition;
		}
		public void Save(XmlElement node)
		{
			XmlElement xmlElement = node.OwnerDocument.CreateElement("IOChn");
			this.m_IOChn.Save(xmlElement);
			node.AppendChild(xmlElement);
			xmlElement = node.OwnerDocument.CreateElement("IOIndex");
			xmlElement.InnerText = this.m_IOIndex.ToString();
			node.AppendChild(xmlElement);
			xmlElement = node.OwnerDocument.CreateElement("TriggerType");
			xmlElement.InnerText = this.m_TrigType.ToString();
			node.AppendChild(xmlElement);
		}
		public void Load(XmlNode node)
		{
			// Children can come in any order. A missing element leaves its field unchanged, and
			// when an element repeats, the last one wins.
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				this.SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
			}
		}
		protected void SetValue(XmlNode node, string strName, string strValue)
		{
			if (strName == "IOIndex")
			{
				// int.TryParse stores 0 when parsing fails, so text such as "x" sets m_IOIndex to
				// 0. Unknown element names fall through and change nothing.
				int.TryParse(strValue, out this.m_IOIndex);
				return;
			}
			if (strName == "IOChn")
			{
				this.m_IOChn.Load(node);
				return;
			}
			if (strName == "TriggerType")
			{
				int.TryParse(strValue, out this.m_TrigType);
			}
		}
	}
}
