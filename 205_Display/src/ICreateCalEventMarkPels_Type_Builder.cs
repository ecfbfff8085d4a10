/*
 * Base builder and XY builder for event-mark pels models, both holding shared middle data; as
 * shown, both CreateModel methods return null for any line.
 */
using System.Runtime.CompilerServices;
using Display;
using DisplayCommon;

namespace Display
{
	public class ICreateCalEventMarkPels_Type_Builder
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICreateCalEventMarkPels_Type_Builder()
        {
        }
        
		public MiddleData m_MiddleData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual CalEventMarkPels CreateModel(BaseLineController singleline)
		{
			return null;
		}
	}

	/// <summary>
	/// The XY variant overrides CreateModel but still returns null, the same as its base.
	/// </summary>
	public class CreateCalEventMarkPels_XY_Builder : ICreateCalEventMarkPels_Type_Builder
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override CalEventMarkPels CreateModel(BaseLineController singleline)
		{
			return null;
		}
	}
}
