/*
 * Fills a caller-supplied float array in place with window coefficients chosen by WIN_TYPE and
 * returns a success flag. The two short overloads lead into the full overload. The first takes
 * every type except Kaiser, force and exponent; for those three it fills the array with ones and
 * returns false. The second takes only Kaiser and passes beta as its shape value. The full
 * overload builds simple shapes inline, hands cosine-sum windows to Gencoswin and gets the Kaiser
 * normalizer from BesselFuction; bModify rescales the cosine and triangle windows.
 */
using System;
using System.Runtime.CompilerServices;

namespace Algorithm
{
	public class WindowCoef
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetWindowCoef(float[] fltWinCoef, WIN_TYPE nWinType, bool bModify = true)
		{
			if (nWinType != WIN_TYPE.WIN_TYPE_KAISER && nWinType != WIN_TYPE.WIN_TYPE_FORCE && nWinType != WIN_TYPE.WIN_TYPE_EXPONENT)
			{
				// The types reaching here never read the range fractions, sample frequency or
				// exponent.
				return WindowCoef.GetWindowCoef(fltWinCoef, nWinType, 0.0, 1.0, 1.0, -3f, bModify);
			}
			if (fltWinCoef == null)
			{
				return false;
			}
			for (int i = 0; i < fltWinCoef.Length; i++)
			{
				fltWinCoef[i] = 1f;
			}
			// These types need values this overload lacks, so the array stays all ones and false
			// is returned.
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetWindowCoef(float[] fltWinCoef, WIN_TYPE nWinType, double beta)
		{
			if (nWinType != WIN_TYPE.WIN_TYPE_KAISER)
			{
				return false;
			}
			// Beta travels as fPara1; the fPara2 it yields only feeds the end index, which Kaiser
			// ignores.
			return WindowCoef.GetWindowCoef(fltWinCoef, nWinType, beta, beta + 1.0, 1.0, -3f, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetWindowCoef(float[] fltWinCoef, WIN_TYPE nWinType, double fPara1, double fPara2, double fltSampleFrequency, float fltExp = -3f, bool bModify = true)
		{
			if (fltWinCoef == null || fltWinCoef.Length == 0)
			{
				return false;
			}
			int length = fltWinCoef.Length;
			// fPara1 and fPara2 are fractions of the length; length 100 with 0.1 and 0.5 gives
			// start 10 and end 50.
			int start = (int)(length * fPara1);
			int end = (int)(length * fPara2);
			int step = 0;
			bool result = true;
			int i;
			switch (nWinType)
			{
			case WIN_TYPE.WIN_TYPE_HANNING:
			{
				// Builds a Hann window two samples longer and copies its interior, dropping both
				// zero ends; length 2 builds 0, 0.75, 0.75, 0 (unscaled) and keeps 0.75, 0.75.
				float[] array = new float[length + 2];
				WindowCoef.Gencoswin(array, WIN_TYPE.WIN_TYPE_HANN, bModify);
				Array.Copy(array, 1, fltWinCoef, 0, length);
				break;
			}
			case WIN_TYPE.WIN_TYPE_HANN:
			case WIN_TYPE.WIN_TYPE_HAMMING:
			case WIN_TYPE.WIN_TYPE_BLACKMAN:
			case WIN_TYPE.WIN_TYPE_FLATTOP:
				result = WindowCoef.Gencoswin(fltWinCoef, nWinType, bModify);
				break;
			case WIN_TYPE.WIN_TYPE_TRIANGLE:
			{
				// Doubling lifts the triangle's mean toward 1.
				int scale = bModify ? 2 : 1;
				if (length % 2 == 0)
				{
					// Each pass writes a sample and its mirror; length 4 gives 0.25, 0.75, 0.75,
					// 0.25 before scaling.
					for (i = 1; i <= length / 2; i++)
					{
						fltWinCoef[i - 1] = (2 * i - 1) / (float)length * scale;
						fltWinCoef[length - i] = fltWinCoef[i - 1];
					}
				}
				else
				{
					// Length 3 gives 0.5, 1, 0.5; the last pass writes the center onto itself.
					for (i = 1; i <= length / 2 + 1; i++)
					{
						fltWinCoef[i - 1] = 2 * i / (float)(length + 1) * scale;
						fltWinCoef[length - i] = fltWinCoef[i - 1];
					}
				}
				break;
			}
			case WIN_TYPE.WIN_TYPE_KAISER:
			{
				double bessel = WindowCoef.BesselFuction(fPara1);
				int odd = length % 2;
				int denominator = (length - 1) * (length - 1);
				int half = (length + 1) / 2;
				int p;
				// Fills indexes 0 to half-1 from the center outward (half a sample off center for
				// even lengths); the last p reaches the edge, where the root is 0 and the value is
				// 1/I0(beta).
				for (p = 0; p < half; p++)
				{
					double x = p + 0.5 * (1 - odd);
					x = 4.0 * x * x;
					double arg = fPara1 * Math.Sqrt(1.0 - x / denominator);
					fltWinCoef[p] = (float)Math.Abs(WindowCoef.BesselFuction(arg) / bessel);
				}
				// Runs downward so each source is read before being overwritten; length 5 copies
				// index 2 to 4, 1 to 3, then 0 to 2.
				for (p = length - 1; p > length - half - 1; p--)
				{
					fltWinCoef[p] = fltWinCoef[p - half + odd];
				}
				// Mirrors the finished right half onto the left half.
				for (p = 0; p <= half; p++)
				{
					fltWinCoef[p] = fltWinCoef[length - 1 - p];
				}
				break;
			}
			case WIN_TYPE.WIN_TYPE_FORCE:
				if (fltSampleFrequency <= 0.0)
				{
					return false;
				}
				for (i = 0; i < start; i++)
				{
					fltWinCoef[i] = 0f;
				}
				for (i = start; i < end; i++)
				{
					fltWinCoef[i] = 1f;
				}
				for (i = end; i < length; i++)
				{
					fltWinCoef[i] = 0f;
				}
				break;
			case WIN_TYPE.WIN_TYPE_EXPONENT:
			{
				if (fltSampleFrequency <= 0.0)
				{
					return false;
				}
				double duration = (end - start) / fltSampleFrequency;
				for (i = 0; i < start; i++)
				{
					fltWinCoef[i] = 0f;
				}
				for (i = start; i < end; i++)
				{
					// Equals 10^(fltExp·t/duration) with t = step/fs, falling from 1 toward
					// 10^fltExp; a 100-sample span at fs 100 gives 10^-1.5 ≈ 0.032 at step 50.
					fltWinCoef[i] = (float)Math.Exp((double)fltExp / duration * Math.Log(10.0) * step / fltSampleFrequency);
					step++;
				}
				for (i = end; i < length; i++)
				{
					fltWinCoef[i] = 0f;
				}
				break;
			}
			case WIN_TYPE.WIN_TYPE_RECTANGLE:
			default:
				for (i = 0; i < length; i++)
				{
					fltWinCoef[i] = 1f;
				}
				break;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool Gencoswin(float[] fltWinCoef, WIN_TYPE nWinType, bool bModify)
		{
			double a0;
			double a1;
			double a2 = 0.0;
			double a3 = 0.0;
			double a4 = 0.0;
			double scale;
			int length = fltWinCoef.Length;
			// With bModify, scale is 1/a0, so the constant term becomes 1.
			switch (nWinType)
			{
			case WIN_TYPE.WIN_TYPE_HANN:
				scale = bModify ? 2.0 : 1.0;
				a0 = 0.5 * scale;
				a1 = 0.5 * scale;
				break;
			case WIN_TYPE.WIN_TYPE_HAMMING:
				scale = bModify ? 1.8518518518518516 : 1.0;
				a0 = 0.54 * scale;
				a1 = 0.46 * scale;
				break;
			case WIN_TYPE.WIN_TYPE_BLACKMAN:
				scale = bModify ? 2.380952380952381 : 1.0;
				a0 = 0.42 * scale;
				a1 = 0.5 * scale;
				a2 = 0.08 * scale;
				break;
			case WIN_TYPE.WIN_TYPE_FLATTOP:
				scale = bModify ? 4.638671818375588 : 1.0;
				a0 = 0.21557895 * scale;
				a1 = 0.41663158 * scale;
				a2 = 0.277263158 * scale;
				a3 = 0.083578947 * scale;
				a4 = 0.006947368 * scale;
				break;
			default:
				return false;
			}
			if (length % 2 == 0)
			{
				int half = length / 2;
				for (int j = 0; j < half; j++)
				{
					// x = n/(N-1) runs from 0 at the first index to 1 at the last.
					double x = (half - 1 - j) / (double)(length - 1);
					fltWinCoef[half - 1 - j] = (float)(a0 - a1 * Math.Cos(6.283185307179586 * x) + a2 * Math.Cos(12.566370614359172 * x) - a3 * Math.Cos(18.84955592153876 * x) + a4 * Math.Cos(25.132741228718345 * x));
					fltWinCoef[half + j] = fltWinCoef[half - 1 - j];
				}
			}
			else
			{
				// For odd lengths the center index is half-1, and j = 0 writes it onto itself.
				int half = (length + 1) / 2;
				for (int j = 0; j < half; j++)
				{
					double x = (half - 1 - j) / (double)(length - 1);
					fltWinCoef[half - 1 - j] = (float)(a0 - a1 * Math.Cos(6.283185307179586 * x) + a2 * Math.Cos(12.566370614359172 * x) - a3 * Math.Cos(18.84955592153876 * x) + a4 * Math.Cos(25.132741228718345 * x));
					fltWinCoef[half - 1 + j] = fltWinCoef[half - 1 - j];
				}
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static double BesselFuction(double x)
		{
			// Sums the series for I0, Σ((x/2)^k/k!)^2, stopping once a term drops to 1e-8 or
			// below; x = 0 returns 1.
			double epsilon = 1e-08;
			double factorial = 1.0;
			double half = 0.5 * x;
			double power = half;
			double term = power * power;
			double sum = 1.0 + term;
			int k = 2;
			while (term > epsilon)
			{
				power *= half;
				factorial *= k;
				term = WindowCoef.sqr(power / factorial);
				sum += term;
				k++;
			}
			return sum;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static double sqr(double x)
		{
			return x * x;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WindowCoef()
		{
		}
	}
}
