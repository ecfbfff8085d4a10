/*
 * Builds a NoteMarkRespond tied to the builder's chart and to the line's condition, area and note
 * list.
 */
using System;
using System.Windows.Forms;

namespace Display
{
    public class CreateNoteMarkRespond_Common_Builder : ICreateNoteMarkRespond_Type_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            NoteMarkRespond create = new NoteMarkRespond();
            create.SetChat(m_Chat);
            create.SetCondition(singleline.GetCondition());
            create.SetLineArea(singleline.GetLineArea());
            create.SetNoteMark(singleline.GetNoteList());
            // Deleting a note on the line now calls SetRichBoxVisible, and the line holds the
            // respond through this handler.
            singleline.EventDelNote += new Action(create.SetRichBoxVisible);
            return create;
        }
    }
}
