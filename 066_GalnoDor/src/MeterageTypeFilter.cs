using System;
using Algorithm;

namespace GalnoDor
{
    /// <summary>
    /// 量程类型过滤器
    /// </summary>
    class MeterageTypeFilter : BaseFilter
    {
        /// <summary>
        /// 量程类型
        /// </summary>
        private String m_MeterageType = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public MeterageTypeFilter()
        { 
        }

        /// <summary>
        /// 过滤器类型
        /// </summary>
        public override FilterType FilterType
        {
            get { return FilterType.MeterageType; }
        }

        /// <summary>
        /// 子过滤器名字（比如类型1，2）
        /// </summary>
        public override String SubFilterName
        {
            get { return m_MeterageType; }
        }

        /// <summary>
        /// 判断是否符合过滤器的条件
        /// </summary>
        /// <param name="signal">信号</param>
        /// <returns>符合条件返回true，否则返回false</returns>
        public override Boolean IsFeach(Algorithm.Signal signal)
        {
            // Exact, case-sensitive match between the signal's range name and the stored
            // parameter, so both must come from the same name lookup.
            return GetMeterageString(signal) == m_MeterageType;
        }

        /// <summary>
        /// 设置过滤的相关参数
        /// </summary>
        /// <param name="obj">过滤的相关参数</param>
        public override void SetParam(object obj)
        {
            // The parameter must be a string or null; any other type throws InvalidCastException.
            // Until it is set, the parameter is the empty string.
            m_MeterageType = (String)obj;
        }

        /// <summary>
        /// 获取量程类型的字符串
        /// </summary>
        /// <param name="signal">信号</param>
        /// <returns>量程类型的字符串</returns>
        public static String GetMeterageString(Algorithm.Signal signal)
        {
            // The numeric range type is turned into its configured name here; filtering works on
            // that name, not on the number.
            return Channel.IniCfgQuery.GetMeasureMeterageName(signal.GetMeterageType());
        }
    }
}
