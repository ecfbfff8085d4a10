/*
 * Holds a spectral line count and a list of float values, gives each copy its own list, and stores
 * both as two child elements of a given XML node. The save method writes the count as text and the
 * list as comma-joined invariant-culture numbers. The load method reads these back with the same
 * culture, so a saved list reloads the same on any locale. Either child element may be absent on
 * load; the matching field then keeps its current value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
namespace Algorithm
{/// <summary>
 /// 频域数据解压参数类
 /// </summary>
    public class FreqDatasClearAlgParam
    {
        public const string XML_FREQDATASCLEARALGPARAM = "FreqDatasClearParam";//频域数据解压参数节点
        protected const string XML_FREQCOUNT = "FreqCount";//频域数据解压谱线数目
        protected const string XML_LIST_FREQDATAS = "ListFreqDatas";//频域数据列表
        public int m_FreqCount;
        public List<float> m_ListFreqData;//输入的频域数据

        public FreqDatasClearAlgParam()
        {
            m_FreqCount = 0;

            m_ListFreqData = new List<float>();
        }
        /// <summary>
        /// 克隆算法的参数类
        /// </summary>
        /// <returns>算法的参数类</returns>
        public FreqDatasClearAlgParam Clone()
        {
            // MemberwiseClone copies m_FreqCount but leaves both objects pointing at one list, so
            // the list is rebuilt below; without that, editing the clone's values would also
            // change the original.
            FreqDatasClearAlgParam ret = this.MemberwiseClone() as FreqDatasClearAlgParam;
            ret.m_ListFreqData = new List<float>();
            for (int i = 0; i < this.m_ListFreqData.Count; i++)
            {
                ret.m_ListFreqData.Add(this.m_ListFreqData[i]);
            }

            return ret;
        }

        /// <summary>
        /// 保存算法配置参数
        /// </summary>
        /// <param name="node">xml节点</param>
        public void SaveAlgParam(XmlElement node)
        {
            // The node must belong to a document, since its OwnerDocument creates the children;
            // FreqCount is appended before ListFreqDatas.
            XmlElement xmlElem=node.OwnerDocument.CreateElement(XML_FREQCOUNT);
            xmlElem.InnerText = m_FreqCount.ToString();
            node.AppendChild(xmlElem);

            XmlElement childElem=node.OwnerDocument.CreateElement(XML_LIST_FREQDATAS);

            string strDatas="";
            for(int i =0;i<m_ListFreqData.Count;i++)
            {
                // Invariant culture keeps the decimal point as '.', so it never clashes with the
                // ',' separator; for example [1.5, 2] is written as "1.5,2", and an empty list
                // gives empty text.
                strDatas += m_ListFreqData[i].ToString(CultureInfo.InvariantCulture);
                if(i!=m_ListFreqData.Count-1)
                    strDatas+=",";
            }
            childElem.InnerText=strDatas;
            node.AppendChild(childElem);
        }
        /// <summary>
        /// 加载算法配置参数
        /// </summary>
        /// <param name="node">xml节点</param>
        public void LoadAlgParam(XmlNode node)
        {
            XmlNode xmlElem=node.SelectSingleNode(XML_FREQCOUNT);
            // When FreqCount is absent the count is left unchanged; when present but not an
            // integer, TryParse sets it to 0.
            if(xmlElem!=null)
                int.TryParse(xmlElem.InnerText,out m_FreqCount);

            XmlNode childElem=node.SelectSingleNode(XML_LIST_FREQDATAS);
            if(childElem!=null)
            {
                // The old values are dropped only when ListFreqDatas exists, so loading never
                // appends to earlier data.
                m_ListFreqData.Clear();
                // "".Split(',') returns one empty piece, which would add a spurious 0, so empty
                // text is special-cased.
                string[] pList=childElem.InnerText.Length == 0 ? new string[0] : childElem.InnerText.Split(',');
                for(int i =0;i<pList.Length;i++)
                {
                    float data;
                    // An entry that does not parse is still added as 0, so the list length always
                    // matches the number of comma-separated pieces; an empty text yields an empty
                    // list.
                    float.TryParse(pList[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out data);
                    m_ListFreqData.Add(data);
                }
            }

        }
    }
}
