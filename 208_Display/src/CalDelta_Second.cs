/*
 * Gives the x step as one over the sample frequency, so 1000 gives 0.001, or 1.0 without data.
 */
namespace Display
{
	public class CalDelta_Second : CalDelta
	{
		public override double GetDelta()
		{
			if (this.m_OriginDataCondition == null)
			{
				return 1.0;
			}
			double currentFs = this.m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
			return (1.0 / currentFs);
		}
	}
}
