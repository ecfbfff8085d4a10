using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 应变花算法参数
    /// </summary>
    public class YBHAlgParam
    {
        protected const string XML_YBHTYPE = "YBHType";
        protected const string XML_E = "E";
        protected const string XML_U = "U";

        /// <summary>应变花类型</summary>
        public int m_nYBHType;
        /// <summary>弹性模量</summary>
        public double m_fltE;
        /// <summary>泊松比</summary>
        public double m_fltU;

        public YBHAlgParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_nYBHType = 0;
            m_fltE = 206000;
            m_fltU = 0.3;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(YBHAlgParam param)
        {
            return m_nYBHType == param.m_nYBHType &&
                m_fltE == param.m_fltE &&
                m_fltU == param.m_fltU;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public YBHAlgParam Clone()
        {
            return (YBHAlgParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_YBHTYPE, m_nYBHType);
            ObdeVio.ExtFun.AddChild(node, XML_E, m_fltE);
            ObdeVio.ExtFun.AddChild(node, XML_U, m_fltU);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void LoadAlgParam(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_YBHTYPE, ref m_nYBHType);
            ObdeVio.ExtFun.GetValue(node, XML_E, ref m_fltE);
            ObdeVio.ExtFun.GetValue(node, XML_U, ref m_fltU);
        }
    }
}
