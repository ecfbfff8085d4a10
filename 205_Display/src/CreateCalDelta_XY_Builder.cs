/*
 * Builds the XY delta calculator as a CalDelta_Second carrying the line's origin data condition.
 */
using System.Windows.Forms;

namespace Display
{
    public class CreateCalDelta_XY_Builder:ICreateCalDelta_Type_Builder
    {
        //建立実体
        public override CalDelta CreateModel(BaseLineController singleline)
        {
            CalDelta caldelta = new CalDelta_Second();
            caldelta.m_OriginDataCondition = singleline.GetOriginDataCondition();
            return caldelta;
        }

    }
}
