/*
 * Base builder for log-Y precision models: it holds the shared middle data, and its virtual
 * CreateModel returns null for any line.
 */
using System.Runtime.CompilerServices;
using Display;
using DisplayCommon;

namespace Display
{
	public class ICreateCalPrecisionLogY_Type_Builder
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICreateCalPrecisionLogY_Type_Builder()
        {
        }

		public MiddleData m_MiddleData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual CalPrecisionLogY CreateModel(BaseLineController singleline)
		{
			return null;
		}
	}
}
