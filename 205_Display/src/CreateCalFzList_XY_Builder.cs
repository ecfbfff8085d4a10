/*
 * Builds no CalFzList for XY lines: CreateModel always returns null.
 */
namespace Display
{
    public class CreateCalFzList_XY_Builder : ICreateCalFzList_Type_Builder
    {
        public override CalFzList CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
