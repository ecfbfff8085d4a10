/*
 * Turns a pixel range on the plot into a time window by mapping each pixel to an x value through
 * m_CalXPels and dividing it by the Y-axis sample frequency. LocalZoom writes the window into the
 * shared position object as a start time and a duration. GetXZoomMinMax packs the same window with
 * the current block index into event arguments. Both reject empty, reversed, negative or
 * unmappable ranges.
 */
namespace Display
{
	using Algorithm;
	using System;

	public class ProcessZoom_Clock : ProcessZoom
	{
		public override bool LocalZoom(int nBeginPos, int nEndPos)
		{
			double iStart = 0.0;
			bool bStart = this.m_CalXPels.GetXValueFromPels(nBeginPos, out iStart);
			double iEnd = 0.0;
			bool bEnd = this.m_CalXPels.GetXValueFromPels(nEndPos, out iEnd);
			// Example: x values 2000 and 4000 at a sample frequency of 1000 become 2.0 and 4.0, so
			// the screen starts at 2.0 and spans 2.0.
			float delta = this.m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
			iStart /= (double) delta;
			iEnd /= (double) delta;
			if (Math.Abs((double)(iEnd - iStart)) < 1E-10)
			{
				return false;
			}
			// The pixels are not swapped here, so a range dragged right to left is refused.
			if (iEnd < iStart)
			{
				return false;
			}
			if ((iEnd < 0.0) || (iStart < 0.0))
			{
				return false;
			}
			// Conversion failures are checked last, after the values have already been divided and
			// compared.
			if (!bStart || !bEnd)
			{
				return false;
			}
			this.m_OriginDataCondition.m_Position.ScreenStartTime = iStart;
			if (this.m_OriginDataCondition.m_Position.ScreenStartTime < 0.0)
			{
				this.m_OriginDataCondition.m_Position.ScreenStartTime = 0.0;
			}
			this.m_OriginDataCondition.m_Position.ScreenTime = Math.Abs((double)(iEnd - iStart));
			if (this.m_OriginDataCondition.m_Position.ScreenTime <= 0.0)
			{
				this.m_OriginDataCondition.m_Position.ScreenTime = 0.1;
			}
			return true;
		}

		public override ChatMaxMinEventArgs GetXZoomMinMax(int nBeginPos, int nEndPos)
		{
			// The pixels are put in ascending order first, so a drag in either direction is
			// accepted here.
			if (nBeginPos > nEndPos)
			{
				int nTemp = nBeginPos;
				nBeginPos = nEndPos;
				nEndPos = nTemp;
			}
			double xValueFromPels = 0.0;
			bool bBeginValid = this.m_CalXPels.GetXValueFromPels(nBeginPos, out xValueFromPels);
			double dXEndValue = 0.0;
			bool bEndValid = this.m_CalXPels.GetXValueFromPels(nEndPos, out dXEndValue);
			float delta = this.m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
			xValueFromPels /= delta;
			dXEndValue /= delta;
			if (Math.Abs((double)(dXEndValue - xValueFromPels)) < 1E-10)
			{
				return null;
			}
			if (dXEndValue < xValueFromPels)
			{
				return null;
			}
			if ((dXEndValue < 0.0) || (xValueFromPels < 0.0))
			{
				return null;
			}
			if (!bBeginValid || !bEndValid)
			{
				return null;
			}
			PreviewInfo argsBase = new PreviewInfo();
			argsBase.InstantIndex = this.m_OriginDataCondition.m_Position.BlockIndex;
			argsBase.StartTime = xValueFromPels;
			argsBase.EndTime = dXEndValue;
			argsBase.StartTime = xValueFromPels;
			return new ChatMaxMinEventArgs(argsBase);
		}
	}
}
