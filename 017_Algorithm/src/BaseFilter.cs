/*
 * Defines the common filter settings (window size and max/min rejection flags) and a factory that
 * hands back a sliding-average filter. SetParam stores the settings and then calls the subclass's
 * Reset, so a reconfigured filter starts with an empty history.
 */
namespace Algorithm
{
    /// <summary>
    /// 负责创建滤波器
    /// </summary>
    class FilterFactroy
    {
        /// <summary>
        /// Every call returns a fresh SlidingFilter with default settings, so SetParam is needed
        /// before Cal for any smoothing to happen.
        /// </summary>
        public static BaseFilter CreateFilter()
        {
            BaseFilter filter = new SlidingFilter();
            return filter;
        }


    }
    /// <summary>
    ///介绍：
    /// 平滑滤波 具备先剔除 ，再平滑滤波,计算当前点平滑滤波后的值
    /// 先剔除最大跟最小值：
    /// 然后再用滑动滤波，
    /// </summary>
    abstract class BaseFilter
    {
        //滤波等级（窗口大小）
        protected int m_SmoothCount;
        //去除最大最小值
        protected bool m_bDelMaxMin;
        //去除最大值
        protected bool m_bDelMax;
        //去除最小值
        protected bool m_bDelMin;

        public abstract void Reset();
        public virtual void SetParam(int smoothCount, bool delmaxmin, bool delmax, bool delmin)
        {
            m_SmoothCount = smoothCount;
            m_bDelMaxMin = delmaxmin;
            m_bDelMax = delmax;
            m_bDelMin = delmin;
            //重置滤波器
            Reset();
        }
        protected BaseFilter()
        {

        }

        public abstract void Cal(float[] inputData, int startIndex, int dataCount);
        public abstract void Dispose();

    }
}
