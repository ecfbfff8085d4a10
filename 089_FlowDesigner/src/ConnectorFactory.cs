/*
 * Abstract factory for connectors: the overloads turn endpoints into coordinates by asking each
 * endpoint's activity for the point at its Position, then call the single abstract
 * CreateConnector. Creating a plain activity or a drag preview is not supported and throws
 * NotSupportedException.
 */
using System;
using System.Windows;

namespace FlowDesigner
{
    /// <summary>
    /// 连接线工厂
    /// </summary>
    public abstract class ConnectorFactory : ActivityFactory
    {
        protected DesignerCanvas m_canvas;

        /// <summary>
        /// 创建连接线。
        /// </summary>
        /// <param name="startPoint">开始节点，Null：表示创建的连接线没有确定的开始点。</param>
        /// <param name="endPoint">结束节点，Null：表示创建的连接线没有确定的结束点。</param>
        /// <param name="start">起始位置</param>
        /// <param name="end">结束位置</param>
        public abstract Connector CreateConnector(DesignerCanvas canvas, ConnectorEndpoint startPoint, ConnectorEndpoint endPoint, Point start, Point end);

        public override Activity CreateActivity(DesignerCanvas canvas)
        {
            throw new NotSupportedException();
        }

        public virtual Connector CreateConnector(DesignerCanvas canvas)
        {
            // With no endpoints both coordinates default to (0,0).
            Connector connector = CreateConnector(canvas, null, null, new Point(), new Point());
            return connector;
        }

        /// <summary>
        /// 创建连接线。
        /// </summary>
        /// <param name="start">连接点</param>
        public virtual Connector CreateConnector(DesignerCanvas canvas, ConnectorEndpoint start, Point end)
        {
            // Start must be non-null and have an Activity; the end stays free at the given point,
            // with a null end endpoint.
            Point startPoint = start.Activity.GetPoint(start.Position);
            Connector connector = CreateConnector(canvas, start, null, startPoint, end);
            return connector;
        }

        /// <summary>
        /// 创建连接线。
        /// </summary>
        public virtual Connector CreateConnector(DesignerCanvas canvas, ConnectorEndpoint start, ConnectorEndpoint end)
        {
            // Both endpoints must be non-null and attached to an activity.
            Point startPoint = start.Activity.GetPoint(start.Position);
            Point endPoint = end.Activity.GetPoint(end.Position);
            Connector connector = CreateConnector(canvas, start, end, startPoint, endPoint);
            return connector;
        }

        public override Activity CreateDragDemo()
        {
            throw new NotSupportedException();
        }
    }
}
