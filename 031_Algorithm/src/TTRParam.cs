/*
 * Holds one transfer file path, empty until it is read, and saves or reads it as a FilePath child
 * element of an XML node.
 */
using System.Xml;

namespace Algorithm
{
    public class TTRParam
    {
        /// <summary>
        /// 传递函数算法参数
        /// </summary>
        public const string XML_TTRPARAM = "TTRParam";
        private const string XML_FILEPATH = "FilePath";

        public string m_TransFilePath;

        public TTRParam()
        {
            this.m_TransFilePath = string.Empty;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public TTRParam Clone()
        {
            // A member-wise copy, in which the path is the only field.
            return (TTRParam)this.MemberwiseClone();
        }

        public void SaveAlgParam(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_FILEPATH, m_TransFilePath);
        }

        public void ReadAlgParam(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_FILEPATH, ref m_TransFilePath);

        }
    }
}
