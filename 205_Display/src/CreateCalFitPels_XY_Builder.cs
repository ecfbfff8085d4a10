
/*
 * Builds the XY fit model, then copies the line area and pels position from the line controller
 * into it.
 */
namespace Display
{
	public class CreateCalFitPels_XY_Builder : ICreateCalFitPels_Type_Builder
	{
		override public CalFitPels CreateModel(BaseLineController singleline)
		{
			CalFit_XY p = new CalFit_XY();
			p.m_LineArea = singleline.GetLineArea();
			p.m_PelsPosition = singleline.GetPelsPosition();
			return p;
		}
	}
}
