/*
 * Wraps one concrete filter chosen by type and adds a gate in front of it. When user filtering is
 * off, every signal passes. Otherwise the signal must first be of the kind its filter type expects
 * before the concrete filter's own test runs. The constructor starts with a machine-ID filter;
 * callers switch with ChangeFilterType and then supply the value with SetParam, which goes to
 * whichever filter is current.
 */
using System;

namespace GalnoDor
{
    /// <summary>
    /// 过滤器设置
    /// </summary>
    public class FilterSetting
    {
        /// <summary>
        /// 当前是否是自定义过滤器
        /// </summary>
        private Boolean _IsUserFilter;
        /// <summary>
        /// 具体的过滤器
        /// </summary>
        private BaseFilter m_BaseFilter;
        /// <summary>
        /// 当前是否是自定义过滤器
        /// </summary>
        public Boolean IsUserFilter
        {
            get { return _IsUserFilter; }
            // Turning this off makes IsFeach accept every signal without consulting the current
            // filter.
            set { _IsUserFilter = value; }
        }
        /// <summary>
        /// 过滤器类型
        /// </summary>
        public FilterType FilterType
        {
            // Both this and SubFilterName read the current filter, so they change after
            // ChangeFilterType.
            get { return m_BaseFilter.FilterType; }
        }
        /// <summary>
        /// 子过滤器名字（比如卡1，卡2）
        /// </summary>
        public String SubFilterName
        {
            get { return m_BaseFilter.SubFilterName; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public FilterSetting()
        {
            _IsUserFilter = false;
            // Creates the initial filter so FilterType, SubFilterName and SetParam have an object
            // to work on from the start.
            ChangeFilterType(FilterType.MachineId);
        }
        /// <summary>
        /// 改变过滤器类型
        /// </summary>
        /// <param name="filterType">过滤器类型</param>
        public void ChangeFilterType(FilterType filterType)
        {
            // Asking for the current type keeps the existing filter and the value already set on
            // it.
            if (m_BaseFilter != null && m_BaseFilter.FilterType == filterType)
            {
                return;
            }
            if (m_BaseFilter != null)
            {
                // The old filter is disposed before being replaced. A new filter starts with an
                // empty value, so SetParam must be called again after a switch.
                m_BaseFilter.Dispose();
                m_BaseFilter = null;
            }

            // For a type not listed here m_BaseFilter stays null.
            switch (filterType)
            {
                case FilterType.MachineId:
                    m_BaseFilter = new MahcineIdFilter();
                    break;
                case FilterType.MeasureType:
                    m_BaseFilter = new MeasureTypeFilter();
                    break;
                case FilterType.MeterageType:
                    m_BaseFilter = new MeterageTypeFilter();
                    break;
                case FilterType.YBHType:
                    m_BaseFilter = new YBHTypeFilter();
                    break;
                case FilterType.CustomChnType:
                    m_BaseFilter = new CustomChnFilter();
                    break;
                case FilterType.PointPosition:
                    m_BaseFilter = new PointPositionFilter();
                    break;
            }
        }

        /// <summary>
        /// 判断是否符合过滤器的条件
        /// </summary>
        /// <param name="signal">信号</param>
        /// <param name="isAnalysisTimeSignal">是否是分析时间信号</param>
        /// <returns>符合条件返回true，否则返回false</returns>
        public Boolean IsFeach(Algorithm.Signal signal, Boolean isAnalysisTimeSignal)
        {
            if (!_IsUserFilter)
            {
                return true;
            }

            // YBHType filters pass only strain-flower signals on to the concrete test; any other
            // signal type is rejected.
            if (this.FilterType == FilterType.YBHType)
            {
                if (signal.GetSignalType() != Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_STRAIN_FLOWER)
                {
                    return false;
                }
                return m_BaseFilter.IsFeach(signal);
            }
            else if (this.FilterType == FilterType.MachineId || this.FilterType == FilterType.PointPosition)
            {
                // These two types depend on the caller's isAnalysisTimeSignal flag rather than on
                // the signal's own type.
                if (!isAnalysisTimeSignal)
                {
                    return false;
                }
                return m_BaseFilter.IsFeach(signal);
            }
            else if (this.FilterType == FilterType.MeasureType
                || this.FilterType == FilterType.MeterageType
                || this.FilterType == FilterType.CustomChnType)
            {
                // These three types require a time signal.
                if (signal.GetSignalType() != Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TIME)
                {
                    return false;
                }
                return m_BaseFilter.IsFeach(signal);
            }
            
            // Reached only for a filter type outside the three groups above.
            return false;
        }

        /// <summary>
        /// 设置过滤的相关参数
        /// </summary>
        /// <param name="obj">过滤的相关参数</param>
        public void SetParam(object obj)
        {
            // Passes obj straight to the current filter, whose cast decides which types are
            // accepted.
            m_BaseFilter.SetParam(obj);
        }
    }
}
