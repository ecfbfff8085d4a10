/*
 * Base graph drawer builder holding shared middle data and a window handle that starts as
 * IntPtr.Zero. Its default CreateModel returns null.
 */
using System;
using Display;

namespace Display
{
    public class ICreateDrawGraph_Builder
    {
        public MiddleData m_MiddleData = null;
        public System.IntPtr m_hWnd = System.IntPtr.Zero;
        //子类重载
        public virtual DrawGraph CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
