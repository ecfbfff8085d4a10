/*
 * Gives the x step as sample frequency divided by block size, so 1000 Hz over 1024 points gives
 * about 0.977, or 1.0 without data.
 */
namespace Display
{
	public class CalDelta_Hz : CalDelta
	{
		public override double GetDelta()
		{
			if (this.m_OriginDataCondition == null)
			{
				return 1.0;
			}
			double currentSf = this.m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
			long sampleFreq = this.m_OriginDataCondition.m_Position.BlockSize;
			return (currentSf / sampleFreq);
		}
	}
}
