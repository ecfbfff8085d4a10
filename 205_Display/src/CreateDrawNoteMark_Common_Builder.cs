/*
 * Copies a line's graph attributes, note list, origin data position and line area into a new
 * general note-mark drawer; unlike the other builders here, it never returns null.
 */
namespace Display
{
    using System.Runtime.CompilerServices ;

    public class CreateDrawNoteMark_Common_Builder : ICreateDrawNoteMark_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IDrawNoteMark CreateModel( BaseLineController singleline )
        {
            DrawNoteMark_General value = new DrawNoteMark_General();

            value.m_Graph = singleline.GetGraphAttribute();

            value.m_lstNoteMark = singleline.GetNoteList();

            // The position comes from the origin data condition, not from the line's pels
            // position.
            value.m_position = singleline.GetOriginDataCondition().m_Position;

            value.m_SingleLineArea = singleline.GetLineArea();

            return value;
        }
   }
}
