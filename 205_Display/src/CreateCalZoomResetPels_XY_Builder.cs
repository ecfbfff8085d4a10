
namespace Display
{
	public class CreateCalZoomResetPels_XY_Builder : ICreateCalZoomResetPels_Type_Builder
	{
		override public CalZoomResetPels CreateModel(BaseLineController singleline)
		{
			// Unlike the other XY builders, the line area is assigned without a cast to
			// SingleLineArea.
			CalZoomReset_XY z = new CalZoomReset_XY();
			z.m_LineArea = singleline.GetLineArea();
			z.m_PelsPosition = singleline.GetPelsPosition();
			return z;
		}
	}
}
