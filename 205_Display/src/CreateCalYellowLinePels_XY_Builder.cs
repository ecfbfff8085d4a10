/*
 * CreateModel ignores the controller and always returns null, so no yellow-line model results.
 */
namespace Display
{
	public class CreateCalYellowLinePels_XY_Builder : ICreateCalYellowLinePels_Type_Builder
	{
		public override Display.CalYellowLinePels CreateModel(Display.BaseLineController singleline)
		{
			return null;
		}
	}
}
