
/*
 * Builds the common Y unit getter, or its VA variant under the static VA test flag, and feeds it
 * the line's condition, information and origin data condition.
 */
namespace Display
{
	public class CreateGetYUnit_XY_Builder: ICreateGetYUnit_Type_Builder
	{
		public override GetUnit CreateModel(BaseLineController singleline)
		{
			GetUnit getVXUnit = null;

			if (MiddleData.m_bVATest)
			{
				getVXUnit = new GetVAYUnit_Common();
			}
			else
			{
				getVXUnit = new GetYUnit_Common();
			}

			getVXUnit.m_Condition = singleline.GetCondition();
			getVXUnit.m_Information = singleline.GetInformation();
			getVXUnit.m_OriDataCondition = singleline.GetOriginDataCondition();

			return getVXUnit;
		}
	}
}
