using System.Drawing;

namespace Display
{
    /// <summary>
    /// 坐标刻度绘制基类
    /// </summary>
    public class DrawCoordScaleBase
    {

        /// <summary>
        /// 单行区域
        /// </summary>
        public SingleLineArea m_SingleLineArea;

        /// <summary>
        /// 图形参数
        /// </summary>
        public GraphAttribute m_Graph;

        /// <summary>
        /// 刻度读取数值参数
        /// </summary>
        public PelsPosition m_PelsPosition;

        /// <summary>
        /// 绘制刻度
        /// </summary>
        /// <param name="graph">窗体Graphics</param>
        public virtual void DrawCoordScale(Graphics graph)
        {
        }
    }
}
