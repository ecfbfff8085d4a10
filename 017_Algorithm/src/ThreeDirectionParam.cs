using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 三向算法参数
    /// </summary>
    public class ThreeDirectionParam
    {
        protected const string XML_ANALYSISBLOCKSIZE = "AnalysisBlockSize";

        /// <summary>分析块大小</summary>
        public int m_AnalysisBlockSize;

        public ThreeDirectionParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_AnalysisBlockSize = 1024;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(ThreeDirectionParam param)
        {
            return m_AnalysisBlockSize == param.m_AnalysisBlockSize;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public ThreeDirectionParam Clone()
        {
            return (ThreeDirectionParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveParam(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_ANALYSISBLOCKSIZE, m_AnalysisBlockSize);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void LoadParam(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_ANALYSISBLOCKSIZE, ref m_AnalysisBlockSize);
        }
    }
}
