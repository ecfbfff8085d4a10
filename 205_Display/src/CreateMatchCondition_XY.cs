/*
 * Creates the XY match condition for a line controller: a new MatchCondition_XY filled with the
 * same three inputs as the base builder, namely the controller's condition, line area and origin
 * data condition.
 */
namespace Display
{
    public class CreateMatchCondition_XY : ICreateMatchConditionBuilder
    {
        public override IMatchCondition CreateModel(BaseLineController singleLineController)
        {
            MatchCondition_XY matchCondition = null;

            matchCondition = new MatchCondition_XY();
            Condition condition = singleLineController.GetCondition();
            matchCondition.m_Condition = singleLineController.GetCondition();
            matchCondition.m_LineArea = singleLineController.GetLineArea();
            matchCondition.m_OriginDataCondition = singleLineController.GetOriginDataCondition();
            return matchCondition;
        }
    }
}
