/*
 * Creates the base match condition for a line controller, handing it the controller's condition,
 * line area and origin data condition. No variant choice is made: every call yields a new
 * MatchCondition_Base.
 */
namespace Display
{
    public class CreateMatchCondition_Common : ICreateMatchConditionBuilder
    {
        public override IMatchCondition CreateModel(BaseLineController singleLineController)
        {
            MatchCondition_Base matchCondition = null;
            Condition condition = singleLineController.GetCondition();
            matchCondition = new MatchCondition_Base();
            matchCondition.m_Condition = singleLineController.GetCondition();
            matchCondition.m_LineArea = singleLineController.GetLineArea();

            matchCondition.m_OriginDataCondition = singleLineController.GetOriginDataCondition();
            return matchCondition;
        }
    }
}
