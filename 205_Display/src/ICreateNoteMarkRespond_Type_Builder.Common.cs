/*
 * Base for note-mark respond builders, holding the chart and MiddleData that subclasses use. The
 * default returns null.
 */
using System.Windows.Forms;

namespace Display
{
    public class ICreateNoteMarkRespond_Type_Builder
    {
        public MiddleData m_MiddleData;
        public Chat m_Chat;

        public virtual IRespond CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
