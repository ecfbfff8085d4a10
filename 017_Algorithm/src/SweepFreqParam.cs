/*
 * Holds the sweep-frequency setting, the analysis block size, and writes it to and reads it from
 * XML under one child name, so LoadParam reads back what SaveParam wrote. Clone and IsSameParam
 * let callers keep a copy and compare it later to detect changes.
 */
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class SweepFreqParam
    {
        /// <summary>
        /// 分析块大小节点名
        /// </summary>
        private const string XML_ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        /// <summary>
        /// 扫频设置参数
        /// </summary>
        public const string XML_SWEEPFREQPARAM = "SweepFreqParam";
        /// <summary>
        /// 分析块大小
        /// </summary>
        public int m_AnalysisBlockSize;

        /// <summary>
        /// 保存参数到XML
        /// </summary>
        public void SaveParam(XmlElement element)
        {
            element.AddChild(XML_ANALYSISBLOCKSIZE, m_AnalysisBlockSize);
        }
        /// <summary>
        /// 读取xml到Param
        /// </summary>
        public void LoadParam(XmlNode node)
        {
            node.GetValue(XML_ANALYSISBLOCKSIZE, ref m_AnalysisBlockSize);
        }

        /// <summary>
        /// 克隆
        /// </summary>
        public SweepFreqParam Clone()
        {
            // A shallow copy is enough here because the only instance field is an int.
            return this.MemberwiseClone() as SweepFreqParam;
        }

        public bool IsSameParam(SweepFreqParam param)
        {
            // The block size is the only field, so it alone decides equality.
            if (m_AnalysisBlockSize != param.m_AnalysisBlockSize)
            {
                return false;
            }
            return true;
        }
    }

}
