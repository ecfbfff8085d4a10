/*
 * Holds one run's depth, zero-based index, two start-position/Ds pairs and two speeds. SaveLayOut
 * writes everything except the speeds as named child elements through ObdeVio.ExtFun, and
 * LoadLayOut reads the same six names back into the fields. Name turns the index into a localized
 * label.
 */
using System;
using ObdeVio;
using System.Xml;

namespace ViewControl
{
    public class ChartInfo
    {
        #region Xml
        
        /// <summary>
        /// Both SaveLayOut and LoadLayOut use these element names. Renaming one stops LoadLayOut
        /// from matching elements that were written under the old name.
        /// </summary>
        private const string XML_Index = "Index";
        private const string XML_Depth = "Depth";
        private const string XML_StartPos1 = "StartPos1";
        private const string XML_Ds1 = "Ds1";
        private const string XML_StartPos2 = "StartPos2";
        private const string XML_Ds2 = "Ds2";

        #endregion

        private int m_nDepth;
        private int m_nIndex;
        public int m_nStartPos1 ;
        public int m_nDs1 ; 
        public int m_nStartPos2 ; 
        public int m_nDs2;
        /// <summary>
        /// The speeds are never written or read as XML, so after LoadLayOut they keep their current
        /// values, which is 0 on a new instance.
        /// </summary>
        public float m_fltSpeed1 ;
        public float m_fltSpeed2 ; 

        public string Name
        {
            get
            {
                // The index is zero-based, so Index 0 is formatted into the localized template as
                // 1.
                return string.Format(ObdeVio.MultiLanguage.GetText((int)StringDefine.eStringTable.IDS_SHEARWAVE_DOUBLE_EACH_CHART_INFO), m_nIndex + 1);
            }
        }
       

        public int Depth
        {
            get { return m_nDepth; }
            set { m_nDepth = value; }
        }

        public int Index
        {
            get { return m_nIndex; }
            set { m_nIndex = value; }
        }


        public ChartInfo() { }
        public ChartInfo(int depth, int index)
        {
            Depth = depth;
            Index = index;
        }

        public void SaveLayOut(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_Index, m_nIndex);
            ObdeVio.ExtFun.AddChild(node, XML_Depth, m_nDepth);
            ObdeVio.ExtFun.AddChild(node, XML_StartPos1, m_nStartPos1);
            ObdeVio.ExtFun.AddChild(node, XML_Ds1, m_nDs1);
            ObdeVio.ExtFun.AddChild(node, XML_StartPos2, m_nStartPos2);
            ObdeVio.ExtFun.AddChild(node, XML_Ds2, m_nDs2);
        }

        /// <summary>
        /// Each value is written straight into its backing field through ref, so the Depth and
        /// Index setters are not run.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_Index, ref m_nIndex);
            ObdeVio.ExtFun.GetValue(node, XML_Depth, ref m_nDepth);
            ObdeVio.ExtFun.GetValue(node, XML_StartPos1, ref m_nStartPos1);
            ObdeVio.ExtFun.GetValue(node, XML_Ds1, ref m_nDs1);
            ObdeVio.ExtFun.GetValue(node, XML_StartPos2, ref m_nStartPos2);
            ObdeVio.ExtFun.GetValue(node, XML_Ds2, ref m_nDs2);
        }
    }
}
