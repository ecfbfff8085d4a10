/*
 * Computes the screen positions of the vertical grid lines for a cyclic X axis. When
 * m_MiddleData.m_bShowCycGrid is off, it uses the inherited equally spaced layout instead. When it
 * is on, each nonzero value in m_aCoordScaleX is mapped to a screen X by m_CalXPels and placed on
 * the graph bottom.
 */
using System.Drawing;
using System.Runtime.CompilerServices;



namespace Display
{
    public class CalXGridPels_Cyc : CalXGridPels_Lin_SameAssign
    {
        public MiddleData m_MiddleData;
        public CalXPels m_CalXPels;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalGridPels()
        {
            if(m_MiddleData.m_bShowCycGrid == false)
            {
                base.CalGridPels();
                return;
            }
            // Both lists are cleared together and then filled in step, so each point always has a
            // matching flag at the same index.
            m_PelsPosition.m_aXGridPels.Clear();
            m_PelsPosition.m_vecXPSLine.Clear();
            Point X_Point = Point.Empty;
            int count = m_PelsPosition.m_aCoordScaleX.Count;

            X_Point.X = 0;
            for (int i = 0; i < count; i++)
            {
                // Zero scale values produce no grid line, so the output can be shorter than
                // m_aCoordScaleX.
                if (m_PelsPosition.m_aCoordScaleX[i] == 0)
                {
                    continue;
                }
                X_Point.X = m_CalXPels.GetXAxisScreenPosition(m_PelsPosition.m_aCoordScaleX[i]);
                X_Point.Y = m_LineArea.GetFGraphBottom();
                m_PelsPosition.m_aXGridPels.Add(X_Point);
                m_PelsPosition.m_vecXPSLine.Add(true);
            }
        }


    }
}
