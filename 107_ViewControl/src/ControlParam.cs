/*
 * Enumerations for property editing: which value a line shows, how a value is drawn (bar, digital
 * or meter) and the two bar/meter modes. PropTypeConvert is attached to the first two, and each of
 * their members carries its display text in a Description attribute.
 */
using System.ComponentModel;
using Display;

namespace ViewControl
{
    [TypeConverter(typeof(PropTypeConvert))]
    public enum LineType
    {
        [DescriptionAttribute("实测值")]
        Experiment,
        [DescriptionAttribute("阀值实测值")]
        Threshold
    }

    [TypeConverter(typeof(PropTypeConvert))]
    public enum DisplayType
    {
        [DescriptionAttribute("柱状靶")]
        Bar,
        [DescriptionAttribute("数字靶")]
        Digital,
        [DescriptionAttribute("指针靶")]
        Meter
    }

    /// <summary>
    /// 柱状图和指针图的阀值实测两种显示方式
    /// </summary>
    enum StatType
    {
        /// <summary>
        /// 阀值
        /// </summary>
        Threshold,
        /// <summary>
        /// 实测值
        /// </summary>
        GetValue
    }
}
