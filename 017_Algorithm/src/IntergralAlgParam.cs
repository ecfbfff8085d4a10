using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 积分算法参数
    /// </summary>
    public class IntergralAlgParam
    {
        protected const string XML_INTERGRALTYPE = "IntergralType";
        protected const string XML_COIEF = "Coief";
        protected const string XML_SMOOTH = "Smooth";
        protected const string XML_DOWNFREQ = "DownFreq";
        protected const string XML_RANKCOUNT = "RankCount";

        /// <summary>积分类型 1-一次积分 2-二次积分</summary>
        public int m_nIntergralType;
        /// <summary>积分系数</summary>
        public float m_fltCoief;
        /// <summary>是否平滑</summary>
        public bool m_bSmooth;
        /// <summary>滤波下限频率</summary>
        public float m_fltDownFreq;
        /// <summary>滤波阶数</summary>
        public int m_nRankCount;

        public IntergralAlgParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_nIntergralType = 1;
            m_fltCoief = 1.0f;
            m_bSmooth = false;
            m_fltDownFreq = 0.3f;
            m_nRankCount = 4;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(IntergralAlgParam param)
        {
            return m_nIntergralType == param.m_nIntergralType &&
                m_fltCoief == param.m_fltCoief &&
                m_bSmooth == param.m_bSmooth &&
                m_fltDownFreq == param.m_fltDownFreq &&
                m_nRankCount == param.m_nRankCount;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public IntergralAlgParam Clone()
        {
            return (IntergralAlgParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveAlgParamEx(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_INTERGRALTYPE, m_nIntergralType);
            ObdeVio.ExtFun.AddChild(node, XML_COIEF, m_fltCoief);
            ObdeVio.ExtFun.AddChild(node, XML_SMOOTH, m_bSmooth);
            ObdeVio.ExtFun.AddChild(node, XML_DOWNFREQ, m_fltDownFreq);
            ObdeVio.ExtFun.AddChild(node, XML_RANKCOUNT, m_nRankCount);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void ReadAlgParamEx(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_INTERGRALTYPE, ref m_nIntergralType);
            ObdeVio.ExtFun.GetValue(node, XML_COIEF, ref m_fltCoief);
            ObdeVio.ExtFun.GetValue(node, XML_SMOOTH, ref m_bSmooth);
            ObdeVio.ExtFun.GetValue(node, XML_DOWNFREQ, ref m_fltDownFreq);
            ObdeVio.ExtFun.GetValue(node, XML_RANKCOUNT, ref m_nRankCount);
        }
    }
}
