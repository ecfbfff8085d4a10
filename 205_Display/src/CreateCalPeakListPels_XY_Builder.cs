/*
 * Supplies the XY factory for peak-list calculators, whose CreateModel always returns null.
 */
namespace Display
{
    public class CreateCalPeakListPels_XY_Builder : ICreateCalPeakListPels_Type_Builder
    {
        public override CalPeakListPels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
