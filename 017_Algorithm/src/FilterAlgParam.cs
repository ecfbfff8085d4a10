using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 滤波算法参数
    /// </summary>
    public class FilterAlgParam
    {
        protected const string XML_DESIGNTYPE = "DesignType";
        protected const string XML_FILTERMODE = "FilterMode";
        protected const string XML_FILTERTYPE = "FilterType";
        protected const string XML_RANK = "Rank";
        protected const string XML_WINTYPE = "WinType";
        protected const string XML_PASSUPFREQ = "PassUpFreq";
        protected const string XML_PASSLOWFREQ = "PassLowFreq";
        protected const string XML_BANDUPFREQ = "BandUpFreq";
        protected const string XML_BANDLOWFREQ = "BandLowFreq";
        protected const string XML_APASS = "Apass";
        protected const string XML_ASTOP = "Astop";

        /// <summary>设计方法</summary>
        public int m_nDesignType;
        /// <summary>滤波方式</summary>
        public int m_nFilterMode;
        /// <summary>滤波类型 低通/高通/带通/带阻</summary>
        public int m_nFilterType;
        /// <summary>阶数</summary>
        public int m_nRank;
        /// <summary>窗类型</summary>
        public WIN_TYPE m_nWinType;
        /// <summary>通带上限频率</summary>
        public float m_fltPassUpFreq;
        /// <summary>通带下限频率</summary>
        public float m_fltPassLowFreq;
        /// <summary>阻带上限频率</summary>
        public float m_fltBandUpFreq;
        /// <summary>阻带下限频率</summary>
        public float m_fltBandLowFreq;
        /// <summary>通带波纹(dB)</summary>
        public float m_fltApass;
        /// <summary>阻带衰减(dB)</summary>
        public float m_fltAstop;

        public FilterAlgParam()
        {
            // 缺省值：四个边频取 FilterUser.Init 的缺省(设计要求四者都大于0，低通高通也不例外)，
            // 其余树中无处记载，按各调用处的用法选定
            m_nDesignType = 0;
            m_nFilterMode = 0;
            m_nFilterType = 0;
            m_nRank = 4;
            m_fltPassUpFreq = 200;
            m_fltPassLowFreq = 100;
            m_fltBandUpFreq = 160;
            m_fltBandLowFreq = 140;
            m_fltApass = 1;
            m_fltAstop = 40;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(FilterAlgParam param)
        {
            return m_nDesignType == param.m_nDesignType &&
                m_nFilterMode == param.m_nFilterMode &&
                m_nFilterType == param.m_nFilterType &&
                m_nRank == param.m_nRank &&
                m_nWinType == param.m_nWinType &&
                m_fltPassUpFreq == param.m_fltPassUpFreq &&
                m_fltPassLowFreq == param.m_fltPassLowFreq &&
                m_fltBandUpFreq == param.m_fltBandUpFreq &&
                m_fltBandLowFreq == param.m_fltBandLowFreq &&
                m_fltApass == param.m_fltApass &&
                m_fltAstop == param.m_fltAstop;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public FilterAlgParam Clone()
        {
            return (FilterAlgParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveGroupEx(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_DESIGNTYPE, m_nDesignType);
            ObdeVio.ExtFun.AddChild(node, XML_FILTERMODE, m_nFilterMode);
            ObdeVio.ExtFun.AddChild(node, XML_FILTERTYPE, m_nFilterType);
            ObdeVio.ExtFun.AddChild(node, XML_RANK, m_nRank);
            ObdeVio.ExtFun.AddChild(node, XML_WINTYPE, (int)m_nWinType);
            ObdeVio.ExtFun.AddChild(node, XML_PASSUPFREQ, m_fltPassUpFreq);
            ObdeVio.ExtFun.AddChild(node, XML_PASSLOWFREQ, m_fltPassLowFreq);
            ObdeVio.ExtFun.AddChild(node, XML_BANDUPFREQ, m_fltBandUpFreq);
            ObdeVio.ExtFun.AddChild(node, XML_BANDLOWFREQ, m_fltBandLowFreq);
            ObdeVio.ExtFun.AddChild(node, XML_APASS, m_fltApass);
            ObdeVio.ExtFun.AddChild(node, XML_ASTOP, m_fltAstop);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void ReadGroupEx(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_DESIGNTYPE, ref m_nDesignType);
            ObdeVio.ExtFun.GetValue(node, XML_FILTERMODE, ref m_nFilterMode);
            ObdeVio.ExtFun.GetValue(node, XML_FILTERTYPE, ref m_nFilterType);
            ObdeVio.ExtFun.GetValue(node, XML_RANK, ref m_nRank);
            int nWinType = (int)m_nWinType;
            ObdeVio.ExtFun.GetValue(node, XML_WINTYPE, ref nWinType);
            m_nWinType = (WIN_TYPE)nWinType;
            ObdeVio.ExtFun.GetValue(node, XML_PASSUPFREQ, ref m_fltPassUpFreq);
            ObdeVio.ExtFun.GetValue(node, XML_PASSLOWFREQ, ref m_fltPassLowFreq);
            ObdeVio.ExtFun.GetValue(node, XML_BANDUPFREQ, ref m_fltBandUpFreq);
            ObdeVio.ExtFun.GetValue(node, XML_BANDLOWFREQ, ref m_fltBandLowFreq);
            ObdeVio.ExtFun.GetValue(node, XML_APASS, ref m_fltApass);
            ObdeVio.ExtFun.GetValue(node, XML_ASTOP, ref m_fltAstop);
        }
    }
}
