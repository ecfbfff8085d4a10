/*
 * Builds a general event-mark pixel model for one line, filling it with the line's X pixel
 * calculator, coordinate data, pixel position and origin data condition, plus the builder's middle
 * data.
 */
namespace Display
{
	public class CreateCalEventMarkPels_Common_Builder : ICreateCalEventMarkPels_Type_Builder
    {
        public override CalEventMarkPels CreateModel(BaseLineController singleline)
        {
            CalEventMarkPels model = new CalEventMarkPels_General();
            model.m_CalXPels = singleline.GetCalXPels();
            model.m_LineCoordData = singleline.GetLineCoordData();
            model.m_PelsPosition = singleline.GetPelsPosition();
            model.m_Origin = singleline.GetOriginDataCondition();
            model.m_MiddleData = m_MiddleData;
            return model;
        }
    }
}
