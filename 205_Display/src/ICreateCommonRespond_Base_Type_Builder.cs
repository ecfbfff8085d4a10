/*
 * Base builder for respond models: it holds the shared middle data, a Chat instance and a window
 * handle, and its virtual CreateModel returns null.
 */
using System;
using System.Runtime.CompilerServices;
using Display;
using DisplayCommon;

namespace Display
{
	public class ICreateCommonRespond_Base_Type_Builder
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICreateCommonRespond_Base_Type_Builder()
        {
        }

		public MiddleData m_MiddleData;
		
		public Chat m_Chat;

		public IntPtr m_hWnd;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual IRespond CreateModel(BaseLineController singleline)
		{
			return null;
		}
	}
}
