/*
 * Maps a pixel range to an x window for continuous torque views. LocalZoom stores the window as
 * the shared screen start and duration. GetXZoomMinMax returns the window with the current block
 * index as event arguments. With RPM x calibration the pixel-derived values are divided by degrees
 * per pulse times sample frequency, and for other calibration types they are used unchanged.
 * Empty, reversed, negative or unmappable ranges give false or null.
 */
namespace Display
{
	using Algorithm;
	using System;

	public class ProcessZoom_Continue_Torque : ProcessZoom
	{
		/// <summary>
		/// m_Condition is read without a null check, so it must be set before either method runs.
		/// </summary>
		public Condition m_Condition;

		public override bool LocalZoom(int nBeginPos, int nEndPos)
		{
			double xValueFromPels = 0.0;
			bool bBeginValid = this.m_CalXPels.GetXValueFromPels(nBeginPos, out xValueFromPels);
			double dXEndValue = 0.0;
			bool bEndValid = this.m_CalXPels.GetXValueFromPels(nEndPos, out dXEndValue);
			// Example: 60 pulses gives 6 degrees per pulse, so at a sample frequency of 1000 the x
			// values 12000 and 24000 become 2.0 and 4.0.
			if (this.m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_RPM)
			{
				dXEndValue /= (360f / this.m_Condition.m_nPulse) * this.m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
				xValueFromPels /= (360f / this.m_Condition.m_nPulse) * this.m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
			}
			// LocalZoom does not reorder the pixels, so an end left of the start fails the
			// reversed check.
			if ((Math.Abs((double)(dXEndValue - xValueFromPels)) < 1E-10) || (dXEndValue < xValueFromPels) || (dXEndValue < 0.0))
			{
				return false;
			}
			if (xValueFromPels < 0.0)
			{
				return false;
			}
			if (!bBeginValid || !bEndValid)
			{
				return false;
			}
			this.m_OriginDataCondition.m_Position.ScreenStartTime = xValueFromPels;
			if (this.m_OriginDataCondition.m_Position.ScreenStartTime < 0.0)
			{
				this.m_OriginDataCondition.m_Position.ScreenStartTime = 0.0;
			}
			this.m_OriginDataCondition.m_Position.ScreenTime = Math.Abs((double)(dXEndValue - xValueFromPels));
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
			if (this.m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_RPM)
			{
				dXEndValue /= (360f / this.m_Condition.m_nPulse) * this.m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
				xValueFromPels /= (360f / this.m_Condition.m_nPulse) * this.m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
			}
			if ((Math.Abs((double)(dXEndValue - xValueFromPels)) < 1E-10) || (dXEndValue < xValueFromPels))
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
			// The result carries the current block index together with the converted start and
			// end.
			PreviewInfo argsBase = new PreviewInfo();
			argsBase.InstantIndex = this.m_OriginDataCondition.m_Position.BlockIndex;
			argsBase.StartTime = xValueFromPels;
			argsBase.EndTime = dXEndValue;
			argsBase.StartTime = xValueFromPels;
			return new ChatMaxMinEventArgs(argsBase);
		}
	}
}
