using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 频率特性算法参数(本算法无可设置的项)
    /// </summary>
    public class FreqCharacterParam
    {


        public FreqCharacterParam()
        {
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(FreqCharacterParam param)
        {
            // 无可设置的参数，任意两份都相同
            return param != null;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public FreqCharacterParam Clone()
        {
            return (FreqCharacterParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void LoadAlgParam(XmlNode node)
        {
        }
    }
}
