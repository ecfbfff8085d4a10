/*
 * Draws a polar series as a polyline with a small filled dot at each point and an optional note
 * mark per point. When m_bDirection is set, it calls DrawDirection instead. Before the line
 * branch, it passes the graph, the area and the pel position to PolarLineHelper, whose
 * CalCenterPoint and DrawMark are then called without them. Those assignments must therefore come
 * before DrawDesultoryLine runs.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using Algorithm;

namespace Display
{
    public class DrawLine_Polar : DrawLineBase
    {
        /// <summary>
        /// The dot radius in pixels, set to 3 by the constructor; each dot is an ellipse in a
        /// square 2 * radius wide, centered on its point.
        /// </summary>
        private int radius;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawLine( Graphics g )
        {
            Pen myPen;
            SolidBrush brush;

            myPen = new Pen( this.m_Graph.GetLineColor( ), this.m_Graph.m_BoldLine );
            brush = new SolidBrush( this.m_Graph.GetLineColor( ) );

            // Direction mode returns before the helper is set up and before the point data is
            // checked.
            if ( m_PelsPosition.m_bDirection )
            {
                DrawDirection( g, brush );
                return;
            }
            PolarLineHelper.m_Graph = this.m_Graph;
            PolarLineHelper.m_SingleLineArea = m_SingleLineArea;
            PolarLineHelper.m_PelsPosition = m_PelsPosition;

            if ( m_PelsPosition.m_aLinePelsData == null )
                return;
            if ( m_PelsPosition.m_aLinePelsData.Length == 0 )
            {
                return;
            }

            DrawDesultoryLine( g, myPen );

            myPen.Dispose( );
            myPen = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawDesultoryLine( Graphics g, Pen pen )
        {
            int i;
            Point[ ] points;
            LineStyle myLineStyle;
            Pen boldPen;
            Brush backBrush;
            Brush markAngle;
            Point centerPel;
            Brush brushSmallCircle;

            // A positive m_LineStyle turns the caller's pen into a custom dash. This affects only
            // the connecting segments, since the dots are filled with a brush.
            if ( m_Graph.m_LineStyle > 0 )
            {
                myLineStyle = new LineStyle( );
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = myLineStyle.GetLineStyle(this.m_Graph.m_LineStyle);
            }
            boldPen = new Pen( this.m_Graph.m_clrAxis );
            backBrush = new SolidBrush( Color.FromArgb( 128, this.m_Graph.m_clrNoteBack ) );
            markAngle = new SolidBrush( this.m_Graph.m_clrNote );

            points = m_PelsPosition.m_aLinePelsData;
            // The center is computed once and shared by every mark drawn below.
            centerPel = PolarLineHelper.CalCenterPoint( points );
            brushSmallCircle = new SolidBrush( this.m_Graph.GetLineColor( ) );

            if ( points == null || points.Length <= 0 )
            {
                return;
            }

            // Example: a point at (50, 40) with radius 3 fills the 6 by 6 box starting at (47,
            // 37), which centers the dot on the point.
            g.FillEllipse( brushSmallCircle, points[ 0 ].X - radius, points[ 0 ].Y - radius, radius * 2, radius * 2 );
            if ( m_PelsPosition.m_lstNoteMark.Count > 0 )
            {
                PolarLineHelper.DrawMark( g, m_PelsPosition.m_lstNoteMark[ 0 ], centerPel, boldPen, backBrush,
                    markAngle );
            }

            // Starts at 1 so that each step joins the previous point to the current one; a single
            // point yields just its dot and mark.
            for ( i = 1; i < points.Length; i++ )
            {
                g.DrawLine( pen, points[ i - 1 ].X, points[ i - 1 ].Y, points[ i ].X, points[ i ].Y );
                g.FillEllipse( brushSmallCircle, points[ i ].X - radius, points[ i ].Y - radius, radius * 2, radius * 2 );

                // Marks are matched to points by index. Points past the end of m_lstNoteMark get
                // no mark, and marks beyond the point count are never drawn.
                if ( m_PelsPosition.m_lstNoteMark.Count <= i )
                {
                    continue;
                }

                PolarLineHelper.DrawMark( g, m_PelsPosition.m_lstNoteMark[ i ], centerPel, boldPen, backBrush,
                    markAngle );
            }
            boldPen.Dispose( );
            backBrush.Dispose( );
            markAngle.Dispose( );
            brushSmallCircle.Dispose( );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawLine_Polar( ) :
            base( )
        {
            radius = 3;
        }
    }
}
