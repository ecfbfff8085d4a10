/*
 * Holds the analysis settings for hammer-hit processing and moves them to and from XML.
 * SaveAlgParam writes each setting as a child element of the given element, named by the XML_
 * constants, with enums stored as their integer values; LoadAlgParam reads the same children back
 * by those names. Clone gives an independent copy, and IsSameParam compares a subset of the
 * settings.
 */
using System.Xml;

namespace Algorithm
{
    public class HammerParam
    {
        public const string HammerALGPARAM = "HammerAlgParam"; 
        /// <summary>
        /// Block size in samples; the view shows it as lines using size * 100 / 256, so the default
        /// 1024 appears as 400 lines.
        /// </summary>
        public int m_nAnalysisBlockSize = 1024;    // 分析块长度
        public AVERAGE_TYPE m_AverageType;         // 均值类型
        public WIN_TYPE m_WinType;                 // 加窗类型
        public int m_Overlap;                      //重叠率
        public int m_AverageCount;                 //均值个数
        public int m_SpectrumType;               //谱类型

        /// <summary>
        /// Zero means no separation, which the view shows as None.
        /// </summary>
        public float m_SeparateCount = 0.1f; // 整秒分离个数
        public float m_Expvalue;  //指数平均因子
        protected const  string XML_BLOCKSIZE="BlockSize";
        protected const string XML_AVERAGETYPE = "AverageType";
        protected const string XML_WINTYPE = "WinType";
        protected const string XML_SeparateCount = "SeparateCount";
        protected const string XML_OVERLAP = "Overlap";
        protected const string XML_AVERAGECOUNT = "AverageCount";
        protected const string XML_SPECTRUMTYPE = "SpectrumType";
       
        protected const string XML_EXPVALUE = "Expvalue";

        /// <summary>
        /// MemberwiseClone copies every field, and since all instance fields are ints, floats or
        /// enums, the copy shares no state with this object.
        /// </summary>
        public HammerParam Clone()
        {
            HammerParam par = new HammerParam();
            par = (HammerParam)this.MemberwiseClone();
            return par;
        }
        /// <summary>
        /// Compares block size, average type, window type, separation count, overlap and average
        /// count; m_SpectrumType and m_Expvalue are not compared, so two parameter sets that differ
        /// only in those count as the same.
        /// </summary>
        public bool IsSameParam(HammerParam param)
        {
            if (m_nAnalysisBlockSize != param.m_nAnalysisBlockSize ||
                m_AverageType != param.m_AverageType ||
              m_WinType != param.m_WinType||
                m_SeparateCount != param.m_SeparateCount||
                m_Overlap!=param.m_Overlap||
                m_AverageCount!=param.m_AverageCount)
                return false;
            return true;
        }
      
        /// <summary>
        /// Each setting is read from the first direct child element with its name. A missing
        /// element leaves the field as it was, while a present element whose text does not parse
        /// sets the field to 0, because TryParse writes the default on failure; an AverageType of
        /// "abc" therefore becomes (AVERAGE_TYPE)0. Floats are parsed with the current culture.
        /// </summary>
        public void LoadAlgParam(XmlNode node)
        {
            
            XmlNode subNode = node.SelectSingleNode(XML_BLOCKSIZE);
            if (subNode != null)
            {
                int.TryParse(subNode.InnerText, out m_nAnalysisBlockSize);
            }
            subNode = node.SelectSingleNode(XML_AVERAGECOUNT);
            if (subNode != null)
            {
                int.TryParse(subNode.InnerText,out m_AverageCount);
            }
            subNode = node.SelectSingleNode(XML_AVERAGETYPE);
            int iType = 0;
            if (subNode != null)
            {
                int.TryParse(subNode.InnerText, out iType);
                m_AverageType = (AVERAGE_TYPE)iType;
            }

            subNode = node.SelectSingleNode(XML_WINTYPE);
            int winType = 0;
            if (subNode != null)
            {
                int.TryParse(subNode.InnerText, out winType);
                m_WinType = (WIN_TYPE)winType;
            }
            subNode = node.SelectSingleNode(XML_OVERLAP);
            if(subNode!=null)
            {
                int.TryParse(subNode.InnerText, out m_Overlap);
            }
            subNode = node.SelectSingleNode(XML_SeparateCount);
            if (subNode != null)
            {
                float.TryParse(subNode.InnerText , out m_SeparateCount);
            }
           
            subNode = node.SelectSingleNode(XML_SPECTRUMTYPE);
            if (subNode != null)
            {
                int.TryParse(subNode.InnerText,out  m_SpectrumType);
            }
            
            subNode = node.SelectSingleNode(XML_EXPVALUE);
            if (subNode != null)
            {
                float.TryParse(subNode.InnerText, out m_Expvalue);
            }
        }
        /// <summary>
        /// Appends one child per setting in the order BlockSize, AverageCount, AverageType,
        /// WinType, Overlap, SeparateCount, SpectrumType, Expvalue. Existing children are not
        /// cleared, so saving twice into the same element leaves duplicates and LoadAlgParam reads
        /// the first of each. Floats are written with the current culture, matching how they are
        /// read.
        /// </summary>
        public void  SaveAlgParam(XmlElement node)
        {
            XmlElement subNode = node.OwnerDocument.CreateElement(XML_BLOCKSIZE);
            subNode.InnerText = m_nAnalysisBlockSize.ToString();
            node.AppendChild(subNode);

            subNode = node.OwnerDocument.CreateElement(XML_AVERAGECOUNT);
            subNode.InnerText = m_AverageCount.ToString();
            node.AppendChild(subNode);

            subNode = node.OwnerDocument.CreateElement(XML_AVERAGETYPE);
            subNode.InnerText = ((int)m_AverageType).ToString();
            node.AppendChild(subNode);

            subNode = node.OwnerDocument.CreateElement(XML_WINTYPE);
            subNode.InnerText = ((int)m_WinType).ToString();
            node.AppendChild(subNode);

            subNode = node.OwnerDocument.CreateElement(XML_OVERLAP);
            subNode.InnerText =m_Overlap.ToString();
            node.AppendChild(subNode);

            subNode = node.OwnerDocument.CreateElement(XML_SeparateCount);
            subNode.InnerText = m_SeparateCount.ToString();
            node.AppendChild(subNode);

            subNode = node.OwnerDocument.CreateElement(XML_SPECTRUMTYPE);
            subNode.InnerText = (m_SpectrumType).ToString();
            node.AppendChild(subNode);
           
            subNode = node.OwnerDocument.CreateElement(XML_EXPVALUE);
            subNode.InnerText = m_Expvalue.ToString();
            node.AppendChild(subNode);
        }
    

    }
}
