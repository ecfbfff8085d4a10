

/*
 * Produces no valley list model: CreateModel returns null for every line controller.
 */
namespace Display
{
    public class CreateCalValleyListPels_XY_Builder : ICreateCalValleyListPels_Type_Builder
    {
        public override CalValleyListPels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
