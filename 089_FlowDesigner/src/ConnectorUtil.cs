/*
 * Holds one routing chain, built once in the static constructor, and sends every route request
 * through it. The order is start-Left with a free end, start-Right with a free end, then
 * Left-Left, Left-Right, Right-Right, Right-Left, and last the straight line, which accepts
 * anything, so CreateConnector never returns null. A null start, or any position pair outside
 * these, falls through to the straight line.
 */
using System.Collections.Generic;
using System.Windows;

namespace FlowDesigner
{
    public static class ConnectorUtil
    {
        const double DefaultWidth = 40;
        const double DefaultHeight = 100;


        private static ConnectorBuilder builder;
        static ConnectorUtil()
        {
            ConnectorBuilder first = new Connector_Left_Builder();
            ConnectorBuilder second = new Connector_Right_Builder();
            first.SetSuccessor(second);
            ConnectorBuilder third = new Connector_Left_Left_Builder();
            second.SetSuccessor(third);
            ConnectorBuilder fourth = new Connector_Left_Right_Builder();
            third.SetSuccessor(fourth);
            ConnectorBuilder fifth = new Connector_Right_Right_Builder();
            fourth.SetSuccessor(fifth);
            ConnectorBuilder sixth = new Connector_Right_Left_Builder();
            fifth.SetSuccessor(sixth);
            ConnectorBuilder seventh = new Connector_Default_Builder();
            sixth.SetSuccessor(seventh);

            builder = first;
        }

        public static List<Point> CreateConnector(ConnectorEndpoint start, Point startPoint, ConnectorEndpoint end, Point endPoint)
        {
            return builder.Create(start, startPoint, end, endPoint);
        }
    }
}
