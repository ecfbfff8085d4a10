using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 雨流分析算法参数
    /// </summary>
    public class RainFlowParam
    {
        protected const string XML_RAINFLOWTYPE = "RainFlowType";
        protected const string XML_RAINFLOWCALTYPE = "RainFlowCalType";
        protected const string XML_MAGBINS = "MagBins";
        protected const string XML_AVEBINS = "AveBins";
        protected const string XML_MAGENABLE = "MagEnable";
        protected const string XML_MAGEAUTOSCALE = "MageAutoScale";
        protected const string XML_MAGMAXVALUE = "MagMaxValue";
        protected const string XML_MAGMINVALUE = "MagMinValue";
        protected const string XML_AVEENABLE = "AveEnable";
        protected const string XML_AVEAUTOSCALE = "AveAutoScale";
        protected const string XML_AVEMAXVALUE = "AveMaxValue";
        protected const string XML_AVEMINVALUE = "AveMinValue";
        protected const string XML_RESETMAXMAG = "ResetMaxMag";
        protected const string XML_RESETMINMAG = "ResetMinMag";
        protected const string XML_RESETMAXAVE = "ResetMaxAve";
        protected const string XML_RESETMINAVE = "ResetMinAve";

        /// <summary>雨流类型 1-数值雨流</summary>
        public int m_RainFlowType;
        /// <summary>雨流计算方式</summary>
        public int m_RainFlowCalType;
        /// <summary>幅值方向区间数</summary>
        public int m_nMagBins;
        /// <summary>均值方向区间数</summary>
        public int m_nAveBins;
        /// <summary>幅值方向是否手动设置范围</summary>
        public bool MagEnable;
        /// <summary>幅值方向是否自动获取范围</summary>
        public bool MageAutoScale;
        /// <summary>幅值方向上限</summary>
        public float MagMaxValue;
        /// <summary>幅值方向下限</summary>
        public float MagMinValue;
        /// <summary>均值方向是否手动设置范围</summary>
        public bool AveEnable;
        /// <summary>均值方向是否自动获取范围</summary>
        public bool AveAutoScale;
        /// <summary>均值方向上限</summary>
        public float AveMaxValue;
        /// <summary>均值方向下限</summary>
        public float AveMinValue;
        /// <summary>复位时的幅值上限</summary>
        public float ResetMaxMag;
        /// <summary>复位时的幅值下限</summary>
        public float ResetMinMag;
        /// <summary>复位时的均值上限</summary>
        public float ResetMaxAve;
        /// <summary>复位时的均值下限</summary>
        public float ResetMinAve;

        public RainFlowParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_RainFlowType = 0;
            m_RainFlowCalType = 0;
            m_nMagBins = 32;
            m_nAveBins = 32;
            MagEnable = true;
            MageAutoScale = true;
            MagMaxValue = 0;
            MagMinValue = 0;
            AveEnable = true;
            AveAutoScale = true;
            AveMaxValue = 0;
            AveMinValue = 0;
            ResetMaxMag = 0;
            ResetMinMag = 0;
            ResetMaxAve = 0;
            ResetMinAve = 0;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(RainFlowParam param)
        {
            return m_RainFlowType == param.m_RainFlowType &&
                m_RainFlowCalType == param.m_RainFlowCalType &&
                m_nMagBins == param.m_nMagBins &&
                m_nAveBins == param.m_nAveBins &&
                MagEnable == param.MagEnable &&
                MageAutoScale == param.MageAutoScale &&
                MagMaxValue == param.MagMaxValue &&
                MagMinValue == param.MagMinValue &&
                AveEnable == param.AveEnable &&
                AveAutoScale == param.AveAutoScale &&
                AveMaxValue == param.AveMaxValue &&
                AveMinValue == param.AveMinValue &&
                ResetMaxMag == param.ResetMaxMag &&
                ResetMinMag == param.ResetMinMag &&
                ResetMaxAve == param.ResetMaxAve &&
                ResetMinAve == param.ResetMinAve;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public RainFlowParam Clone()
        {
            return (RainFlowParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_RAINFLOWTYPE, m_RainFlowType);
            ObdeVio.ExtFun.AddChild(node, XML_RAINFLOWCALTYPE, m_RainFlowCalType);
            ObdeVio.ExtFun.AddChild(node, XML_MAGBINS, m_nMagBins);
            ObdeVio.ExtFun.AddChild(node, XML_AVEBINS, m_nAveBins);
            ObdeVio.ExtFun.AddChild(node, XML_MAGENABLE, MagEnable);
            ObdeVio.ExtFun.AddChild(node, XML_MAGEAUTOSCALE, MageAutoScale);
            ObdeVio.ExtFun.AddChild(node, XML_MAGMAXVALUE, MagMaxValue);
            ObdeVio.ExtFun.AddChild(node, XML_MAGMINVALUE, MagMinValue);
            ObdeVio.ExtFun.AddChild(node, XML_AVEENABLE, AveEnable);
            ObdeVio.ExtFun.AddChild(node, XML_AVEAUTOSCALE, AveAutoScale);
            ObdeVio.ExtFun.AddChild(node, XML_AVEMAXVALUE, AveMaxValue);
            ObdeVio.ExtFun.AddChild(node, XML_AVEMINVALUE, AveMinValue);
            ObdeVio.ExtFun.AddChild(node, XML_RESETMAXMAG, ResetMaxMag);
            ObdeVio.ExtFun.AddChild(node, XML_RESETMINMAG, ResetMinMag);
            ObdeVio.ExtFun.AddChild(node, XML_RESETMAXAVE, ResetMaxAve);
            ObdeVio.ExtFun.AddChild(node, XML_RESETMINAVE, ResetMinAve);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void LoadAlgParam(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_RAINFLOWTYPE, ref m_RainFlowType);
            ObdeVio.ExtFun.GetValue(node, XML_RAINFLOWCALTYPE, ref m_RainFlowCalType);
            ObdeVio.ExtFun.GetValue(node, XML_MAGBINS, ref m_nMagBins);
            ObdeVio.ExtFun.GetValue(node, XML_AVEBINS, ref m_nAveBins);
            ObdeVio.ExtFun.GetValue(node, XML_MAGENABLE, ref MagEnable);
            ObdeVio.ExtFun.GetValue(node, XML_MAGEAUTOSCALE, ref MageAutoScale);
            ObdeVio.ExtFun.GetValue(node, XML_MAGMAXVALUE, ref MagMaxValue);
            ObdeVio.ExtFun.GetValue(node, XML_MAGMINVALUE, ref MagMinValue);
            ObdeVio.ExtFun.GetValue(node, XML_AVEENABLE, ref AveEnable);
            ObdeVio.ExtFun.GetValue(node, XML_AVEAUTOSCALE, ref AveAutoScale);
            ObdeVio.ExtFun.GetValue(node, XML_AVEMAXVALUE, ref AveMaxValue);
            ObdeVio.ExtFun.GetValue(node, XML_AVEMINVALUE, ref AveMinValue);
            ObdeVio.ExtFun.GetValue(node, XML_RESETMAXMAG, ref ResetMaxMag);
            ObdeVio.ExtFun.GetValue(node, XML_RESETMINMAG, ref ResetMinMag);
            ObdeVio.ExtFun.GetValue(node, XML_RESETMAXAVE, ref ResetMaxAve);
            ObdeVio.ExtFun.GetValue(node, XML_RESETMINAVE, ref ResetMinAve);
        }
    }
}
