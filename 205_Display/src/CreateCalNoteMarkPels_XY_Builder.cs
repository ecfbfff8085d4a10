/*
 * Builds a CalNoteMarkPels_General by copying from the line controller its graph attributes, line
 * area, coordinate data, note list, condition, and X and Y pixel calculators. Every field is
 * filled before it is returned.
 */
namespace Display
{
    public class CreateCalNoteMarkPels_XY_Builder : ICreateCalNoteMarkPels_Type_Builder
    {
        public override CalNoteMarkPels CreateModel(BaseLineController singleline)
        {
            CalNoteMarkPels g = new CalNoteMarkPels_General();

            g.m_Graph = singleline.GetGraphAttribute();            
            g.m_LineArea = singleline.GetLineArea();
            g.m_LineCoordData = singleline.GetLineCoordData();
            g.m_lstNote = singleline.GetNoteList();
            // The position comes from the origin data condition, not from the condition stored in
            // m_Condition.
            g.m_Position = singleline.GetOriginDataCondition().m_Position;
            g.m_Condition = singleline.GetCondition();
            g.m_CalXPels = singleline.GetCalXPels();
            g.m_CalYPels = singleline.GetCalYPels();
            // The handle comes from the builder's own m_Hwnd field rather than from the
            // controller, so it holds whatever the caller assigned before this call.
            g.m_hWnd = m_Hwnd;            

            return g;
        }
    }
}
