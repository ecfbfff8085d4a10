/*
 * With RPM x calibration, gives degrees per pulse (360 / m_nPulse, so 60 pulses gives 6.0),
 * otherwise one over the sample frequency, or 1.0 without data.
 */
namespace Display
{

	public class CalDelta_Torque : CalDelta
	{
		public Condition m_Condition;

		public override double GetDelta()
		{
			if (this.m_OriginDataCondition == null)
			{
				return 1.0;
			}
			// m_Condition is read without a null check, so it must be set whenever an origin
			// condition exists.
			if (this.m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_RPM)
			{
				double multilpe = (double) (360f / this.m_Condition.m_nPulse);
				return multilpe;
			}
			double currentSf = this.m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
			return (1.0 / currentSf);
		}
	}
}
