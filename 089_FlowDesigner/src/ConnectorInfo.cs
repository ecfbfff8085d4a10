/*
 * Holds a designer item's left, top and size together with one connector's point and orientation,
 * as a value type.
 */
using System.Windows;

namespace FlowDesigner
{
    /// <summary>
    /// 结构体
    /// </summary>
    internal struct ConnectorInfo
    {
        public double DesignerItemLeft { get; set; }
        public double DesignerItemTop { get; set; }

        public Size DesignerItemSize { get; set; }
        public Point Position { get; set; }
        public ConnectorOrientation Orientation { get; set; }
    }
}
