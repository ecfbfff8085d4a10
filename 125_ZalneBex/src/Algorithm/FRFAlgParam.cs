using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 传递函数(FRF)算法参数：频谱参数、传函类型、存储类型和参考通道的窗
    /// </summary>
    public class FRFAlgParam
    {
        protected const string XML_TRANSTYPE = "TransType";
        protected const string XML_STORETYPE = "StoreType";
        protected const string XML_REFWINDOWPARAM = "RefWindowParam";

        /// <summary>
        /// 频谱参数(平均方式、平均次数、重叠、谱线分辨力、响应通道的窗)
        /// </summary>
        public FFTAlgParam m_FFTAlgParam;
        /// <summary>
        /// 传函类型：0 H1，1 H2，2 H1反，3 H2反，4 HV(见Arithmetic.TRF_TYPE_*)
        /// </summary>
        public int m_nTransType;
        /// <summary>
        /// 存储类型：0为时间窗(有重叠)，其它不重叠
        /// </summary>
        public int m_nStoreType;
        /// <summary>
        /// 参考通道的窗
        /// </summary>
        public WindowParam m_RefWindowParam;

        public FRFAlgParam()
        {
            m_FFTAlgParam = new FFTAlgParam();
            m_FFTAlgParam.m_WindowParam = new WindowParam();
            m_RefWindowParam = new WindowParam();
        }

        public FRFAlgParam Clone()
        {
            FRFAlgParam param = (FRFAlgParam)MemberwiseClone();
            param.m_FFTAlgParam = m_FFTAlgParam.Clone();
            param.m_RefWindowParam = m_RefWindowParam.Clone();
            return param;
        }

        public bool IsSameParam(FRFAlgParam param)
        {
            return m_nTransType == param.m_nTransType
                && m_nStoreType == param.m_nStoreType
                && m_FFTAlgParam.IsSameParam(param.m_FFTAlgParam)
                && m_RefWindowParam.IsSameParam(param.m_RefWindowParam);
        }

        public void SaveAlgParam(XmlElement node)
        {
            ExtFun.AddChild(node, XML_TRANSTYPE, m_nTransType);
            ExtFun.AddChild(node, XML_STORETYPE, m_nStoreType);

            XmlElement fftnode = node.OwnerDocument.CreateElement(FFTAlgParam.FFTALGPARAM);
            m_FFTAlgParam.SaveAlgParam(fftnode);
            node.AppendChild(fftnode);

            XmlElement winnode = node.OwnerDocument.CreateElement(XML_REFWINDOWPARAM);
            m_RefWindowParam.Save(winnode);
            node.AppendChild(winnode);
        }

        public void ReadAlgParam(XmlNode node)
        {
            ExtFun.GetValue(node, XML_TRANSTYPE, ref m_nTransType);
            ExtFun.GetValue(node, XML_STORETYPE, ref m_nStoreType);

            XmlNode fftnode = node.SelectSingleNode(FFTAlgParam.FFTALGPARAM);
            if (fftnode != null)
            {
                m_FFTAlgParam.ReadAlgParam(fftnode);
            }
            XmlNode winnode = node.SelectSingleNode(XML_REFWINDOWPARAM);
            if (winnode != null)
            {
                m_RefWindowParam.Load(winnode);
            }
        }
    }
}
