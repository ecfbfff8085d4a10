using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 状态线算法参数
    /// </summary>
    public class StatusLineParam
    {
        protected const string XML_ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        protected const string XML_GEZHI = "Gezhi";
        protected const string XML_WINDOWPARAM = "WindowParam";

        /// <summary>分析块大小</summary>
        public int m_AnalysisBlockSize;
        /// <summary>谱线分辨力</summary>
        public string Gezhi;
        /// <summary>窗类型</summary>
        public WIN_TYPE WindowParam;

        public StatusLineParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_AnalysisBlockSize = 1024;
            Gezhi = "0";
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(StatusLineParam param)
        {
            return m_AnalysisBlockSize == param.m_AnalysisBlockSize &&
                Gezhi == param.Gezhi &&
                WindowParam == param.WindowParam;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public StatusLineParam Clone()
        {
            return (StatusLineParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveParam(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_ANALYSISBLOCKSIZE, m_AnalysisBlockSize);
            ObdeVio.ExtFun.AddChild(node, XML_GEZHI, Gezhi);
            ObdeVio.ExtFun.AddChild(node, XML_WINDOWPARAM, (int)WindowParam);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void LoadParam(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_ANALYSISBLOCKSIZE, ref m_AnalysisBlockSize);
            ObdeVio.ExtFun.GetValue(node, XML_GEZHI, ref Gezhi);
            int nWindowParam = (int)WindowParam;
            ObdeVio.ExtFun.GetValue(node, XML_WINDOWPARAM, ref nWindowParam);
            WindowParam = (WIN_TYPE)nWindowParam;
        }
    }
}
