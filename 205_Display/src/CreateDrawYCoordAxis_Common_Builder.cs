/*
 * Creates a Y-axis drawer from the controller's graph attribute and line area, returned as the
 * common axis base type.
 */
namespace Display
{
	public class CreateDrawYCoordAxis_Common_Builder : ICreateDrawYCoordAxis_Builder
	{
		public override DrawCoordAxisBase CreateModel(BaseLineController singleline)
		{
			DrawCoordAxisY axisY = new DrawCoordAxisY();
			axisY.m_Graph = singleline.GetGraphAttribute();
			axisY.m_SingleLineArea = singleline.GetLineArea();
			return axisY;
		}
	}
}
