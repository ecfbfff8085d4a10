/*
 * Holds one calibration template as DecmarcateTemplateHelper reads or saves it: the template name,
 * the show-statistics flag, the list of measure ranges and an optional extension parameter. It has
 * no logic of its own, since every property is a plain field accessor. Ranges and ExtendParameter
 * may be null, for example when the helper finds no template.
 */
namespace DORVAREN.Demarcate
{
    using System.Collections.Generic;

    public sealed class DecmarcateTemplate<T, K>
    {
        private bool m_showStat;
        /// <summary>
        /// Starts as an empty list, but the Ranges setter accepts null, and Read passes null when
        /// no template is found.
        /// </summary>
        private List<MeasureRange<T, K>> m_Ranges = new List<MeasureRange<T, K>>();
        /// <summary>
        /// 扩展参数
        /// </summary>
        private ExtendTemplateParameter m_extendParameter;
        private string m_templateName = string.Empty;

        /// <summary>
        /// 测量范围列表
        /// </summary>
        public List<MeasureRange<T, K>> Ranges
        {
            get
            {
                return this.m_Ranges;
            }
            set
            {
                this.m_Ranges = value;
            }
        }
        /// <summary>
        /// 模板名称
        /// </summary>
        public string TemplateName
        {
            get
            {
                return this.m_templateName;
            }
            set
            {
                this.m_templateName = value;
            }
        }
        /// <summary>
        /// 显示统计
        /// </summary>
        public bool ShowStat
        {
            get
            {
                return this.m_showStat;
            }
            set
            {
                this.m_showStat = value;
            }
        }
        /// <summary>
        /// 扩展参数
        /// </summary>
        public ExtendTemplateParameter ExtendParameter
        {
            get
            {
                return m_extendParameter;
            }
            set
            {
                m_extendParameter = value;
            }
        }
    }
}
