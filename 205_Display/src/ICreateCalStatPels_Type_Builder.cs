/*
 * Base for stat pixel calculator builders; its CreateModel returns null unless a subclass
 * overrides it.
 */
using System;

namespace Display
{
	public class ICreateCalStatPels_Type_Builder
	{
        public MiddleData	m_MiddleData;
		public IntPtr		m_hWnd;

        public virtual CalStatPels CreateModel(BaseLineController singleline)
        {
            return null;
        }
	}
}
