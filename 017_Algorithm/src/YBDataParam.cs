using System.Collections.Generic;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 应变数据算法参数
    /// </summary>
    public class YBDataParam
    {
        protected const string XML_ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        protected const string XML_DATATYPE = "DataType";
        protected const string XML_SECOND = "Second";
        protected const string XML_W1 = "W1";
        protected const string XML_W2 = "W2";
        protected const string XML_L = "L";
        protected const string XML_K = "K";
        protected const string XML_E = "E";
        protected const string XML_DATALIMIT = "DataLimit";
        protected const string XML_AVGIDX = "AvgIdx";

        /// <summary>分析块大小</summary>
        public int m_AnalysisBlockSize;
        /// <summary>数据类型</summary>
        public int m_DataType;
        /// <summary>统计时长(秒)</summary>
        public double m_Second;
        /// <summary>W1</summary>
        public double m_W1;
        /// <summary>W2</summary>
        public double m_W2;
        /// <summary>L</summary>
        public float m_L;
        /// <summary>K</summary>
        public float m_K;
        /// <summary>弹性模量</summary>
        public float m_E;
        /// <summary>是否限制数据范围</summary>
        public bool m_bDataLimit;
        /// <summary>参与平均的序号</summary>
        public List<int> m_lstAvgIdx;

        public YBDataParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_AnalysisBlockSize = 1024;
            m_DataType = 0;
            m_Second = 1;
            m_W1 = 0;
            m_W2 = 0;
            m_L = 0;
            m_K = 0;
            m_E = 0;
            m_bDataLimit = false;
            m_lstAvgIdx = new List<int>();
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(YBDataParam param)
        {
            return m_AnalysisBlockSize == param.m_AnalysisBlockSize &&
                m_DataType == param.m_DataType &&
                m_Second == param.m_Second &&
                m_W1 == param.m_W1 &&
                m_W2 == param.m_W2 &&
                m_L == param.m_L &&
                m_K == param.m_K &&
                m_E == param.m_E &&
                m_bDataLimit == param.m_bDataLimit &&
                System.Linq.Enumerable.SequenceEqual(m_lstAvgIdx, param.m_lstAvgIdx);
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public YBDataParam Clone()
        {
            YBDataParam param = (YBDataParam)MemberwiseClone();
            param.m_lstAvgIdx = new List<int>(m_lstAvgIdx);
            return param;
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveParam(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_ANALYSISBLOCKSIZE, m_AnalysisBlockSize);
            ObdeVio.ExtFun.AddChild(node, XML_DATATYPE, m_DataType);
            ObdeVio.ExtFun.AddChild(node, XML_SECOND, m_Second);
            ObdeVio.ExtFun.AddChild(node, XML_W1, m_W1);
            ObdeVio.ExtFun.AddChild(node, XML_W2, m_W2);
            ObdeVio.ExtFun.AddChild(node, XML_L, m_L);
            ObdeVio.ExtFun.AddChild(node, XML_K, m_K);
            ObdeVio.ExtFun.AddChild(node, XML_E, m_E);
            ObdeVio.ExtFun.AddChild(node, XML_DATALIMIT, m_bDataLimit);
            ObdeVio.ExtFun.AddChild(node, XML_AVGIDX, string.Join(",", m_lstAvgIdx));
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void LoadParam(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_ANALYSISBLOCKSIZE, ref m_AnalysisBlockSize);
            ObdeVio.ExtFun.GetValue(node, XML_DATATYPE, ref m_DataType);
            ObdeVio.ExtFun.GetValue(node, XML_SECOND, ref m_Second);
            ObdeVio.ExtFun.GetValue(node, XML_W1, ref m_W1);
            ObdeVio.ExtFun.GetValue(node, XML_W2, ref m_W2);
            ObdeVio.ExtFun.GetValue(node, XML_L, ref m_L);
            ObdeVio.ExtFun.GetValue(node, XML_K, ref m_K);
            ObdeVio.ExtFun.GetValue(node, XML_E, ref m_E);
            ObdeVio.ExtFun.GetValue(node, XML_DATALIMIT, ref m_bDataLimit);
            string strAvgIdx = ObdeVio.ExtFun.GetValue(node, XML_AVGIDX);
            if (!string.IsNullOrEmpty(strAvgIdx))
                m_lstAvgIdx = new List<int>(System.Linq.Enumerable.Select(strAvgIdx.Split(','), s => int.Parse(s)));
        }
    }
}
