/*
 * Creates the XY cursor drawer for a line, choosing it by the cursor type in the line's condition.
 * Only a cross cursor produces a drawer. That drawer shares the line's cursor, graph attributes
 * and area, plus this builder's middle data.
 */
using System.Windows.Forms;

namespace Display
{
    public class CreateDrawCursor_XY_Builder : ICreateDrawCursor_Builder
    {
        public override IDrawCursor CreateModel(BaseLineController singleline)
        {
            DrawCursorBase drawCursorBase;
            Condition condition = singleline.GetCondition();

            // Every cursor type other than CURSOR_TYPE_CROSS leaves the result null, so no cursor
            // is drawn for it.
            switch (condition.m_Cursor.GetCursorType())
            {
                case CURSOR_TYPE.CURSOR_TYPE_CROSS:
                    drawCursorBase = new DrawCursor_XY();
                    break;

                default:
                    drawCursorBase = null;
                    break;
            }
            if (drawCursorBase != null)
            {
                drawCursorBase.m_Cursor = singleline.GetCursor();
                drawCursorBase.m_Graph = singleline.GetGraphAttribute();
                drawCursorBase.m_SingleLineArea = singleline.GetLineArea();
                // The middle data comes from the builder itself, not from the line, so all drawers
                // made by one builder share it.
                drawCursorBase.m_MiddleData = m_MiddleData;
            }

            return drawCursorBase;
        }
    }
}
