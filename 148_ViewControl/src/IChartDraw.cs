using System.Collections.Generic;

namespace ViewControl
{
    /// <summary>
    /// 三维图表绘制接口
    /// </summary>
    public interface IChartDraw
    {
        /// <summary>
        /// 绘制切面数据和路径线。
        /// </summary>
        void Draw(List<SectionData> data, List<SectionLine> lines, CoordRange range);

        /// <summary>
        /// 改变显示方向。
        /// </summary>
        void ChangeDirection(ChartDirection direction);

        /// <summary>
        /// 清除图表，同时显示提示信息。
        /// </summary>
        void Clear(string text = null);
    }
}
