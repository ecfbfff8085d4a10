using System;
using Algorithm;

namespace GalnoDor
{
    /// <summary>
    /// 应变花类型过滤器
    /// </summary>
    class YBHTypeFilter : BaseFilter
    {
        /// <summary>
        /// 应变花类型
        /// </summary>
        private String m_YBHType = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public YBHTypeFilter()
        {
        }

        /// <summary>
        /// 过滤器类型
        /// </summary>
        public override FilterType FilterType
        {
            get { return FilterType.YBHType; }
        }

        /// <summary>
        /// 子过滤器名字（比如类型1，2）
        /// </summary>
        public override String SubFilterName
        {
            get { return m_YBHType; }
        }

        /// <summary>
        /// 判断是否符合过滤器的条件
        /// </summary>
        /// <param name="signal">信号</param>
        /// <returns>符合条件返回true，否则返回false</returns>
        public override Boolean IsFeach(Algorithm.Signal signal)
        {
            return GetYBHTypeString(signal) == m_YBHType;
        }

        /// <summary>
        /// 设置过滤的相关参数
        /// </summary>
        /// <param name="obj">过滤的相关参数</param>
        public override void SetParam(object obj)
        {
            // The parameter must be a string or null; any other type throws InvalidCastException.
            m_YBHType = (String)obj;
        }

        /// <summary>
        /// 获取应变花名称类型
        /// </summary>
        /// <param name="signal">信号</param>
        /// <returns>应变花名称类型</returns>
        public static String GetYBHTypeString(Algorithm.Signal signal)
        {
            String str = "";
            object p = null;
            object type;
            // The rosette type is read from the signal's "YBHType" parameter; the extra argument
            // is passed as null.
            Boolean ret=signal.GetParamValue("YBHType", p, out type);
            // A failed lookup returns the empty string rather than throwing.
            if (ret)
            {
                // The stored value must be a string; another type throws InvalidCastException
                // here.
                str = (string)type;
            }
            return str;
        }
    }
}
