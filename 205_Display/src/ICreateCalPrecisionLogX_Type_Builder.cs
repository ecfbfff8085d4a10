/*
 * Base builder for log-X precision models: it holds the shared middle data, and its virtual
 * CreateModel returns null for any line.
 */
using System.Runtime.CompilerServices;
using Display;
using DisplayCommon;

namespace Display
{
	public class ICreateCalPrecisionLogX_Type_Builder
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICreateCalPrecisionLogX_Type_Builder()
        {
        }

		public MiddleData m_MiddleData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual CalPrecisionLogX CreateModel(BaseLineController singleline)
		{
			return null;
		}	
	}
}
