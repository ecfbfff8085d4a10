using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 相关分析算法参数
    /// </summary>
    public class CorrelationAlgParam
    {
        protected const string XML_ANALYSISCOUNT = "AnalysisCount";
        protected const string XML_PPFLTXX = "Ppfltxx";
        protected const string XML_PPFLTYY = "Ppfltyy";

        /// <summary>分析点数</summary>
        public int m_AnalysisCount;
        /// <summary>是否计算自相关xx</summary>
        public bool m_ppfltxx;
        /// <summary>是否计算自相关yy</summary>
        public bool m_ppfltyy;

        public CorrelationAlgParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_AnalysisCount = 1024;
            m_ppfltxx = true;
            m_ppfltyy = true;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(CorrelationAlgParam param)
        {
            return m_AnalysisCount == param.m_AnalysisCount &&
                m_ppfltxx == param.m_ppfltxx &&
                m_ppfltyy == param.m_ppfltyy;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public CorrelationAlgParam Clone()
        {
            return (CorrelationAlgParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveAlgParamEx(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_ANALYSISCOUNT, m_AnalysisCount);
            ObdeVio.ExtFun.AddChild(node, XML_PPFLTXX, m_ppfltxx);
            ObdeVio.ExtFun.AddChild(node, XML_PPFLTYY, m_ppfltyy);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void ReadAlgParamEx(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_ANALYSISCOUNT, ref m_AnalysisCount);
            ObdeVio.ExtFun.GetValue(node, XML_PPFLTXX, ref m_ppfltxx);
            ObdeVio.ExtFun.GetValue(node, XML_PPFLTYY, ref m_ppfltyy);
        }
    }
}
