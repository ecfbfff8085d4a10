
namespace Display
{
	public class CreateCalZoomInOutPels_XY_Builder : ICreateCalZoomInOutPels_Type_Builder
	{
		override public CalZoomInOutPels CreateModel(BaseLineController singleline)
		{
			// Each call returns a new zoom model bound to this line's area and pixel position.
			CalZoomInOut_XY p = new CalZoomInOut_XY();
			p.m_LineArea = singleline.GetLineArea();
			p.m_PelsPosition = singleline.GetPelsPosition();
			return p;
		}

	}
}
