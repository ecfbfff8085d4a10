/*
 * Base builder for note-mark drawing models: it holds the shared middle data, and its virtual
 * CreateModel returns null for any line.
 */
using System.Runtime.CompilerServices;
using Display;
using DisplayCommon;

namespace Display
{
	public class ICreateDrawNoteMark_Builder
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICreateDrawNoteMark_Builder()
        {
        }

		public MiddleData m_MiddleData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual IDrawNoteMark CreateModel(BaseLineController singleline)
		{
			return null;
		}
	}
}
