using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 统计分析算法参数
    /// </summary>
    public class StatAlgParam
    {
        protected const string XML_CALTYPE = "CalType";
        protected const string XML_INTERVAL = "Interval";
        protected const string XML_OVERLAP = "Overlap";
        protected const string XML_BLOCKSIZE = "BlockSize";
        protected const string XML_DATATYPE = "DataType";
        protected const string XML_OCTCOUNT = "OctCount";
        protected const string XML_SECOND = "Second";
        protected const string XML_FREQRANK = "FreqRank";
        protected const string XML_STARTFREQ = "StartFreq";
        protected const string XML_ENDFREQ = "EndFreq";
        protected const string XML_STATMAX = "StatMax";
        protected const string XML_STATMIN = "StatMin";

        /// <summary>计算方式</summary>
        public int m_nCalType;
        /// <summary>统计间隔</summary>
        public int m_nInterval;
        /// <summary>重叠度</summary>
        public int m_nOverlap;
        /// <summary>统计数据块大小</summary>
        public int m_BlockSize;
        /// <summary>数据类型</summary>
        public DataType m_DataType;
        /// <summary>倍频程数</summary>
        public int m_OctCount;
        /// <summary>统计时长(秒)</summary>
        public double m_Second;
        /// <summary>是否按频段统计</summary>
        public bool m_bFreqRank;
        /// <summary>起始频率</summary>
        public float m_fltStartFreq;
        /// <summary>终止频率</summary>
        public float m_fltEndFreq;
        /// <summary>统计最大值</summary>
        public bool m_StatMax;
        /// <summary>统计最小值</summary>
        public bool m_StatMin;

        public StatAlgParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_nCalType = 0;
            m_nInterval = 1;
            m_nOverlap = 0;
            m_BlockSize = 1024;
            m_OctCount = 3;
            m_Second = 1;
            m_bFreqRank = false;
            m_fltStartFreq = 0;
            m_fltEndFreq = 0;
            m_StatMax = true;
            m_StatMin = true;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(StatAlgParam param)
        {
            return m_nCalType == param.m_nCalType &&
                m_nInterval == param.m_nInterval &&
                m_nOverlap == param.m_nOverlap &&
                m_BlockSize == param.m_BlockSize &&
                m_DataType == param.m_DataType &&
                m_OctCount == param.m_OctCount &&
                m_Second == param.m_Second &&
                m_bFreqRank == param.m_bFreqRank &&
                m_fltStartFreq == param.m_fltStartFreq &&
                m_fltEndFreq == param.m_fltEndFreq &&
                m_StatMax == param.m_StatMax &&
                m_StatMin == param.m_StatMin;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public StatAlgParam Clone()
        {
            return (StatAlgParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveAlgParamEx(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_CALTYPE, m_nCalType);
            ObdeVio.ExtFun.AddChild(node, XML_INTERVAL, m_nInterval);
            ObdeVio.ExtFun.AddChild(node, XML_OVERLAP, m_nOverlap);
            ObdeVio.ExtFun.AddChild(node, XML_BLOCKSIZE, m_BlockSize);
            ObdeVio.ExtFun.AddChild(node, XML_DATATYPE, (int)m_DataType);
            ObdeVio.ExtFun.AddChild(node, XML_OCTCOUNT, m_OctCount);
            ObdeVio.ExtFun.AddChild(node, XML_SECOND, m_Second);
            ObdeVio.ExtFun.AddChild(node, XML_FREQRANK, m_bFreqRank);
            ObdeVio.ExtFun.AddChild(node, XML_STARTFREQ, m_fltStartFreq);
            ObdeVio.ExtFun.AddChild(node, XML_ENDFREQ, m_fltEndFreq);
            ObdeVio.ExtFun.AddChild(node, XML_STATMAX, m_StatMax);
            ObdeVio.ExtFun.AddChild(node, XML_STATMIN, m_StatMin);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void ReadAlgParamEx(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_CALTYPE, ref m_nCalType);
            ObdeVio.ExtFun.GetValue(node, XML_INTERVAL, ref m_nInterval);
            ObdeVio.ExtFun.GetValue(node, XML_OVERLAP, ref m_nOverlap);
            ObdeVio.ExtFun.GetValue(node, XML_BLOCKSIZE, ref m_BlockSize);
            int nDataType = (int)m_DataType;
            ObdeVio.ExtFun.GetValue(node, XML_DATATYPE, ref nDataType);
            m_DataType = (DataType)nDataType;
            ObdeVio.ExtFun.GetValue(node, XML_OCTCOUNT, ref m_OctCount);
            ObdeVio.ExtFun.GetValue(node, XML_SECOND, ref m_Second);
            ObdeVio.ExtFun.GetValue(node, XML_FREQRANK, ref m_bFreqRank);
            ObdeVio.ExtFun.GetValue(node, XML_STARTFREQ, ref m_fltStartFreq);
            ObdeVio.ExtFun.GetValue(node, XML_ENDFREQ, ref m_fltEndFreq);
            ObdeVio.ExtFun.GetValue(node, XML_STATMAX, ref m_StatMax);
            ObdeVio.ExtFun.GetValue(node, XML_STATMIN, ref m_StatMin);
        }
    }
}
