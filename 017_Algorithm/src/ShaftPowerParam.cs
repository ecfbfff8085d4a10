using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 轴功率算法参数
    /// </summary>
    public class ShaftPowerParam
    {
        protected const string XML_COIEF = "Coief";
        protected const string XML_UNIT = "Unit";

        /// <summary>系数</summary>
        public float m_Coief;
        /// <summary>轴功率单位</summary>
        public string m_strUnit;

        /// <summary>界面可选的轴功率单位</summary>
        public static System.Collections.Generic.List<string> lstUnit = new System.Collections.Generic.List<string>() { "W", "kW", "MW" };

        public ShaftPowerParam()
        {
            // 缺省值：树中无处记载，按各调用处的用法选定
            m_Coief = 1;
            m_strUnit = "kW";
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(ShaftPowerParam param)
        {
            return m_Coief == param.m_Coief &&
                m_strUnit == param.m_strUnit;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public ShaftPowerParam Clone()
        {
            return (ShaftPowerParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveParamNode(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_COIEF, m_Coief);
            ObdeVio.ExtFun.AddChild(node, XML_UNIT, m_strUnit);
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void LoadParamNode(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_COIEF, ref m_Coief);
            ObdeVio.ExtFun.GetValue(node, XML_UNIT, ref m_strUnit);
        }

        /// <summary>
        /// 轴功率单位
        /// </summary>
        public string GetShaftPowerUnit()
        {
            return m_strUnit;
        }

        /// <summary>
        /// 修改轴功率单位
        /// </summary>
        public void ChangeShaftPowerUnit(string strUnit)
        {
            m_strUnit = strUnit;
        }
    }
}
