/*
 * Gives a fixed x-axis step of 1.0 per data point.
 */
namespace Display
{
	public class CalDelta_Counter : CalDelta
	{
		public override double GetDelta()
		{
			return 1.0;
		}
	}
}
