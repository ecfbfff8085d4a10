/*
 * Builds a NoteMarkRespond for an X-Y trace from the line controller's condition, note list and
 * line area, and attaches the builder's chat object; the result is never null.
 */
namespace Display
{
    public class CreateNoteMarkRespond_XY_Builder : ICreateNoteMarkRespond_Type_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            NoteMarkRespond pRespond = null;

            if (true)
            {
                pRespond = new NoteMarkRespond();

                pRespond.SetCondition(singleline.GetCondition());
                pRespond.SetNoteMark(singleline.GetNoteList());
                pRespond.SetLineArea(singleline.GetLineArea());
                pRespond.SetChat(m_Chat);
            }

            return pRespond;
        }
    }
}
