/*
 * Supplies the XY factory for valley-list calculators, whose CreateModel always returns null.
 */
namespace Display
{
    public class CreateCalValleyList_XY_Builder : ICreateCalValleyList_Type_Builder
    {
        public override CalValleyList CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
