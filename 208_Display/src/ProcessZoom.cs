using Algorithm;

namespace Display
{
    /// <summary>
    /// 处理缩放操作.
    /// </summary>
    public class ProcessZoom
    {
        /// <summary>
        /// X坐标和数据索引转换类.
        /// </summary>
        public CalXPels m_CalXPels;

        /// <summary>
        /// 数据条件类.
        /// </summary>
        public OriginDataCondition m_OriginDataCondition;

        /// <summary>
        /// 本地缩放.
        /// </summary>
        /// <param name="nBeginPos">缩放开始位置.</param>
        /// <param name="nEndPos">缩放结束位置.</param>
        /// <returns>成功与否.</returns>
        public virtual bool LocalZoom(int nBeginPos, int nEndPos)
        {
            // The base class does no zooming and always reports failure; plot-specific subclasses
            // override this.
            return false;
        }
        /// <summary>
        /// 获取X轴最大最小值.
        /// </summary>
        /// <returns>事件参数.</returns>
        public virtual ChatMaxMinEventArgs GetXZoomMinMax(int nBeginPos, int nEndPos)
        {
            // The base class has no range to offer, so callers must handle null.
            return null;
        }
    }
}
