/*
 * Gives the x step as one over the normal cycle count, so 4 cycles gives 0.25, or 1.0 without a
 * condition.
 */
namespace Display
{

	public class CalDelta_Order : CalDelta
	{
		public Condition m_condition;

		public override double GetDelta()
		{
			if (this.m_condition == null)
			{
				return 1.0;
			}
			return (1.0 / this.m_condition.m_CycleMachine.m_nCyclesNormal);
		}
	}
}
