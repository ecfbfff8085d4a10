/*
 * Draws the series as a row of filled bars, one per point in m_aLinePelsData. Each bar stands from
 * its point down to the graph bottom and is as wide as the graph width divided evenly by the point
 * count. A point whose m_bInverseColorCollection flag is set uses a color whose RGB channels are
 * 255 minus the line color's. After the row, one more bar from the last point reaches to the
 * graph's right edge.
 */
#region Using Directives

using System.Drawing;
using System.Drawing.Drawing2D;
using Algorithm;
using ViewControl;
using Display;
using System.Runtime.CompilerServices;
#endregion

namespace Display
{
    public class DrawLine_Octave : DrawLineBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawLine( Graphics g )
        {
            int LineCount;
            Pen myPen;
            Pen inverserPen;
            Brush myBrush;
            Brush inverserBrush;
            int CurrentPosX;
            int CurrentPosY;
            int NextPosX;
            int bottom;
            double interval;
            Brush newPenColor;
            Rectangle rect;
            Pen lineColor;
            int k;

            // Any missing piece of state ends the draw without painting anything.
            if ( g == null ) return;
            if ( m_Graph == null ) return;
            if ( m_SingleLineArea == null ) return;
            if ( m_PelsPosition == null ) return;
            if ( m_PelsPosition.m_aLinePelsData == null ) return;

            LineCount = m_PelsPosition.m_aLinePelsData.Length;
            if ( LineCount < 1 )
            {
                return;
            }

            myPen = new Pen( m_Graph.GetLineColor( ) );
            inverserPen = InverserPen( m_Graph.GetLineColor( ) );
            // The fill is the line color at alpha 128, while the outline pen keeps the line
            // color's own alpha.
            myBrush = new SolidBrush(Color.FromArgb(128, m_Graph.GetLineColor()));
            inverserBrush = InverserBrush( m_Graph.GetLineColor( ) );

            bottom = m_SingleLineArea.GetFGraphBottom( );
            // Kept as a double so the fraction survives until it is added to each X. Example: a
            // width of 300 with 4 points gives 75.0 per bar.
            interval = ( double ) m_SingleLineArea.GetGraphWidth( ) / LineCount;

            for ( k = 0; k < LineCount; k++ )
            {
                CurrentPosX = m_PelsPosition.m_aLinePelsData[ k ].X;
                // Truncates the sum: X = 10 with an interval of 75.0 gives 85, a bar 75 pixels
                // wide.
                NextPosX = ( int )( interval + CurrentPosX );
                // With an interval below one pixel, e.g. 0.33, (int)(10.33) equals 10, so the bar
                // is widened to 1 pixel rather than being zero wide.
                if ( NextPosX == CurrentPosX )
                {
                    NextPosX++;
                }
                CurrentPosY = m_PelsPosition.m_aLinePelsData[ k ].Y;
                // The height is bottom minus Y, so the bar reaches from the point down to the
                // graph bottom.
                rect = new Rectangle( CurrentPosX, CurrentPosY, NextPosX - CurrentPosX, bottom - CurrentPosY );

                newPenColor = myBrush;
                lineColor = myPen;
                if ( m_PelsPosition.m_bInverseColorCollection[ k ] )
                {
                    newPenColor = inverserBrush;
                    lineColor = inverserPen;
                }
                // The outline is drawn before the fill, so the translucent fill is laid over the
                // border.
                g.DrawRectangle( lineColor, rect );
                g.FillRectangle( newPenColor, rect );
            }

            // Redraws the last point's bar with its right side moved to GetFGraphRight, so the row
            // ends flush with the graph area whatever the truncated widths left.
            CurrentPosX = m_PelsPosition.m_aLinePelsData[ LineCount - 1 ].X;
            CurrentPosY = m_PelsPosition.m_aLinePelsData[ LineCount - 1 ].Y;
            rect = Rectangle.FromLTRB( CurrentPosX, CurrentPosY, m_SingleLineArea.GetFGraphRight( ), bottom );

            newPenColor = myBrush;
            lineColor = myPen;
            if ( m_PelsPosition.m_bInverseColorCollection[
                m_PelsPosition.m_bInverseColorCollection.Length - 1 ] )
            {
                newPenColor = inverserBrush;
                lineColor = inverserPen;
            }
            g.DrawRectangle( lineColor, rect );
            g.FillRectangle( newPenColor, rect );
            myPen = null;
            myBrush = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Pen InverserPen( Color originalColor )
        {
            Color inverserColor;
            // Example: line color (200, 50, 0) becomes (55, 205, 255) at alpha 128.
            inverserColor = Color.FromArgb( 128, 255 - m_Graph.GetLineColor( ).R, 255 - m_Graph.GetLineColor( ).G,
                255 - m_Graph.GetLineColor( ).B );
            return new Pen( inverserColor );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Brush InverserBrush( Color originalColor )
        {
            Color inverserColor;
            inverserColor = Color.FromArgb( 128, 255 - m_Graph.GetLineColor( ).R, 255 - m_Graph.GetLineColor( ).G,
                255 - m_Graph.GetLineColor( ).B );
            return new SolidBrush( inverserColor );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawLine_Octave( ) :
            base( )
        {
        }
    }
}
