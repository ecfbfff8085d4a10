/*
 * Base builder for coordinate-value pels models: it holds the shared middle data for subclasses,
 * and its virtual CreateModel returns null here.
 */
using System.Runtime.CompilerServices;
using Display;
using DisplayCommon;

namespace Display
{
	public class ICalCoordValuePels_Builder
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICalCoordValuePels_Builder()
        {
        }
        
		public MiddleData m_MiddleData;
    	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual CalCoordValuePels CreateModel(BaseLineController singleline)
		{
			return null;
		}

	}
}
