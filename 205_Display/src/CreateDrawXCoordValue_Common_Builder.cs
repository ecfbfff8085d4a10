
/*
 * Builds the X coordinate value drawer for a line, giving it the line's graph, pixel position,
 * area and MiddleData.
 */
namespace Display
{
	public class CreateDrawXCoordValue_Common_Builder: ICreateDrawXCoordValue_Builder
	{
		public override DrawCoordValueBase CreateModel(BaseLineController singleline)
		{
			// Returns null for an inactive line unless lines are detached, so callers must accept
			// no drawer.
			if (!m_MiddleData.m_bLineDetach && !singleline.GetCondition().m_bActiveLine)
			{
				return null;
			}

			DrawCoordValueX drawXCoordValue = new DrawCoordValueX();
			
			drawXCoordValue.m_Graph			= singleline.GetGraphAttribute();
			drawXCoordValue.m_PelsPosition	= singleline.GetPelsPosition();
			drawXCoordValue.m_SingleLineArea= singleline.GetLineArea();
			drawXCoordValue.m_MiddleData	= this.m_MiddleData;

			return drawXCoordValue;
		}
	}
}
