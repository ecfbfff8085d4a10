/*
 * Builds an automatic polar Y-range model from the controller's original data condition, the
 * condition and its scale, coordinate data and pixel position.
 */
namespace Display
{
	public class CreateCalYCoordMinMax_Polar_Builder : 
		ICreateCalYCoordMinMax_Type_Builder
	{
		public override GetCoordMinMax CreateModel(BaseLineController singleline)
		{
			CalYCoordMinMax model = new CalYCoordMinMax_Auto_Polar();
			
			model.m_OriginDataCondition = singleline.GetOriginDataCondition();

			model.m_Scale = singleline.GetCondition().m_Scale;
			model.m_LineCoordData = singleline.GetLineCoordData();
			model.m_PelsPosition = singleline.GetPelsPosition();
			model.m_Condition = singleline.GetCondition();
			// Middle data is taken from the builder's field, so it must be set before CreateModel
			// runs or the model gets null.
			model.m_MiddleData = m_MiddleData;
			return model;
		}
	}
}
