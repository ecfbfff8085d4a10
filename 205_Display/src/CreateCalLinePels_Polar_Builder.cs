/*
 * Builds a polar line-pixel model by copying the controller's coordinate data, area, X/Y pixel
 * calculators, condition and pixel position into a new CalPolarLinePels.
 */
namespace Display
{
	public class CreateCalLinePels_Polar_Builder :
		ICreateCalLinePels_Type_Builder
	{
		public override CalLinePels CreateModel(BaseLineController singleline)
		{
			CalLinePels model = new CalPolarLinePels();
			model.m_LineCoordData = singleline.GetLineCoordData();
			model.m_LineArea = singleline.GetLineArea();
			model.m_CalYPels = singleline.GetCalYPels();
			model.m_CalXPels = singleline.GetCalXPels();
			model.m_Condition = singleline.GetCondition();
			// Middle data comes from this builder's field, not the controller, so it must be
			// assigned beforehand or the model receives null.
			model.m_MiddleData = m_MiddleData;
			model.m_PelsPosition = singleline.GetPelsPosition();
			return model;
		}
	}
}
