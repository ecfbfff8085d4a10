/*
 * Builds arrow connectors: each one is tied to the canvas and this factory's fixed ID, placed on
 * the canvas, given a resizing strategy, connected to its endpoints and drawn once.
 */
using System.Windows;

namespace FlowDesigner
{
    /// <summary>
    /// 箭头工厂
    /// </summary>
    public class ArrowConnectorFactory : ConnectorFactory
    {
        public ArrowConnectorFactory()
            : base()
        {
            FactoryID = "19C47DA02091486C8F63C098695A767C";
        }

        public override Connector CreateConnector(DesignerCanvas canvas, ConnectorEndpoint startPoint, ConnectorEndpoint endPoint, Point start, Point end)
        {
            this.m_canvas = canvas;
            Connector connector = new ArrowConnector()
            {
                DesingerCanvas = canvas,
                FactoryID = this.FactoryID
            };

            // Added before Update runs, so the connector is on the canvas even if the first draw
            // fails.
            canvas.Add(connector);

            // 增加连线可变策略处理类
            InputOutputResizingConnectorStrategy connectorStrategy = new InputOutputResizingConnectorStrategy();
            connector.AddStrategy(connectorStrategy);

            connector.Start = startPoint;
            connector.End = endPoint;
            connector.StartPoint = start;
            connector.EndPoint = end;
            // Any exception from the first draw is discarded and the connector is still returned.
            try
            {
                connector.Update();
            }
            catch
            {

            }
            return connector;
        }
    }
}
