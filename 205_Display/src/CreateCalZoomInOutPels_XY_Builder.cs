
namespace Display
{
	public class CreateCalZoomInOutPels_XY_Builder : ICreateCalZoomInOutPels_Type_Builder
	{
		override public CalZoomInOutPels CreateModel(BaseLineController singleline)
		{
			// Each call returns a new zoom model bound to this line's area and pixel position.
			CalZoomInOut_XY p = new CalZoomInOut_XY();
			p.m_LineArea = (SingleLineArea)singleline.GetLineArea();
			p.m_PelsPosition = (PelsPosition)singleline.GetPelsPosition();
			return p;
		}

	}
}
