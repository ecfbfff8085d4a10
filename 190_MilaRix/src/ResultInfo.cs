/*
 * Holds one result as two strings, a time and a value, and writes them to XML or reads them back
 * as Time and Value child elements. Reset blanks both, and CopyData takes both from another
 * result. WpfSignalResult wraps these children in an element named by XML_VALUEINFO.
 */
using System.Xml;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 结果数据
    /// </summary>
    class ResultInfo
    {
        /// <summary>
        /// 一个结果
        /// </summary>
        public const string XML_VALUEINFO = "ValueInfo";
        const string XML_TIME = "Time";
        const string XML_VALUE = "Value";


        /// <summary>
        /// Both fields are public, and WpfSignalResult reads and writes them directly, so Reset and
        /// CopyData are not the only ways they change.
        /// </summary>
        public string m_Time;
        public string m_Value;

        public ResultInfo(string time, string val)
        {
            this.m_Time = time;
            this.m_Value = val;
        }
 
        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Blanking the value makes WpfSignalResult.IsCaled report false until a new value is
            // set.
            this.m_Time = "";
            this.m_Value = "";
        }

        /// <summary>
        /// 移动结果
        /// </summary>
        /// <param name="info"></param>
        public void CopyData(ResultInfo info)
        {
            this.m_Time = info.m_Time;
            this.m_Value = info.m_Value;
        }

        /// <summary>
        /// 保存结果信息
        /// </summary>
        /// <param name="element"></param>
        public void SaveLayOut(XmlElement element)
        {
            //时间
            ExtFun.AddChild(element, XML_TIME, m_Time);
            //最大值
            ExtFun.AddChild(element, XML_VALUE, m_Value);
        }
        /// <summary>
        /// 加载布局
        /// </summary>
        /// <param name="node"></param>
        public void LoadLayOut(XmlNode node)
        {
            //时间
            ExtFun.GetValue(node, XML_TIME, ref m_Time);
            //最大值
            ExtFun.GetValue(node, XML_VALUE, ref m_Value);
        }
    }
}
