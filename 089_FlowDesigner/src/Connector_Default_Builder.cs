/*
 * Last rule in the chain: accepts any input and returns just the start and end points, a single
 * straight leg.
 */
using System.Collections.Generic;
using System.Windows;

namespace FlowDesigner
{
    /// <summary>
    /// 构建连接线。
    /// 默认连接规则：直接连接开始点与结束点。
    /// </summary>
    class Connector_Default_Builder : ConnectorBuilder
    {
        protected override List<Point> CreateConnector(ConnectorEndpoint start, Point startPoint, ConnectorEndpoint end, Point endPoint)
        {
            return new List<Point>() { startPoint, endPoint };
        }
    }
}
