/*
 * Creates a DrawGraph from the controller's line area, condition and pixel position.
 */
namespace Display
{
	public class CreateDrawGraph_Common_Builder : ICreateDrawGraph_Builder
	{
		public override DrawGraph CreateModel(BaseLineController singleline)
		{
			DrawGraph model = new DrawGraph();
			model.m_LineArea = singleline.GetLineArea();
			model.m_Condition = singleline.GetCondition();
			model.m_PelsPosition = singleline.GetPelsPosition();
			// The window handle comes from this builder, so assign it before calling CreateModel.
			model.m_hWnd = m_hWnd;
			return model;
		}
	}
}
