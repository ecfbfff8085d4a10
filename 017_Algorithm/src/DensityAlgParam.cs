using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 概率密度算法参数
    /// </summary>
    public class DensityAlgParam
    {
        protected const string XML_DENSITYTYPE = "DensityType";
        protected const string XML_BINS = "Bins";
        protected const string XML_AUTOPICKDATA = "AutoPickData";
        protected const string XML_STATUP = "StatUp";
        protected const string XML_STATLOW = "StatLow";

        /// <summary>概率密度类型</summary>
        public int m_nDensityType;
        /// <summary>统计区间数</summary>
        public int m_nBins;
        /// <summary>是否自动取统计上下限</summary>
        public bool m_bAutoPickData;
        /// <summary>统计上限</summary>
        public float m_fltStatUp;
        /// <summary>统计下限</summary>
        public float m_fltStatLow;

        public DensityAlgParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_nDensityType = 0;
            m_nBins = 100;
            m_bAutoPickData = true;
            m_fltStatUp = 0;
            m_fltStatLow = 0;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(DensityAlgParam param)
        {
            return m_nDensityType == param.m_nDensityType &&
                m_nBins == param.m_nBins &&
                m_bAutoPickData == param.m_bAutoPickData &&
                m_fltStatUp == param.m_fltStatUp &&
                m_fltStatLow == param.m_fltStatLow;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public DensityAlgParam Clone()
        {
            return (DensityAlgParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_DENSITYTYPE, m_nDensityType);
            ObdeVio.ExtFun.AddChild(node, XML_BINS, m_nBins);
            ObdeVio.ExtFun.AddChild(node, XML_AUTOPICKDATA, m_bAutoPickData);
            ObdeVio.ExtFun.AddChild(node, XML_STATUP, m_fltStatUp);
            ObdeVio.ExtFun.AddChild(node, XML_STATLOW, m_fltStatLow);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void ReadAlgParam(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_DENSITYTYPE, ref m_nDensityType);
            ObdeVio.ExtFun.GetValue(node, XML_BINS, ref m_nBins);
            ObdeVio.ExtFun.GetValue(node, XML_AUTOPICKDATA, ref m_bAutoPickData);
            ObdeVio.ExtFun.GetValue(node, XML_STATUP, ref m_fltStatUp);
            ObdeVio.ExtFun.GetValue(node, XML_STATLOW, ref m_fltStatLow);
        }
    }
}
