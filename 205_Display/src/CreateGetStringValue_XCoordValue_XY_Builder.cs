/*
 * Picks the formatter for X coordinate text, choosing a VA formatter during a VA test and the
 * common formatter otherwise.
 */
namespace Display
{
    public class CreateGetStringValue_XCoordValue_XY_Builder : ICreateGetStringValue_XCoordValue_Builder
    {
        public override GetStringValue CreateModel(BaseLineController singleline)
        {
            GetStringValue o = null;
            singleline.GetCondition();
            // Only the VA formatter is handed the X-axis data condition. The common one is
            // returned with no fields set.
            if (MiddleData.m_bVATest == true)
            {
                GetStringValue_VA o1 = new GetStringValue_VA();
                o1.m_Condition = singleline.GetOriginDataCondition().m_XAxisDataCondition;
                return o1;
            }
            o = new GetStringValue_Common();
            return o;
        }
    }
}
