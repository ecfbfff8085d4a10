/*
 * Base IRespond builder holding MiddleData, a Chat and a window handle that defaults to zero;
 * CreateModel returns null unless overridden.
 */
using System;


namespace Display
{
    public class ICreateControlMaxSizeRespond_Builder
    {
        public MiddleData m_MiddleData = null;
        public Chat m_Chat = null;
        public IntPtr m_hWnd = IntPtr.Zero;

        public virtual IRespond CreateModel(BaseLineController singleline)
        {

            return null;
        }
    }

}
