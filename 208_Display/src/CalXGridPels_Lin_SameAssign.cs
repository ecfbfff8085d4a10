/*
 * Draws X_SCALE_COUNT-1 equally spaced interior vertical grid lines, starting from
 * m_LineArea.m_BlbPoint.X. This is also the fallback layout for the cyclic subclass.
 */
using System.Runtime.CompilerServices;
using System.Drawing;

namespace Display
{
    public class CalXGridPels_Lin_SameAssign : CalXGridPels
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalGridPels()
        {
            m_PelsPosition.m_aXGridPels.Clear();
            m_PelsPosition.m_vecXPSLine.Clear();

            int nX = m_LineArea.m_BlbPoint.X; 
            // Integer division drops the remainder. For example, a width of 505 with a count of 10
            // gives steps of 50, so the lines sit at X+50 through X+450.
            int nWidth = m_LineArea.GetGraphWidth() / ViewDefine.X_SCALE_COUNT;
            Point X_Point = Point.Empty;
            X_Point.X = nX;
            for (int i = 0; i < ViewDefine.X_SCALE_COUNT - 1; i++)
            {
                X_Point.X += nWidth;
                X_Point.Y = m_LineArea.GetFGraphBottom();
                m_PelsPosition.m_aXGridPels.Add(X_Point);
                m_PelsPosition.m_vecXPSLine.Add(true);

            }
        }


    }
}
