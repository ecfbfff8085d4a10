/*
 * RecordLineAgent takes the base line condition, sets m_CycleMachine.m_nBodeShowType to 1, and
 * keeps the base return value.
 */
namespace Display
{
    public class RecordLineAgent : LineAgent
    {
        public override bool GetLineCondition(out AddLineInfo addline)
        {
            bool bflag = base.GetLineCondition(out addline);
            addline.condition.m_CycleMachine.m_nBodeShowType = 1;
            return bflag;

        }
    }
}
