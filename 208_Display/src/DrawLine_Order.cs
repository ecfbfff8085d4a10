/*
 * Draws the series as vertical sticks, each running from a point in m_aLinePelsData straight down
 * to the graph bottom, in the graph's line color with m_BoldLine as the pen width.
 */
#region Using Directives

using System.Drawing;
using System.Drawing.Drawing2D;
using Algorithm;
using ViewControl;
using System.Runtime.CompilerServices;

#endregion

namespace Display
{
    public class DrawLine_Order : DrawLineBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawLine( Graphics g )
        {
            Pen myPen;
            LineStyle myLineStyle;
            Point[ ] points;
            int bottom;
            int i;

            // Null or empty point data leaves the graphics untouched.
            if ( m_PelsPosition.m_aLinePelsData == null )
                return;

            if ( m_PelsPosition.m_aLinePelsData.Length == 0 )
            {
                return;
            }

            myPen = new Pen( m_Graph.GetLineColor( ), m_Graph.m_BoldLine );

            // A positive m_LineStyle switches the pen to a custom dash pattern taken from
            // LineStyle.GetLineStyle, while zero or below keeps the pen solid.
            if ( m_Graph.m_LineStyle > 0 )
            {
                myLineStyle = new LineStyle( );
                myPen.DashStyle = DashStyle.Custom;
                myPen.DashPattern = myLineStyle.GetLineStyle(m_Graph.m_LineStyle);
            }

            bottom = m_SingleLineArea.GetFGraphBottom( );
            points = m_PelsPosition.m_aLinePelsData;
            for ( i = 0; i < points.Length; i++ )
            {
                // The same X at both ends makes each stick exactly vertical.
                g.DrawLine( myPen, points[ i ].X, points[ i ].Y, points[ i ].X, bottom );
            }

            myPen.Dispose( );
            myPen = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawLine_Order( ) :
            base( )
        {
        }
    }
}
