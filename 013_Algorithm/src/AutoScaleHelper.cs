/*
 * Tracks two running value ranges, the Mage pair and the Ave pair, each seeded by its first Set
 * call after Reset and only widened by later calls. The fields can be stored to and restored from
 * XML under one child element. The fatigue range signal reads m_MinMage and m_MaxMage from the
 * helper held in its FatigueAttri and uses them as the x-axis bounds of its histogram. Reset
 * clears all six fields. Clone gives an independent copy.
 */
namespace Algorithm
{
    using System.Xml;
    using ObdeVio;

    /// <summary>
    /// X坐标自扫描辅助类
    /// </summary>
    public class AutoScaleHelper
    {
        /// <summary>
        /// xml节点
        /// </summary>
        private const string Xml_AutoScaleHelper = "AutoScaleHelper";
        /// <summary>
        /// SaveLayOut writes these child element names and LoadLayOut reads them back, so a value
        /// round-trips only when both sides use the same constant.
        /// </summary>
        private const string Xml_IsSetMageValue = "IsSetMageValue";
        private const string Xml_MinMage = "MinMage";
        private const string Xml_MaxMage = "MaxMage";
        private const string Xml_IsSetAveValue = "IsSetAveValue";
        private const string Xml_MinAve = "MinAve";
        private const string Xml_MaxAve = "MaxAve";
        /// <summary>
        /// 幅值最小值
        /// </summary>
        public float m_MinMage;
        /// <summary>
        /// 幅值最大值
        /// </summary>
        public float m_MaxMage;
        /// <summary>
        /// 均值最小值
        /// </summary>
        public float m_MinAve;
        /// <summary>
        /// 均值最大值
        /// </summary>
        public float m_MaxAve;
        /// <summary>
        /// 是否设置过幅值
        /// </summary>
        public bool m_IsSetMagValue;
        /// <summary>
        /// 是否设置过均值
        /// </summary>
        public bool m_IsSetAveValue;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public AutoScaleHelper()
        {
            // Starting from Reset leaves both flags false. The first SetMageValue or SetAveValue
            // call therefore seeds its range instead of comparing against 0.
            Reset();
        }
        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            m_MinMage = 0.0f;
            m_MaxMage = 0.0f;
            m_MinAve = 0.0f;
            m_MaxAve = 0.0f;
            m_IsSetMagValue = false;
            m_IsSetAveValue = false;
        }
        /// <summary>
        /// 设置幅值
        /// </summary>
        public void SetMageValue(float minMage, float maxMage)
        {
            // The first call after Reset takes both bounds as given. Later calls can only widen
            // the range. Example: (2, 5) and then (3, 8) leaves min 2 and max 8.
            if (!m_IsSetMagValue)
            {
                m_IsSetMagValue = true;
                m_MinMage = minMage;
                m_MaxMage = maxMage;
            }
            else
            {
                if (minMage < m_MinMage)
                {
                    m_MinMage = minMage;
                }
                if (maxMage > m_MaxMage)
                {
                    m_MaxMage = maxMage;
                }
            }
        }
        /// <summary>
        /// 设置均值
        /// </summary>
        public void SetAveValue(float minAve, float maxAve)
        {
            // The Ave pair follows the same seed-then-widen rule on its own flag, so the two
            // ranges never affect each other.
            if (!m_IsSetAveValue)
            {
                m_IsSetAveValue = true;
                m_MinAve = minAve;
                m_MaxAve = maxAve;
            }
            else
            {
                if (minAve < m_MinAve)
                {
                    m_MinAve = minAve;
                }
                if (maxAve > m_MaxAve)
                {
                    m_MaxAve = maxAve;
                }
            }
        }
        /// <summary>
        /// Writes all six fields as children of a new element and appends it under the given
        /// element. LoadLayOut expects exactly this layout.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            System.Xml.XmlElement element1 = element.OwnerDocument.CreateElement(AutoScaleHelper.Xml_AutoScaleHelper);
            ExtFun.AddChild(element1, AutoScaleHelper.Xml_IsSetMageValue, m_IsSetMagValue);
            ExtFun.AddChild(element1, AutoScaleHelper.Xml_MinMage, m_MinMage);
            ExtFun.AddChild(element1, AutoScaleHelper.Xml_MaxMage, m_MaxMage);
            ExtFun.AddChild(element1, AutoScaleHelper.Xml_IsSetAveValue, m_IsSetAveValue);
            ExtFun.AddChild(element1, AutoScaleHelper.Xml_MinAve, m_MinAve);
            ExtFun.AddChild(element1, AutoScaleHelper.Xml_MaxAve, m_MaxAve);
            element.AppendChild(element1);
        }

        public void LoadLayOut(XmlNode node)
        {
            XmlNode node1 = node.SelectSingleNode(AutoScaleHelper.Xml_AutoScaleHelper);
            // If the layout has no such element, every field keeps its current value.
            if (node1 == null)
            {
                return;
            }
            ExtFun.GetValue(node1, AutoScaleHelper.Xml_IsSetMageValue, ref m_IsSetMagValue);
            ExtFun.GetValue(node1, AutoScaleHelper.Xml_MinMage, ref m_MinMage);
            ExtFun.GetValue(node1, AutoScaleHelper.Xml_MaxMage, ref m_MaxMage);
            ExtFun.GetValue(node1, AutoScaleHelper.Xml_IsSetAveValue, ref m_IsSetAveValue);
            ExtFun.GetValue(node1, AutoScaleHelper.Xml_MinAve, ref m_MinAve);
            ExtFun.GetValue(node1, AutoScaleHelper.Xml_MaxAve, ref m_MaxAve);
        }

        /// <summary>
        /// 克隆
        /// </summary>
        public AutoScaleHelper Clone()
        {
            // Every field is a float or a bool, so the shallow copy shares nothing with the
            // original.
            return (AutoScaleHelper)this.MemberwiseClone();
        }
    }
}
