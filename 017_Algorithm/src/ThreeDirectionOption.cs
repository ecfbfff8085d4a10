using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 三向算法计算项
    /// </summary>
    public class ThreeDirectionOption
    {
        protected const string XML_CALPSP = "CalPsp";
        protected const string XML_CALVIR = "CalVir";
        protected const string XML_CALMAX = "CalMax";
        protected const string XML_CALMIN = "CalMin";
        protected const string XML_CALEFFECT = "CalEffect";

        /// <summary>计算峰峰值</summary>
        public bool m_bCalPsp;
        /// <summary>计算有效值</summary>
        public bool m_bCalVir;
        /// <summary>计算最大值</summary>
        public bool m_bCalMax;
        /// <summary>计算最小值</summary>
        public bool m_bCalMin;
        /// <summary>计算合成值</summary>
        public bool m_bCalEffect;

        public ThreeDirectionOption()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_bCalPsp = true;
            m_bCalVir = true;
            m_bCalMax = true;
            m_bCalMin = true;
            m_bCalEffect = true;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(ThreeDirectionOption param)
        {
            return m_bCalPsp == param.m_bCalPsp &&
                m_bCalVir == param.m_bCalVir &&
                m_bCalMax == param.m_bCalMax &&
                m_bCalMin == param.m_bCalMin &&
                m_bCalEffect == param.m_bCalEffect;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public ThreeDirectionOption Clone()
        {
            return (ThreeDirectionOption)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveParam(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_CALPSP, m_bCalPsp);
            ObdeVio.ExtFun.AddChild(node, XML_CALVIR, m_bCalVir);
            ObdeVio.ExtFun.AddChild(node, XML_CALMAX, m_bCalMax);
            ObdeVio.ExtFun.AddChild(node, XML_CALMIN, m_bCalMin);
            ObdeVio.ExtFun.AddChild(node, XML_CALEFFECT, m_bCalEffect);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void LoadParam(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_CALPSP, ref m_bCalPsp);
            ObdeVio.ExtFun.GetValue(node, XML_CALVIR, ref m_bCalVir);
            ObdeVio.ExtFun.GetValue(node, XML_CALMAX, ref m_bCalMax);
            ObdeVio.ExtFun.GetValue(node, XML_CALMIN, ref m_bCalMin);
            ObdeVio.ExtFun.GetValue(node, XML_CALEFFECT, ref m_bCalEffect);
        }
    }
}
