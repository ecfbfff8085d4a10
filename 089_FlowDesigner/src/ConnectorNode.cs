using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace FlowDesigner
{
    /// <summary>
    /// 活动边上的连接点，按下时报告所在的边
    /// </summary>
    public class ConnectorNode : Button
    {
        public Position Position { get; set; }
    }

    /// <summary>
    /// 缩放装饰器上的拖拽块，Position 为其所在的边或拐角
    /// </summary>
    public class ResizeThumb : Thumb
    {
        public Position Position { get; set; }
    }

    /// <summary>
    /// 连接线两端的拖拽点
    /// </summary>
    public class ResizeEndpoint : ResizePoint
    {
        /// <summary>
        /// true：结束端；false：开始端
        /// </summary>
        public bool IsEnd { get; set; }

        public ConnectorEndpoint Endpoint { get; set; }
    }
}
