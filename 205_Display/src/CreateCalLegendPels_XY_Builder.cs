
namespace Display
{
	public class CreateCalLegendPels_XY_Builder : ICreateCalLegendPels_Type_Builder
	{
		override public CalLegendPels CreateModel(BaseLineController singleline)
		{
			CalLegendPels otherSortData = null;
			// When lines are detached each line gets its own legend; otherwise the common legend
			// is used. m_MiddleData must be set before this is called.
			bool break_line = m_MiddleData.m_bLineDetach;
			if (break_line == true)
			{
				otherSortData = new CalLegendPels_Self();
			}
			else
			{
				otherSortData=new CalLegendPels_Common();
			}
			otherSortData.m_LineArea = singleline.GetLineArea();
			otherSortData.m_PelsPosition = singleline.GetPelsPosition();
			return otherSortData;
		}
	}
}
