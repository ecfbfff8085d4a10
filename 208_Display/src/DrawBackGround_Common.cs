/*
 * Fills the single-line area's rectangle with the graph's view background colour, and returns
 * without drawing while either the graph or the single-line area is unset.
 */
using System.Runtime.CompilerServices;
using System.Drawing;

namespace Display
{
    public class DrawBackGround_Common : DrawBackGround_Base
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawBackGround(Graphics graph)
        {
            if (m_Graph == null)
                return;
            if (m_SingleLineArea == null)
                return;
            SolidBrush e = new SolidBrush(m_Graph.m_clrViewBack);
            graph.FillRectangle(e, m_SingleLineArea.m_SingleRect);
            // A new brush is made on every call, so it is released straight after the one fill.
            e.Dispose();
        }

        protected DrawBackGround_Common m_pClassType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawBackGround_Common()
        {
            m_pClassType = this;
        }
    }
}
