/*
 * Builder that never makes a peak list: CreateModel returns null for whatever line it is given.
 */
namespace Display
{
    public class CreateCalPeakList_XY_Builder : ICreateCalPeakList_Type_Builder
    {
        public CreateCalPeakList_XY_Builder()
        {
        }

        public override CalPeakList CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }

}
