/*
 * Base for line-area builders; it holds the MiddleData and window handle that overrides pass on,
 * and the default CreateModel returns null.
 */
using System;

namespace Display
{
    public class ICreateCalLineArea_Type_Builder
    {
        public MiddleData m_MiddleData;
        public IntPtr m_hWnd;
        public virtual CalLineArea CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
