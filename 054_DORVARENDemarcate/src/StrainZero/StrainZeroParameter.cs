/*
 * Extends the strain value parameters with a continuous count, a scope and the IsSTExport flag,
 * stored as extra XML values after the base class's values.
 */
using System;
using System.Xml;
using ObdeVio;
using OfficeReport.Excel;
using DH.Xml;

namespace DORVAREN.Demarcate.StrainZero
{
    /// <summary>
    /// 所属标定子项
    /// 每次采样稳定时间（秒）
    /// 归零时间间隔（分钟）
    /// 验证时间（分钟）
    /// 
    /// 采样频率 
    /// 采样方式 
    /// 桥路类型
    /// 桥路电压
    /// 应变片
    /// 系数
    /// 引线电阻
    /// 上限频率
    /// 抗混滤波
    /// 抗混值
    /// </summary>
    class StrainZeroParameter : StrainValue.StrainValueParameter
    {
        /// <summary>
        /// 连续值
        /// </summary>
        private int m_Continuous = 2;
        /// <summary>
        /// 连续值
        /// </summary>
        public int Continuous
        {
            get
            {
                return m_Continuous;
            }
            set
            {
                // Only 2 and 4 are accepted; any other value throws NotSupportedException with a
                // localized message and leaves the current value unchanged.
                switch (value)
                {
                    case 2:
                    case 4:
                        m_Continuous = value;
                        break;

                    default:
                        throw new NotSupportedException(MultiLanguage.GetText(35599));
                }
            }
        }

        /// <summary>
        /// 归零标定量程
        /// </summary>
        public string Scope
        {
            get;
            set;
        }

        /// <summary>
        /// 是否导出ST型号的tds文件
        /// </summary>
        public bool IsSTExport { get; set; }

        /// <summary>
        /// 从XML节点中读取数据
        /// </summary>
        /// <param name="node"></param>
        public override void FromXmlNode(XmlNode node)
        {
            base.FromXmlNode(node);
            // Loading writes the field directly, with 2 passed as the fallback, so a stored count
            // other than 2 or 4 is taken as it is, bypassing the setter's check.
            m_Continuous = node.ReadInt32("Continuous", 2);
            Scope = node.ReadString("DemarcatingScope");
            IsSTExport = node.ReadBoolean("IsSTExport", false);
        }

        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);
            node.WriteValue("Continuous", m_Continuous);
            node.WriteValue("IsSTExport", IsSTExport);
            // The scope is written only when non-empty, under the same DemarcatingScope key that
            // the nonlinear parameters use.
            if (!string.IsNullOrEmpty(Scope))
                node.WriteValue("DemarcatingScope", Scope);
        }
    }
}
