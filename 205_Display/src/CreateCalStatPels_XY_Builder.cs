/*
 * CreateModel here always returns null, so XY lines get no CalStatPels.
 */
namespace Display
{
    public class CreateCalStatPels_XY_Builder:ICreateCalStatPels_Type_Builder
    {
        public override CalStatPels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
