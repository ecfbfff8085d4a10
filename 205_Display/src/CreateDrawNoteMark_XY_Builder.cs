/*
 * Builds the general note-mark drawer for a line. It copies the line's note list, the position
 * from its origin-data condition, its area and its graph attributes, with no condition check.
 */
namespace Display
{
    /// <summary>
    /// 标记标注框
    /// </summary>
    public class CreateDrawNoteMark_XY_Builder : ICreateDrawNoteMark_Builder
    {
        public override IDrawNoteMark CreateModel(BaseLineController singleline)
        {
            DrawNoteMark_General g = new DrawNoteMark_General();
            g.m_lstNoteMark = singleline.GetNoteList();
            g.m_position = singleline.GetOriginDataCondition().m_Position;
            g.m_SingleLineArea = singleline.GetLineArea();
            g.m_Graph = singleline.GetGraphAttribute();
            return g;
        }
    }

}
