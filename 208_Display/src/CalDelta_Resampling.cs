/*
 * Asks the Y-axis data condition for the resample step of the current block index, falling back to
 * 1.0 when no origin condition exists.
 */
namespace Display
{
	public class CalDelta_Resampling : CalDelta
	{
		public override double GetDelta()
		{
			if (this.m_OriginDataCondition == null)
			{
				return 1.0;
			}
			return ((double) this.m_OriginDataCondition.m_YAxisDataCondition.GetResampleDelta(this.m_OriginDataCondition.m_Position.BlockIndex));
		}
	}
}
