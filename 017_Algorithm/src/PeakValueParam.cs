/*
 * Holds the peak-value settings: maximum frequency, frequency resolution, the GeZhi value and the
 * window type. It reads and writes them as named child values of an XML node through
 * ObdeVio.ExtFun. LoadParam and SaveParam use the same four tag names, so a saved node loads back
 * into the same fields.
 */
namespace Algorithm
{
    /// <summary>
    /// 求峰值参数类
    /// </summary>
    public class PeakValueParam
    {
        public const string XML_PEAKVALUEPARAM = "PeakValueParam";
        protected const string XML_FMAX = "Fmax";
        protected const string XML_LOR = "Lor";
        protected const string XML_GEZHI = "GeZhi";
        protected const string XML_WINDOWPARAM = "WindowParam";
        private const string XML_ANALYSISBLOCKSIZE = "AnalysisBlockSize";

        /// <summary>
        /// 每块最大点数
        /// </summary>
        public const int ONE_MAX_COUNT = 40000;

        /// <summary>
        /// 最大频率
        /// </summary>
        public int m_Fmax;
        /// <summary>
        /// 频率分辨率
        /// </summary>
        public int m_Lor;
        /// <summary>
        /// 格值（去噪）
        /// </summary>
        public float m_fltGeZhi;

        /// <summary>
        /// 窗参数
        /// </summary>
        public WIN_TYPE m_WindowParam;

        /// <summary>
        /// 拷贝一份新配置
        /// </summary>
        public PeakValueParam Clone()
        {
            // A memberwise copy is enough here, because the int and float fields are copied by
            // value.
            PeakValueParam newclass = (PeakValueParam)this.MemberwiseClone();
            return newclass;
        }

        public bool IsSameParam(PeakValueParam param)
        {
            // Only Fmax and Lor are compared, so two parameter sets that differ only in GeZhi or
            // window type count as the same. A null argument throws NullReferenceException.
            if (this.m_Fmax != param.m_Fmax ||
                this.m_Lor != param.m_Lor)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// XML配置载入
        /// </summary>
        public void LoadParam(System.Xml.XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_FMAX, ref m_Fmax);
            ObdeVio.ExtFun.GetValue(node, XML_GEZHI, ref m_fltGeZhi);
            ObdeVio.ExtFun.GetValue(node, XML_LOR, ref m_Lor);

            {
                // The window type is read as an int and then cast to WIN_TYPE.
                int nValue = 0;
                ObdeVio.ExtFun.GetValue(node, XML_WINDOWPARAM, ref nValue);
                m_WindowParam = (WIN_TYPE)nValue;
            }
        }
        /// <summary>
        /// XML配置保存
        /// </summary>
        public void SaveParam(System.Xml.XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_FMAX, this.m_Fmax);

            ObdeVio.ExtFun.AddChild(node, XML_GEZHI, this.m_fltGeZhi);

            ObdeVio.ExtFun.AddChild(node, XML_LOR, this.m_Lor);
            ObdeVio.ExtFun.AddChild(node, XML_WINDOWPARAM, this.m_WindowParam);
        }
    }

}
