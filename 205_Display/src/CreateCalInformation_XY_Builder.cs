/*
 * Returns a newly constructed CalInformation on each call and reads nothing from the line
 * controller it is given.
 */
using Display;
using System.Runtime.CompilerServices;

namespace Display
{
    public class CreateCalInformation_XY_Builder:ICreateCalInformation_Type_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CalInformation CreateModel(BaseLineController singleline)
        {
            return new CalInformation();
        }
    }
}
