using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 重采样算法参数
    /// </summary>
    public class ReSampleParam
    {
        protected const string XML_RESAMPLEFREQ = "ReSampleFreq";

        /// <summary>重采样频率</summary>
        public float m_ReSampleFreq;

        public ReSampleParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_ReSampleFreq = 1000;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(ReSampleParam param)
        {
            return m_ReSampleFreq == param.m_ReSampleFreq;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public ReSampleParam Clone()
        {
            return (ReSampleParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveParamNode(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_RESAMPLEFREQ, m_ReSampleFreq);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void LoadParamNode(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_RESAMPLEFREQ, ref m_ReSampleFreq);
        }
    }
}
