/*
 * Picks the Y coordinate value text formatter. When the VA test flag is set, it uses the VA
 * formatter, bound to the Y axis data condition taken from the line's origin data condition;
 * otherwise it uses the common formatter.
 */
using System.Windows.Forms;

namespace Display
{
    public class CreateGetStringValue_YCoordValue_XY_Builder: ICreateGetStringValue_YCoordValue_Builder
    {
        //建立実体
        public override GetStringValue CreateModel(BaseLineController singleline)
        {
            GetStringValue getyvalue = null;//null
            GetStringValue_VA getyvalue_VA = null;
            if (MiddleData.m_bVATest)
            {
                getyvalue_VA = new GetStringValue_VA();
                getyvalue = getyvalue_VA;
                getyvalue_VA.m_Condition = singleline.GetOriginDataCondition().m_YAxisDataCondition;
            }
            else
            {
                getyvalue = new GetStringValue_Common();
            }
            return getyvalue;
        }

    }
}
