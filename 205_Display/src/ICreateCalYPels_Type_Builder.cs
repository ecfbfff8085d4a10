/*
 * Base builder for Y pels models: it holds the shared middle data, and its virtual CreateModel
 * returns null for any line.
 */
using System.Runtime.CompilerServices;
using Display;
using DisplayCommon;

namespace Display
{
	public class ICreateCalYPels_Type_Builder
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ICreateCalYPels_Type_Builder()
        {
           
        }

		public MiddleData m_MiddleData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual CalYPels CreateModel(BaseLineController singleline)
		{
			return null;
		}
        
	}
}
