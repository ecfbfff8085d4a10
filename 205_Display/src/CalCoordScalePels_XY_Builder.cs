/*
 * Returns a new, default CalCoordScalePels and reads nothing from the passed line controller.
 */
namespace Display
{
    public class CalCoordScalePels_XY_Builder: ICalCoordScalePels_Builder
    {
        public override CalCoordScalePels CreateModel(BaseLineController singleline)
        {
            return new CalCoordScalePels();
        }
    }
}
