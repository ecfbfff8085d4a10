using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 非稳态谐波算法参数
    /// </summary>
    public class DistortionParam
    {
        protected const string XML_DATACOUNT = "DataCount";
        protected const string XML_OVERLAP = "Overlap";
        protected const string XML_CALTYPE = "CalType";
        protected const string XML_ISSOURCESIGNALTIMESERIAL = "IsSourceSignalTimeSerial";
        protected const string XML_WINDOWPARAM = "WindowParam";

        /// <summary>计算数据块大小</summary>
        public int DataCount;
        /// <summary>重叠度</summary>
        public int m_nOverlap;
        /// <summary>计算方式 0-均值 1-最大值 2-最小值 3-RMS</summary>
        public int m_CalType;
        /// <summary>源信号是否时间序列 1-是 0-否</summary>
        public int isSourceSignalTimeSerial;
        /// <summary>加窗参数</summary>
        public WindowParam m_WindowParam;

        public DistortionParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            DataCount = 1024;
            m_nOverlap = 0;
            m_CalType = 0;
            isSourceSignalTimeSerial = 1;
            m_WindowParam = new WindowParam();
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(DistortionParam param)
        {
            return DataCount == param.DataCount &&
                m_nOverlap == param.m_nOverlap &&
                m_CalType == param.m_CalType &&
                isSourceSignalTimeSerial == param.isSourceSignalTimeSerial &&
                m_WindowParam.IsSameParam(param.m_WindowParam);
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public DistortionParam Clone()
        {
            DistortionParam param = (DistortionParam)MemberwiseClone();
            param.m_WindowParam = m_WindowParam.Clone();
            return param;
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveParamNode(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_DATACOUNT, DataCount);
            ObdeVio.ExtFun.AddChild(node, XML_OVERLAP, m_nOverlap);
            ObdeVio.ExtFun.AddChild(node, XML_CALTYPE, m_CalType);
            ObdeVio.ExtFun.AddChild(node, XML_ISSOURCESIGNALTIMESERIAL, isSourceSignalTimeSerial);
            XmlElement elem = node.OwnerDocument.CreateElement(XML_WINDOWPARAM);
            m_WindowParam.Save(elem);
            node.AppendChild(elem);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void LoadParamNode(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_DATACOUNT, ref DataCount);
            ObdeVio.ExtFun.GetValue(node, XML_OVERLAP, ref m_nOverlap);
            ObdeVio.ExtFun.GetValue(node, XML_CALTYPE, ref m_CalType);
            ObdeVio.ExtFun.GetValue(node, XML_ISSOURCESIGNALTIMESERIAL, ref isSourceSignalTimeSerial);
            XmlNode elem = node.SelectSingleNode(XML_WINDOWPARAM);
            if (elem != null)
                m_WindowParam.Load(elem);
        }

        /// <summary>
        /// 设置计算数据的方式
        /// </summary>
        public void SetCalType(int calType)
        {
            m_CalType = calType;
        }
    }
}
