
/*
 * Chooses the XY record X unit getter, or its VA variant when the static VA test flag is set, and
 * gives it the line's condition, origin data condition and information.
 */
namespace Display
{
    public class CreateGetXUnit_XY_Builder : ICreateGetXUnit_Type_Builder
    {
		public override GetUnit CreateModel(BaseLineController singleline)
        {
            GetUnit getVXUnit = null;

            if (MiddleData.m_bVATest)
            {
				getVXUnit = new GetVAXUnit_XYRecord();
            }
            else
            {
                getVXUnit = new GetXUnit_XYRecord();
            }

            getVXUnit.m_Condition = singleline.GetCondition();
            getVXUnit.m_OriDataCondition = singleline.GetOriginDataCondition();
            getVXUnit.m_Information = singleline.GetInformation();

            return getVXUnit;
        }
    }
}
