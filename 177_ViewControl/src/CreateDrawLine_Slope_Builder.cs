/*
 * Builds the SlopeDrawLine that draws one line controller: it copies the controller's graph
 * attributes, cursor, pixel positions and line area into the new object and keeps the controller
 * itself. It also links the SlopeControl that owns the controller's area window, and leaves that
 * link unset when the window is not a SlopeControl.
 */
using System;
using Display;
using System.Windows.Forms;
using Algorithm;

namespace ViewControl
{
    internal class CreateDrawLine_Slope_Builder : ICreateDrawLine_Builder
    {
        public override IDrawLine CreateModel(BaseLineController singleline)
        {
            SlopeDrawLine drawline = new SlopeDrawLine();
            drawline.m_Graph = singleline.GetGraphAttribute(); ;
            drawline.m_Cursor = singleline.GetCursor();;
            drawline.m_PelsPosition = singleline.GetPelsPosition();
            drawline.m_SingleLineArea = singleline.GetLineArea();
            drawline.m_LineController = singleline;

            IntPtr parentHandle = singleline.m_CalLineArea.m_hWnd;
            SlopeControl parent = Control.FromHandle(parentHandle) as SlopeControl;
            if (parent != null)
            {
                drawline.m_SlopeControl = parent;
            }
            return drawline;
        }
    }
}
