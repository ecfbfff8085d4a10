/*
 * Base link of a chain of routing rules: Create tries this rule and, when it returns null, passes
 * the same arguments to the successor; the last link's result, null included, is returned.
 */
using System.Collections.Generic;
using System.Windows;

namespace FlowDesigner
{
    abstract class ConnectorBuilder
    {
        /// <summary>
        /// Offsets shared by the rules: 30 for sideways legs, 60 for the vertical step in the
        /// Right-to-Left detour.
        /// </summary>
        protected const double DefaultWidth = 30;
        protected const double DefaultHeight = 60;

        protected ConnectorBuilder m_successor;

        public void SetSuccessor(ConnectorBuilder successor)
        {
            m_successor = successor;
        }

        public List<Point> Create(ConnectorEndpoint start, Point startPoint, ConnectorEndpoint end, Point endPoint)
        {
            List<Point> point = CreateConnector(start, startPoint, end, endPoint);
            if (point == null && m_successor != null )
            {
                return m_successor.Create(start, startPoint, end, endPoint);
            }
            return point;
        }

        abstract protected List<Point> CreateConnector(ConnectorEndpoint start, Point startPoint, ConnectorEndpoint end, Point endPoint);
    }
}
