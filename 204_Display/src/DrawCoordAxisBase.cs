using System.Drawing;

namespace Display
{
    /// <summary>
    /// 坐标轴绘制基类
    /// </summary>
    public class DrawCoordAxisBase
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
        /// 绘制坐标轴
        /// </summary>
        /// <param name="graph">窗体Graphics</param>
        public virtual void DrawCoordAxis(Graphics graph)
        {
        }
    }
}
