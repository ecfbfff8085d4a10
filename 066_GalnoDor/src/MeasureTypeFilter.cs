using System;
using Algorithm;

namespace GalnoDor
{
    /// <summary>
    /// 测量类型过滤器
    /// </summary>
    class MeasureTypeFilter : BaseFilter
    {
        /// <summary>
        /// 测量类型
        /// </summary>
        private String m_MeasureType = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public MeasureTypeFilter()
        { 
        }

        /// <summary>
        /// 过滤器类型
        /// </summary>
        public override FilterType FilterType
        {
            // Exact, case-sensitive match between the signal's measure-type name and the stored
            // parameter, so both must come from the same name lookup.
            get { return FilterType.MeasureType; }
        }

        /// <summary>
        /// 子过滤器名字（比如类型1，2）
        /// </summary>
        public override String SubFilterName
        {
            get { return m_MeasureType; }
        }

        /// <summary>
        /// 判断是否符合过滤器的条件
        /// </summary>
        /// <param name="signal">信号</param>
        /// <returns>符合条件返回true，否则返回false</returns>
        public override Boolean IsFeach(Algorithm.Signal signal)
        {
            return GetMeasureString(signal) == m_MeasureType;
        }

        /// <summary>
        /// 设置过滤的相关参数
        /// </summary>
        /// <param name="obj">过滤的相关参数</param>
        public override void SetParam(object obj)
        {
            // The parameter must be a string or null; any other type throws InvalidCastException.
            // Until it is set, the parameter is the empty string.
            m_MeasureType = (String)obj;
        }

        /// <summary>
        /// 获取测量类型的字符串
        /// </summary>
        /// <param name="signal">信号</param>
        /// <returns>测量类型的字符串</returns>
        public static String GetMeasureString(Algorithm.Signal signal)
        {
            // The numeric measure type is turned into its configured name here; filtering works on
            // that name, not on the number.
            return Channel.IniCfgQuery.GetMeasureTypeName(signal.GetMeasureType());     
        }
    }
}
