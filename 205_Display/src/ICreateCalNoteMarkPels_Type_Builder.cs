/*
 * Base for note-mark builders that holds middle data and a handle; CreateModel returns null unless
 * overridden.
 */
using System;

namespace Display
{
    public class ICreateCalNoteMarkPels_Type_Builder
    {
        public MiddleData m_MiddleData;
        public IntPtr m_Hwnd;

        public virtual CalNoteMarkPels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
