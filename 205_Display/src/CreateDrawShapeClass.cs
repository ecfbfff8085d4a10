/*
 * Builders that turn one line controller into its XY drawing helpers. Each one copies the
 * controller's pixel position, line area, graph attributes or condition into a new model. The Y
 * value and Y scale builders can return null for an inactive line, and the yellow-line builder
 * always yields null.
 */
namespace Display
{

public class CreateDrawYellowLine_XY_Builder:ICreateDrawYellowLine_Builder
{

	#region ICreateDrawYellowLine_Builder 成员

	public override IDrawYellowLine CreateModel(BaseLineController singleline)
	{
        return null;
	}

	#endregion
}



public class CreateDrawYCoordValue_XY_Builder:ICreateDrawYCoordValue_Builder
{

	#region ICreateDrawYCoordValue_Builder 成员

	public override DrawCoordValueBase CreateModel(BaseLineController  singleline)
	{
		DrawCoordValueBase model=null;

        // Detached lines each get their own plain Y value drawer, whichever line is active.
        if (m_MiddleData.m_bLineDetach)
        {
            model = new DrawCoordValueY();
        }
        else
        {
            // Attached lines on separate Y scales use the scale-aware drawer for every line.
            if (!m_MiddleData.m_bSameYCoord)
            {
                model = new DrawCoordValueY_YScale();
            }
            else
            {
                // Lines sharing one Y axis draw the values once: only the active line gets a
                // model, and every other line gets null.
                if(!singleline.GetCondition().m_bActiveLine)
                    return null;
                model = new DrawCoordValueY();
            }
        }
		model.m_PelsPosition=singleline.GetPelsPosition();
		model.m_SingleLineArea= singleline.GetLineArea();
		model.m_Graph=singleline.GetGraphAttribute();

		// Only the value drawer is given the builder's middle data; the scale model built below is
		// not.
		model.m_MiddleData=m_MiddleData;

		return model;
	}

	#endregion
}


public class CreateDrawYCoordScale_XY_Builder: ICreateDrawYCoordScale_Builder
{
	#region ICreateDrawYCoordScale_Builder 成员

	public override DrawCoordScaleBase CreateModel(BaseLineController singleline)
	{
		//--20131209-------
		DrawCoordScaleBase model=null;
		// Both branches create the same type; the branch only decides whether an inactive attached
		// line is skipped with null.
		if(m_MiddleData.m_bLineDetach)
		{
            model = new DrawCoordScaleY();
		}
		else
		{
			if (!singleline.GetCondition().m_bActiveLine)
				return null;
            model=new DrawCoordScaleY();
		}
		model.m_Graph = singleline.GetGraphAttribute();
		model.m_PelsPosition = singleline.GetPelsPosition();
		model.m_SingleLineArea = singleline.GetLineArea();
		//--20131209-------

		return model;
	}

	#endregion
}



public class CreateDrawGraph_XY_Builder:ICreateDrawGraph_Builder
{

	#region ICreateDrawGraph_Builder 成员

	public override DrawGraph CreateModel(BaseLineController singleline)
	{	
		DrawGraph model=new DrawGraph();
		model.m_Condition=singleline.GetCondition();
		model.m_PelsPosition=singleline.GetPelsPosition();
		model.m_LineArea=singleline.GetLineArea();
			
		// The window handle comes from the builder, not from the line controller.
		model.m_hWnd=this.m_hWnd;
		return model;
	}

	#endregion
}


}
