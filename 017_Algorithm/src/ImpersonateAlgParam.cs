/*
 * Holds one parameter set (rank count, an instant index, a start value, an end value and a 20-slot
 * float coefficient array) and moves it to and from XML child elements. SaveAlgParam appends one
 * child element per field under the given element. ReadAlgParam walks the children and hands each
 * one to SetValue by element name, so unknown elements are ignored and absent ones leave the
 * current values. IsSameParam compares the fields, and Clone returns a copy that has its own
 * coefficient array.
 */
using System;
using System.Globalization;
using System.Xml;
namespace Algorithm
{
    public class ImpersonateAlgParam // 模拟算法参数
    {
        public const string XML_IMPERSONATE = "ImpersonateAlgParam";
        protected const string XML_RANKCOUNT = "RankCount";
        protected const string XML_INSTANTINDEX = "InstantIndex";
        protected const string XML_STARTPOS = "StartPos";
        protected const string XML_COUNT = "Count";
        protected const string XML_COIEF = "Coief";

        public int m_nRankCount;
        public int m_nInstantIndex;
        public double m_dbStart;
        public double m_dbEnd;
        public float[] m_fltCoief;
        /// <summary>
        /// Defaults are rank count 2 and coefficients all zero except slot 1, which is 1; the other
        /// fields start at zero.
        /// </summary>
        public ImpersonateAlgParam()
        {
            m_fltCoief = new float[20];
            m_fltCoief[1] = 1;
            m_nRankCount = 2;
            
        }
        public bool IsSameParam(ImpersonateAlgParam param)
        {
            if (m_nRankCount != param.m_nRankCount || m_nInstantIndex != param.m_nInstantIndex
                || m_dbStart != param.m_dbStart || m_dbEnd != param.m_dbEnd
                || m_fltCoief.Length != param.m_fltCoief.Length)
            {
                return false;
            }
            // The lengths were already found equal, so indexing param's array with k stays in
            // range.
            for (int k = 0; k < m_fltCoief.Length; k++)
            {
                if (m_fltCoief[k] != param.m_fltCoief[k])
                    return false;
            }
            return true;
        }
        public void SaveAlgParam(XmlElement node)
        {
            XmlElement nodeConfig;
            string str;
            int i;
            nodeConfig = node.OwnerDocument.CreateElement(XML_RANKCOUNT);
            nodeConfig.InnerText = m_nRankCount.ToString();
            node.AppendChild(nodeConfig);
            //增加瞬时报警分析点参数设置
            nodeConfig = node.OwnerDocument.CreateElement(XML_INSTANTINDEX);
            nodeConfig.InnerText = m_nInstantIndex.ToString();
            node.AppendChild(nodeConfig);
            nodeConfig = node.OwnerDocument.CreateElement(XML_STARTPOS);
            // StartPos and Count are written with the current culture and parsed with it in
            // SetValue, while Coief uses the invariant culture on both sides.
            nodeConfig.InnerText = m_dbStart.ToString();
            node.AppendChild(nodeConfig);
            nodeConfig = node.OwnerDocument.CreateElement(XML_COUNT);
            // The end value is stored under the element named Count.
            nodeConfig.InnerText = m_dbEnd.ToString();
            node.AppendChild(nodeConfig);
            nodeConfig = node.OwnerDocument.CreateElement(XML_COIEF);
            str = "";
            // Builds a comma-separated list with no trailing comma; for the default array this is
            // "0,1,0,…" with 20 entries.
            for (i = 0; i < m_fltCoief.Length; i++)
            {
                str += m_fltCoief[i].ToString(CultureInfo.InvariantCulture);
                if (i == m_fltCoief.Length - 1)
                    break;
                str += ",";
            }
            nodeConfig.InnerText = str;
            node.AppendChild(nodeConfig);
        }
        public void ReadAlgParam(XmlNode node)
        {
            int i;
            for (i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            string[] strs;
            Int32 i;
            Int32 nCount;
            switch (strName)
            {
                case "RankCount":
                    // A failed TryParse sets the out field to 0, so a malformed value resets the
                    // field rather than keeping it.
                    int.TryParse(strValue, out m_nRankCount);
                    break;
                case XML_INSTANTINDEX:
                    int.TryParse(strValue, out m_nInstantIndex);
                    break;
                case "StartPos":
                    double.TryParse(strValue, out m_dbStart);
                    break;
                case "Count":
                    double.TryParse(strValue, out m_dbEnd);
                    break;
                case "Coief":
                    strs = strValue.Split(',');
                    nCount = strs.Length;
                    // Extra values past slot 19 are dropped, and a shorter list such as "2,3"
                    // fills only slots 0 and 1, leaving the other slots unchanged.
                    if (nCount > m_fltCoief.Length)
                        nCount = m_fltCoief.Length;
                    for (i = 0; i < nCount; i++)
                    {
                        float.TryParse(strs[i], NumberStyles.Float, CultureInfo.InvariantCulture, out m_fltCoief[i]);
                    }
                    break;
            }
        }
        public ImpersonateAlgParam Clone()
        {
            ImpersonateAlgParam nodeValue;
            nodeValue = (ImpersonateAlgParam)this.MemberwiseClone();
            // MemberwiseClone would share the array reference, so a new array is allocated and 80
            // bytes (20 floats) are copied into it.
            nodeValue.m_fltCoief = new float[20];
            Buffer.BlockCopy(m_fltCoief, 0, nodeValue.m_fltCoief, 0, sizeof(float) * 20);
            return nodeValue;
        }
    }
}
