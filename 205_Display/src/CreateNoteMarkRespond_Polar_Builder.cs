/*
 * Creates a non-editable note-mark responder wired to the chat, the controller's condition and
 * line area, and the note marks in its pixel position.
 */
namespace Display
{
	public class CreateNoteMarkRespond_Polar_Builder :
		ICreateNoteMarkRespond_Type_Builder
	{
		public override IRespond CreateModel(BaseLineController singleline)
		{
			NoteMarkRespond respond = new NoteMarkRespond();
			respond.SetChat(m_Chat);
			respond.SetCondition(singleline.GetCondition());
			respond.SetLineArea(singleline.GetLineArea());
			respond.SetNoteMark(singleline.GetPelsPosition().m_lstNoteMark);
			respond.SetCanEdit = false;
			// Each call adds another handler, so deleting a note toggles this responder's rich box
			// visibility.
			singleline.EventDelNote += respond.SetRichBoxVisible;
			return respond;
		}
	}
}
