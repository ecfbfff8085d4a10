/*
 * Keeps two analysis settings, a block size and an averaging flag, and stores each as an XML child
 * element named by the constants below. Load reads them back through SetValue.
 */
using System.Xml;

namespace Algorithm
{
	public class HP_SEL
	{
		public int m_nAnalysisBlockSize;
		public bool m_bAverage;

		public const string  HPSEL = "HPSel";
		public  const string ANALYSISBLOCKSIZE = "AnalysisBlockSize";
		public const string AVERAGE = "Average";

		public bool IsSameParam(HP_SEL hp)
		{
			if(this.m_nAnalysisBlockSize != hp.m_nAnalysisBlockSize
				|| this.m_bAverage != hp.m_bAverage)
			{
				return false;
			}
			return true;
		}


		public HP_SEL Clone()
		{
			return (HP_SEL)(this.MemberwiseClone());
		}

		public void Load(XmlNode node)
		{
			for(int i = 0; i < node.ChildNodes.Count; i++)
			{
				// Children with any other tag name match no case in SetValue and are skipped.
				this.SetValue(node.ChildNodes[i].Name,node.ChildNodes[i].InnerText);
			}
		}
		protected void SetValue(string strName, string strValue)
		{
			int temp;
			switch(strName)
			{
			case HP_SEL.ANALYSISBLOCKSIZE:
				// Text that is not a number sets the block size to 0 rather than keeping the
				// earlier value.
				int.TryParse(strValue,out this.m_nAnalysisBlockSize);
				break;
			case HP_SEL.AVERAGE:
				int.TryParse(strValue,out temp);
				// Only a value that parses to 1 turns averaging on; "2" or "abc" both give false.
				this.m_bAverage = temp == 1;
				break;
			}
		}

		public void Save(XmlElement node)
		{
			XmlElement root = node;
			XmlElement child = null;

			child = root.OwnerDocument.CreateElement(HP_SEL.ANALYSISBLOCKSIZE);
			child.InnerText = this.m_nAnalysisBlockSize.ToString();
			root.AppendChild(child);

			child = root.OwnerDocument.CreateElement(HP_SEL.AVERAGE);
			// Writes the flag as 1 or 0, the form SetValue reads back.
			child.InnerText = (this.m_bAverage == true?1:0).ToString();
			root.AppendChild(child);
		}
	}
}
