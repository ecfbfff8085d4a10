/*
 * Base for the line-move builders, holding a public MiddleData that subclasses copy into their
 * models. Its virtual CreateModel returns null unless overridden.
 */
using Display;
using System.Runtime.CompilerServices;

namespace Display
{
    public class ICreateCalLineMoveImgPels_Builder
    {
        public MiddleData m_MiddleData;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual CalLineMoveBtnPels CreateModel(BaseLineController singleline)
        {
            return null;
        }
	}
}
