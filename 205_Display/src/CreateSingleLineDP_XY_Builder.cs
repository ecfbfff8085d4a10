/*
 * Creates the XY single-line data processor and hands it the controller's coordinate data, its
 * origin data condition and the scale from its condition.
 */
namespace Display
{

public class CreateSingleLineDP_XY_Builder:ICreateSingleLineDP_Builder
{

	#region ICreateSingleLineDP_Builder 成员

	public override SingleLineDP_Impl CreateModel(BaseLineController singleline)
	{
		SingleLineDP_Impl model=new SingleLineDP_XY();
		model.m_LineCoordData = singleline.GetLineCoordData();
		model.m_OriginDataCondition=singleline.GetOriginDataCondition();
		model.m_Scale = singleline.GetCondition().m_Scale;

		return model;
	}

	#endregion
}


}
