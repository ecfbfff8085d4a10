using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 微分算法参数
    /// </summary>
    public class DifferentialAlgParam
    {
        protected const string XML_DIFFERENTIALTYPE = "DifferentialType";
        protected const string XML_COIEF = "Coief";
        protected const string XML_FILTER = "Filter";
        protected const string XML_UPFREQ = "UpFreq";
        protected const string XML_RANKCOUNT = "RankCount";

        /// <summary>微分类型 1-一次微分 2-二次微分</summary>
        public int m_nDifferentialType;
        /// <summary>微分系数</summary>
        public float m_fltCoief;
        /// <summary>是否先滤波</summary>
        public bool m_bFilter;
        /// <summary>滤波上限频率</summary>
        public float m_fltUpFreq;
        /// <summary>滤波阶数</summary>
        public int m_nRankCount;

        public DifferentialAlgParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_nDifferentialType = 1;
            m_fltCoief = 1.0f;
            m_bFilter = false;
            m_fltUpFreq = 0;
            m_nRankCount = 4;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(DifferentialAlgParam param)
        {
            return m_nDifferentialType == param.m_nDifferentialType &&
                m_fltCoief == param.m_fltCoief &&
                m_bFilter == param.m_bFilter &&
                m_fltUpFreq == param.m_fltUpFreq &&
                m_nRankCount == param.m_nRankCount;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public DifferentialAlgParam Clone()
        {
            return (DifferentialAlgParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveAlgParamEx(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_DIFFERENTIALTYPE, m_nDifferentialType);
            ObdeVio.ExtFun.AddChild(node, XML_COIEF, m_fltCoief);
            ObdeVio.ExtFun.AddChild(node, XML_FILTER, m_bFilter);
            ObdeVio.ExtFun.AddChild(node, XML_UPFREQ, m_fltUpFreq);
            ObdeVio.ExtFun.AddChild(node, XML_RANKCOUNT, m_nRankCount);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void ReadAlgParamEx(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_DIFFERENTIALTYPE, ref m_nDifferentialType);
            ObdeVio.ExtFun.GetValue(node, XML_COIEF, ref m_fltCoief);
            ObdeVio.ExtFun.GetValue(node, XML_FILTER, ref m_bFilter);
            ObdeVio.ExtFun.GetValue(node, XML_UPFREQ, ref m_fltUpFreq);
            ObdeVio.ExtFun.GetValue(node, XML_RANKCOUNT, ref m_nRankCount);
        }
    }
}
