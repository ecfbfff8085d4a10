/*
 * No yellow line respond is built here: CreateModel returns null on every call, so callers of this
 * builder get no IRespond object.
 */
using System.Windows;
using System.Runtime.InteropServices.ComTypes;
using Display;
using System.Runtime.CompilerServices;

namespace Display
{
    public class CreateYellowLineRespond_XY_Builder : ICreateYellowLineRespond_Type_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IRespond CreateModel(BaseLineController singleline)
		{
			return null;
		}
	}
}
