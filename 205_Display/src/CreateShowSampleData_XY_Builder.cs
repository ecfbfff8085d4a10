/*
 * Picks the VA or plain XY sample display by the static VA-test flag and sets its condition. It
 * then shares the controller's graph attributes, area, pixel position, draw graph and the given
 * chat with it.
 */
namespace Display
{

public class CreateShowSampleData_XY_Builder:ICreateShowSampleData_Builder
{

	#region ICreateShowSampleData_Builder 成员

	public override ShowSampleData  CreateModel(Chat chat,BaseLineController singleline)
	{
		ShowSampleData model;

		if (MiddleData.m_bVATest)
		{
			ShowSampleData_VAXY model1 = new ShowSampleData_VAXY();
			model1.m_Condition = singleline.GetCondition();
			model = model1;
		}
		else
		{
			ShowSampleData_XY model2 = new ShowSampleData_XY();
			model2.m_Condition = singleline.GetCondition();
			model = model2;
		}
	    model.m_GraphAttribute=singleline.GetGraphAttribute();
	    model.m_LineArea=singleline.GetLineArea();
	    model.m_PelsPosition=singleline.GetPelsPosition();
	    model.m_DrawGraph=singleline.m_DrawGraph;
	    model.m_Chat=chat;

	    return model;
	}

	#endregion
}


}
