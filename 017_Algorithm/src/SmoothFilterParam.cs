using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 平滑滤波算法参数
    /// </summary>
    public class SmoothFilterParam
    {
        protected const string XML_SMOOTHPOINT = "SmoothPoint";
        protected const string XML_DELMAXMIN = "DelMaxMin";
        protected const string XML_DELMIN = "DelMin";
        protected const string XML_DELMAX = "DelMax";

        /// <summary>平滑点数</summary>
        public int m_SmoothPoint;
        /// <summary>是否去掉最大最小值</summary>
        public bool m_bDelMaxMin;
        /// <summary>是否去掉最小值</summary>
        public bool m_bDelMin;
        /// <summary>是否去掉最大值</summary>
        public bool m_bDelMax;

        public SmoothFilterParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_SmoothPoint = 5;
            m_bDelMaxMin = false;
            m_bDelMin = false;
            m_bDelMax = false;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(SmoothFilterParam param)
        {
            return m_SmoothPoint == param.m_SmoothPoint &&
                m_bDelMaxMin == param.m_bDelMaxMin &&
                m_bDelMin == param.m_bDelMin &&
                m_bDelMax == param.m_bDelMax;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public SmoothFilterParam Clone()
        {
            return (SmoothFilterParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveParam(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_SMOOTHPOINT, m_SmoothPoint);
            ObdeVio.ExtFun.AddChild(node, XML_DELMAXMIN, m_bDelMaxMin);
            ObdeVio.ExtFun.AddChild(node, XML_DELMIN, m_bDelMin);
            ObdeVio.ExtFun.AddChild(node, XML_DELMAX, m_bDelMax);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void LoadParam(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_SMOOTHPOINT, ref m_SmoothPoint);
            ObdeVio.ExtFun.GetValue(node, XML_DELMAXMIN, ref m_bDelMaxMin);
            ObdeVio.ExtFun.GetValue(node, XML_DELMIN, ref m_bDelMin);
            ObdeVio.ExtFun.GetValue(node, XML_DELMAX, ref m_bDelMax);
        }
    }
}
