using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 冲击响应谱算法参数
    /// </summary>
    public class SRSParam
    {
        protected const string XML_ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        protected const string XML_CALTYPE = "CalType";
        protected const string XML_LOWBOUNDARY = "LowBoundary";
        protected const string XML_HIGHBOUNDARY = "HighBoundary";
        protected const string XML_OCTAVE = "Octave";
        protected const string XML_DAMPRATIO = "DampRatio";
        protected const string XML_BLOWUP = "BlowUp";
        protected const string XML_ISBLOWUPSELECT = "IsBlowUpSelect";
        protected const string XML_TRIGLEVEL = "TrigLevel";
        protected const string XML_DELAYCOUNT = "DelayCount";
        protected const string XML_TRIGSIGNALSERIAL = "TrigSignalSerial";
        protected const string XML_TRIGSIGNALTYPE = "TrigSignalType";
        protected const string XML_SRS = "SRS";
        protected const string XML_MSR = "MSR";
        protected const string XML_NSR = "NSR";
        protected const string XML_PSR = "PSR";
        protected const string XML_RSR = "RSR";
        protected const string XML_WINDOWPARAM = "WindowParam";

        /// <summary>分析块大小</summary>
        public int m_nAnalysisBlockSize;
        /// <summary>计算方式</summary>
        public int m_CalType;
        /// <summary>频率下限</summary>
        public float LowBoundary;
        /// <summary>频率上限</summary>
        public float HighBoundary;
        /// <summary>倍频程(1/Octave)</summary>
        public float Octave;
        /// <summary>阻尼比</summary>
        public float DampRatio;
        /// <summary>放大系数 = 1/(2*阻尼比)</summary>
        public float BlowUp;
        /// <summary>是否以放大系数设置</summary>
        public int IsBlowUpSelect;
        /// <summary>频率点数，由上下限和倍频程算出</summary>
        public int nDataCount;
        /// <summary>触发电平(满度的百分数)</summary>
        public float m_TrigLevel;
        /// <summary>延迟点数</summary>
        public int m_DelayCount;
        /// <summary>触发信号序列号</summary>
        public string m_TrigSignalSerial;
        /// <summary>触发信号类型</summary>
        public int m_TrigSignalType;
        /// <summary>触发信号</summary>
        public Signal m_TrigSignal;
        /// <summary>计算SRS</summary>
        public bool m_pSRS;
        /// <summary>计算MSR</summary>
        public bool m_pMSR;
        /// <summary>计算NSR</summary>
        public bool m_pNSR;
        /// <summary>计算PSR</summary>
        public bool m_pPSR;
        /// <summary>计算RSR</summary>
        public bool m_pRSR;
        /// <summary>加窗参数</summary>
        public WindowParam m_WindowParam;

        public SRSParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_nAnalysisBlockSize = 1024;
            m_CalType = 0;
            LowBoundary = 10;
            HighBoundary = 10000;
            Octave = 3;
            DampRatio = 0.05f;
            BlowUp = 10;
            IsBlowUpSelect = 0;
            nDataCount = 0;
            m_TrigLevel = 0;
            m_DelayCount = 0;
            m_TrigSignalSerial = "";
            m_TrigSignalType = 0;
            m_pSRS = true;
            m_pMSR = false;
            m_pNSR = false;
            m_pPSR = false;
            m_pRSR = false;
            m_WindowParam = new WindowParam { m_nWinType = WIN_TYPE.WIN_TYPE_RECTANGLE };
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(SRSParam param)
        {
            return m_nAnalysisBlockSize == param.m_nAnalysisBlockSize &&
                m_CalType == param.m_CalType &&
                LowBoundary == param.LowBoundary &&
                HighBoundary == param.HighBoundary &&
                Octave == param.Octave &&
                DampRatio == param.DampRatio &&
                BlowUp == param.BlowUp &&
                IsBlowUpSelect == param.IsBlowUpSelect &&
                nDataCount == param.nDataCount &&
                m_TrigLevel == param.m_TrigLevel &&
                m_DelayCount == param.m_DelayCount &&
                m_TrigSignalSerial == param.m_TrigSignalSerial &&
                m_TrigSignalType == param.m_TrigSignalType &&
                m_pSRS == param.m_pSRS &&
                m_pMSR == param.m_pMSR &&
                m_pNSR == param.m_pNSR &&
                m_pPSR == param.m_pPSR &&
                m_pRSR == param.m_pRSR &&
                m_WindowParam.IsSameParam(param.m_WindowParam);
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public SRSParam Clone()
        {
            SRSParam param = (SRSParam)MemberwiseClone();
            param.m_WindowParam = m_WindowParam.Clone();
            return param;
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveGroupEx(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_ANALYSISBLOCKSIZE, m_nAnalysisBlockSize);
            ObdeVio.ExtFun.AddChild(node, XML_CALTYPE, m_CalType);
            ObdeVio.ExtFun.AddChild(node, XML_LOWBOUNDARY, LowBoundary);
            ObdeVio.ExtFun.AddChild(node, XML_HIGHBOUNDARY, HighBoundary);
            ObdeVio.ExtFun.AddChild(node, XML_OCTAVE, Octave);
            ObdeVio.ExtFun.AddChild(node, XML_DAMPRATIO, DampRatio);
            ObdeVio.ExtFun.AddChild(node, XML_BLOWUP, BlowUp);
            ObdeVio.ExtFun.AddChild(node, XML_ISBLOWUPSELECT, IsBlowUpSelect);
            ObdeVio.ExtFun.AddChild(node, XML_TRIGLEVEL, m_TrigLevel);
            ObdeVio.ExtFun.AddChild(node, XML_DELAYCOUNT, m_DelayCount);
            ObdeVio.ExtFun.AddChild(node, XML_TRIGSIGNALSERIAL, m_TrigSignalSerial);
            ObdeVio.ExtFun.AddChild(node, XML_TRIGSIGNALTYPE, m_TrigSignalType);
            ObdeVio.ExtFun.AddChild(node, XML_SRS, m_pSRS);
            ObdeVio.ExtFun.AddChild(node, XML_MSR, m_pMSR);
            ObdeVio.ExtFun.AddChild(node, XML_NSR, m_pNSR);
            ObdeVio.ExtFun.AddChild(node, XML_PSR, m_pPSR);
            ObdeVio.ExtFun.AddChild(node, XML_RSR, m_pRSR);
            XmlElement elem = node.OwnerDocument.CreateElement(XML_WINDOWPARAM);
            m_WindowParam.Save(elem);
            node.AppendChild(elem);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void ReadGroupEx(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_ANALYSISBLOCKSIZE, ref m_nAnalysisBlockSize);
            ObdeVio.ExtFun.GetValue(node, XML_CALTYPE, ref m_CalType);
            ObdeVio.ExtFun.GetValue(node, XML_LOWBOUNDARY, ref LowBoundary);
            ObdeVio.ExtFun.GetValue(node, XML_HIGHBOUNDARY, ref HighBoundary);
            ObdeVio.ExtFun.GetValue(node, XML_OCTAVE, ref Octave);
            ObdeVio.ExtFun.GetValue(node, XML_DAMPRATIO, ref DampRatio);
            ObdeVio.ExtFun.GetValue(node, XML_BLOWUP, ref BlowUp);
            ObdeVio.ExtFun.GetValue(node, XML_ISBLOWUPSELECT, ref IsBlowUpSelect);
            ObdeVio.ExtFun.GetValue(node, XML_TRIGLEVEL, ref m_TrigLevel);
            ObdeVio.ExtFun.GetValue(node, XML_DELAYCOUNT, ref m_DelayCount);
            ObdeVio.ExtFun.GetValue(node, XML_TRIGSIGNALSERIAL, ref m_TrigSignalSerial);
            ObdeVio.ExtFun.GetValue(node, XML_TRIGSIGNALTYPE, ref m_TrigSignalType);
            ObdeVio.ExtFun.GetValue(node, XML_SRS, ref m_pSRS);
            ObdeVio.ExtFun.GetValue(node, XML_MSR, ref m_pMSR);
            ObdeVio.ExtFun.GetValue(node, XML_NSR, ref m_pNSR);
            ObdeVio.ExtFun.GetValue(node, XML_PSR, ref m_pPSR);
            ObdeVio.ExtFun.GetValue(node, XML_RSR, ref m_pRSR);
            XmlNode elem = node.SelectSingleNode(XML_WINDOWPARAM);
            if (elem != null)
                m_WindowParam.Load(elem);
        }

        /// <summary>
        /// 按频率上下限和倍频程算出频率点数
        /// </summary>
        public void CalSRSMaxMinDataCount()
        {
            nDataCount = SrsDataHelper.GetSrsDataCount(LowBoundary, HighBoundary, Octave);
        }

        /// <summary>
        /// 设置触发信号，并记下其类型和序列号以便重新查找
        /// </summary>
        public void SetTrigSignal(Signal signal)
        {
            m_TrigSignal = signal;
            m_TrigSignalSerial = signal == null ? "" : signal.GetSerialNumber();
            m_TrigSignalType = signal == null ? 0 : signal.GetSignalType();
        }
    }
}
