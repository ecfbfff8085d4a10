using System;

namespace FlowDesigner
{
    /// <summary>
    /// 活动的边（可组合，缩放拐角用 Top | Left 等）
    /// </summary>
    [Flags]
    public enum Position
    {
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8
    }

    /// <summary>
    /// 连接线上点的类型：Key 为折线拐点，Cross 为交叉处的小弧
    /// </summary>
    public enum ConnectorPointType
    {
        Key,
        Cross
    }

    /// <summary>
    /// 连接点的朝向
    /// </summary>
    public enum ConnectorOrientation
    {
        None,
        Left,
        Top,
        Right,
        Bottom
    }
}
