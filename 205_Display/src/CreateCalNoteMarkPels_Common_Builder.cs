/*
 * Builds a general note-mark pixel model from the given line's X and Y pixel calculators,
 * condition, graph attributes, area, coordinate data and note list, along with the builder's
 * window handle.
 */
namespace Display
{
	public class CreateCalNoteMarkPels_Common_Builder : ICreateCalNoteMarkPels_Type_Builder
    {
        public override CalNoteMarkPels CreateModel(BaseLineController singleline)
        {
            CalNoteMarkPels model = new CalNoteMarkPels_General();
            model.m_CalXPels = singleline.GetCalXPels();
            model.m_CalYPels = singleline.GetCalYPels();
            model.m_Condition = singleline.GetCondition();
            model.m_Graph = singleline.GetGraphAttribute();
            model.m_LineArea = singleline.GetLineArea();
            model.m_LineCoordData = singleline.GetLineCoordData();
            model.m_lstNote = singleline.GetNoteList();
            // Only the position part of the origin data condition is copied, not the whole object.
            model.m_Position = singleline.GetOriginDataCondition().m_Position;
            model.m_hWnd = m_Hwnd;
            return model;
        }
    }
}
