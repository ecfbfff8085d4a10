/*
 * Holds a linearity calibration result: a frequency kept as text, a linearity value and a list of
 * LineResultItem entries. Reset, run by the constructor, sets the frequency to 160, clears the
 * linearity and empties the list. SaveLayOut writes the two values and an Items element with one
 * LineResultItem child per entry, and LoadLayOut reads that layout back, replacing the entries.
 */
using System.Collections.Generic;
using System.Xml;

namespace CalibrateSystem
{
    /// <summary>
    /// 线性度矫准结果类
    /// </summary>
    public class LineResult
    {
        public const string Xml_LineResult = "LineResult";
        const string Xml_Freq = "Freq";
        const string Xml_Linear = "Linear";

        /// <summary>
        /// This is the same container name FreqRespondResult uses; each is looked up only as a
        /// direct child of its own node, so the two do not clash.
        /// </summary>
        const string Xml_LineResultItems = "Items";

        //测试默认频率
        string m_Freq;
        //线性度
        string m_Linear;
        //线性度矫准结果
        List<LineResultItem> m_lstItem;

        //构造函数
        public LineResult()
        {
            m_lstItem = new List<LineResultItem>();
            Reset();
        }

        //重置
        public void Reset()
        {
            m_Freq = "160";
            m_Linear = "";
            m_lstItem.Clear();
        }

        /// <summary>
        /// 是否存在数据
        /// </summary>
        public bool IsExistResult
        {
            get { return m_lstItem.Count > 0; }
        } 

        /// <summary>
        /// 设置矫准的默认频率
        /// </summary>
        /// <param name="freq"></param>
        public void SetFreq(float freq)
        {
            // float.ToString() uses the current culture, so 160.5 can be stored as "160,5" where
            // the decimal separator is a comma.
            m_Freq = freq.ToString();
        }

        /// <summary>
        /// 获取矫准的默认频率
        /// </summary>
        /// <returns></returns>
        public string GetFreq()
        {
            return m_Freq;
        }

        /// <summary>
        /// 设置线性度
        /// </summary>
        /// <param name="linear"></param>
        public void SetLinear(string linear)
        {
            m_Linear = linear;
        }

        /// <summary>
        /// 获取线性度
        /// </summary>
        /// <returns></returns>
        public string GetLinear()
        {
            return m_Linear;
        }


        /// <summary>
        /// 获取结果项
        /// </summary>
        /// <returns></returns>
        public List<LineResultItem> GetItems()
        {
            // Returns the live list, and callers add entries through it; the list is only cleared,
            // never replaced, so the reference stays valid.
            return m_lstItem;
        }

        /// <summary>
        /// 保存属性
        /// </summary>
        /// <param name="element"></param>
        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, Xml_Freq, m_Freq);
            ObdeVio.ExtFun.AddChild(element, Xml_Linear, m_Linear);

            XmlElement ele = element.OwnerDocument.CreateElement(Xml_LineResultItems);
            foreach (LineResultItem item in m_lstItem)
            {
                // This literal tag must match the one LoadLayOut selects, because save and load
                // each spell it out separately.
                XmlElement eleNew = element.OwnerDocument.CreateElement("LineResultItem");
                item.SaveLayOut(eleNew);
                ele.AppendChild(eleNew);
            }
            element.AppendChild(ele);
        }

        /// <summary>
        /// 读取属性
        /// </summary>
        /// <param name="node"></param>
        public void LoadLayOut(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, Xml_Freq, ref m_Freq);
            ObdeVio.ExtFun.GetValue(node, Xml_Linear, ref m_Linear);

            // Clearing first makes a load replace the entries rather than add to them.
            m_lstItem.Clear();
            XmlNode eleData = node.SelectSingleNode(Xml_LineResultItems);
            XmlNodeList nodeList = eleData.SelectNodes("LineResultItem");
            if (nodeList != null && nodeList.Count > 0)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    LineResultItem item = new LineResultItem();
                    item.LoadLayOut(nodeList[i]);
                    m_lstItem.Add(item);
                }
            }
        }
    }
}
