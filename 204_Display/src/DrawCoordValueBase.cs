using System.Drawing;

namespace Display
{
    /// <summary>
    /// 绘制坐标值基类
    /// </summary>
    public class DrawCoordValueBase
    {
        /// <summary>
        /// 单行区域
        /// </summary>
        public SingleLineArea m_SingleLineArea;
        /// <summary>
        /// 坐标数据
        /// </summary>
        public MiddleData m_MiddleData;
        /// <summary>
        /// 图形参数
        /// </summary>
        public GraphAttribute m_Graph;
        /// <summary>
        /// 刻度读取数值参数
        /// </summary>
        public PelsPosition m_PelsPosition;
        /// <summary>
        /// 绘制坐标值
        /// </summary>
        /// <param name="graph">窗体Graphics</param>
        public virtual void DrawCoordValue(Graphics graph)
        {
        }
        /// <summary>
        /// 得到坐标中某点对应最大数值在显示坐标数值中的下标
        /// </summary>
        /// <param name="point">点位坐标</param>
        public virtual int GetMaxCoordIndex(Point point)
        {
            // -1 means no shown value matches the point; callers must check for it before
            // indexing, since this base hook never finds one and only overrides can return a real
            // index.
            return -1;
        }

        /// <summary>
        /// 得到坐标中某点对应最小数值在显示坐标数值中的下标
        /// </summary>
        /// <param name="point">点位坐标</param>
        public virtual int GetMinCoordIndex(Point point)
        {
            // Same rule as the maximum lookup: -1 signals no matching index, so treat it as not
            // found.
            return -1;
        }

    }
}
